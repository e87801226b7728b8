using System;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.TestData;

namespace Jalvinor.Tests.P027
{
	/// <summary>Builds a single-mode 1310 nm trace: 16000 points over 8 km (0.5 m a point), 100 ns pulse.</summary>
	internal static class TraceMaker
	{
		public const int Connector = 4000, Splice = 8000, FiberEnd = 12000;

		// Launch level 5 dB rising 0.4 dB/km; a reflective connector (0.7 dB) at 2 km, a splice (0.5 dB)
		// at 4 km and the fibre end (reflection, then noise) at 6 km. Values are thousandths of a dB.
		public static CTrace Make(string moduleId)
		{
			CTrace t = new CTrace();
			t.ModuleID = moduleId;
			t.Wavelength = 1310;
			t.FiberType = FiberTypes.Singlemode;
			t.PWSections.Add(new CPWSection());
			t.PulseWidth = 100;
			t.Range.RawMillimeters = 8000000;
			ushort[] d = new ushort[16000];
			Random r = new Random(1);
			for (int i = 0; i < d.Length; i++)
			{
				double v = 5000 + i * 0.2 + Ramp(i, Connector) * 700 + Ramp(i, Splice) * 500;
				if (i >= Connector && i < Connector + 20) v = 1500;
				if (i >= FiberEnd && i < FiberEnd + 20) v = 2000;
				if (i >= FiberEnd + 20) v = 32000;
				v += r.Next(-30, 31) * (i >= FiberEnd + 20 ? 20 : 1);
				d[i] = (ushort)Math.Max(0, Math.Min(65535, v));
			}
			t.SetDataPointArray(d);
			return t;
		}

		static double Ramp(int i, int at)
		{
			return i < at ? 0 : i >= at + 20 ? 1 : (i - at) / 20.0;
		}

		/// <summary>Adds an event the way the event table does (sorted into place by location).</summary>
		public static CEvent AddEvent(CTrace t, int point, EventTypes type, double loss, double refl, double level, string comment)
		{
			CEvent e = new CEvent(t);
			e.Location.Points = point;
			e.EndLocation.Points = point + 20;
			e.Type = type;
			e.Loss = loss;
			e.Reflectance = refl;
			e.Level = level;
			e.Comment = comment;
			e.SoftwareCreated = true;
			t.Events.Add(e);
			return e;
		}

		/// <summary>Start, reflective connector, splice and end, with the levels of the made trace.</summary>
		public static CTrace WithEvents()
		{
			CTrace t = Make("M200");
			AddEvent(t, 0, EventTypes.Start, 0, 0, 5.0, "");
			AddEvent(t, Connector, EventTypes.Single, 0.7, -55, 5.8, "");
			AddEvent(t, Splice, EventTypes.Single, 0.5, 0, 7.3, "");
			AddEvent(t, FiberEnd, EventTypes.End, 0, -45, 8.6, "");
			return t;
		}
	}
}
