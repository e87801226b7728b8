using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Jalvinor.CF.IO.OTDR.SOR;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.Tests.P002;
using Jalvinor.Tests.P027;
using Jalvinor.Windows.Otdr;
using Trace_Net;
using Xunit;

namespace Jalvinor.Tests.P033
{
	/// <summary>The classic printout (File > Print, classic style) to the default CUPS "PDF" printer.</summary>
	public class PrintTraceTests
	{
		/// <summary>A trace with events and the given range saved as a .sor under the cable ID name and read back.</summary>
		static CDrawnTrace SavedTrace(string name, int rangeMillimeters)
		{
			CTrace made = TraceMaker.WithEvents();
			made.CableID = name;
			made.Range.RawMillimeters = rangeMillimeters;
			string file = Path.Combine(Path.GetTempPath(), name + ".sor");
			using (FileStream fs = File.Create(file))
				new SORFormatProvider().Save(made, fs, true);
			CDrawnTrace trace = new CDrawnTrace();
			using (FileStream fs = File.OpenRead(file))
				new SORFormatProvider().Load(fs, trace, true);
			trace.Filename = file;
			return trace;
		}

		/// <summary>The 8 km trace under a unique cable ID, in a classic one-trace printout.</summary>
		static PrintTrace SavedTracePrint(out string marker)
		{
			marker = "CAB" + Guid.NewGuid().ToString("N").Substring(0, 8);
			return new PrintTrace(new[] { SavedTrace(marker, 8000000) }) { PrintAsGroup = false, UseOverlay = true };
		}

		[Fact]
		public void ClassicPrintoutKeepsHeaderSettingsAndEventTableOnThePage()
		{
			string marker;
			PrintTrace print = SavedTracePrint(out marker);
			string page = PdfPrinterOutput.Print(() => print.Print(new PrinterSettings()), marker)[0];

			// Text placed in the same units as the lines and margins: the right-aligned date and the
			// page number at the bottom margin stay on the page, below the header, settings and events.
			int title = page.IndexOf("Trace Viewer");
			int date = page.IndexOf(DateTime.Today.ToLongDateString());
			int settings = page.IndexOf("Averages");
			int events = page.IndexOf("Event Table");
			int note = page.IndexOf("Launch Cable");
			int number = page.IndexOf("Page 1");
			Assert.True(title >= 0 && title < date && date < settings && settings < events && events < note && note < number, page);
		}

		[Fact]
		public void GroupPrintoutLabelsTheDistanceAxisOverTheLongestTrace()
		{
			string marker = "CAB" + Guid.NewGuid().ToString("N").Substring(0, 8);
			CDrawnTrace longer = SavedTrace(marker + "L", 16000000);
			PrintTrace print = new PrintTrace(new[] { SavedTrace(marker, 8000000), longer }) { PrintAsGroup = true };
			string page = PdfPrinterOutput.Print(() => print.Print(new PrinterSettings()), marker)[0];

			// The graph spans the longer trace, so the axis (0 ... unit) runs to its range.
			string axis = page.Split('\n').Select(l => l.Trim()).First(l => l.StartsWith("0") && l.EndsWith(" " + longer.Range.DistanceUnitsAbbrev));
			string[] labels = axis.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			Assert.True(Math.Round(longer.Range.InCurrentUnits) == double.Parse(labels[labels.Length - 2], NumberStyles.Number), axis);
		}

		[Fact]
		public void PrintoutAfterThePreviewStartsAgainAtPageOne()
		{
			string marker;
			PrintTrace print = SavedTracePrint(out marker);

			// The preview renders every page through the document first; its Print button then prints that same document.
			PrintDocument document = (PrintDocument)typeof(PrintTrace).GetField("moPrintDocument", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(print);
			PrintController printer = document.PrintController;
			document.PrintController = new PreviewPrintController();
			document.Print();
			document.PrintController = printer;
			string page = PdfPrinterOutput.Print(document.Print, marker)[0];
			Assert.True(page.Contains("Trace Viewer") && page.Contains("Page 1"), page);
		}

		[Fact]
		public void FootnotesMovedToTheNextPageDoNotRepeatTheLastEventRow()
		{
			CTrace trace = TraceMaker.WithEvents();
			trace.UsePassEventThreshold = true;   // one footnote line
			EventTable table = new EventTable(trace);
			using (Bitmap bitmap = new Bitmap(900, 300))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				// Lead-in 40, header 60 and four rows of 20 fit above the bottom margin at 186; the footnote does not.
				PrintPageEventArgs e = new PrintPageEventArgs(graphics, new Rectangle(50, 0, 800, 186), new Rectangle(0, 0, 900, 300), new PageSettings());
				Assert.True(table.Print(e, 0));
			}
			Assert.Equal(trace.Events.Count, table.CurrentEvent);   // where the next page resumes
		}
	}
}
