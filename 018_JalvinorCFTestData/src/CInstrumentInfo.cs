/*
 * Holds the identity of one instrument used in a test: its type, instrument key, model key,
 * location, whether it is the main or remote unit, and whether it created or modified the data.
 * The copy constructor duplicates all six values, while ReInit resets only the two enums and the
 * two keys, leaving type and location as they were.
 */
namespace Jalvinor.CF.TestData
{
    public class CInstrumentInfo
    {
        /// <summary>
        /// All string fields start empty rather than null; the default constructor keeps them so
        /// and chooses Main and Created.
        /// </summary>
        private string msInstrumentType = string.Empty;
        private string msInstrumentKey = string.Empty;
        private string msModelKey = string.Empty;
        private string msLocatedAt = string.Empty;

        private TestData.MainOrRemote mMainRemote;
        private TestData.CreateModify mCreateModify;

        public CInstrumentInfo()
            : this(MainOrRemote.Main, CreateModify.Created, string.Empty) { }
        public CInstrumentInfo(MainOrRemote mainRemote, CreateModify createModify, string key)
        {
            mMainRemote = mainRemote;
            mCreateModify = createModify;
            msInstrumentKey = key;
        }

        /// <summary>
        /// inst must be non-null, since its fields are read directly.
        /// </summary>
        public CInstrumentInfo(CInstrumentInfo inst)
        {
            mMainRemote = inst.mMainRemote;
            mCreateModify = inst.mCreateModify;
            msInstrumentType = inst.msInstrumentType;
            msInstrumentKey = inst.msInstrumentKey;
            msModelKey = inst.msModelKey;
            msLocatedAt = inst.msLocatedAt;
        }

        #region Properties and Methods
        public TestData.MainOrRemote MainOrRemote
        {
            get { return mMainRemote; }
            set { mMainRemote = value; }
        }
        public TestData.CreateModify CreateModify
        {
            get { return mCreateModify; }
            set { mCreateModify = value; }
        }
        public string InstrumentKey
        {
            get { return msInstrumentKey; }
            set { msInstrumentKey = value; }
        }
        public string InstrumentType
        {
            get { return msInstrumentType; }
            set { msInstrumentType = value; }
        }
        public string ModelKey
        {
            get { return msModelKey; }
            set { msModelKey = value; }
        }
        public string LocatedAt
        {
            get { return msLocatedAt; }
            set { msLocatedAt = value; }
        }

        [System.Obsolete("Use Copy Constructor instead")]
        public void CopyTo(CInstrumentInfo dest)
        {
            // A null destination is ignored silently instead of throwing.
            if (dest == null) { return; }
            dest.msModelKey = msModelKey;
            dest.InstrumentType = msInstrumentType;
            dest.msLocatedAt = msLocatedAt;
            dest.msInstrumentKey = msInstrumentKey;
            dest.mCreateModify = mCreateModify;
            dest.mMainRemote = mMainRemote;
        }

        /// <summary>
        /// InstrumentType and LocatedAt keep their current values, so callers reusing an object
        /// must set them separately.
        /// </summary>
        public void ReInit(TestData.MainOrRemote mainRemote, TestData.CreateModify createModify, string key, string modelKey)
        {
            mMainRemote = mainRemote;
            mCreateModify = createModify;
            msInstrumentKey = key;
            msModelKey = modelKey;
        }
        #endregion
    }
}
