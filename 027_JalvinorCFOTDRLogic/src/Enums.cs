using System;

namespace Jalvinor.CF.OTDR.Logic
{
	/// <summary>
	/// Enumeration used to describe OTDR hardware output.
	/// </summary>
	#region TestStatusTypes 
	public enum TestStatusTypes
	{
		/// <summary>
		/// indicates no test is going on
		/// </summary>
		Idle,
		/// <summary>
		/// a preparatory test is currently in progress
		/// </summary>
		StartingTest,
		/// <summary>
		/// A key event such as a Singe Mode/Multimode switch took place.
		/// Wait for it to process.
		/// </summary>
		Setup,
		/// <summary>
		/// a TR box is currently being tested for any of several possible common
		/// usages.  only TR box related tests will be conducted
		/// </summary>
		Testing,
		/// <summary>
		/// a preparatory test is currently in progress
		/// </summary>
		StoppingTest,
		/// <summary>
		/// A test was stopped while in progress.
		/// </summary>
		Stopped,
		/// <summary>
		/// a test was aborted because a TR box could not be connected
		/// </summary>
		Done
	}
	#endregion

	//Enumerations used to describe the version of the OTDR interface being used.

	#region TestModes
	public enum TestModes
	{
		/// <summary>
		/// Default mode.  The app automates all aspects of testing.
		/// </summary>
		FullAuto,
		/// <summary>
		/// A version of the OTDR that allows the user to manually configure and
		/// run a Live test.
		/// </summary>
		Live,
		/// <summary>
		/// A version of the OTDR that allows the user to manually configure and
		/// run expert level tests.
		/// </summary>
		Expert
	} //end enum TestModes
	
	#endregion
	#region OTDRFileFormat 
	public enum OTDRFileFormat
	{
		/// <summary>
		/// Supported proprietary file format
		/// </summary>
		M600,
		/// <summary>
		/// Standardized by TIA and Telcordia
		/// </summary>
		SOR
	}
	#endregion
	#region TraceQualities
	/// <summary>
	/// Trace qualities
	/// </summary>
	public enum TraceQualities
	{
		/// <summary>
		/// Minimum value = 0
		/// </summary>
		Min = 0,
		/// <summary>
		/// Normal or Degraded are the same
		/// </summary>
		Normal = 0,
		/// <summary>
		/// Incorporates off-line averaging (10 off)
		/// </summary>
		Live = 1,
		/// <summary>
		/// Required to take multiple traces to create one final trace
		/// </summary>
		Expert = 2,
		/// <summary>
		/// Maximum value = 2
		/// </summary>
		Max = 2
	}
	#endregion
	#region LossMethodTechnique 
	/// <summary>
	/// Loss method techniques.
	/// </summary>
	public enum LossMethodTechnique
	{
		/// <summary>
		/// Touch a point at both sides of the event
		/// </summary>
		TwoPoint,
		/// <summary>
		/// Least squares approximation
		/// </summary>
		LSA,
		/// <summary>
		/// Either/Both
		/// </summary>
		Other
	}
	#endregion
	#region LossMethods 
	/// <summary>
	/// Loss measurement methods
	/// </summary>
	public enum LossMethods
	{
		/// <summary>
		/// No method
		/// </summary>
		None,
		/// <summary>
		/// Two point technique
		/// </summary>
		TwoPoint,
		/// <summary>
		/// Single event technique
		/// </summary>
		SingleEvent,
		/// <summary>
		/// Multiple events (not supported)
		/// </summary>
		MultipleEvents,
		/// <summary>
		/// Determine loss based on fiber attenuation
		/// </summary>
		FiberAtten
	}
	#endregion
	#region TestCableTypes 
	/// <summary>
	/// Enumeration used when selecting a test reel identification
	/// </summary>
	public enum TestCableTypes
	{
		/// <summary>
		/// No reel selected
		/// </summary>
		None,
		/// <summary>
		/// TR Type 1 reel
		/// </summary>
		TRType1,
		/// <summary>
		/// TR Type 2 reel
		/// </summary>
		TRType2,
		/// <summary>
		/// Some other style
		/// </summary>
		User,
		/// <summary>
		/// Special ring test device
		/// </summary>
		JalvinorRing150m,
		/// <summary>
		/// Special ring test device
		/// </summary>
		JalvinorRing500m,
		/// <summary>
		/// Special ring test device
		/// </summary>
		JalvinorRing1km
	}
	#endregion
	#region TraceStatusTypes 
	/// <summary>
	/// Status of a Trace
	/// </summary>
	[Flags]
	public enum TraceStatusTypes
	{
		/// <summary>
		/// Indicates whether the trace has been saved to the current file
		/// </summary>
		Saved		= 0x01,
		Valid		= 0x02,
		Live		= 0x04,
		AutoSetup	= 0x08,
		AutoEvents	= 0x10
	}
	#endregion
	#region FiberTypes 
	/// <summary>
	/// Source fiber types
	/// </summary>
	public enum FiberTypes
	{
		/// <summary>
		/// 62.5 multimode fiber
		/// </summary>
		Multimode,
		/// <summary>
		/// !0 singlemode fiber (presumed)
		/// </summary>
		Singlemode
	}
	#endregion
	#region EventTypes 
	/// <summary>
	/// Event types
	/// </summary>
	public enum EventTypes
	{
		/// <summary>
		/// 2-Point technique.  One point must be created on either side of the event.
		/// </summary>
		TwoPoint,
		/// <summary>
		/// Single event (normally 2 points are required)
		/// </summary>
		Single,
		/// <summary>
		/// Not supported
		/// </summary>
		Multiple,
		/// <summary>
		/// Starting event.  Not user definable
		/// </summary>
		Start,
		/// <summary>
		/// Ending point.  Note user definable
		/// </summary>
		End
	}
	#endregion
	#region EventThresholdState 
	/// <summary>
	/// Indicates the state of a trace based on thresholding
	/// </summary>
	public enum EventThresholdState
	{
		/// <summary>
		/// Trace is within physical bounds but not required
		/// </summary>
		NotApplicable,
		/// <summary>
		/// Trace is within user defined parameters
		/// </summary>
		Pass,
		/// <summary>
		/// Trace exceeds user defined tolerances
		/// </summary>
		Fail,
		/// <summary>
		/// Trace is between user defined tolerances
		/// </summary>
		Marginal
	}
	#endregion
	#region EventDetails 
	/// <summary>
	/// Event Details
	/// </summary>
	public enum EventDetails
	{
		/// <summary>
		/// Begin of trace point
		/// </summary>
		Start,
		/// <summary>
		/// An event spans multiple cursors which are user controlled
		/// </summary>
		Span,
		/// <summary>
		/// Single attenuation or multi-point event
		/// </summary>
		Single,
		/// <summary>
		/// Not supported
		/// </summary>
		Multiple,
		/// <summary>
		/// Standard loss event
		/// </summary>
		Loss,
		/// <summary>
		/// Negative loss (actually a gain!)
		/// </summary>
		Gainer,
		/// <summary>
		/// Reflectance event
		/// </summary>
		Reflectance,
		/// <summary>
		/// End of a trace
		/// </summary>
		End,
		/// <summary>
		/// Transfer reflectance event
		/// </summary>
		TRMarker,
		/// <summary>
		/// End of TR event
		/// </summary>
		TREnd,
		/// <summary>
		/// Must be start of trace
		/// </summary>
		NonRef
	} ///** end of enum EventDetails
	#endregion
	#region ThresholdTypes 
	/// <summary>
	/// Types of thresholds
	/// </summary>
	public enum ThresholdTypes
	{
		/// <summary>
		/// Reflective threshold
		/// </summary>
		ReflectanceThresh,
		/// <summary>
		/// Loss threshold
		/// </summary>
		LossThresh,
		/// <summary>
		/// threshold for whole length of fiber
		/// </summary>
		EndThresh,
		PassEventRefl,
		PassReflEventLoss,
		PassNonReflEventLoss,
		PassLinkLoss,
		PassLinkORL,
		MarginalEventRefl,
		MarginalReflEventLoss,
		MarginalNonReflEventLoss,
		MarginalLinkLoss,
		MarginalLinkORL
	}
	#endregion
	#region TRTypes 
	/// <summary>
	/// Types of TR cables as per the TR specification
	/// </summary>
	public enum TRTypes
	{
		/// <summary>
		/// None
		/// </summary>
		None,
		/// <summary>
		/// Type 1 single dead span
		/// </summary>
		Type1,
		/// <summary>
		/// Type 2 multi span
		/// </summary>
		Type2,
		/// <summary>
		/// Type 3 dual dead span
		/// </summary>
		Type3,
		/// <summary>
		/// Type 3A fixed dead span
		/// </summary>
		Type4
	} ///** end of enum TRTypes
	#endregion
	#region OutOfBoundsType 
	public enum OutOfBoundsType
	{
		LessThanMin,
		GreaterThanMax
	}
	#endregion
	#region TREventType 
	public enum TREventType
	{
		None,
		TRend,
		TRmarker
	} ///** end of TREventTypes
	#endregion

	#region GainTestType
	/// <summary>
	/// Enumeration that describes the gain test types
	/// </summary>
	public enum GainTestType
	{
		VeryLow = 1,
		Low = 2,
		HighLow = 3,
		High = 4,
		Fast = 9
	}
	#endregion
}
