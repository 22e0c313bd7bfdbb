namespace _3D_Telsavan.Controls
{
    partial class CartoonEdit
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
            this.groupBoxName = new System.Windows.Forms.GroupBox();
            this.buttonScript = new System.Windows.Forms.Button();
            this.radioButtonModel3 = new System.Windows.Forms.RadioButton();
            this.radioButtonModel2 = new System.Windows.Forms.RadioButton();
            this.radioButtonModel1 = new System.Windows.Forms.RadioButton();
            this.panelFrame = new System.Windows.Forms.Panel();
            this.labelLoopOrType = new System.Windows.Forms.Label();
            this.labelDelay = new System.Windows.Forms.Label();
            this.textBoxLoop = new System.Windows.Forms.TextBox();
            this.textBoxDelay = new System.Windows.Forms.TextBox();
            this.textBoxFrameOrTime = new System.Windows.Forms.TextBox();
            this.labelFrameOrTime = new System.Windows.Forms.Label();
            this.timerShaftControl1 = new TimerShaftControl();
            this.groupBoxName.SuspendLayout();
            this.panelFrame.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxName
            // 
            this.groupBoxName.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxName.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.groupBoxName.Controls.Add(this.buttonScript);
            this.groupBoxName.Controls.Add(this.radioButtonModel3);
            this.groupBoxName.Controls.Add(this.radioButtonModel2);
            this.groupBoxName.Controls.Add(this.radioButtonModel1);
            this.groupBoxName.Controls.Add(this.panelFrame);
            this.groupBoxName.Location = new System.Drawing.Point(4, 4);
            this.groupBoxName.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxName.Name = "groupBoxName";
            this.groupBoxName.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxName.Size = new System.Drawing.Size(985, 339);
            this.groupBoxName.TabIndex = 0;
            this.groupBoxName.TabStop = false;
            this.groupBoxName.Text = "groupBox1";
            // 
            // buttonScript
            // 
            this.buttonScript.Location = new System.Drawing.Point(31, 70);
            this.buttonScript.Margin = new System.Windows.Forms.Padding(4);
            this.buttonScript.Name = "buttonScript";
            this.buttonScript.Size = new System.Drawing.Size(113, 29);
            this.buttonScript.TabIndex = 1;
            this.buttonScript.Text = "button1";
            this.buttonScript.UseVisualStyleBackColor = true;
            this.buttonScript.Visible = false;
            this.buttonScript.Click += new System.EventHandler(this.buttonScript_Click);
            // 
            // radioButtonModel3
            // 
            this.radioButtonModel3.AutoSize = true;
            this.radioButtonModel3.Location = new System.Drawing.Point(303, 22);
            this.radioButtonModel3.Name = "radioButtonModel3";
            this.radioButtonModel3.Size = new System.Drawing.Size(124, 19);
            this.radioButtonModel3.TabIndex = 3;
            this.radioButtonModel3.TabStop = true;
            this.radioButtonModel3.Text = "radioButton1";
            this.radioButtonModel3.UseVisualStyleBackColor = true;
            // 
            // radioButtonModel2
            // 
            this.radioButtonModel2.AutoSize = true;
            this.radioButtonModel2.Location = new System.Drawing.Point(164, 22);
            this.radioButtonModel2.Name = "radioButtonModel2";
            this.radioButtonModel2.Size = new System.Drawing.Size(124, 19);
            this.radioButtonModel2.TabIndex = 3;
            this.radioButtonModel2.TabStop = true;
            this.radioButtonModel2.Text = "radioButton1";
            this.radioButtonModel2.UseVisualStyleBackColor = true;
            // 
            // radioButtonModel1
            // 
            this.radioButtonModel1.AutoSize = true;
            this.radioButtonModel1.Location = new System.Drawing.Point(18, 22);
            this.radioButtonModel1.Name = "radioButtonModel1";
            this.radioButtonModel1.Size = new System.Drawing.Size(124, 19);
            this.radioButtonModel1.TabIndex = 3;
            this.radioButtonModel1.TabStop = true;
            this.radioButtonModel1.Text = "radioButton1";
            this.radioButtonModel1.UseVisualStyleBackColor = true;
            // 
            // panelFrame
            // 
            this.panelFrame.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelFrame.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelFrame.Controls.Add(this.timerShaftControl1);
            this.panelFrame.Controls.Add(this.labelLoopOrType);
            this.panelFrame.Controls.Add(this.labelDelay);
            this.panelFrame.Controls.Add(this.textBoxLoop);
            this.panelFrame.Controls.Add(this.textBoxDelay);
            this.panelFrame.Controls.Add(this.textBoxFrameOrTime);
            this.panelFrame.Controls.Add(this.labelFrameOrTime);
            this.panelFrame.Location = new System.Drawing.Point(9, 48);
            this.panelFrame.Margin = new System.Windows.Forms.Padding(4);
            this.panelFrame.Name = "panelFrame";
            this.panelFrame.Size = new System.Drawing.Size(968, 281);
            this.panelFrame.TabIndex = 2;
            // 
            // labelLoopOrType
            // 
            this.labelLoopOrType.AutoSize = true;
            this.labelLoopOrType.Location = new System.Drawing.Point(386, 10);
            this.labelLoopOrType.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelLoopOrType.Name = "labelLoopOrType";
            this.labelLoopOrType.Size = new System.Drawing.Size(55, 15);
            this.labelLoopOrType.TabIndex = 2;
            this.labelLoopOrType.Text = "label2";
            this.labelLoopOrType.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelDelay
            // 
            this.labelDelay.AutoSize = true;
            this.labelDelay.Location = new System.Drawing.Point(193, 10);
            this.labelDelay.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelDelay.Name = "labelDelay";
            this.labelDelay.Size = new System.Drawing.Size(55, 15);
            this.labelDelay.TabIndex = 2;
            this.labelDelay.Text = "label2";
            this.labelDelay.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxLoop
            // 
            this.textBoxLoop.Location = new System.Drawing.Point(467, 5);
            this.textBoxLoop.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxLoop.Name = "textBoxLoop";
            this.textBoxLoop.Size = new System.Drawing.Size(65, 25);
            this.textBoxLoop.TabIndex = 1;
            // 
            // textBoxDelay
            // 
            this.textBoxDelay.Location = new System.Drawing.Point(314, 4);
            this.textBoxDelay.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxDelay.Name = "textBoxDelay";
            this.textBoxDelay.Size = new System.Drawing.Size(65, 25);
            this.textBoxDelay.TabIndex = 1;
            // 
            // textBoxFrameOrTime
            // 
            this.textBoxFrameOrTime.Location = new System.Drawing.Point(122, 4);
            this.textBoxFrameOrTime.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxFrameOrTime.Name = "textBoxFrameOrTime";
            this.textBoxFrameOrTime.Size = new System.Drawing.Size(65, 25);
            this.textBoxFrameOrTime.TabIndex = 1;
            // 
            // labelFrameOrTime
            // 
            this.labelFrameOrTime.AutoSize = true;
            this.labelFrameOrTime.Location = new System.Drawing.Point(22, 10);
            this.labelFrameOrTime.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelFrameOrTime.Name = "labelFrameOrTime";
            this.labelFrameOrTime.Size = new System.Drawing.Size(55, 15);
            this.labelFrameOrTime.TabIndex = 0;
            this.labelFrameOrTime.Text = "label1";
            this.labelFrameOrTime.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // timerShaftControl1
            // 
            this.timerShaftControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.timerShaftControl1.AutoScroll = true;
            this.timerShaftControl1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.timerShaftControl1.Location = new System.Drawing.Point(20, 34);
            this.timerShaftControl1.Margin = new System.Windows.Forms.Padding(5);
            this.timerShaftControl1.Name = "timerShaftControl1";
            this.timerShaftControl1.Size = new System.Drawing.Size(666, 238);
            this.timerShaftControl1.TabIndex = 3;
            // 
            // CartoonEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.groupBoxName);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "CartoonEdit";
            this.Size = new System.Drawing.Size(993, 346);
            this.groupBoxName.ResumeLayout(false);
            this.groupBoxName.PerformLayout();
            this.panelFrame.ResumeLayout(false);
            this.panelFrame.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox groupBoxName;
        private System.Windows.Forms.Button buttonScript;
        private System.Windows.Forms.Panel panelFrame;
        private System.Windows.Forms.Label labelDelay;
        private System.Windows.Forms.TextBox textBoxDelay;
        private System.Windows.Forms.TextBox textBoxFrameOrTime;
        private System.Windows.Forms.Label labelFrameOrTime;
        private TimerShaftControl timerShaftControl1;
        private System.Windows.Forms.Label labelLoopOrType;
        private System.Windows.Forms.TextBox textBoxLoop;
        private System.Windows.Forms.RadioButton radioButtonModel3;
        private System.Windows.Forms.RadioButton radioButtonModel2;
        private System.Windows.Forms.RadioButton radioButtonModel1;
    }
}
