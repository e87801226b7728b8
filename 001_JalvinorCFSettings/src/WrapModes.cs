/*
 * Selects no wrap, or wrapping either without or with a beep.
 */
namespace Jalvinor.CF.Settings
   {
	public enum WrapModes {NoWrap, WrapNoBeep, WrapWithBeep};
   }
