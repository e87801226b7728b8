/*
 * Refreshes the trace view from the active trace in mTraces and routes user input to the graph and
 * to trace operations. UpdateCurrentData fills the settings text boxes, a one-row general-info
 * grid and the event grid. It then colours the link cells and resets the graph. UpdateCursorData
 * separately refreshes the A, B and A-B readings and the LSA loss and reflectance labels whenever
 * a cursor moves. Keyboard overrides, toolbar and menu handlers and ProcessButtonEvent all lead
 * into the same Do* operations, so a button key and a menu item behave the same. The mbLoading
 * flag is true only while UpdateCurrentData repopulates the controls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Media;
using System.Runtime.InteropServices;
using System.Xml.Schema;
using Infragistics.Win;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinMaskedEdit;
using Infragistics.Win.UltraWinStatusBar;
using OpenNETCF.Desktop.Communication;
using Jalvinor.CF;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.IO;
using Jalvinor.CF.Settings;
using Jalvinor.CF.Settings.UI;
using Jalvinor.CF.TestData;
using Jalvinor.CF.IO.OTDR;
using Jalvinor.CF.IO.OTDR.SOR;
using Jalvinor.CF.IO.OTDR.M600;
using Jalvinor.Devices.OFL200.Communications;
using Jalvinor.Reporting;
using Jalvinor.Windows;
using Jalvinor.Windows.Otdr;
using Jalvinor.Windows.Otdr.Controls;

namespace Trace_Net.Forms
{
	public partial class TraceNetControl : System.Windows.Forms.UserControl
	{
		#region Public Methods
		/// <summary>
		/// Rebuilds every displayed field from the given trace when any traces are open; otherwise
		/// it clears the view and disables the menus. In both cases the graph zoom is reset
		/// afterwards. The trace is also used as a CDrawnTrace for its units, thresholds and launch
		/// and receive cable flags.
		/// </summary>
		public void UpdateCurrentData(CTrace oCurrentTrace)
		{
			try
			{
				if (mTraces.Count > 0)
				{
					try
					{
						// Held true for the whole refresh; the outer finally clears it even when
						// an exception escapes.
						mbLoading = true;

						// Captured before any control is touched and written back at the end, so
						// any change to IsDirty made while the view is filled is undone.
						bool		bIsDirty		= oCurrentTrace.IsDirty;

						CDrawnTrace	oDrawnTrace		= oCurrentTrace as CDrawnTrace;
						Color	LinkLossColor		= Color.White;
						Color	LinkORLColor		= Color.White;

						// Applies the saved unit setting to the trace first, so every distance
						// formatted below uses it.
						oDrawnTrace.DistanceUnits = (DistanceUnitTypes) Jalvinor.TRM.TraceView.Properties.Settings.Default.DistanceUnit;

						txtDate.Text				= oCurrentTrace.TimeStamp.Date.ToString("dd-MMM-yyyy");
						txtFiber.Text				= oCurrentTrace.FiberNumber.ToString();
						txtCableID.Text				= oCurrentTrace.CableID;
						txtWavelength.Text			= String.Format(Jalvinor.TRM.TraceView.Properties.Resources.Message_DistanceAndUnit, 
							oCurrentTrace.Wavelength, Jalvinor.TRM.TraceView.Properties.Resources.Unit_Nanometer);
						txtPulsewidth.Text			= String.Format(Jalvinor.TRM.TraceView.Properties.Resources.Message_DistanceAndUnit, 
							oCurrentTrace.PulseWidth, Jalvinor.TRM.TraceView.Properties.Resources.Unit_Nanosecond);

						// Dual-units support
						txtRange.Text				= String.Format(Jalvinor.TRM.TraceView.Properties.Resources.Message_DistanceAndUnit, 
							oCurrentTrace.Range.InCurrentUnits.ToString("#0.00"), oCurrentTrace.Range.DistanceUnitsAbbrev);
						// The data-point spacing is shown in feet for all three feet variants and
						// in meters for every other unit; for example, US_Feet is displayed as
						// Feet.
						Distance				d	= new Distance(oCurrentTrace.PWSections[0].DataPointSpacing);
						switch (oDrawnTrace.DistanceUnits)
						{
							case DistanceUnitTypes.Feet:
							case DistanceUnitTypes.International_Feet:
							case DistanceUnitTypes.US_Feet:
								d.DistanceUnits		= DistanceUnitTypes.Feet;
								break;
							default:
								d.DistanceUnits		= DistanceUnitTypes.Meters;
								break;
						}
						txtDataPoint.Text			= String.Format(Jalvinor.TRM.TraceView.Properties.Resources.Message_DistanceAndUnit, 
							d.InCurrentUnits.ToString(), d.DistanceUnitsAbbrev);

						txtAverage.Text				= oCurrentTrace.NumberOfAverages.ToString();
						txtIndex.Text				= oCurrentTrace.IOR.ToString("#0.0000");
						txtBackScatter.Text			= String.Format(Jalvinor.TRM.TraceView.Properties.Resources.Format_DistAndUnit, 
							oCurrentTrace.BackscatterCoef.ToString("#0.00"), Jalvinor.TRM.TraceView.Properties.Resources.Unit_dB);
						txtReflThresh.Text			= String.Format(Jalvinor.TRM.TraceView.Properties.Resources.Format_DistAndUnit, 
							oCurrentTrace.ReflThreshold.ToString("#0.00"), Jalvinor.TRM.TraceView.Properties.Resources.Unit_dB);
						txtLossThresh.Text			= String.Format(Jalvinor.TRM.TraceView.Properties.Resources.Format_DistAndUnit, 
							oCurrentTrace.LossThreshold.ToString("#0.00"), Jalvinor.TRM.TraceView.Properties.Resources.Unit_dB);
						txtEndThresh.Text			= String.Format(Jalvinor.TRM.TraceView.Properties.Resources.Format_DistAndUnit, 
							oCurrentTrace.EndThreshold.ToString("#0.00"), Jalvinor.TRM.TraceView.Properties.Resources.Unit_dB);

						txtModuleID.Text			= oCurrentTrace.MainFrameID;
						txtModule.Text				= oCurrentTrace.MainFrameID;

						// Calibration dates in or before 1970 are shown as blank.
						if (oCurrentTrace.CalDate.Year > 1970)
							txtCalDate.Text					= oCurrentTrace.CalDate.ToShortDateString();
						else
							txtCalDate.Text					= String.Empty;

						txtSN.Text					= oCurrentTrace.MainFrameSN;
						txtSoftwareVer.Text			= oCurrentTrace.SoftwareRev;
						txtSupplier.Text			= oCurrentTrace.SupplierName;
						txtTestedBy.Text			= oCurrentTrace.Operator;
						txtOperator2.Text			= oCurrentTrace.Operator2;
						txtCompany.Text				= oCurrentTrace.CompanyName;
						txtTraceComment.Text		= oCurrentTrace.Comment;
						txtFarSite.Text				= oCurrentTrace.FarSite;
						txtTestSite.Text			= oCurrentTrace.NearSite;
						txtOtdrLoc.Text				= oCurrentTrace.OTDRLocation;

						// The job comes from the file name, and the route joins the two site names
						// with an underscore; for example, sites "A" and "B" give "A_B".
						LocationData			locationData	= new LocationData(oCurrentTrace.Filename);
						jrcDisplay.Job				= locationData.Job;
						jrcDisplay.Route			= oCurrentTrace.NearSite + "_" + oCurrentTrace.FarSite;
						jrcDisplay.Cable			= oCurrentTrace.CableID;

						// The general-info grid holds exactly one row with five columns in this
						// order: event count, link status text, link loss, link ORL and link
						// length.
						dataSourceGeneralInfo.Rows.Clear();
						object[]					oDataSourceGeneralInfoValues	= new object[5];
						oDataSourceGeneralInfoValues[0]	= oCurrentTrace.Events.Count;
						// Status and colours are set only when a pass or marginal link threshold
						// is in use; otherwise the status stays null and both cells stay white.
						if ((oDrawnTrace.UsePassLinkThreshold) || (oDrawnTrace.UseMarginalLinkThreshold))
						{
							// Fail on either measure wins over Marginal, which wins over Pass; for
							// example, loss Pass with ORL Marginal gives Marginal. If neither
							// state is one of the three, the status stays null.
							if ((oDrawnTrace.LinkLossThresholdState ==  ThresholdStates.Fail) || (oDrawnTrace.LinkORLThresholdState == ThresholdStates.Fail))
							{
								oDataSourceGeneralInfoValues[1]	= Jalvinor.TRM.TraceView.Properties.Resources.Trace_Fail;
							}
							else if ((oDrawnTrace.LinkLossThresholdState ==  ThresholdStates.Marginal) || (oDrawnTrace.LinkORLThresholdState ==  ThresholdStates.Marginal))
							{
								oDataSourceGeneralInfoValues[1]	= Jalvinor.TRM.TraceView.Properties.Resources.Trace_Marginal;
							}
							else if ((oDrawnTrace.LinkLossThresholdState ==  ThresholdStates.Pass) || (oDrawnTrace.LinkORLThresholdState == ThresholdStates.Pass))
							{
								oDataSourceGeneralInfoValues[1]	= Jalvinor.TRM.TraceView.Properties.Resources.Trace_Pass;
							}

							// Each cell is coloured from its own state, so the loss and ORL
							// colours can differ from the combined status; any other state leaves
							// the cell white.
							switch (oDrawnTrace.LinkLossThresholdState)
							{
								case ThresholdStates.Pass:
									LinkLossColor	= clrPass;
									break;
								case ThresholdStates.Fail:
									LinkLossColor	= clrFail;
									break;
								case ThresholdStates.Marginal:
									LinkLossColor	= clrMarginal;
									break;
							}

							switch (oDrawnTrace.LinkORLThresholdState)
							{
								case ThresholdStates.Pass:
									LinkORLColor	= clrPass;
									break;
								case ThresholdStates.Fail:
									LinkORLColor	= clrFail;
									break;
								case ThresholdStates.Marginal:
									LinkORLColor	= clrMarginal;
									break;
							}
						}

						// Loss is shown only when its two marks differ. A leading "* " is added
						// when either the launch or the receive cable is absent. Concatenating a
						// null object with a string gives just the string, so without the prefix
						// the text is the formatted value alone. The stored value is divided by
						// 1000; for example, 1500 shows as 1.50 followed by the dB unit.
						if (oCurrentTrace.LinkLossMark1 != oCurrentTrace.LinkLossMark2)
						{
							if (!oDrawnTrace.LaunchCable || !oDrawnTrace.ReceiveCable)
							{
								oDataSourceGeneralInfoValues[2] = "* ";
							}
							oDataSourceGeneralInfoValues[2]			= oDataSourceGeneralInfoValues[2]
								+ String.Format(Jalvinor.TRM.TraceView.Properties.Resources.Message_DistanceAndUnit, 
								(oCurrentTrace.LinkLoss/1000.0F).ToString("#0.00"), 
								Jalvinor.TRM.TraceView.Properties.Resources.Unit_dB);
						}

						// Same rule as link loss, applied to the ORL marks and value.
						if (oCurrentTrace.LinkORLMark1 != oCurrentTrace.LinkORLMark2)
						{
							if (!oDrawnTrace.LaunchCable || !oDrawnTrace.ReceiveCable)
							{
								oDataSourceGeneralInfoValues[3]		= "* ";
							}
							oDataSourceGeneralInfoValues[3]			= oDataSourceGeneralInfoValues[3]
								+ String.Format(Jalvinor.TRM.TraceView.Properties.Resources.Message_DistanceAndUnit, 
								(oCurrentTrace.LinkORL/1000.0F).ToString("#0.00"), 
								Jalvinor.TRM.TraceView.Properties.Resources.Unit_dB);
						}

						// "#0.0#" shows one or two decimals; for example, 12.5 stays "12.5" and
						// 12.34 stays "12.34".
						oDataSourceGeneralInfoValues[4]			= String.Format(Jalvinor.TRM.TraceView.Properties.Resources.Message_DistanceAndUnit, 
							oCurrentTrace.LinkLength.InCurrentUnits.ToString("#0.0#"), oCurrentTrace.LinkLength.DistanceUnitsAbbrev);
						// The returned row is kept so its index can find the matching grid row for
						// colouring below.
						UltraDataRow				generalInfoDataRow	= dataSourceGeneralInfo.Rows.Add(oDataSourceGeneralInfoValues);

						// FormatEvent is called once per event with its position, filling the
						// event grid in trace order.
						dataSourceEvents.Rows.Clear();
						for (int i = 0; i < oCurrentTrace.Events.Count; i++)
						{
							FormatEvent(oCurrentTrace, oCurrentTrace.Events[i], i);
						}

						// Column visibility and link colours are applied through existing grid
						// rows, so they are set only when the trace has events and the grids have
						// rows.
						if (oDrawnTrace.Events.Count > 0 && tblGeneralInfo.Rows.Count > 0)
						{
							if (tblGeneralInfo.Rows.Count > 0 && tblGeneralInfo.Rows[0] != null)
							{
								// Indicates whether link-level pass/fail indicators are displayed
								tblGeneralInfo.Rows[0].Band.Columns["LinkLossIcon"].Hidden	= 
									!oDrawnTrace.UsePassLinkThreshold && !oDrawnTrace.UseMarginalLinkThreshold;
							}

							if (tblEvents.Rows.Count > 0 && tblEvents.Rows[0] != null)
							{
								// Indicates whether event-level pass/fail indicators are displayed
								tblEvents.Rows[0].Band.Columns["ThresholdIcon"].Hidden	= 
									!oCurrentTrace.UsePassEventThreshold && !oDrawnTrace.UseMarginalEventThreshold;

								// A failure while colouring cells is logged and does not stop the
								// rest of the refresh.
								try
								{
									tblGeneralInfo.Rows[generalInfoDataRow.Index].Cells["LinkLoss"].Appearance.BackColor	= LinkLossColor;
									tblGeneralInfo.Rows[generalInfoDataRow.Index].Cells["LinkORL"].Appearance.BackColor	= LinkORLColor;
								}
								catch (Exception ex)
								{
									ExceptionHandler.Log(ex);
								}
							}
						}

						// Grid colour and style are read from settings on every refresh, so
						// changes made in the options dialog take effect here.
						cTraceMainGraph.GridColor	= Jalvinor.TRM.TraceView.Properties.Settings.Default.ColorGridLines;
						cTraceMainGraph.GridStyle	= (GridLineStyles) Jalvinor.TRM.TraceView.Properties.Settings.Default.StyleGridLines;

						DoColorSetup();

						// Restores the dirty state captured at the start.
						oCurrentTrace.IsDirty		= bIsDirty;
					}
					catch (Exception ex)
					{
						ExceptionHandler.Log(ex);
						// Any failure while filling controls is logged and shown in full to the
						// user; the menus are still updated afterwards.
						MessageBox.Show(ex.ToString());
					}

					// Enable/disable menu items
					EnableMenus();

					try
					{
						// Selects the first event row; with an empty event grid the exception is
						// ignored.
						tblEvents.Rows[0].Selected	= true;
					}
					catch
					{
					}
				}
				else
				{
					ClearCurrentData();
					DisableMenus();
				}

				// Runs for both populated and cleared views, returning the graph to its full
				// unzoomed extent.
				cTraceMainGraph.ResetHorizontal();
				cTraceMainGraph.ResetVertical();
				cTraceMainGraph.Reset();
			}
			finally
			{
				mbLoading = false;
			}

		}				// Public Methods / UpdateCurrentData()

		/// <summary>
		/// Updates the current data.
		/// </summary>
		public void UpdateCurrentTrace()
		{
			// DoInit always runs first; the data refresh is skipped when no trace is active (index
			// -1).
			DoInit();

			if (mTraces.ActiveTraceIndex > -1)
			{
				UpdateCurrentData(mTraces.ActiveTrace);
			}
		}

		/// <summary>
		/// Recomputes the A, B and A-B cursor labels. When an LSA line exists, it also updates the
		/// loss and reflectance labels for the current LSA mode. Nothing changes when no trace is
		/// active. Each label is refreshed straight away, so it repaints immediately rather than on
		/// the next paint cycle.
		/// </summary>
		public void UpdateCursorData()
		{
			float		fLSAInsertion	= 0;
			double		dLSAReflect		= 0;

			if (mTraces.ActiveTrace != null)
			{
				lblAData.Text			= String.Format(Jalvinor.TRM.TraceView.Properties.Resources.Message_DistanceAndUnit, 
					mTraces.ActiveTrace.Cursors[0].Location.InCurrentUnits.ToString(",0.#"), 
					GetLocalizedShortDistanceUnit(mTraces.ActiveTrace.DistanceUnits));
				lblAData.Refresh();

				lblBData.Text			= String.Format(Jalvinor.TRM.TraceView.Properties.Resources.Message_DistanceAndUnit, 
					mTraces.ActiveTrace.Cursors[1].Location.InCurrentUnits.ToString(",0.#"), 
					GetLocalizedShortDistanceUnit(mTraces.ActiveTrace.DistanceUnits));
				lblBData.Refresh();

				// The span is B minus A, so it is negative when cursor B lies before A; for
				// example, A at 100 and B at 350 give 250.
				TraceSpan	oSpanToUse		= mTraces.ActiveTrace.Cursors[1].Location - mTraces.ActiveTrace.Cursors[0].Location;
				lblABData.Text			= String.Format(Jalvinor.TRM.TraceView.Properties.Resources.Message_DistanceAndUnit, 
					oSpanToUse.InCurrentUnits.ToString(",0.#"), GetLocalizedShortDistanceUnit(mTraces.ActiveTrace.DistanceUnits));
				lblABData.Refresh();

				// Both values are computed once, and each mode then shows only the ones that apply
				// to it.
				if (cTraceMainGraph.LSALine != null)
				{
					fLSAInsertion		= cTraceMainGraph.LSALine.CalculateLSALoss();
					dLSAReflect			= cTraceMainGraph.LSALine.CalculateReflectance();
					switch (cTraceMainGraph.LSAMode)
					{
						case LSAModes.Top:
							// Single.CompareTo treats NaN as equal to NaN, so this test is false
							// only when the loss is NaN, which shows the no-insertion-loss warning
							// instead.
							if (fLSAInsertion.CompareTo(Single.NaN) != 0)
								lblInsertionLossData.Text	= String.Format(Jalvinor.TRM.TraceView.Properties.Resources.Format_DistAndUnit, 
									fLSAInsertion.ToString("#0.00"), Jalvinor.TRM.TraceView.Properties.Resources.Unit_dB);
							else
								lblInsertionLossData.Text	= Jalvinor.TRM.TraceView.Properties.Resources.Warn_No_InsertionLoss;
							lblInsertionLossData.Refresh();
							break;
						// Shows both loss and reflectance, each with its own NaN warning.
						case LSAModes.TopBottom:
							if (fLSAInsertion.CompareTo(Single.NaN) != 0)
								lblInsertionLossData.Text	= String.Format(Jalvinor.TRM.TraceView.Properties.Resources.Format_DistAndUnit, 
									fLSAInsertion.ToString("#0.00"), Jalvinor.TRM.TraceView.Properties.Resources.Unit_dB);
							else
								lblInsertionLossData.Text	= Jalvinor.TRM.TraceView.Properties.Resources.Warn_No_InsertionLoss;
							if (dLSAReflect.CompareTo(Double.NaN) != 0)
								lblReflectanceData.Text		= String.Format(Jalvinor.TRM.TraceView.Properties.Resources.Format_DistAndUnit, 
									dLSAReflect.ToString("#0.00"), Jalvinor.TRM.TraceView.Properties.Resources.Unit_dB);
							else
								lblReflectanceData.Text		= Jalvinor.TRM.TraceView.Properties.Resources.Warn_No_Reflectance;
							lblReflectanceData.Refresh();
							lblInsertionLossData.Refresh();
							break;
						// Shows loss only; the reflectance label keeps whatever text it had.
						case LSAModes.TopBottomNoRefl:
							if (fLSAInsertion.CompareTo(Single.NaN) != 0)
								lblInsertionLossData.Text	= String.Format(Jalvinor.TRM.TraceView.Properties.Resources.Format_DistAndUnit, 
									fLSAInsertion.ToString("#0.00"), Jalvinor.TRM.TraceView.Properties.Resources.Unit_dB);
							else
								lblInsertionLossData.Text	= Jalvinor.TRM.TraceView.Properties.Resources.Warn_No_InsertionLoss;
							lblInsertionLossData.Refresh();
							break;
						// The loss here is a slope, so it is labelled in dB per km instead of dB.
						case LSAModes.TopBottomSlope:
							if (fLSAInsertion.CompareTo(Single.NaN) != 0)
								lblInsertionLossData.Text	= String.Format(Jalvinor.TRM.TraceView.Properties.Resources.Format_DistAndUnit, 
									fLSAInsertion.ToString("#0.00"), Jalvinor.TRM.TraceView.Properties.Resources.Unit_dBPerKm);
							else
								lblInsertionLossData.Text	= Jalvinor.TRM.TraceView.Properties.Resources.Warn_No_InsertionLoss;
							lblReflectanceData.Refresh();
							lblInsertionLossData.Refresh();
							break;
						case LSAModes.StartPoint:
							if (fLSAInsertion.CompareTo(Single.NaN) != 0)
								lblInsertionLossData.Text	= String.Format(Jalvinor.TRM.TraceView.Properties.Resources.Format_DistAndUnit, 
									fLSAInsertion.ToString("#0.00"), Jalvinor.TRM.TraceView.Properties.Resources.Unit_dB);
							else
								lblInsertionLossData.Text	= Jalvinor.TRM.TraceView.Properties.Resources.Warn_No_InsertionLoss;
							lblInsertionLossData.Refresh();
							break;
						// Like TopBottom, shows both loss and reflectance with separate NaN
						// warnings.
						case LSAModes.EndPoint:
							if (fLSAInsertion.CompareTo(Single.NaN) != 0)
								lblInsertionLossData.Text	= String.Format(Jalvinor.TRM.TraceView.Properties.Resources.Format_DistAndUnit, 
									fLSAInsertion.ToString("#0.00"), Jalvinor.TRM.TraceView.Properties.Resources.Unit_dB);
							else
								lblInsertionLossData.Text	= Jalvinor.TRM.TraceView.Properties.Resources.Warn_No_InsertionLoss;
							if (dLSAReflect.CompareTo(Double.NaN) != 0)
								lblReflectanceData.Text		= String.Format(Jalvinor.TRM.TraceView.Properties.Resources.Format_DistAndUnit, 
									dLSAReflect.ToString("#0.00"), Jalvinor.TRM.TraceView.Properties.Resources.Unit_dB);
							else
								lblReflectanceData.Text		= Jalvinor.TRM.TraceView.Properties.Resources.Warn_No_Reflectance;
							lblReflectanceData.Refresh();
							lblInsertionLossData.Refresh();
							break;
					}
				}
			}
		}				// Public Methods / UpdateCursorData()
		#endregion

		#region Private Methods
		/// <summary>
		/// Shows the settings dialog. On OK, the saved distance unit is pushed to every open trace
		/// before the view is rebuilt. The dialog is disposed whatever the result.
		/// </summary>
		private void DoSetOptions()
		{
			Form			dlgOptions		= new SettingsDialog();

			if (dlgOptions.ShowDialog() == DialogResult.OK)
			{
				for (int i = 0; i < mTraces.Count; i++)
				{
					mTraces[i].DistanceUnits	= (DistanceUnitTypes) Jalvinor.TRM.TraceView.Properties.Settings.Default.DistanceUnit;
				}
				UpdateCurrentTrace();
			}
			dlgOptions.Dispose();
		}
		#endregion

		/// <summary>
		/// Provides keyboard handling for the control.
		/// </summary>
		/// <param name="e">A <see cref="KeyEventArgs"/> that contains the event data.</param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			// All key handling is skipped in the designer.
			if (!this.DesignMode)
			{
				switch (e.KeyCode)
				{
					// Left and Right move the graph cursor; suppressing the key press stops it
					// from reaching other controls.
					case Keys.Right:
						cTraceMainGraph.NudgeRight();
						e.SuppressKeyPress = true;
						break;
					case Keys.Left:
						cTraceMainGraph.NudgeLeft();
						e.SuppressKeyPress = true;
						break;
					// Up falls through to default and does nothing on key down.
					case Keys.Up:
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Provides keyboard handling for the control.
		/// </summary>
		/// <param name="e">A <see cref="KeyEventArgs"/> that contains the event data.</param>
		protected override void OnKeyUp(KeyEventArgs e)
		{
			if (!this.DesignMode)
			{
				switch (e.KeyCode)
				{
					// Space swaps the active cursor on key release.
					case Keys.Space:
						DoSwapCursor();
						break;
					// Left and Right were already handled on key down, so key up ignores them.
					case Keys.Left:
					case Keys.Right:
						break;
					// Down steps to the next event only when events exist, Alt is not held and the
					// event grid does not have focus. This leaves arrow handling to the grid
					// itself when it has focus.
					case Keys.Down:
						// Only if we have events
						if (tblEvents.Rows.Count > 0 && !e.Alt && !tblEvents.Focused)
						{
							DoNextEvent();

							// Prevent the receiving control from changing form which would cause the mouse to engage another control.
							e.SuppressKeyPress	= true;
						}
						break;
					// Same conditions as Down, stepping to the previous event.
					case Keys.Up:
						// Only if we have events
						if (tblEvents.Rows.Count > 0 && !e.Alt && !tblEvents.Focused)
						{
							DoPreviousEvent();

							// Prevent the receiving control from changing form which would cause the mouse to engage another control.
							e.SuppressKeyPress	= true;
						}
						break;
				}
			}
		}

		#region Event Handlers
		private void btnEditTraceInfo_Click(object sender, System.EventArgs e) {
			DoEditTrace();
		}

		/// <summary>
		/// Calls DoSwitchLSA with the LSA mode already in use whenever the active cursor changes.
		/// </summary>
		private void cTraceMainGraph_ActiveCursorChanged(EventArgs e)
		{
			DoSwitchLSA(cTraceMainGraph.LSAMode);
		}

		private void cTraceMainGraph_MouseDown(object sender, MouseEventArgs e)
		{
			// Every press on the graph starts focusTimer with a 500 ms interval.
			focusTimer.Interval	= 500;
			focusTimer.Enabled	= true;
		}

		/// <summary>
		/// Every cursor move refreshes the cursor readings.
		/// </summary>
		private void CursorMoved(EventArgs e)
		{
			UpdateCursorData();
		}

		/// <summary>
		/// Switching traces rebuilds the whole view from the new active trace.
		/// </summary>
		private void moOpenTraces_ActiveTraceChanged(object sender, ObjectChangedEventArgs e)
		{
			UpdateCurrentData(mTraces.ActiveTrace);
		}
		#endregion Event Handlers

		#region Button bar actions

		/// <summary>
		/// Provides programmatic Button bar support for the control.
		/// </summary>
		/// <param name="sKey">A string containing the Tag of the button passed to The OTDR Overview.</param>
		/// <remarks>
		/// Action Items are used by The OTDR Overview to control the Trace display.  
		/// This call is used to pass the Tag information associated with the toolbar button that was clicked on the Overview.
		/// </remarks>
		public void ProcessButtonEvent(String sKey)
		{
			// Keys not listed here are ignored.
			switch (sKey)
			{
				case "HorizPlus":
					cTraceMainGraph.HZoomIn();
					break;
				case "HorizMinus":
					cTraceMainGraph.HZoomOut();
					break;
				case "VertPlus":
					cTraceMainGraph.VZoomIn();
					break;
				case "VertMinus":
					cTraceMainGraph.VZoomOut();
					break;
				case "UnZoom":
					cTraceMainGraph.UnZoom();
					break;
				case "ReZoom":
					cTraceMainGraph.ReZoom();
					break;
				case "PrevEvent":
					DoPreviousEvent();
					break;
				case "NextEvent":
					DoNextEvent();
					break;
				case "A-B Cursor":
					DoSwapCursor();
					break;
				// A failed step to the previous or next file is reported only by a system beep.
				case "PrevFile":
					try
					{
						DoFindTrace(-1);
					}
					catch
					{
						System.Media.SystemSounds.Beep.Play();
					}
					break;
				case "NextFile":
					try
					{
						DoFindTrace(1);
					}
					catch
					{
						System.Media.SystemSounds.Beep.Play();
					}
					break;
				case "AddEvent":
					// Reuses the menu handler, passing a null sender.
					this.addEventToolStripMenuItem_Click(null, new EventArgs());
					break;
				// Each LSA key selects one mode: TwoPoint is Top, Single is TopBottom, Multiple is
				// TopBottomNoRefl, Attenuation is TopBottomSlope, and Start and End are the point
				// modes.
				case "TwoPoint":
					DoSwitchLSA(LSAModes.Top);
					break;
				case "Single":
					DoSwitchLSA(LSAModes.TopBottom);
					break;
				case "Multiple":
					DoSwitchLSA(LSAModes.TopBottomNoRefl);
					break;
				case "Attenuation":
					DoSwitchLSA(LSAModes.TopBottomSlope);
					break;
				case "Start":
					DoSwitchLSA(LSAModes.StartPoint);
					break;
				case "End":
					DoSwitchLSA(LSAModes.EndPoint);
					break;
				case "EditComment":
					DoEditCurrentEvent();
					break;
				case "DeleteEvent":
					DoDeleteCurrentEvent();
					break;
				case "DeleteAllEvents":
					DoDeleteAllEvents(mTraces.ActiveTrace);
					break;
				case "RestoreEvent":
					this.restoreEventToolStripMenuItem_Click(null, new EventArgs());
					break;
				case "AutoEvents":
					DoAutoEvents();
					break;
				case "ReCalc":
					DoEvaluateThresholds();
					break;
				case "RestoreLSADefaults":
					TraceMainGraph.ResetLSA();
					break;
				case "Options":
					DoSetOptions();
					break;
			}
		}
		#endregion

		private void openToolStripButton_ButtonClick(object sender, System.EventArgs e)
		{
			// The filter flag is cleared before every open, for measurement and baseline opens
			// alike.
			mbFiltered				= false;
			DoOpenTrace(TraceModes.Measurement);
		}

		private void openTraceDropToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			mbFiltered				= false;
			DoOpenTrace(TraceModes.Measurement);
		}

		private void openBaselineToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			mbFiltered				= false;
			DoOpenTrace(TraceModes.Baseline);
		}

		/// <summary>
		/// Same beep-on-failure handling as the PrevFile and NextFile button keys.
		/// </summary>
		private void prevFileToolStripButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				DoFindTrace(-1);
			}
			catch
			{
				SystemSounds.Beep.Play();
			}
		}

		private void nextFileToolStripButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				DoFindTrace(1);
			}
			catch
			{
				System.Media.SystemSounds.Beep.Play();
			}
		}

		private void propertiesToolStripButton_Click(object sender, System.EventArgs e)
		{
			DoEditTrace();
		}

		/// <summary>
		/// Saves all traces in the mode of the active trace; nothing happens when no trace is
		/// active.
		/// </summary>
		private void saveToolStripButton_Click(object sender, System.EventArgs e)
		{
			if (mTraces != null && mTraces.ActiveTrace != null)
			{
				DoSaveAll((mTraces.ActiveTrace as CDrawnTrace).TraceMode);
			}
		}

		/// <summary>
		/// Same three graph resets as at the end of UpdateCurrentData.
		/// </summary>
		private void dNTBreakGraphToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			cTraceMainGraph.ResetHorizontal();
			cTraceMainGraph.ResetVertical();
			cTraceMainGraph.Reset();
		}

		private void openTraceToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			mbFiltered				= false;
			DoOpenTrace(TraceModes.Measurement);
		}

		private void baselineToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			mbFiltered				= false;
			DoOpenTrace(TraceModes.Baseline);
		}

		/// <summary>
		/// Checks only that mTraces exists before reading the active trace's mode.
		/// </summary>
		private void saveToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			if (mTraces != null)
			{
				DoSaveAll((mTraces.ActiveTrace as CDrawnTrace).TraceMode);
			}
		}

		private void saveAsToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			DoSaveAs(mTraces.ActiveTrace, false, 0);
		}

		/// <summary>
		/// Closes traces using the active trace's mode.
		/// </summary>
		private void closeToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			DoCloseTrace((mTraces.ActiveTrace as CDrawnTrace).TraceMode);
		}

		private void closeAllToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			DoCloseAll();
		}

		private void batchPrintToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			DoBatchPrint();
		}

		private void editTraceToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			DoEditTrace();
		}

		private void batchEditToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			DoBatchEdit();
		}

		private void transferFilesToOFL200ToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The dialog is disposed after it closes; any failure is logged and a generic
				// transfer error is shown.
				OFL200TransferDialog oTransferDialog		= new OFL200TransferDialog();
				oTransferDialog.ShowDialog();
				oTransferDialog.Dispose();
			}
			catch (Exception ex)
			{
				ExceptionHandler.Log(ex);
				MessageBox.Show(Jalvinor.TRM.TraceView.Properties.Resources.Error_OFL200_UnknownError);
			}
		}

		private void transferFilesToM200_Click(object sender, System.EventArgs e)
		{
			// Creating the dialog and showing it are guarded separately. A RAPIException or any
			// other failure while creating it shows the ActiveSync-not-installed message. The
			// dialog is shown only if it was created.
			M200TransferDialog m200	= null;

			try
			{
				m200			= new M200TransferDialog();
			}
			catch (RAPIException)
			{
				MessageBox.Show(Jalvinor.TRM.TraceView.Properties.Resources.Error_ActiveSync_NotInstalled);
			}
			catch (Exception ex)
			{
				ExceptionHandler.Log(ex);
				MessageBox.Show(Jalvinor.TRM.TraceView.Properties.Resources.Error_ActiveSync_NotInstalled);
			}

			try
			{
				if (m200 != null)
				{
					m200.ShowDialog();
				}
			}
			catch (Exception ex)
			{
				// A failure while the dialog is open is logged and shows the unknown-transfer
				// message.
				ExceptionHandler.Log(ex);
				MessageBox.Show(Jalvinor.TRM.TraceView.Properties.Resources.Error_M200Transfer_Unknown);
			}
		}

		private void exitToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			DoExit();
		}

		private void autoEventsToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			DoAutoEvents();
		}

		private void recalculateToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			DoEvaluateThresholds();
		}

		private void editEventToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			DoEditCurrentEvent();
		}
	}
}
