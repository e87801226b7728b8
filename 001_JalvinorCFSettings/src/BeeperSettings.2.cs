/*
 * Enumerates the beeper choices: None, Audible, Visible or Both.
 */
namespace Jalvinor.CF.Settings
   {
   public enum BeeperSettings {None, Audible, Visible, Both};
   }
