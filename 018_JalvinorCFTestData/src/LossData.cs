/*
 * A pair of loss limits in dB for one wavelength: the maximum a reading may reach and the
 * minimum. It is a class, so a rule's limits can be adjusted in place inside its table.
 */
using System;

namespace Jalvinor.CF.TestData
{
    [Serializable]
    public class LossData
    {
        private float mfMax;
        private float mfMin;

        public LossData()
        {
        }

        public LossData(float max, float min)
        {
            mfMax = max;
            mfMin = min;
        }

        public LossData(LossData src)
        {
            src.CopyTo(this);
        }

        public float Max { get { return mfMax; } set { mfMax = value; } }
        public float Min { get { return mfMin; } set { mfMin = value; } }

        public void CopyTo(LossData dest)
        {
            dest.mfMax = mfMax;
            dest.mfMin = mfMin;
        }

        public override string ToString()
        {
            return string.Format("Max {0}, Min {1}", mfMax, mfMin);
        }
    }
}
