/*
 * Declares fbrWriter, which adds nothing to FbxWriter: its three constructors pass a TextWriter,
 * or a file name or stream plus an encoding, straight to the base.
 */
using System.IO;
using System.Text;
using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;
using Jalvinor.CF.IO.OPM.Fbx;

namespace Jalvinor.CF.IO.OPM.fbr {
	public class fbrWriter : FbxWriter {
		#region constructors
		public fbrWriter(TextWriter w) : base(w) { }
		public fbrWriter(string filename, Encoding encoding) : base (filename, encoding) { }
		public fbrWriter(Stream stream, Encoding encoding) : base (stream, encoding) { }
		#endregion
	}
}
