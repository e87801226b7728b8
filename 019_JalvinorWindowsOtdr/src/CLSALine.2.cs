using System;
using System.Windows.Forms;
using System.Drawing;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF;

namespace Jalvinor.Windows.Otdr
{
	/// <summary>
	/// This is a Base Class for providing the function of drawing the LSA lines and calculating LSA lines.
	/// </summary>
	public abstract class CLSALine
	{
		#region Fields
		protected static LSASettings mSettings = new LSASettings();
		
		protected const int HitWidth = 4;
		/// <summary>
		/// The color used to draw LSA lines.
		/// </summary>
		protected Color clrLSA = Color.FromArgb(150, 173, 255, 47);

		protected const int nHandleHeight = 40;

		#endregion

		#region Abstract Methods
		/// <summary>
		/// Calculates the LSALoss.
		/// </summary>
		/// <returns>The Loss from the calculations functions.</returns>
		public abstract float CalculateLSALoss();

		/// <summary>
		/// The function that calculates the Reflectance of an LSA Line.
		/// </summary>
		/// <returns>The Reflectance from the calculations function.</returns>
		public abstract double CalculateReflectance();

		#endregion

		#region Properties

		/// <summary>
		/// Gets or Sets the CTraces Object.
		/// </summary>
		public abstract CTraces Traces { set; }

		/// <summary>
		/// Gets the EventType of the drawn Event.
		/// </summary>
		public abstract EventTypes LSAType { get; }
		#endregion
		#region Virtual Methods

		/// <summary>
		/// Processes the mouse moved event when the mouse moves outside of the part of the graph associated with this LSA. This will
		/// most likely be overriden by the LSA or Fiber Atten
		/// </summary>
		/// <param name="e">Information on where the mouse is.</param>
		/// <param name="fMetersPerPixel">The total amount of meters in a pixel.</param>
		/// <param name="oBounds">The bounds to draw the pixels.</param>
		/// <param name="oHorizOffset">The horizontal offset.</param>
		/// <returns>Returns true if you need to refresh the screen. False otherwise.</returns>
		public virtual bool MouseMoved(MouseEventArgs e, float fMetersPerPixel, Rectangle oBounds, TraceSpan oHorizOffset)
		{
			return false;
		}

		/// <summary>
		/// Processes the mouse click when the mouse clicks outside of the part of the graph associated with this LSA. This will
		/// most likely be overriden by the LSA or Fiber Atten
		/// </summary>
		/// <param name="e">The mouse event args for where the mouse was clicked.</param>
		/// <returns>Returns true if you need to refresh the screen. False otherwise.</returns>
		public virtual bool MouseClicked(MouseEventArgs e)
		{
			return false;
		}

		/// <summary>
		/// Occures when the left mouse button is release. Useful for processing data after the user quits selecting the lsa lines.
		/// </summary>
		/// <param name="e"></param>
		public virtual void MouseReleased(MouseEventArgs e)
		{
		}

		/// <summary>
		/// Draws the LSA line on the graph. This will most likely be overriden by the LSA or Fiber Atten
		/// </summary>
		/// <param name="oGraphics">The graphics objects from the framework.</param>
		/// <param name="oBounds">The area to draw the LSA line.</param>
		/// <param name="fMetersToPixel">The total amount of meters per pixel</param>
		/// <param name="fdBPerPixel">The total amount of db per pixel.</param>
		/// <param name="oHorizOffset">The horizontal offset.</param>
		/// <param name="nVertOffset">The vertical offset.</param>
		/// <param name="oLeft">The previous distance traveled past.</param>
		/// <param name="oRight">The total amount of distance that passed the current view.</param>
		public virtual void Draw(Graphics oGraphics, Rectangle oBounds, float fMetersToPixel, float fdBPerPixel, TraceSpan oHorizOffset, int nVertOffset, TraceDistance oLeft, TraceDistance oRight)
		{
		}
		#endregion
		
		public CLSALine()
		{
			//Does nothing unless we are calculating the default settings.
			if(mSettings.LSAStates == null)
			{
				mSettings.LSAStates = new SerializableDictionary<string, int>();

				CreateLSADefaultTable();
			}
		}

		public void Dispose()
		{
			mSettings.Save();	
		}

		/// <summary>
		/// Creates the Default table for LSALines.
		/// </summary>
        public static void CreateLSADefaultTable()
        {
			mSettings.LSAStates.Clear();

			// value are determined by actual unit
            mSettings.LSAStates.Add(CreateDictKey(20,	LSAModes.Single,   LSAHandles.FarLeft),  -34000);
            mSettings.LSAStates.Add(CreateDictKey(20,	LSAModes.Single,   LSAHandles.NearLeft), -4000);
            mSettings.LSAStates.Add(CreateDictKey(20,	LSAModes.Single,   LSAHandles.NearRight), 20000);
            mSettings.LSAStates.Add(CreateDictKey(20,	LSAModes.Single,   LSAHandles.FarRight),  50000);
            
			mSettings.LSAStates.Add(CreateDictKey(100,	LSAModes.Single,   LSAHandles.FarLeft),  -34000);
            mSettings.LSAStates.Add(CreateDictKey(100,	LSAModes.Single,   LSAHandles.NearLeft), -4000);
            mSettings.LSAStates.Add(CreateDictKey(100,	LSAModes.Single,   LSAHandles.NearRight), 30000);
            mSettings.LSAStates.Add(CreateDictKey(100,	LSAModes.Single,   LSAHandles.FarRight),  60000);

			mSettings.LSAStates.Add(CreateDictKey(400,	LSAModes.Single,   LSAHandles.FarLeft),  -88000);
            mSettings.LSAStates.Add(CreateDictKey(400,	LSAModes.Single,   LSAHandles.NearLeft),  -8000);
            mSettings.LSAStates.Add(CreateDictKey(400,	LSAModes.Single,   LSAHandles.NearRight),  60000);
            mSettings.LSAStates.Add(CreateDictKey(400,	LSAModes.Single,   LSAHandles.FarRight), 140000);
            
			mSettings.LSAStates.Add(CreateDictKey(1000, LSAModes.Single,   LSAHandles.FarLeft), -220000);
            mSettings.LSAStates.Add(CreateDictKey(1000, LSAModes.Single,   LSAHandles.NearLeft),-20000);
            mSettings.LSAStates.Add(CreateDictKey(1000, LSAModes.Single,   LSAHandles.NearRight), 120000);
            mSettings.LSAStates.Add(CreateDictKey(1000, LSAModes.Single,   LSAHandles.FarRight), 320000);
            
			mSettings.LSAStates.Add(CreateDictKey(2000, LSAModes.Single,   LSAHandles.FarLeft), -440000);
            mSettings.LSAStates.Add(CreateDictKey(2000, LSAModes.Single,   LSAHandles.NearLeft), -40000);
            mSettings.LSAStates.Add(CreateDictKey(2000, LSAModes.Single,   LSAHandles.NearRight), 240000);
            mSettings.LSAStates.Add(CreateDictKey(2000, LSAModes.Single,   LSAHandles.FarRight),  640000);
            
			mSettings.LSAStates.Add(CreateDictKey(4000, LSAModes.Single,   LSAHandles.FarLeft),  -880000);
            mSettings.LSAStates.Add(CreateDictKey(4000, LSAModes.Single,   LSAHandles.NearLeft),  -80000);
            mSettings.LSAStates.Add(CreateDictKey(4000, LSAModes.Single,   LSAHandles.NearRight),  480000);
            mSettings.LSAStates.Add(CreateDictKey(4000, LSAModes.Single,   LSAHandles.FarRight), 1280000);

			//Multiple Mode.
            mSettings.LSAStates.Add(CreateDictKey(20,	LSAModes.Multiple, LSAHandles.FarLeft),  -34000);
            mSettings.LSAStates.Add(CreateDictKey(20,	LSAModes.Multiple, LSAHandles.NearLeft), -4000);
            mSettings.LSAStates.Add(CreateDictKey(20,	LSAModes.Multiple, LSAHandles.NearRight), 20000);
            mSettings.LSAStates.Add(CreateDictKey(20,	LSAModes.Multiple, LSAHandles.FarRight),  50000);
			
			mSettings.LSAStates.Add(CreateDictKey(100,	LSAModes.Multiple, LSAHandles.FarLeft),  -34000);
            mSettings.LSAStates.Add(CreateDictKey(100,	LSAModes.Multiple, LSAHandles.NearLeft), -4000);
            mSettings.LSAStates.Add(CreateDictKey(100,	LSAModes.Multiple, LSAHandles.NearRight), 30000);
            mSettings.LSAStates.Add(CreateDictKey(100,	LSAModes.Multiple, LSAHandles.FarRight),  60000);

			mSettings.LSAStates.Add(CreateDictKey(400,	LSAModes.Multiple, LSAHandles.FarLeft),  -88000);
            mSettings.LSAStates.Add(CreateDictKey(400,	LSAModes.Multiple, LSAHandles.NearLeft),  -8000);
            mSettings.LSAStates.Add(CreateDictKey(400,	LSAModes.Multiple, LSAHandles.NearRight),  60000);
            mSettings.LSAStates.Add(CreateDictKey(400,	LSAModes.Multiple, LSAHandles.FarRight), 140000);
            
			mSettings.LSAStates.Add(CreateDictKey(1000, LSAModes.Multiple, LSAHandles.FarLeft), -220000);
            mSettings.LSAStates.Add(CreateDictKey(1000, LSAModes.Multiple, LSAHandles.NearLeft),-20000);
            mSettings.LSAStates.Add(CreateDictKey(1000, LSAModes.Multiple, LSAHandles.NearRight), 120000);
            mSettings.LSAStates.Add(CreateDictKey(1000, LSAModes.Multiple, LSAHandles.FarRight), 320000);
            
			mSettings.LSAStates.Add(CreateDictKey(2000, LSAModes.Multiple, LSAHandles.FarLeft), -440000);
            mSettings.LSAStates.Add(CreateDictKey(2000, LSAModes.Multiple, LSAHandles.NearLeft), -40000);
            mSettings.LSAStates.Add(CreateDictKey(2000, LSAModes.Multiple, LSAHandles.NearRight), 240000);
            mSettings.LSAStates.Add(CreateDictKey(2000, LSAModes.Multiple, LSAHandles.FarRight),  640000);
            
			mSettings.LSAStates.Add(CreateDictKey(4000, LSAModes.Multiple, LSAHandles.FarLeft),  -880000);
            mSettings.LSAStates.Add(CreateDictKey(4000, LSAModes.Multiple, LSAHandles.NearLeft),  -80000);
            mSettings.LSAStates.Add(CreateDictKey(4000, LSAModes.Multiple, LSAHandles.NearRight),  480000);
            mSettings.LSAStates.Add(CreateDictKey(4000, LSAModes.Multiple, LSAHandles.FarRight), 1280000);

			//Start Mode
            mSettings.LSAStates.Add(CreateDictKey(20,	LSAModes.Start,    LSAHandles.NearRight), 20000);
            mSettings.LSAStates.Add(CreateDictKey(20,	LSAModes.Start,    LSAHandles.FarRight),  50000);
			
			mSettings.LSAStates.Add(CreateDictKey(100,	LSAModes.Start,    LSAHandles.NearRight), 30000);
            mSettings.LSAStates.Add(CreateDictKey(100,	LSAModes.Start,    LSAHandles.FarRight),  60000);

            mSettings.LSAStates.Add(CreateDictKey(400,	LSAModes.Start,    LSAHandles.NearRight),  60000);
            mSettings.LSAStates.Add(CreateDictKey(400,	LSAModes.Start,    LSAHandles.FarRight), 140000);
            
            mSettings.LSAStates.Add(CreateDictKey(1000, LSAModes.Start,    LSAHandles.NearRight), 120000);
            mSettings.LSAStates.Add(CreateDictKey(1000, LSAModes.Start,    LSAHandles.FarRight), 320000);
            
            mSettings.LSAStates.Add(CreateDictKey(2000, LSAModes.Start,    LSAHandles.NearRight), 240000);
            mSettings.LSAStates.Add(CreateDictKey(2000, LSAModes.Start,    LSAHandles.FarRight),  640000);
            
            mSettings.LSAStates.Add(CreateDictKey(4000, LSAModes.Start,    LSAHandles.NearRight),  480000);
            mSettings.LSAStates.Add(CreateDictKey(4000, LSAModes.Start,    LSAHandles.FarRight), 1280000);

			//End Mode
            mSettings.LSAStates.Add(CreateDictKey(20,	LSAModes.End,     LSAHandles.FarLeft),  -34000);
            mSettings.LSAStates.Add(CreateDictKey(20,	LSAModes.End,     LSAHandles.NearLeft), -4000);

            mSettings.LSAStates.Add(CreateDictKey(100,	LSAModes.End,      LSAHandles.FarLeft),  -34000);
            mSettings.LSAStates.Add(CreateDictKey(100,	LSAModes.End,      LSAHandles.NearLeft), -4000);

            mSettings.LSAStates.Add(CreateDictKey(400,	LSAModes.End,      LSAHandles.FarLeft),  -88000);
            mSettings.LSAStates.Add(CreateDictKey(400,	LSAModes.End,      LSAHandles.NearLeft),  -8000);
            
            mSettings.LSAStates.Add(CreateDictKey(1000, LSAModes.End,      LSAHandles.FarLeft), -220000);
            mSettings.LSAStates.Add(CreateDictKey(1000, LSAModes.End,      LSAHandles.NearLeft),-20000);
            
            mSettings.LSAStates.Add(CreateDictKey(2000, LSAModes.End,      LSAHandles.FarLeft), -440000);
            mSettings.LSAStates.Add(CreateDictKey(2000, LSAModes.End,      LSAHandles.NearLeft), -40000);
            
            mSettings.LSAStates.Add(CreateDictKey(4000, LSAModes.End,      LSAHandles.FarLeft),  -880000);
            mSettings.LSAStates.Add(CreateDictKey(4000, LSAModes.End,      LSAHandles.NearLeft),  -80000);
        }

		/// <summary>
		/// Returns the default bound of the LSA for the specified state.
		/// The value is found in the dictionary if it's availible.  Otherwise
		/// it's interpolated from the neighbouring entries.
		/// </summary>
		/// <param name="nPulseWidth">The PulseWidth in Ns.</param>
		/// <param name="eLSAMode">The lsa mode, i.e. Single, Start, etc.</param>
		/// <param name="eLSAHandle">The Handle of the LSA, i.e. FarLeft, NearRight, etc.</param>
		/// <returns>Returns the default value of the LSA for the corresponding parameters.</returns>
		public int GetLSADefault(int nPulseWidth, LSAModes eLSAMode, LSAHandles eLSAHandle)
		{
			string key = CreateDictKey(nPulseWidth, eLSAMode, eLSAHandle);

			if (!mSettings.LSAStates.ContainsKey(key))
			{
				int nX1 = 0;
				int nX2 = 0;

				if (nPulseWidth > 0 && nPulseWidth < 100)
				{
					nX1 = 20;
					nX2 = 100;
				}
				else if (nPulseWidth > 100 && nPulseWidth < 400)
				{
					nX1 = 100;
					nX2 = 400;
				}
				else if (nPulseWidth > 400 && nPulseWidth < 1000)
				{
					nX1 = 400;
					nX2 = 1000;
				}
				else if (nPulseWidth > 1000 && nPulseWidth < 2000)
				{
					nX1 = 1000;
					nX2 = 2000;
				}
				else
				{
					nX1 = 2000;
					nX2 = 4000;
				}

				int nRetLSADefault = Interpolate(nPulseWidth, nX1, nX2, eLSAMode, eLSAHandle);
				return nRetLSADefault;
			}

			return mSettings.LSAStates[key];
		}

		/// <summary>
		/// Creates a dictionary key based on the 3 parameters passed in.
		/// </summary>
		/// <param name="nPw">The PulseWidth in Ns.</param>
		/// <param name="eLSAMode">The LSA  Mode, i.e. Single, Start, etc.</param>
		/// <param name="eLSAHandle">The LSA Handle, i.e. FarLeft, NearRight, etc.</param>
		/// <returns>unique key based on the parameters given</returns>
		public static string CreateDictKey(int nPw, LSAModes eLSAMode, LSAHandles eLSAHandle)
		{
			string key = "PW=" + nPw.ToString() + ", LSAMode=" + eLSAMode.ToString() + ", LSAHandle=" + eLSAHandle.ToString();
			return key;
		}

		/// <summary>
		/// Interpolates between X values based on the equation (Y1 - Y2) /  (X1 - X2)
		/// </summary>
		/// <param name="nPulseWidth">Our value that we need to interpolate</param>
		/// <param name="nX1">Our 1st key, the lower pulse width.</param>
		/// <param name="nX2">Our 2nd key, the higher pulse width.</param>
		/// <returns>The LSAValue found by Interpolating</returns>
		private int Interpolate(int nPulseWidth, int nX1, int nX2, LSAModes eLSAMode, LSAHandles eLSAHandle)
		{
            int nStartPrevLSADefault = GetLSADefault(nX1, eLSAMode, eLSAHandle);
            int nEndPrevLSADefault = GetLSADefault(nX2, eLSAMode, eLSAHandle);

			return nStartPrevLSADefault + (int)((long)(nPulseWidth - nX1) * (nEndPrevLSADefault - nStartPrevLSADefault) / (nX2 - nX1));
		}
	}
}
