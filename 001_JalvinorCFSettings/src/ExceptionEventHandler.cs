/*
 * Declares the handler signature that receives a sender and an ExceptionEventArgs.
 */
namespace Jalvinor.CF.Settings
   {
   public delegate void ExceptionEventHandler (object sender, ExceptionEventArgs e);
   }
