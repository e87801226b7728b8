/*
 * A two-state switch, Off or On, for filter settings.
 */
namespace Jalvinor.CF.Settings
   {
   public enum Filters {Off, On};
   }
