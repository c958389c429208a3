/*
 * A view model over a microphone test. The constructor copies the supported transducers, routes
 * each measured value into Measured, and pushes InputTransducer and IsGainOn changes to the test
 * object. Setters raise PropertyChanged only when the value really changes, so bindings refresh
 * without loops. Dispose passes the test object and this model to DelegateHelper.Unsubscribe.
 */
using System;
using System.ComponentModel;
using ZALNERO.Common.CommonTools.EventTools;
using ZALNERO.Common.CommonTools.MvvmTools;
using ZALNERO.Common.GeneralHardware.HitRem;
using ZALNERO.Common.GeneralHardware.HitRem.Calibration;

namespace Seldavex.Common.CalibrationUiWpf.HitRem.Models
{
	public sealed class MicrophoneTestModel : INotifyPropertyChanged, IDisposable
	{
		public MicrophoneTestModel(IMicrophoneTest microphoneTest)
		{
			this.microphoneTest = microphoneTest;
			SupportedMicrophones = microphoneTest.SupportedTransducers;
			microphoneTest.MeasuredValue += value => Measured = value;
			this.Subscribe(() => InputTransducer, input => microphoneTest.InputTransducer = input, true);
			this.Subscribe(() => IsGainOn, isOn => microphoneTest.IsGainOn = isOn, true);
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public InputTransducer[] SupportedMicrophones { get; set; }

		public InputTransducer InputTransducer
		{
			get { return inputTransducer; }
			set
			{
				if (value == inputTransducer) return;
				inputTransducer = value;
				OnPropertyChanged();
			}
		}


		public bool IsGainOn
		{
			get { return isGainOn; }
			set
			{
				if (value == isGainOn) return;
				isGainOn = value;
				OnPropertyChanged();
			}
		}

		public double Measured
		{
			get { return measured; }
			set
			{
				// Equals is used instead of ==, so a repeated NaN counts as unchanged and raises
				// no event.
				if (value.Equals(measured)) return;
				measured = value;
				OnPropertyChanged();
			}
		}

		void OnPropertyChanged(
			[System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
		{
			var handler = PropertyChanged;
			if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
		}

		private readonly IMicrophoneTest microphoneTest;
		private double measured;
		/// <summary>
		/// The input starts at ActiveMic instead of the enum default.
		/// </summary>
		private InputTransducer inputTransducer = InputTransducer.ActiveMic;
		private bool isGainOn;

		public void Dispose()
		{
			DelegateHelper.Unsubscribe(microphoneTest, this);
		}
	}
}
