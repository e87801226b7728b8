/*
 * Separates event thresholds into MM and SM defaults, their user variants, and a plain User group.
 */
namespace Jalvinor.CF.Settings
   {
   public enum EventThresholdGroups {MM_Default, MM_User, SM_Default, SM_User, User};
   }
