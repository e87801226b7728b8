/*
 * Declares fbrFormat, an empty class with no members or base type.
 */
using Jalvinor.CF.TestData;
using Jalvinor.CF.Settings;
using Jalvinor.CF.IO.OPM.Fbx;

namespace Jalvinor.CF.IO.OPM.fbr {
	public class fbrFormat {
	}
}
