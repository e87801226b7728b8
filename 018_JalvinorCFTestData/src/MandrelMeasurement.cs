/*
 * Records a mandrel size as a measurement, in millimetres unless Units is changed. A new instance
 * without a size starts at INVALID_READING, and IsValid asks IsValidReading about the size.
 * GetCopy goes through the copy constructor, which copies the base data before size and units.
 */
using System;
using System.Collections.Generic;
using Jalvinor.CF.IO;

namespace Jalvinor.CF.TestData
{
    [Serializable]
    public class MandrelMeasurement : MeasurementBase
    {
        float mfSize;
        DistanceUnitTypes mUnits;

        public MandrelMeasurement(float size)
        {
            mfSize = size;
            mUnits = DistanceUnitTypes.Millimeters;
            // A measurement built from a size is left editable.
            IsReadOnly = false;
        }

        public MandrelMeasurement()
            : this((float)INVALID_READING)
        {
        }

        public MandrelMeasurement(MandrelMeasurement meas)
            : base(meas)
        {
            mfSize = meas.mfSize;
            mUnits = meas.mUnits;
        }

        public float Size
        {
            get { return mfSize; }
            set { mfSize = value; }
        }

        public DistanceUnitTypes Units
        {
            get { return mUnits; }
            set { mUnits = value; }
        }

        public override TestDataBase GetCopy()
        {
            return new MandrelMeasurement(this);
        }

        protected override string MakeKey()
        {
            // Every mandrel measurement has the same key, whatever its size.
            return "Mandrel";
        }

        public override string Key
        {
            get
            {
                return MakeKey();
            }
        }

        public override bool IsValid
        {
            get
            {
                return IsValidReading(mfSize);
            }
        }

        [Obsolete("Use the copy constructor instead")]
        public override void CopyTo(TestDataBase dest)
        {
            base.CopyTo(dest);
            MandrelMeasurement source = dest as MandrelMeasurement;
            if (source != null)
            {
                source.mfSize = mfSize;
                source.mUnits = mUnits;
            }
        }
    }
}
