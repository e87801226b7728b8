/*
 * Declares the contract for objects that run script commands, plainly or with a display form, and
 * report whether they support one.
 */
namespace Jalvinor.CF.Instrument.Logic
{
    using System.Windows.Forms;

    /// <summary>
    /// Scriptable interface
    /// </summary>
    public interface IScriptable
	{
		bool ParseCommand(JalvinorScriptCommand Command);
		bool ParseCommandVerbose(JalvinorScriptCommand Command, Form DisplayForm);
        bool HasCommand(JalvinorScriptCommand Command);
    }
}
