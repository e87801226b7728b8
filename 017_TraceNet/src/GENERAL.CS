using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.Windows.Otdr;
using Jalvinor.CF.IO;
using Jalvinor.CF.IO.OTDR.SOR;
using Jalvinor.CF.IO.OTDR.M600;
using Jalvinor.CF;
using Jalvinor.CF.TestData;

namespace Trace_Net
{
	sealed class General
	{
        //constants added to remove c# warning to use const instead of readonly when it is a   *compile - time constant*
		internal const byte TraceSaveCode = 6;
		internal const string SOREXT = ".sor";
        internal const string SORBAKEXT = ".sorbak";
        internal const string ATD_SEARCH_FILTER = "*.atd";
		internal const string SORFILTER = "OTDR File (*.sor)|*.sor";

        private static readonly ProviderController<FormatProvider<CTrace>, CTrace>
		mProviders;

		private static readonly AutoEventsSettings mAESettings;

		private static bool mbRetry = true;

        #region Workaround for Code Analysis Warning
        internal static CDrawnTrace OpenFile(string sFileName)
        {
            return OpenFile(sFileName, false);
        }
        #endregion

		static General()
		{
            mProviders = new ProviderController<FormatProvider<CTrace>, CTrace>();
			mProviders.FormatProviders.Add(new SORFormatProvider());
			mProviders.FormatProviders.Add(new M600FormatProvider());
			
			mAESettings = new AutoEventsSettings();

			if (mAESettings.NominalMMAttenuation == null)
			{
				mAESettings.NominalMMAttenuation = new SerializableDictionary<int,float>();
				mAESettings.MMInsertionLoss = new SerializableDictionary<int, float>();
				CreateDefaultMMAttenuationTable();
			}

            if (mAESettings.NominalSMAttenuation == null)
            {
                mAESettings.NominalSMAttenuation = new SerializableDictionary<int, float>();
                mAESettings.SMInsertionLoss = new SerializableDictionary<int, float>();

                CreateDefaultSMAttenuationTable();
            }
		}

		private static void CreateDefaultMMAttenuationTable()
		{
			mAESettings.NominalMMAttenuation.Clear();
			mAESettings.MMInsertionLoss.Clear();
			mAESettings.NominalMMAttenuation.Add(850, 3);
			mAESettings.NominalMMAttenuation.Add(1300, .5f);
			mAESettings.MMInsertionLoss.Add(850, 1);
			mAESettings.MMInsertionLoss.Add(1300, 1);
		}

		private static void CreateDefaultSMAttenuationTable()
		{
			mAESettings.NominalSMAttenuation.Clear();
			mAESettings.SMInsertionLoss.Clear();
			mAESettings.NominalSMAttenuation.Add(1310, .3f);
			mAESettings.NominalSMAttenuation.Add(1550, .2f);
			mAESettings.NominalSMAttenuation.Add(1625, .3f);
			mAESettings.NominalSMAttenuation.Add(1650, .3f);
			mAESettings.SMInsertionLoss.Add(1310, 1);
			mAESettings.SMInsertionLoss.Add(1550, 1);
			mAESettings.SMInsertionLoss.Add(1625, 1);
			mAESettings.SMInsertionLoss.Add(1650, 1);
		}

		internal static string[] TraceExtensions
		{
			get
			{
				return new string[] { SOREXT, ".m13", ".m85", ".s13", ".s15" };
			}
		}

		internal static DialogResult
			SaveFile(CTrace oTrace, string sFileName, ref bool bIgnoreFurtherErrors)
		{
			DialogResult result = DialogResult.None;

			try
			{
				SaveFile(oTrace, sFileName, false);
			}			
			catch (Exception e)
			{
				if (!bIgnoreFurtherErrors)
				{
					result = MessageBox.Show(
						string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Error_SaveTrace, sFileName, e.Message),
						Jalvinor.TRM.TraceView.Properties.Resources.Message_OTDRFile, MessageBoxButtons.YesNoCancel,
						MessageBoxIcon.Exclamation);
					bIgnoreFurtherErrors = (result == DialogResult.Yes);
				}					

				ExceptionHandler.Log(e);
			}

			return result;
		}

		internal static void
			SaveFile_WithNoMessage(CTrace oTrace, string sFileName)
		{
			try
			{
				SaveFile(oTrace, sFileName, false);
			}
			catch (Exception e)
			{
				ExceptionHandler.Log(e);
			}
		}

        internal static string UserGuidePath
        {
            get
            {
                return Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "User Guides");
            }
        }

        internal static string SampleDataPath
        {
            get
            {
                return Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Sample Data");
            }
        }

		internal static void
			SaveFile(CTrace oTrace, string sFileName, bool bIgnoreWarnings)
		{
			FormatProvider<CTrace> oProvider =
				mProviders.GetProvider(Path.GetExtension(sFileName));
            string[] versionMM = Application.ProductVersion.Split(new char[] { '.' });
            oTrace.SoftwareRev = string.Empty;
            for (int i = 0; i < 3 && i < versionMM.Length; i++)
            {
                oTrace.SoftwareRev += versionMM[i];
                if (i < 2)
                    oTrace.SoftwareRev += ".";
            }
			oTrace.LastChangedBy = General.TraceSaveCode;
			
			Stream oOutStream = null;

			try
			{
				oProvider.PrePopulateSave(oTrace, bIgnoreWarnings);

				FileInfo oFInfo = new FileInfo(sFileName);
				
				if (!oFInfo.Exists)
					oOutStream = oFInfo.Create();
				else
					oOutStream = oFInfo.Open(FileMode.Truncate);

				oProvider.Save(oTrace, oOutStream, bIgnoreWarnings);
			}
			finally
			{
				if (oOutStream != null)
					oOutStream.Close();
			}
		}

        internal static string GenFilename(CTrace oTrace, uint nFiberNum)
        {
            return GenFilename(oTrace.ResultsDirectionIdx == 0, oTrace.EndOneSite, oTrace.EndTwoSite,
                oTrace.FiberType, oTrace.FiberNumber, oTrace.CableID, oTrace.Wavelength);
        }

		internal static string
            GenLegacyFilename(CTrace oTrace, string sFiberName, uint nFiberNum)
		{
            return GenLegacyFilename((int)oTrace.Wavelength, oTrace.FiberType, sFiberName, nFiberNum);
		}

        internal static string GenFilename(bool OTDRAtEndOne, string EndOne, string EndTwo,
            FiberTypes fiberType, uint FiberNumber, string CableID, short Wavelength)
		{
			StringBuilder sFnameBuilder = new StringBuilder();

			if (OTDRAtEndOne)
			{
				sFnameBuilder.Append(EndOne);
				sFnameBuilder.Append("-");
				sFnameBuilder.Append(EndTwo);
				sFnameBuilder.Append("-");
			}
			else
			{
				sFnameBuilder.Append(EndTwo);
				sFnameBuilder.Append("-");
				sFnameBuilder.Append(EndOne);
				sFnameBuilder.Append("-");
			}

            sFnameBuilder.Append(CableID);
			sFnameBuilder.Append("_");
			sFnameBuilder.Append(FiberNumber.ToString("000"));
			sFnameBuilder.Append("_");

			switch (fiberType)
			{
			case FiberTypes.MultiMode:
				sFnameBuilder.Append("M");
				break;
			case FiberTypes.SingleMode:
				sFnameBuilder.Append("S");
				break;
			}

			sFnameBuilder.Append(Wavelength.ToString().Substring(0, 2));
			sFnameBuilder.Append(SOREXT);

			return sFnameBuilder.ToString();
		}

		internal static string GenLegacyFilename(int nWavelength, FiberTypes eFiberType,
			string sFiberName, uint nFiberNum)
		{
			StringBuilder sFnameBuilder = new StringBuilder();

			sFnameBuilder.Append(sFiberName);
			sFnameBuilder.Append("_");
            sFnameBuilder.Append(nFiberNum.ToString("000"));
			sFnameBuilder.Append("_");

			switch (eFiberType)
			{
				case FiberTypes.MultiMode:
					sFnameBuilder.Append("M");
					break;
				case FiberTypes.SingleMode:
					sFnameBuilder.Append("S");
					break;
			}

            sFnameBuilder.Append(nWavelength.ToString().Substring(0, 2));
			sFnameBuilder.Append(SOREXT);

			return sFnameBuilder.ToString();
		}

		internal static Distance GetMinimumDistance(int nNominalWavelength,
			FiberTypes type)
		{
			SerializableDictionary<int, float> oAttenTable = mAESettings.NominalSMAttenuation;
			SerializableDictionary<int, float> oInsLossTable = mAESettings.SMInsertionLoss;

			if (type == FiberTypes.MultiMode)
			{
				oAttenTable = mAESettings.NominalMMAttenuation;
				oInsLossTable = mAESettings.MMInsertionLoss;
			}

			//loss/km
			float atten = 0, insertionLossPiece=1;
			if (oAttenTable.ContainsKey(nNominalWavelength))
			{
				atten = oAttenTable[nNominalWavelength];
				if (oInsLossTable.ContainsKey(nNominalWavelength))
					insertionLossPiece = oInsLossTable[nNominalWavelength];
			}
			else
			{
				int below = 0, above = Int32.MaxValue;

				foreach (int wl in oAttenTable.Keys)
				{
					if (wl < nNominalWavelength)
						below = Math.Max(below, wl);
					else if (wl > nNominalWavelength)
						above = Math.Min(above, wl);
				}

				if (below == 0 && above == Int32.MaxValue)
				{
					if (mbRetry)
					{
						mbRetry = false;
						Jalvinor.CF.IO.ExceptionLogger.AddToDefLog(new Exception("Invalid Attenuation Table Values. Resetting to default and retrying."));
						MessageBox.Show(Jalvinor.TRM.TraceView.Properties.Resources.Warn_InvalidAttenuationTables,
							Jalvinor.TRM.TraceView.Properties.Resources.Msg_Warning);
						CreateDefaultSMAttenuationTable();
						CreateDefaultMMAttenuationTable();

						return GetMinimumDistance(nNominalWavelength, type);
					}
					else
						throw new Exception("Invalid Attenuation Table Values");
				}
				else if (above == Int32.MaxValue)
				{
					atten = oAttenTable[below];
					if (oInsLossTable.ContainsKey(below))
						insertionLossPiece = oInsLossTable[below];
				}
				else if (below == 0)
				{
					atten = oAttenTable[above];
					if (oInsLossTable.ContainsKey(above))
						insertionLossPiece = oInsLossTable[above];
				}
				else
				{
					float below_atten = oAttenTable[below];
					float above_atten = oAttenTable[above];
					float b_iloss_piece = 1, a_iloss_piece = 1;
					if (oInsLossTable.ContainsKey(below))
						b_iloss_piece = oInsLossTable[below];
					if (oInsLossTable.ContainsKey(above))
						a_iloss_piece = oInsLossTable[above];

					atten = ((nNominalWavelength - below) * (above_atten - below_atten) / (above - below)) + below_atten;
					insertionLossPiece = ((nNominalWavelength - below) * (a_iloss_piece - b_iloss_piece) / (above - below)) + b_iloss_piece;
				}
			}

			if (atten == 0)
			{
				if (mbRetry)
				{
					mbRetry = false;
					Jalvinor.CF.IO.ExceptionLogger.AddToDefLog(new Exception("Invalid Attenuation Table Values. Resetting to default and retrying."));
					MessageBox.Show(Jalvinor.TRM.TraceView.Properties.Resources.Warn_InvalidAttenuationTables,
						Jalvinor.TRM.TraceView.Properties.Resources.Msg_Warning);
					CreateDefaultSMAttenuationTable();
					CreateDefaultMMAttenuationTable();

					return GetMinimumDistance(nNominalWavelength, type);
				}
				else
					throw new Exception("Invalid Attenuation Table Values");
			}

			return new Distance(DistanceUnitTypes.Kilometers, insertionLossPiece / atten); //returning distance in km
		}

		internal static CDrawnTrace
			OpenFile(string sFileName, bool bIgnoreWarnings)
		{
			FormatProvider<CTrace> oProvider = null;
			CDrawnTrace oTrace = new CDrawnTrace();
			
			try
			{
				oProvider = mProviders.GetProvider(Path.GetExtension(sFileName));
			}
			catch (NoValidProviderFoundException exc)
			{
				ExceptionHandler.Log(exc);
				throw;
			}

			Stream oInStream = null;

			try
			{
				oInStream = File.OpenRead(sFileName);
				oProvider.Load(oInStream, oTrace, bIgnoreWarnings);
				oTrace.Filename = sFileName;
			}
			finally
			{
				if (oInStream != null)
					oInStream.Close();
				
				oTrace.IsDirty = false;
			}

			return oTrace;
		}

		public static string FormatThresholdException<T>(InvalidThresholdsException<T> exc)
		{
			string sMessage = string.Empty;
			string sBoundry = string.Empty;

			switch (exc.ThreshType)
			{
				case ThresholdTypes.Reflectance:
					sMessage = Jalvinor.TRM.TraceView.Properties.Resources.Warn_Threshold_Reflectance;
					break;
				case ThresholdTypes.Loss:
					sMessage = Jalvinor.TRM.TraceView.Properties.Resources.Warn_Threshold_Loss;
					break;
				case ThresholdTypes.End:
					sMessage = Jalvinor.TRM.TraceView.Properties.Resources.Warn_Threshold_End;
					break;
				case ThresholdTypes.PassEventReflectance:
					sMessage = Jalvinor.TRM.TraceView.Properties.Resources.Warn_Threshold_PassEventReflectance;
					break;
				case ThresholdTypes.PassEventLoss:
					sMessage = Jalvinor.TRM.TraceView.Properties.Resources.Warn_Threshold_PassEventLoss;
					break;
				case ThresholdTypes.PassEventNonReflLoss:
					sMessage = Jalvinor.TRM.TraceView.Properties.Resources.Warn_Threshold_PassEventNonReflLoss;
					break;
				case ThresholdTypes.PassLinkLoss:
					sMessage = Jalvinor.TRM.TraceView.Properties.Resources.Warn_Threshold_PassLinkLoss;
					break;
				case ThresholdTypes.PassLinkORL:
					sMessage = Jalvinor.TRM.TraceView.Properties.Resources.Warn_Threshold_PassLinkORL;
					break;
				case ThresholdTypes.MarginalEventReflectance:
					sMessage = Jalvinor.TRM.TraceView.Properties.Resources.Warn_Threshold_MarginalEventReflectance;
					break;
				case ThresholdTypes.MarginalEventLoss:
					sMessage = Jalvinor.TRM.TraceView.Properties.Resources.Warn_Threshold_MarginalEventLoss;
					break;
				case ThresholdTypes.MarginalEventNonReflLoss:
					sMessage = Jalvinor.TRM.TraceView.Properties.Resources.Warn_Threshold_MarginalEventNonReflLoss;
					break;
				case ThresholdTypes.MarginalLinkLoss:
					sMessage = Jalvinor.TRM.TraceView.Properties.Resources.Warn_Threshold_MarginalLinkLoss;
					break;
				case ThresholdTypes.MarginalLinkORL:
					sMessage = Jalvinor.TRM.TraceView.Properties.Resources.Warn_Threshold_MarginalLinkORL;
					break;
			}

			switch (exc.BoundryType)
			{
				case OutOfBoundsType.Minimum:
					sBoundry = Jalvinor.TRM.TraceView.Properties.Resources.Warn_Boundry_Minimum;
					break;
				case OutOfBoundsType.Maximum:
					sBoundry = Jalvinor.TRM.TraceView.Properties.Resources.Warn_Boundry_Maximum;
					break;
			}

			return string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Warn_InvalidThresholdFormat, 
				sMessage, sBoundry, exc.ThresholdBound, exc.AttemptedValue);
		}

        public static string DisplayExceptions(List<Exception> exceptions)
        {
            StringBuilder builder = new StringBuilder();

            if (exceptions.Count == 1)
                builder.Append(Jalvinor.TRM.TraceView.Properties.Resources.Msg_Warning);
            else
                builder.Append(Jalvinor.TRM.TraceView.Properties.Resources.Msg_Warnings);
            builder.Append("\n");

            foreach (Exception exc in exceptions)
            {
                builder.Append("\n");

                if (exc is InvalidThresholdsException<float>)
                {
                    builder.Append(FormatThresholdException<float>((InvalidThresholdsException<float>)exc));
                }
                else
                    builder.Append(exc.Message);
            }

            return builder.ToString();
        }
	}
}
