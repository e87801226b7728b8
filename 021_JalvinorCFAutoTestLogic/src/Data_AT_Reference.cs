/*
 * Holds a pair of reference records, one for single-mode and one for multimode fiber. Each record
 * carries the remote unit's serial number, the test date and its text form, a validity flag, a
 * port type, a specific fiber type, a test method and a full set of test results. The outer class
 * creates both records in its constructor and passes SetDefault and Copy on to them. Resetting or
 * copying the outer object therefore changes both records in place rather than swapping
 * references. GetReference picks one of the two by fiber type.
 */
using System;
using Jalvinor.CF.DigitalProtocol;
using Jalvinor.CF.TestData;

namespace Jalvinor.CF.AutoTest.Logic
{
    [Serializable()]
    public class Set_AT_Reference : Set_Base
    {
        /// <summary>
        /// Created once in the constructor. Copy fills it in place, but the property setter can
        /// replace the instance outright.
        /// </summary>
        private Set_AT_Ref_1Type m_sm = null;
        private Set_AT_Ref_1Type m_mm = null;
        // constructor
        public Set_AT_Reference()
        {
            m_sm = new Set_AT_Ref_1Type();
            m_mm = new Set_AT_Ref_1Type();
            // Runs after both records exist, because SetDefault calls into each one.
            this.SetDefault();
        }
        #region base abstract methods
        public override void SetDefault()
        {
            m_sm.SetDefault();
            m_mm.SetDefault();
        }
        public override void Copy(object sourceObj)
        {
            Set_AT_Reference aSource = sourceObj as Set_AT_Reference;
            // Copies into the existing records rather than taking the source's instances, so
            // anyone holding a record reference sees the new data.
            m_sm.Copy(aSource.ReferenceForSingleMode);
            m_mm.Copy(aSource.ReferenceForMultiMode);
        }
        #endregion
        // properties
        public Set_AT_Ref_1Type ReferenceForSingleMode { get { return m_sm; } set { m_sm = value; } }
        public Set_AT_Ref_1Type ReferenceForMultiMode { get { return m_mm; } set { m_mm = value; } }

        public Set_AT_Ref_1Type GetReference(FiberTypes testPort)
        {
            // Any fiber type other than Single, including a value with no named member, selects
            // the multimode record.
            if (testPort != FiberTypes.Singlemode)
                return this.ReferenceForMultiMode;
            else
                return this.ReferenceForSingleMode;
        }
    }
	  [Serializable()]
    public class Set_AT_Ref_1Type : Set_Base
    {
        private string m_remote_serial_number = null;
        private DateTime m_date;
        private string m_dateasstring;
        private bool m_reference_is_ok = false;
        private byte mbTestPortType = 0;
        private FiberTypeActual mFTA = FiberTypeActual.None;
        private string m_test_method = null;
        private Data_AT_TestResults m_testdata = null;
        // constructor
        public Set_AT_Ref_1Type()
        {
            // Created before SetDefault runs, because SetDefault resets it.
            m_testdata = new Data_AT_TestResults();
            this.SetDefault();
        }
        #region base abstract methods
        public override void SetDefault()
        {
            m_remote_serial_number = string.Empty;
            // The default date is the moment of the reset, not an empty value, and the text form
            // is taken at once so the two start out matching.
            m_date = DateTime.Now;
            m_dateasstring = m_date.ToString();
            m_reference_is_ok = false;
            mbTestPortType = 0;
            mFTA = FiberTypeActual.None;
            m_test_method = string.Empty;
            m_testdata.SetDefault();
        }
        public override void Copy(object sourceObj)
        {
            Set_AT_Ref_1Type aSource = sourceObj as Set_AT_Ref_1Type;
            // A null source or a source of another type leaves this record unchanged.
            if (aSource == null) return;
            m_remote_serial_number = aSource.RemoteSerialNumber;
            m_date = aSource.DateOfTest;
            m_dateasstring = aSource.DateOfTestString;
            m_reference_is_ok = aSource.ReferenceIsOk;
            mbTestPortType = aSource.mbTestPortType;
            m_test_method = aSource.TestMethod;
            mFTA = aSource.mFTA;
            // Test results are copied into the existing object, the same way the outer class
            // copies its records.
            m_testdata.Copy(aSource.TestData);
        }
        #endregion
        // properties
        public string RemoteSerialNumber { get { return m_remote_serial_number; } set { m_remote_serial_number = value; } }
        /// <summary>
        /// Setting the date rewrites the text form using the current culture's default format.
        /// Setting DateOfTestString alone does not change the date, so the two can differ.
        /// </summary>
        public DateTime DateOfTest { get { return m_date; } set { m_date = value; m_dateasstring = m_date.ToString(); } }
        public string DateOfTestString { get { return m_dateasstring; } set { m_dateasstring = value; } }
        public bool ReferenceIsOk { get { return m_reference_is_ok; } set { m_reference_is_ok = value; } }
        public byte TestPortType { get { return mbTestPortType; } set { mbTestPortType = value; } }
        public FiberTypeActual SpecificFiberType { get { return mFTA; } set { mFTA = value; } }
        public string TestMethod { get { return m_test_method; } set { m_test_method = value; } }
        public Data_AT_TestResults TestData { get { return m_testdata; } set { m_testdata = value; } }
    }
}
