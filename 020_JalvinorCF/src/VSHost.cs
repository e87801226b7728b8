/*
 * Reports design-time hosting by checking, on every read, whether the current application domain's
 * friendly name contains the case-sensitive text "DefaultDomain".
 */
using System;

namespace Jalvinor.CF
{
	/// <summary>
	/// A class used to detect the Visual Studio host
	/// </summary>
	public class VSHost
	{
		/// <summary>
		/// Determine if the object is in design mode
		/// </summary>
		public static bool DesignMode
		{
			get
			{
				return AppDomain.CurrentDomain != null && AppDomain.CurrentDomain.FriendlyName.IndexOf("DefaultDomain") >= 0;
			}
		}
	}
}
