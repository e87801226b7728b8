/*
 * Same location list as end one, with end two's label and Loc2 as the default; in static mode it
 * shares SettingLocationEndOne's list, state and change events.
 */
namespace Jalvinor.CF.Settings
{
    #region SettingLocationEndTwo Declaration
    public class SettingLocationEndTwo : SettingLocationEndOne
	{
        #region Construction
        /// <summary>
        /// The source's selection replaces the default picked by the constructor chain.
        /// </summary>
        public SettingLocationEndTwo(SettingLocationEndTwo locEnd)
            : this(locEnd.Values, locEnd.mbUseStaticList)
        {
            SetSelected(locEnd.Value);
            Label = locEnd.Label;
        }
        public SettingLocationEndTwo() : this(true) { }
        public SettingLocationEndTwo(bool useStaticList)
            : base(useStaticList)
        {
            msDefaultValue = Localizer.GetString("Loc2");
			// Applies the Loc2 default after the base constructor has already selected index 0.
			SetDefault();
        }
        public SettingLocationEndTwo(string[] initVals)
            : this(initVals, false)
        { }

		public SettingLocationEndTwo(string[] initVals, bool useStaticList)
            : base(initVals, useStaticList)
        {
            msDefaultValue = Localizer.GetString("Loc2");
			SetDefault();
		}

        #endregion // Construction


		protected override void SetLabels()
		{
			Label = Localizer.GetString("strEnd_2");
		}


    }
    #endregion // SettingLocationEndTwo Declaration
}
