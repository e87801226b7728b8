/*
 * Extends BenchmarkHelper so each timing mark is also written to a text file through FileLogger,
 * unless logging is off or lines are being stockpiled for a later batch write.
 */
using System;

namespace Jalvinor.CF.IO
{
    public class BenchmarkLog : BenchmarkHelper
    {
        #region Private Members
        const string DefLogName = "BenchmarkLog.txt";
        FileLogger mFileLog;
        #endregion
        #region Constructors
        /// <summary>
        /// Create a BenchmarkLog using the default filename - "BenchmarkLog.txt" - and delete the file when the instance is created.
        /// </summary>
        public BenchmarkLog() : this(DefLogName, true) {}
        public BenchmarkLog(string filename, bool deleteOnOpen)
            : base()
        {
            mbDeleteFileOnOpen = deleteOnOpen;
            // A null or empty name falls back to BenchmarkLog.txt; deleteOnOpen is passed to
            // FileLogger.
            if (filename == null || filename == string.Empty)
                filename = DefLogName;

            mFileLog = new FileLogger(filename, mbDeleteFileOnOpen);
        }

        bool mbLogIt = true;
        bool mbDeleteFileOnOpen = true;
        #endregion
        #region Overrides

        /// <summary>
        /// Overridden with an empty body, so no extra setup happens here.
        /// </summary>
        public override void Init()
        {
        }
        #endregion
        #region Public Access
        /// <summary>
        /// The the file path to output the log lines.
        /// </summary>
        public FileLogger Log
        {
            get { return mFileLog; }
            set
            {
                // Replacement happens only when both loggers exist and their file names differ;
                // otherwise the assignment is ignored, null included. Both are closed, and the new
                // one is reopened only while LogIt is true.
                if (mFileLog != null && value != null && mFileLog.Filename != value.Filename)
                {
                    mFileLog.Close();
                    value.Close();
                    mFileLog = value;
                    if(mbLogIt)
                        mFileLog.Open();
                }
            }
        }
        /// <summary>
        /// Turns on (true) or off (false) the file writing.
        /// </summary>
        public bool LogIt
        {
            get { return mbLogIt; }
            set { mbLogIt = value; }
        }
        #endregion

        /// <summary>
        /// Write a line to the trace, using the context and time of day, and then restart the timer.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="restartTimer"></param>
        public override void WriteLine(string context, bool restartTimer)
        {
            string s = CreateMark(context);
            base.WriteLine(s, restartTimer);
            // While stockpiling, the file write is skipped here and left to WriteStockPile.
            if (mbLogIt && !mbStockPile)
                mFileLog.WriteLine(s,0);
        }

        public override string WriteStockPile()
        {
            // A mark is started before the base flush so its elapsed time measures the batch
            // write; if nothing was written, the mark is dropped and no summary line is produced.
            int n = AddMark();
            string s = base.WriteStockPile();
            if (s == string.Empty)
            {
                base.RemoveMark(n);
                return string.Empty;
            }
            double total = base.RemoveMark(n);
            // Example: a total of 12.00 over 4 stockpiled lines gives an average of 3.00 per line.
            string stockPileMark = string.Format("{0} time to file/Debug write {1} = {2} avg", total.ToString("0.00"), mStockPiledLines.Count, (total / mStockPiledLines.Count).ToString("0.00"));
            WriteLine(stockPileMark);
            // The file log is closed and reopened after the summary line is written, before the
            // summary is returned.
            mFileLog.Close();
            mFileLog.Open();
            return stockPileMark;
        }
    }
}
