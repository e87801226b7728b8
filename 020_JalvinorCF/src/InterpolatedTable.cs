/*
 * Table of (x, y) points; GetInterpolatedValue interpolates linearly between the two points around
 * x and gives the first or last y outside the table.
 */
using System;
using System.Collections.Generic;

namespace Jalvinor.CF
{
	/// <summary>
	/// Lookup table with linear interpolation
	/// </summary>
	public class InterpolatedTable
	{
		private SortedList<int, float> mPoints = new SortedList<int, float>();

		public InterpolatedTable()
		{
		}

		/// <summary>Adds or replaces the point at x</summary>
		public void Add(int x, float y)
		{
			mPoints[x] = y;
		}

		/// <summary>y at x, interpolated; clamped to the end points; 0 when empty</summary>
		public float GetInterpolatedValue(int x)
		{
			if (mPoints.Count == 0)
				return 0;
			IList<int> keys = mPoints.Keys;
			IList<float> values = mPoints.Values;
			if (x <= keys[0])
				return values[0];
			if (x >= keys[keys.Count - 1])
				return values[keys.Count - 1];
			int i = 1;
			while (keys[i] < x)
				i++;
			int x1 = keys[i - 1], x2 = keys[i];
			float y1 = values[i - 1], y2 = values[i];
			return y1 + (y2 - y1) * (x - x1) / (float)(x2 - x1);
		}
	}
}
