/*
 * Converts between SOR trace files and CTrace objects, using SORFormatWrapper as the in-memory
 * form of the file. Load reads a stream into a wrapper and copies the general, fixed, supplier,
 * key-event and data-point blocks into the trace, rescaling as it goes. It then layers the
 * optional Jalvinor, Jalvinor2 and Jalvinor3 blocks on top and gathers recoverable problems into
 * one FileWarningsException unless ignoreWarnings is set. Saving runs the other way:
 * PrePopulateSave fills the moSorData field through PopulateSOR with Jalvinor block version 3, and
 * Save writes that wrapper and then clears it. Both directions suspend the trace's change events
 * and resume them in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Jalvinor.CF.TestData;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.IO;
namespace Jalvinor.CF.IO.OTDR.SOR
{
	/// <summary>
	/// Bellcore SORFormatProvider class
	/// </summary>
	/// <remarks>
	/// <para>SORFormatProvider is a container class serving as the
	/// entry/exit point for loading SOR files. It provides a level
	/// of abstraction that keeps the specific formatting issues
	/// seperate from the Pressauge facade (CTrace).</para>
	/// </remarks>
	public class SORFormatProvider : FormatProvider<CTrace>
	{
		/// <summary>
		/// Backing field for FileVersion; PrePopulateSave copies it into each new wrapper, and Load
		/// never reads it.
		/// </summary>
		int mnFileVersion;

		/// <summary>
		/// Instructs the SORFormatProvider which revision of the SYS
		/// to process data within when saving.
		/// </summary>
		public int FileVersion
		{
			get{return mnFileVersion;}
			set{mnFileVersion = value;}
		}
		/// <summary>
		/// Bit flags packed into the Jalvinor3 PassFilterIndex; Load tests them here, and
		/// PopulateSOR sets the same bits with literal values.
		/// </summary>
		private const Int16 PASS_LINK_FILTER_MASK  = 0x0001;
		private const Int16 PASS_EVENT_FILTER_MASK = 0x0002;
		private const Int16 MARGINAL_LINK_FILTER_MASK  = 0x0004;
		private const Int16 MARGINAL_EVENT_FILTER_MASK = 0x0008;

		/// <summary>
		/// Bits of the Jalvinor3 ETGroupIndex: 0x0001 holds ETGroupIdx and 0x0002 holds PTGroupIdx,
		/// matching the literals PopulateSOR and Load use.
		/// </summary>
		private const Int16 EVENT_THRESHOLD_MASK = 0x0001;
		private const Int16 PASS_THRESHOLD_MASK  = 0x0002;

		/// <summary>
		/// Wrapper built by PrePopulateSave and used by the next Save, which then sets it back to
		/// null; whichever trace was prepopulated is the one that gets written, even if Save is
		/// passed another.
		/// </summary>
		private SORFormatWrapper moSorData;
		#region SOR Population
		/// <summary>
		/// Populates a SORFormatWrapper container to be written to disk
		/// </summary>
		/// <param name="oSORData">Wrapper to store populated data in</param>
		/// <param name="trace">Pressauge object containing the current file data</param>
		/// <remarks>
		/// <para>This function is used to prepare a SOR file to be written to disk.
		/// </para>
		/// <para>This function uses maximum verification, so a .Save() operation
		/// keeps all version 1 data intact.
		/// </para>
		/// </remarks>
		static private void PopulateSOR(SORFormatWrapper oSORData, CTrace trace, int jalvinorVersion)
		{
			// Scratch variables reused by the loops below; oProprietaryData receives the block
			// list found by TryGetValue at the end.
			CPulseWidth oPulseWidth;
			Int16 nIdx;
			CKeyEvent oKeyEvent;
			CJalvinor2Event oJalvinor2Event;
			CJalvinor3Block oJalvinor3Block;
			object oProprietaryData;
			

			oSORData.LastChangedBy = (byte)trace.LastChangedBy;

			//Okay, we want to populate everything here (and do the
			//scaling etc etc.. A .Save() operation should keep all
			//V1 support. WE WILL ADD PROPRIETARY BLOCK SUPPORT IN
			//THIS VERSION
			oSORData.SuppliersParams.SoftwareRev = trace.SoftwareRev;
			// The language code is always written as "EN", whatever the trace holds.
			oSORData.GenParams.LanguageCode = "EN";
			oSORData.GenParams.CableID = trace.CableID;
			// FiberNumber is written as zero-padded text, e.g. 7 becomes "007"; Load parses it
			// back with Convert.ToUInt32.
			oSORData.GenParams.FiberID = trace.FiberNumber.ToString("000");
			// FiberType is written only when the wrapper reports the field as supported; when it
			// is absent, Load infers the type from the wavelength.
			if (oSORData.GenParams.IsSupported("FiberType"))
				oSORData.GenParams.FiberType = (Int16)trace.FiberType;
			oSORData.GenParams.Wavelength = trace.Wavelength;

			// ResultsDirectionIdx 1 swaps which site is written as origin; Load undoes the swap
			// when the Jalvinor3 block carries the same index.
			if (trace.ResultsDirectionIdx == 0)
			{
				oSORData.GenParams.OrigLoc = trace.EndOneSite;
				oSORData.GenParams.TermLoc = trace.EndTwoSite;
			}
			else
			{
				oSORData.GenParams.OrigLoc = trace.EndTwoSite;
				oSORData.GenParams.TermLoc = trace.EndOneSite;
			}


			oSORData.GenParams.CableCode = trace.CableType;
			oSORData.GenParams.CurrentData = trace.CurrentDataFlag;
			oSORData.GenParams.UserOffset = trace.UserOffset.Time;
			oSORData.GenParams.Operator = trace.Operator;
			oSORData.GenParams.Comment = trace.Comment;

			oSORData.SuppliersParams.SupplierName = trace.SupplierName;
			oSORData.SuppliersParams.MainFrameID = trace.MainFrameID;
			oSORData.SuppliersParams.MainFrameSN = trace.MainFrameSN;
			oSORData.SuppliersParams.ModuleID = trace.ModuleID;
			oSORData.SuppliersParams.ModuleSN = trace.ModuleSN;
			oSORData.SuppliersParams.SoftwareRev = trace.SoftwareRev;
			oSORData.SuppliersParams.Other = trace.Other;

			TimeSpan oSpan;
			try
			{
				// Time stamp becomes whole seconds since 1970-01-01, e.g. 1970-01-02 gives 86400;
				// Convert.ToUInt32 rounds and throws for dates before 1970 or past the UInt32
				// range, and the catch turns either case into an ArgumentException.
				oSpan = trace.TimeStamp.Subtract(new DateTime(1970,1,1));
				oSORData.FixedParams.TimeStamp = Convert.ToUInt32(oSpan.TotalSeconds);
			}
			catch
			{
				throw new ArgumentException("Unable to set the trace's time stamp, an invalid value was entered.");
			}
			// Two-letter unit codes; any unit not listed is saved as "mt", and Load maps the same
			// codes back, with unknown codes read as Meters.
			switch (trace.DistanceUnits)
			{
				case DistanceUnitTypes.Kilometers:
					oSORData.FixedParams.DistUnits = "km";
					break;
				case DistanceUnitTypes.Miles:
					oSORData.FixedParams.DistUnits = "mi";
					break;
				case DistanceUnitTypes.Kilofeet:
					oSORData.FixedParams.DistUnits = "kf";
					break;
				case DistanceUnitTypes.Meters:
					oSORData.FixedParams.DistUnits = "mt";
					break;
				case DistanceUnitTypes.Feet:
					oSORData.FixedParams.DistUnits = "ft";
					break;
				default:
					oSORData.FixedParams.DistUnits = "mt";
					break;
			}
			oSORData.FixedParams.ActualWavelength = trace.ActualWavelength;
			oSORData.FixedParams.AcquisitionOffset = trace.AcquisitionOffset.Time;
			// Clearing first means the file holds exactly the trace's pulse-width sections and
			// none of the wrapper's defaults.
			oSORData.FixedParams.PulseWidths.Clear(); //Remove defaults

			foreach (CPWSection oSection in trace.PWSections)
			{
				oPulseWidth = new CPulseWidth();
				oPulseWidth.PulseTime = oSection.PulseWidth;
				
				// Spacing is multiplied by 500 on save and divided by 500 on load, e.g. 2 becomes
				// 1000 in the file.
				oPulseWidth.DataPointSpacing = oSection.DataPointSpacing * 500;
				oPulseWidth.DataPointsPerPW = oSection.DataPointCount;
				oSORData.FixedParams.PulseWidths.Add(oPulseWidth);
			}
			// Group index is stored as an integer times 100000, e.g. IOR 1.4682 becomes 146820;
			// Load divides by 100000f.
			oSORData.FixedParams.GroupIndex = Convert.ToInt32(Math.Round(trace.IOR * 100000, 0));
			// Backscatter is stored as positive tenths, e.g. -81.5 becomes 815, and Load reads it
			// back as +81.5, so the sign is not kept.
			oSORData.FixedParams.BackscatterCoef = Convert.ToInt16(Math.Abs(Math.Round(trace.BackscatterCoef * 10, 0)));
			oSORData.FixedParams.NumberOfAverages = trace.NumberOfAverages;
			oSORData.FixedParams.AcquisitionRange = trace.Range.Time;
			oSORData.FixedParams.FrontPanelOffset = trace.FrontPanelOffset.Time;
			oSORData.FixedParams.NoiseFloorLevel = trace.NoiseFloorLevel;
			oSORData.FixedParams.NoiseFloorScaleFactor = trace.NoiseFloorScaleFactor;
			oSORData.FixedParams.PowerOffsetFirstPoint = trace.PowerOffsetFirstPoint;
			// Thresholds are stored in unsigned thousandths, e.g. 0.05 becomes 50; reflectance is
			// stored by magnitude (-40 becomes 40000) and re-negated on load, and values outside
			// 0..65.535 make Convert.ToUInt16 throw OverflowException.
			oSORData.FixedParams.LossThreshold = Convert.ToUInt16(Math.Round(trace.LossThreshold * 1000, 0));
			oSORData.FixedParams.ReflectanceThreshold = Convert.ToUInt16(Math.Abs(Math.Round(trace.ReflThreshold * 1000, 0)));
			oSORData.FixedParams.EndOfFiberThreshold = Convert.ToUInt16(Math.Round(trace.EndThreshold * 1000, 0));


			// A key events block is filled only when there is an event, a nonzero link loss or a
			// positive ORL; otherwise the block is left as the new wrapper created it.
			if ((trace.Events.Count > 0) || 
				(trace.LinkLoss != 0) ||
				(trace.LinkORL > 0))
			{
				//Need to add a key events block.
				if (oSORData.KeyEvents == null)
					oSORData.AddKeyEventsBlock();
				else
					oSORData.KeyEvents.KeyEvents.Clear(); //Remove Defaults

				// Key events are numbered from 1 in the order of trace.Events.
				nIdx = 1;
				foreach (CEvent oTraceEvent in trace.Events)
				{
					// Each key event is built from the event's location time and the block's
					// Revision.
					oKeyEvent = new CKeyEvent(oTraceEvent.Location.Time, oSORData.KeyEvents.Revision);
					oKeyEvent.EventNumber = nIdx++;
					oKeyEvent.AttenuationCoef = oTraceEvent.AttenuationCoef;
					// The loss cast truncates toward zero (0.2349 gives 234), while
					// Convert.ToInt32 rounds the reflectance (-45.6789 gives -45679).
					oKeyEvent.EventLoss = (Int16)(oTraceEvent.Loss * 1000);
					oKeyEvent.EventReflectance = Convert.ToInt32(oTraceEvent.Reflectance * 1000);
					oKeyEvent.EventCode = SORUtil.CreateCodeFromEvent(oTraceEvent);
					oKeyEvent.LossMeasurementTech = SORUtil.ConvertLossTechnique(oTraceEvent.LossMeasurementTech);
					if (oTraceEvent.Comment != null)
						oKeyEvent.Comment = oTraceEvent.Comment;

					oSORData.KeyEvents.KeyEvents.Add(oKeyEvent);
				}

				oSORData.KeyEvents.EndToEndLoss = trace.LinkLoss;
				oSORData.KeyEvents.EndToEndMarker1 = trace.LinkLossMark1.Time;
				oSORData.KeyEvents.EndToEndMarker2 = trace.LinkLossMark2.Time;
				oSORData.KeyEvents.ORL = trace.LinkORL;
				oSORData.KeyEvents.ORLMarker1 = trace.LinkORLMark1.Time;
				oSORData.KeyEvents.ORLMarker2 = trace.LinkORLMark2.Time;
			}

			// A data-points block is always written, holding a single scaled set.
			if (oSORData.DataPoints == null)
				oSORData.AddDataPointsBlock();
			else
				oSORData.DataPoints.ScaledDatas.Clear(); //Remove default

			// The count and the copy each call GetDataPointArray; CopyTo throws if PointData
			// cannot hold that many points by this point.
			oSORData.DataPoints.DataPointCount = trace.GetDataPointArray().Length;
			CScaledData oScaledData = new CScaledData();
			// ScaleFactor 1000 makes Load's factor ScaleFactor / 1000 equal 1, so points are read
			// back unchanged.
			oScaledData.ScaleFactor = 1000;
			oScaledData.PointCount = trace.GetDataPointArray().Length;
			trace.GetDataPointArray().CopyTo(oScaledData.PointData, 0);
			oSORData.DataPoints.ScaledDatas.Add(oScaledData);
			// jalvinorVersion chooses the vendor blocks. Version 1 writes the original block and
			// drops Jalvinor2; 2 and 3 write Jalvinor2 and drop the original; 3 also adds
			// Jalvinor3; any other value removes all three. PrePopulateSave always passes 3.
			switch (jalvinorVersion)
			{
				case 1:
					// The block is created with room sized to the trace's event count.
					oSORData.AddJalvinorBlock((Int16)trace.Events.Count);

					//Set default cursors
					oSORData.JalvinorBlock.ACursorLoc = 0;
					oSORData.JalvinorBlock.BCursorLoc = 0;

					// A missing first or second cursor leaves that location at the default of 0.
					if (trace.Cursors.Count > 0)
						oSORData.JalvinorBlock.ACursorLoc = trace.Cursors[0].Location.Time;

					if (trace.Cursors.Count > 1)
						oSORData.JalvinorBlock.BCursorLoc = trace.Cursors[1].Location.Time;

					foreach (CEvent oEvent in trace.Events)
						oSORData.JalvinorBlock.EventLevels.Add(Convert.ToUInt16(oEvent.Level * 1000));

					oSORData.DeleteJalvinor2Block();
					break;
				case 2:
				case 3:
					oSORData.AddJalvinor2Block();
					// Marks the optional LastChangedBy and FiberID fields as present; Load checks
					// these same flags before reading them.
					oSORData.Jalvinor2Block.SetIsSupported("LastChangedBy", true);
					oSORData.Jalvinor2Block.SetIsSupported("FiberID", true);

					CSORCursor oSORCursor;
					foreach (CCursor oCursor in trace.Cursors)
					{
						oSORCursor = new CSORCursor();
						oSORCursor.Location = oCursor.Location.Time;
						oSORData.Jalvinor2Block.Cursors.Add(oSORCursor);
					}

					int nLoopIdx;
					// Numbering also starts at 1, so Jalvinor2 events line up with the key events
					// built from the same list.
					Int16 nEventIdx=0;
					foreach (CEvent oTraceEvent in trace.Events)
					{
						nEventIdx++;
						oJalvinor2Event = new CJalvinor2Event(oTraceEvent.Location.Time);
						oJalvinor2Event.AttenuationCoef = oTraceEvent.AttenuationCoef;
						oJalvinor2Event.Comment = oTraceEvent.Comment;
						oJalvinor2Event.EndTime = oTraceEvent.EndLocation.Time;
						oJalvinor2Event.EventCode = SORUtil.CreateCodeFromEvent(oTraceEvent);
						oJalvinor2Event.EventLoss = (Int16)(oTraceEvent.Loss * 1000);	//Scale by 1000
						oJalvinor2Event.EventNumber = nEventIdx;
						oJalvinor2Event.EventReflectance = Convert.ToInt32(oTraceEvent.Reflectance * 1000); //Scale by 1000
						// Two-letter event-type codes; any type not listed is saved as "2P", and
						// Load decodes the same codes.
						switch (oTraceEvent.Type)
						{
							case EventTypes.End:
								oJalvinor2Event.EventType = "EN";
								break;
							case EventTypes.Start:
								oJalvinor2Event.EventType = "ST";
								break;
							case EventTypes.Single:
								oJalvinor2Event.EventType = "SI";
								break;
							case EventTypes.Multiple:
								oJalvinor2Event.EventType = "MU";
								break;
							case EventTypes.TwoPoint:
								oJalvinor2Event.EventType = "2P";
								break;
							default:
								oJalvinor2Event.EventType = "2P";
								break;
						}
						oJalvinor2Event.Level = Convert.ToUInt16(oTraceEvent.Level * 1000);
						oJalvinor2Event.LossMeasurementTech = SORUtil.ConvertLossTechnique(oTraceEvent.LossMeasurementTech);
						// Exactly five marker locations are copied, so every event must have at
						// least five markers or the indexer throws.
						for (nLoopIdx=0;nLoopIdx<5;nLoopIdx++)
							oJalvinor2Event.MarkerLocation[nLoopIdx] = oTraceEvent.Markers[nLoopIdx].Location.Time;
							
						oSORData.Jalvinor2Block.Events.Add(oJalvinor2Event);
					}

					oSORData.Jalvinor2Block.LastChangedBy = trace.LastChangedBy;
					// FiberID goes into this block only; the general block carries FiberNumber as
					// text.
					oSORData.Jalvinor2Block.FiberID = (Int16)trace.FiberID;
					

					// Only one of the original and Jalvinor2 blocks stays in the file; on load,
					// Jalvinor2 cursors and event data override anything taken from the original
					// block.
					oSORData.DeleteJalvinorBlock();

					//For V3 ONLY -- Add the Jalvinor 3 Block!
					if (jalvinorVersion == 3)
					{
						oSORData.AddJalvinor3Block();
						oJalvinor3Block = oSORData.Jalvinor3Block;
						// Flags the optional Jalvinor3 fields that Load checks with IsSupported
						// before trusting them.
						oJalvinor3Block.SetIsSupported("TestModeIdx",true);
						oJalvinor3Block.SetIsSupported("TRFiberCount",true);
						oJalvinor3Block.SetIsSupported("UserSpecifiedOffset",true);
						oJalvinor3Block.SetIsSupported("MarginalLoss",true);
						oJalvinor3Block.SetIsSupported("PassLossNonRefl",true);
						oJalvinor3Block.SetIsSupported("ResultsDirectionIdx",true);

						
						oJalvinor3Block.FilenameConstructIndex = (Int16)trace.FilenameConstructIdx;
						oJalvinor3Block.TestModeIndex = (Int16)trace.TestMode;
						oJalvinor3Block.FPGGroupIndex = (Int16) trace.FPGroupIdx;
						oJalvinor3Block.ETGroupIndex = (Int16) trace.ETGroupIdx;
						// ETGroupIdx fills bit 0x0001 through the cast, and PTGroupIdx 1 adds
						// 0x0002, so both set gives 3.
						if (trace.PTGroupIdx == 1)
							oJalvinor3Block.ETGroupIndex |= 0x0002; //Set proper bits for wrapper
						oJalvinor3Block.LCTypeIndex = (Int16)trace.LaunchCableType;
						oJalvinor3Block.RCTypeIndex = (Int16)trace.ReceiveCableType;
						oJalvinor3Block.VZoomFactor = trace.VZoomFactor;
						oJalvinor3Block.HZoomFactor = trace.HZoomFactor;
						// PassLinkFilterIndex fills bit 0x0001, and the other three filters add
						// 0x0002, 0x0008 and 0x0004; e.g. link 1 and marginal event 1 give 0x0009.
						// These match the mask constants Load tests.
						oJalvinor3Block.PassFilterIndex = (Int16)trace.PassLinkFilterIndex;
						if (trace.PassEventFilterIndex == 1)
							oJalvinor3Block.PassFilterIndex |= 0x0002; //Set proper bits for wrapper
						if (trace.MarginalEventFilterIndex == 1)
							oJalvinor3Block.PassFilterIndex |= 0x0008; //Set proper bits for wrapper
						if (trace.MarginalLinkFilterIndex == 1)
							oJalvinor3Block.PassFilterIndex |= 0x0004; //Set proper bits for wrapper
						// Thresholds in unsigned thousandths, with reflectance and ORL stored by
						// magnitude, e.g. PassReflThreshold -45 becomes 45000. Load negates
						// PassRefl and MarginalRefl but reads both link ORL values back as
						// positive.
						oJalvinor3Block.PassLoss = Convert.ToUInt16(Math.Round(trace.PassLossThreshold * 1000,0));
						oJalvinor3Block.PassRefl = Convert.ToUInt16(Math.Abs(Math.Round(trace.PassReflThreshold * 1000,0)));
						oJalvinor3Block.PassLink = Convert.ToUInt16(Math.Round(trace.PassLinkLossThreshold * 1000,0));
						oJalvinor3Block.PassLinkORL = Convert.ToUInt16(Math.Abs(Math.Round(trace.PassLinkORLThreshold * 1000,0)));
						oJalvinor3Block.ReceiveCableLen = trace.ReceiveCableLength.Time;
						oJalvinor3Block.TRFiberCount = (Int16)trace.TR.FiberCount;
						oJalvinor3Block.TRTypeIndex = (Int16)trace.TR.Type;
						oJalvinor3Block.TRFiberInterval = trace.TR.FiberInterval.Time;
						oJalvinor3Block.TRFirstFiberLen = trace.TR.FirstFiberLength.Time;
						oJalvinor3Block.TRLeadInLen = trace.TR.LeadInLength.Time;
						oJalvinor3Block.UserSpecifiedOffset = trace.UserSpecifiedOffset.Time;
						oJalvinor3Block.MarginalLoss = Convert.ToUInt16(Math.Round(trace.MarginalLossThreshold * 1000,0));
						oJalvinor3Block.MarginalRefl = Convert.ToUInt16(Math.Abs(Math.Round(trace.MarginalReflThreshold * 1000,0)));
						oJalvinor3Block.MarginalLink = Convert.ToUInt16(Math.Round(trace.MarginalLinkLossThreshold * 1000,0));
						oJalvinor3Block.MarginalLinkORL = Convert.ToUInt16(Math.Abs(Math.Round(trace.MarginalLinkORLThreshold * 1000,0)));
						oJalvinor3Block.PassLossNonRefl = Convert.ToUInt16(Math.Round(trace.PassLossThresholdNonRefl * 1000,0));
						oJalvinor3Block.MarginalLossNonRefl = Convert.ToUInt16(Math.Round(trace.MarginalLossThresholdNonRefl * 1000,0));
						// Convert.ToUInt16 throws if the index is negative.
						oJalvinor3Block.ResultsDirectionIdx = Convert.ToUInt16(trace.ResultsDirectionIdx);
						oJalvinor3Block.Operator2 = trace.Operator2;
						oJalvinor3Block.CompanyName = trace.CompanyName;
					}
					break;
				default:
					oSORData.DeleteJalvinorBlock();
					oSORData.DeleteJalvinor2Block();
					oSORData.DeleteJalvinor3Block();
				break;

			}

			// The key is this type's full name plus ".ProprietaryBlocks", matching the entry Load
			// stores, so blocks read from a SOR file are written back; a trace without that entry
			// gets no proprietary blocks.
			if (trace.ProprietaryStreamInformation.TryGetValue(typeof(SORFormatProvider) + ".ProprietaryBlocks", out oProprietaryData))
			{
				foreach (CProprietaryBlock oBlock in (CProprietaryBlocks)oProprietaryData)
					oSORData.AddProprietaryBlock(oBlock);
			}
			// The software revision is also set on the wrapper itself, separately from
			// SuppliersParams.
			oSORData.SoftwareRev = trace.SoftwareRev;
		}
	

		#endregion

		#region Loading SOR (To Wrapped SOR)
		/// <summary>
		/// Loads a SOR file into a container
		/// </summary>
		/// <param name="inputStream">Stream of SOR data</param>
		/// <param name="ignoreWarnings">Whether load warnings are ignored</param>
		/// <remarks>
		/// <para>Loading a SOR file is accomplished by using the SORFormatWrapper
		/// class to store the data structures while being accessed, then using
		/// the data to populate a CTrace instance</para>
		/// </remarks>
		public override CTrace Load(Stream inputStream, bool ignoreWarnings)
		{
			// Loads into a new trace, so the dictionary entries Load adds at the end cannot
			// collide with existing ones.
			CTrace result = new CTrace();
			Load(inputStream, result, ignoreWarnings);
			return result;

		}

		public override void Load(Stream inputStream, CTrace trace, bool ignoreWarnings)
		{
			// Collects recoverable problems so loading can go on. At the end they are thrown
			// together unless ignoreWarnings is set; that throw happens before the wrapper is
			// stored and before the trace is marked opened and clean.
			List<Exception> loadErrors = new List<Exception>();
   
			SORFormatWrapper oSORData = new SORFormatWrapper();
			try
			{
				// Extra bytes and file warnings from the wrapper are recorded and the partly read
				// wrapper is still used; any other exception leaves before the trace is touched.
				oSORData.LoadFromFile(inputStream);
			}
			catch (ExtraBytesException oEx) 
			{
				loadErrors.Add(oEx);
			}
			catch (FileWarningsException oEx) 
			{
				loadErrors.Add(oEx);
			}
			catch 
			{
				throw;
			}

			// Change notifications stay off while many properties are assigned, and the finally
			// block turns them back on even when the load throws.
			trace.SuspendChangedEvent();
			try
			{
				#region SOR File Translation
				trace.CableType = oSORData.GenParams.CableCode;
				trace.EndOneSite = oSORData.GenParams.OrigLoc;
				trace.EndTwoSite = oSORData.GenParams.TermLoc;
				trace.CableID = oSORData.GenParams.CableID;
				try
				{
					// A FiberID that does not parse as an unsigned number is ignored, and
					// FiberNumber keeps its previous value.
					trace.FiberNumber = Convert.ToUInt32(oSORData.GenParams.FiberID);
				}
				catch
				{
				}
				trace.Comment = oSORData.GenParams.Comment;
				trace.Operator = oSORData.GenParams.Operator;
				trace.FrontPanelOffset.Time = oSORData.FixedParams.FrontPanelOffset;
				trace.UserOffset.Time = oSORData.GenParams.UserOffset;
				trace.Wavelength = oSORData.GenParams.Wavelength;
				// A number with no FiberTypes name (the ITU-T fiber number, e.g. 652, that version 2
				// files hold) is judged by the wavelength like a file without the field.
				if (oSORData.GenParams.IsSupported("FiberType") && Enum.IsDefined(typeof(FiberTypes), oSORData.GenParams.FiberType))
					trace.FiberType = (FiberTypes)oSORData.GenParams.FiberType;
				else if (trace.Wavelength <= 1305)
					trace.FiberType = FiberTypes.Multimode;
				else
					trace.FiberType = FiberTypes.Singlemode;
				trace.ActualWavelength = oSORData.FixedParams.ActualWavelength;
				trace.AcquisitionOffset.Time = oSORData.FixedParams.AcquisitionOffset;
				trace.Range.Time = oSORData.FixedParams.AcquisitionRange;
				try
				{
					// Each setter below may reject a value; the exception is recorded and loading
					// goes on. E.g. 146820 gives 1.4682.
					trace.IOR = oSORData.FixedParams.GroupIndex / 100000f;
				}
				catch (Exception oEx) 
				{
					loadErrors.Add(oEx);
				}
				try
				{
					trace.BackscatterCoef = oSORData.FixedParams.BackscatterCoef / 10f;
				}
				catch (Exception oEx)
				{
					loadErrors.Add(oEx);
				}

				// Decodes the unit codes PopulateSOR writes; any other text falls back to Meters.
				switch (oSORData.FixedParams.DistUnits)
				{
					case "km":
						trace.DistanceUnits = DistanceUnitTypes.Kilometers;
						break;
					case "mi":
						trace.DistanceUnits = DistanceUnitTypes.Miles;
						break;
					case "kf":
						trace.DistanceUnits = DistanceUnitTypes.Kilofeet;
						break;
					case "mt":
						trace.DistanceUnits = DistanceUnitTypes.Meters;
						break;
					case "ft":
						trace.DistanceUnits = DistanceUnitTypes.Feet;
						break;
					default:
						trace.DistanceUnits = DistanceUnitTypes.Meters;
						break;
				}

				try
				{
					// Stored magnitude is forced negative, e.g. 40000 gives -40; both catches
					// record the exception the same way.
					trace.ReflThreshold = -Math.Abs(oSORData.FixedParams.ReflectanceThreshold / 1000f);
				}
				catch (InvalidThresholdsException<float> oEx) 
				{
					loadErrors.Add(oEx);
				}
				catch (Exception oEx) 
				{
					loadErrors.Add(oEx); 
				}
				try
				{
					trace.LossThreshold = oSORData.FixedParams.LossThreshold / 1000f;
				}
				catch (InvalidThresholdsException<float> oEx) 
				{
					loadErrors.Add(oEx);
				}
				catch (Exception oEx) 
				{
					loadErrors.Add(oEx); 
				}
				try
				{
					trace.EndThreshold = oSORData.FixedParams.EndOfFiberThreshold / 1000f;
				}
				catch (InvalidThresholdsException<float> oEx) 
				{
					loadErrors.Add(oEx);
				}
				catch (Exception oEx) 
				{
					loadErrors.Add(oEx); 
				}
				trace.NoiseFloorLevel = oSORData.FixedParams.NoiseFloorLevel;
				trace.NoiseFloorScaleFactor = oSORData.FixedParams.NoiseFloorScaleFactor;
				trace.NumberOfAverages = oSORData.FixedParams.NumberOfAverages;
				trace.PowerOffsetFirstPoint = oSORData.FixedParams.PowerOffsetFirstPoint;

				// The pulse-width sections are replaced, not merged, undoing the times-500 spacing
				// applied on save.
				trace.PWSections.Clear();
				CPWSection oPWSection;
				foreach (CPulseWidth oPulseWidth in oSORData.FixedParams.PulseWidths)
				{
					oPWSection = new CPWSection();
					oPWSection.PulseWidth = oPulseWidth.PulseTime;
					oPWSection.DataPointCount = oPulseWidth.DataPointsPerPW;
					oPWSection.DataPointSpacing = oPulseWidth.DataPointSpacing / 500;
					trace.PWSections.Add(oPWSection);
				}

				// Rebuilds the time stamp as seconds after 1970-01-01, e.g. 86400 gives
				// 1970-01-02.
				trace.TimeStamp = new DateTime(1970,1,1);
				trace.TimeStamp = trace.TimeStamp.AddSeconds(oSORData.FixedParams.TimeStamp);
				trace.MainFrameID = oSORData.SuppliersParams.MainFrameID;
				trace.MainFrameSN = oSORData.SuppliersParams.MainFrameSN;
				trace.ModuleID = oSORData.SuppliersParams.ModuleID;
				trace.ModuleSN = oSORData.SuppliersParams.ModuleSN;
				trace.Other = oSORData.SuppliersParams.Other;
				trace.SoftwareRev = oSORData.SuppliersParams.SoftwareRev;
				trace.SupplierName = oSORData.SuppliersParams.SupplierName;


				// The output is sized by the declared DataPointCount. Scaled sets are joined in
				// order, and each point is multiplied by ScaleFactor / 1000, e.g. 20000 at factor
				// 2000 gives 40000. Points past a set's PointData or past the array are dropped
				// with a warning. If the sets hold fewer points, the tail stays 0 and no warning
				// is raised.
				ushort[] arrPoints = new ushort[oSORData.DataPoints.DataPointCount];
				{
					int nItemCount=0;
					int nPtsIdx;
					bool bPointsClipped = false;
					
					foreach (CScaledData oSData in oSORData.DataPoints.ScaledDatas)
					{
						for (nPtsIdx=0;nPtsIdx<oSData.PointCount;nPtsIdx++)
						{
							if (nPtsIdx >= oSData.PointData.Length || nItemCount >= arrPoints.Length)
							{
								bPointsClipped = true;
								break;
							}
							arrPoints[nItemCount++] = (ushort)((double)oSData.PointData[nPtsIdx] * oSData.ScaleFactor / 1000);
						}
					}

					if (bPointsClipped)
						loadErrors.Add(new InvalidDataException("Scaled data point counts do not match the Data Point Count (" + arrPoints.Length.ToString() + ")."));

					trace.SetDataPointArray(arrPoints);

					// With no key events block, the trace's events and link values are left as
					// they were.
					if (oSORData.KeyEvents != null)
					{
						trace.LinkLoss = oSORData.KeyEvents.EndToEndLoss;
						trace.LinkLossMark1.Time = oSORData.KeyEvents.EndToEndMarker1;
						trace.LinkLossMark2.Time = oSORData.KeyEvents.EndToEndMarker2;
						trace.LinkORL = oSORData.KeyEvents.ORL;
						trace.LinkORLMark1.Time = oSORData.KeyEvents.ORLMarker1;
						trace.LinkORLMark2.Time = oSORData.KeyEvents.ORLMarker2;

						trace.Events.Clear();
						foreach (CKeyEvent oKeyEvent in oSORData.KeyEvents.KeyEvents)
							trace.Events.Add(SORUtil.CreateEventFromKeyEvent(oKeyEvent,trace));
					}

					// The original block supplies A and B cursor locations; without it two default
					// cursors are made. A Jalvinor2 block replaces both further down.
					trace.Cursors.Clear();
					{
						if (oSORData.JalvinorBlock != null)
						{
							CCursor oCursor = new CCursor(trace);
							oCursor.Location.Time = oSORData.JalvinorBlock.ACursorLoc;
							trace.Cursors.Add(oCursor);
							oCursor = new CCursor(trace);
							oCursor.Location.Time = oSORData.JalvinorBlock.BCursorLoc;
							trace.Cursors.Add(oCursor);
						}
						else
						{
							CCursor oCursor = new CCursor(trace);
							trace.Cursors.Add(oCursor);
							oCursor = new CCursor(trace);
							trace.Cursors.Add(oCursor);
						}
						trace.Cursors[0].Text = "A";
						trace.Cursors[1].Text = "B";

						// Levels are applied by index only when the original block's level count
						// equals the event count; a mismatch is recorded as a warning and the
						// levels are flagged absent.
						if (oSORData.JalvinorBlock == null)
							trace.Events.HasLevelInfo = false;
						else
						{
							// Check point count reality 
							// It is possible to have events whose count don't match because
							// the jalvinor block data is easily dirty
							if (oSORData.JalvinorBlock.EventLevels.Count == trace.Events.Count)
							{
								for (Int32 j = 0; j < oSORData.JalvinorBlock.EventLevels.Count; j++)
									trace.Events[j].Level = (Double) ((float)oSORData.JalvinorBlock.EventLevels[j] / 1000);
							}
							else
							{
								trace.Events.HasLevelInfo = false;
								loadErrors.Add(new ApplicationException("Jalvinor Block Event Count ("+oSORData.JalvinorBlock.EventLevels.Count.ToString()+") does not match Key Event Count (" + oSORData.KeyEvents.KeyEvents.Count.ToString() + ")."));
							}

						}

						// Jalvinor2 cursors replace the ones above and are labelled in order by
						// raising the ASCII code from 'A', giving A, B, C and so on.
						if (oSORData.Jalvinor2Block != null)
						{
							trace.Cursors.Clear();

							Byte [] arrConverter = new Byte[] { (Byte)'A', (Byte)0x00 };
							Char[] chArr;
							CCursor oCursor;
							foreach (CSORCursor oSORCursor in oSORData.Jalvinor2Block.Cursors)
							{
								oCursor = new CCursor(trace);
								oCursor.Location.Time = oSORCursor.Location;
								chArr = UTF8Encoding.ASCII.GetChars(arrConverter);
								oCursor.Text = chArr[0].ToString();
								arrConverter[0]++;
								trace.Cursors.Add(oCursor);
							}

							// Unlike the original block's mismatch, a Jalvinor2 count mismatch
							// throws out of Load, so the whole load fails.
							if (oSORData.Jalvinor2Block.Events.Count != trace.Events.Count)
								throw new ApplicationException("Jalvinor2 Block Event Count (" + oSORData.Jalvinor2Block.Events.Count + ") does not match Key Event Count (" + oSORData.KeyEvents.KeyEvents.Count + ").");
							{
								// Levels are assumed present until an event fails the consistency
								// check below.
								trace.Events.HasLevelInfo = true;
								CJalvinor2Event oJalvinor2Event;
								CEvent oEvent;
								for (Int32 nEventIdx=0;nEventIdx<oSORData.Jalvinor2Block.Events.Count;nEventIdx++)
								{
									oJalvinor2Event = (CJalvinor2Event)oSORData.Jalvinor2Block.Events[nEventIdx];
									oEvent = (CEvent)trace.Events[nEventIdx];

									// EndLocation is set before the check, so the event that fails
									// the check still keeps its Jalvinor2 end time.
									oEvent.EndLocation.Time = oJalvinor2Event.EndTime;

									// before assuming we should use Jalvinor2/3 block information, 
									// perform some sanity checks with other information
									// and make sure thigns in this set of assignments match
									if (oEvent.AttenuationCoef != oJalvinor2Event.AttenuationCoef
										|| SORUtil.CreateCodeFromEvent(oEvent) != oJalvinor2Event.EventCode
										|| oEvent.Location.Time != oJalvinor2Event.PropagationTime
										|| oEvent.Loss != (Double)oJalvinor2Event.EventLoss / 1000.0
										|| oEvent.LossMeasurementTech != SORUtil.ConvertLossTechnique(oJalvinor2Event.LossMeasurementTech)
										|| oEvent.Reflectance != -Math.Abs((Double)oJalvinor2Event.EventReflectance / 1000.0) )
									{
										// On the first mismatch, the Jalvinor2 block is removed
										// from the wrapper, levels are flagged absent and the loop
										// stops. Levels and types already set on earlier events
										// remain, and the null check below then skips
										// LastChangedBy and FiberID.
										oSORData.DeleteJalvinor2Block();
										trace.Events.HasLevelInfo = false;
										break;
									}

									oEvent.Level = (Double)oJalvinor2Event.Level / 1000.0;
									switch (oJalvinor2Event.EventType)
									{
										case "EN":
											oEvent.Type = EventTypes.End;
											break;
										case "ST":
											oEvent.Type = EventTypes.Start;
											break;
										case "SI":
											oEvent.Type = EventTypes.Single;
											break;
										case "MU":
											oEvent.Type = EventTypes.Multiple;
											break;
										case "2P":
											oEvent.Type = EventTypes.TwoPoint;
											break;
										default:
											oEvent.Type = EventTypes.TwoPoint;
											break;
									}
								}
							}

							// The block may have been deleted by the check above.
							if (oSORData.Jalvinor2Block != null)
							{
								if (oSORData.Jalvinor2Block.IsSupported("LastChangedBy"))
									trace.LastChangedBy = oSORData.Jalvinor2Block.LastChangedBy;

								if (oSORData.Jalvinor2Block.IsSupported("FiberID"))
									trace.FiberID = Convert.ToInt32(oSORData.Jalvinor2Block.FiberID);
							}
							

						}

						try
						{
							// A failure anywhere in this block is recorded as a warning and the
							// remaining Jalvinor3 fields are skipped; threshold setter failures
							// are caught one by one and replaced with fixed fallbacks, without a
							// warning.
							if (oSORData.Jalvinor3Block != null)
							{
								CJalvinor3Block oJalvinor3Block = oSORData.Jalvinor3Block;
								//Pull all the block data out

								trace.FilenameConstructIdx = oJalvinor3Block.FilenameConstructIndex;
								trace.TestMode = (TestModes)oJalvinor3Block.TestModeIndex;
								trace.FPGroupIdx = oJalvinor3Block.FPGGroupIndex;
								// Decodes the ETGroupIndex bits PopulateSOR packs: 0x0001 gives ET
								// group 1 and 0x0002 gives PT group 1. PTGroupIdx is only ever set
								// to 1 here, never cleared.
								trace.ETGroupIdx = 0;
								if ((oJalvinor3Block.ETGroupIndex & 0x0001) == 0x0001) 
									trace.ETGroupIdx = 1;

								if ((oJalvinor3Block.ETGroupIndex & 0x0002) == 0x0002) 
									trace.PTGroupIdx = 1;

								trace.LaunchCableType = (TestCableTypes)oJalvinor3Block.LCTypeIndex;
								trace.ReceiveCableType = (TestCableTypes)oJalvinor3Block.RCTypeIndex;
								trace.VZoomFactor = oJalvinor3Block.VZoomFactor;
								trace.HZoomFactor = oJalvinor3Block.HZoomFactor;
								// Each filter index starts at 0 and becomes 1 when its mask bit is
								// set, e.g. 0x0009 gives pass link 1 and marginal event 1.
								trace.PassLinkFilterIndex = 0;
								if ((oJalvinor3Block.PassFilterIndex & PASS_LINK_FILTER_MASK) == PASS_LINK_FILTER_MASK) 
									trace.PassLinkFilterIndex = 1;

								trace.PassEventFilterIndex = 0;
								if ((oJalvinor3Block.PassFilterIndex & PASS_EVENT_FILTER_MASK) == PASS_EVENT_FILTER_MASK) 
									trace.PassEventFilterIndex = 1;

								trace.MarginalLinkFilterIndex = 0;
								if ((oJalvinor3Block.PassFilterIndex & MARGINAL_LINK_FILTER_MASK) == MARGINAL_LINK_FILTER_MASK) 
									trace.MarginalLinkFilterIndex = 1;

								trace.MarginalEventFilterIndex = 0;
								if ((oJalvinor3Block.PassFilterIndex & MARGINAL_EVENT_FILTER_MASK) == MARGINAL_EVENT_FILTER_MASK) 
									trace.MarginalEventFilterIndex = 1;

								try
								{
									trace.PassLossThreshold = oJalvinor3Block.PassLoss / 1000f;
								}
								catch 
								{
									trace.PassLossThreshold = 0.75f;
								}
								try
								{
									// The stored magnitude is negated, e.g. 45000 gives -45.
									trace.PassReflThreshold = -oJalvinor3Block.PassRefl / 1000f;
								}
								catch 
								{
									trace.PassReflThreshold = -45;
								}
								try
								{
									trace.PassLinkLossThreshold = oJalvinor3Block.PassLink / 1000f;
								}
								catch 
								{
									trace.PassLinkLossThreshold = 0f;
								}
								try
								{
									trace.PassLinkORLThreshold = oJalvinor3Block.PassLinkORL / 1000f;
								}
								catch 
								{
									trace.PassLinkORLThreshold = 35f;
								}

								trace.ReceiveCableLength.Time = oJalvinor3Block.ReceiveCableLen;
								// Test-reel data is used only when the field is flagged supported
								// and the fiber count is nonzero; otherwise trace.TR is left
								// untouched.
								if (oJalvinor3Block.IsSupported("TRFiberCount") && (oJalvinor3Block.TRFiberCount != 0))
								{
									trace.TR.Initialized = true;
									trace.TR.FiberCount = oJalvinor3Block.TRFiberCount;
									trace.TR.Type = (TRTypes)oJalvinor3Block.TRTypeIndex;
									trace.TR.FiberInterval.Time = oJalvinor3Block.TRFiberInterval;
									trace.TR.FirstFiberLength.Time = oJalvinor3Block.TRFirstFiberLen;
									trace.TR.LeadInLength.Time = oJalvinor3Block.TRLeadInLen;
								}


								//If a UserSpecifiedOffset isn't defined, use the original value
								trace.UserSpecifiedOffset.Time = trace.UserOffset.Time;

								if (oJalvinor3Block.IsSupported("UserSpecifiedOffset"))
									trace.UserSpecifiedOffset.Time = oJalvinor3Block.UserSpecifiedOffset;

								try
								{
									trace.MarginalLossThreshold = oJalvinor3Block.MarginalLoss / 1000f;
								}
								catch 
								{
									trace.MarginalLossThreshold = 0;
								}
								try
								{
									trace.MarginalReflThreshold = -oJalvinor3Block.MarginalRefl / 1000f;
								}
								catch
								{
									trace.MarginalReflThreshold = -5;
								}
								try
								{
									trace.MarginalLinkLossThreshold = oJalvinor3Block.MarginalLink / 1000f;
								}
								catch 
								{
									trace.MarginalLinkLossThreshold = 0;
								}
								try
								{
									trace.MarginalLinkORLThreshold = oJalvinor3Block.MarginalLinkORL / 1000f;
								}
								catch 
								{
									trace.MarginalLinkORLThreshold = 0f;
								}
								
								try
								{
									trace.PassLossThresholdNonRefl = oJalvinor3Block.PassLossNonRefl / 1000f;
								}
								catch 
								{
									trace.PassLossThresholdNonRefl = 0.75f;
								}

								try
								{
									trace.MarginalLossThresholdNonRefl = oJalvinor3Block.MarginalLossNonRefl / 1000f;
								}
								catch 
								{
									trace.MarginalLossThresholdNonRefl = 0f;
								}
								try
								{
									trace.ResultsDirectionIdx = oJalvinor3Block.ResultsDirectionIdx;
								}
								catch
								{
									trace.ResultsDirectionIdx = 0;
								}

								try
								{
									trace.Operator2 = oJalvinor3Block.Operator2;
								}
								catch 
								{
									trace.Operator2 = "";
								}
								try
								{
									trace.CompanyName = oJalvinor3Block.CompanyName;
								}
								catch
								{
									trace.CompanyName = "";
								}

								// If ResultsDirectionIdx is set, flip the end one and end two sites
								if (trace.ResultsDirectionIdx == 1)
								{
									trace.EndTwoSite = oSORData.GenParams.OrigLoc;
									trace.EndOneSite = oSORData.GenParams.TermLoc;
								}
							}
						}
						catch (Exception oEx)
						{
							loadErrors.Add(oEx);
						}
						// Runs whether or not a Jalvinor3 block was read: a nonzero offset or
						// receive length with no cable type is treated as a user cable.
						if (trace.LaunchCableType == TestCableTypes.None && trace.UserOffset.Time > 0)
							trace.LaunchCableType = TestCableTypes.User;

						if (trace.ReceiveCableType == TestCableTypes.None && trace.ReceiveCableLength.Time > 0)
							trace.ReceiveCableType = TestCableTypes.User;

						// Runs once events, levels and thresholds are all in place.
						trace.RollupLosses();
						trace.EvaluateThresholds();

						//Store the wrapper itself -- we'll use this to save
						if ( !ignoreWarnings && loadErrors.Count > 0 )
							throw new FileWarningsException(loadErrors.ToArray());
						
						// These entries are what PopulateSOR reads back, under the same type-name
						// key, to carry proprietary blocks into the next save.
						trace.ProprietaryStreamInformation.Add("WrappedFormat",oSORData);
						trace.ProprietaryStreamInformation.Add(GetType()+".ProprietaryBlocks",oSORData.ProprietaryBlocks);

						#endregion
						// The trace is marked clean because it now matches the file just read.
						trace.OpenedExternally = true;
						trace.IsDirty = false;
					}
				}
			}
			finally
			{
				trace.ResumeChangeEvent();
			}

		}
		#endregion

		#region TraceFormatter Abstract Implementation
		/// <summary>
		/// Saves the input trace file in the output stream.
		/// </summary>
		/// <param name="trace">CTrace instance to save</param>
		/// <param name="outputStream">Destination stream of trace</param>
		public override void Save(CTrace trace, Stream outputStream, bool ignoreWarnings)
		{
			// A wrapper prepared earlier by PrePopulateSave is used as is; otherwise one is built
			// now with the same ignoreWarnings value.
			if (moSorData == null)
				PrePopulateSave(trace, ignoreWarnings);

			moSorData.SaveToFile(outputStream);
			// Clearing the wrapper makes the next Save rebuild from the trace instead of writing
			// stale data.
			moSorData = null;
			trace.IsDirty = false;
		}



		/// <summary>
		/// Gets list of TraceFormatter registry keys
		/// </summary>
		/// <remarks>Used by the TraceFormatFactory to match FormatProviders
		/// to trace formats</remarks>
		/// <returns>List of registry keys</returns>
		public override string[] ValidTypeKeys()
		{
			// Registry keys for the SOR extension, with and without the leading dot.
			return new string[]{".sor","sor"};
		}

		#endregion


		/// <summary>
		/// Performs preloading of the SOR format data.
		/// </summary>
		/// <param name="trace">Trace instance</param>
		/// <remarks>This function is used to preload the SOR data format
		/// so additional manipulation can be performed before Save() is
		/// called</remarks>
		public override void PrePopulateSave(CTrace trace, Boolean ignoreWarnings)
		{
			// Each call replaces any wrapper prepared earlier and not yet saved; FileVersion is
			// set before the fields are filled.
			moSorData = new SORFormatWrapper();
			moSorData.FileVersion = mnFileVersion;
			trace.SuspendChangedEvent();
			try
			{
				// Saving always writes the version 3 Jalvinor layout: the Jalvinor2 and Jalvinor3
				// blocks, with the original block removed.
				PopulateSOR(moSorData, trace, 3);
			}
			finally
			{
				trace.ResumeChangeEvent();
			}
		}
	}
}
