/*
 * Groups drawn OTDR traces of one cable by fiber number and OTDR location, and carries an OLTS
 * report alongside them. Traces enter only through AddFiber, and each call replaces the cable ID
 * with the incoming trace's, so the last trace added sets it.
 */
using System.Linq;
using System.Collections.Generic;
using Jalvinor.CF.OPM.Logic;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.Windows.Otdr;

namespace Jalvinor.Reporting.FiberOpticSummary
{
	internal class CableData {
		private COPMDataReport mOLTSResults;

		private string msCableID;

		private Dictionary<string, CTraces> mDictFibers = new Dictionary<string, CTraces>();

		public CableData() {
		}

		public void AddFiber(CDrawnTrace oTrace) {
			msCableID = oTrace.CableID;
			// For example, fiber 3 at location "A" gives "3_A", so the same fiber tested from two
			// locations forms two separate groups.
			string key = oTrace.FiberNumber + "_" + oTrace.OTDRLocation;
			CTraces fiberTraces;
			if(!mDictFibers.TryGetValue(key, out fiberTraces)) {
				fiberTraces = new CTraces();
				mDictFibers.Add(key, fiberTraces);
			}
			fiberTraces.Add(oTrace);
			// The first trace is made active only when the group's index is negative, so an
			// existing selection is kept.
			if(fiberTraces.ActiveTraceIndex < 0)
				fiberTraces.ActiveTraceIndex = 0;
		}

		public COPMDataReport OLTSResults {
			get { return mOLTSResults; }
			set { mOLTSResults = value; }
		}

		public string CableID {
			get { return msCableID; }
		}

		public CTraces[] Fibers {
			get {
				List<CTraces> lstFibers = new List<CTraces>();
				foreach(KeyValuePair<string, CTraces> p in mDictFibers)
					lstFibers.Add(p.Value);
				return lstFibers.ToArray();
			}
		}
	}
}
