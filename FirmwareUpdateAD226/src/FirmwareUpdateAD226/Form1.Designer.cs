namespace FirmwareUpdateAD226
{
    partial class Form1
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.groupBox1 = new ZALNERO.Common.UI.GroupBox();
            this.labelHardwareFirmwareVersion = new ZALNERO.Common.UI.Label();
            this.label2 = new ZALNERO.Common.UI.Label();
            this.buttonDetect = new ZALNERO.Common.UI.Button();
            this.comboBoxHardware = new ZALNERO.Common.UI.ComboBox();
            this.label1 = new ZALNERO.Common.UI.Label();
            this.groupBox2 = new ZALNERO.Common.UI.GroupBox();
            this.labelFileVersion = new ZALNERO.Common.UI.Label();
            this.label3 = new ZALNERO.Common.UI.Label();
            this.buttonClose = new ZALNERO.Common.UI.Button();
            this.buttonUpgrade = new ZALNERO.Common.UI.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.CaptionFormat = ZALNERO.Common.UI.Wrap.Wrap;
            this.groupBox1.CaptionTextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.groupBox1.Controls.Add(this.labelHardwareFirmwareVersion);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.buttonDetect);
            this.groupBox1.Controls.Add(this.comboBoxHardware);
            this.groupBox1.Controls.Add(this.label1);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.MakeRoomForImage = false;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // labelHardwareFirmwareVersion
            // 
            resources.ApplyResources(this.labelHardwareFirmwareVersion, "labelHardwareFirmwareVersion");
            this.labelHardwareFirmwareVersion.BorderColor = System.Drawing.Color.FromArgb(60, 0, 0, 0);
            this.labelHardwareFirmwareVersion.BorderWidth = 1F;
            this.labelHardwareFirmwareVersion.Name = "labelHardwareFirmwareVersion";
            this.labelHardwareFirmwareVersion.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BorderColor = System.Drawing.Color.FromArgb(60, 0, 0, 0);
            this.label2.BorderWidth = 1F;
            this.label2.Name = "label2";
            this.label2.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // buttonDetect
            // 
            this.buttonDetect.ImageTransparentColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.buttonDetect, "buttonDetect");
            this.buttonDetect.Name = "buttonDetect";
            this.buttonDetect.Click += new System.EventHandler(this.ButtonDetectClick);
            // 
            // comboBoxHardware
            // 
            this.comboBoxHardware.BackColor = System.Drawing.SystemColors.Control;
            this.comboBoxHardware.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            resources.ApplyResources(this.comboBoxHardware, "comboBoxHardware");
            this.comboBoxHardware.FormattingEnabled = true;
            this.comboBoxHardware.Name = "comboBoxHardware";
            this.comboBoxHardware.SelectedIndexChanged += new System.EventHandler(this.ComboBoxHardwareSelectedIndexChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BorderColor = System.Drawing.Color.FromArgb(60, 0, 0, 0);
            this.label1.BorderWidth = 1F;
            this.label1.Name = "label1";
            this.label1.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // groupBox2
            // 
            this.groupBox2.CaptionFormat = ZALNERO.Common.UI.Wrap.Wrap;
            this.groupBox2.CaptionTextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.groupBox2.Controls.Add(this.labelFileVersion);
            this.groupBox2.Controls.Add(this.label3);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.MakeRoomForImage = false;
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // labelFileVersion
            // 
            resources.ApplyResources(this.labelFileVersion, "labelFileVersion");
            this.labelFileVersion.BorderColor = System.Drawing.Color.FromArgb(60, 0, 0, 0);
            this.labelFileVersion.BorderWidth = 1F;
            this.labelFileVersion.Name = "labelFileVersion";
            this.labelFileVersion.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.BorderColor = System.Drawing.Color.FromArgb(60, 0, 0, 0);
            this.label3.BorderWidth = 1F;
            this.label3.Name = "label3";
            this.label3.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // buttonClose
            // 
            this.buttonClose.ImageTransparentColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Click += new System.EventHandler(this.ButtonCloseClick);
            // 
            // buttonUpgrade
            // 
            this.buttonUpgrade.ImageTransparentColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.buttonUpgrade, "buttonUpgrade");
            this.buttonUpgrade.Name = "buttonUpgrade";
            this.buttonUpgrade.Click += new System.EventHandler(this.ButtonUpgradeClick);
            // 
            // Form1
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.buttonUpgrade);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "Form1";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }

        private ZALNERO.Common.UI.GroupBox groupBox1;
        private ZALNERO.Common.UI.Label labelHardwareFirmwareVersion;
        private ZALNERO.Common.UI.Label label2;
        private ZALNERO.Common.UI.Button buttonDetect;
        private ZALNERO.Common.UI.ComboBox comboBoxHardware;
        private ZALNERO.Common.UI.Label label1;
        private ZALNERO.Common.UI.GroupBox groupBox2;
        private ZALNERO.Common.UI.Label labelFileVersion;
        private ZALNERO.Common.UI.Label label3;
        private ZALNERO.Common.UI.Button buttonClose;
        private ZALNERO.Common.UI.Button buttonUpgrade;
    }
}
