/*
 * Holds one static name-to-number map, which stays null until some code assigns it.
 */
using System.Collections.Generic;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.IO;
using Jalvinor.CF.IO.OTDR.SOR;

internal class NameIndexTable
{
    internal static Dictionary<string, int> Entries=null;
}
