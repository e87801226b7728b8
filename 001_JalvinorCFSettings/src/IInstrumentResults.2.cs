/*
 * Adds two read-only operator strings to the instrument location contract.
 */
namespace Jalvinor.CF.Settings
   {
	public interface IInstrumentResults: IInstrumentLocation
	   {
      string Operator {get;}
      string Operator2 {get;}
	   }
   }
