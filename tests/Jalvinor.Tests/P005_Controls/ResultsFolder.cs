/*
 * Builds a sample results tree on disk for the results-browser tests. WriteJob saves a job with
 * one route, one cable and two single-mode fibres into the cable's folder and returns the file
 * path. Make adds three empty trace files next to that job and returns the job file's path.
 */
using System;
using System.IO;
using Jalvinor.CF;
using Jalvinor.CF.IO.OPM.Fbx;
using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;

namespace Jalvinor.Tests.P005
{
	/// <summary>
	/// A results folder in the Folder\Job.job\Route.rte\Cable.cbl layout: cable C7 holds an OPM job
	/// (model OPM4, two fibres) and traces of fibres 1 (both directions) and 2.
	/// </summary>
	internal static class ResultsFolder
	{
		internal static string Cable(string root, string cableId) { return Path.Combine(root, "Results", "Campus.job", "HQ_Lab.rte", cableId + ".cbl"); }

		internal static string WriteJob(string root, string cableId, double power, string ext)
		{
			string dir = Cable(root, cableId);
			Directory.CreateDirectory(dir);
			var job = new JobClass("Campus");
			job.Models.Add(new CModelInfo("OPM4", "1234", null));
			var route = new Route("HQ", "Lab");
			job.Routes.Add(route);
			var cable = new Cable(cableId);
			route.Cables.Add(cable);
			for (int n = 1; n <= 2; n++)
			{
				var f = new Fiber(n) { FiberType = FiberTypes.Singlemode };
				// Each fibre's power steps down by its number: with a power of -12, fibre 1 gets
				// -13 from A to Z and -14 from Z to A.
				f.Measurements.Add(new PowerMeasurement(1310, power - n, -10.0) { Direction = TestDirections.AToZ });
				f.Measurements.Add(new PowerMeasurement(1310, power - n - 1, -10.0) { Direction = TestDirections.ZToA });
				// An .atd job also gets a 250 m length measurement and, below, is marked as
				// certification data.
				if (ext == ".atd") f.Measurements.Add(new LengthMeasurement(1310, DistanceUnitTypes.Meters, 250));
				cable.Fibers.Add(f);
			}
			job.IsCertificationData = ext == ".atd";
			string file = Path.Combine(dir, "HQ-Lab-" + cableId + ext);
			using (Stream s = File.Create(file))
				new FbxJobFormatProvider().Save(job, s, false);
			return file;
		}

		internal static string Make(string root)
		{
			string opm = WriteJob(root, "C7", -12, ".fbx");
			// The trace files are empty; only their names, which give ends, cable, fibre and
			// wavelength, place them in the tree.
			foreach (string n in new[] { "HQ-Lab-C7_001_S13.sor", "Lab-HQ-C7_001_S13.sor", "HQ-Lab-C7_002_S13.sor" })
				File.WriteAllText(Path.Combine(Cable(root, "C7"), n), "");
			return opm;
		}
	}
}
