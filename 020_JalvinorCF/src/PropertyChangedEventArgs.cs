/*
 * Names the property that changed on an IsDirtyObject.
 */
using System;

namespace Jalvinor.CF
{
	/// <summary>
	/// Event data naming the changed property
	/// </summary>
	public class PropertyChangedEventArgs : EventArgs
	{
		public readonly string propertyName;

		public PropertyChangedEventArgs(string propertyName)
		{
			this.propertyName = propertyName;
		}
	}

	public delegate void PropertyChangedEventHandler(object sender, PropertyChangedEventArgs e);
}
