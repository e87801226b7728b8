/*
 * Models a test cord (launch, receive or calibration) with a label, two connector names, the
 * actual fiber type and a length measurement. Every constructor except the copy constructor runs
 * SetDefaultLengths, which fills the shared static default length limits and labels per cord type.
 * GetDefMinMax reads those limits without needing an instance. A cord's key is its type name.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Jalvinor.CF.TestData
{
    public class Cord : TestDataBase
    {
        /// <summary>
        /// Default length limits per cord type and distance unit, filled by SetDefaultLengths.
        /// </summary>
        public static Dictionary<CordTypes, Dictionary<DistanceUnitTypes, LossData>> DefMinMaxLens;
        public static Dictionary<CordTypes, String> DefLabels;
        private CordTypes mType;
        /// <summary>
        /// Holds two entries, both the localized "ConType_SC" string, after the main constructor;
        /// CopyTo replaces the list.
        /// </summary>
        private List<string> msFiberConnectors = new List<string>(2);
        private FiberTypeActual mFiberTypeActual = FiberTypeActual.OS1;
        private String msLabel = string.Empty;
        private LengthMeasurement mLengthMeasurment;

        /// <summary>
        /// The base is copied first, then CopyTo fills this cord's own fields; the static defaults
        /// are not touched here.
        /// </summary>
        public Cord(Cord cord)
            : base(cord)
        {
            cord.CopyTo(this);
        }

        public Cord()
            : this(CordTypes.Launch, string.Empty)
        {
        }

        public Cord(CordTypes cordType, String label)
        {
            msLabel = label;
            mLengthMeasurment = new LengthMeasurement(MeasurementBase.INVALID_WAVELENGTH, 0);
            mLengthMeasurment.TimeStamp = DateTime.Now;
            mType = cordType;
            msFiberConnectors.Add(Localizer.GetString("ConType_SC"));
            msFiberConnectors.Add(Localizer.GetString("ConType_SC"));
            // The statics are passed as out arguments: if both are already filled they come back
            // unchanged, otherwise they are rebuilt.
            SetDefaultLengths(out DefLabels, out DefMinMaxLens);
        }

        public LengthMeasurement LengthMeasurement
        {
            get { return mLengthMeasurment; }
            set { mLengthMeasurment = value; }
        }
        public FiberTypeActual FiberTypeActual
        {
            get { return mFiberTypeActual; }
            set { mFiberTypeActual = value; }
        }
        public String FiberConnector1
        {
            get { return msFiberConnectors[0]; }
            set { msFiberConnectors[0] = value; }
        }
        public String FiberConnector2
        {
            get { return msFiberConnectors[1]; }

            set { msFiberConnectors[1] = value; }
        }
        public String Label
        {
            get { return msLabel; }
            set { msLabel = value; }
        }
        public CordTypes Type
        {
            get { return mType; }
            set { mType = value; }
        }

        /// <summary>
        /// A missing or empty dictionary is replaced by a new one. If either was missing, both are
        /// cleared and refilled, so a filled one is reused as the same object.
        /// </summary>
        private void SetDefaultLengths(out Dictionary<CordTypes, String> labels, out Dictionary<CordTypes, Dictionary<DistanceUnitTypes, LossData>> minMaxLens)
        {
            // initialize defaults, if necessary
            bool bDefLens = (DefMinMaxLens == null || DefMinMaxLens.Count <= 0);
            bool bAnd = (DefLabels == null || DefLabels.Count <= 0);
            minMaxLens = bDefLens ? new Dictionary<CordTypes, Dictionary<DistanceUnitTypes, LossData>>(3) : DefMinMaxLens;
            labels = bAnd ? new Dictionary<CordTypes, String>(3) : DefLabels;
            if (!bDefLens && !bAnd) return;

            minMaxLens.Clear();
            labels.Clear();
            List<CordTypes> cordTypes = Cord.GetSupportedTypes();
            List<DistanceUnitTypes> duts = new List<DistanceUnitTypes>(2);
            duts.Add(DistanceUnitTypes.Meters);
            duts.Add(DistanceUnitTypes.Feet);
            duts.Add(DistanceUnitTypes.Kilometers);

            // build the default minMaxLens
            for (int k = 0; k < cordTypes.Count; k++)
            {
                Dictionary<DistanceUnitTypes, LossData> minMaxes = new Dictionary<DistanceUnitTypes, LossData>();
                bool bCert = cordTypes[k] == CordTypes.Calibration;
                for (int j = 0; j < duts.Count; j++)
                {
                    bool isMeters = (duts[j] == DistanceUnitTypes.Meters || duts[j] == DistanceUnitTypes.Kilometers);
                    // Meters and kilometers start from 1 to 5 and feet from 3 to 15; calibration
                    // cords use 0.1 to 2 and 0.3 to 6 instead.
                    float maxLen = isMeters ? 5.0f : 15.0f;
                    float minLen = isMeters ? 1.0f : 3.0f;
                    if (bCert)
                    {
                        maxLen = isMeters ? 2.0f : 6.0f;
                        minLen = isMeters ? 0.1f : 0.3f;
                    }
                    LossData mm = new LossData(maxLen, minLen);
                    minMaxes.Add(duts[j], mm);
                }
                // convert the default m values to km
                minMaxes[DistanceUnitTypes.Kilometers].Max = minMaxes[DistanceUnitTypes.Meters].Max / 1000.0f;
                minMaxes[DistanceUnitTypes.Kilometers].Min = minMaxes[DistanceUnitTypes.Meters].Min / 1000.0f;
                if (minMaxes.Count > 0) minMaxLens.Add(cordTypes[k], minMaxes);

                // For example "lblLaunchCord" for CordTypes.Launch.
                string key = string.Format("lbl{0}Cord", cordTypes[k]);
                labels.Add(cordTypes[k], Localizer.GetString(key));
            }
        }
        /// <summary>
        /// Connectors go into a new List, so changing a connector on dest leaves this cord
        /// unchanged.
        /// </summary>
        public void CopyTo(Cord dest)
        {
            dest.msLabel = msLabel;
            dest.mType = mType;
            dest.msFiberConnectors = new List<string>(msFiberConnectors);
            dest.mFiberTypeActual = mFiberTypeActual;
            dest.LengthMeasurement = new LengthMeasurement(mLengthMeasurment);
        }
        /// <summary>
        /// Two cords of the same type share a key such as "Launch".
        /// </summary>
        protected override String MakeKey()
        {
            return this.mType.ToString();
        }
        public override string Key
        {
            get { return this.MakeKey(); }
        }
        public static String MakeKey(CordTypes cordType)
        {
            return cordType.ToString();
        }

        public static List<CordTypes> GetSupportedTypes()
        {
            List<CordTypes> cordTypes = new List<CordTypes>(3);
            cordTypes.Add(CordTypes.Launch);
            cordTypes.Add(CordTypes.Receive);
            cordTypes.Add(CordTypes.Calibration);
            return cordTypes;
        }
        /// <summary>
        /// An unknown unit falls back to the Meters entry, and an unknown cord type gives 0 and 0.
        /// DefMinMaxLens is null until a Cord has been constructed, and calling this before then
        /// throws.
        /// </summary>
        public static LossData GetDefMinMax(CordTypes cordType, DistanceUnitTypes dut)
        {
            if (Cord.DefMinMaxLens.ContainsKey(cordType))
            {
                Dictionary<DistanceUnitTypes, LossData> mms = Cord.DefMinMaxLens[cordType];
                if (!mms.ContainsKey(dut)) dut = DistanceUnitTypes.Meters;
                return new LossData(mms[dut]);
            }
            return new LossData(0, 0);
        }
    }
}
