/*
 * Specializes JobList for this tester by supplying fiber lists read from .fbx files through
 * FbxFormat. The constructor adds nothing to the base constructor.
 */
#region Using Directives

using System.Collections.Generic;
using Jalvinor.CF.IO.OPM.Fbx;
using Jalvinor.CF.TestData;

#endregion

namespace Jalvinor.CF.AutoTest.Logic
{
    /// <summary>
    /// Defines the methods and structure used to keep a list of Jobs for JFI tests
    /// </summary>
    public class ATJobList : JobList
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ATJobList()
            : base()
        {
        }

        /// <summary>
        /// abstarct method that must be inplemented by the descendent.
        /// </summary>
        /// <param name="filename">the .fbx file name to look into</param>
        /// <returns>returns a list of fiber numbers in the right order. Usually 1,2,3,4...</returns>
        public override List<int> GetFibers(string filename)
        {
            bool hasRef;
            // Passes false as the second argument and discards the hasRef output, so only the
            // fiber list reaches the caller.
            return FbxFormat.GetFibers(filename, false, out hasRef);
        }
    }
}
