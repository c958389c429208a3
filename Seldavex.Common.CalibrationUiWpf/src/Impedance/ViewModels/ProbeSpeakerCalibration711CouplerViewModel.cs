/*
 * Wraps a ProbeSpeakerCalibration711CouplerModel for binding. It exposes the model's CalculateGain
 * method as a command and disposes the model when the view model itself is disposed.
 */
using System;
using System.Windows.Input;
using Seldavex.Common.CalibrationUiWpf.Impedance.Models;
using ZALNERO.Common.CommonWpfTools.Commands;

namespace Seldavex.Common.CalibrationUiWpf.Impedance.ViewModels
{
    internal class ProbeSpeakerCalibration711CouplerViewModel : IDisposable
    {
        public ProbeSpeakerCalibration711CouplerViewModel(ProbeSpeakerCalibration711CouplerModel model)
        {
            Model = model;
            CalculateGainCommand = new DynamicCommand(model.CalculateGain, true);

        }

        
        public ProbeSpeakerCalibration711CouplerModel Model { get; }
        public ICommand CalculateGainCommand { get; }



        public void Dispose()
        {
            Model?.Dispose();
        }
    }
}
