/*
 * Common base of the test-data records: the read-only flag a keyed list sets on the items it holds,
 * the XML nodes and attributes a reader did not recognize, and the lookup key each record builds
 * through MakeKey.
 */
using System;
using System.Collections.Generic;

namespace Jalvinor.CF.TestData
{
    [Serializable]
    public abstract class TestDataBase : ITestDataBase
    {
        private bool mbIsReadOnly;
        private Dictionary<string, string> mUnrecognizedNodes = new Dictionary<string, string>();
        private Dictionary<string, string> mUnrecognizedAttributes = new Dictionary<string, string>();

        protected TestDataBase()
        {
        }

        /// <summary>
        /// Copies the unrecognized content; a null source gives an empty record. The copy is not
        /// read-only until a list takes it.
        /// </summary>
        protected TestDataBase(TestDataBase src)
        {
            if (src != null)
            {
                mUnrecognizedNodes = new Dictionary<string, string>(src.mUnrecognizedNodes);
                mUnrecognizedAttributes = new Dictionary<string, string>(src.mUnrecognizedAttributes);
            }
        }

        public bool IsReadOnly
        {
            get { return mbIsReadOnly; }
            set { mbIsReadOnly = value; }
        }

        public Dictionary<string, string> UnrecognizedNodes { get { return mUnrecognizedNodes; } }

        public Dictionary<string, string> UnrecognizedAttributes { get { return mUnrecognizedAttributes; } }

        public virtual string Key { get { return MakeKey(); } }

        protected virtual string MakeKey()
        {
            return string.Empty;
        }
    }
}
