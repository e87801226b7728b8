/*
 * The dirty flag (with when to raise Dirty) and the Changed-event suspension that IsDirtyObject,
 * IsDirtyObjectCollectionBase and IsDirtyCollectionBase share. A struct, so each owner keeps its
 * own copy by value.
 */
namespace Jalvinor.CF
{
	internal struct DirtyState
	{
		private bool mbIsDirty;
		private int mnSuspendCount;
		private bool mbChangedWhileSuspended;

		public bool IsDirty
		{
			get { return mbIsDirty; }
		}

		/// <summary>Stores the flag; true when Dirty is to be raised (set true, or cleared while set)</summary>
		public bool Set(bool value)
		{
			bool bRaise = value || value != mbIsDirty;
			mbIsDirty = value;
			return bRaise;
		}

		public void Suspend()
		{
			mnSuspendCount++;
		}

		/// <summary>True when Changed may be raised now; while suspended, remembers the change instead</summary>
		public bool Pass()
		{
			if (mnSuspendCount == 0)
				return true;
			mbChangedWhileSuspended = true;
			return false;
		}

		/// <summary>True when this resume ends the suspension and a change was held back</summary>
		public bool Resume()
		{
			if (mnSuspendCount > 0)
				mnSuspendCount--;
			if (mnSuspendCount > 0 || !mbChangedWhileSuspended)
				return false;
			mbChangedWhileSuspended = false;
			return true;
		}
	}
}
