/*
 * Contract for settings initialised with a System.Type and read back as string values by name.
 */
using System;

namespace Jalvinor.CF.Settings
   {
	public interface IGenericSettings
	   {
		Type UnderlyingType {get;}
		void Init (System.Type newType);
		string GetStringValue (string valueName);
	   }
   }
