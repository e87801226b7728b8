/*
 * Keeps fibers looked up by their number formatted as "000", e.g. fiber 7 under "007", while
 * numbers of four or more digits keep all of them. Copying and merging build new Fiber objects
 * through the copy constructor, and the active item key marks the fiber in use. SetActiveFiber and
 * the mate methods pair a fiber with the one Fiber.DetermineMatedFibernumber names, creating
 * copies when asked. VerifyFibers corrects the fiber type across whole jobs or lists in place.
 */
using System;
using System.Collections.Generic;

namespace Jalvinor.CF.TestData
{
    [Serializable]
    public class FiberList : GenericList<Fiber>
    {
        public const string FIBERNUMBER_FORMAT = "000";

        public FiberList(FiberList fibers) : base (FIBERNUMBER_FORMAT)
        {
            // A null source gives an empty list.
            if (fibers != null)
                fibers.CopyTo(this);
        }

        public FiberList()
            : base(FIBERNUMBER_FORMAT)
        {
        }

        public void CopyTo(FiberList dest)
        {
            // Replaces the destination's contents entirely and copies the active key, so both
            // lists point at the same fiber number.
            dest.Clear();
            foreach (string sKey in this.Keys)
            {
                Fiber fiber = new Fiber(this[sKey]);
                dest.Add(fiber);
            }
            dest.ActiveItemKey = this.ActiveItemKey;
        }

        public void MergeTo(FiberList dest)
        {
            // Unlike CopyTo, fibers only in the destination stay and the active key isn't touched;
            // a fiber present in both is removed by the source fiber's key and replaced by a copy.
            foreach (string sKey in Keys)
            {
                Fiber srcFiber = this[sKey];
                if (dest.ContainsFiberNumber(srcFiber.FiberNumber))
                {
                    dest.RemoveByKey(srcFiber.Key);
                }
                Fiber destFiber = new Fiber(srcFiber);
                dest.Add(destFiber);
            }
        }

        public bool ContainsFiberNumber(int fiberNumber)
        {
            string sKey = fiberNumber.ToString(FIBERNUMBER_FORMAT);
            return mItems.ContainsKey(sKey);
        }

        public List<int> GetAvailableWavelengths()
        {
            // Wavelengths are gathered in first-seen order across fibers, without duplicates and
            // without an overall sort.
            List<int> ls = new List<int>();
            for (int i = 0; i < Count; i++)
            {
                Fiber pFiber = this[i];
                SortedList<int, MeasurementList> nList = pFiber.GetPowerMeasurements();
                foreach (int sWavLength in nList.Keys)
                {
                    if (!ls.Contains(sWavLength))
                    {
                        ls.Add(sWavLength);
                    }
                }
            }
            return ls;
        }

        public Fiber GetFiber(int fiberNumber)
        {
            string sFiber = fiberNumber.ToString(FIBERNUMBER_FORMAT);

            return (mItems.ContainsKey(sFiber)) ? mItems[sFiber] : null;
        }

        public Fiber SetActiveFiber(int fibernumber1, bool createIfNotFound)
        {
            // Nothing changes on an empty list or when the requested fiber is already active; 0
            // selects the first fiber.
            if (Count > 0 && (ActiveItem == null || ActiveItem.FiberNumber != fibernumber1))
            {
                if (fibernumber1 == 0)
                {
                    ActiveItemKey = this[0].Key;
                }
                else
                {
                    Fiber fiber = GetFiber(fibernumber1);
                    if (fiber == null && createIfNotFound)
                    {
                        // A missing fiber is created as a copy of its mate, or of the active fiber
                        // when the mate is absent too, renumbered to the requested number and
                        // added.
                        int matedFibernumber = Fiber.DetermineMatedFibernumber(fibernumber1);
                        Fiber matedFiber = GetFiber(matedFibernumber);
                        if (matedFiber == null)
                            matedFiber = ActiveItem;
                        fiber = new Fiber(matedFiber, fibernumber1);
                        Add(fiber);
                    }
                    if (fiber != null)
                        ActiveItemKey = fiber.Key;
                }
            }
            return ActiveItem;
        }

        public Fiber SetActiveAndGetMatedFiber2(int fibernumber1, bool setActiveToLowFibernumber, bool createIfNonFiber)
        {
            // The fiber is made active only if it already exists; a missing or loop-back fiber
            // yields null.
            Fiber fiber1 = SetActiveFiber(fibernumber1, false);
            if (fiber1 == null || fiber1.IsLoopBack || (fibernumber1 != 0 && fiber1.FiberNumber != fibernumber1))
                return null;

            Fiber fiber2 = DetermineMatedFiber(fiber1, createIfNonFiber);
            // When asked, the lower-numbered fiber of the pair becomes primary: with 4 requested
            // and its mate 3, fiber 3 is made active if listed, otherwise added, and fiber 4 is
            // returned as the mate. Without createIfNonFiber no swap happens.
            if (setActiveToLowFibernumber && fiber2 != null && fiber1.FiberNumber > fiber2.FiberNumber)
            {
                if (createIfNonFiber)
                {
                    if (ContainsFiberNumber(fiber2.FiberNumber))
                    {
                        ActiveItemKey = fiber2.Key;
                    }
                    else
                    {
                        Add(fiber2);
                    }
                    fiber2 = fiber1;
                }
            }

            return fiber2;
        }

        public Fiber DetermineMatedFiber(Fiber curFiber, bool createIfNonFiber)
        {
            if (curFiber == null)
                return null;

            int matedFibernumber = Fiber.DetermineMatedFibernumber(curFiber);
            Fiber matedFiber = GetFiber(matedFibernumber);
            if (matedFiber == null)
            {
                if (createIfNonFiber)
                {
                    // A missing mate is a copy of the current fiber, unlocked just long enough to
                    // renumber it and clear its measurements, then locked again; it isn't added to
                    // the list.
                    matedFiber = new Fiber(curFiber);
                    matedFiber.IsReadOnly = false;
                    matedFiber.FiberNumber = matedFibernumber;
                    matedFiber.Measurements.Clear();
                    matedFiber.IsReadOnly = true;
                }
            }

            return matedFiber;
        }

        public static JobClass VerifyFibers(JobClass job)
        {
            for (int iR = 0, nR = job.Routes.Count; iR < nR; iR++)
            {
                CableList cables = job.Routes[iR].Cables;
                for (int iC = 0, nC = cables.Count; iC < nC; iC++)
                {
                    VerifyFibers(cables[iC].Fibers);
                }
            }
            return job;
        }

        public static FiberList VerifyFibers(FiberList fibersToVerify)
        {
            for (int i = 0, iMax = fibersToVerify.Count; i < iMax; i++)
            {
                Fiber fiber = fibersToVerify[i];
                FiberTypeActual fta = fiber.FiberTypeActualInfo.FTA;
                FiberTypes ft;
                // OS1, OS2 and SMUser fibers are forced to single mode; every other actual type
                // keeps its fiber type, and the list is changed in place and the same instance
                // returned.
                switch (fta)
                {
                    case FiberTypeActual.OS1:
                    case FiberTypeActual.OS2:
                    case FiberTypeActual.SMUser:
                        ft = FiberTypes.Singlemode;
                        break;
                    default:
                        ft = fiber.FiberType;
                        break;
                }
                if (fiber.FiberType != ft)
                {
                    fiber.FiberType = ft;
                }
            }
            return fibersToVerify;
        }
    }
}
