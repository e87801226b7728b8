/*
 * Drives the trace review screen's state from outside callers. Switching the loss method updates
 * the menus, labels and graph, and stores the mode in Settings.Default.LSAState, which EnableMenus
 * reads back later. Event rows are built one at a time into dataSourceEvents, and the matching
 * tblEvents cells are then coloured by threshold state. File helpers match, filter and list trace
 * files, and the open paths use DoOpenTrace with a forward or reverse mode. Saving and unit
 * changes hand off to DoSave, DoSaveAs and DoInit.
 */
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinMaskedEdit;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinTabControl;
using Jalvinor.CF;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;
using Jalvinor.TRM.TraceView.Properties;
using Jalvinor.Windows;
using Jalvinor.Windows.Otdr;
using Jalvinor.Windows.Otdr.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Trace_Net.Forms
{
	public partial class TraceNetControl : UserControl
	{
		#region Class Methods
        /// <summary>
        /// Puts the screen into one loss method. It unchecks every loss menu item and then checks
        /// the one for the mode. It sets the Add Event item, the loss labels and reflectance
        /// visibility, pushes the mode to the graph, stores it in settings and refreshes the cursor
        /// readouts. The Single and Multiple branches read cursor text from mTraces.ActiveTrace, so
        /// an active trace must exist first, and Multiple needs at least two cursors.
        /// </summary>
        public void DoSwitchLSA( LSAModes eLSAMode )
        {
            // Clearing every check first keeps exactly one loss method ticked, whatever was ticked
            // before.
            foreach( ToolStripMenuItem i in LossMenu.DropDownItems )
            {
                i.Checked = false;
            }

            switch( eLSAMode )
            {
                // Two-point mode has no event to add, so Add Event is disabled, and the insertion
                // loss label names the fixed cursors B and A.
                case LSAModes.TwoPoint:
                    ( (ToolStripMenuItem)EventMenu.DropDownItems[ "addEventToolStripMenuItem" ] ).Enabled = false;
                    ( (ToolStripMenuItem)LossMenu.DropDownItems[ "twoPointToolStripMenuItem" ] ).Checked = true;
                    lblLossMethod.Text = Resources.LSA_TwoPoint;
                    lblILoss.Text = String.Format( Resources.InsertionLoss_Multiple , "B" , "A" );
                    lblReflectance.Visible = false;
					lblReflectanceData.Visible = false;
                    break;
                case LSAModes.Single:
                    ( (ToolStripMenuItem)EventMenu.DropDownItems[ "addEventToolStripMenuItem" ] ).Enabled = true;
                    ( (ToolStripMenuItem)LossMenu.DropDownItems[ "singleEventToolStripMenuItem" ] ).Checked = true;
                    lblLossMethod.Text = Resources.LSA_Single;
                    // The label is filled with the active cursor's text, so it follows whichever
                    // cursor is active at the moment of switching.
                    lblILoss.Text = String.Format( Resources.InsertionLoss_Cursor , mTraces.ActiveTrace.Cursors.ActiveCursor.Text );
                    lblReflectance.Visible = true;
					lblReflectanceData.Visible = true;
                    break;
                case LSAModes.Multiple:
                    ( (ToolStripMenuItem)EventMenu.DropDownItems[ "addEventToolStripMenuItem" ] ).Enabled = true;
                    ( (ToolStripMenuItem)LossMenu.DropDownItems[ "multipleEventToolStripMenuItem" ] ).Checked = true;
                    lblLossMethod.Text = Resources.LSA_Multiple;
                    // Cursor 1 goes into the first placeholder and cursor 0 into the second, the
                    // same order as the fixed "B", "A" of two-point mode.
                    lblILoss.Text = String.Format( Resources.InsertionLoss_Multiple , mTraces.ActiveTrace.Cursors[ 1 ].Text , mTraces.ActiveTrace.Cursors[ 0 ].Text );
                    lblReflectance.Visible = false;
					lblReflectanceData.Visible = false;
                    break;
                case LSAModes.Attenuation:
                    ( (ToolStripMenuItem)EventMenu.DropDownItems[ "addEventToolStripMenuItem" ] ).Enabled = false;
                    ( (ToolStripMenuItem)LossMenu.DropDownItems[ "fiberAttenuationToolStripMenuItem" ] ).Checked = true;
                    lblLossMethod.Text = Resources.LSA_FiberAtten;
                    lblILoss.Text = String.Empty;
                    lblReflectance.Visible = false;
                    lblReflectanceData.Visible = false;
                    break;
                case LSAModes.Start:
                    ( (ToolStripMenuItem)EventMenu.DropDownItems[ "addEventToolStripMenuItem" ] ).Enabled = true;
                    ( (ToolStripMenuItem)LossMenu.DropDownItems[ "startToolStripMenuItem" ] ).Checked = true;
                    lblLossMethod.Text = Resources.LSA_Start;
                    lblILoss.Text = Resources.Insertion_Level;
                    lblReflectance.Visible = false;
                    lblReflectanceData.Visible = false;
                    break;
                case LSAModes.End:
                    ( (ToolStripMenuItem)EventMenu.DropDownItems[ "addEventToolStripMenuItem" ] ).Enabled = true;
                    ( (ToolStripMenuItem)LossMenu.DropDownItems[ "endToolStripMenuItem" ] ).Checked = true;
                    lblLossMethod.Text = Resources.LSA_End;
                    lblILoss.Text = Resources.Insertion_Level;
                    lblReflectance.Visible = true;
                    lblReflectanceData.Visible = true;
                    break;
                // An unknown mode is only logged, not thrown. The graph update, the saved setting
                // and the cursor refresh below still run with that value.
                default:
                    ExceptionHandler.Log( new ArgumentException( "Unknown LSA Mode reached" ) );
                    break;
            }

            cTraceMainGraph.SetLSAMode(eLSAMode);
            cTraceMainGraph.Refresh();
            // The stored integer is what EnableMenus compares against to decide whether Add Event
            // may be re-enabled.
            Settings.Default.LSAState = (Int32)eLSAMode;
            // Runs last, so the cursor readouts are recomputed after the graph already knows the
            // new mode.
            UpdateCursorData();
        }

        /// <summary>
        /// Blanks every measurement label and trace detail text box and empties both grid data
        /// sources. Traces loaded in the graph are left untouched, so the details can be refilled
        /// without reopening a file.
        /// </summary>
        public void ClearCurrentData()
        {
            lblABData.Text = String.Empty;
            lblAData.Text = String.Empty;
            lblBData.Text = String.Empty;
            lblReflectanceData.Text = String.Empty;
            lblInsertionLossData.Text = String.Empty;
            txtDate.Text = String.Empty;
            txtFiber.Text = String.Empty;
            txtCableID.Text = String.Empty;
            txtWavelength.Text = String.Empty;
            txtPulsewidth.Text = String.Empty;
            txtRange.Text = String.Empty;
            txtDataPoint.Text = String.Empty;
            txtAverage.Text = String.Empty;
            txtIndex.Text = String.Empty;
            txtBackScatter.Text = String.Empty;
            txtReflThresh.Text = String.Empty;
            txtLossThresh.Text = String.Empty;
            txtEndThresh.Text = String.Empty;
            txtModuleID.Text = String.Empty;
            txtModule.Text = String.Empty;
            txtCalDate.Text = String.Empty;
            txtSN.Text = String.Empty;
            txtSoftwareVer.Text = String.Empty;
            txtSupplier.Text = String.Empty;
            txtTestedBy.Text = String.Empty;
            txtTraceComment.Text = String.Empty;
            txtFarSite.Text = String.Empty;
            txtTestSite.Text = String.Empty;

            txtOperator2.Text = String.Empty;
            txtOtdrLoc.Text = String.Empty;
            txtCompany.Text = String.Empty;

            dataSourceEvents.Rows.Clear();
            dataSourceGeneralInfo.Rows.Clear();
        }

        /// <summary>
        /// Hides the trace tabs and disables every real menu item under the events menu, as well as
        /// the trace info edit button. Separators and other non-menu items are skipped by the type
        /// test.
        /// </summary>
        public void DisableMenus()
        {
            tabControlTraces.Visible = false;
            // The null check lets this run even when the events menu item has not been created.
            // EnableMenus has no such check.
            if( eventsToolStripMenuItem != null )
            {
                foreach( ToolStripItem i in eventsToolStripMenuItem.DropDownItems )
                {
                    if( i is ToolStripMenuItem )
                    {
                        i.Enabled = false;
                    }
                }
            }
            btnEditTraceInfo.Enabled = false;
        }

        public void EnableMenus()
        {
            tabControlTraces.Visible = true;
            foreach( ToolStripItem i in eventsToolStripMenuItem.DropDownItems )
            {
                if( i is ToolStripMenuItem )
                {
                    i.Enabled = true;
                }
            }
            ( (ToolStripMenuItem)EventMenu.DropDownItems[ "addEventToolStripMenuItem" ] ).Enabled = Settings.Default.LSAState != (Int32)LSAModes.TwoPoint && Settings.Default.LSAState != (Int32)LSAModes.Attenuation;
            btnEditTraceInfo.Enabled = true;
        }

        /// <summary>
        /// Picks the grid icon for an event. The first matching test wins, so order decides the
        /// result. A span is tested before its TR type, and a Multiple event that is also a gainer
        /// gets the multiple icon. An event whose comment is "Link End" or "Link Start" gets the
        /// end or start icon whatever its Type is.
        /// </summary>
        public static Bitmap FindEventTypeBmp( CEvent oEvent )
        {
            Bitmap bmpEventType;

            if( oEvent.IsSpan ) // TR Span
                bmpEventType = Resources.span_A;
            else if( oEvent.TRType == TREventType.Exit ) // TR Exit event
                bmpEventType = Resources.TRE;
            else if( oEvent.TRType == TREventType.Enter ) // TR Enter event
                bmpEventType = Resources.TRm;
            else if( oEvent.Type == EventTypes.End || oEvent.Comment == "Link End" ) // End event
                bmpEventType = Resources.end_D;
            else if( oEvent.Type == EventTypes.Start || oEvent.Comment == "Link Start" )// Start Event
                bmpEventType = Resources.start_D;
            else if( oEvent.Type == EventTypes.Multiple )
                bmpEventType = Resources.multiple_reflective_C;
            else if( oEvent.Type == EventTypes.Single && oEvent.IsReflective ) // Reflective
                bmpEventType = Resources.single_reflective_A;
            else if( oEvent.IsGainer ) 
                bmpEventType = Resources.gainer_A;
            else
                bmpEventType = Resources.single_non_reflective_A; // Non-Reflective

            return bmpEventType;
        }

        /// <summary>
        /// Returns the position of a file in the list by comparing full paths case-insensitively. A
        /// bare name will not match a full path. A file that is not found throws ArgumentException
        /// instead of returning -1.
        /// </summary>
        public int FindIndex( List<FileInfo> lstFiles, string sFileName )
        {
            for( var i = 0 ; i < lstFiles.Count ; i++ )
            {
                if( lstFiles[ i ].FullName.ToUpper() == sFileName.ToUpper() )
                {
                    return i;
                }
            }
            throw new ArgumentException( "The specified file does not exist in the list" );
        }

        /// <summary>
        /// Appends one event as a grid row and colours its Loss and Refl cells. Values are added in
        /// the data source's column order: number, attenuation coefficient, lead-in loss, icon,
        /// threshold status, auto or manual, type text, distance, reflectance, loss, comment.
        /// Reordering these adds breaks the columns. The row is shown 1-based, so nIndex 0 appears
        /// as 1.
        /// </summary>
        public void FormatEvent( CTrace oCurrentTrace, CEvent oEvent, Int32 nIndex )
        {
            var lstData = new ArrayList();
            var clrLossBack = Color.White;
            var clrReflBack = Color.White;

            lstData.Add( nIndex + 1 );

            String sPasteOffSymbol;

            // The coefficient column is filled only when the coefficient is positive and the
            // lead-in loss is non-zero. Otherwise the cell is null.
            if( oEvent.AttenuationCoef > 0 )
            {
                sPasteOffSymbol = String.Empty;
                if( nIndex > 0 )
                {
                    // This reads oCurrentTrace.Events at nIndex rather than oEvent, so callers
                    // must pass the event that sits at that index. For example, with a minimum
                    // distance of 100 and events at 1000 and 1050, the gap of 50 is below the
                    // minimum and " *" is appended.
                    if( ( oCurrentTrace.Events[ nIndex ].Location - oCurrentTrace.Events[ nIndex - 1 ].Location ) <
                            General.GetMinimumDistance( oCurrentTrace.Wavelength , oCurrentTrace.FiberType ) )
                        sPasteOffSymbol = " *";
                }
                else
                {
                    // The first event is measured from distance zero, since it has no previous
                    // event.
                    if( oCurrentTrace.Events[ nIndex ].Location < General.GetMinimumDistance( oCurrentTrace.Wavelength , oCurrentTrace.FiberType ) )
                        sPasteOffSymbol = " *";
                }

                // The stored coefficient is divided by 1000 for display, so 350 shows as 0.35, or
                // as "0.35 *" when flagged.
                if( oEvent.LeadinLoss != 0.0 )
                    lstData.Add( ( oEvent.AttenuationCoef / 1000.0f ) + sPasteOffSymbol );
                else
                    lstData.Add( null );
            }
            else
            {
                // Coefficient does not exist
                lstData.Add( null );
            }

            if( oEvent.LeadinLoss != 0.0 )
                lstData.Add( oEvent.LeadinLoss );
            else
                lstData.Add( null );

            lstData.Add( FindEventTypeBmp( oEvent ) );

            // The status column and the cell colours are set only when a pass or marginal
            // threshold is in use. Otherwise both cells stay white. Fail outranks Marginal, which
            // outranks Pass, across loss and reflectance together. For example, loss Pass with
            // reflectance Fail shows Fail.
            if( oEvent.Trace.UsePassEventThreshold || oEvent.Trace.UseMarginalEventThreshold )
            {
                if( oEvent.LossThresholdState == ThresholdStates.Fail || oEvent.ReflThresholdState == ThresholdStates.Fail )
                    lstData.Add( Resources.Trace_Fail );
                else if( oEvent.LossThresholdState == ThresholdStates.Marginal || oEvent.ReflThresholdState == ThresholdStates.Marginal )
                    lstData.Add( Resources.Trace_Marginal );
                else if( oEvent.LossThresholdState == ThresholdStates.Pass || oEvent.ReflThresholdState == ThresholdStates.Pass )
                    lstData.Add( Resources.Trace_Pass );
                else
                    lstData.Add( null );

                switch( oEvent.LossThresholdState )
                {
                    case ThresholdStates.Pass : clrLossBack = clrPass;
                        break;
                    case ThresholdStates.Fail : clrLossBack = clrFail;
                        break;
                    case ThresholdStates.Marginal : clrLossBack = clrMarginal;
                        break;
                }
                switch( oEvent.ReflThresholdState )
                {
                    case ThresholdStates.Pass : clrReflBack = clrPass;
                        break;
                    case ThresholdStates.Fail : clrReflBack = clrFail;
                        break;
                    case ThresholdStates.Marginal : clrReflBack = clrMarginal;
                        break;
                }
            }
            else
                lstData.Add( null );

            if( oEvent.SoftwareCreated ) // Automatic
                lstData.Add( Resources.Event_Auto );
            else
                lstData.Add( Resources.Event_Manual );

            // sType is a format string, and its placeholder is filled with the reflective text at
            // the final Format call. A gainer replaces the type text. A type not listed leaves it
            // empty, which produces an empty cell.
            var sType = string.Empty;
            switch( oEvent.Type )
            {
                case EventTypes.TwoPoint : 
                    sType = Resources.Event_TwoPoint;
                    break;
                case EventTypes.Single : 
                    sType = Resources.Event_Single;
                    break;
                case EventTypes.Multiple : 
                    sType = Resources.Event_Multiple;
                    break;
                case EventTypes.Start : 
                    sType = Resources.Event_Start;
                    break;
                case EventTypes.End : 
                    sType = Resources.Event_End;
                    break;
            }
            String sRefl;
            if( oEvent.IsReflective )
                sRefl = Resources.Event_Reflective;
            else
                sRefl = Resources.Event_NonReflective;

            if( oEvent.IsGainer ) 
                sType = Resources.Event_Gainer;

            lstData.Add( String.Format( sType , sRefl ) );

            // The location is converted to the current units and formatted with grouping and one
            // decimal. For example, 12345.67 gives "12,345.7", followed by the trace's short unit
            // name.
            lstData.Add( String.Format( Resources.Message_DistanceAndUnit , ( (Distance)oEvent.Location ).InCurrentUnits.ToString( "#,##0.0" ) , GetLocalizedShortDistanceUnit( oEvent.Trace.DistanceUnits ) ) );

            if( oEvent.IsReflective )
                lstData.Add( oEvent.Reflectance );
            else
                lstData.Add( null );

            // The loss of an End event is shown only when the trace has a receive cable.
            if( oEvent.Type != EventTypes.End || oCurrentTrace.ReceiveCable )
                lstData.Add( oEvent.Loss );
            else
                lstData.Add( null );

            lstData.Add( oEvent.Comment );

            // The new data row's index is reused to address tblEvents, so grid rows must stay in
            // step with data source rows.
            var oRow = dataSourceEvents.Rows.Add( lstData.ToArray() );

            // The normal back colour is always written, even when white. The selected appearance
            // is changed only for coloured cells, so a selected row keeps its threshold colour
            // with black text.
            tblEvents.Rows[ oRow.Index ].Cells[ "Loss" ].Appearance.BackColor = clrLossBack;

            if( clrLossBack != Color.White )
            {
                tblEvents.Rows[ oRow.Index ].Cells[ "Loss" ].SelectedAppearance.BackColor = clrLossBack;
                tblEvents.Rows[ oRow.Index ].Cells[ "Loss" ].SelectedAppearance.ForeColor = Color.Black;
            }
            tblEvents.Rows[ oRow.Index ].Cells[ "Refl" ].Appearance.BackColor = clrReflBack;

            if( clrReflBack != Color.White )
            {
                tblEvents.Rows[ oRow.Index ].Cells[ "Refl" ].SelectedAppearance.BackColor = clrReflBack;
                tblEvents.Rows[ oRow.Index ].Cells[ "Refl" ].SelectedAppearance.ForeColor = Color.Black;
            }
        }

        /// <summary>
        /// Builds a wildcard pattern for finding related trace files from a path. For
        /// "abc_S12.s13", the last eight characters are "_S12.s13". Dropping four leaves "_S12",
        /// and its first two letters "_S" give "*_S*". That pattern lacks ".s13", so ".s13" is
        /// appended when the file is structured, giving "*_S*.s13".
        /// </summary>
        public String GetFilter( String sFullFilePath )
        {
            var sFileExtension = Path.GetExtension( sFullFilePath );
            String sFind = null;
            String sName = null;

            // The length guard keeps the Substring call from reaching before the start of the
            // string. Shorter paths just use "*" plus the extension.
            if( sFullFilePath.Length >= 8 )
            {
                var sWithoutextension = sFullFilePath.Substring( sFullFilePath.Length - 8 );
                sName = sWithoutextension.Remove( sWithoutextension.Length - 4 );
                // Remove(2) keeps the first two characters of the four taken from before the
                // extension.
                var sSubSnippet = sName.ToUpper().Remove( 2 );

                if( sSubSnippet == "_S" )
                {
                    sFind = new StringBuilder("*").Append(sSubSnippet).Append("*").ToString();
                }
                else
                {
                    switch( sFileExtension.ToUpper() )
                    {
                    // The .S13 and .S15 extensions share one pattern, as do .M85 and .M13, so
                    // either extension in a pair finds the other.
                    case ".S13" :
                    case ".S15" :
                        sFind = "*.s1*";
                        break;
                    case ".M85" :
                    case ".M13" :
                        sFind = "*.m*";
                        break;
                    default:
                		sFind = new StringBuilder("*").Append(sFileExtension).ToString();
                        sName = null;
                        break;
                    }
                }
            }
            else
            {
            	sFind = new StringBuilder("*").Append(sFileExtension).ToString();
            }

            // The Contains test is case-sensitive and uses the extension as written. Plain "*"
            // plus extension patterns always contain it, so only the "_S" and grouped patterns can
            // have the extension appended.
            if( !sFind.Contains( sFileExtension ) )
            {
                if (OTDRUtil.GetOTDRFileFormat(sFullFilePath) == OTDRFileFormat.Structured)
                {
                	sFind += sFileExtension;
                }
            }
            return sFind;
        }

        /// <summary>
        /// Maps a distance unit to its short localised label. A unit not listed returns an empty
        /// string.
        /// </summary>
        public static String GetLocalizedShortDistanceUnit( DistanceUnitTypes dUnit )
        {
            var sDistanceUnit = String.Empty;
            switch( dUnit )
            {
               case DistanceUnitTypes.Kilometers : sDistanceUnit = Resources.DistaceUnit_KilometerShort;
                    break;
                case DistanceUnitTypes.Miles : sDistanceUnit = Resources.DistanceUnit_Miles_Short;
                    break;
                case DistanceUnitTypes.Kilofeet : sDistanceUnit = Resources.DistanceUnit_Kilofeet_Short;
                    break;
                case DistanceUnitTypes.Meters : sDistanceUnit = Resources.DistanceUnit_Meter_Short;
                    break;
                case DistanceUnitTypes.Millimeters : sDistanceUnit = Resources.DistanceUnit_Millimeter_Short;
                    break;
                case DistanceUnitTypes.Feet : sDistanceUnit = Resources.DistanceUnit_Feet_Short;
                    break;
            }
            return sDistanceUnit;
        }

        /// <summary>
        /// Lists only forward traces from the graph. Reverse traces, such as those opened as a
        /// baseline, are left out.
        /// </summary>
        public List<FileItem> GetMainFiles()
        {
            var list = new List<FileItem>();
            for( var i = 0 ; i < TraceMainGraph.Traces.Count ; i++ )
            {
                var trace = (CDrawnTrace)TraceMainGraph.Traces[ i ];
                if( trace.TraceMode == TraceModes.Forward )
                    list.Add( new FileItem( ResultsItemType.Trace , trace.Filename ) );
            }
            return list;
        }

        public void LoadFile( FileItem fi )
        {
            DoOpenTrace( fi.FileName , TraceModes.Forward );
        }

        /// <summary>
        /// Replaces the file list with the given items and opens only the first one, as a forward
        /// trace. An empty list clears Files and opens nothing.
        /// </summary>
        public void LoadFiles( List<FileItem> list )
        {
            Files.Clear();
            for( var i = 0 ; i < list.Count; i++ )
                Files.Add( list[ i ] );

            if( Files.Count > 0 )
                DoOpenTrace( Files[ 0 ].FileName , TraceModes.Forward );
        }

        /// <summary>
        /// Selects and activates one grid row and moves the graph to the same event. nIndex is used
        /// for both the grid row and the active trace's event list, so the grid must list the
        /// events in trace order.
        /// </summary>
        public void MoveToNextEvent( Int32 nIndex )
        {
            tblEvents.Selected.Rows.Clear();
            tblEvents.Selected.Rows.Add( tblEvents.Rows[ nIndex ] );
            tblEvents.Rows[ nIndex ].Activate();
            cTraceMainGraph.MoveToEvent( mTraces.ActiveTrace.Events[ nIndex ].Location );
        }

        /// <summary>
        /// Opens a trace from the tree item in reverse mode and then selects the tab of trace index
        /// 0. HighlightedItem counts from 1, and 0 means nothing is highlighted. In that case the
        /// first trace file in the item is used. A highlighted item that is not a trace leaves the
        /// filename empty, and nothing opens.
        /// </summary>
        public void OpenAsBaseline( TreeItem item )
        {
            if( item.HasTrace )
            {
                var filename = String.Empty;
                // Base this on selection.  If the Results grid is visible
                // use the highlighted file.  Other wise select the first trace
                if( item.HighlightedItem > 0 )
                {
                    var fi = item.Files[ item.HighlightedItem - 1 ];
                    if( fi.IsTrace )
                        filename = fi.FileName;

                }
                else if( item.Files.Count > 0 )
                {
                    var i = 0;
                    // Skips non-trace files to reach the first trace file in the item.
                    while( i < item.Files.Count && !item.Files[ i ].IsTrace )
                    {
                        i++;
                    }
                    filename = item.Files[ i ].FileName;
                }

                if( filename.Length > 0 )
                {
                    DoOpenTrace( filename , TraceModes.Reverse );
                    // After the reverse open, trace 0 becomes active. The loop then finds the tab
                    // whose index matches and selects it, so the tab strip agrees with the active
                    // trace.
                    mTraces.ActiveTraceIndex = 0;
                    for (var i = 0;i<tabControlTraces.Tabs.Count;i++)
                    {
                        if (tabControlTraces.Tabs[i].Index == mTraces.ActiveTraceIndex)
                        {
                            tabControlTraces.SelectedTab = tabControlTraces.Tabs[i];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves the first graph trace whose file name equals sFile exactly, with case-sensitive
        /// string equality. When no trace matches, nothing is saved and no error is raised.
        /// </summary>
        public void SaveFile( String sFile )
        {
            CTrace oTrace = null;
            for( var i = 0 ; i < cTraceMainGraph.Traces.Count ; i++ )
            {
                if( cTraceMainGraph.Traces[ i ].Filename == sFile )
                {
                    oTrace = cTraceMainGraph.Traces[ i ];
                    break;
                }
            }

            if( oTrace != null )
                DoSave( oTrace );
        }

        public void SaveFiles()
		{
			// Reuses the toolbar save handler with null sender and arguments, so that handler must
			// not depend on either.
			saveToolStripButton_Click( null , null );
		}

        public void SaveFileAs(Int32 nDialogStyle)
        {
            // Saves the active trace through DoSaveAs, passing the negation of IsStructuredData
            // along with the caller's dialog style.
            DoSaveAs( mTraces.ActiveTrace , !IsStructuredData , nDialogStyle );
        }

        /// <summary>
        /// Stores the new unit as an integer in settings and calls DoInit only when the stored
        /// value actually changed. Selecting the current unit again does not rebuild the view.
        /// </summary>
        public void SetDistanceUnits( DistanceUnitTypes units )
        {
            var previous = Settings.Default.DistanceUnit;
            Settings.Default.DistanceUnit = (int)units;
            if( previous != Settings.Default.DistanceUnit )
                DoInit();
        }
        #endregion
    }
}
