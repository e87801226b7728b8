/*
 * Units a Distance can be shown in. The names are persisted (settings files, rule files), so they
 * stay as Distance.cs spells them.
 */
namespace Jalvinor.CF
{
	/// <summary>
	/// Display units of a Distance
	/// </summary>
	public enum DistanceUnitTypes
	{
		Feet,
		Kilofeet,
		Kilometers,
		Meters,
		Millimeters,
		Miles,
	}
}
