namespace _3D_Telsavan.Controls
{
    partial class PropertyTitle
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.comboBoxStyle = new System.Windows.Forms.ComboBox();
            this.comboBoxPalette = new System.Windows.Forms.ComboBox();
            this.comboBoxGraph = new System.Windows.Forms.ComboBox();
            this.labelPalette = new System.Windows.Forms.Label();
            this.labelStyle = new System.Windows.Forms.Label();
            this.labelGraph = new System.Windows.Forms.Label();
            this.labelIndex = new System.Windows.Forms.Label();
            this.comboBoxIndex = new System.Windows.Forms.ComboBox();
            this.textBoxHigh = new System.Windows.Forms.TextBox();
            this.labelHigh = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // comboBoxStyle
            // 
            this.comboBoxStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxStyle.FormattingEnabled = true;
            this.comboBoxStyle.Location = new System.Drawing.Point(140, 141);
            this.comboBoxStyle.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxStyle.Name = "comboBoxStyle";
            this.comboBoxStyle.Size = new System.Drawing.Size(111, 23);
            this.comboBoxStyle.TabIndex = 14;
            // 
            // comboBoxPalette
            // 
            this.comboBoxPalette.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBoxPalette.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.comboBoxPalette.FormattingEnabled = true;
            this.comboBoxPalette.Location = new System.Drawing.Point(140, 42);
            this.comboBoxPalette.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxPalette.Name = "comboBoxPalette";
            this.comboBoxPalette.Size = new System.Drawing.Size(111, 23);
            this.comboBoxPalette.TabIndex = 15;
            // 
            // comboBoxGraph
            // 
            this.comboBoxGraph.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBoxGraph.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.comboBoxGraph.FormattingEnabled = true;
            this.comboBoxGraph.Location = new System.Drawing.Point(140, 10);
            this.comboBoxGraph.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxGraph.Name = "comboBoxGraph";
            this.comboBoxGraph.Size = new System.Drawing.Size(111, 23);
            this.comboBoxGraph.TabIndex = 16;
            // 
            // labelPalette
            // 
            this.labelPalette.AutoSize = true;
            this.labelPalette.Location = new System.Drawing.Point(7, 46);
            this.labelPalette.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelPalette.Name = "labelPalette";
            this.labelPalette.Size = new System.Drawing.Size(55, 15);
            this.labelPalette.TabIndex = 9;
            this.labelPalette.Text = "label3";
            // 
            // labelStyle
            // 
            this.labelStyle.AutoSize = true;
            this.labelStyle.Location = new System.Drawing.Point(7, 148);
            this.labelStyle.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelStyle.Name = "labelStyle";
            this.labelStyle.Size = new System.Drawing.Size(55, 15);
            this.labelStyle.TabIndex = 11;
            this.labelStyle.Text = "label4";
            // 
            // labelGraph
            // 
            this.labelGraph.AutoSize = true;
            this.labelGraph.Location = new System.Drawing.Point(7, 14);
            this.labelGraph.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelGraph.Name = "labelGraph";
            this.labelGraph.Size = new System.Drawing.Size(55, 15);
            this.labelGraph.TabIndex = 10;
            this.labelGraph.Text = "label3";
            // 
            // labelIndex
            // 
            this.labelIndex.AutoSize = true;
            this.labelIndex.Location = new System.Drawing.Point(7, 80);
            this.labelIndex.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelIndex.Name = "labelIndex";
            this.labelIndex.Size = new System.Drawing.Size(55, 15);
            this.labelIndex.TabIndex = 9;
            this.labelIndex.Text = "label3";
            // 
            // comboBoxIndex
            // 
            this.comboBoxIndex.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBoxIndex.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.comboBoxIndex.FormattingEnabled = true;
            this.comboBoxIndex.Location = new System.Drawing.Point(140, 75);
            this.comboBoxIndex.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxIndex.Name = "comboBoxIndex";
            this.comboBoxIndex.Size = new System.Drawing.Size(111, 23);
            this.comboBoxIndex.TabIndex = 15;
            // 
            // textBoxHigh
            // 
            this.textBoxHigh.Location = new System.Drawing.Point(140, 108);
            this.textBoxHigh.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxHigh.Name = "textBoxHigh";
            this.textBoxHigh.Size = new System.Drawing.Size(111, 25);
            this.textBoxHigh.TabIndex = 17;
            // 
            // labelHigh
            // 
            this.labelHigh.AutoSize = true;
            this.labelHigh.Location = new System.Drawing.Point(7, 115);
            this.labelHigh.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelHigh.Name = "labelHigh";
            this.labelHigh.Size = new System.Drawing.Size(55, 15);
            this.labelHigh.TabIndex = 9;
            this.labelHigh.Text = "label3";
            // 
            // PropertyTitle
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.textBoxHigh);
            this.Controls.Add(this.comboBoxStyle);
            this.Controls.Add(this.comboBoxIndex);
            this.Controls.Add(this.comboBoxPalette);
            this.Controls.Add(this.labelHigh);
            this.Controls.Add(this.labelIndex);
            this.Controls.Add(this.comboBoxGraph);
            this.Controls.Add(this.labelPalette);
            this.Controls.Add(this.labelStyle);
            this.Controls.Add(this.labelGraph);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "PropertyTitle";
            this.Size = new System.Drawing.Size(279, 260);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox comboBoxStyle;
        private System.Windows.Forms.ComboBox comboBoxPalette;
        private System.Windows.Forms.ComboBox comboBoxGraph;
        private System.Windows.Forms.Label labelPalette;
        private System.Windows.Forms.Label labelStyle;
        private System.Windows.Forms.Label labelGraph;
        private System.Windows.Forms.Label labelIndex;
        private System.Windows.Forms.ComboBox comboBoxIndex;
        private System.Windows.Forms.TextBox textBoxHigh;
        private System.Windows.Forms.Label labelHigh;
    }
}
