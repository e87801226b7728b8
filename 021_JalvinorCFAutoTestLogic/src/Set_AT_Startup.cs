/*
 * Holds the settings the main unit hands the remote at startup: the MainOrRemoteOrIdle byte and
 * two refractive indices, the SM and MM values. Both indices start at DEFAULT_IOR, once through
 * the field initializers and again in SetDefault. Copy transfers all three values from another
 * instance. This class declares no byte offsets or byte-array serializers of its own.
 */
using System;
using Jalvinor.CF.DigitalProtocol;
using Jalvinor.CF.Util;
using Jalvinor.CF.Util.Conversion;

namespace Jalvinor.CF.AutoTest.Logic
{
    /// <summary>
    /// This is a data class containing information sent from the main testfx logic to the remote unit before anything else is done.
    /// </summary>
    [Serializable]
    public class Set_AT_Startup : Set_Base
    {
        #region Constants, Enumerations

        /// <summary>
        /// Default index of refraction for both indices. Both the field initializers and SetDefault
        /// use it, so changing it affects every new and every reset instance.
        /// </summary>
        public const float DEFAULT_IOR = 1.497f;

        #endregion Constants, Enumerations
        #region Member Variables
        private byte m_main_or_remote = 0;
        private float m_sm_index_of_refraction = DEFAULT_IOR;
        private float m_mm_index_of_refraction = DEFAULT_IOR;
        #endregion Member Variables
        #region Construction

        /// <summary>
        /// Default Constructor
        /// </summary>
        public Set_AT_Startup()
            : base()
        {
            SetDefault();
        }

        #endregion Construction

        #region Properties
        /// <summary>
        /// The byte is stored as given, with no range check, and defaults to 0.
        /// </summary>
        public byte MainOrRemoteOrIdle
        {
            get { return m_main_or_remote; }
            set { m_main_or_remote = value; }
        }

        public float IndexOfRefractionSM
        {
            get { return m_sm_index_of_refraction; }
            set { m_sm_index_of_refraction = value; }
        }

        public float IndexOfRefractionMM
        {
            get { return m_mm_index_of_refraction; }
            set { m_mm_index_of_refraction = value; }
        }
        #endregion Properties

        #region ObjectSerializer Required Methods

		/// <summary>
		/// Restore default values.
		/// </summary>
        public override void SetDefault()
		{
            m_main_or_remote = 0;
            m_sm_index_of_refraction = DEFAULT_IOR;
            m_mm_index_of_refraction = DEFAULT_IOR;
		}

		/// <summary>
		/// Copy entire settings object
		/// </summary>
		/// <param name="sourceObj">Must be of type Set_AT_Startup</param>
        public override void Copy(object sourceObj)
		{
            // The source must be a Set_AT_Startup. Any other type makes the cast yield null, and
            // the first property read then throws.
            Set_AT_Startup newSource = sourceObj as Set_AT_Startup;
            m_main_or_remote = newSource.MainOrRemoteOrIdle;
            m_sm_index_of_refraction = newSource.IndexOfRefractionSM;
            m_mm_index_of_refraction = newSource.IndexOfRefractionMM;
		}

        #endregion ObjectSerializer Required Methods
    }
}
