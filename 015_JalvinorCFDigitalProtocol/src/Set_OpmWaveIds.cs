/*
 * Groups 24 Set_OpmWaveIDSingle objects in fixed slots 0 to 23 and serialises them as one block.
 * The constructor creates every slot before SetDefault, since SetDefault, Copy and both Load
 * methods call into each slot without null checks. LoadFromByteArray and LoadToByteArray walk the
 * slots in index order, each starting where the previous one's reported length ended. They return
 * the total they advanced. MySizeInBytes instead returns a fixed constant. Copy fills this
 * object's slots from the matching slots of another instance.
 */
using System;
using System.Xml.Serialization;
using Jalvinor.CF.Util.Conversion;

namespace Jalvinor.CF.DigitalProtocol
{
    /// <summary>
    /// Serializable lets the runtime's formatters store the fields; that is separate from the
    /// hand-built byte layout in the Load methods.
    /// </summary>
    [System.Serializable]
	public class Set_OpmWaveIds: Set_Base 
    {
        /// <summary>
        /// Reported by MySizeInBytes only; the Load methods compute their length from the slots
        /// instead.
        /// </summary>
        private const int MY_SIZE_IN_BYTES = 64;
	
        //24 wave id structures
        Set_OpmWaveIDSingle m_waveids_0, m_waveids_1, m_waveids_2, m_waveids_3;
        /// <summary>
        /// The slot number fixes the byte position: slot n is serialised after slots 0 to n-1.
        /// </summary>
        Set_OpmWaveIDSingle m_waveids_4, m_waveids_5, m_waveids_6, m_waveids_7;
        Set_OpmWaveIDSingle m_waveids_8, m_waveids_9, m_waveids_10, m_waveids_11;
        Set_OpmWaveIDSingle m_waveids_12, m_waveids_13, m_waveids_14, m_waveids_15;
        Set_OpmWaveIDSingle m_waveids_16, m_waveids_17, m_waveids_18, m_waveids_19;
        Set_OpmWaveIDSingle m_waveids_20, m_waveids_21, m_waveids_22, m_waveids_23;

        public Set_OpmWaveIds()
        {
            // Every slot must exist before SetDefault runs below, or its first call into a slot
            // throws.
            m_waveids_0 = new Set_OpmWaveIDSingle();
            m_waveids_1 = new Set_OpmWaveIDSingle();
            m_waveids_2 = new Set_OpmWaveIDSingle();
            m_waveids_3 = new Set_OpmWaveIDSingle();
            m_waveids_4 = new Set_OpmWaveIDSingle();
            m_waveids_5 = new Set_OpmWaveIDSingle();
            m_waveids_6 = new Set_OpmWaveIDSingle();
            m_waveids_7 = new Set_OpmWaveIDSingle();
            m_waveids_8 = new Set_OpmWaveIDSingle();
            m_waveids_9 = new Set_OpmWaveIDSingle();
            m_waveids_10 = new Set_OpmWaveIDSingle();
            m_waveids_11 = new Set_OpmWaveIDSingle();
            m_waveids_12 = new Set_OpmWaveIDSingle();
            m_waveids_13 = new Set_OpmWaveIDSingle();
            m_waveids_14 = new Set_OpmWaveIDSingle();
            m_waveids_15 = new Set_OpmWaveIDSingle();
            m_waveids_16 = new Set_OpmWaveIDSingle();
            m_waveids_17 = new Set_OpmWaveIDSingle();
            m_waveids_18 = new Set_OpmWaveIDSingle();
            m_waveids_19 = new Set_OpmWaveIDSingle();
            m_waveids_20 = new Set_OpmWaveIDSingle();
            m_waveids_21 = new Set_OpmWaveIDSingle();
            m_waveids_22 = new Set_OpmWaveIDSingle();
            m_waveids_23 = new Set_OpmWaveIDSingle();

            // Called last, so all 24 slots already exist.
            SetDefault();
        }
        public override void SetDefault()
        {
            // Resets each slot in place, so references a caller already holds to a slot stay the
            // same objects and see the reset.
            m_waveids_0.SetDefault();
            m_waveids_1.SetDefault();
            m_waveids_2.SetDefault();
            m_waveids_3.SetDefault();
            m_waveids_4.SetDefault();
            m_waveids_5.SetDefault();
            m_waveids_6.SetDefault();
            m_waveids_7.SetDefault();
            m_waveids_8.SetDefault();
            m_waveids_9.SetDefault();
            m_waveids_10.SetDefault();
            m_waveids_11.SetDefault();
            m_waveids_12.SetDefault();
            m_waveids_13.SetDefault();
            m_waveids_14.SetDefault();
            m_waveids_15.SetDefault();
            m_waveids_16.SetDefault();
            m_waveids_17.SetDefault();
            m_waveids_18.SetDefault();
            m_waveids_19.SetDefault();
            m_waveids_20.SetDefault();
            m_waveids_21.SetDefault();
            m_waveids_22.SetDefault();
            m_waveids_23.SetDefault();
        }
        public override void Copy(System.Object sourceObj)
        {
            // as yields null for another type, so a wrong argument fails with
            // NullReferenceException on the first WaveId_0 read.
            Set_OpmWaveIds sourceThis = sourceObj as Set_OpmWaveIds; 

            // Each slot is filled from the source slot with the same index; the slot objects
            // themselves are not replaced by the source's.
            m_waveids_0.Copy(sourceThis.WaveId_0);
            m_waveids_1.Copy(sourceThis.WaveId_1);
            m_waveids_2.Copy(sourceThis.WaveId_2);
            m_waveids_3.Copy(sourceThis.WaveId_3);
            m_waveids_4.Copy(sourceThis.WaveId_4);
            m_waveids_5.Copy(sourceThis.WaveId_5);
            m_waveids_6.Copy(sourceThis.WaveId_6);
            m_waveids_7.Copy(sourceThis.WaveId_7);
            m_waveids_8.Copy(sourceThis.WaveId_8);
            m_waveids_9.Copy(sourceThis.WaveId_9);
            m_waveids_10.Copy(sourceThis.WaveId_10);
            m_waveids_11.Copy(sourceThis.WaveId_11);
            m_waveids_12.Copy(sourceThis.WaveId_12);
            m_waveids_13.Copy(sourceThis.WaveId_13);
            m_waveids_14.Copy(sourceThis.WaveId_14);
            m_waveids_15.Copy(sourceThis.WaveId_15);
            m_waveids_16.Copy(sourceThis.WaveId_16);
            m_waveids_17.Copy(sourceThis.WaveId_17);
            m_waveids_18.Copy(sourceThis.WaveId_18);
            m_waveids_19.Copy(sourceThis.WaveId_19);
            m_waveids_20.Copy(sourceThis.WaveId_20);
            m_waveids_21.Copy(sourceThis.WaveId_21);
            m_waveids_22.Copy(sourceThis.WaveId_22);
            m_waveids_23.Copy(sourceThis.WaveId_23);
        }
        public int LoadFromByteArray(int nOffset, ref byte[] buffer, bool bigendian)
        {
            // Kept so the return value is the total length consumed, whatever each slot reports.
            int nStart = nOffset;
            // Slot 0 starts at the caller's offset, and each later call starts where the previous
            // return left nOffset. E.g. if every slot reported 2 bytes from nOffset 0, slot 5
            // would start at 10 and the method would return 48.
            nOffset += m_waveids_0.LoadFromByteArray(nOffset,ref buffer,bigendian);
            nOffset += m_waveids_1.LoadFromByteArray(nOffset,ref buffer,bigendian);
            nOffset += m_waveids_2.LoadFromByteArray(nOffset,ref buffer,bigendian);
            nOffset += m_waveids_3.LoadFromByteArray(nOffset,ref buffer,bigendian);
            nOffset += m_waveids_4.LoadFromByteArray(nOffset,ref buffer,bigendian);
            nOffset += m_waveids_5.LoadFromByteArray(nOffset,ref buffer,bigendian);
            nOffset += m_waveids_6.LoadFromByteArray(nOffset,ref buffer,bigendian);
            nOffset += m_waveids_7.LoadFromByteArray(nOffset,ref buffer,bigendian);
            nOffset += m_waveids_8.LoadFromByteArray(nOffset,ref buffer,bigendian);
            nOffset += m_waveids_9.LoadFromByteArray(nOffset,ref buffer,bigendian);
            nOffset += m_waveids_10.LoadFromByteArray(nOffset,ref buffer,bigendian);
            nOffset += m_waveids_11.LoadFromByteArray(nOffset,ref buffer,bigendian);
            nOffset += m_waveids_12.LoadFromByteArray(nOffset,ref buffer,bigendian);
            nOffset += m_waveids_13.LoadFromByteArray(nOffset,ref buffer,bigendian);
            nOffset += m_waveids_14.LoadFromByteArray(nOffset,ref buffer,bigendian);
            nOffset += m_waveids_15.LoadFromByteArray(nOffset,ref buffer,bigendian);
            nOffset += m_waveids_16.LoadFromByteArray(nOffset,ref buffer,bigendian);
            nOffset += m_waveids_17.LoadFromByteArray(nOffset,ref buffer,bigendian);
            nOffset += m_waveids_18.LoadFromByteArray(nOffset,ref buffer,bigendian);
            nOffset += m_waveids_19.LoadFromByteArray(nOffset,ref buffer,bigendian);
            nOffset += m_waveids_20.LoadFromByteArray(nOffset,ref buffer,bigendian);
            nOffset += m_waveids_21.LoadFromByteArray(nOffset,ref buffer,bigendian);
            nOffset += m_waveids_22.LoadFromByteArray(nOffset,ref buffer,bigendian);
            // Last slot; after it nOffset points just past the whole block.
            nOffset += m_waveids_23.LoadFromByteArray(nOffset,ref buffer,bigendian);

            // The sum of the 24 reported lengths, not MY_SIZE_IN_BYTES.
            return nOffset - nStart;
        }
        /// <summary>
        /// Mirrors LoadFromByteArray with the same slot order and offset stepping, so the two agree
        /// on where each slot sits.
        /// </summary>
        public int LoadToByteArray(int nOffset, ref byte[] buffer, bool bigendian)
        {
            int nStart = nOffset;
            nOffset += m_waveids_0.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_waveids_1.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_waveids_2.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_waveids_3.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_waveids_4.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_waveids_5.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_waveids_6.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_waveids_7.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_waveids_8.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_waveids_9.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_waveids_10.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_waveids_11.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_waveids_12.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_waveids_13.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_waveids_14.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_waveids_15.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_waveids_16.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_waveids_17.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_waveids_18.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_waveids_19.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_waveids_20.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_waveids_21.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_waveids_22.LoadToByteArray(nOffset, ref buffer, bigendian);
            nOffset += m_waveids_23.LoadToByteArray(nOffset, ref buffer, bigendian);

            // Returns the bytes written so a caller can place its next field right after this
            // block.
            return nOffset - nStart;
        }

        #region Properties
        /// <summary>
        /// A fixed constant, computed apart from the Load methods' return values, which are what
        /// those methods actually advanced.
        /// </summary>
        public int MySizeInBytes
        {
            get { return MY_SIZE_IN_BYTES; }
        }

        /// <summary>
        /// Slot accessors hand out the live slot objects; changing a returned object changes this
        /// block.
        /// </summary>
        public Set_OpmWaveIDSingle WaveId_0
        {
            get { return m_waveids_0; }
            // Assigning replaces the slot; a null here makes the next SetDefault, Copy or Load
            // call throw.
            set { m_waveids_0 = value; }
        }
        public Set_OpmWaveIDSingle WaveId_1
        {
            get { return m_waveids_1; }
            set { m_waveids_1 = value; }
        }
        public Set_OpmWaveIDSingle WaveId_2
        {
            get { return m_waveids_2; }
            set { m_waveids_2 = value; }
        }
        public Set_OpmWaveIDSingle WaveId_3
        {
            get { return m_waveids_3; }
            set { m_waveids_3 = value; }
        }
        public Set_OpmWaveIDSingle WaveId_4
        {
            get { return m_waveids_4; }
            set { m_waveids_4 = value; }
        }
        public Set_OpmWaveIDSingle WaveId_5
        {
            get { return m_waveids_5; }
            set { m_waveids_5 = value; }
        }
        public Set_OpmWaveIDSingle WaveId_6
        {
            get { return m_waveids_6; }
            set { m_waveids_6 = value; }
        }
        public Set_OpmWaveIDSingle WaveId_7
        {
            get { return m_waveids_7; }
            set { m_waveids_7 = value; }
        }
        public Set_OpmWaveIDSingle WaveId_8
        {
            get { return m_waveids_8; }
            set { m_waveids_8 = value; }
        }
        public Set_OpmWaveIDSingle WaveId_9
        {
            get { return m_waveids_9; }
            set { m_waveids_9 = value; }
        }
        public Set_OpmWaveIDSingle WaveId_10
        {
            get { return m_waveids_10; }
            set { m_waveids_10 = value; }
        }
        public Set_OpmWaveIDSingle WaveId_11
        {
            get { return m_waveids_11; }
            set { m_waveids_11 = value; }
        }
        /// <summary>
        /// Slots 12 and later follow the same pattern; their place in the byte block still comes
        /// from the index.
        /// </summary>
        public Set_OpmWaveIDSingle WaveId_12
        {
            get { return m_waveids_12; }
            set { m_waveids_12 = value; }
        }
        public Set_OpmWaveIDSingle WaveId_13
        {
            get { return m_waveids_13; }
            set { m_waveids_13 = value; }
        }
        public Set_OpmWaveIDSingle WaveId_14
        {
            get { return m_waveids_14; }
            set { m_waveids_14 = value; }
        }
        public Set_OpmWaveIDSingle WaveId_15
        {
            get { return m_waveids_15; }
            set { m_waveids_15 = value; }
        }
        public Set_OpmWaveIDSingle WaveId_16
        {
            get { return m_waveids_16; }
            set { m_waveids_16 = value; }
        }
        public Set_OpmWaveIDSingle WaveId_17
        {
            get { return m_waveids_17; }
            set { m_waveids_17 = value; }
        }
        public Set_OpmWaveIDSingle WaveId_18
        {
            get { return m_waveids_18; }
            set { m_waveids_18 = value; }
        }
        /// <summary>
        /// As with every slot, the setter does not copy: the assigned object is shared with the
        /// caller.
        /// </summary>
        public Set_OpmWaveIDSingle WaveId_19
        {
            get { return m_waveids_19; }
            set { m_waveids_19 = value; }
        }
        public Set_OpmWaveIDSingle WaveId_20
        {
            get { return m_waveids_20; }
            set { m_waveids_20 = value; }
        }
        public Set_OpmWaveIDSingle WaveId_21
        {
            get { return m_waveids_21; }
            set { m_waveids_21 = value; }
        }
        public Set_OpmWaveIDSingle WaveId_22
        {
            get { return m_waveids_22; }
            set { m_waveids_22 = value; }
        }
        /// <summary>
        /// Slot 23 is serialised last, so its bytes end the block.
        /// </summary>
        public Set_OpmWaveIDSingle WaveId_23
        {
            get { return m_waveids_23; }
            set { m_waveids_23 = value; }
        }
        #endregion
      }
}
