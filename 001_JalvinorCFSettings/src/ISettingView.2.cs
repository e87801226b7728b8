/*
 * Holds the current and previous views of an enum type, plus a list of views, with Dec and Inc
 * returning bool.
 */
using System.Collections.Generic;

namespace Jalvinor.CF.Settings
   {
	public interface ISettingView <ENUM_TYPE>
	   {
		ENUM_TYPE CurView {get; set;}
		ENUM_TYPE PrevView {get; set;}
		List <ENUM_TYPE> CurrentViews {get;}

		bool Dec();
		bool Inc ();
		}
	}
