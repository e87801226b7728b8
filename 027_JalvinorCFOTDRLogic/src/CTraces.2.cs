using System;
using System.Collections.Generic;

using Jalvinor.CF;

namespace Jalvinor.CF.OTDR.Logic
{
	/// <summary>
	/// Collection class for the CTrace class.
	/// </summary>
	/// <example><code>		CTraces oTraces = new CTraces();
	/// 
	///	CTrace oTrace;
	///	foreach( oTrace in oTraces )
	/// {
	///		do stuff
	///	}
	/// </code></example>
	/// <seealso cref="Jalvinor.CF.IsDirtyObjectCollectionBase"/>
	public class CTraces : IsDirtyObjectCollectionBase
	{
		ObjectChangedEventHandler m_oActiveTraceChanged;

		/// <summary>
		/// Raised when the active trace changes.
		/// </summary>
		public event ObjectChangedEventHandler ActiveTraceChanged
		{
			add { m_oActiveTraceChanged += value;}
			remove {m_oActiveTraceChanged -= value;}
		}

		/// <summary>
		/// Raises the ActiveTraceChanged event unless it is suspended.
		/// </summary>
		/// <param name="pSource">The sender.</param>
		/// <param name="e">The old and new active trace.</param>

		protected void OnActiveTraceChanged(object pSource, ObjectChangedEventArgs e)
		{
			if (m_oActiveTraceChanged!=null && m_nPendingUpdates<=0)
			{
				m_oActiveTraceChanged(pSource, e);
			}
		}

		#region Public Properties

		/// <summary>
		/// The FP group Index for all traces. 
		/// </summary>
		/// <value>
		/// If there are no traces this property will return 0.
		/// </value>
		/// <remarks>
		/// If no new value is specified this property will return the value in the first trace in the collection.
		/// When the value is specified it will update all traces in the colection.
		/// </remarks>
		public int FPGroupIdx
		{
			get
			{
				if ( this.List.Count > 0 )
				{
					return ( (CTrace) this.List[ 0 ] ).FPGroupIdx;
				}
				else
				{
					return 0;
				}
			}
			set
			{
				foreach ( CTrace oTrace in this.List )
				{
					oTrace.FPGroupIdx = value;
				}
			}
		}

		/// <summary>
		/// The ET group Index for all traces. 
		/// </summary>
		/// <value>
		/// If there are no traces this property will return 0.
		/// </value>
		/// <remarks>
		/// If no new value is specified this property will return the value in the first trace in the collection.
		/// When the value is specified it will update all traces in the colection.
		/// </remarks>
		public int ETGroupIdx
		{
			get
			{
				if (this.List.Count > 0)
				{
					return ((CTrace)this.List[0]).ETGroupIdx;
				}
				else 
				{ 
					return 0; 
				}
			}
			set
			{
				foreach (CTrace oTrace in this.List)
				{
					oTrace.ETGroupIdx = value;
				}
			}
		}

		/// <summary>
		/// The PT group Index for all traces. 
		/// </summary>
		/// <value>
		/// If there are no traces this property will return 0.
		/// </value>
		/// <remarks>
		/// If no new value is specified this property will return the value in the first trace in the collection.
		/// When the value is specified it will update all traces in the colection.
		/// </remarks>
		public int PTGroupIdx
		{
			get
			{
				if (this.List.Count > 0)
				{
					return ( (CTrace) this.List[ 0 ] ).PTGroupIdx;
				}
				else
				{ 
					return 0; 
				}
			}
			set 
			{ 
				foreach (CTrace oTrace in this.List)
				{
					oTrace.PTGroupIdx = value;
				}
			}
		}

		/// <summary>
		/// The pass link filter setting for all traces.
		/// </summary>
		/// <value>
		/// If there are no traces this property will return 0.
		/// </value>
		/// <remarks>
		/// If no new value is specified this property will return the value in the first trace in the collection.
		/// When the value is specified it will update all traces in the colection.
		/// </remarks>
		public int PassLinkFilterIndex
		{
			get
			{
				if ( List.Count > 0 )
				{
					return ((CTrace)List[0]).PassLinkFilterIndex;
				}
				else
				{ 
					return 0;
				}
			}
			set
			{
				foreach (CTrace oTrace in List)
				{
					oTrace.PassLinkFilterIndex = value;
				}
			}
		}

		/// <summary>
		/// The pass event filter setting for all traces.
		/// </summary>
		/// <value>
		/// If there are no traces this property will return 0.
		/// </value>
		/// <remarks>
		/// If no new value is specified this property will return the value in the first trace in the collection.
		/// When the value is specified it will update all traces in the colection.
		/// </remarks>
		public int PassEventFilterIndex
		{
			get
			{
				if (List.Count > 0)
				{
					return ((CTrace)List[0]).PassEventFilterIndex;
				}
				else
				{ 
					return 0;
				}
			}
			set
			{
				foreach (CTrace oTrace in List)
				{
					oTrace.PassEventFilterIndex = value;
				}
			}
		}

		/// <summary>
		/// Are any of the traces in this collection testing.
		/// </summary>
		public bool Testing
		{
			get
			{
				foreach (CTrace oTrace in List)
				{
					if (oTrace.Testing) return true;
				}
				return false;
			}
			set
			{
				foreach (CTrace oTrace in List)
				{
					oTrace.Testing = value;
				}
			}
		}

		/// <summary>
		/// Has a stop in the testing been requested.
		/// </summary>
		public bool StopTestReq
		{
			get { return m_bStopTestReq;  }
			set { m_bStopTestReq = value; }
		}

		/// <summary>
		/// Are any of the traces in this collection analyzing.
		/// </summary>
		public bool Analyzing
		{
			get
			{
				foreach (CTrace oTrace in List)
				{
					if (oTrace.Analyzing) return true;
				}
				return false;
			}
			set
			{
				foreach (CTrace oTrace in List)
				{
					oTrace.Analyzing = value;
				}
			}
		}

		/// <summary>
		/// Is the trace collection being reanalyzed.
		/// </summary>
		public bool Reanalyzing
		{
			get { return m_bReanalyzing; }
			set { m_bReanalyzing = value; }
		}

		/// <summary>
		/// The current trace index.
		/// </summary>
		/// <remarks>The index references the trace list in the TraceInfoBlock.</remarks>
		public int ActiveTraceIndex
		{
			get{return m_nActiveTraceIndex;}
			set
			{
				if(value == m_nActiveTraceIndex) return;

				CTrace oCurTrace = null;
				if( this.ActiveTraceIndex>=0 && this.ActiveTraceIndex < this.Count )
				{
					oCurTrace = this[this.ActiveTraceIndex];
				}

				if( this.List.Count < 1 && value != -1 )
				{
					throw new ArgumentException("Cannot set ActiveTraceIndex. There are no Traces.");
				}

				if(value >= this.List.Count)
				{
					throw new ArgumentException("ActiveTraceIndex must be less than the Trace Count (" + this.List.Count + ").");
				}
				m_nActiveTraceIndex = value;
				OnActiveTraceChanged( this, new ObjectChangedEventArgs( oCurTrace, this.ActiveTrace ) );
			}
		}

		/// <summary>
		/// Get or Set the item at a specific Index.
		/// </summary>
		/// <param name="index">The zero based Index value.</param>
		public CTrace this[ int index ]
		{
			get{return (CTrace) List[ index ];}
			set{List[ index ] = value;}
		}

		/// <summary>
		/// Gets the current <see cref="Jalvinor.CF.OTDR.CTrace">CTrace</see>.
		/// </summary>
		public CTrace ActiveTrace
		{
			get
			{
				if( this.ActiveTraceIndex >= 0 && this.ActiveTraceIndex < this.Count )
				{
					return this[this.ActiveTraceIndex];
				}
				return null;
			}
		}

		/// <summary>
		/// Is the ActiveTraceIndex the last item in the Trace List.
		/// </summary>
		public bool IsLastTrace
		{
			get
			{
				return this.ActiveTraceIndex == this.Count - 1;
			}
		}

		/// <summary>
		/// Is the current value of the ActiveTrace a multi-wavelength, bi-directional
		/// trace,or a multi-wavelength trace.
		/// </summary>
		public bool IsTRType { get { return List.Count != 0 && ( (CTrace) List[ 0 ] ).IsTRType; } }

		/// <summary>
		/// Are these multimode traces.
		/// </summary>
		public bool IsMultimode { get { return FiberType == FiberTypes.Multimode; } }

		/// <summary>
		/// Are there traces awaiting test.
		/// </summary>
		public bool IsLiveMode
		{
			get
			{
				return this.List.Count != 0 && ( (CTrace) this.List[ 0 ] ).TestMode == TestModes.Live;
			}
		}

		/// <summary>
		/// Is this a multi-wavelength test.
		/// </summary>
		/// <deprecated>Do not use.</deprecated>
		public bool IsMultiWaveTest { get { return m_bMultiWaveTest; } set { m_bMultiWaveTest = value; } }

		/// <summary>
		/// The fiber type of the first trace, or singlemode if there are no traces.
		/// </summary>
		public FiberTypes FiberType
		{
			get{ return this.List.Count == 0 ? FiberTypes.Singlemode : ( (CTrace)this.List[ 0 ] ).FiberType; }
		}
		
		#endregion

		#region Construction And Destruction 
		
		/// <summary>
		/// Intializes a new instance of this class.
		/// </summary>
		public CTraces() : base()
		{
			this.ActiveTraceIndex = -1;
		}
		#endregion Construction And Destruction
	
		#region Public Methods

		/// <summary>
		/// Clears the events and event values of all traces.
		/// </summary>
		public void ClearEventValues()
		{
			foreach ( CTrace oTrace in this )
			{
				oTrace.Events.Clear();
				oTrace.ClearEventValues();
			}
		}
		/// <summary>
		/// Sets the current active Trace to the next in the list.
		/// </summary>
		public int ToggleTrace()
		{
			if( this.Count > 1 )
			{
				if( m_nActiveTraceIndex < this.Count - 1 )
				{
					this.ActiveTraceIndex ++;
				}
				else
				{
					this.ActiveTraceIndex = 0;
				}
			}
			return m_nActiveTraceIndex;
		}

		public bool ResetTraceEvents( int curIdx, int nextIdx, bool compare )
		{
			if ( this.Count <= 1 || 
				 nextIdx < 0 || nextIdx >= this.Count ||
				 curIdx < 0 || curIdx >= this.Count )
			{
				return false;
			}
			if ( compare && this[curIdx].FiberType == this[nextIdx].FiberType )
			{
				return false;
			}

			this[nextIdx].Events.Clear();
			this[nextIdx].ClearEventValues();
			this[nextIdx].Wavelength = 1550;
			if ( this[curIdx].Wavelength == 850 )
			{
				this[nextIdx].Wavelength = 1300;
			}
			return true;
		}
		
		/// <summary>
		/// Adds an item to this collection.
		/// </summary>
		/// <param name="oTrace">A <see cref="Jalvinor.CF.OTDR.CTrace">CTrace</see>.</param>
		public int Add( CTrace oTrace )
		{
			int nIndex = base.Add( oTrace );
			OnValidate( oTrace );
			return nIndex;
		}

		/// <summary>
		/// Inserts an item to this collection at the specified Index.
		/// </summary>
		/// <param name="index">Zero based Index of where to insert the item.</param>
		/// <param name="oTrace">A <see cref="Jalvinor.CF.OTDR.CTrace">CTrace</see>.</param>
		public void Insert( int index, CTrace oTrace )
		{
			base.Insert( index, oTrace );
			OnValidate( oTrace );
		}

		/// <summary>
		/// Removes an item from this collection.
		/// </summary>
		/// <param name="oTrace">The trace to remove.</param>
		public void Remove(CTrace oTrace)
		{
			base.Remove(oTrace);
			OnValidate( oTrace );
		}

		/// <summary>
		/// Determines whether this collection contains the trace.
		/// </summary>
		/// <param name="oTrace">The trace to look for.</param>
		/// <returns>True if the trace is in the collection.</returns>
		public bool Contains(CTrace oTrace)
		{
			return List.Contains( oTrace );
		}

		#endregion

		#region Overrides
		
		/// <summary>
		/// Gets the type of the items in this collection.
		/// </summary>
		/// <returns>The CTrace type.</returns>
		public override Type GetElementType()
		{
			return typeof( CTrace );
		}

		/// <summary>
		/// Keeps the active trace index in step with the number of traces.
		/// </summary>
		/// <param name="oTrace">The trace being validated.</param>
		protected void OnValidate( CTrace oTrace )
		{	
			if( this.List.Count == 0 )
			{
				this.ActiveTraceIndex = -1;
			}
			else
			{
				if(this.ActiveTraceIndex == -1 ) this.ActiveTraceIndex = 0;
			}
		}

		#endregion

		/// <summary>
		/// Clears the event values and data points of all traces.
		/// </summary>
		public void ClearDataPoints()
		{
            ushort[] usEmptyVals = new ushort [0];
			this.ClearEventValues();
			foreach( CTrace oTrace in this )
			{
				oTrace.SetDataPointArray( usEmptyVals );
			}
		}

		/// <summary>
		/// Suspends the firing of the ActiveTraceChanged event.
		/// </summary>
		/// <remarks>
		/// There is no way to determine what is causing the firing of the ActiveTraceChanged event. These two
		/// methods allow the user to suspend the firing of the event until the need for that firing is over. For
		/// example the <see cref="Jalvinor.CF.OTDR.CTrace">CTrace</see> Live property must reset a number of things. 
		/// trace information block must first be in sequence to reflect the removal and insertion of the Live trace.
		/// </remarks>
		public void SuspendActiveTraceChanged()
		{
			m_nPendingUpdates ++;
		}
		/// <summary>
		/// Resumes the firing of the ActiveTraceChanged event.
		/// </summary>
		/// <remarks>Used to suspend and then resume the firing of the event.</remarks>
		public void ResumeActiveTraceChanged()
		{
			m_nPendingUpdates --;
		}

		#region Member Variables
		private int m_nActiveTraceIndex;
		private bool m_bReanalyzing = false;
		private bool m_bStopTestReq = false;
		private bool m_bMultiWaveTest = false;
		private int m_nPendingUpdates;

		#endregion
	}
}
