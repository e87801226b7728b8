/*
 * Re-exposes the base General type in this namespace without adding members.
 */
namespace Jalvinor.CF.AutoTest.Logic
{
    public class General : Jalvinor.CF.IO.OPM.Fbx.General
    {
        public General()
        {
        }

    }
}
