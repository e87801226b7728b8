/*
 * Plain-value counterpart of IInstrumentLocationSettings: direction, drive, folder, job, both
 * location ends, fiber number, route and cable ID, plus GetPath and the read-only FilenameBase.
 */
using System;
namespace Jalvinor.CF.Settings
{
    #region IInstrumentLocation Declaration
    public interface IInstrumentLocation
	{
		TestDirections Direction { get; set; }
		String Drive { get; set; }
		String Folder { get; set; }
		String Job { get; set; }
		String Loc1 { get; set; }
		String Loc2 { get; set; }
		int FiberNumber { get; set; }
		string GetPath();
        string FilenameBase { get; }
        string ResultsFolder { get; set; }
        string Route { get; set; }
        string CableID { get; set; }
    }
	#endregion // IInstrumentLocation Declaration
}
