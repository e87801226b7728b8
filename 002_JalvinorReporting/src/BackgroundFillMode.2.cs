namespace Jalvinor.Reporting
{
    /// <summary>
    /// Use this enum to specify the background fill of a report item.
    /// </summary>
    /// <rseBugTracking>0000623: [Activity Log] Need to have shading in 1 row/section
    /// that is not consistent with the remaining rows in a report using different color
    /// e.g., Event Log Page, timeline tog. color (only different)
    /// </rseBugTracking>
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
