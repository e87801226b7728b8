/*
 * Chooses whether filenames are built from the cable or the end-two site, plus the fiber number.
 */
namespace Jalvinor.CF.Settings
   {
   public enum FilenameConstructs {CableFiberNum, EndTwoSiteFiberNum};
   }
