using System;
using System.Collections.Generic;

namespace Jalvinor.CF.OPM.Logic
{
    /// <summary>
    /// Delegate for when new data arrives from the OPM and a test is being created.
    /// </summary>
    /// <param name="sender">Sender object.</param>
    /// <param name="tests">Dictionary of all new test values.</param>
    public delegate void NewOPMDataEventHandler(object sender, SortedList<int, OPMWavelengthTest> tests);
}
