/*
 * Adds only a default index of refraction to IORDistance: every constructor forwards to the
 * matching base constructor, and AssumedIOR returns 1.497. Constructors that take an index pass it
 * to the base unchanged.
 */
namespace Jalvinor.CF.TestData
{
	/// <summary>
	/// ATDistance is the distance object used for Mefasys which supports both
	/// Metric and US units, the strings of each, and all basic operations on the
	/// distance such as addition, subtraction, comparison, and all of the 
	/// Distance value converstion operations.
	/// </summary>
	public class ATDistance : IORDistance
	{
		private const float DEFAULT_IOR = 1.497f;

		#region Construction

		public ATDistance()
			: base()
		{
		}

		public ATDistance(float fIndexOfRefraction)
			: base(fIndexOfRefraction)
		{
		}

		public ATDistance(int nRawMillimeters)
			: base(nRawMillimeters)
		{
		}

		public ATDistance(int nRawMillimeters, float fIndexOfRefraction)
			: base(nRawMillimeters, fIndexOfRefraction)
		{
		}

		public ATDistance(DistanceUnitTypes distanceUnits)
			: base(distanceUnits)
		{
		}
		public ATDistance(DistanceUnitTypes distanceUnits, float fDistance)
			: base(distanceUnits, fDistance)
		{
		}

		public ATDistance(ATDistance distance)
			: base(distance)
		{
		}
		#endregion // Construction

		#region Properties

		/// <summary>
		/// Overrides the base's assumed index, so changing DEFAULT_IOR affects every ATDistance
		/// built without an explicit index.
		/// </summary>
		protected override float AssumedIOR
		{
			get { return DEFAULT_IOR; }
		}

		#endregion

		/// <summary>
		/// Adds another distance to this one in place, in this distance's units.
		/// </summary>
		public void Add(Jalvinor.CF.Distance distance)
		{
			SetInUnits(DistanceUnits, InCurrentUnits + distance.GetInUnits(DistanceUnits));
		}
	}
}
