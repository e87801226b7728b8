/*
 * Pairs a file item to be pasted with its destination string, which starts empty until set; the
 * constructor replaces the default empty source item.
 */
namespace Jalvinor.CF.IO.Logic
{
	using Jalvinor.CF.TestData;

	/// <summary>
	/// Summary description for PasteItem.
	/// </summary>
	public class PasteItem
	{
		private FileItem fiFrom = new FileItem();
		private string sTo = string.Empty;

		public FileItem From
		{
			set {fiFrom = value;}
			get {return fiFrom;}
		}
		public string To
		{
			set {sTo = value;}
			get {return sTo;}
		}

		public PasteItem(FileItem fi)
		{
			fiFrom = fi;
		}
	}
}
