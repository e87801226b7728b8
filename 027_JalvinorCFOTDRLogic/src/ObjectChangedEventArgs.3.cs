namespace Jalvinor.CF.OTDR.Logic
{
    /// <summary>
    /// Passes the old/new objects
    /// </summary>
    public class ObjectChangedEventArgs
    {
        /// <summary>
        /// The old trace
        /// </summary>
        public readonly object OldObject;
        /// <summary>
        /// The new trace
        /// </summary>
        public readonly object NewObject;

        /// <summary>
        /// Constructor for ObjectChangedEventArgs
        /// </summary>
        /// <param name="oldObject">The old trace</param>
        /// <param name="newObject">The new trace</param>
        public ObjectChangedEventArgs(object oldObject, object newObject)
        {
            OldObject = oldObject;
            NewObject = newObject;
        }
    }
}
