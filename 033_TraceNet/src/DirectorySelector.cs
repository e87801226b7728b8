/*
 * Folder picker drop-down: lists the folder shown by a DirectoryView and each folder above it,
 * indented by depth, and draws them itself. Choosing an entry is left to the owner's
 * SelectedIndexChanged handler; ReinitRequired asks the owner to rebuild its view when the folder
 * it shows is gone.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Jalvinor.Windows;

public class DirectorySelector : ComboBox
{
    private DirectoryView mActiveDirectory;
    private bool mbFilling;

    /// <summary>Raised when the shown folder no longer exists and the view must be rebuilt.</summary>
    public event EventHandler ReinitRequired;

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DirectoryView ActiveDirectory
    {
        get { return mActiveDirectory; }
        set
        {
            if (mActiveDirectory != null)
                mActiveDirectory.ListChanged -= new ListChangedEventHandler(ActiveDirectory_ListChanged);
            mActiveDirectory = value;
            if (mActiveDirectory != null)
                mActiveDirectory.ListChanged += new ListChangedEventHandler(ActiveDirectory_ListChanged);
            FillItems();
        }
    }

    private void ActiveDirectory_ListChanged(object sender, ListChangedEventArgs e)
    {
        if (e.ListChangedType == ListChangedType.Reset)
            FillItems();
    }

    private void FillItems()
    {
        BeginUpdate();
        Items.Clear();
        if (mActiveDirectory != null && mActiveDirectory.FileView != null)
        {
            DirectoryInfo current = new DirectoryInfo(mActiveDirectory.FileView.FullName);
            if (!current.Exists)
            {
                EndUpdate();
                if (ReinitRequired != null)
                    ReinitRequired(this, EventArgs.Empty);
                return;
            }
            int nDepth = 0;
            for (DirectoryInfo dir = current.Parent; dir != null; dir = dir.Parent)
                nDepth++;
            int nIndex = nDepth;
            for (DirectoryInfo dir = current; dir != null; dir = dir.Parent)
                Items.Insert(0, new DrawnDirectoryItem(dir, nIndex--));
            mbFilling = true;
            SelectedIndex = Items.Count - 1;
            mbFilling = false;
        }
        EndUpdate();
    }

    /// <summary>Selecting the shown folder while the list is rebuilt is not a user choice.</summary>
    protected override void OnSelectedIndexChanged(EventArgs e)
    {
        if (!mbFilling)
            base.OnSelectedIndexChanged(e);
    }

    protected override void OnMeasureItem(MeasureItemEventArgs e)
    {
        e.ItemHeight = Font.Height + 4;
        base.OnMeasureItem(e);
    }

    protected override void OnDrawItem(DrawItemEventArgs e)
    {
        e.DrawBackground();
        if (e.Index >= 0 && e.Index < Items.Count)
        {
            DrawnDirectoryItem item = Items[e.Index] as DrawnDirectoryItem;
            string sText = item != null ? item.ToString() : Items[e.Index].ToString();
            int nIndent = (item != null && (e.State & DrawItemState.ComboBoxEdit) == 0) ? item.Depth * 10 : 0;
            using (Brush brush = new SolidBrush(e.ForeColor))
            {
                e.Graphics.DrawString(sText, e.Font, brush, e.Bounds.X + 2 + nIndent, e.Bounds.Y + 2);
            }
        }
        e.DrawFocusRectangle();
        base.OnDrawItem(e);
    }
}

/// <summary>
/// One folder entry of a DirectorySelector, with its depth below the root.
/// </summary>
public class DrawnDirectoryItem
{
    private readonly DirectoryInfo mDirectory;
    private readonly int mnDepth;

    public DrawnDirectoryItem(DirectoryInfo directory, int nDepth)
    {
        mDirectory = directory;
        mnDepth = nDepth;
    }

    public DirectoryInfo Directory
    {
        get { return mDirectory; }
    }

    public int Depth
    {
        get { return mnDepth; }
    }

    public override string ToString()
    {
        return mDirectory.Parent == null ? mDirectory.FullName : mDirectory.Name;
    }
}
