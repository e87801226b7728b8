/*
 * Wavelength choices: three M values and three S values, each group ending in a Dual option.
 */
namespace Jalvinor.CF.Settings
   {
   public enum Wavelengths
      {
      M850, M1300, MDual, S1310, S1550, SDual
      };
   }
