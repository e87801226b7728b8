/*
 * Holds a window's position, size, visibility and a Max_X value as serializable settings;
 * SetDefault restores the defaults and Copy takes the values from another instance.
 */
using System;
using Jalvinor.CF.Util;

namespace Jalvinor.CF.DigitalProtocol
{
	/// <summary>
	/// Persist the size, location, and visibility of a window.
	/// </summary>
	[Serializable]
	public class Set_FormContext : Set_Base
	{
		public Set_FormContext() 
		{
			SetDefault();
		}
		
		#region Members
		private int m_x;
		private int m_y;
		private int m_width;
		private int m_height;
		private bool m_visible;
		private int m_max_x;
		#endregion
	
		#region Methods
		public override void SetDefault() 
		{
			m_x = 0;
			m_y = 0;
			// The defaults describe a hidden 100 by 100 window at the origin.
			m_width = 100;
			m_height = 100;
			m_visible = false;
			m_max_x = 0;
		}
	
		public override void Copy(object sourceObj) 
		{
			// A source that is not a Set_FormContext makes the as-cast yield null, and the next
			// line then throws NullReferenceException.
			Set_FormContext sourceSettings = sourceObj as Set_FormContext;
			m_x = sourceSettings.X;
			m_y = sourceSettings.Y;
			m_width = sourceSettings.Width;
			m_height = sourceSettings.Height;
			m_visible = sourceSettings.Visible;
			m_max_x = sourceSettings.Max_X;
		}
		#endregion
	
		#region Properties
		public int X 
		{
			get { return m_x; }
			set { m_x = value; }
		}
	
		public int Y 
		{
			get { return m_y; }
			set { m_y = value; }
		}
	
		public int Width 
		{
			get { return m_width; }
			set { m_width = value; }
		}
	
		public int Height 
		{
			get { return m_height; }
			set { m_height = value; }
		}
	
		public bool Visible 
		{
			get { return m_visible; }
			set { m_visible = value; }
		}

		public int Max_X
		{
			get { return m_max_x; }
			set { m_max_x = value; }
		}
		#endregion
	}
}
