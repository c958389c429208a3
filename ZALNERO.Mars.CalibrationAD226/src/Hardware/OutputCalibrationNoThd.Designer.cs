namespace ZALNERO.Mars.CalibrationAD226.Hardware
{
    partial class OutputCalibrationNoThd
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutputCalibrationNoThd));
            this.adjustControlLevel = new ZALNERO.Common.UI.CalibrationUi.AdjustControl();
            this.comboBoxOutput = new ZALNERO.Common.UI.ComboBox();
            this.adjustControlOffset = new ZALNERO.Common.UI.CalibrationUi.AdjustControl();
            this.adjustControlGain = new ZALNERO.Common.UI.CalibrationUi.AdjustControl();
            this.instructionsControl = new ZALNERO.Common.UI.CalibrationUi.InstructionsControl();
            this.SuspendLayout();
            // 
            // adjustControlLevel
            // 
            resources.ApplyResources(this.adjustControlLevel, "adjustControlLevel");
            this.adjustControlLevel.BackColor = System.Drawing.Color.Transparent;
            this.adjustControlLevel.LargeStep = 60D;
            this.adjustControlLevel.Maximum = 0D;
            this.adjustControlLevel.MaximumSize = new System.Drawing.Size(50000, 43);
            this.adjustControlLevel.Minimum = -120D;
            this.adjustControlLevel.MinimumSize = new System.Drawing.Size(0, 43);
            this.adjustControlLevel.Name = "adjustControlLevel";
            this.adjustControlLevel.StepSize = 60D;
            this.adjustControlLevel.Value = 0D;
            this.adjustControlLevel.ValueChanged += new System.EventHandler(this.adjustControlLevel_ValueChanged);
            this.adjustControlLevel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnEventKeyDown);
            // 
            // comboBoxOutput
            // 
            this.comboBoxOutput.BackColor = System.Drawing.SystemColors.Control;
            this.comboBoxOutput.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            resources.ApplyResources(this.comboBoxOutput, "comboBoxOutput");
            this.comboBoxOutput.FormattingEnabled = true;
            this.comboBoxOutput.Name = "comboBoxOutput";
            this.comboBoxOutput.SelectedIndexChanged += new System.EventHandler(this.comboBoxOutput_SelectedIndexChanged);
            this.comboBoxOutput.KeyDown += new System.Windows.Forms.KeyEventHandler(this.comboBoxOutput_KeyDown);
            // 
            // adjustControlOffset
            // 
            resources.ApplyResources(this.adjustControlOffset, "adjustControlOffset");
            this.adjustControlOffset.BackColor = System.Drawing.Color.Transparent;
            this.adjustControlOffset.LargeStep = 10D;
            this.adjustControlOffset.Maximum = 4000D;
            this.adjustControlOffset.MaximumSize = new System.Drawing.Size(50000, 43);
            this.adjustControlOffset.Minimum = 3600D;
            this.adjustControlOffset.MinimumSize = new System.Drawing.Size(0, 43);
            this.adjustControlOffset.Name = "adjustControlOffset";
            this.adjustControlOffset.StepSize = 1D;
            this.adjustControlOffset.Value = 3800D;
            this.adjustControlOffset.ValueChanged += new System.EventHandler(this.adjustControlOffset_ValueChanged);
            this.adjustControlOffset.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnEventKeyDown);
            // 
            // adjustControlGain
            // 
            resources.ApplyResources(this.adjustControlGain, "adjustControlGain");
            this.adjustControlGain.BackColor = System.Drawing.Color.Transparent;
            this.adjustControlGain.LargeStep = 0.01D;
            this.adjustControlGain.Maximum = 0.8D;
            this.adjustControlGain.MaximumSize = new System.Drawing.Size(50000, 43);
            this.adjustControlGain.Minimum = 1.2D;
            this.adjustControlGain.MinimumSize = new System.Drawing.Size(0, 43);
            this.adjustControlGain.Name = "adjustControlGain";
            this.adjustControlGain.StepSize = 0.001D;
            this.adjustControlGain.Value = 0.8D;
            this.adjustControlGain.ValueChanged += new System.EventHandler(this.adjustControlGain_ValueChanged);
            this.adjustControlGain.KeyDown += new System.Windows.Forms.KeyEventHandler(this.adjustControlGain_KeyDown);
            // 
            // instructionsControl
            // 
            resources.ApplyResources(this.instructionsControl, "instructionsControl");
            this.instructionsControl.BackColor = System.Drawing.Color.Transparent;
            this.instructionsControl.MinimumSize = new System.Drawing.Size(394, 205);
            this.instructionsControl.Name = "instructionsControl";
            this.instructionsControl.TabStop = false;
            // 
            // OutputCalibrationNoThd
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Teal;
            this.Controls.Add(this.instructionsControl);
            this.Controls.Add(this.adjustControlLevel);
            this.Controls.Add(this.comboBoxOutput);
            this.Controls.Add(this.adjustControlOffset);
            this.Controls.Add(this.adjustControlGain);
            this.Name = "OutputCalibrationNoThd";
            this.ResumeLayout(false);
        }

        #endregion

        private ZALNERO.Common.UI.CalibrationUi.AdjustControl adjustControlLevel;
        private ZALNERO.Common.UI.ComboBox comboBoxOutput;
        private ZALNERO.Common.UI.CalibrationUi.AdjustControl adjustControlOffset;
        private ZALNERO.Common.UI.CalibrationUi.AdjustControl adjustControlGain;
        private ZALNERO.Common.UI.CalibrationUi.InstructionsControl instructionsControl;
    }
}
