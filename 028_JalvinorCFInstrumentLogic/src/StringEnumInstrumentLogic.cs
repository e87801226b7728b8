/*
 * Ties a StringEnum to this library's string resources: Init passes the enum type together with
 * Localizer.ResourceFilename to the base initialisation, so lookups use this library's translation
 * file.
 */
using System;
using System.Resources;

using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;

namespace Jalvinor.CF.Instrument.Logic
{
  public class StringEnumInstrumentLogic : StringEnum
  {
    #region Constructors (1) 

    public StringEnumInstrumentLogic()
      : base()
    {
    }

    #endregion Constructors 

    #region Methods (1) 

    public override void Init(Type enumType)
    {
      base.Init(enumType, Localizer.ResourceFilename);
    }

    #endregion Methods 
  }
}
