/*
 * Names the two directions a setting can take, AtoZ and ZtoA.
 */
namespace Jalvinor.CF.Settings
   {
   public enum DirectionSetting {AtoZ, ZtoA};
   }
