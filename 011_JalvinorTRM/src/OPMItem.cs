/*
 * One measurement of a job as OPMReport lists it: the reading (power, ORL or length) with its
 * wavelength, direction, reference and time, and where it came from (file, cable, grouping key,
 * record and fiber number, the fiber itself and the cable's rule results). OPMReport copies every
 * property into its DataTable by reflection, so none of them is left null except FiberItem.
 */
using System;
using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;

namespace Jalvinor.TRM
{
    public class OPMItem
    {
        public OPMItem(MeasurementBase m, string sourceFile)
        {
            SourceFile = sourceFile ?? string.Empty;
            WaveLength = m.Wavelength;
            IsAZ = m.Direction == TestDirections.AToZ;
            TimeStamp = m.TimeStamp;
            MeasurementType = m.MeasurementType;
            Value = MeasurementBase.INVALID_READING;
            Reference = MeasurementBase.INVALID_READING;
            if (m is PowerMeasurement)
            {
                PowerMeasurement pwr = (PowerMeasurement)m;
                Value = pwr.Power;
                Reference = pwr.Reference;
                UnknownReference = pwr.UnknownReference;
            }
            else if (m is ORLMeasurement)
                Value = ((ORLMeasurement)m).ORL;
            else if (m is LengthMeasurement && m.IsValid)
                Value = ((LengthMeasurement)m).Length.InCurrentUnits;
        }

        public string CableID { get; set; } = string.Empty;
        /// <summary>Job/End1_End2/Cable grouping key (OPMReport.GetKey).</summary>
        public string Key { get; set; } = string.Empty;
        public string End1 { get; set; } = string.Empty;
        public string SourceFile { get; set; }
        /// <summary>Running fiber count over the whole job, starting at 1.</summary>
        public int Record { get; set; }
        public int FiberNumber { get; set; }
        public int WaveLength { get; set; }
        public string WaveLengthUnits { get; set; } = "nm";
        public bool IsAZ { get; set; }
        public bool UnknownReference { get; set; }
        /// <summary>Power in dBm, ORL in dB or length in its own units; INVALID_READING when none.</summary>
        public double Value { get; set; }
        public double Reference { get; set; }
        public DateTime TimeStamp { get; set; }
        public MeasurementType MeasurementType { get; set; }
        public Fiber FiberItem { get; set; }
        public RuleInfoList Rules { get; set; } = new RuleInfoList();
        /// <summary>What a grid cell holding the item shows: the reading, blank when invalid.</summary>
        public override string ToString() { return Value == MeasurementBase.INVALID_READING ? string.Empty : Value.ToString("0.00"); }
    }
}
