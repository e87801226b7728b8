/*
 * Holds light-source startup settings as plain fields behind get/set properties, plus a nested
 * pair of Set_LsWaveIdSetOfModes objects. Set_LsWaveIdBothModes serialises its single-mode object
 * and then its multi-mode object back to back, reporting twice the single one's size.
 * Set_LsConnectionStartup has no byte serialisation of its own here. Both classes create their
 * child objects before calling SetDefault. Copy fills those existing children from the source
 * rather than taking the source's objects.
 */
using System;
using System.Xml.Serialization;
using Jalvinor.CF.Util.Conversion;

namespace Jalvinor.CF.DigitalProtocol
{
    [System.Serializable]
	public class Set_LsWaveIdBothModes : Set_Base 
    {
        /// <summary>
        /// Non-null after construction unless a caller assigns null through Single or Multi; every
        /// method here dereferences both.
        /// </summary>
        Set_LsWaveIdSetOfModes m_waveid_singlemode;
        Set_LsWaveIdSetOfModes m_waveid_multimode;

        public Set_LsWaveIdBothModes()
        {
            m_waveid_singlemode = new Set_LsWaveIdSetOfModes();
            m_waveid_multimode = new Set_LsWaveIdSetOfModes();

            // Must follow the allocations above, because SetDefault calls into both children.
            SetDefault();
        }
        public override void SetDefault()
        {
            m_waveid_singlemode.SetDefault();
            m_waveid_multimode.SetDefault();
        }
        public override void Copy(System.Object sourceObj)
        {
            // as yields null for a different type, so a wrong argument throws
            // NullReferenceException at sourceThis.Single rather than a cast error.
            Set_LsWaveIdBothModes sourceThis = sourceObj as Set_LsWaveIdBothModes; 

            m_waveid_singlemode.Copy(sourceThis.Single);
            m_waveid_multimode.Copy(sourceThis.Multi);
        }

        /// <summary>
        /// Reads the single-mode block at nOffset and the multi-mode block right after it, at the
        /// offset advanced by the first call's return value.
        /// </summary>
        public int LoadFromByteArray(int nOffset, ref byte[] buffer, bool bigendian)
        {
            nOffset += m_waveid_singlemode.LoadFromByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_waveid_multimode.LoadFromByteArray(nOffset, ref buffer, bigendian);

            // Returns MySizeInBytes rather than the advance computed above, so the caller's offset
            // moves by twice the single block's size.
            return this.MySizeInBytes;
        }
        public int LoadToByteArray(int nOffset, ref byte[] buffer, bool bigendian)
        {
            nOffset += m_waveid_singlemode.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_waveid_multimode.LoadToByteArray(nOffset, ref buffer, bigendian);

            return this.MySizeInBytes;
        }

        public int MySizeInBytes
        {
            get
            {
                // Counts the multi-mode block as the same size as the single-mode block.
                return m_waveid_singlemode.MySizeInBytes*2;
            }
        }
        public Set_LsWaveIdSetOfModes Single
        {
            get { return m_waveid_singlemode; }
            // The setter stores the given object itself, so it is shared with the caller rather
            // than copied.
            set { m_waveid_singlemode = value; }
        }
        public Set_LsWaveIdSetOfModes Multi
        {
            get { return m_waveid_multimode; }
            set { m_waveid_multimode = value; }
        }

    }

	 // >~(LightSource)~< //

    [System.Serializable]
	public class Set_LsConnectionStartup: Set_Base 
	{
		/// <summary>
		/// Scalar settings, reached only through the properties below and copied by value in Copy.
		/// </summary>
		byte m_light_source_fiber_type;
		byte m_light_source_operating_mode;
		byte m_light_source_wavelength_index;
		ushort m_light_source_output_tone;
		byte m_light_source_waveid_mode;

		ushort m_dac_0_0;
		ushort m_dac_0_1;
		ushort m_dac_0_2;
		ushort m_dac_0_3;
		ushort m_dac_1_0;
		ushort m_dac_1_1;
		ushort m_dac_1_2;
		ushort m_dac_1_3;

		Set_LsWaveIdBothModes m_waveid_bothmodes;
	
        public Set_LsConnectionStartup()
        {
            // Allocate Structures
            m_waveid_bothmodes = new Set_LsWaveIdBothModes();

            // SetDefault also resets m_waveid_bothmodes, so it must run after that object exists.
            SetDefault();
        }
        public override void SetDefault()
        {
            m_light_source_fiber_type = 0;
            m_light_source_operating_mode = 0;
            m_light_source_wavelength_index = 0;
            // The only non-zero default; every other scalar starts at 0.
            m_light_source_output_tone = 1000;
            m_light_source_waveid_mode = 0;

            m_dac_0_0 = 0;
            m_dac_0_1 = 0;
            m_dac_0_2 = 0;
            m_dac_0_3 = 0;
            m_dac_1_0 = 0;
            m_dac_1_1 = 0;
            m_dac_1_2 = 0;
            m_dac_1_3 = 0;

            m_waveid_bothmodes.SetDefault();
        }
        public override void Copy(System.Object sourceObj)
        {
            // A source of another type becomes null here, and the first property read throws.
            Set_LsConnectionStartup sourceThis = sourceObj as Set_LsConnectionStartup; 

            m_light_source_fiber_type = sourceThis.LightSourceFiberType;
            m_light_source_operating_mode = sourceThis.LightSourceOperatingMode;
            m_light_source_wavelength_index = sourceThis.LightSourceWavelengthIndex;
            m_light_source_output_tone = sourceThis.LightSourceOutputTone;
            m_light_source_waveid_mode = sourceThis.LightSourceWaveIdMode;
            
            m_dac_0_0 = sourceThis.Dac_0_0;
            m_dac_0_1 = sourceThis.Dac_0_1;
            m_dac_0_2 = sourceThis.Dac_0_2;
            m_dac_0_3 = sourceThis.Dac_0_3;
            m_dac_1_0 = sourceThis.Dac_1_0;
            m_dac_1_1 = sourceThis.Dac_1_1;
            m_dac_1_2 = sourceThis.Dac_1_2;
            m_dac_1_3 = sourceThis.Dac_1_3;

            // Fills this object's own wave-id instance from the source instead of taking the
            // source's reference.
            m_waveid_bothmodes.Copy(sourceThis.WaveId_BothModes); 
        }

        public byte LightSourceFiberType
        {
            get { return m_light_source_fiber_type; }
            set { m_light_source_fiber_type = value; }
        }
        public ushort Dac_0_0
        {
            get { return m_dac_0_0; }
            set { m_dac_0_0 = value; }
        }
        public ushort Dac_0_1
        {
            get { return m_dac_0_1; }
            set { m_dac_0_1 = value; }
        }
        public ushort Dac_0_2
        {
            get { return m_dac_0_2; }
            set { m_dac_0_2 = value; }
        }
        public ushort Dac_0_3
        {
            get { return m_dac_0_3; }
            set { m_dac_0_3 = value; }
        }
        public ushort Dac_1_0
        {
            get { return m_dac_1_0; }
            set { m_dac_1_0 = value; }
        }
        public ushort Dac_1_1
        {
            get { return m_dac_1_1; }
            set { m_dac_1_1 = value; }
        }
        public ushort Dac_1_2
        {
            get { return m_dac_1_2; }
            set { m_dac_1_2 = value; }
        }
        public ushort Dac_1_3
        {
            get { return m_dac_1_3; }
            set { m_dac_1_3 = value; }
        }
        public byte LightSourceOperatingMode
        {
            get { return m_light_source_operating_mode; }
            set { m_light_source_operating_mode = value; }
        }
        public ushort LightSourceOutputTone
        {
            get { return m_light_source_output_tone; }
            set { m_light_source_output_tone = value; }
        }
        public byte LightSourceWavelengthIndex
        {
            get { return m_light_source_wavelength_index; }
            set { m_light_source_wavelength_index = value; }
        }
        public byte LightSourceWaveIdMode
        {
            get { return m_light_source_waveid_mode; }
            set { m_light_source_waveid_mode = value; }
        }
        public Set_LsWaveIdBothModes WaveId_BothModes
        {
            get { return m_waveid_bothmodes; }
            // A null assigned here makes the next SetDefault or Copy throw.
            set { m_waveid_bothmodes = value; }
        }
    }
}

// >~(LightSource) End~< //
