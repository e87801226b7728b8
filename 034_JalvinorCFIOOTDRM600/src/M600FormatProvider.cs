/*
 * Converts between the M600 OTDR file wrapper and the CTrace model, in both directions. Loading
 * reads a stream into an M600FormatWrapper, then copies each field into a trace, scaling
 * fixed-point integers to floating values as it goes. Saving builds a wrapper from a trace by the
 * reverse scaling, then writes it to a stream. Most per-field failures are collected into a list
 * and raised together as one FileWarningsException at the end, unless the caller asks to ignore
 * warnings. PrePopulateSave and Save share the moM600Data field, so a wrapper built ahead of time
 * can be written later without being rebuilt.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Jalvinor.CF.IO.OTDR.M600;
using Jalvinor.CF.IO;
using Jalvinor.CF.OTDR.Logic;

namespace Jalvinor.CF.IO.OTDR.M600
{

    /// <summary>
    /// Maps one trace at a time. Distance fields in the file are integers that the code reads as
    /// thousandths of a mile, apart from the acquisition range, which is read as whole miles.
    /// </summary>
    public class M600FormatProvider : FormatProvider<CTrace>
    {
        /// <summary>
        /// Holds the wrapper built by PrePopulateSave until Save writes it. Save sets it back to
        /// null after writing.
        /// </summary>
        private M600FormatWrapper moM600Data;
   

        public M600FormatProvider():base()
        {
        }

        /// <summary>
        /// Loads into a fresh trace. If warnings are not ignored and any field fails, the
        /// FileWarningsException propagates and the new trace is not returned.
        /// </summary>
        public override CTrace Load(Stream InputStream, bool bIgnoreWarnings)
        {
            CTrace retVal = new CTrace();
            Load(InputStream, retVal, bIgnoreWarnings);
            return retVal;
        }

        /// <summary>
        /// Fills an existing trace. Each field copy sits in its own try block, so one bad field
        /// does not stop the others. The launch and receive cable checks, the event loop, the
        /// proprietary entries and the LossThreshold step are not covered this way.
        /// </summary>
        public override void Load(Stream oInputStream, CTrace _Trace, bool bIgnoreWarnings)
        {
            // Collects per-field failures so they can be reported together once the whole trace
            // has been filled.
            List<Exception> Exceptions = new List<Exception>();
            try
            {
                M600FormatWrapper oM600Data = new M600FormatWrapper();
                // A failed stream read is only recorded as a warning. Mapping then goes on with
                // whatever values the wrapper holds.
                try
                {
                    oM600Data.LoadFromStream(oInputStream);
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                #region M600 to Trace
                try
                {
                    // The file stores this offset in thousandths of a mile, so a stored value of
                    // 2500 becomes 2.5 miles.
                    _Trace.AcquisitionOffset.SetInUnits(DistanceUnitTypes.Miles, oM600Data.AcquisitionOffset / 1000f);
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                try
                {
                    _Trace.TimeStamp = oM600Data.TimeStamp;
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                try
                {
                    _Trace.Wavelength = oM600Data.NominalWavelength;
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                try
                {
                    // The coefficient is stored in hundredths, so a stored value of -8150 becomes
                    // -81.5.
                    _Trace.BackscatterCoef = oM600Data.BackscatterCoef / 100f;
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                try
                {
                    _Trace.CableID = oM600Data.CableID;
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                try
                {
                    _Trace.CableType = oM600Data.CableType;
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                try
                {
                    _Trace.Comment = oM600Data.Comment;
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                try
                {
                    // The range is not divided by 1000, unlike the other distances, so a stored
                    // value of 20 sets the range to 20 miles.
                    _Trace.Range.SetInUnits(DistanceUnitTypes.Miles, oM600Data.AcquisitionRange);
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                try
                {
                    _Trace.EndOneSite = oM600Data.TestSite;
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                try
                {

                    _Trace.EndTwoSite = oM600Data.EndTwoSite;
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                try
                {
                    _Trace.Operator = oM600Data.TestedBy;
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                try
                {
                    _Trace.FiberNumber = oM600Data.FiberNumber;
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                try
                {
                    _Trace.FiberType = M600Util.ConvertToFiberType(oM600Data.FiberType);
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                try
                {
                    _Trace.FrontPanelOffset.SetInUnits(DistanceUnitTypes.Miles, oM600Data.FrontPanelOffset / 1000f);
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                // A non-zero launch or receive cable value throws straight out of the method
                // rather than being collected. The remaining fields stay unset, and the finally
                // block still clears IsDirty.
                if (oM600Data.LaunchCable > 0)
                {
                    throw new ArgumentException("Launch Cable Not Supported");
                }
                if (oM600Data.ReceiveCable > 0)
                {
                    throw new ArgumentException("Receive Cable Not Supported");
                }
                try
                {

                    // The group index is stored as an integer scaled by 100000, so a stored value
                    // of 146800 gives an IOR of 1.468.
                    _Trace.IOR = oM600Data.GroupIndex / 100000f;
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                try
                {

                    // The trace's first two cursors take the file's A and B cursor positions, both
                    // in thousandths of a mile.
                    _Trace.Cursors[0].Location.SetInUnits(DistanceUnitTypes.Miles, oM600Data.ACursorLoc / 1000f);
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                try
                {

                    _Trace.Cursors[1].Location.SetInUnits(DistanceUnitTypes.Miles, oM600Data.BCursorLoc / 1000f);
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                try
                {

                    _Trace.DistanceUnits = M600Util.ConvertToDistanceUnits(oM600Data.DistanceUnits);
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                // Event conversion is not wrapped in try blocks, so any exception raised while
                // building an event stops the load instead of becoming a warning.
                foreach (CM600Event M6Event in oM600Data.Events)
                {
                    CEvent CTEvent = new CEvent(_Trace);
                    CTEvent.Comment = M6Event.Comment;
                    CTEvent.EndLocation.SetInUnits(DistanceUnitTypes.Miles, M6Event.EndLocation / 1000.0F);
                    // Reflectance, loss and level are all stored in thousandths, so a stored loss
                    // of 350 becomes 0.35.
                    CTEvent.Reflectance = M6Event.Reflectance / 1000.0F;
                    CTEvent.Loss = M6Event.Loss / 1000.0;
                    CTEvent.Level = M6Event.Level / 1000.0;
                    // Source code 1 marks an event as user edited only, and 3 marks it as both
                    // software created and user edited. Any other code, including 2, counts as
                    // software created only. PopulateM600Wrapper writes these same codes back.
                    if (M6Event.Source == 1)
                    {
                        CTEvent.UserEdited = true;
                        CTEvent.SoftwareCreated = false;
                    }
                    else if (M6Event.Source == 3)
                    {
                        CTEvent.SoftwareCreated = true;
                        CTEvent.UserEdited = true;
                    }
                    else
                    {
                        CTEvent.UserEdited = false;
                        CTEvent.SoftwareCreated = true;
                    }
                    // Both gainer codes and Undefined become Single events, and all three end
                    // codes become End. A code outside 1 to 9 becomes Unknown. Reflective versus
                    // non-reflective is not kept in the event type here.
                    switch ((M600EventTypes)M6Event.EventType)
                    {
                        case M600EventTypes.Undefined:
                            CTEvent.Type = EventTypes.Single;
                            break;
                        case M600EventTypes.Reflective:
                            CTEvent.Type = EventTypes.Single;
                            break;
                        case M600EventTypes.NonReflective:
                            CTEvent.Type = EventTypes.Single;
                            break;
                        case M600EventTypes.ReflectiveGainer:
                            CTEvent.Type = EventTypes.Single;
                            break;
                        case M600EventTypes.NonReflectiveGainer:
                            CTEvent.Type = EventTypes.Single;
                            break;
                        case M600EventTypes.Multiple:
                            CTEvent.Type = EventTypes.Multiple;
                            break;
                        case M600EventTypes.ReflectiveEnd:
                            CTEvent.Type = EventTypes.End;
                            break;
                        case M600EventTypes.NonReflectiveEnd:
                            CTEvent.Type = EventTypes.End;
                            break;
                        case M600EventTypes.EstimatedEnd:
                            CTEvent.Type = EventTypes.End;
                            break;
                        default:
                            CTEvent.Type = EventTypes.Unknown;
                            break;
                    }
                    CTEvent.Location.SetInUnits(DistanceUnitTypes.Miles, M6Event.Location / 1000.0F);
                    _Trace.Events.Add(CTEvent);
                }
                // Selects the first event whenever at least one was loaded. The index is left
                // untouched when the trace has no events.
                if (_Trace.Events.Count > 0)
                {
                    _Trace.Events.ActiveEventIndex = 0;
                }
                #region Line Fit Properties
                try
                {
                    // Link loss and link ORL are copied unscaled. Their marker positions are in
                    // thousandths of a mile, like the other distances.
                    _Trace.LinkLoss = oM600Data.EventEndToEndLoss;
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                try
                {
                    _Trace.LinkLossMark1.SetInUnits(DistanceUnitTypes.Miles, oM600Data.EventLossMark1 / 1000f);
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                try
                {
                    _Trace.LinkLossMark2.SetInUnits(DistanceUnitTypes.Miles, oM600Data.EventLossMark2 / 1000f);
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                try
                {
                    _Trace.LinkORL = oM600Data.EventORL;
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                try
                {
                    _Trace.LinkORLMark1.SetInUnits(DistanceUnitTypes.Miles, oM600Data.EventORLMark1 / 1000f);
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                try
                {
                    _Trace.LinkORLMark2.SetInUnits(DistanceUnitTypes.Miles, oM600Data.EventORLMark2 / 1000f);
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                #endregion
                // Only ArgumentException is collected at this step. Any other exception type
                // thrown while setting the threshold leaves the method.
                try
                {
                    _Trace.LossThreshold = oM600Data.LossThreshold / 1000F;
                }
                catch (ArgumentException E)
                {
                    Exceptions.Add(E);
                }
                try
                {
                    // The file carries no mainframe or module identity, so fixed placeholder
                    // values are written for both.
                    _Trace.MainFrameID = "M600";
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                try
                {
                    _Trace.MainFrameSN = "N/A"; //No SN information in M600 File
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                try
                {
                    _Trace.ModuleID = "M600";
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                try
                {
                    _Trace.ModuleSN = "N/A"; //No SN information in M600 File
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                try
                {
                    _Trace.NumberOfAverages = oM600Data.NumberOfAverages;
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                try
                {
                    _Trace.OpenedExternally = true;
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                try
                {
                    // The end-of-fiber threshold is stored in thousandths, so a stored value of
                    // 3000 becomes 3.0.
                    _Trace.EndThreshold = (oM600Data.EndOfFiberThreshold / 1000f);
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                try
                {
                    // The threshold is forced negative whatever sign the file holds, so a stored
                    // value of 40000 or -40000 both become -40. On save, the absolute value is
                    // written back.
                    _Trace.ReflThreshold = -Math.Abs(oM600Data.ReflectanceThreshold / 1000f);
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                try
                {
                    _Trace.PowerOffsetFirstPoint = oM600Data.PowerOffsetFirstPoint;
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                try
                {
                    // Exactly one pulse-width section is added before the pulse width is set.
                    // PopulateM600Wrapper only accepts traces with a single section.
                    _Trace.PWSections.Add(new CPWSection());
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                try
                {
                    _Trace.PulseWidth = oM600Data.PulseWidth;
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                try
                {
                    _Trace.SetDataPointArray(oM600Data.DataPoints);
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                // AutoMode has no trace field, so it is kept under a key made from this provider's
                // type name plus ".AutoMode". PopulateM600Wrapper reads it back under the
                // typeof(M600FormatProvider) name, so the two keys match when the instance is
                // exactly this class. The whole wrapper is also stored under "WrappedFormat".
                _Trace.ProprietaryStreamInformation.Add(this.GetType() + ".AutoMode", oM600Data.AutoMode); //This data isn't usefull or available to JalvinorOTDR, only need to keep it for file recreation.
                _Trace.ProprietaryStreamInformation.Add("WrappedFormat", oM600Data);
                #region Defaults and Nonexistant elements in M600
                try
                {
                    // Builds the revision string as "Major.Minor.Revision", for example "2.5.1".
                    // PopulateM600Wrapper splits it back on '.'.
                    _Trace.SoftwareRev = oM600Data.MajorVersion + "." + oM600Data.MinorVersion + "." + oM600Data.Revision;
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
                #endregion
                #endregion
            }
            finally
            {
                // Clears the dirty flag even when a cable check or an event conversion has thrown,
                // so a partly filled trace still reads as unmodified.
                _Trace.IsDirty = false;
            }
                // All collected failures are thrown as one FileWarningsException, and only when
                // the caller has not asked to ignore warnings.
                if (bIgnoreWarnings == false && Exceptions.Count > 0)
            {
                throw new FileWarningsException(Exceptions);
            }
        }

        /// <summary>
        /// Fills the given wrapper from the trace, rounding each scaled value to the file's integer
        /// type. Out-of-range values make the Convert calls throw OverflowException, which most
        /// steps collect as warnings. The wrapper is fully filled before any warnings are thrown.
        /// </summary>
        private static void PopulateM600Wrapper(CTrace Trace, M600FormatWrapper oM600Data, bool bIgnoreWarnings)
        {
            
            List<Exception> Exceptions = new List<Exception>();
            #region Trace to M600
            try
            {
                // This value is truncated with Math.Floor, while the other distances are rounded.
                // For example, 2.5009 miles gives 2500.9, which is stored as 2500.
                oM600Data.AcquisitionOffset = Convert.ToInt32(Math.Floor(Trace.AcquisitionOffset.GetInUnits(DistanceUnitTypes.Miles) * 1000));
            }
            catch (Exception E)
            {
                Exceptions.Add(E);
            }
            try
            {
                oM600Data.TimeStamp = Trace.TimeStamp;
            }
            catch (Exception E)
            {
                Exceptions.Add(E);
            }
            try
            {
                oM600Data.NominalWavelength = Trace.Wavelength;
            }
            catch (Exception E)
            {
                Exceptions.Add(E);
            }
            try
            {
                oM600Data.BackscatterCoef = Convert.ToInt16(Math.Round((double)(Trace.BackscatterCoef * 100f), 0));
            }
            catch (Exception E)
            {
                Exceptions.Add(E);
            }
            try
            {
                oM600Data.CableID = Trace.CableID;
            }
            catch (Exception E)
            {
                Exceptions.Add(E);
            }
            try
            {
                oM600Data.CableType = Trace.CableType;
            }
            catch (Exception E)
            {
                Exceptions.Add(E);
            }
            try
            {
                oM600Data.Comment = Trace.Comment;
            }
            catch (Exception E)
            {
                Exceptions.Add(E);
            }
            try
            {
                // The range is rounded to whole miles, so 20.6 miles is stored as 21.
                oM600Data.AcquisitionRange = Convert.ToInt32(Math.Round(Trace.Range.GetInUnits(DistanceUnitTypes.Miles), 0));
            }
            catch (Exception E)
            {
                Exceptions.Add(E);
            }
            try
            {
                oM600Data.TestSite = Trace.EndOneSite;
            }
            catch (Exception E)
            {
                Exceptions.Add(E);
            }
            
            try
            {
                oM600Data.EndTwoSite = Trace.EndTwoSite;
            }
            catch (Exception E)
            {
                Exceptions.Add(E);
            }
            try
            {
                oM600Data.TestedBy = Trace.Operator;
            }
            catch (Exception E)
            {
                Exceptions.Add(E);
            }
            try
            {
                // Throws, and is collected, when the fiber number is outside 0 to 65535.
                oM600Data.FiberNumber = Convert.ToUInt16(Trace.FiberNumber);
            }
            catch (Exception E)
            {
                Exceptions.Add(E);
            }
            try
            {
                oM600Data.FiberType = M600Util.ConvertFromFiberType(Trace.FiberType);
            }
            catch (Exception E)
            {
                Exceptions.Add(E);
            }
            try
            {
                oM600Data.FrontPanelOffset = Convert.ToInt32(Math.Round((double)(Trace.FrontPanelOffset.GetInUnits(DistanceUnitTypes.Miles) * 1000f), 0));
            }
            catch (Exception E)
            {
                Exceptions.Add(E);
            }
            // A trace that uses a launch or receive cable cannot be represented, so it throws
            // straight out of the method instead of being collected.
            if (Trace.LaunchCable == true)
            {
                throw new ArgumentException("Launch Cable Not Supported");
            }
            if (Trace.ReceiveCable == true)
            {
                throw new ArgumentException("Receive Cable Not Supported");
            }
            try
            {
                // The IOR is scaled by 100000 and rounded, so 1.4682 is stored as 146820.
                oM600Data.GroupIndex = Convert.ToInt32(Math.Round((double)(Trace.IOR * 100000f), 0));
            }
            catch (Exception E)
            {
                Exceptions.Add(E);
            }
            try
            {
                // Cursor positions go to unsigned fields, so a negative location throws
                // OverflowException, which is collected as a warning.
                oM600Data.ACursorLoc = Convert.ToUInt32(Math.Round((double)(Trace.Cursors[0].Location.GetInUnits(DistanceUnitTypes.Miles) * 1000f), 0));
            }
            catch (Exception E)
            {
                Exceptions.Add(E);
            }
            try
            {
                oM600Data.BCursorLoc = Convert.ToUInt32(Math.Round((double)(Trace.Cursors[1].Location.GetInUnits(DistanceUnitTypes.Miles) * 1000f), 0));
            }
            catch (Exception E)
            {
                Exceptions.Add(E);
            }
            try
            {
                oM600Data.DistanceUnits = M600Util.ConvertFromDistanceUnits(Trace.DistanceUnits);
            }
            catch (Exception E)
            {
                Exceptions.Add(E);
            }
            // Events are numbered from 1 in the order the trace lists them.
            short count = 1;
            foreach (CEvent CEvent in Trace.Events)
            {
                CM600Event M6Event = new CM600Event();
                M6Event.Comment = CEvent.Comment;
                // Nothing in this loop is caught, so an overflow, such as a negative level going
                // to UInt16, leaves the method without the warning summary.
                M6Event.EndLocation = Convert.ToInt32(Math.Round((double)(CEvent.EndLocation.GetInUnits(DistanceUnitTypes.Miles) * 1000f), 0));
                M6Event.Reflectance = Convert.ToInt32(Math.Round(CEvent.Reflectance * 1000.0, 0));
                M6Event.Loss = Convert.ToInt16(Math.Round(CEvent.Loss * 1000.0, 0));
                M6Event.Level = Convert.ToUInt16(Math.Round(CEvent.Level * 1000.0, 0));
                M6Event.Location = Convert.ToInt32(Math.Round((double)(CEvent.Location.GetInUnits(DistanceUnitTypes.Miles) * 1000f), 0));
                // A user-created event (SoftwareCreated false) gets code 1 whatever its UserEdited
                // flag says.
                if (CEvent.SoftwareCreated && !CEvent.UserEdited)
                {
                    M6Event.Source = 2;
                }
                else if (CEvent.SoftwareCreated && CEvent.UserEdited)
                {
                    M6Event.Source = 3;
                }
                else if (CEvent.SoftwareCreated == false)
                {
                    M6Event.Source = 1;
                }
                // Unknown, Single and Start events are written as Reflective or NonReflective
                // according to IsReflective, and End events as ReflectiveEnd or NonReflectiveEnd.
                // EstimatedEnd and both gainer codes are not produced here, so an EstimatedEnd
                // read from a file is written back as one of the two other end types.
                switch (CEvent.Type)
                {
                    case EventTypes.Unknown:
                        if (CEvent.IsReflective)
                        {
                            M6Event.EventType = (byte)M600EventTypes.Reflective;
                        }
                        else
                        {
                            M6Event.EventType = (byte)M600EventTypes.NonReflective;
                        }
                        break;
                    case EventTypes.Single:
                        if (CEvent.IsReflective)
                        {
                            M6Event.EventType = (byte)M600EventTypes.Reflective;
                        }
                        else
                        {
                            M6Event.EventType = (byte)M600EventTypes.NonReflective;
                        }
                        break;
                    case EventTypes.Multiple:
                        M6Event.EventType = (byte)M600EventTypes.Multiple;
                        break;
                    case EventTypes.Start:
                        if (CEvent.IsReflective)
                        {
                            M6Event.EventType = (byte)M600EventTypes.Reflective;
                        }
                        else
                        {
                            M6Event.EventType = (byte)M600EventTypes.NonReflective;
                        }
                        break;
                    case EventTypes.End:
                        if (CEvent.IsReflective)
                        {
                            M6Event.EventType = (byte)M600EventTypes.ReflectiveEnd;
                        }
                        else
                        {
                            M6Event.EventType = (byte)M600EventTypes.NonReflectiveEnd;
                        }
                        break;
                    default:
                        M6Event.EventType = (byte)M600EventTypes.Undefined;
                        break;
                }

                M6Event.Number = count++;
                // Events are appended to the wrapper's list, which PrePopulateSave always creates
                // fresh.
                oM600Data.Events.Add(M6Event);
            }
            #region Line Fit Properties
            try
            {
                oM600Data.EventEndToEndLoss = Trace.LinkLoss;
            }
            catch (Exception E)
            {
                Exceptions.Add(E);
            }
            try
            {
                oM600Data.EventLossMark1 = Convert.ToInt32(Math.Round((double)(Trace.LinkLossMark1.GetInUnits(DistanceUnitTypes.Miles) * 1000), 0));
            }
            catch (Exception E)
            {
                Exceptions.Add(E);
            }
            try
            {
                oM600Data.EventLossMark2 = Convert.ToInt32(Math.Round((double)(Trace.LinkLossMark2.GetInUnits(DistanceUnitTypes.Miles) * 1000), 0));
            }
            catch (Exception E)
            {
                Exceptions.Add(E);
            }
            try
            {
                oM600Data.EventORL = Trace.LinkORL;
            }
            catch (Exception E)
            {
                Exceptions.Add(E);
            }
            try
            {
                oM600Data.EventORLMark1 = Convert.ToInt32(Math.Round((double)(Trace.LinkORLMark1.GetInUnits(DistanceUnitTypes.Miles) * 1000), 0));
            }
            catch (Exception E)
            {
                Exceptions.Add(E);
            }
            try
            {
                oM600Data.EventORLMark2 = Convert.ToInt32(Math.Round((double)(Trace.LinkORLMark2.GetInUnits(DistanceUnitTypes.Miles) * 1000), 0));
            }
            catch (Exception E)
            {
                Exceptions.Add(E);
            }
            #endregion

            try
            {
                // Only ArgumentException is collected here. An OverflowException from a negative
                // or too-large threshold leaves the method.
                oM600Data.LossThreshold = Convert.ToUInt16(Math.Round((double)(Trace.LossThreshold * 1000f), 0));
            }
            catch (ArgumentException E)
            {
                Exceptions.Add(E);
            }
            try
            {
                oM600Data.NumberOfAverages = Trace.NumberOfAverages;
            }
            catch (Exception E)
            {
                Exceptions.Add(E);
            }
            try
            {
                oM600Data.EndOfFiberThreshold = Convert.ToUInt16(Math.Round((double)(Trace.EndThreshold * 1000f), 0));

            }
            catch (Exception E)
            {
                Exceptions.Add(E);
            }
            try
            {
                // The sign is dropped because the file holds the magnitude, so -40 is stored as
                // 40000. On load, the value is negated again.
                oM600Data.ReflectanceThreshold = Convert.ToUInt16(Math.Round((double)(Math.Abs(Trace.ReflThreshold) * 1000f), 0));
            }
            catch (Exception E)
            {
                Exceptions.Add(E);
            }
            try
            {

                oM600Data.PowerOffsetFirstPoint = Trace.PowerOffsetFirstPoint;
            }
            catch (Exception E)
            {
                Exceptions.Add(E);
            }
            // Only a trace with exactly one pulse-width section can be saved. Zero sections or
            // several sections throw straight out of the method.
            if (Trace.PWSections.Count == 1)
            {
                try
                {
                    oM600Data.PulseWidth = Convert.ToInt16(Trace.PulseWidth);
                }
                catch (Exception E)
                {
                    Exceptions.Add(E);
                }
            }
            else
            {
                throw new Exception("Traces with Multiple PWSections are not supported");
            }
            try
            {
                oM600Data.DataPoints = Trace.GetDataPointArray();
            }
            catch (Exception E)
            {
                Exceptions.Add(E);
            }
            #region Defaults and Nonexistant elements in M600
            try
            {
                // LastChangedBy shares a try block with the version parsing, so a failure in any
                // of these steps skips the ones after it.
                oM600Data.LastChangedBy = (byte)(Trace.LastChangedBy);

                // With only two parts, the minor number is reused as the revision, so "2.5" gives
                // 2, 5 and 5. A string with no dot fails at index 1 and is collected as a warning.
                string[] splitString = Trace.SoftwareRev.Split('.');
                oM600Data.MajorVersion = Convert.ToUInt16(splitString[0]);
                oM600Data.MinorVersion = Convert.ToUInt16(splitString[1]);
                oM600Data.Revision = Convert.ToUInt16(splitString.Length > 2 ? splitString[2] : splitString[1]);
            }
            catch (Exception E)
            {
                Exceptions.Add(E);
            }

            object autoMode;
            // AutoMode is written only when a loaded trace stored it. Otherwise the wrapper keeps
            // its own value.
            if (Trace.ProprietaryStreamInformation.TryGetValue(typeof(M600FormatProvider) + ".AutoMode", out autoMode))
            {
                oM600Data.AutoMode = (byte)autoMode;
            }
            #endregion
            #endregion
            // The message begins with "Warning:" or "Warnings:" according to the count, followed
            // by each exception message on its own line.
            if (bIgnoreWarnings == false && Exceptions.Count > 0)
            {
                StringBuilder outputBuilder = new StringBuilder();
                if (Exceptions.Count == 1)
                {
                    outputBuilder.Append("Warning:\n");
                }
                else
                {
                    outputBuilder.Append("Warnings:\n");
                }
                foreach (Exception exception in Exceptions)
                {
                    outputBuilder.Append(exception.Message + "\n");
                }
                throw new FileWarningsException(outputBuilder.ToString(), Exceptions);
            }
        }

        /// <summary>
        /// Builds the wrapper ahead of Save. If it throws FileWarningsException, the field still
        /// holds the fully filled wrapper, so a later Save writes it without rebuilding.
        /// </summary>
        public override void PrePopulateSave(CTrace trace, bool ignoreWarnings)
        {
            moM600Data = new M600FormatWrapper();
            PopulateM600Wrapper(trace, moM600Data, ignoreWarnings);
        }

        /// <summary>
        /// Uses the wrapper from PrePopulateSave when one is waiting. Otherwise it builds one here
        /// first, so warnings can surface before anything is written.
        /// </summary>
        public override void Save(CTrace trace, Stream outputStream, bool ignoreWarnings)
        {
            if (moM600Data == null)
            {
                PrePopulateSave(trace, ignoreWarnings);
            }
            moM600Data.SaveToFile(outputStream);
            // Clearing the field makes the next Save build a fresh wrapper instead of writing this
            // trace again.
            moM600Data = null;
        }

        /// <summary>
        /// Lists each accepted extension both with and without the leading dot, so either form of
        /// key matches.
        /// </summary>
        public override string[] ValidTypeKeys()
        {
            return new string[] { ".m13", "m13", ".m85", "m85", ".s13", "s13", ".s15", "s15" };
        }
    }
}
