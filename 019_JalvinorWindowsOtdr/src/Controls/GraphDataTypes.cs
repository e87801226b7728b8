namespace Jalvinor.Windows.Otdr.Controls
{
    using System.Windows.Forms;

    using Jalvinor.CF.OTDR.Logic;

    /// <summary> Handler for cursor changed notifications. </summary>
    public delegate void CursorsChangedEvent(System.EventArgs e);

    /// <summary> Handler for clicks on a trace event. </summary>
    public delegate void EventClicked(CEvent oEventClicked, MouseEventArgs eMouse);

    /// <summary> Values that represent graph display modes. This enum has <see cref="System.FlagsAttribute"/> that allows a bitwise combination of its member values. </summary>
    [System.Flags]
    public enum GraphDisplayModes
    {
        /// <summary> An enum constant representing the none option. </summary>
        None = 0,

        /// <summary> An enum constant representing the cursors option. </summary>
        Cursors = 0x1,

        /// <summary> An enum constant representing the events option. </summary>
        Events = 0x2,

        /// <summary> An enum constant representing the grid option. </summary>
        Grid = 0x4,

        /// <summary> An enum constant representing the border option. </summary>
        Border = 0x8,

        /// <summary> An enum constant representing the range option. </summary>
        Range = 0x10,

        /// <summary> An enum constant representing the LSA lines option. </summary>
        LSALines = 0x20
    }

    /// <summary> Values that represent graph size modes. </summary>
    public enum GraphSizeModes
    {
        /// <summary> An enum constant representing the disabled option. </summary>
        Disabled,

        /// <summary> An enum constant representing the full size option. </summary>
        FullSize,

        /// <summary> An enum constant representing the mini option. </summary>
        Mini
    }

    /// <summary> Values that represent grid line styles. </summary>
    public enum GridLineStyles
    {
        /// <summary>   An enum constant representing the solid option. </summary>
        Solid,

        /// <summary>   An enum constant representing the dotted option. </summary>
        Dotted,

        /// <summary> An enum constant representing the dashed option. </summary>
        Dashed,

        /// <summary> An enum constant representing the grid option. </summary>
        Grid,

        /// <summary>   An enum constant representing the none option. </summary>
        None
    }
}
