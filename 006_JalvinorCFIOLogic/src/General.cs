/*
 * Reads and writes trace and job files through two static provider registries, each picking a
 * format provider from the file name's extension. The static constructor fills both registries
 * before any member runs: one provider for traces and three for job files. Saves create the file
 * or truncate an existing one, pass the stream to the provider and close it in a finally block.
 * Loads open the file read-only and fill a new object, recording its file name only once loading
 * succeeds. The name builders join sites, cable, padded fiber number, a fiber type letter and a
 * two-digit wavelength prefix into a .sor name.
 */
namespace Jalvinor.CF.IO.Logic
{
	using System.IO;
    using System.Windows.Forms;
	using Jalvinor.CF.Settings;
	using Jalvinor.CF.TestData;
	using Jalvinor.CF.IO.OPM.Fbx;
	using Jalvinor.CF.IO.OTDR.SOR;
    using Jalvinor.CF.OTDR.Logic;
    using Jalvinor.CF.IO.OPM.fbr;
    using Jalvinor.CF.IO.OPM.fb1;

	/// <summary>
	/// Summary description for General.
	/// </summary>
    #region "IO.General"
	internal sealed class General
    {
        /// <summary>
        /// Stamped into LastChangedBy on every trace that passes through SaveTraceFile.
        /// </summary>
        internal const byte TraceSaveCode = 6;

        internal const string SOREXT = ".sor";
        internal const string SORBAKEXT = ".sorbak";

        internal const string ATD_SEARCH_FILTER = "*.atd";
        internal const string SORFILTER = "OTDR File (*.sor)|*.sor";

        /// <summary>
        /// Picks a trace format provider by extension; the static constructor registers it.
        /// </summary>
        private static ProviderController<FormatProvider<CTrace>, CTrace> mTraceProvider = new ProviderController<FormatProvider<CTrace>, CTrace>();
        /// <summary>
        /// Picks a job format provider by extension from the three registered in the static
        /// constructor.
        /// </summary>
        private static ProviderController<FormatProvider<JobClass>, JobClass> mATDProvider = new ProviderController<FormatProvider<JobClass>, JobClass>();

        //----------------------- Trace ---------------------------------------
        internal static CTrace OpenFile(string sFileName)
        {
            return OpenTraceFile(sFileName, false);
        }
		
		static General()
		{
			mTraceProvider.FormatProviders.Add(new SORFormatProvider());

			mATDProvider.FormatProviders.Add(new FbxJobFormatProvider());
            mATDProvider.FormatProviders.Add(new fbrJobFormatProvider());
            mATDProvider.FormatProviders.Add(new fb1JobFormatProvider());
		}

        // Returns the extensions of all of our SOR type files
        internal static string[] TraceExtensions
        {
			// A new array is built on every call, so a caller that changes it affects no other
			// caller.
			get	{ return new string[] {SOREXT, ".m13", ".m85", ".s13", ".s15"}; }
        }

        internal static DialogResult SaveFile(CTrace oTrace, string sFileName, ref bool bIgnoreFurtherErrors)
        {
            DialogResult dr = DialogResult.None;

            // Every exception from the save is caught here; the method returns DialogResult.None
            // on success and DialogResult.Abort when the save failed.
            try
            {
                SaveTraceFile(oTrace, sFileName, false);
            }
            catch
            {
                dr = DialogResult.Abort;
                if (!bIgnoreFurtherErrors)
                    bIgnoreFurtherErrors = (dr == DialogResult.Yes);
            }
            return dr;
        }

        internal static void SaveFile_WithNoMessage(CTrace oTrace, string sFileName)
        {
            // Runs the same save as SaveFile, but the caller gets no sign of success or failure.
            try
            {
                SaveTraceFile(oTrace, sFileName, false);
            }
            catch
            {
                //no messages
            }
        }

        internal static string UserGuidePath
        {
            get { return string.Empty; }
        }

        internal static string SampleDataPath
        {
            get { return string.Empty; }
        }

        //-------------------------------------------------
        internal static string[] TraceExtension
        {
            get{ return TraceExtensions;}
        }

        internal static void SaveTraceFile(CTrace oTrace, string sFileName, bool bIgnoreWarnings)
        {
            FormatProvider<CTrace> F = mTraceProvider.GetProvider(Path.GetExtension(sFileName));

            // Set before the provider runs, so the in-memory trace keeps this stamp even if the
            // save later fails.
            oTrace.LastChangedBy = TraceSaveCode;

            Stream sTrace = null;
            try
            {
                // Runs before the file is opened, so an exception here leaves any existing file on
                // disk untouched.
                F.PrePopulateSave(oTrace, bIgnoreWarnings);

                FileInfo fi = new FileInfo(sFileName);
                if (!fi.Exists)
                {        
                    sTrace = fi.Create();
                }
                else
                {      
                    // Truncate empties the old file first, so a shorter new trace leaves no stale
                    // bytes at the end.
                    sTrace = fi.Open(FileMode.Truncate);  
                }

                F.Save(oTrace, sTrace, bIgnoreWarnings);
            }
            finally
            {
                // Closing in finally releases the file handle even when Save throws; the exception
                // still reaches the caller.
                if (sTrace != null) { sTrace.Close(); }
            }
        }

        internal static string GenFilename(CTrace oTrace, uint nFiberNum)
        {
            // A ResultsDirectionIdx of 0 means the OTDR is at end one, which puts EndOneSite first
            // in the name.
            return GenFilename(oTrace.ResultsDirectionIdx == 0, oTrace.EndOneSite, oTrace.EndTwoSite, oTrace.FiberType, nFiberNum, oTrace.CableID, oTrace.Wavelength);
        }

        internal static string GenLegacyFilename(CTrace oTrace, string sFiberName, uint nFiberNum)
        {
            return GenLegacyFilename(oTrace.Wavelength, oTrace.FiberType, sFiberName, nFiberNum);
        }

        internal static string GenFilename(bool OTDRAtEndOne, string EndOne, string EndTwo, 
            FiberTypes fiberType, uint FiberNumber, string CableID, short Wavelength)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            // Example: sites "A" and "B", cable "C1", fiber 7, single mode, 1550 nm and OTDR at
            // end one give "A-B-C1_007_S15.sor"; with the OTDR at end two the sites swap to
            // "B-A-".
            if(OTDRAtEndOne)
            {
                sb.Append(EndOne);
                sb.Append("-");
                sb.Append(EndTwo);
                sb.Append("-");
            }
            else
            {
                sb.Append(EndTwo);
                sb.Append("-");
                sb.Append(EndOne);
                sb.Append("-");
            }

            sb.Append(CableID);
            sb.Append("_");
            // The "000" format pads to at least three digits: 7 becomes "007", while 1234 stays
            // "1234".
            sb.Append(FiberNumber.ToString("000"));
            sb.Append("_");
            // Any other fiber type adds no letter, so the wavelength digits follow the underscore
            // directly.
            switch (fiberType)
            {
                case FiberTypes.Multimode:
                    sb.Append("M"); 
                    break;
                case FiberTypes.Singlemode:
                    sb.Append("S"); 
                    break;
            }
            // Only the first two characters are kept: 1310 gives "13" and 850 gives "85". A
            // one-digit value makes Substring throw ArgumentOutOfRangeException.
            sb.Append(Wavelength.ToString().Substring(0, 2));
            sb.Append(SOREXT);

            return sb.ToString();
        }

        /// <summary>
        /// Builds a name with no site or cable part, for example "F_007_M85.sor" for fiber name
        /// "F", number 7, multimode and 850 nm; the padding and wavelength rules are the same as in
        /// GenFilename.
        /// </summary>
        internal static string GenLegacyFilename(int nWavelength, FiberTypes eFiberType, string sFiberName, uint nFiberNum)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            sb.Append(sFiberName);
            sb.Append("_");
            sb.Append(nFiberNum.ToString("000"));
            sb.Append("_");
            switch (eFiberType)
            {
                case FiberTypes.Multimode:
                    sb.Append("M"); 
                    break;
                case FiberTypes.Singlemode:
                    sb.Append("S"); 
                    break;
            }
            sb.Append(nWavelength.ToString().Substring(0, 2));
            sb.Append(SOREXT);
            return sb.ToString();
        }

        internal static CTrace OpenTraceFile(string sFileName, bool bIgnoreWarnings)
        {
            FormatProvider<CTrace> F = null;
		    CTrace oTrace = new CTrace();

            Stream sTrace = null;
            try
            {
                F = mTraceProvider.GetProvider(Path.GetExtension(sFileName));
            }
            catch
            {
                throw;
            }
            try
            {
		        sTrace = File.OpenRead(sFileName);
                // The provider fills the trace created above rather than returning a new one.
                F.Load(sTrace, oTrace, bIgnoreWarnings);
                // Reached only when Load returns without an exception, so a trace that fails to
                // load never carries a file name.
                oTrace.Filename = sFileName;
            }
            finally
            {
                if (sTrace != null) { sTrace.Close(); }
            }

            return oTrace;
        }

        internal static JobClass OpenATDFile(string sFileName, bool bIgnoreWarnings)
        {
            FormatProvider<JobClass> F = null;
            JobClass job = new JobClass();

            Stream jobStream = null;
            try
            {
                F = mATDProvider.GetProvider(Path.GetExtension(sFileName));
            }
            catch
            {
                throw;
            }
            try
            {
                jobStream = File.OpenRead(sFileName);
                F.Load(jobStream, job, bIgnoreWarnings);
                // As with traces, the job records its file name only after a successful load.
                job.Filename = sFileName;
            }
            finally
            {
                if (jobStream != null) { jobStream.Close(); }
            }

            return job;
        }

        internal static void SaveATDFile(JobClass job, string sFileName, bool bIgnoreWarnings)
        {
            // Unlike SaveTraceFile, no pre-save step runs and nothing is stamped on the job before
            // the file is opened.
            FormatProvider<JobClass> F = mATDProvider.GetProvider(Path.GetExtension(sFileName));

            Stream jobStream = null;
            try
            {
                FileInfo fi = new FileInfo(sFileName);
                if (!fi.Exists)
                {
                    jobStream = fi.Create();
                }
                else
                {
                    // An existing job file is emptied before writing, so no old content remains
                    // past the new data.
                    jobStream = fi.Open(FileMode.Truncate);
                }

                F.Save(job, jobStream, bIgnoreWarnings);
            }
            finally
            {
                if (jobStream != null) { jobStream.Close(); }
            }
        }
    }
    #endregion

    #region enums
    public enum SUDSResult
    {
        OK,
        PathExists,
        FileExists,
        CopyError,
        DeleteError,
        DuplicateReorgFile,
        IncompatibleDestinationType,
        UnauthorizedAccess,
    }
    #endregion
}
