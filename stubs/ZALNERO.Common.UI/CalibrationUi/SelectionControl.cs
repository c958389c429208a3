// Part of the ZALNERO.Common.UI.CalibrationUi stand-in: one group of the program's page menu, a caption with one
// radio button per page (Tag = the page, Text = its ToString()), as 003's CreateMenu/CreateSubMenuItem do in WPF.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZALNERO.Common.UI.CalibrationUi
{
    public class SelectionControl : UserControl
    {
        readonly System.Windows.Forms.Label caption = new System.Windows.Forms.Label
        {
            Dock = DockStyle.Top, Height = 22, TextAlign = ContentAlignment.MiddleLeft, ForeColor = Color.White,
            Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold)
        };
        readonly FlowLayoutPanel buttons = new FlowLayoutPanel
        {
            Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, Padding = new Padding(8, 0, 0, 0)
        };

        public SelectionControl()
        {
            Controls.Add(buttons);
            Controls.Add(caption);
            Margin = new Padding(0, 0, 0, 6);
            Dock = DockStyle.Fill;
        }

        [Browsable(true)]
        public override string Text
        {
            get => caption.Text;
            set => caption.Text = value;
        }

        public RadioButton AddButton(ICalibrationControl control)
        {
            RadioButton button = new RadioButton
            {
                Text = control.ToString(), Tag = control, AutoSize = true, ForeColor = Color.White, TabStop = false
            };
            buttons.Controls.Add(button);
            return button;
        }

        /// <summary>Sizes the group to its buttons.</summary>
        public void AllControlsAdded()
        {
            int height = caption.Height + buttons.Padding.Vertical;
            foreach (Control button in buttons.Controls)
            {
                height += button.Height + button.Margin.Vertical;
            }
            Height = height;
        }
    }
}
