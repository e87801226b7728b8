/*
 * Abstract indexed setting over an array of T supplied to the constructor; it exposes entries by
 * index and the selected entry while producing no display text.
 */
namespace Jalvinor.CF.Settings
{
    public abstract class SettingGroup<T> : IndexedSettingBase
    {
        protected T[] mValues;
        public SettingGroup(T[] sg)
        {
            mValues = sg;
            // mValues is assigned first so the overridden Count reads the new array when the index
            // is set.
            SelectedIndex = 0;
        }
        public virtual T this[int idx]
        {
            get
            {
                return mValues[idx];
            }
        }

        public override int Count
        {
            get
            {
                return mValues.Length;
            }
        }
        public virtual T RawValue
        {
            get { return mValues[SelectedIndex]; }
        }
        public virtual T[] RawValues
        {
            get { return mValues; }
        }
        protected override string GetValue(int index)
        {
            return string.Empty;
        }

        public static int UserIndex
        {
            get { return 1; }
        }

        public static int DefIndex
        {
            get { return 0; }
        }
    }
}
