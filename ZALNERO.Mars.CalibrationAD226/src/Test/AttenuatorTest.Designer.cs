namespace ZALNERO.Mars.CalibrationAD226.Test
{
	partial class AttenuatorTest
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AttenuatorTest));
			this.singleOutputTest = new ZALNERO.Common.UI.CalibrationUi.Test.SingleOutputTest();
			ZALNERO.Common.UI.Label label2 = new ZALNERO.Common.UI.Label();
			ZALNERO.Common.UI.Label label1 = new ZALNERO.Common.UI.Label();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			ZALNERO.Common.UI.Label label3 = new ZALNERO.Common.UI.Label();
			ZALNERO.Common.UI.Label label4 = new ZALNERO.Common.UI.Label();
			ZALNERO.Common.UI.Label label5 = new ZALNERO.Common.UI.Label();
			ZALNERO.Common.UI.Label label6 = new ZALNERO.Common.UI.Label();
			ZALNERO.Common.UI.Label label7 = new ZALNERO.Common.UI.Label();
			ZALNERO.Common.UI.Label label8 = new ZALNERO.Common.UI.Label();
			this.flowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
			this.panel1 = new ZALNERO.Common.UI.Panel();
			this.radioButton2 = new ZALNERO.Common.UI.RadioButton();
			this.radioButton1 = new ZALNERO.Common.UI.RadioButton();
			this.tableLayoutPanelInputs = new ZALNERO.Common.UI.TableLayoutPanel();
			this.flowLayoutPanel1.SuspendLayout();
			this.flowLayoutPanel3.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			resources.ApplyResources(label2, "label2");
			label2.Name = "label2";
			label2.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			label1.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
			resources.ApplyResources(label3, "label3");
			label3.Name = "label3";
			label3.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
			resources.ApplyResources(label4, "label4");
			label4.Name = "label4";
			label4.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
			resources.ApplyResources(label5, "label5");
			label5.Name = "label5";
			label5.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
			resources.ApplyResources(label6, "label6");
			label6.Name = "label6";
			label6.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
			resources.ApplyResources(label7, "label7");
			label7.Name = "label7";
			label7.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
			resources.ApplyResources(label8, "label8");
			label8.Name = "label8";
			label8.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
			resources.ApplyResources(this.singleOutputTest, "singleOutputTest");
			this.singleOutputTest.BackColor = System.Drawing.Color.Transparent;
			this.singleOutputTest.Name = "singleOutputTest";
			resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
			this.flowLayoutPanel1.Controls.Add(label1);
			this.flowLayoutPanel1.Controls.Add(label2);
			this.flowLayoutPanel1.Controls.Add(label3);
			this.flowLayoutPanel1.Controls.Add(label4);
			this.flowLayoutPanel1.Controls.Add(label5);
			this.flowLayoutPanel1.Controls.Add(label6);
			this.flowLayoutPanel1.Controls.Add(label7);
			this.flowLayoutPanel1.Controls.Add(label8);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel3.Controls.Add(this.panel1);
			this.flowLayoutPanel3.Controls.Add(this.flowLayoutPanel1);
			this.flowLayoutPanel3.Controls.Add(this.singleOutputTest);
			this.flowLayoutPanel3.Controls.Add(this.tableLayoutPanelInputs);
			resources.ApplyResources(this.flowLayoutPanel3, "flowLayoutPanel3");
			this.flowLayoutPanel3.Name = "flowLayoutPanel3";
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Controls.Add(this.radioButton2);
			this.panel1.Controls.Add(this.radioButton1);
			this.panel1.Name = "panel1";
			resources.ApplyResources(this.radioButton2, "radioButton2");
			this.radioButton2.ForeColor = System.Drawing.Color.White;
			this.radioButton2.Name = "radioButton2";
			this.radioButton2.UseVisualStyleBackColor = true;
			this.radioButton2.CheckedChanged += new System.EventHandler(this.OnChannelChanged);
			resources.ApplyResources(this.radioButton1, "radioButton1");
			this.radioButton1.Checked = true;
			this.radioButton1.ForeColor = System.Drawing.Color.White;
			this.radioButton1.Name = "radioButton1";
			this.radioButton1.TabStop = true;
			this.radioButton1.UseVisualStyleBackColor = true;
			this.radioButton1.CheckedChanged += new System.EventHandler(this.OnChannelChanged);
			resources.ApplyResources(this.tableLayoutPanelInputs, "tableLayoutPanelInputs");
			this.tableLayoutPanelInputs.Name = "tableLayoutPanelInputs";
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.BackColor = System.Drawing.Color.Teal;
			this.Controls.Add(this.flowLayoutPanel3);
			this.Name = "AttenuatorTest";
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel3.ResumeLayout(false);
			this.flowLayoutPanel3.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel3;
		private ZALNERO.Common.UI.TableLayoutPanel tableLayoutPanelInputs;
		private ZALNERO.Common.UI.CalibrationUi.Test.SingleOutputTest singleOutputTest;
		private ZALNERO.Common.UI.Panel panel1;
		private ZALNERO.Common.UI.RadioButton radioButton2;
		private ZALNERO.Common.UI.RadioButton radioButton1;

		private ZALNERO.Common.GeneralHardware.HardwareCalibration.IAttenuatorTest attenuatorTest;

	}
}
