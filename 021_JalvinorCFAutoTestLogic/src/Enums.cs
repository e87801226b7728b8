/*
 * Declares two application-side state enums: ATTestingStates for what the GUI is testing, and
 * ReferenceTestState for the reference-fiber panel.
 */
namespace Jalvinor.CF.AutoTest.Logic
{
    /// <summary>
    /// Defines some internal enums the main GUI (app side) can use to describe what kind of things
    /// to test. This GUI side testing state ehm uses the enums defined here (NOT with the 'Firmware' in their name.
    /// </summary>
    public enum ATTestingStates
    {
        Idle = 0,

        /// <summary>
        /// Members without explicit values count up from Idle = 0, so Fiber1 is 1 and CableDone is
        /// 10. Inserting or reordering members renumbers every later one.
        /// </summary>
        Fiber1,

        Fiber2,

        Reference,

        Fiber1Starting,

        Fiber2Starting,

        Fiber1Ending,

        Fiber2Ending,

        Fiber1Done,

        Fiber2Done,

        CableDone
    }

    /// <summary>
    /// Defines state of "testing reference fiber" on the main display page. This
    /// enum is updated mostly on the OnTestPage1SetPaneVis method.
    /// </summary>
    public enum ReferenceTestState
    {
        /// <summary>Means Ref Fiber Home panel is not visible.</summary>
        None = 0,

        /// <summary>
        /// Numbered on from None = 0, so SetRefHome is 1 and Done is 7.
        /// </summary>
        SetRefHome,
        SetRefSave,
        SetRefTest,
        SetRefRetest,

        ViewRefHome,

        OutOfDate,

        Done // cert file -contains- test3ed reference fiber but not expired.
    }
}
