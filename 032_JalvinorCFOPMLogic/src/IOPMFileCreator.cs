namespace Jalvinor.CF.OPM.Logic
{
    /// <summary>
    /// Interface for creating report files for a specific model.
    /// </summary>
    public interface IOPMFileCreator
    {
        /// <summary>
        /// Save the report.
        /// </summary>
        /// <param name="Report">Report to save.</param>
        /// <param name="FileLocation">Exact location to save the file.</param>
        void Save(COPMDataReport Report, string FileLocation);
        /// <summary>
        /// Open the existing report.
        /// </summary>
        /// <param name="Report">Empty report to fill.</param>
        /// <param name="FileLocation">Exact location of the file.</param>
        void Open(COPMDataReport Report, string FileLocation);
        /// <summary>
        /// Verifies the data in the report.
        /// </summary>
        /// <param name="FileLocation">Exact location of the file.</param>
        /// <returns>True if valid.</returns>
        bool VerifyData(string FileLocation);
        /// <summary>
        /// Closes the report.
        /// </summary>
        /// <returns>True if no errors.</returns>
        bool Close();

        string Extension { get; }
    }
}
