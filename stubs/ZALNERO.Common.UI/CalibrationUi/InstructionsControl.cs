// Part of the ZALNERO.Common.UI.CalibrationUi stand-in: the instruction text of a page.
using System.ComponentModel;
using System.Windows.Forms;

namespace ZALNERO.Common.UI.CalibrationUi
{
    public class InstructionsControl : UserControl
    {
        readonly System.Windows.Forms.Label label = new System.Windows.Forms.Label { Dock = DockStyle.Fill };

        public InstructionsControl()
        {
            Controls.Add(label);
        }

        [Browsable(true)]
        public override string Text
        {
            get => label.Text;
            set => label.Text = value;
        }
    }
}
