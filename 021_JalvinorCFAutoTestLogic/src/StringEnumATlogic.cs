/*
 * Points the StringEnum base at the resource file named by AutoTest.Logic.Localizer whenever an
 * enum type is initialized.
 */
using System;
using System.Resources;

using Jalvinor.CF.Settings;

namespace Jalvinor.CF.AutoTest.Logic
{
    /// <summary>
    /// Defines the string enumeration class for autotest logic
    /// </summary>
    public class StringEnumATLogic : StringEnum
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public StringEnumATLogic()
        {
        }

        /// <summary>
        /// Initializes the string enumeration
        /// </summary>
        /// <param name="enumType"></param>
        public override void Init(Type enumType)
        {
            // Forwards to the two-argument base Init, so callers pass only the enum type.
            base.Init(enumType, AutoTest.Logic.Localizer.ResourceFilename);
        }
    }
}
