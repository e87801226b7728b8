/*
 * Keeps sets of default, current, minimum and maximum values, one per wavelength, each keyed by
 * its wavelength as a decimal string, e.g. 1310 under "1310".
 */

namespace Jalvinor.CF.TestData
{
    public class GIRInfoList : GenericList<GIRInfo>
    {
        public GIRInfoList()
        {
        }

        public void CopyTo(GIRInfoList dest)
        {
            dest.Clear();
            for (int i = 0, iMax = Count; i < iMax; i++)
            {
                // Builds a new GIRInfo for each item, as the other list copies do; the destination
                // is cleared first.
                GIRInfo info = new GIRInfo();
                this[i].CopyTo(info);
                dest.Add(info);
            }
        }
    }

    public class GIRInfo : TestDataBase
    {
        double mdDefValue;
        double mdCurValue;
        double mdMinValue;
        double mdMaxValue;
        int mnWavelength;

        public GIRInfo()
        {
        }

        public void CopyTo(GIRInfo dest)
        {
            // Only the five values are copied; nothing from TestDataBase is.
            dest.mdDefValue = mdDefValue;
            dest.mdCurValue = mdCurValue;
            dest.mdMinValue = mdMinValue;
            dest.mdMaxValue = mdMaxValue;
            dest.mnWavelength = mnWavelength;
        }

        public int Wavelength
        {
            get { return mnWavelength; }
            set { mnWavelength = value; }
        }

        public double DefValue
        {
            get { return mdDefValue; }
            set { mdDefValue = value; }
        }

        public double CurValue
        {
            get { return mdCurValue; }
            set { mdCurValue = value; }
        }
        public double MinValue
        {
            get { return mdMinValue; }
            set { mdMinValue = value; }
        }
        public double MaxValue
        {
            get { return mdMaxValue; }
            set { mdMaxValue = value; }
        }

        protected override string MakeKey()
        {
            return Wavelength.ToString();
        }

        public override string Key
        {
            get
            {
                return MakeKey();
            }
        }
    }
}
