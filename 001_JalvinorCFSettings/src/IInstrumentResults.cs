namespace Jalvinor.CF.Settings
{
    /// <summary>
    /// Supplies some more information about the testing performed
    /// at the given location.
    /// </summary>
    public interface IInstrumentResults : IInstrumentLocation
    {
        /// <summary>
        /// The operator on site A (typically)
        /// </summary>
        string Operator { get; }

        /// <summary>
        /// The operator at site B (typically)
        /// </summary>
        string Operator2 { get; }

    }
}
