using System;

namespace Jalvinor.CF.OPM.Logic
{
	/// <summary>
	/// Command tried to operated on by OPMComms without being added to the collection of OPMCommand objects.
	/// </summary>
    public class OPMCommandNotFoundException: Exception
    {
		/// <summary>
		/// Constructor:
		/// </summary>
		/// <param name="Command">The command that was tried to be accessed that does not exist.</param>
        public OPMCommandNotFoundException(OPMCommands Command)
            : base("The OPM command : " + Command.ToString() + " was not found. Message was not sent.")
        {
        }
    }
}
