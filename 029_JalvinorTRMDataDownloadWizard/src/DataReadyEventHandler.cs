using Jalvinor.Devices.Connection;

namespace Jalvinor.TRM.DataDownload.Wizard
{
    /// <summary>
    /// Event for when the data is copied to the internal table.
    /// </summary>
    public delegate void DataReadyEventHandler(object sender, DeviceModel model, string sPage, object data);
}
