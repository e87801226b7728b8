namespace Jalvinor.Windows.Otdr
{
    /// <summary> Values that represent type of LSA cursor </summary>
    public enum LSAHandles
    {
        /// <summary> An enum constant representing the far left option. </summary>
        FarLeft,

        /// <summary> An enum constant representing the near left option. </summary>
        NearLeft,

        /// <summary> An enum constant representing the near right option. </summary>
        NearRight,

        /// <summary> An enum constant representing the far right option. </summary>
        FarRight
    }

    /// <summary> Values that represent LSA modes </summary>
    public enum LSAModes
    {
        /// <summary> An enum constant representing the two point option. </summary>
        TwoPoint,

        /// <summary>   An enum constant representing the single option. </summary>
        Single,

        /// <summary>   An enum constant representing the multiple option. </summary>
        Multiple,

        /// <summary>   An enum constant representing the attenuation option. </summary>
        Attenuation,

        /// <summary>   An enum constant representing the start option. </summary>
        Start,

        /// <summary>   An enum constant representing the end option. </summary>
        End
    }

    /// <summary> Values that represent orientations </summary>
    public enum Orientation
    {
        /// <summary> An enum constant representing the left option. </summary>
        Left,

        /// <summary> An enum constant representing the right option. </summary>
        Right
    }

    /// <summary> Values that represent trace modes </summary>
    public enum TraceModes
    {
        /// <summary> An enum constant representing the primary option. </summary>
        Primary,

        /// <summary> An enum constant representing the baseline option. </summary>
        Baseline
    }
}
