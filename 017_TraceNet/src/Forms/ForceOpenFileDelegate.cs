using System;

namespace Trace_Net.Forms
{
    /// <summary>
    /// Delegate for events which affect opening a file 
    /// </summary>
    /// <param name="sFileName">the file to be opened</param>
    public delegate void ForceOpenFileEvent(string sFileName);
}
