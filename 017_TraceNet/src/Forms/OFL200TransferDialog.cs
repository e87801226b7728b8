/*
 * Lets the user pick a serial port, connects an OFL200 device object on it, lists the file names
 * it reports and copies the checked ones to a chosen folder. Before saving, it can overwrite
 * cable, site, operator and comment fields and rename each file with a running fiber number. The
 * device's Connected and Disconnected events drive the file list: connecting fills it and enables
 * transfer, while disconnecting clears it and shows a warning tooltip. A transfer runs on a worker
 * thread that sends every UI change back through Invoke and checks mbCanceled between files.
 * mbAllowExit blocks closing while that thread runs, and the last port and destination folder are
 * kept in Settings, which are saved on close.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinListView;
using Jalvinor.Devices.OFL200.Communications;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.TestData;

namespace Trace_Net.Forms
{
  public partial class OFL200TransferDialog : BaseForm
  {
    #region Fields

    /// <summary>
    /// The single device link for the dialog's lifetime; TryToConnect reuses it for every port and
    /// OnClosed disconnects it.
    /// </summary>
    private OFL200 mOFL200 = new OFL200();

    /// <summary>
    /// Cleared by SetStartCopyState and set again by SetCopyCompleteState; while false, OnClosing
    /// refuses to close the dialog.
    /// </summary>
    private bool mbAllowExit = true;
    /// <summary>
    /// Set on the UI thread by the status bar Cancel button and read by the worker before each
    /// file, so the file in progress still finishes.
    /// </summary>
    private bool mbCanceled = false;

    #endregion

    #region CTOR(s)
    
    public OFL200TransferDialog()
    {
      InitializeComponent();

      //Initalize the images that we are going to use.
      this.imageList1.Images.Add( global::Trace_Net.Properties.Resources.App );

      //Hook up the device events...
      this.mOFL200.OFL200Connected += new DeviceConnectedEvent( mOFL200_OFL200Connected );
      this.mOFL200.OFL200Disconnected += new DeviceConnectedEvent( mOFL200_OFL200Disconnected );

      // The status panel starts at the ready text, the same text SetCopyCompleteState restores
      // after a transfer.
      this.ultraStatusBar1.Panels[ "Status" ].Text = global::Trace_Net.Properties.Resources.OFL200Transfer_TransferState_Ready;
    }

    #endregion

    #region Event Handlers

    protected override void OnClosing( System.ComponentModel.CancelEventArgs e )
    {
      base.OnClosing( e );

      // mbAllowExit is false only between SetStartCopyState and SetCopyCompleteState, so a close
      // requested during a transfer is refused.
      e.Cancel = !this.mbAllowExit;

      //If we are not allowed to close (downloading) sound a beep!
      if ( e.Cancel )
      {
        System.Media.SystemSounds.Beep.Play();
      }
    }

    protected override void OnClosed( EventArgs e )
    {
      // Settings are saved after the link is closed; they hold the port stored by TryToConnect and
      // the folder chosen in lblDestPreview_EditorButtonClick.
      this.mOFL200.Disconnect();

      // save the settings
      global::Trace_Net.Properties.Settings.Default.Save();
      
      base.OnClosed( e );
    }

    /// <summary>
    /// This handles all of the initial device setup
    /// </summary>
    /// <param name="e"></param>
    protected override void OnLoad( EventArgs e )
    {
      base.OnLoad( e );

      //Setup the serial ports
      foreach ( string sPort in System.IO.Ports.SerialPort.GetPortNames() )
      {
        // Rows go into the data source bound to cmbSerialPorts, so a row's Index matches the combo
        // row's index; TryToConnect relies on the same mapping.
        UltraDataRow oFoundRow = dataSourceSerialPorts.Rows.Add( new object[] { sPort } );

        //If it is the last port the user has selected, then default to that one.
        if ( sPort == global::Trace_Net.Properties.Settings.Default.OFL200_LastSerialPort )
        {
          cmbSerialPorts.SelectedRow = cmbSerialPorts.Rows[ oFoundRow.Index ];
        }
      }

      //If we haven't setup the desitination yet... do it now.
      if ( global::Trace_Net.Properties.Settings.Default.LastDesktopDirectory == string.Empty )
      {
        // On first use this falls back to the user's Documents folder, so a transfer has a target
        // path.
        global::Trace_Net.Properties.Settings.Default.LastDesktopDirectory = Environment.GetFolderPath( Environment.SpecialFolder.Personal );
      }

      //Set the preview label.
      this.lblDestPreview.Value = "<a href=\"" + global::Trace_Net.Properties.Settings.Default.LastDesktopDirectory + "\">" + global::Trace_Net.Properties.Settings.Default.LastDesktopDirectory + "</a>";

      // The link label shows the path as formatted text, with the path as both link target and
      // text, and the tooltip repeats the full path.
      this.toolTipHelpMessages.GetUltraToolTip( this.lblDestPreview ).ToolTipText = global::Trace_Net.Properties.Settings.Default.LastDesktopDirectory;
    }

    #endregion
    
    #region Methods

    private void mOFL200_OFL200Connected( EventArgs e )
    {
      // Called straight from the device event; DeviceConnected itself routes only its failure path
      // through Invoke.
      DeviceConnected();
    }

    private void mOFL200_OFL200Disconnected( EventArgs e )
    {
      //This method will be called from a seperate thread...
      if ( this.InvokeRequired )
      {
        this.Invoke( ( MethodInvoker ) delegate()
                                       {
                                         DeviceDisconnected();
                                       } );
      }
      else
      {
        DeviceDisconnected();
      }
    }

    private void btnTransfer_Click( object sender, EventArgs e )
    {
      // The flag is cleared before starting so that a cancel from the previous run does not stop
      // this one.
      this.mbCanceled = false;

      //Do this on another thread.
      System.Threading.Thread oThread = new System.Threading.Thread( DoDownloadFile );
      // The thread gets a two-item array: the live checked-items collection and the destination
      // folder as it is now, so a later folder change does not affect this run.
      oThread.Start( new object[] { lstFiles.CheckedItems, global::Trace_Net.Properties.Settings.Default.LastDesktopDirectory } );
    }

    /// <summary>
    /// Rebuilds the file list from the device. If GetFileNames throws, the dialog is put in the
    /// disconnected state and the error is logged instead of being raised.
    /// </summary>
    private void DeviceConnected()
    {
      this.lstFiles.Items.Clear();

      string[] sFileNames = null;

      try
      {
        sFileNames = mOFL200.GetFileNames();
      }
      catch ( Exception ex )
      {
        //If we get an error, it means that most likely the device has either NEVER been connected or disconnected.
        if ( this.InvokeRequired )
        {
          this.Invoke( ( MethodInvoker ) delegate()
                                         {
                                           DeviceDisconnected();
                                         } );
        }
        else
        {
          DeviceDisconnected();
        }

        ExceptionHandler.Log( ex );

        return;
      }

      foreach ( string sFileName in sFileNames )
      {
        UltraListViewItem oAddedItem = new UltraListViewItem( sFileName );
        // Value holds the device file name, which GeneratePreview reads back; DoDownloadFile reads
        // Text, which holds the same string.
        oAddedItem.Value = sFileName;

        //Clone the same image so we know which one are files... ;^)
        oAddedItem.Appearance.Image = global::Trace_Net.Properties.Resources.App;

        this.lstFiles.Items.Add( oAddedItem );
      }

      // With zero files both controls stay disabled, so an empty device offers nothing to check or
      // transfer.
      this.grpOFL200Files.Enabled = ( sFileNames.Length > 0 );
      this.btnTransfer.Enabled = ( sFileNames.Length > 0 );

      //Hide the tooltip if possible
      {
        // The no-device warning enabled by DeviceDisconnected is switched off and hidden once a
        // device answers.
        Infragistics.Win.UltraWinToolTip.UltraToolTipInfo oControlTip = toolTipHelpMessages.GetUltraToolTip( cmbSerialPorts );
        oControlTip.Enabled = Infragistics.Win.DefaultableBoolean.False;

        toolTipHelpMessages.HideToolTip();
      }
    }

    /// <summary>
    /// Returns the dialog to the no-device state: an empty list, no transfer, and a warning tooltip
    /// on the port combo.
    /// </summary>
    private void DeviceDisconnected()
    {
      //Clear current data.
      this.lstFiles.Items.Clear();

      //Disable the remaining contols.
      this.grpOFL200Files.Enabled = false;
      this.btnTransfer.Enabled = false;

      //Update the tooltip data.
      Infragistics.Win.UltraWinToolTip.UltraToolTipInfo oControlTip = toolTipHelpMessages.GetUltraToolTip( cmbSerialPorts );

      // The warning text replaces the combo's tooltip and stays enabled until DeviceConnected
      // disables it.
      oControlTip.ToolTipText = global::Trace_Net.Properties.Resources.Warn_OFL200_NoDeviceFound;
      this.toolTipHelpMessages.AutoPopDelay = 0;
      oControlTip.Enabled = Infragistics.Win.DefaultableBoolean.True;

      //Find the point in which we are going to display it
      Point oShowPoint = this.cmbSerialPorts.PointToScreen( new Point( this.cmbSerialPorts.Width / 2, 0 ) );

      //Display the tooltip.
      this.toolTipHelpMessages.ShowToolTip( cmbSerialPorts, true, oShowPoint );
    }

    /// <summary>
    /// Thread entry point for btnTransfer_Click. Element 1 is the destination folder, and the whole
    /// array is passed on so that the worker overload reads element 0, the checked items.
    /// </summary>
    private void DoDownloadFile( object oParamaters )
    {
      object[] oParameterArray = ( object[] ) oParamaters;
      string sPath = ( string ) oParameterArray[ 1 ];

      DoDownloadFile( oParameterArray, sPath );
    }

    /// <summary>
    /// Downloads each checked file, in list order, to sPath. The UI is locked first and unlocked on
    /// every exit path; when the folder is missing and the user picks another, the recursive call
    /// takes over the unlocking.
    /// </summary>
    private void DoDownloadFile( object[] input, string sPath )
    {
      if ( this.InvokeRequired )
      {
        this.Invoke( ( MethodInvoker ) delegate()
                                       {
                                         this.SetStartCopyState();
                                       } );
      }
      else
      {
        SetStartCopyState();
      }

      //Extract the basic inputs; if there is some issue... warn the user.
      uint iLastBaseFiberNum = 0;
      try
      {
        // The start number is parsed only when renaming is on, where an empty or non-numeric value
        // aborts the whole transfer with the parse error. Negative or too large values land in the
        // OverflowException branch.
        iLastBaseFiberNum = checkFiberName.Checked ? Convert.ToUInt32( inputFiberNum.Text ) : 0;
      }
      catch ( FormatException )
      {
        MessageBox.Show( global::Trace_Net.Properties.Resources.Error_Parse_FiberNum );

        if ( this.InvokeRequired )
        {
          this.Invoke( ( MethodInvoker ) delegate()
                                         {
                                           this.SetCopyCompleteState();
                                         } );
        }
        else
        {
          SetCopyCompleteState();
        }

        return;
      }
      catch ( OverflowException )
      {
        MessageBox.Show( global::Trace_Net.Properties.Resources.Error_Parse_FiberNum );

        if ( this.InvokeRequired )
        {
          this.Invoke( ( MethodInvoker ) delegate()
                                         {
                                           this.SetCopyCompleteState();
                                         } );
        }
        else
        {
          SetCopyCompleteState();
        }

        return;
      }
      catch
      {
        MessageBox.Show( global::Trace_Net.Properties.Resources.Error_Parse_FiberNum );

        if ( this.InvokeRequired )
        {
          this.Invoke( ( MethodInvoker ) delegate()
                                         {
                                           this.SetCopyCompleteState();
                                         } );
        }
        else
        {
          SetCopyCompleteState();
        }

        return;
      }

      try
      {
        // Each pass handles one checked item: progress, fetch, optional field overrides, optional
        // rename, then save.
        foreach ( UltraListViewItem oFileName in ( UltraListViewCheckedItemsCollection ) input[ 0 ] )
        {
          if ( this.mbCanceled )
          {
            break;
          }

          string sFileName = oFileName.Text;

          // UpdateUI bumps the progress bar before the download, so while the nth file is fetched
          // the bar shows n out of the checked count.
          if ( this.InvokeRequired )
          {
            this.Invoke( ( MethodInvoker ) delegate()
            {
              this.UpdateUI( sFileName );
            } );
          }
          else
          {
            this.UpdateUI( sFileName );
          }

          //Get the file
          CTrace oFile = mOFL200.GetFile( sFileName );

          // Each field override applies only when its check box is set; unchecked fields keep the
          // values read from the device file.
          if ( checkCableID.Checked )
          {
            oFile.CableID = inputCableID.Text;
          }
          if ( checkComments.Checked )
          {
            oFile.Comment = inputComment.Text;
          }
          if ( checkFarSite.Checked )
          {
            oFile.FarSite = inputFarSite.Text;
          }
          if ( checkTestedBy.Checked )
          {
            oFile.Operator = inputTestedBy.Text;
          }
          if ( checkTestSite.Checked )
          {
            oFile.NearSite = inputTestSite.Text;
          }
          if ( checkFiberName.Checked )
          {
            // Post-increment gives the first renamed file the typed start number and each later
            // one the next number; for example, start 7 with three checked files gives 7, 8 and 9.
            oFile.Filename = General.GenLegacyFilename( oFile, inputFiberName.Text, iLastBaseFiberNum++ );
          }

          //Save it
          try
          {
            // The file keeps its device name unless renamed above, and is written directly into
            // sPath.
            General.SaveFile( oFile, System.IO.Path.Combine( sPath, oFile.Filename ), false );
          }
          catch(System.IO.DirectoryNotFoundException)
          {
            //rethrow it so that we can resolve it.
            throw;
          }
          catch ( Exception ex )
          {
            ExceptionHandler.Log( ex );

            // Any other save error is logged and the user chooses: Yes goes on with the next file,
            // No stops the loop and leaves files already saved in place.
            DialogResult eResult = MessageBox.Show( global::Trace_Net.Properties.Resources.Error_OFL200_ErrorSave, global::Trace_Net.Properties.Resources.Error_Generic, MessageBoxButtons.YesNo );

            if ( eResult == DialogResult.No )
            {
              break;
            }
          }
        }
      }
      catch(System.IO.DirectoryNotFoundException)
      {
        // The missing-folder exception is rethrown from the per-file handler to reach this point.
        // The folder dialog is shown on the UI thread through Invoke, which blocks this worker
        // until the dialog closes.
        FolderBrowserDialog dlgFolder = new FolderBrowserDialog();
        dlgFolder.Description = global::Trace_Net.Properties.Resources.Error_OFL200_DirectoryMissing;
        DialogResult eResult = DialogResult.None;
        this.Invoke((EventHandler)delegate(object s, EventArgs ea)
        {
          eResult = dlgFolder.ShowDialog(this);
        });
        // Cancel in the folder dialog falls through to the unlock below without retrying.
        if (eResult != DialogResult.Cancel)
        {
          // The retry starts again from the first checked item and resets the progress bar; the
          // new folder is not written to Settings.
          DoDownloadFile(input, dlgFolder.SelectedPath);
          return;
        }
      }
      catch ( Exception ex )
      {
        // Any other failure, such as a failed GetFile, ends the loop, is logged and closes the
        // device link.
        ExceptionHandler.Log( ex );

        //Close the connetion; the device has probably crashed.
        mOFL200.Disconnect();
      }

      if ( this.InvokeRequired )
      {
        this.Invoke( ( MethodInvoker ) delegate()
                                       {
                                         this.SetCopyCompleteState();
                                       } );
      }
      else
      {
        SetCopyCompleteState();
      }
    }

    private void cmbSerialPorts_ValueChanged( object sender, EventArgs e )
    {
      TryToConnect();
    }

    private void lblDestPreview_EditorButtonClick( object sender, Infragistics.Win.UltraWinEditors.EditorButtonEventArgs e )
    {
      FolderBrowserDialog oDirectoryDlg = new FolderBrowserDialog();
      oDirectoryDlg.Description = global::Trace_Net.Properties.Resources.Message_OFL200_SelectPath;
      oDirectoryDlg.SelectedPath = global::Trace_Net.Properties.Settings.Default.LastDesktopDirectory;

      if ( oDirectoryDlg.ShowDialog() == DialogResult.OK )
      {
        this.lblDestPreview.Value = "<a href=\"" + oDirectoryDlg.SelectedPath + "\">" + oDirectoryDlg.SelectedPath + "</a>";
        global::Trace_Net.Properties.Settings.Default.LastDesktopDirectory = oDirectoryDlg.SelectedPath;

        this.toolTipHelpMessages.GetUltraToolTip( this.lblDestPreview ).ToolTipText = oDirectoryDlg.SelectedPath;
      }
    }

    private void btnSelectAll_Click( object sender, EventArgs e )
    {
      DoSelectAll();
    }

    private void btnSelectNone_Click( object sender, EventArgs e )
    {
      DoSelectNone();
    }

    private void TryToConnect()
    {
      // Nothing happens until a port is chosen. The current link is closed before connecting to
      // the chosen port, and the port name is stored for the next session.
      if ( cmbSerialPorts.SelectedRow != null )
      {
        if ( mOFL200 != null )
        {
          mOFL200.Disconnect();
        }

        // The combo row index maps one to one onto the data source row filled in OnLoad; cell 0 is
        // the SerialPort column.
        string sCurrentPort = ( string ) dataSourceSerialPorts.Rows[ cmbSerialPorts.SelectedRow.Index ].GetCellValue( 0 );

        Trace_Net.Properties.Settings.Default.OFL200_LastSerialPort = sCurrentPort;

        mOFL200.Connect( sCurrentPort );
      }
    }

    private void DoSelectNone()
    {
      foreach ( UltraListViewItem lstSelectedItem in this.lstFiles.Items )
      {
        lstSelectedItem.CheckState = CheckState.Unchecked;
      }
    }

    /// <summary>
    /// Shows the name the first renamed file would get, but only when files are listed, a start
    /// number is typed and renaming is on. The number is the start plus the list index of the
    /// selected item, or else of the first checked item; for example, start 10 and the item at
    /// index 3 gives 13. This matches the transfer numbering only when every earlier item is
    /// checked.
    /// </summary>
    private void GeneratePreview()
    {
      if ( this.lstFiles.Items.Count > 0 && this.inputFiberNum.Text != string.Empty && this.checkFiberName.Checked )
      {
        try
        {
          uint iFiberNumber = Convert.ToUInt32( this.inputFiberNum.Text );

          //Attempt to get the name from the current selection
          if ( this.lstFiles.SelectedItems.Count > 0 )
          {
            string sFileName = ( string ) this.lstFiles.SelectedItems[ 0 ].Value;

            // iOutputType comes from the two characters after the first one in the third
            // underscore-separated part of the device name; for example, a third part "x12" gives
            // 12. Names with fewer parts, or with non-numeric characters there, throw and clear
            // the preview.
            string[] aParts = sFileName.Split( '_' );
            iFiberNumber += ( uint ) this.lstFiles.SelectedItems[ 0 ].Index;
            int iOutputType = int.Parse( aParts[ 2 ].Substring( 1, 2 ) );

            this.txtPreview.Text = General.GenLegacyFilename( iOutputType, FiberTypes.None, this.inputFiberName.Text, iFiberNumber );
          }
          else
            if ( this.lstFiles.CheckedItems.Count > 0 )
            {
              string sFileName = ( string ) this.lstFiles.CheckedItems[ 0 ].Value;

              string[] aParts = sFileName.Split( '_' );

              iFiberNumber += ( uint ) this.lstFiles.CheckedItems[ 0 ].Index;
              int iOutputType = int.Parse( aParts[ 2 ].Substring( 1, 2 ) );

              this.txtPreview.Text = General.GenLegacyFilename( iOutputType, FiberTypes.None, this.inputFiberName.Text, iFiberNumber );
            }
            else
            {
              this.txtPreview.Text = string.Empty;
            }
        }
        catch
        {
          this.txtPreview.Text = string.Empty;
        }
      }
      else
      {
        this.txtPreview.Text = string.Empty;
      }
    }

    private void DoSelectAll()
    {
      foreach ( UltraListViewItem lstSelectedItem in this.lstFiles.Items )
      {
        lstSelectedItem.CheckState = CheckState.Checked;
      }
    }

    private void SetStartCopyState()
    {
      this.mbAllowExit = false;

      this.grpOFL200Files.Enabled = false;
      this.grpSettings.Enabled = false;
      this.grpRenameOptions.Enabled = false;
      this.btnExit.Enabled = false;
      this.btnTransfer.Enabled = false;

      this.ultraStatusBar1.Panels[ "Cancel" ].Visible = true;
      this.ultraStatusBar1.Panels[ "TransferProgress" ].Visible = true;
      // The maximum is the checked count at the start of the transfer, matching the one increment
      // UpdateUI makes per file.
      this.ultraStatusBar1.Panels[ "TransferProgress" ].ProgressBarInfo.Maximum = this.lstFiles.CheckedItems.Count;
      this.ultraStatusBar1.Panels[ "TransferProgress" ].ProgressBarInfo.Value = 0;
    }

    private void SetCopyCompleteState()
    {
      // Undoes SetStartCopyState; it is also used on the parse-failure exits, so every exit path
      // unlocks the controls.
      this.mbAllowExit = true;

      this.ultraStatusBar1.Panels[ "Status" ].Text = global::Trace_Net.Properties.Resources.OFL200Transfer_TransferState_Ready;
      this.ultraStatusBar1.Panels[ "TransferProgress" ].Visible = false;
      this.ultraStatusBar1.Panels[ "Cancel" ].Visible = false;

      this.grpOFL200Files.Enabled = ( this.lstFiles.Items.Count > 0 );
      this.btnExit.Enabled = true;
      this.grpSettings.Enabled = true;
      this.grpRenameOptions.Enabled = true;
      this.btnTransfer.Enabled = ( this.lstFiles.Items.Count > 0 );
    }

    private void UpdateUI( string sFileName )
    {
      // The Downloading resource is a format string that takes the file name; Refresh forces an
      // immediate repaint from inside the Invoke call.
      this.ultraStatusBar1.Panels[ "Status" ].Text = string.Format( global::Trace_Net.Properties.Resources.OFL200Transfer_TransferState_Downloading, sFileName );
      this.ultraStatusBar1.Panels[ "TransferProgress" ].ProgressBarInfo.Value += 1;
      this.ultraStatusBar1.Refresh();
    }

    private void btnExit_Click( object sender, EventArgs e )
    {
      // During a transfer this button is disabled, and OnClosing would refuse the close anyway.
      this.Close();
    }

    private void btnRetryConnection_Click( object sender, EventArgs e )
    {
      // Reconnects on the currently selected port without changing the selection.
      TryToConnect();
    }

    /// <summary>
    /// Changes to the fiber number, the fiber name or the list selection all rebuild the preview.
    /// </summary>
    private void inputFiberNum_TextChanged( object sender, EventArgs e )
    {
      GeneratePreview();
    }

    private void inputFiberName_TextChanged( object sender, EventArgs e )
    {
      GeneratePreview();
    }

    private void checkFiberName_CheckedChanged( object sender, EventArgs e )
    {
      // Each check box only enables its input; DoDownloadFile reads the check box itself to decide
      // whether to apply the value.
      this.inputFiberName.Enabled = checkFiberName.Checked;
      this.inputFiberNum.Enabled = checkFiberName.Checked;
    }

    private void checkCableID_CheckedChanged( object sender, EventArgs e )
    {
      this.inputCableID.Enabled = checkCableID.Checked;
    }

    private void checkTestedBy_CheckedChanged( object sender, EventArgs e )
    {
      this.inputTestedBy.Enabled = checkTestedBy.Checked;
    }

    private void checkTestSite_CheckedChanged( object sender, EventArgs e )
    {
      this.inputTestSite.Enabled = checkTestSite.Checked;
    }

    private void checkFarSite_CheckedChanged( object sender, EventArgs e )
    {
      this.inputFarSite.Enabled = checkFarSite.Checked;
    }

    private void checkComments_CheckedChanged( object sender, EventArgs e )
    {
      this.inputComment.Enabled = checkComments.Checked;
    }

    private void lstFiles_ItemSelectionChanged( object sender, Infragistics.Win.UltraWinListView.ItemSelectionChangedEventArgs e )
    {
      GeneratePreview();
    }

    private void ultraStatusBar1_ButtonClick(object sender, Infragistics.Win.UltraWinStatusBar.PanelEventArgs e)
    {
      // Only the Cancel panel is a button panel; the flag takes effect before the next file
      // starts.
      if (e.Panel.Key == "Cancel")
      {
        this.mbCanceled = true;
      }
    }

    #endregion
  }
}
