namespace Jalvinor.Reporting
{
    /// <summary>
    /// Use this enum to specify the background fill of a report item.
    /// </summary>
    /// <rsesummary>
    /// Use this enum to specify the background fill of a VerticalFlowElement object.
    /// The default value is None, but-you may optionally provide either a single color or
    /// dual color gradient.
    /// <para>
    /// The background fill will be applied to the next
    /// VerticalFlowElement added with a call to AddArea.
    /// </para>
    /// </rsesummary>
    public enum BackgroundFillMode
    {
        None,
        SingleColor,
        DualColorGradient
    };
}
