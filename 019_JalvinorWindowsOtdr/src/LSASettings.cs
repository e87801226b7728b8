/*
 * User settings of the fit-line tools: the handle spans (raw millimetres) keyed by pulse width,
 * LSA mode and handle, as CLSALine.CreateDictKey builds the keys. Null until the first CLSALine
 * fills it with the default table; Save writes it to the user's settings file.
 */
using System.Configuration;
using Jalvinor.CF;

namespace Jalvinor.Windows.Otdr
{
	/// <summary>
	/// Stored LSA handle spans
	/// </summary>
	public sealed class LSASettings : ApplicationSettingsBase
	{
		[UserScopedSetting()]
		[SettingsSerializeAs(SettingsSerializeAs.Xml)]
		public SerializableDictionary<string, int> LSAStates
		{
			get { return (SerializableDictionary<string, int>)this["LSAStates"]; }
			set { this["LSAStates"] = value; }
		}
	}
}
