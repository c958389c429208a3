namespace ZALNERO.Mars.CalibrationAD226
{
	partial class ImportExportOptionsForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.groupBox1 = new ZALNERO.Common.UI.GroupBox();
			this.flowLayoutPanelOptions = new System.Windows.Forms.FlowLayoutPanel();
			this.checkBoxPhone = new ZALNERO.Common.UI.CheckBox();
			this.checkBoxInsert = new ZALNERO.Common.UI.CheckBox();
			this.checkBoxMasking = new ZALNERO.Common.UI.CheckBox();
			this.checkBoxBone = new ZALNERO.Common.UI.CheckBox();
			this.buttonOK = new ZALNERO.Common.UI.Button();
			this.groupBox1.SuspendLayout();
			this.flowLayoutPanelOptions.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.AutoSize = true;
			this.groupBox1.CaptionFormat = ZALNERO.Common.UI.Wrap.Wrap;
			this.groupBox1.CaptionTextAlign = System.Windows.Forms.HorizontalAlignment.Left;
			this.groupBox1.Controls.Add(this.flowLayoutPanelOptions);
			this.groupBox1.Location = new System.Drawing.Point(12, 12);
			this.groupBox1.MinimumSize = new System.Drawing.Size(0, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Padding = new System.Windows.Forms.Padding(15, 28, 15, 3);
			this.groupBox1.Size = new System.Drawing.Size(229, 169);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Choose import / export Set";
			// 
			// flowLayoutPanelOptions
			// 
			this.flowLayoutPanelOptions.AutoSize = true;
			this.flowLayoutPanelOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.flowLayoutPanelOptions.Controls.Add(this.checkBoxPhone);
			this.flowLayoutPanelOptions.Controls.Add(this.checkBoxInsert);
			this.flowLayoutPanelOptions.Controls.Add(this.checkBoxMasking);
			this.flowLayoutPanelOptions.Controls.Add(this.checkBoxBone);
			this.flowLayoutPanelOptions.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.flowLayoutPanelOptions.Location = new System.Drawing.Point(18, 45);
			this.flowLayoutPanelOptions.Name = "flowLayoutPanelOptions";
			this.flowLayoutPanelOptions.Size = new System.Drawing.Size(169, 104);
			this.flowLayoutPanelOptions.TabIndex = 0;
			// 
			// checkBoxPhone
			// 
			this.checkBoxPhone.Appearance = System.Windows.Forms.Appearance.Normal;
			this.checkBoxPhone.AutoSize = true;
			this.checkBoxPhone.Checked = true;
			this.checkBoxPhone.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxPhone.ForeColor = System.Drawing.Color.White;
			this.checkBoxPhone.Image = null;
			this.checkBoxPhone.Location = new System.Drawing.Point(3, 3);
			this.checkBoxPhone.MinimumSize = new System.Drawing.Size(0, 0);
			this.checkBoxPhone.Name = "checkBoxPhone";
			this.checkBoxPhone.Size = new System.Drawing.Size(159, 20);
			this.checkBoxPhone.TabIndex = 1;
			this.checkBoxPhone.Text = "Phone headset calibration";
			this.checkBoxPhone.UseVisualStyleBackColor = true;
			// 
			// checkBoxInsert
			// 
			this.checkBoxInsert.Appearance = System.Windows.Forms.Appearance.Normal;
			this.checkBoxInsert.AutoSize = true;
			this.checkBoxInsert.Checked = true;
			this.checkBoxInsert.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxInsert.ForeColor = System.Drawing.Color.White;
			this.checkBoxInsert.Image = null;
			this.checkBoxInsert.Location = new System.Drawing.Point(3, 29);
			this.checkBoxInsert.MinimumSize = new System.Drawing.Size(0, 0);
			this.checkBoxInsert.Name = "checkBoxInsert";
			this.checkBoxInsert.Size = new System.Drawing.Size(149, 20);
			this.checkBoxInsert.TabIndex = 2;
			this.checkBoxInsert.Text = "Insert phone calibration";
			this.checkBoxInsert.UseVisualStyleBackColor = true;
			// 
			// checkBoxMasking
			// 
			this.checkBoxMasking.Appearance = System.Windows.Forms.Appearance.Normal;
			this.checkBoxMasking.AutoSize = true;
			this.checkBoxMasking.Checked = true;
			this.checkBoxMasking.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxMasking.ForeColor = System.Drawing.Color.White;
			this.checkBoxMasking.Image = null;
			this.checkBoxMasking.Location = new System.Drawing.Point(3, 55);
			this.checkBoxMasking.MinimumSize = new System.Drawing.Size(0, 0);
			this.checkBoxMasking.Name = "checkBoxMasking";
			this.checkBoxMasking.Size = new System.Drawing.Size(159, 20);
			this.checkBoxMasking.TabIndex = 7;
			this.checkBoxMasking.Text = "Insert masking calibration";
			this.checkBoxMasking.UseVisualStyleBackColor = true;
			// 
			// checkBoxBone
			// 
			this.checkBoxBone.Appearance = System.Windows.Forms.Appearance.Normal;
			this.checkBoxBone.AutoSize = true;
			this.checkBoxBone.Checked = true;
			this.checkBoxBone.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxBone.ForeColor = System.Drawing.Color.White;
			this.checkBoxBone.Image = null;
			this.checkBoxBone.Location = new System.Drawing.Point(3, 81);
			this.checkBoxBone.MinimumSize = new System.Drawing.Size(0, 0);
			this.checkBoxBone.Name = "checkBoxBone";
			this.checkBoxBone.Size = new System.Drawing.Size(163, 20);
			this.checkBoxBone.TabIndex = 3;
			this.checkBoxBone.Text = "Bone conductor calibration";
			this.checkBoxBone.UseVisualStyleBackColor = true;
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.ImageTransparentColor = System.Drawing.Color.Empty;
			this.buttonOK.Location = new System.Drawing.Point(160, 184);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(81, 28);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "OK";
			// 
			// ImportExportOptionsForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.Teal;
			this.ClientSize = new System.Drawing.Size(250, 221);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.groupBox1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ImportExportOptionsForm";
			this.Text = "Choose Import / Export Set";
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.flowLayoutPanelOptions.ResumeLayout(false);
			this.flowLayoutPanelOptions.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private ZALNERO.Common.UI.GroupBox groupBox1;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelOptions;
		private ZALNERO.Common.UI.Button buttonOK;
		private ZALNERO.Common.UI.CheckBox checkBoxPhone;
		private ZALNERO.Common.UI.CheckBox checkBoxInsert;
		private ZALNERO.Common.UI.CheckBox checkBoxBone;
		private ZALNERO.Common.UI.CheckBox checkBoxMasking;
	}
}
