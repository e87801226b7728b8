/*
 * Binds this string-enum to the OTDR logic's localization resource file, so enum text is looked up
 * there.
 */
using System;

namespace Jalvinor.CF.OTDR.Logic
{
    public class StringEnumOTDRLogic : Jalvinor.CF.Settings.StringEnum
    {
        #region Constructors

        public StringEnumOTDRLogic()
        {
            
        }
        public override void Init(Type enumType)
        {
            base.Init(enumType, Localizer.ResourceFilename);
        }
        #endregion
    }
}
