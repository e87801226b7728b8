/*
 * Contract for translating strings from a resource file loaded by Init, with a settable editing
 * culture.
 */
using System.Globalization;

namespace Jalvinor.CF.Settings
   {
	public interface ILocalizer
	   {
      CultureInfo EditCulture {get; set;}
      string ResourceFilename {get;}
		bool Init (string resFilename);
		string GetString (string str);
	   }
   }
