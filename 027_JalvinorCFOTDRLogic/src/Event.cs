/*
 * Defines the states an event scan can assign to a trace point, and EventMarker, which pairs a
 * point index with one of those states. ToString prints both values.
 */
using System;

namespace Jalvinor.CF.OTDR.Logic
{
	/// <summary>
	/// E_UNDEFINED is zero, so it is the default value of any unset flag.
	/// </summary>
	enum EventScanFlags
	{
		E_UNDEFINED = 0,

		E_RISING_BEG,
		E_RISING_END,
		E_FALLING_BEG,
		E_FALLING_END,
		E_SATURATION,
		E_GAP_BEG,
		E_GAP_END,
		E_LOW_LEVEL,
		E_END_LEVEL,

		E_REFLECTIVE,
		E_BACKSCATTER,
		E_STEP_LOSS,

        WAIT_REFLECTIVE,
		WAIT_BACKSCATTER,
		WAIT_STEP_LOSS,
	}

	/// <summary>
	/// For internal use by <c>AutoEvents.cs</c>
	/// </summary>
	class EventMarker
	{
		private int mnIndex;
		private EventScanFlags meFlag;

		public EventMarker(int nIndex, EventScanFlags eFlag)
		{
			mnIndex = nIndex;
			meFlag = eFlag;
		}

		public int Index
		{
			get { return mnIndex; }
			set { mnIndex = value; }
		}

		public EventScanFlags Flag
		{
			get { return meFlag; }
			set { meFlag = value; }
		}

		public override string ToString()
		{
			return "Index: " + mnIndex.ToString() + " Flag: " + meFlag.ToString();
		}
	}
}
