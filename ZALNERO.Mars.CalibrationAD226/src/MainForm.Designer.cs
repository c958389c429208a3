namespace ZALNERO.Mars.CalibrationAD226
{
	partial class MainForm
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

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.buttonOK = new ZALNERO.Common.UI.Button();
			this.buttonCancel = new ZALNERO.Common.UI.Button();
			this.groupBoxActive = new ZALNERO.Common.UI.GroupBox();
			this.mainControl = new MainControl();
			this.panelRight = new ZALNERO.Common.UI.Panel();
			this.menuGroupBox2 = new ZALNERO.Common.UI.MenuGroupBox();
			this.radioButtonMain = new ZALNERO.Common.UI.RadioButton();
			this.panelLeft = new ZALNERO.Common.UI.TableLayoutPanel();
			this.selectionControl1 = new ZALNERO.Common.UI.CalibrationUi.SelectionControl();
			this.scrollPanel1 = new ZALNERO.Common.UI.ScrollPanel();
			this.buttonSave = new ZALNERO.Common.UI.Button();
			this.groupBoxActive.SuspendLayout();
			this.panelRight.SuspendLayout();
			this.menuGroupBox2.SuspendLayout();
			this.panelLeft.SuspendLayout();
			this.scrollPanel1.SuspendLayout();
			this.SuspendLayout();
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.ImageTransparentColor = System.Drawing.Color.Empty;
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabStop = false;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.ImageTransparentColor = System.Drawing.Color.Empty;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabStop = false;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			resources.ApplyResources(this.groupBoxActive, "groupBoxActive");
			this.groupBoxActive.CaptionFormat = ZALNERO.Common.UI.Wrap.Wrap;
			this.groupBoxActive.CaptionTextAlign = System.Windows.Forms.HorizontalAlignment.Left;
			this.groupBoxActive.Controls.Add(this.mainControl);
			this.groupBoxActive.MakeRoomForImage = false;
			this.groupBoxActive.Name = "groupBoxActive";
			this.groupBoxActive.TabStop = false;
			this.mainControl.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.mainControl, "mainControl");
			this.mainControl.Name = "mainControl";
			resources.ApplyResources(this.panelRight, "panelRight");
			this.panelRight.Controls.Add(this.groupBoxActive);
			this.panelRight.Name = "panelRight";
			resources.ApplyResources(this.menuGroupBox2, "menuGroupBox2");
			this.menuGroupBox2.CanToggle = false;
			this.menuGroupBox2.CaptionAlignment = System.Drawing.StringAlignment.Center;
			this.menuGroupBox2.CaptionFormatFlag = ZALNERO.Common.UI.MenuGroupBox.FormatFlag.NoWrap;
			this.menuGroupBox2.CaptionStyle = ZALNERO.Common.UI.MenuGroupBox.CaptionStyleEnum.None;
			this.menuGroupBox2.CaptionTextAlign = System.Windows.Forms.HorizontalAlignment.Left;
			this.menuGroupBox2.Controls.Add(this.radioButtonMain);
			this.menuGroupBox2.ForeColor = System.Drawing.Color.White;
			this.menuGroupBox2.HideControlsInCaption = false;
			this.menuGroupBox2.Name = "menuGroupBox2";
			this.menuGroupBox2.RoundedCorners = ZALNERO.Common.UI.Corners.BottomRight | ZALNERO.Common.UI.Corners.BottomLeft;
			resources.ApplyResources(this.radioButtonMain, "radioButtonMain");
			this.radioButtonMain.ForeColor = System.Drawing.Color.White;
			this.radioButtonMain.Name = "radioButtonMain";
			this.radioButtonMain.UseVisualStyleBackColor = true;
			this.radioButtonMain.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
			resources.ApplyResources(this.panelLeft, "panelLeft");
			this.panelLeft.Controls.Add(this.selectionControl1, 0, 0);
			this.panelLeft.Name = "panelLeft";
			resources.ApplyResources(this.selectionControl1, "selectionControl1");
			this.selectionControl1.BackColor = System.Drawing.Color.Transparent;
			this.selectionControl1.Name = "selectionControl1";
			this.selectionControl1.TabStop = false;
			resources.ApplyResources(this.scrollPanel1, "scrollPanel1");
			this.scrollPanel1.Controls.Add(this.panelLeft);
			this.scrollPanel1.Name = "scrollPanel1";
			this.scrollPanel1.ScrollPaintType = ZALNERO.Common.UI.HScrollBar.PaintTypes.Auto;
			resources.ApplyResources(this.buttonSave, "buttonSave");
			this.buttonSave.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonSave.ImageTransparentColor = System.Drawing.Color.Empty;
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.TabStop = false;
			this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.buttonCancel;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.scrollPanel1);
			this.Controls.Add(this.menuGroupBox2);
			this.Controls.Add(this.panelRight);
			this.Controls.Add(this.buttonSave);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.Name = "MainForm";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.groupBoxActive.ResumeLayout(false);
			this.panelRight.ResumeLayout(false);
			this.menuGroupBox2.ResumeLayout(false);
			this.panelLeft.ResumeLayout(false);
			this.panelLeft.PerformLayout();
			this.scrollPanel1.ResumeLayout(false);
			this.scrollPanel1.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		private ZALNERO.Common.UI.Button buttonOK;
		private ZALNERO.Common.UI.Button buttonCancel;
		private ZALNERO.Common.UI.GroupBox groupBoxActive;
		private MainControl mainControl;
		private ZALNERO.Common.UI.Panel panelRight;
		private ZALNERO.Common.UI.CalibrationUi.SelectionControl selectionControl1;
		private ZALNERO.Common.UI.MenuGroupBox menuGroupBox2;
		private ZALNERO.Common.UI.RadioButton radioButtonMain;
		private ZALNERO.Common.UI.TableLayoutPanel panelLeft;
		private ZALNERO.Common.UI.ScrollPanel scrollPanel1;
		private ZALNERO.Common.UI.Button buttonSave;
	}
}
