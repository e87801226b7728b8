/*
 * Handler signature that receives a single file name string.
 */
using Jalvinor.CF.IO.OTDR;

namespace Trace_Net.Forms
{
    public delegate void ForceOpenFileEvent(string sFileName);
}
