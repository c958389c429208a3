/*
 * Shows the attenuator test for one hardware object: Activate builds a SingleOutputTest per output
 * and a SingleInputTest per input of its IAttenuatorTest measurement, starts them all, and feeds a
 * new FftView from the NewFft event. UpdateFftVisible shows that window while FftActive is set.
 * Deactivate stops the measurement and closes the window; it dereferences the measurement, so
 * Activate must run first.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Seldavex.Common.CalibrationUiWpf.MenuControl;
using Seldavex.Common.HardwareTools.Auxillary;
using Seldavex.Common.HardwareTools.Extentions;
using ZALNERO.Common.CommonTools.CollectionTools;
using ZALNERO.Common.CommonWpfTools.Extentions;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.GeneralHardware.HardwareCalibration;
using ZALNERO.Common.GeneralHardware.HitRem;

namespace Seldavex.Common.CalibrationUiWpf.Test
{
  public partial class AttenuatorTest : ICalibrationControl
  {
    IGeneralHardware hardware;
    IAttenuatorTest attenuatorTest;
    readonly List<SingleOutputTest> singleOutputTests = new List<SingleOutputTest>();
    readonly List<SingleInputTest> singleInputTests = new List<SingleInputTest>();
    FftView fftView;

    public event ValuesChangedDelegate ValuesChanged = () => { };

    public AttenuatorTest()
    {
      InitializeComponent();
      // Empties both panels until Activate fills them.
      tableLayoutPanelOutputs.Children.Clear();
      tableLayoutPanelInputs.Children.Clear();
    }

    public AttenuatorTest(bool serviceMode) : this()
    {
      this.ServiceMode = serviceMode;
    }

    public void Activate(IGeneralHardware newHardware)
    {
      // Detaches from a window left by an activation without Deactivate, so only the window
      // created below can reset the checkboxes.
      if (fftView != null)
        fftView.Closing -= OnFftViewClosing;

      // With the same hardware object, the channel controls are reused and only restarted.
      if (hardware != newHardware)
      {
        hardware = newHardware;
        attenuatorTest = newHardware.CreateMeasurement<IAttenuatorTest>();

        tableLayoutPanelOutputs.Children.Clear();
        singleOutputTests.Clear();
        var controls = new List<Control>();
        foreach (var output in attenuatorTest.Outputs)
        {
          var outputControl = new SingleOutputTest(attenuatorTest, output, ServiceMode);
          controls.Add(outputControl);
          singleOutputTests.Add(outputControl);
        }
        tableLayoutPanelOutputs.Children.AddRange(controls.ToArray());

        tableLayoutPanelInputs.Children.Clear();
        singleInputTests.Clear();
        controls = new List<Control>();
        var allChannels = newHardware.GetFeatureSupported("IAttenuatorTest.SupportedInputs AllChannels");
        // Hardware without ISupportRequest falls back to EverythingSupported, so the input
        // controls never receive null.
        var supportRequest = newHardware.GetInterface<ISupportRequest>() ?? new EverythingSupported();
        foreach (var input in attenuatorTest.Inputs)
        {
          var inputControl = new SingleInputTest(this, attenuatorTest, input, allChannels, supportRequest);
          controls.Add(inputControl);
          singleInputTests.Add(inputControl);
        }
        tableLayoutPanelInputs.Children.AddRange(controls.ToArray());

        monitorTalkback.AttenuatorTest = attenuatorTest;
        monitorOutput.AttenuatorTest = attenuatorTest;
      }
      fftView = new FftView(attenuatorTest.FftFrequencyStep, attenuatorTest.Inputs.Length);
      attenuatorTest.NewFft += fftView.OnNewMainFftMeasurement;
      fftView.Closing += OnFftViewClosing;


      // Start order is the measurement, then the output controls, then the input controls.
      attenuatorTest.Start();
      foreach (var singleOutputTest in singleOutputTests)
        singleOutputTest.Start();
      foreach (var singleInputTest in singleInputTests)
        singleInputTest.Start();
    }

    void OnFftViewClosing(object sender, System.ComponentModel.CancelEventArgs cancelEventArgs)
    {
      // Queued, so the checkboxes are cleared after the closing handler returns.
      Dispatcher.BeginInvoke(() =>
      {
        foreach (var singleInputTest in singleInputTests)
          singleInputTest.checkBoxFft.IsChecked = false;
      });
    }

    public void Deactivate()
    {
      attenuatorTest.SafeStop(hardware);
      // Unhooked before Close; the closing handler is still attached, so it runs and unchecks the
      // FFT boxes.
      if (fftView != null)
        attenuatorTest.NewFft -= fftView.OnNewMainFftMeasurement;
      fftView?.Close();
      fftView = null;
    }

    public bool ServiceMode { get; set; }

    public override string ToString()
    {
      return "Attenuators";
    }

    internal void UpdateFftVisible()
    {
      // Nothing to do once Deactivate has cleared the window.
      if (fftView == null) return;
      if (attenuatorTest.FftActive)
      {
        if (!fftView.IsVisible)
        {
          var window = System.Windows.Application.Current.MainWindow;
          if (window == null) return;
          // Screen position of the main window's top-right; subtracting the caption height lifts
          // the FFT window to the title bar. Example: the point maps to (900, 80) and the caption
          // is 23, giving Left 900 and Top 57.
          var screenTopRight = window.PointToScreen(new Point(window.Width, 0));
          fftView.Left = screenTopRight.X;
          fftView.Top = screenTopRight.Y - SystemParameters.WindowCaptionHeight;
          fftView.Height = window.Height;
          fftView.Show();
        }
      }
      else
      {
        // Hidden, not closed, so the same window and its NewFft subscription serve the next period
        // in which FftActive is set.
        fftView.Hide();
      }
    }
  }
}
