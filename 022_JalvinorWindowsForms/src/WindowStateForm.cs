/*
 * Form base class that remembers its position, size and window state through the SettingsForm
 * store. The values go under a section named after the form's Name, so forms sharing a Name share
 * them. OnLoad lets the base open the file and raise Load first, then applies the saved bounds
 * clamped to the screens. OnClosing records the current values before the base writes the file. A
 * minimized state is never saved or restored.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Jalvinor.Windows.Forms
{
	/// <summary>
	/// Summary description for WindowStateForm.
	/// </summary>
	public class WindowStateForm : Jalvinor.Windows.Forms.SettingsForm
	{
		private System.ComponentModel.Container components = null;
		

		public WindowStateForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		public WindowStateForm(AppSettings settings): base(settings)
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 273);
			this.Name = "WindowStateForm";
			this.Text = "WindowStateForm";

		}
		#endregion


		
		#region overrides
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			this.LoadWindowState();
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			this.SaveWindowState();	
			base.OnClosing (e);
		}
		#endregion

		/// <summary>
		/// Loads the settings saved for State,Size and Position
		/// for this form.
		/// </summary>
		private void LoadWindowState()
		{
			if(this.DesignMode){return;}
			int Left;
			int Top;
			int Width;
			int Height;
			int screenWidth;
			int screenHeight;
			int WindowState;
			
			// Set default bounds of the form
			Left=(Screen.PrimaryScreen.WorkingArea.Width - this.Width)/2;
			Top= (Screen.PrimaryScreen.WorkingArea.Height - this.Height)/2;
			// Load the bounds of the screen from settings; use the defaults	
			// if they don't exist.
			//
			Left = this.GetSetting(this.Name, "Left", Left);
			Top = this.GetSetting(this.Name, "Top", Top);
            Width = this.Width; 
            Height = this.Height;
			// Only resizable borders take a saved size; fixed ones keep their designed size.
			if(FormBorderStyle == FormBorderStyle.Sizable || FormBorderStyle == FormBorderStyle.SizableToolWindow)
			{
				// Default width and height is current size (i.e., size from constructor)
				Width = this.GetSetting(this.Name, "Width", this.Width);
				Height = this.GetSetting( this.Name, "Height", this.Height);
			}

			// Set the windowstate of the form.  If the setting was not found 
			WindowState = this.GetSetting(this.Name, "WindowState", (int) this.WindowState);
			// Ensure that the form is completely contained within the screen
			// Find out how big the screen is.
			screenWidth = int.MinValue;
			screenHeight = int.MinValue;
			
			// The limits are the largest right and bottom edges over all screens' working areas,
			// so the form may span several monitors.
			foreach(Screen screen in Screen.AllScreens)
			{
				if( ( screen.WorkingArea.Left + screen.WorkingArea.Width ) > screenWidth )
				{
					screenWidth = screen.WorkingArea.Left + screen.WorkingArea.Width;
				}
				if( ( screen.WorkingArea.Top + screen.WorkingArea.Height ) > screenHeight )
				{
					screenHeight = screen.WorkingArea.Top + screen.WorkingArea.Height;
				}

			}
			
			// Make sure upper left is on the screen
			if(Left < 0)
			{
				// Negative coordinates are clamped to 0, which also moves a form saved on a
				// monitor left of or above the primary one.
				Left = 0;
			}
			if(Top < 0)
			{
				Top = 0;
			}
			
			//	Make sure lower right is on the screen
			if((Left + Width) > screenWidth)
			{
				// Try to make the form fit
				if(Width < screenWidth)
				{
					// A right edge past the limit is pulled back: with a limit of 1920, Left 1500
					// and Width 800 give Left 1120.
					Left = screenWidth - Width;
				}
				else
				{
					// Form is bigger than screen. Make it fit.
					Left = 0;
					// A form wider than the limit is placed at 0 and shrunk to it; for example,
					// Width 2500 becomes 1920.
					Width = screenWidth - Left;
				}
			}
			if((Height + Top) > screenHeight)
			{
				// Try to make the form fit
				if(Height < screenHeight)
				{
					Top  = screenHeight - Height;
				}
				else
				{
					// Form is bigger than screen. Make it fit.
					Top = 0;
					Height = screenHeight - Top;
				}
			}
			// Finally, set the bounds of the form to the saved and constrained
			// values.
			this.Bounds = new Rectangle(Left, Top, Width, Height);
			// We don't want the app starting up in a "minimized" state.
			if(WindowState != (int) System.Windows.Forms.FormWindowState.Minimized)
			{
				// Bounds are applied first and the state second, so a form restored as maximized
				// returns to the saved normal bounds when it is restored down.
				this.WindowState = (FormWindowState) WindowState;
			}

	
					
		}


		/// <summary>
		/// Saves the current windowstate, position and
		/// size if applicable. If the windowstate is minimized,
		/// it doesn't save that state as the last open state.
		/// </summary>
		private void SaveWindowState()
		{
			if(this.DesignMode){return;}

			// Don't save when minimized.  If we were to save,
			// the app would come up only as an icon the next time they used it.
			if(this.WindowState != System.Windows.Forms.FormWindowState.Minimized)
			{
				// Save the windowstate as the last setting
				this.SetSetting(this.Name, "WindowState",(int) this.WindowState );
                // Position and size are written only in the normal state, so closing while
                // maximized keeps the last normal bounds in the file.
                if (this.WindowState == FormWindowState.Normal)
				{
					this.SetSetting(this.Name, "Left", this.Left );
					this.SetSetting(this.Name, "Top", this.Top );
					if(this.FormBorderStyle == FormBorderStyle.Sizable || this.FormBorderStyle == FormBorderStyle.SizableToolWindow)
					{
						this.SetSetting(this.Name, "Width", this.Width );
						this.SetSetting(this.Name, "Height", this.Height );
					}
				}
			}
		}
	}
}
