/*
 * One trace of a report: the result file it came from paired with the loaded trace. The
 * document's Traces list holds one per trace file, in the order the files were loaded; a file that
 * could not be read keeps its entry with a null Trace.
 */
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.TestData;

namespace Jalvinor.TRM.TRMPreview
{
    public class TraceItem
    {
        private FileItem mFile;
        private CTrace mTrace;

        public TraceItem(FileItem file, CTrace trace)
        {
            mFile = file;
            mTrace = trace;
        }

        public FileItem File
        {
            get { return mFile; }
        }

        public CTrace Trace
        {
            get { return mTrace; }
        }
    }
}
