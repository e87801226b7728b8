/*
 * Distinguishes ordinary strings from filenames for string settings.
 */
namespace Jalvinor.CF.Settings
   {
   public enum StringTypes {String, Filename};
   }
