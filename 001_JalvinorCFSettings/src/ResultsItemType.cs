/*
 * Kinds of results item, from Drive through the trace variants and OPM to Image, with None last.
 */
namespace Jalvinor.CF.Settings
   {
   public enum ResultsItemType {Drive, Card, Folder, Job, Route,
      Cable, Fiber, Trace, TraceAZ, TraceZA, TraceM, TraceAZM, TraceZAM, OPM, Image, None};
   }
