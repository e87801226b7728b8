/*
 * Computes a 16-bit checksum over a fiber's measurement values. It collects each valid length,
 * mandrel size, marginal power, ORL and power reading, plus the reference when one is set. The
 * values are sorted, turned into text with zeros left out, and fed to ByteArrayUtil.CRCUpdate
 * starting from 0.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using Jalvinor.CF;
using Jalvinor.CF.TestData;

#endregion

namespace Jalvinor.CF.IO.OPM.Fbx
{
	public class CRC
	{
        #region Public methods
        public static UInt16 GetFiberCRC(Fiber fiber)
        {
            List<double> listToCalculateCRCwith = new List<double>();
			foreach (MeasurementBase measurement in fiber.Measurements)
			{
				switch (measurement.MeasurementType)
				{
					case MeasurementType.LengthMeasurement:
                        if (((LengthMeasurement)measurement).IsValid)
							listToCalculateCRCwith.Add(((LengthMeasurement)measurement).Length.InCurrentUnits);
						break;
					case MeasurementType.MandrelMeasurement:
                        if (((MandrelMeasurement)measurement).IsValid)
							listToCalculateCRCwith.Add(((MandrelMeasurement)measurement).Size);
						break;
					case MeasurementType.MarginalMeasurement:
                        if (((MarginalMeasurement)measurement).IsValid)
							listToCalculateCRCwith.Add(((MarginalMeasurement)measurement).Power);
						break;
					case MeasurementType.ORLMeasurement:
                        if (((ORLMeasurement)measurement).IsValid)
							listToCalculateCRCwith.Add(((ORLMeasurement)measurement).ORL);
						break;
					case MeasurementType.PowerMeasurement:
                        if (((PowerMeasurement)measurement).IsValid)
						{
							listToCalculateCRCwith.Add(((PowerMeasurement)measurement).Power);
                            if (((PowerMeasurement)measurement).IsRefSet)
								listToCalculateCRCwith.Add(((PowerMeasurement)measurement).Reference);
						}
						break;
				}
			}
            // Sorting makes the checksum independent of measurement order, so the same values
            // stored in another order give the same result.
            listToCalculateCRCwith.Sort();
			
			StringBuilder sb = new StringBuilder();
            // Zeroes should not be used.  At this time they are from invalid measurements.  If that is fixed in the future, this code will need to change.
			for (int i = 0; i < listToCalculateCRCwith.Count; i++)
			{
                if (listToCalculateCRCwith[i] != 0)
				    sb.Append(listToCalculateCRCwith[i].ToString(CultureInfo.InvariantCulture));
			}
			// The values are joined with no separator, e.g. 1.25 and 3.5 become one string such as
			// 1.253.5, so the checksum covers their text form.
			UInt16 crc = ByteArrayUtil.CRCUpdate((UInt16)0, sb.ToString());
			return crc;
        }
        #endregion
    }
}
