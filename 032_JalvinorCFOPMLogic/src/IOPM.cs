/*
 * Contract for an optical power meter driver. Its events report state changes, wavelength changes
 * and errors. Its methods control communication, live data and the meter's wavelength list, and
 * its properties expose identity and state. Test gives callers the COPMTest that holds readings
 * and builds reports.
 */
using System;
using System.Collections.Generic;

namespace Jalvinor.CF.OPM.Logic
{
    public interface IOPM
    {
        event EventHandler DetectorTypeChanged;
        event EventHandler IDReceived;
        event EventHandler CalibrationErrorReceived;
        event EventHandler InitializedChanged;
        event EventHandler MeterTypeChanged;
        event EventHandler NewWavelength;
        event EventHandler OffsetsSetCorrectly;
        event EventHandler WavelengthChanged;
        event EventHandler WavelengthVerified;
        /// <summary>
        /// Error events carry the Exception itself rather than EventArgs, split into non-critical
        /// and critical kinds.
        /// </summary>
        event OPMErrorEventHanlder OPMNonCriticalErrorOccured;
        event OPMErrorEventHanlder OPMCriticalErrorOccured;

        void AddWavelength(string wavelength);
        void AddWavelength(string wavelength, int waveIndex);
        void ChangeDetectorType(int detectorType);
        void ChangeLowLimit(double limit);
        void ChangeMeterType(int meterType);
        /// <summary>
        /// A wavelength can be chosen either by its index in the list or by its value.
        /// </summary>
        void SetWavelengthIndex(int index);
        void SetWavelength(int wavelength);
        void CalibrateCurrentWavelength();
        void DeleteAllWavelengths();
        void DeleteHighestWavelength();
        void Close();
        void SetNullOffsets();
        void Start();
        void StartLiveData();
        void Stop();
        void StopLiveData();
        void Suspend();
        void StartBasicCommunications();
        void UnSuspend();
        bool StartedLiveUpdates { get; }
        string SerialNumber { get; }
        bool Started { get; }
        COPMTest Test { get; }
        string Version { get; }
        int WavelengthCount { get; }
        List<Wavelength> AvailableWavelengths { get; set; }
        int CurrentWavelength { get; }
        int CurrentWavelengthIndex { get; }
        bool Initialized { get; set; }
    }
}
