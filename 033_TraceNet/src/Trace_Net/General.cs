/*
 * Static helpers for trace files. A provider registry, filled once by the static constructor,
 * picks the SOR or M600 format by file extension for both OpenFile and SaveFile. SaveFile stamps
 * the trace with the product version and TraceSaveCode before writing, and the two-argument save
 * wrapper turns any failure into a warning box. GenFilename and GenLegacyFilename assemble .sor
 * names from sites, cable, fiber number, fiber type and wavelength, and GetMinimumDistance maps
 * four nominal wavelengths to fixed distances. DisplayExceptions and FormatThresholdException turn
 * load or save warnings into one localized message.
 */
namespace Trace_Net
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Text;
	using System.Windows.Forms;

	using Jalvinor.CF;
	using Jalvinor.CF.IO;
	using Jalvinor.CF.IO.OTDR.M600;
	using Jalvinor.CF.IO.OTDR.SOR;
	using Jalvinor.CF.OTDR.Logic;
	using Jalvinor.CF.TestData;
	using Jalvinor.Windows.Otdr;

	///<summary>General helper class</summary>
	internal sealed class General
	{
		#region Private Constants
		/// <summary>
		/// Written into the trace's LastChangedBy on every save made through SaveFile.
		/// </summary>
		internal const byte TraceSaveCode = 6;
		#endregion

		#region Internal Constants
		internal const string SOREXT = ".sor";
		internal const string ATD_SEARCH_FILTER = "*.atd";
		internal const string SORFILTER = "OTDR File (*.sor)|*.sor";

		/// <summary>
		/// Gets the trace extensions.
		/// </summary>
		/// <value>The trace extensions.</value>
		internal static string[] TraceExtensions
		{
			// A new array is built on each read, so a caller that changes its copy never affects
			// other callers.
			get { return new string[] { SOREXT, ".m13", ".m85", ".s13", ".s15" }; }
		}

		/// <summary>
		/// Interactive save that calls the three-argument SaveFile with warnings honored. On any
		/// exception it shows a warning box with the file name and message, logs the exception and
		/// does not rethrow, so callers get no signal of failure.
		/// </summary>
		internal static void SaveFile(CTrace oTrace, string sFileName)
		{
			try
			{
				General.SaveFile(oTrace, sFileName, false);
			}
			catch (Exception ex)
			{
				MessageBox.Show(string.Format(Trace_Net.Properties.Resources.Error_SaveTrace, sFileName, ex.Message), Trace_Net.Properties.Resources.Message_OTDRFile,
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
				ExceptionHandler.Log(ex);
			}
		}

		#endregion

        /// <summary>
        /// Gets the user guide path.
        /// </summary>
        /// <value>The user guide path.</value>
		internal static string UserGuidePath
		{
			// Folder named User Guides next to the running executable. The code does not check
			// that it exists.
			get { return Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "User Guides"); }

		}

        /// <summary>
        /// Gets the sample data path.
        /// </summary>
        /// <value>The sample data path.</value>
		internal static string SampleDataPath
		{
			// Same rule as UserGuidePath, for the Sample Data folder.
			get { return Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Sample Data"); }

		}

        #region Protected Fields

        /// <summary>
        /// Shared format registry. The static constructor fills it before any member of General
        /// runs, so SaveFile and OpenFile can use it directly.
        /// </summary>
        static ProviderController<FormatProvider<CTrace>, CTrace> mProviders;
        #endregion

        /// <summary>
        /// Saves the file.
        /// </summary>
        /// <param name="oTrace">The o trace.</param>
        /// <param name="sFileName">Name of the s file.</param>
        internal static void SaveFile(CTrace oTrace, string sFileName, bool bIgnoreWarnings)
        {
            // The file's extension, including the dot, picks the registered format used for the
            // save.
            FormatProvider<CTrace> oFormat = mProviders.GetProvider(Path.GetExtension(sFileName));
            string[] arrVer = Application.ProductVersion.Split('.');

            oTrace.SoftwareRev = string.Empty;
            for (int i = 0; i < 3 && i < arrVer.Length; i++)
            {
                oTrace.SoftwareRev += arrVer[i];
                if (i < 2) oTrace.SoftwareRev += ".";
            }

            oTrace.LastChangedBy = General.TraceSaveCode;
            Stream fs = null;

            try
            {
                // Runs before the file is opened, so if preparing the trace throws, an existing
                // file on disk is left untouched.
                oFormat.PrePopulateSave(oTrace as CTrace, bIgnoreWarnings);

                FileInfo fi = new FileInfo(sFileName);
                // A new file is created; an existing file is opened with Truncate, so a shorter
                // save leaves no trailing bytes from the old content.
                if (!fi.Exists)
                    fs = fi.Create();
                else
                    fs = fi.Open(FileMode.Truncate);

                oFormat.Save(oTrace, fs, bIgnoreWarnings);
            }
            finally
            {
                // The stream is closed even when PrePopulateSave or Save throws, and the exception
                // still reaches the caller.
                if (fs != null)
                    fs.Close();
            }
        }

        /// <summary>
        /// Generates the filename.
        /// </summary>
        /// <param name="oTrace">The o trace.</param>
        /// <param name="nFiberNum">The n fiber num.</param>
        /// <returns></returns>
        internal static string GenFilename(CTrace oTrace, uint nFiberNum)
        {
            // A ResultsDirectionIdx of 0 means the OTDR sat at end one. The fiber number is the
            // one passed in; every other name part is read from the trace itself.
            return General.GenFilename(oTrace.ResultsDirectionIdx == 0, oTrace.EndOneSite, oTrace.EndTwoSite,
                oTrace.FiberType, nFiberNum, oTrace.CableID, oTrace.Wavelength);
        }

        /// <summary>
        /// Generates the legacy name of the filename.
        /// </summary>
        /// <param name="oTrace">The o trace.</param>
        /// <param name="sFiberName">Name of the s fiber.</param>
        /// <param name="nFiberNum">The n fiber num.</param>
        /// <returns></returns>
        internal static string GenLegacyFilename(CTrace oTrace, string sFiberName, uint nFiberNum)
        {
            // Wavelength and fiber type come from the trace; the fiber name and number come from
            // the caller.
            return GenLegacyFilename(oTrace.Wavelength, oTrace.FiberType, sFiberName, nFiberNum);
        }

        /// <summary>
        /// Generates the filename.
        /// </summary>
        /// <param name="OTDRAtEndOne">if set to <c>true</c> [OTDR at end one].</param>
        /// <param name="EndOne">The end one.</param>
        /// <param name="EndTwo">The end two.</param>
        /// <param name="fiberType">Type of the fiber.</param>
        /// <param name="FiberNumber">The fiber number.</param>
        /// <param name="CableID">The cable ID.</param>
        /// <param name="Wavelength">The wavelength.</param>
        /// <returns></returns>
        internal static string GenFilename(bool OTDRAtEndOne, string EndOne, string EndTwo, FiberTypes fiberType,
            uint FiberNumber, string CableID, short Wavelength)
        {
            // Builds Site-Site-Cable_NNN_TW.sor. With the OTDR at end one, sites A and B, cable
            // C1, fiber 7, singlemode and 1550, the result is A-B-C1_007_S15.sor. With the OTDR at
            // end two, the sites swap to give B-A-C1_007_S15.sor.
            StringBuilder oRVal = new StringBuilder();

            if (OTDRAtEndOne)
            {
                oRVal.Append(EndOne);
                oRVal.Append('-');
                oRVal.Append(EndTwo);
                oRVal.Append('-');
            }
            else
            {
                oRVal.Append(EndTwo);
                oRVal.Append('-');
                oRVal.Append(EndOne);
                oRVal.Append('-');
            }

            oRVal.Append(CableID);
            oRVal.Append('_');
            // Zero-padded to at least three digits, so 7 becomes 007 while 1234 stays 1234.
            oRVal.Append(FiberNumber.ToString("000"));
            oRVal.Append('_');
            // Fiber types other than multimode and singlemode add no letter, so the wavelength
            // digits follow the underscore directly.
            switch (fiberType)
            {
                case FiberTypes.Multimode:
                    oRVal.Append('M');
                    break;
                case FiberTypes.Singlemode:
                    oRVal.Append('S');
                    break;
                default: break;
            }

            // use only the 2 most significant digits
            oRVal.Append(Wavelength.ToString().Substring(0, 2));

            // The name always ends in .sor, whatever format the trace was loaded from.
            oRVal.Append(General.SOREXT);
            return oRVal.ToString();
        }

        /// <summary>
        /// Generates the legacy name of the filename.
        /// </summary>
        /// <param name="nWavelength">The wavelength.</param>
        /// <param name="eFiberType">Type of the fiber.</param>
        /// <param name="sFiberName">Name of the fiber.</param>
        /// <param name="nFiberNum">The fiber num.</param>
        /// <returns></returns>
        internal static string GenLegacyFilename(int nWavelength, FiberTypes eFiberType, string sFiberName, uint nFiberNum)
        {
            // Legacy form Name_NNN_TW.sor. Fiber name F, number 12, multimode and 850 give
            // F_012_M85.sor.
            StringBuilder oRVal = new StringBuilder();
            oRVal.Append(sFiberName);
            oRVal.Append('_');
            oRVal.Append(nFiberNum.ToString("000"));
            oRVal.Append('_');

            switch (eFiberType)
            {
                case FiberTypes.Multimode:
                    oRVal.Append('M');
                    break;
                case FiberTypes.Singlemode:
                    oRVal.Append('S');
                    break;
                default: break;
            }

            // Takes the first two characters of the wavelength text, e.g. 1310 gives 13, so the
            // wavelength must have at least two characters.
            oRVal.Append(nWavelength.ToString().Substring(0, 2));
            oRVal.Append(General.SOREXT);

            return oRVal.ToString();
        }

        /// <summary>
        /// Gets the minimum distance.
        /// </summary>
        /// <param name="nNominalWavelength">The n nominal wavelength.</param>
        /// <returns></returns>
        internal static Jalvinor.CF.Distance GetMinimumDistance(
            int nNominalWavelength)
        {
            // Only the exact nominal values 850, 1300, 1310 and 1550 are accepted. Any other
            // value, such as 1625, throws a plain Exception.
            switch(nNominalWavelength)
            {
                case 850:
                    return MIN_DIST_850;
                case 1300:
                    return MIN_DIST_1300;
                case 1310:
                    return MIN_DIST_1310;
                case 1550:
                    return MIN_DIST_1550;
                default:
                    throw new Exception("Unknown Wavelength Received");
            }
        }

        /// <summary>
        /// Set once in the static constructor, all in meters. These are writable static fields, so
        /// any later change is seen by every GetMinimumDistance call.
        /// </summary>
        internal static Jalvinor.CF.Distance MIN_DIST_850;
        internal static Jalvinor.CF.Distance MIN_DIST_1300;
        internal static Jalvinor.CF.Distance MIN_DIST_1310;
        internal static Jalvinor.CF.Distance MIN_DIST_1550;

        /// <summary>
        /// Opens the file.
        /// </summary>
        /// <param name="sFileName">Name of the s file.</param>
        /// <returns></returns>
        internal static CDrawnTrace OpenFile(string sFileName)
        {
            // Loads with warnings honored. Unlike the two-argument SaveFile, this does not catch
            // errors.
            return OpenFile(sFileName, false);
        }

        /// <summary>
        /// Initializes the <see cref="General"/> class.
        /// </summary>
        static General()
        {

            // Registers the SOR and M600 formats; GetProvider chooses among these by file
            // extension.
            mProviders = new ProviderController<FormatProvider<CTrace>, CTrace>();

            mProviders.FormatProviders.Add(new SORFormatProvider());
            mProviders.FormatProviders.Add(new M600FormatProvider());

            MIN_DIST_1550 = new Jalvinor.CF.Distance(Jalvinor.CF.DistanceUnitTypes.Meters, 2630);
            MIN_DIST_1310 = new Jalvinor.CF.Distance(Jalvinor.CF.DistanceUnitTypes.Meters, 1470);
            MIN_DIST_1300 = new Jalvinor.CF.Distance(Jalvinor.CF.DistanceUnitTypes.Meters, 960);
            MIN_DIST_850 = new Jalvinor.CF.Distance(Jalvinor.CF.DistanceUnitTypes.Meters, 185);
        }

        internal static CDrawnTrace OpenFile(string sFileName, bool bIgnoreWarnings)
        {
            FormatProvider<CTrace> oFormat = null;
            CDrawnTrace oTrace = new CDrawnTrace();
            Stream fs = null;

            try
            {
                // A format lookup failure is logged and rethrown unchanged, so the caller sees the
                // original exception.
                oFormat = mProviders.GetProvider(Path.GetExtension(sFileName));
            }
            catch (NoValidProviderFoundException ex)
            {
                ExceptionHandler.Log(ex);
                throw;
            }

            try
            {
                // The file is opened read-only. Filename is set only after Load succeeds, so a
                // failed load never records the path.
                fs = File.OpenRead(sFileName);
                oFormat.Load(fs, oTrace, bIgnoreWarnings);

                oTrace.Filename = sFileName;
            }
            finally
            {
                if (fs != null)
                    fs.Close();

                // Runs even when loading fails, so a loaded trace always starts out unmodified. On
                // failure the exception propagates and the trace is not returned.
                oTrace.IsDirty = false;
            }
            return oTrace;
        }

        #region Public Static Enums

        public static string FormatThresholdException<T>(InvalidThresholdsException<T> exc)
        {
            string sThreshMessage = string.Empty;
            string sBoundryMessage = string.Empty;

            // Each threshold kind maps to its own localized text. Unknown kinds leave an empty
            // string rather than throwing.
            switch (exc.ThreshType)
            {
                case ThresholdTypes.ReflectanceThresh:
                    sThreshMessage = Trace_Net.Properties.Resources.Warn_Threshold_Reflectance;
                    break;
                case ThresholdTypes.LossThresh:
                    sThreshMessage = Trace_Net.Properties.Resources.Warn_Threshold_Loss;
                    break;
                case ThresholdTypes.EndThresh:
                    sThreshMessage = Trace_Net.Properties.Resources.Warn_Threshold_End;
                    break;
                case ThresholdTypes.PassEventRefl:
                    sThreshMessage = Trace_Net.Properties.Resources.Warn_Threshold_PassEventReflectance;
                    break;
                case ThresholdTypes.PassReflEventLoss:
                    sThreshMessage = Trace_Net.Properties.Resources.Warn_Threshold_PassEventLoss;
                    break;
                case ThresholdTypes.PassNonReflEventLoss:
                    sThreshMessage = Trace_Net.Properties.Resources.Warn_Threshold_PassEventNonReflLoss;
                    break;
                case ThresholdTypes.PassLinkLoss:
                    sThreshMessage = Trace_Net.Properties.Resources.Warn_Threshold_PassLinkLoss;
                    break;
                case ThresholdTypes.PassLinkORL:
                    sThreshMessage = Trace_Net.Properties.Resources.Warn_Threshold_PassLinkORL;
                    break;
                case ThresholdTypes.MarginalEventRefl:
                    sThreshMessage = Trace_Net.Properties.Resources.Warn_Threshold_MarginalEventReflectance;
                    break;
                case ThresholdTypes.MarginalReflEventLoss:
                    sThreshMessage = Trace_Net.Properties.Resources.Warn_Threshold_MarginalEventLoss;
                    break;
                case ThresholdTypes.MarginalNonReflEventLoss:
                    sThreshMessage = Trace_Net.Properties.Resources.Warn_Threshold_MarginalEventNonReflLoss;
                    break;
                case ThresholdTypes.MarginalLinkLoss:
                    sThreshMessage = Trace_Net.Properties.Resources.Warn_Threshold_MarginalLinkLoss;
                    break;
                case ThresholdTypes.MarginalLinkORL:
                    sThreshMessage = Trace_Net.Properties.Resources.Warn_Threshold_MarginalLinkORL;
                    break;
                default:
                    sThreshMessage = string.Empty;
                    break;
            }

            // The bound direction maps to below-minimum or above-maximum text; any other value
            // gives an empty string.
            switch (exc.BoundryType)
            {
                case OutOfBoundsType.LessThanMin:
                    sBoundryMessage = Trace_Net.Properties.Resources.Warn_Boundry_Minimum;
                    break;
                case OutOfBoundsType.GreaterThanMax:
                    sBoundryMessage = Trace_Net.Properties.Resources.Warn_Boundry_Maximum;
                    break;
                default:
                    sBoundryMessage = string.Empty;
                    break;
            }

            // Format arguments are passed in this order: threshold text, bound text, the limit and
            // the attempted value.
            return string.Format(Trace_Net.Properties.Resources.Warn_InvalidThresholdFormat,
                sThreshMessage, sBoundryMessage, exc.ThresholdBound, exc.AttemptedValue);
        }

        public static string DisplayExceptions(List<Exception> exceptions)
        {
            StringBuilder sb = new StringBuilder();

            // A single exception gets the singular heading; an empty list or several exceptions
            // get the plural one.
            if (exceptions.Count == 1)
                sb.Append(Trace_Net.Properties.Resources.Msg_Warning);
            else
                sb.Append(Trace_Net.Properties.Resources.Msg_Warnings);
            sb.Append('\n');
            foreach (Exception ex in exceptions)
            {
                // Each entry is preceded by a newline, so a blank line separates the heading from
                // the first warning.
                sb.Append('\n');
                // Only float threshold exceptions get the detailed threshold text. Threshold
                // exceptions of other value types and all other exceptions fall back to Message.
                if (ex is InvalidThresholdsException<float>)
                    sb.Append(General.FormatThresholdException<float>(ex as InvalidThresholdsException<float>));
                else
                    sb.Append(ex.Message);
            }

            return sb.ToString();
        }

        #endregion
    }
}
