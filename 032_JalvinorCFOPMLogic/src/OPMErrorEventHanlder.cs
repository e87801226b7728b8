using System;

namespace Jalvinor.CF.OPM.Logic
{
    /// <summary>
    /// Error event handler delegate.
    /// </summary>
    /// <param name="sender">Sender object.</param>
    /// <param name="e">Exception even argument.</param>
    public delegate void OPMErrorEventHanlder(object sender, Exception e); 
}
