/*
 * Holds the measurement created for the current hardware and steps a set of combo boxes from the
 * keyboard. Activate asks the hardware for a measurement of the requested type and keeps it;
 * Deactivate clears the hardware and stops and drops that measurement.
 * RegisterAutoSelectComboBoxes stores the boxes and hooks a KeyDown handler on the adjustment
 * control. In that handler, Return steps the boxes forward like a counter and Shift+Return steps
 * them backward, with the two events raised around each step. The static Navigate only moves the
 * first box that can move and resets no other box.
 */
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.CommonWpfTools.Extentions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

// ReSharper disable once CheckNamespace
namespace Seldavex.Common.CalibrationUiWpf
{
    /// <summary>
    /// Basic controller for all measurement interface
    /// </summary>
    public sealed class CalibrationController
    {
        /// <summary>
        /// Both events start with an empty handler, so they can be raised without a null check even
        /// when nobody subscribed.
        /// </summary>
        public event Action BeforeAutoSelectComboBox = () => { };
        public event Action AfterAutoSelectComboBox = () => { };

        private IMeasurement measurement;

        public CalibrationController()
        {
            // An empty array makes the key handler a no-op until boxes are registered.
            AutoSelectComboBoxes = new ComboBox[0];
        }

        public IGeneralHardware Hardware { get; private set; }

        public ComboBox[] AutoSelectComboBoxes { get; set; }

        public bool IsActive { get; private set; }

        public T Activate<T>(IGeneralHardware hardware) where T : class, IMeasurement
        {
            Hardware = hardware;
            // The measurement comes from the hardware, so the hardware passed here decides which
            // implementation of T is returned.
            var newMeasurement = hardware.CreateMeasurement<T>();
            measurement = newMeasurement;
            IsActive = true;
            return newMeasurement;
        }

        public void Deactivate()
        {
            IsActive = false;
            Hardware = null;
            // The flags and hardware are cleared first, so calling this before Activate or twice
            // still leaves the controller inactive.
            if (measurement == null)
                return;
            measurement.Stop();
            measurement = null;
        }

        public void RegisterAutoSelectComboBoxes(Control adjustControl, params ComboBox[] autoSelectComboBoxes)
        {
            // Each call adds the handler to the given control again; the box array is replaced,
            // not merged.
            AutoSelectComboBoxes = autoSelectComboBoxes;

            // register new hotkeys for the adjustment control
            adjustControl.KeyDown += AdjustControlKeyDown;
        }

        public bool SelectNextComboItem(ComboBox comboBox)
        {
            // With nothing selected (index -1) and three items, -1 < 2 holds, so the box moves to
            // index 0; an empty box gives -1 < -1, which is false.
            if (comboBox.SelectedIndex < comboBox.Items.Count - 1)
            {
                comboBox.SelectedIndex++;
                return true;
            }
            return false;
        }

        public bool SelectPrevComboItem(ComboBox comboBox)
        {
            // Both "no selection" (-1) and the first item (0) count as unable to move back.
            if (comboBox.SelectedIndex > 0)
            {
                comboBox.SelectedIndex--;
                return true;
            }
            return false;
        }

        public bool SelectLastComboItem(ComboBox comboBox)
        {
            if (comboBox.Items.Count > 0)
            {
                comboBox.SelectedIndex = comboBox.Items.Count - 1;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Return advances the first box in the array that is not yet at its last item and sets
        /// the boxes before it back to their first item, so the first box is the fastest-changing
        /// one.
        /// </summary>
        private void AdjustControlKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Only plain Return and Shift+Return act; Return with any other modifier does
                // nothing.
                if (Keyboard.Modifiers == ModifierKeys.None)
                {
                    BeforeAutoSelectComboBox();
                    // Trace with boxes A (at its last item) and B (at 0 of 3): A cannot advance
                    // and is kept here, B moves to 1, and then A is reset to 0.
                    var predecessors = new List<ComboBox>();
                    foreach (var comboBox in AutoSelectComboBoxes)
                    {
                        if (SelectNextComboItem(comboBox))
                        {
                            foreach (var predecessor in predecessors)
                                predecessor.SelectedIndex = 0;
                            AfterAutoSelectComboBox();
                            // If every box is already at its last item, the loop ends without a
                            // reset, and AfterAutoSelectComboBox is not raised although
                            // BeforeAutoSelectComboBox was.
                            return;
                        }
                        predecessors.Add(comboBox);
                    }
                }
                else if (Keyboard.Modifiers == ModifierKeys.Shift)
                {
                    BeforeAutoSelectComboBox();
                    // Boxes that could not step back are wrapped to their last item once a later
                    // box steps back, which mirrors the forward case.
                    var predecessorStack = new Stack<ComboBox>();
                    foreach (var comboBox in AutoSelectComboBoxes)
                    {
                        if (!SelectPrevComboItem(comboBox))
                        {
                            predecessorStack.Push(comboBox);
                        }
                        else
                        {
                            while (predecessorStack.Count > 0)
                            {
                                var predecessor = predecessorStack.Pop();
                                predecessor.SelectedIndex = predecessor.Items.Count - 1;
                            }
                            AfterAutoSelectComboBox();
                            return;
                        }
                    }
                }
            }
        }

        public static void Navigate(bool goForward, params ComboBox[] comboBoxes)
        {
            if (goForward)
            {
                // The first box that IsLastSelected does not report as last is advanced by one;
                // earlier boxes are not reset, unlike the Return handler.
                var firstLowComboBox = comboBoxes.FirstOrDefault(box => box.IsLastSelected() == false);
                if (firstLowComboBox != null)
                    firstLowComboBox.SelectedIndex += 1;
            }
            else
            {
                // The first box not at index 0 is moved back by one; if all are at 0, nothing
                // changes.
                var firstHighComboBox = comboBoxes.FirstOrDefault(box => box.SelectedIndex != 0);
                if (firstHighComboBox != null)
                    firstHighComboBox.SelectedIndex -= 1;
            }

        }

    }
}
