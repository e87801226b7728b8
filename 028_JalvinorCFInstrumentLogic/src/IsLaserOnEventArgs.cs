/*
 * Event payload carrying a laser on/off state that is fixed at construction.
 */
using System;

namespace Jalvinor.CF.Instrument.Logic {
    public class IsLaserOnEventArgs : EventArgs {
        public readonly bool laser_is_on;
        public IsLaserOnEventArgs( bool status ) {
            laser_is_on = status;
        }
    }
}
