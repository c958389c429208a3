namespace ZALNERO.Mars.CalibrationAD226.Test
{
	partial class AuxiliaryTest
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
			this.buttonUsb = new ZALNERO.Common.UI.Button();
			this.buttonFlash = new ZALNERO.Common.UI.Button();
			this.buttonFormat = new ZALNERO.Common.UI.Button();
			this.SuspendLayout();
			this.buttonUsb.ImageTransparentColor = System.Drawing.Color.Empty;
			this.buttonUsb.Location = new System.Drawing.Point(12, 12);
			this.buttonUsb.Margin = new System.Windows.Forms.Padding(6);
			this.buttonUsb.Name = "buttonUsb";
			this.buttonUsb.Size = new System.Drawing.Size(136, 28);
			this.buttonUsb.TabIndex = 0;
			this.buttonUsb.Text = "Test USB";
			this.buttonUsb.Click += new System.EventHandler(this.buttonUsb_Click);
			this.buttonFlash.ImageTransparentColor = System.Drawing.Color.Empty;
			this.buttonFlash.Location = new System.Drawing.Point(12, 52);
			this.buttonFlash.Margin = new System.Windows.Forms.Padding(6);
			this.buttonFlash.Name = "buttonFlash";
			this.buttonFlash.Size = new System.Drawing.Size(136, 28);
			this.buttonFlash.TabIndex = 0;
			this.buttonFlash.Text = "Test internal flash";
			this.buttonFlash.Click += new System.EventHandler(this.buttonFlash_Click);
			this.buttonFormat.ImageTransparentColor = System.Drawing.Color.Empty;
			this.buttonFormat.Location = new System.Drawing.Point(12, 92);
			this.buttonFormat.Margin = new System.Windows.Forms.Padding(6);
			this.buttonFormat.Name = "buttonFormat";
			this.buttonFormat.Size = new System.Drawing.Size(136, 28);
			this.buttonFormat.TabIndex = 0;
			this.buttonFormat.Text = "Format data flash";
			this.buttonFormat.Click += new System.EventHandler(this.buttonFormat_Click);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.Teal;
			this.Controls.Add(this.buttonFormat);
			this.Controls.Add(this.buttonFlash);
			this.Controls.Add(this.buttonUsb);
			this.Name = "AuxiliaryTest";
			this.Padding = new System.Windows.Forms.Padding(6);
			this.ResumeLayout(false);
		}

		#endregion

		public event Common.UI.CalibrationUi.ValuesChangedDelegate ValuesChanged = () => { };
		private ZALNERO.Common.UI.Button buttonUsb;
		private ZALNERO.Common.UI.Button buttonFlash;
		private ZALNERO.Common.UI.Button buttonFormat;

		private Common.GeneralHardware.HardwareCalibration.Test.IFileSystemTest fileSystemTest;

	}
}
