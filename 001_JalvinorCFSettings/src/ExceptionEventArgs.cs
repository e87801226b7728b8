/*
 * Wraps an exception, fixed once at construction, for passing to exception event handlers.
 */
using System;

namespace Jalvinor.CF.Settings
   {
   public class ExceptionEventArgs
      {
      public readonly Exception exception;
      public ExceptionEventArgs (Exception exc)
         {
         exception = exc;
         }
      }
   }
