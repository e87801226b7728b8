/*
 * Numbers the trace-file blocks in a fixed order, from 0 through 10.
 */
namespace Jalvinor.CF.IO.OTDR.SOR
{
    public enum BlockIDs
    {
        GenParams = 0, FxdParams = 1, SupParams = 2, DataPts = 3, KeyEvents = 4, LnkParams = 5, Jalvinor = 6, Jalvinor2 = 7, Jalvinor3 = 8, FodParams = 9, Cksum = 10
    }
}
