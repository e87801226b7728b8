/*
 * Holds the layout of a transport ribbon box: its type, fiber count and four lengths, all kept in
 * one shared distance unit. The lengths are get-only Distance objects, so callers change them in
 * place rather than replacing them. CopyTo copies everything except the initialized flag into
 * another box.
 */
using System;
using System.Collections.Generic;

namespace Jalvinor.CF.OTDR.Logic
{
    /// <summary>
    /// Type class for Transport Ribbon Box.
    /// </summary>
    public class TRBox
    {
        /// <summary>
        /// Private type of box.
        /// </summary>
        private TRTypes meTRType;
        /// <summary>
        /// Number of fibers.
        /// </summary>
        private int mnFiberCount;
        /// <summary>
        /// Lead-in distance.
        /// </summary>
        private Distance mLeadInLength;
        /// <summary>
        /// Second lead-in length, kept next to mLeadInLength and always given the same unit by
        /// DistanceUnits.
        /// </summary>
        private Distance mIDLeadInLength;
        /// <summary>
        /// Length of first fiber.
        /// </summary>
        private Distance mFirstFiberLength;
        /// <summary>
        /// Interval between fibers.
        /// </summary>
        private Distance mFiberInterval;
        /// <summary>
        /// Whether the box has been initialized.
        /// </summary>
        private bool mInitialized;

        public TRBox()
        {
            // Defaults are a Type3 box of 24 fibers, with lead-in 150, second lead-in 100, first
            // fiber 50 and interval 20, all in meters; mInitialized starts false.
            this.meTRType = TRTypes.Type3;
            this.mnFiberCount = 24;
            this.mLeadInLength = new Distance(DistanceUnitTypes.Meters, 150f);
            this.mIDLeadInLength = new Distance(DistanceUnitTypes.Meters, 100f);
            this.mFirstFiberLength = new Distance(DistanceUnitTypes.Meters, 50f);
            this.mFiberInterval = new Distance(DistanceUnitTypes.Meters, 20f);
        }

        public DistanceUnitTypes DistanceUnits
        {
            // The lead-in length stands for all four lengths, since the setter below writes the
            // same unit to each.
            get { return this.mLeadInLength.DistanceUnits; }
            set
            {
                this.mLeadInLength.DistanceUnits = value;
                this.mIDLeadInLength.DistanceUnits = value;
                this.mFirstFiberLength.DistanceUnits = value;
                this.mFiberInterval.DistanceUnits = value;
            }
        }

        public TRTypes Type
        {
            get { return this.meTRType; }
            set { this.meTRType = value; }
        }

        public int FiberCount
        {
            get { return this.mnFiberCount; }
            set { this.mnFiberCount = value; }
        }

        public Distance LeadInLength
        {
            get { return this.mLeadInLength; }
        }

        public Distance IDLeadInLength
        {
            get { return this.mIDLeadInLength; }
        }

        public Distance FirstFiberLength
        {
            get { return this.mFirstFiberLength; }
        }

        public Distance FiberInterval
        {
            get { return this.mFiberInterval; }
        }

        public bool Initialized
        {
            get { return this.mInitialized; }
            set { this.mInitialized = value; }
        }

        public void CopyTo(TRBox newBox)
        {
            // Type and count are plain values. The four lengths are written into the target's
            // existing Distance objects through Distance.CopyTo. The target's Initialized flag is
            // left unchanged.
            newBox.meTRType = this.meTRType;
            newBox.mnFiberCount = this.mnFiberCount;

            this.FiberInterval.CopyTo(newBox.FiberInterval);
            this.FirstFiberLength.CopyTo(newBox.FirstFiberLength);
            this.LeadInLength.CopyTo(newBox.LeadInLength);
            this.IDLeadInLength.CopyTo(newBox.IDLeadInLength);
        }
    }
}
