/*
 * Names the SOR block kinds as an enum, valued 0 to 9 in declared order.
 */
#pragma warning disable 1591


using Jalvinor.CF;
using Jalvinor.CF.IO.OTDR.SOR;

namespace Jalvinor.CF.IO.OTDR.SOR
{
	public enum BlockIDs
	{
		GenParams,
		FxdParams,
		SupParams,
		DataPts,
		KeyEvents,
		LnkParams,
		Jalvinor,
		Jalvinor2,
		Jalvinor3,
		Cksum
	}
}
#pragma warning restore 1591
