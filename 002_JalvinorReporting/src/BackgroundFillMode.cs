/*
 * Choices for filling a background: none, one colour, or a two-colour gradient.
 */
namespace Jalvinor.Reporting
{
    public enum BackgroundFillMode { None, SingleColor, DualColorGradient }
}
