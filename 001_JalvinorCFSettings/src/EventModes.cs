/*
 * Enumerates the event modes None, StartEnd and Auto for settings to select.
 */
namespace Jalvinor.CF.Settings
   {
   public enum EventModes {None, StartEnd, Auto};
   }
