/*
 * Loads and saves test jobs through format handlers chosen by file extension, from a shared
 * registry that Init fills; the static constructor registers the .atd/.fbx handler. A missing file opens
 * as a new job built from its name, and saving first makes sure the target folder exists. Both
 * paths log failures and rethrow them unless ignoreWarnings is set.
 */
namespace Jalvinor.CF.IO.OPM.Fbx {
    using System;
    using System.IO;
    using Jalvinor.CF.Settings;
    using Jalvinor.CF.TestData;
    
    public abstract class General {
        private static byte mLastChangedBy;
        
        private static VersionInfo mSoftwareVersion;
        
        private static ProviderController<FormatProvider<JobClass>, JobClass> mProviders;
        
        static General() {
            mProviders = new ProviderController<FormatProvider<JobClass>, JobClass>();
            Init(0, null, "atd");
        }
        
        public static void Init(int lastChangedBy, VersionInfo softwareVersion, string fileExts) {
            // The cast keeps only the low 8 bits in the default unchecked context, so a value of
            // 300 is stored as 44.
            mLastChangedBy = ((byte)(lastChangedBy));
            mSoftwareVersion = softwareVersion;
            // The test is a case-insensitive substring search, so "atd" anywhere in the string
            // registers the handler, and each call to Init adds another one.
            fileExts = fileExts.ToLower();
            if ((fileExts.IndexOf("atd") >= 0)) {
                mProviders.FormatProviders.Add(new FbxJobFormatProvider());
            }
        }
        
        public static JobClass OpenFile(string filename) {
            return OpenFile(filename, false);
        }
        
        public static JobClass OpenFile(string filename, bool ignoreWarnings) {
            JobClass job = new JobClass();
            // A missing file is not an error: the job is filled from the name alone and no handler
            // is looked up.
            if ((File.Exists(filename) == false)) {
                job.PopulateFromName(filename);
                return job;
            }
            FormatProvider<JobClass> provider = mProviders.GetProvider(Path.GetExtension(filename));
            // The job is filled in place, so a failure that is suppressed returns a job that may
            // be only partly loaded.
            JobClass retVal = new JobClass();
            FileStream stream = null;
            try {
                stream = File.OpenRead(filename);
                provider.Load(stream, retVal, ignoreWarnings);
            }
            catch (Exception ex) {
                string context = ("OPM.Logic.General.OpenFile: " + filename);
                ExceptionLogger.AddToDefLog(ex, context, true);
                if ((ignoreWarnings == false)) {
                    throw;
                }
            }
            finally {
                if ((stream != null)) {
                    stream.Close();
                }
            }
            return retVal;
        }

        public static void SaveFile(JobClass job)
        {
            SaveFile(job, false);
        }

        public static void SaveFile(JobClass job, bool ignoreWarnings)
        {
            SaveFile(job, job.Filename,ignoreWarnings);
        }

        public static void SaveFile(JobClass job, string fileName)
        {
            // This overload logs every exception and passes it on, so a failed save reaches the
            // caller.
            try
            { 
                SaveFile(job, fileName, false);
            }
            catch(Exception ex)
            {
                ExceptionLogger.AddToDefLog(ex);
                throw;
            }
        }

        public static void SaveFile(JobClass job, string filename, bool ignoreWarnings) {
            FormatProvider<JobClass> provider = mProviders.GetProvider(Path.GetExtension(filename));
            FileStream stream = null;
            try {
                // The folder is created if absent; when that fails with ignoreWarnings set, the
                // method returns without writing and without logging.
                if ((DiskUtil.CheckDirectory(Path.GetDirectoryName(filename), true) == false)) {
                    if ((ignoreWarnings == false)) {
                        throw new DirectoryNotFoundException(string.Format("Could not create directory: {0}", Path.GetDirectoryName(filename)));
                    }
                    return;
                }
                // FileMode.Create empties an existing file before the handler writes, and
                // FileShare.Read lets others read it meanwhile.
                stream = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.Read);
                provider.Save(job, stream, ignoreWarnings);
            }
            catch (Exception ex) {
                string context = ("OPM.Logic.General.SaveFile: " + filename);
                ExceptionLogger.AddToDefLog(ex, context, true);
                if ((ignoreWarnings == false)) {
                    throw;
                }
            }
            finally {
                if ((stream != null)) {
                    stream.Close();
                }
            }
        }
    }
}
