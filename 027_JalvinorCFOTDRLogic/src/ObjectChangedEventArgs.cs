/*
 * Carries the object before and after a change, as passed to listeners when the active trace
 * changes.
 */
using System;

namespace Jalvinor.CF.OTDR.Logic
{
    public class ObjectChangedEventArgs
    {
        public readonly Object OldObject;
        public readonly Object NewObject;

        public ObjectChangedEventArgs(Object oldObject, Object newObject)
        {
            OldObject = oldObject;
            NewObject = newObject;
        }
    }
}
