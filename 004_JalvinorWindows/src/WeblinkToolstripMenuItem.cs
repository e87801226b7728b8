/*
 * Turns a list of Weblink objects into menu items placed directly after a chosen anchor item on
 * the same ToolStrip, and raises MenuItemClicked with the Weblink behind the clicked item. The
 * anchor is assigned during designer initialization. EndInit then calls RebuildMenu, which
 * disposes earlier items, inserts one item per link, and records each item's Weblink in a
 * Hashtable. The click handler reads that table back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Jalvinor.Windows
{
    /// <summary>
    /// Item used to populate a menu of with several links to online sources
    /// which display at the same location as the defined "WeblinkItem";
    /// allowing selection of the desired location to view used to add
    /// the selected link.
    /// </summary>
    public class WeblinkToolstripMenuItem : System.ComponentModel.Component,
        System.ComponentModel.ISupportInitialize
    {
        /// <summary>
        /// The list exists only outside design mode, so Weblinks is null in the designer. The menu
        /// is built from whatever the list holds when EndInit runs.
        /// </summary>
        public WeblinkToolstripMenuItem()
        {
            if (!this.DesignMode)
                mList = new List<Weblink>();
        }

        public WeblinkToolstripMenuItem(System.ComponentModel.IContainer container)
       : this()
        {
            container.Add(this);
        }

        #region Properties
        [Description( "Specifies the menu item that is used as the Weblink parent.")]
        public ToolStripItem WeblinkItem
        {
            get { return mToolstripItem; }
            set
            {
                // Outside the designer the anchor can be assigned only between BeginInit and
                // EndInit, which is when designer-generated initialization sets it.
                if ( !this.DesignMode && !mbInitializing )
                    throw new System.ApplicationException(
                        "The 'Weblink item' can be only set in Design Mode");
                mToolstripItem = value;
            }
        }
        /// <summary>
        /// Provides access to the weblinks
        /// so the user can manipulate the list as required.
        /// </summary>
        [Browsable(false)]
        public List<Weblink> Weblinks { get { return mList; } }
        
        #endregion

        #region Event and Event handler
        public event EventHandler MenuItemClicked;

        /// <summary>
        /// Handles user selection of a weblink.
        /// </summary>
        protected void OnMenuItemClicked(object sender, EventArgs e)
        {
            // Handlers receive the selected Weblink as sender rather than this component, so they
            // can cast sender to Weblink and call Launch.
            if (MenuItemClicked != null)
            {
                ToolStripMenuItem mnuSelection = (ToolStripMenuItem)sender;
                MenuItemClicked(mitemMap[mnuSelection] as Weblink, e);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Removes the existing menu and rebuilds it from the supplied weblink list.
        /// </summary>
        private void RebuildMenu()
        {
            foreach (ToolStripItem item in mitemMap.Keys)
                item.Dispose();
            mitemMap.Clear();
            // The anchor itself is never clickable: it stays disabled and is shown only while
            // there is at least one link.
            mToolstripItem.Enabled = false;

            int nCounter = 1;
            // The 'weblink' item should be on the same menu as the
            // items produced by this class. Insert after
            // the weblink item.
            ToolStrip parent = this.mToolstripItem.Owner;
            // Links go at nIndex + 1, nIndex + 2 and so on, keeping list order. With the anchor at
            // index 3 and two links, they land at 4 and 5.
            int nIndex = parent.Items.IndexOf(mToolstripItem);
            if (mList.Count > 0)
                mToolstripItem.Visible = true;
            else
                mToolstripItem.Visible = false;
            foreach (Weblink link in mList)
            {
                ToolStripMenuItem mnu = new ToolStripMenuItem(link.ToString());
                mnu.Click += new EventHandler(OnMenuItemClicked);

                mitemMap.Add(mnu, link);
                parent.Items.Insert(nIndex + nCounter, mnu);
                nCounter++;
            }
        }
        #endregion
        #region Member Variables
        /// <summary>
        /// Maps each generated menu item to its Weblink. Its keys are also the items disposed on
        /// the next rebuild.
        /// </summary>
        private System.Collections.Hashtable mitemMap = new System.Collections.Hashtable();
        private ToolStripItem mToolstripItem;
        private bool mbInitializing;
        private List<Weblink> mList;
        #endregion

        #region ISupportInitialize
        public void BeginInit()
        {
            mbInitializing = true;
        }

        public void EndInit()
        {
            // Ending initialization is what builds the menu, so the anchor and the list must be in
            // place before this call.
            mbInitializing = false;
            if (!this.DesignMode)
                RebuildMenu();
        }
        #endregion
    }
}
