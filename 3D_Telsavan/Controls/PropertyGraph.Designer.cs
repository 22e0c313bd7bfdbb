namespace _3D_Telsavan.Controls
{
    partial class PropertyGraph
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
            this.labelStartLocation = new System.Windows.Forms.Label();
            this.labelEndLocation = new System.Windows.Forms.Label();
            this.labelGraph = new System.Windows.Forms.Label();
            this.labelAxis = new System.Windows.Forms.Label();
            this.labelStartAngle = new System.Windows.Forms.Label();
            this.textBoxStartLocation = new System.Windows.Forms.TextBox();
            this.textBoxEndLocation = new System.Windows.Forms.TextBox();
            this.comboBoxGraph = new System.Windows.Forms.ComboBox();
            this.comboBoxAxis = new System.Windows.Forms.ComboBox();
            this.labelGraphType = new System.Windows.Forms.Label();
            this.comboBoxGraphType = new System.Windows.Forms.ComboBox();
            this.labelPalette = new System.Windows.Forms.Label();
            this.comboBoxPalette = new System.Windows.Forms.ComboBox();
            this.textBoxStartAngle = new System.Windows.Forms.TextBox();
            this.labelEndAngle = new System.Windows.Forms.Label();
            this.textBoxEndAngle = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // labelStartLocation
            // 
            this.labelStartLocation.AutoSize = true;
            this.labelStartLocation.Location = new System.Drawing.Point(7, 11);
            this.labelStartLocation.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelStartLocation.Name = "labelStartLocation";
            this.labelStartLocation.Size = new System.Drawing.Size(55, 15);
            this.labelStartLocation.TabIndex = 0;
            this.labelStartLocation.Text = "label1";
            // 
            // labelEndLocation
            // 
            this.labelEndLocation.AutoSize = true;
            this.labelEndLocation.Location = new System.Drawing.Point(7, 44);
            this.labelEndLocation.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelEndLocation.Name = "labelEndLocation";
            this.labelEndLocation.Size = new System.Drawing.Size(55, 15);
            this.labelEndLocation.TabIndex = 1;
            this.labelEndLocation.Text = "label2";
            // 
            // labelGraph
            // 
            this.labelGraph.AutoSize = true;
            this.labelGraph.Location = new System.Drawing.Point(7, 75);
            this.labelGraph.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelGraph.Name = "labelGraph";
            this.labelGraph.Size = new System.Drawing.Size(55, 15);
            this.labelGraph.TabIndex = 2;
            this.labelGraph.Text = "label3";
            // 
            // labelAxis
            // 
            this.labelAxis.AutoSize = true;
            this.labelAxis.Location = new System.Drawing.Point(7, 145);
            this.labelAxis.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelAxis.Name = "labelAxis";
            this.labelAxis.Size = new System.Drawing.Size(55, 15);
            this.labelAxis.TabIndex = 3;
            this.labelAxis.Text = "label4";
            // 
            // labelStartAngle
            // 
            this.labelStartAngle.AutoSize = true;
            this.labelStartAngle.Location = new System.Drawing.Point(7, 176);
            this.labelStartAngle.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelStartAngle.Name = "labelStartAngle";
            this.labelStartAngle.Size = new System.Drawing.Size(55, 15);
            this.labelStartAngle.TabIndex = 4;
            this.labelStartAngle.Text = "label5";
            // 
            // textBoxStartLocation
            // 
            this.textBoxStartLocation.Location = new System.Drawing.Point(140, 8);
            this.textBoxStartLocation.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxStartLocation.Name = "textBoxStartLocation";
            this.textBoxStartLocation.Size = new System.Drawing.Size(109, 25);
            this.textBoxStartLocation.TabIndex = 5;
            // 
            // textBoxEndLocation
            // 
            this.textBoxEndLocation.Location = new System.Drawing.Point(140, 40);
            this.textBoxEndLocation.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxEndLocation.Name = "textBoxEndLocation";
            this.textBoxEndLocation.Size = new System.Drawing.Size(109, 25);
            this.textBoxEndLocation.TabIndex = 5;
            // 
            // comboBoxGraph
            // 
            this.comboBoxGraph.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBoxGraph.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.comboBoxGraph.FormattingEnabled = true;
            this.comboBoxGraph.Location = new System.Drawing.Point(139, 71);
            this.comboBoxGraph.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxGraph.Name = "comboBoxGraph";
            this.comboBoxGraph.Size = new System.Drawing.Size(111, 23);
            this.comboBoxGraph.TabIndex = 6;
            // 
            // comboBoxAxis
            // 
            this.comboBoxAxis.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAxis.FormattingEnabled = true;
            this.comboBoxAxis.Location = new System.Drawing.Point(139, 139);
            this.comboBoxAxis.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxAxis.Name = "comboBoxAxis";
            this.comboBoxAxis.Size = new System.Drawing.Size(111, 23);
            this.comboBoxAxis.TabIndex = 6;
            // 
            // labelGraphType
            // 
            this.labelGraphType.AutoSize = true;
            this.labelGraphType.Location = new System.Drawing.Point(7, 246);
            this.labelGraphType.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelGraphType.Name = "labelGraphType";
            this.labelGraphType.Size = new System.Drawing.Size(55, 15);
            this.labelGraphType.TabIndex = 4;
            this.labelGraphType.Text = "label5";
            // 
            // comboBoxGraphType
            // 
            this.comboBoxGraphType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxGraphType.FormattingEnabled = true;
            this.comboBoxGraphType.Location = new System.Drawing.Point(139, 240);
            this.comboBoxGraphType.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxGraphType.Name = "comboBoxGraphType";
            this.comboBoxGraphType.Size = new System.Drawing.Size(111, 23);
            this.comboBoxGraphType.TabIndex = 6;
            // 
            // labelPalette
            // 
            this.labelPalette.AutoSize = true;
            this.labelPalette.Location = new System.Drawing.Point(7, 108);
            this.labelPalette.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelPalette.Name = "labelPalette";
            this.labelPalette.Size = new System.Drawing.Size(55, 15);
            this.labelPalette.TabIndex = 2;
            this.labelPalette.Text = "label3";
            // 
            // comboBoxPalette
            // 
            this.comboBoxPalette.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBoxPalette.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.comboBoxPalette.FormattingEnabled = true;
            this.comboBoxPalette.Location = new System.Drawing.Point(139, 104);
            this.comboBoxPalette.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxPalette.Name = "comboBoxPalette";
            this.comboBoxPalette.Size = new System.Drawing.Size(111, 23);
            this.comboBoxPalette.TabIndex = 6;
            // 
            // textBoxStartAngle
            // 
            this.textBoxStartAngle.Location = new System.Drawing.Point(140, 170);
            this.textBoxStartAngle.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxStartAngle.Name = "textBoxStartAngle";
            this.textBoxStartAngle.Size = new System.Drawing.Size(109, 25);
            this.textBoxStartAngle.TabIndex = 5;
            // 
            // labelEndAngle
            // 
            this.labelEndAngle.AutoSize = true;
            this.labelEndAngle.Location = new System.Drawing.Point(7, 210);
            this.labelEndAngle.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelEndAngle.Name = "labelEndAngle";
            this.labelEndAngle.Size = new System.Drawing.Size(55, 15);
            this.labelEndAngle.TabIndex = 4;
            this.labelEndAngle.Text = "label5";
            // 
            // textBoxEndAngle
            // 
            this.textBoxEndAngle.Location = new System.Drawing.Point(140, 204);
            this.textBoxEndAngle.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxEndAngle.Name = "textBoxEndAngle";
            this.textBoxEndAngle.Size = new System.Drawing.Size(109, 25);
            this.textBoxEndAngle.TabIndex = 5;
            // 
            // PropertyGraph
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.comboBoxGraphType);
            this.Controls.Add(this.comboBoxAxis);
            this.Controls.Add(this.comboBoxPalette);
            this.Controls.Add(this.comboBoxGraph);
            this.Controls.Add(this.textBoxEndAngle);
            this.Controls.Add(this.textBoxStartAngle);
            this.Controls.Add(this.textBoxEndLocation);
            this.Controls.Add(this.labelGraphType);
            this.Controls.Add(this.labelEndAngle);
            this.Controls.Add(this.textBoxStartLocation);
            this.Controls.Add(this.labelStartAngle);
            this.Controls.Add(this.labelPalette);
            this.Controls.Add(this.labelAxis);
            this.Controls.Add(this.labelGraph);
            this.Controls.Add(this.labelEndLocation);
            this.Controls.Add(this.labelStartLocation);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "PropertyGraph";
            this.Size = new System.Drawing.Size(276, 280);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelStartLocation;
        private System.Windows.Forms.Label labelEndLocation;
        private System.Windows.Forms.Label labelGraph;
        private System.Windows.Forms.Label labelAxis;
        private System.Windows.Forms.Label labelStartAngle;
        private System.Windows.Forms.TextBox textBoxStartLocation;
        private System.Windows.Forms.TextBox textBoxEndLocation;
        private System.Windows.Forms.ComboBox comboBoxGraph;
        private System.Windows.Forms.ComboBox comboBoxAxis;
        private System.Windows.Forms.Label labelGraphType;
        private System.Windows.Forms.ComboBox comboBoxGraphType;
        private System.Windows.Forms.Label labelPalette;
        private System.Windows.Forms.ComboBox comboBoxPalette;
        private System.Windows.Forms.TextBox textBoxStartAngle;
        private System.Windows.Forms.Label labelEndAngle;
        private System.Windows.Forms.TextBox textBoxEndAngle;
    }
}
