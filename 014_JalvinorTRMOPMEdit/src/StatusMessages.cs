namespace Jalvinor.TRM.OPMEdit
{
    /// <summary>
    /// Status Message
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="message">Message text</param>
    /// <param name="status_pane">Status pane number</param>
    public delegate void StatusMessageHandler(object sender, string message, int status_pane);
}
