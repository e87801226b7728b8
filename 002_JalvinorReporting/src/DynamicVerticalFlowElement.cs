/*
 * Abstract flow element that reports a minimum and maximum height and can be resized.
 */
namespace Jalvinor.Reporting
{
    public abstract class DynamicVerticalFlowElement : VerticalFlowElement
    {
        public abstract int MinimumHeight { get; }
        public abstract int MaximumHeight { get; }

        public abstract void Resize(int NewHeight);
    }
}
