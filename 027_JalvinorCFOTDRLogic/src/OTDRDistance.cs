/*
 * Distance type for OTDR use that passes each constructor's arguments to IORDistance unchanged and
 * adds only a fixed assumed index of refraction.
 */
namespace Jalvinor.CF.OTDR.Logic
{
    public class OTDRDistance : IORDistance
    {
        private const float DEFAULT_IOR = 1.4989623f;

        public OTDRDistance() : base() { }

        public OTDRDistance(float fIndexOfRefraction) : base(fIndexOfRefraction) { }

        public OTDRDistance(int nRawMillimeters) : base(nRawMillimeters) { }

        public OTDRDistance(int nRawMillimeters, float fIndexOfRefraction) : base(nRawMillimeters, fIndexOfRefraction)
        {
        }

        public OTDRDistance(DistanceUnitTypes distanceUnits) : base(distanceUnits) { }

        public OTDRDistance(DistanceUnitTypes distanceUnits, float fDistance) : base(distanceUnits, fDistance)
        {
        }

        public OTDRDistance(OTDRDistance distance) : base(distance) { }

        /// <summary>
        /// Every instance returns the same constant here, whichever constructor or index of
        /// refraction it was built with.
        /// </summary>
        protected override float AssumedIOR
        {
            get { return OTDRDistance.DEFAULT_IOR; }
        }
    }
}
