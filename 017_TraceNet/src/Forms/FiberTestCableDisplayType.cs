/*
 * Wraps a test cable type value so that list controls can show a localized name for it. ToString
 * looks up the resource string for the stored value. Equals lets the wrapper match a bare
 * TestCableTypes value as well as another object.
 */
using System;
using Jalvinor.CF.OTDR.Logic;

namespace Trace_Net.Forms
{
    internal class FiberTestCableDisplayType
    {
        private TestCableTypes meType;

        public TestCableTypes FiberType
        {
            get { return meType; }
            set { meType = value; }
        }

        public FiberTestCableDisplayType(TestCableTypes eType)
        {
            meType = eType;
        }

        public override string ToString()
        {
            string sRetVal = String.Empty;
            // Any value without a case here leaves sRetVal empty, so ToString returns an empty
            // string instead of throwing.
            switch (meType)
            {
                case TestCableTypes.None:
                    sRetVal = Trace_Net.Properties.Resources.FiberType_None;
                    break;
                case TestCableTypes.TRType1:
                    sRetVal = Trace_Net.Properties.Resources.FiberType_TR;
                    break;
                case TestCableTypes.User:
                    sRetVal = Trace_Net.Properties.Resources.FiberType_User;
                    break;
                case TestCableTypes.JalvinorRing150m:
                    sRetVal = Trace_Net.Properties.Resources.FiberType_Jalvinor150m;
                    break;
                case TestCableTypes.JalvinorRing500m:
                    sRetVal = Trace_Net.Properties.Resources.FiberType_Jalvinor500m;
                    break;
                case TestCableTypes.JalvinorRing1km:
                    sRetVal = Trace_Net.Properties.Resources.FiberType_Jalvinor1km;
                    break;
            }
            return sRetVal;
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        public override bool Equals(object obj)
        {
            // A raw enum value is compared with the stored type, so a wrapper holding TR equals
            // TestCableTypes.TR. Any other object, including another FiberTestCableDisplayType,
            // falls back to object reference equality.
            if (obj is TestCableTypes)
            {
                return meType.Equals(obj);
            }
            return base.Equals(obj);
        }
    }
}
