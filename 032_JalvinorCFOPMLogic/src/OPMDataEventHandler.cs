using System;

namespace Jalvinor.CF.OPM.Logic
{
    /// <summary>
    /// Delegate used to handle strings sent from OPM.
    /// </summary>
    /// <param name="sender">Sender object.</param>
    /// <param name="message">String data.</param>
    public delegate void OPMDataEventHandler(Object sender, string message); 
}
