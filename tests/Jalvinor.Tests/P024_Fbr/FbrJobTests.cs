/*
 * Feeds in-memory text exports to fbrJobFormatProvider and checks the job it builds. Load joins
 * the given lines with CRLF and encodes them as UTF-8, so each test writes its export as a list of
 * lines. The cases cover a comma-separated link export with keyed header lines, a space-separated
 * export with a fixed header block, reading dotted decimals while the thread culture uses commas,
 * and an export whose first line names no known type.
 */
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using Jalvinor.CF.IO.OPM.fbr;
using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;
using Xunit;

namespace Jalvinor.Tests.P024
{
    public class FbrJobTests
    {
        static JobClass Load(params string[] lines)
        {
            // Lines are joined with CRLF, as a file saved on Windows would have them.
            byte[] bytes = Encoding.UTF8.GetBytes(string.Join("\r\n", lines));
            return new fbrJobFormatProvider().Load(new MemoryStream(bytes), false);
        }

        [Fact]
        public void Load_Olts5Export_GivesTwoFibersPerDataLine()
        {
            // The single data line carries readings for fibres 1 and 2; each fibre gets four power
            // measurements, two per direction and two at 850 nm.
            JobClass job = Load("OLTS5 link data", "Customer,ACME", "End1,HQ", "End2,Lab,Operator,DS", "Cable,C9",
                "OTDR at,A", "Comment,run 1", "File,x.fbr",
                "1,850,3.10,2.90,1300,1.20,1.10,2,3.30,3.20,1.40,1.30,12,Mar,2009,10,30");

            Assert.True(job.JobFound);
            Assert.Equal("ACME", job.Customer.CompanyName);
            Assert.Equal("DS", job.Contractor.Operator1);
            Assert.Equal("run 1", job.Comment);
            // The route key is built from the End1 and End2 sites joined by an underscore.
            Route route = job.Routes["HQ_Lab"];
            Cable cable = route.Cables[0];
            Assert.Equal("C9", cable.CableID);
            Assert.Equal(2, cable.Fibers.Count);
            Fiber f1 = cable.Fibers.GetFiber(1);
            Assert.Equal(4, f1.Measurements.Count);
            int atoz = 0, at850 = 0;
            foreach (MeasurementBase m in f1.Measurements)
            {
                // Every measurement from this export is marked as having an unknown reference.
                Assert.True(((PowerMeasurement)m).UnknownReference);
                if (m.Direction == TestDirections.AToZ) atoz++;
                if (m.Wavelength == 850) at850++;
            }
            Assert.Equal(2, atoz);
            Assert.Equal(2, at850);
            Assert.Equal(4, cable.Fibers.GetFiber(2).Measurements.Count);
        }

        [Fact]
        public void Load_Orl3bExport_ReadsHeaderAndDataLines()
        {
            // The header values follow each key and its colon; the filler and blank lines pad the
            // header block before the data lines begin.
            JobClass job = Load("ORL3B", "a", "b", "c", "Customer: ACME", "Operator: DS", "OTDR at: HQ", "Cable: C2",
                "Route: from HQ to Lab", "date: 12 Mar 2009 time: 10:30", "Comment: run 2", "", "", "", "", "",
                "1 1310 12.5 0.0 0.35 12Mar09 10:30:00P",
                "2 1310 12.6 0.0 0.40 12Mar09 10:31:00P");

            Assert.True(job.JobFound);
            Assert.Equal("ACME", job.Customer.CompanyName);
            Assert.Equal("DS", job.Contractor.Operator1);
            Cable cable = job.Routes["HQ_Lab"].Cables[0];
            Assert.Equal(2, cable.Fibers.Count);
            // The first field of each data line is the fibre number, so the second line becomes
            // fibre 2.
            Assert.Equal(1310, cable.Fibers.GetFiber(2).Measurements[0].Wavelength);
        }

        [Fact]
        public void Load_Orl3bDataLine_ReadsDottedAttenuationOnCommaCulture()
        {
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as decimal separator, so a culture-dependent parse would misread
            // "0.35".
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                JobClass job = Load("ORL3B", "a", "b", "c", "Customer: ACME", "Operator: DS", "OTDR at: HQ", "Cable: C2",
                    "Route: from HQ to Lab", "", "Comment: run 2", "", "", "", "", "",
                    "1 1310 12.5 0.0 0.35 12Mar09 10:30:00P");

                // The fifth field of the data line becomes the Reference, compared to six decimal
                // places.
                Assert.Equal(0.35, ((PowerMeasurement)job.Routes["HQ_Lab"].Cables[0].Fibers.GetFiber(1).Measurements[0]).Reference, 6);
            }
            finally
            {
                // Restored in finally so the changed culture cannot leak into other tests on this
                // thread.
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }

        [Fact]
        public void Load_UnknownExportType_FindsNoJob()
        {
            // The first line names no recognized export, so the loader finds no job and builds no
            // routes.
            JobClass job = Load("XYZ99 export", "Customer,ACME", "End1,HQ");

            Assert.False(job.JobFound);
            Assert.Equal(0, job.Routes.Count);
        }
    }
}
