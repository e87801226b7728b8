/*
 * Status bar panel that shows a ProgressBar over its own area. The owning StatusBar's DrawItem and
 * Invalidated events must be wired to ParentDrawItemHandler and Invalidated. The first DrawItem
 * adds the bar to the status bar's controls, and each DrawItem for this panel moves the bar onto
 * the panel's bounds. Invalidated hides the bar while ShowPanels is off.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Jalvinor.Windows.Forms
{
	/// <summary>
	/// A Statusbarpanel to allow a programs progress to be shown.
	/// </summary>
	public class StatusBarProgressPanel : StatusBarPanel 
	{
	
	private ProgressBar progressBar = new ProgressBar();
	private bool isAdded;

	/// <summary>
	/// Creates a new StatusBarProgressPanel instance.
	/// </summary>
	public StatusBarProgressPanel()
	{
		// Owner drawing makes the status bar raise DrawItem for this panel, which is what
		// positions the bar.
		this.Style = StatusBarPanelStyle.OwnerDraw;
	}

	/// <summary>
	/// Returns the ProgressBar contained by this panel.
	/// </summary>
	[Category("Progress")]
	 public ProgressBar ProgressBar
	 {
		get 
		{ 
			return progressBar; 
		}
	 }

	/// <summary>
	/// Message Handler for Statusbars' Invalidated Event
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	public void Invalidated(System.Object sender, System.Windows.Forms.InvalidateEventArgs e)
	{
		StatusBar parent = (StatusBar) sender;

		if (!(progressBar == null))
		{
			if (parent.ShowPanels)
			{
				progressBar.Visible = true;
			}
			else
			{
				progressBar.Visible = false;
			}
		}
	}

	/// <summary>
	/// Message Handler for Statusbars' DrawItem event
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	public void ParentDrawItemHandler(System.Object sender, StatusBarDrawItemEventArgs e)
	{
		StatusBar parentStatusBar = (StatusBar) sender;

		if(!isAdded)
		{
			Parent.Controls.Add(progressBar);
			isAdded=true;
		}

		if (e.Panel == this)
		{
				progressBar.Bounds= e.Bounds;
		}
	}
	}
}
