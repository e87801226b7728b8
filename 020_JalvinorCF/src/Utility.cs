/*
 * Times sections of code and finds removable storage cards. BenchmarkHelper keeps one main timer
 * plus numbered mark timers. WriteBenchmark stamps a message with the main timer's elapsed time
 * and restarts it. WriteLine either holds the line back, when StockPileIt is on, or leaves display
 * to an override. WriteStockPile then replays the held lines through WriteLine and reports how
 * long that took. StorageCards scans the root folder for directories flagged both Directory and
 * Temporary, skips a fixed set of built-in names, and matches file paths against the card folders
 * it finds.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;

namespace Jalvinor.CF
{
    /// <summary>
    /// Extremely useful class to allow for playing around with performance issues.
    /// </summary>
    public class BenchmarkHelper
    {
        public const string Category = "Benchmarking";

        /// <summary>
        /// Init is virtual, so an override in a derived class runs here, before that class's own
        /// constructor body.
        /// </summary>
        public BenchmarkHelper()
        {
            Init();
        }

        /// <summary>
        /// Read by WriteLine on every call; WriteStockPile switches it off for a while during
        /// replay and then restores it.
        /// </summary>
        protected bool mbStockPile;
        /// <summary>
        /// By default, is set to false.
        /// Once set to true, all WriteLine commands are just saved, not displayed.
        /// Later, WriteStockPile can be called to write all the lines and get a nice report
        /// that only takes into consideration the time to write, doesn't count
        /// the time the user may be viewing the console while the test is being run.
        /// </summary>
        public bool StockPileIt
        {
            get { return mbStockPile; }
            set { mbStockPile = value; }
        }
        
        /// <summary>
        /// Mark timers keyed by the numbers AddMark hands out; each entry stays until RemoveMark
        /// takes it out.
        /// </summary>
        private Dictionary<int, PerformanceTimer> mMarks = new Dictionary<int, PerformanceTimer>();
        /// <summary>
        /// Add a mark for a performance measurement
        /// </summary>
        /// <returns>The key (int) for referencing the mark.</returns>
        public int AddMark()
        {
            // The key is the lowest unused number from 0 up to Count-1, or else one past the
            // largest key in use. With keys 0 and 2, i=1 is free, so the new mark gets 1; with
            // keys 0 and 1 there is no gap, so it gets 2.
            int intLargest = int.MinValue;
            foreach (KeyValuePair<int, PerformanceTimer> kvp in mMarks)
            {
                if (kvp.Key >= intLargest)
                    intLargest = kvp.Key + 1;
            }
            int intKey = intLargest;
            for (int i = 0; i < mMarks.Count; i ++)
            {
                if (!mMarks.ContainsKey(i))
                {
                    intKey = i;
                    break;
                }
            }

            PerformanceTimer pt = new PerformanceTimer();
            mMarks.Add(intKey, pt);
            // Started after insertion so the dictionary work is not included in the mark's time.
            pt.Start();
            return intKey;
        }

        /// <summary>
        /// Allows checking of elapsed time from the start or the last Init.
        /// </summary>
        public PerformanceTimer Timer
        {
            get { return mPT; }
        }

        protected List<string> mStockPiledLines = new List<string>();
        protected PerformanceTimer mPT = new PerformanceTimer();

        /// <summary>
        /// Takes the message and replaces the {0} with the current elapsed time… as time will tell us how we're progressing.
        /// </summary>
        /// <returns>The message formatted</returns>
        public string CreateMark(string context)
        {
            double dblTime = mPT.ElapsedTimeD();
            // Without a {0} placeholder the message comes back unchanged; otherwise the elapsed
            // time fills it with two decimals, so 1.234 becomes "1.23".
            if (context.IndexOf("{0}") < 0)
                return context;
            string strReturn = string.Format(context, dblTime.ToString("0.00"));
            return strReturn;
        }

        /// <summary>
        /// Pass in the mark's key and it returns the elapsed time in milliseconds.
        /// </summary>
        public double RemoveMark(int markKey)
        {
            if (mMarks.ContainsKey(markKey))
            {
                double dblTime = mMarks[markKey].ElapsedTimeD();
                mMarks.Remove(markKey);
                return dblTime;
            }
            // An unknown or already removed key falls back to the main timer's elapsed time
            // instead of failing.
            return mPT.ElapsedTimeD();
        }

        /// <summary>
        /// Starts the timer.
        /// </summary>
        public void Start()
        {
            mPT.Start();
        }

        /// <summary>
        /// This should not be changed - just an overload so youcan easily init it another way...
        /// </summary>
        public virtual void Init()
        {
            Start();
        }
        /// <summary>
        /// Writes this line with the current elapsed time.
        /// </summary>
        public virtual void WriteBenchmark(string context)
        {
            // Passing true calls Start on the main timer after the line is handled, so the next
            // mark measures from this one.
            WriteLine(CreateMark(context), true);
        }
        /// <summary>
        /// This should not be changed - just an overload so youcan easily write in another way...
        /// </summary>
        public virtual void WriteLine(string context)
        {
            WriteLine(context, false);
        }
        /// <summary>
        /// This is the key - calling this will pipe the line into any other methods you choose. Write it in the static class to create a default interface...!
        /// </summary>
        public virtual void WriteLine(string context, bool restartTimer)
        {
            // The base version only stores lines, and display belongs to an override; an override
            // should call this version so stockpiling and timer restarts still happen.
            if (mStockPiledLines != null && mbStockPile)
                mStockPiledLines.Add(context);
            if (restartTimer)
                mPT.Start();
        }

        /// <summary>
        /// If StockPileIt is on, you can call this to get all the "lines" that were "written" - after a nice little performance report...
        /// </summary>
        /// <returns>String with a performance report from stockPile</returns>
        public virtual string WriteStockPile()
        {
            if (mStockPiledLines == null)
                return string.Empty;
            bool bSave = mbStockPile;
            // Stockpiling is switched off during replay because WriteLine would otherwise add each
            // replayed line back to the list. Count would then grow as the loop runs, and the loop
            // would never end. The finally block restores the setting even if an override throws.
            mbStockPile = false;
            try
            {
                // The mark times only the replay loop. With 12.5 elapsed over 5 lines, the report
                // reads "12.50 time to write 5 = avg 2.50". The list is not cleared, so later
                // calls replay every line gathered so far.
                int intKey = AddMark();
                for (int x = 0; x < mStockPiledLines.Count; x ++)
                {
                    WriteLine(mStockPiledLines[x]);
                }

                double dblTime = RemoveMark(intKey);
                string strReturn = string.Format("{0} time to write {1} = avg {2}\n", dblTime.ToString("0.00"), mStockPiledLines.Count, (dblTime / mStockPiledLines.Count).ToString("0.00"));
                WriteLine(strReturn);
                return strReturn;
            }
            finally
            {
                mbStockPile = bSave;
            }
        }

    }

    /// <summary>
    /// Compiled from forum posts... and extremely not tested...
    /// </summary>
    abstract public class StorageCards
    {
        /// <summary>
        /// Call this to just get the first storage card named...
        /// </summary>
        /// <returns>The first, as reported by the file system, sub directory of the root that looks like a Storage Card - if there are none, returns empty.</returns>
        public static string GetFirstStorageCardName()
        {
            List<string> list = GetStorageCardNames();
            if (list.Count == 0)
                return string.Empty;
            return list[0];
        }

        /// <summary>
        /// Tested on WinCE. Basically it works by reading through the file system looking for folders in the Root
        /// that aren't standard special cases - almost precisely as MS used to recommend...
        /// </summary>
        /// <returns>List of Storage Cards in the unit…which really is just the root directory</returns>
        public static List<string> GetStorageCardNames()
        {
            // Both flags must be set, so a folder that carries only the Directory flag is not
            // listed.
            FileAttributes exclude = FileAttributes.Directory | FileAttributes.Temporary;

            List<string> list = new List<string>();

            DirectoryInfo root = new DirectoryInfo(@"\");
            foreach (DirectoryInfo dir in root.GetDirectories())
            {
                if ((dir.Attributes & exclude) == exclude)
                    if (dir.Name != "Network" && dir.Name != "File Storage" && dir.Name != "System Files" && dir.Name != "Compact Flash" && dir.Name != "FlashDisk")
                        list.Add(dir.Name);
            }
            // Names come back bare, without the leading backslash, in the order GetDirectories
            // gave them.
            return list;
        }

        /// <summary>
        /// Uses GetStorageCardNames, and checks the path for a match - for checking a datafile's storage status, for example.
        /// </summary>
        public static bool IsRemovableStorage(string fName)
        {
            List<string> list = StorageCards.GetStorageCardNames();
            if (list.Count <= 0)
                return false;
            string storageCard = null;
            foreach (string card in list)
            {
                // Path.Combine turns a card name such as "Storage Card" into "\Storage Card", the
                // rooted form looked for at the start of fName.
                storageCard = Path.Combine(@"\", card);
                // The length test keeps Substring within fName. The match is a case-sensitive
                // prefix comparison, so "\Storage Card\data.sdf" matches.
                if (card != null && card.Length > 0 && storageCard.Length <= fName.Length)
                {
                    if (fName.Substring(0, storageCard.Length) == storageCard)
                        return true;
                }
            }
            return false;
        }
    }
}
