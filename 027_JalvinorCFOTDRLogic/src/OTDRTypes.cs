/*
 * Declares the shared enumerations for trace events, loss measurement, test modes, scan flags,
 * trace status and thresholds, plus the delegate for object change notifications. Enumerations
 * with explicit numbers keep those numbers even if members are reordered. The others take their
 * numbers from declaration order, so inserting a member shifts every member after it.
 */
using System;

namespace Jalvinor.CF.OTDR.Logic
{
    #region Enumerations

	public enum TREventType
	{
		None = 0,
		TRend = 1,
		TRmarker = 2
	}

	public enum TRTypes
	{
		None,
		Type1,
		Type2,
		Type3,
		Type4
	}

	public enum TestCableTypes
	{
		None,
		TRType1,
		TRType2,
		User,
		JalvinorRing150m,
		JalvinorRing500m,
		JalvinorRing1km
	}

	public enum TraceQualities
	{
		Normal = 0,
		Live = 1,
		Expert = 2
	}

	public enum FeatureTypes
	{
		None,
		Start,
		MultipleReflective,
		MultipleNonReflective,
		Reflective,
		NonReflectiveLoss,
		NonReflectiveGain,
		Rising,
		Falling,
		End,
		NoiseEnd
	}

	public enum EventTypes
	{
		TwoPoint = 0,
		Single = 1,
		Multiple = 2,
		Start = 3,
		End = 4,
		Unknown = 5,
		UnknownSplice = 6	// Splice that doesn't meet conditions (assumed)
	}

    public enum LossMethods
    {
		None = 0,
		TwoPoint = 1,
		SingleEvent = 2,
		MultipleEvents = 3,
		FiberAtten = 4
    }

	public enum LossMethodTechnique
	{
		TwoPoint = 0,
		LSA = 1,
		Other = 2
	}

	/// <summary>
	/// Values of this type are stored per wavelength and per fiber type in CLaserInfoList's
	/// algorithm tables.
	/// </summary>
	public enum AutoEventsAlgorithm
	{
		None = 0,
		C850AutoEvents = 1,
		M200AutoEvents = 2,
		M700AutoEvents = 3,
		M700_24AutoEvents = 4,
		M710AutoEvents = 5,
		M700_24MultimodeAutoEvents = 6
	}

    public enum TestModes
    {
		FullAuto,
		Live,
		Expert
    }

	/// <summary>
	/// Enumeration of event details for events in this class.
	/// </summary>
	public enum EventDetails
	{
		Start,
		Span,
		Single,
		Multiple,
		Loss,
		Gainer,
		Reflectance,
		End,
		TRMarker,
		TREnd,
		NonRef
	}

	/// <summary>
	/// Enumeration of the event scan flags.
	/// </summary>
	internal enum EventScanFlags
	{
		/// <summary>
		/// Type is normally the 1st point of a trace to determin if it's a warmup or saved trace
		/// </summary>
		Null,
		StartOfScan,
		EndOfScan,
		NonRefEventStart,
		NonRefEventEnd,
		RefEventStart,
		RefEventMark,
		RefEventPeak,
		RefEventEnd,
		RefEventTail,
		RefEndStart,
		NonRefEndStart,
		MultRefEventStart,
		MultNonRefEventStart,
		GainerEventStart,
		GainerEventEnd
	}

	/// <summary>
	/// Status of the scanning process (flags)
	/// </summary>
	[Flags]
	public enum TraceStatusTypes
	{
		/// <summary>
		/// Each member is a separate bit, so several statuses combine in one value; for example,
		/// Saved | Valid is 3.
		/// </summary>
		Saved = 1,
		Valid = 2,
		Live = 4,
		AutoSetup = 8,
		AutoEvents = 16
	}

	internal enum ScanStatusTypes
	{
		None,
		StoppedNoEvents,
		StoppedMidEvent,
		StoppedAfterEvent
	}

	public enum ThresholdTypes
	{
		/// <summary>
		/// Reported in InvalidThresholdsException.ThreshType to name the threshold whose value was
		/// rejected.
		/// </summary>
		ReflectanceThresh,
		LossThresh,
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

	public enum OTDRFileFormat
	{
		M600, SOR, SORBAK
	}
    #endregion //Enumerations

	#region Delegates
	/// <summary>
	/// Handlers receive an ObjectChangedEventArgs carrying the changed object's key, type, kind of
	/// change and a value.
	/// </summary>
	public delegate void ObjectChangedEventHandler(object sender, ObjectChangedEventArgs e);	
	#endregion //Delegates
}
