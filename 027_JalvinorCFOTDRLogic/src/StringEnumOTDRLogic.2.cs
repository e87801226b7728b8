using System;
using Jalvinor.CF.Settings;

namespace Jalvinor.CF.OTDR.Logic
{
    /// <summary>
    /// This class is a custom StringEnum that works with enums in 
    /// the OTDRLogic module.
    /// </summary>
    public class StringEnumOTDRLogic : StringEnum
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public StringEnumOTDRLogic()
            : base()
        {
        }

        /// <summary>
        /// Override the Init() method in the StringEnum class
        /// using the OTDRLogic resx file.
        /// </summary>
        /// <param name="enumType"></param>
        public override void Init(Type enumType)
        {
            base.Init(enumType, Localizer.ResourceFilename);
        }

    }

}
