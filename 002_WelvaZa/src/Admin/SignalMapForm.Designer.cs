namespace WelvaZa.Admin
{
    partial class SignalMapForm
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
            this.button_Save = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.dgv_SignalMap = new System.Windows.Forms.DataGridView();
            this.dgvZoneID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvZoneName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.button_Default = new System.Windows.Forms.Button();
            this.tb_PartNumber = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tb_Name = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_SignalMap)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // button_Save
            // 
            this.button_Save.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Save.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_Save.Location = new System.Drawing.Point(626, 867);
            this.button_Save.Name = "button_Save";
            this.button_Save.Size = new System.Drawing.Size(97, 39);
            this.button_Save.TabIndex = 0;
            this.button_Save.Text = "Save";
            this.button_Save.UseVisualStyleBackColor = true;
            this.button_Save.Click += new System.EventHandler(this.button_Save_Click);
            // 
            // button_Cancel
            // 
            this.button_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Cancel.Location = new System.Drawing.Point(729, 867);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(97, 39);
            this.button_Cancel.TabIndex = 1;
            this.button_Cancel.Text = "Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            // 
            // dgv_SignalMap
            // 
            this.dgv_SignalMap.AllowUserToAddRows = false;
            this.dgv_SignalMap.AllowUserToDeleteRows = false;
            this.dgv_SignalMap.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgv_SignalMap.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_SignalMap.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgvZoneID,
            this.dgvZoneName});
            this.dgv_SignalMap.Location = new System.Drawing.Point(12, 168);
            this.dgv_SignalMap.Margin = new System.Windows.Forms.Padding(4);
            this.dgv_SignalMap.Name = "dgv_SignalMap";
            this.dgv_SignalMap.RowHeadersWidth = 51;
            this.dgv_SignalMap.Size = new System.Drawing.Size(814, 692);
            this.dgv_SignalMap.TabIndex = 2;
            this.dgv_SignalMap.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_SignalMap_CellValueChanged);
            // 
            // dgvZoneID
            // 
            this.dgvZoneID.FillWeight = 120F;
            this.dgvZoneID.HeaderText = "Signal";
            this.dgvZoneID.MinimumWidth = 6;
            this.dgvZoneID.Name = "dgvZoneID";
            this.dgvZoneID.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvZoneID.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dgvZoneID.Width = 120;
            // 
            // dgvZoneName
            // 
            this.dgvZoneName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dgvZoneName.FillWeight = 250F;
            this.dgvZoneName.HeaderText = "Description";
            this.dgvZoneName.MinimumWidth = 6;
            this.dgvZoneName.Name = "dgvZoneName";
            this.dgvZoneName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // button_Default
            // 
            this.button_Default.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Default.Location = new System.Drawing.Point(420, 867);
            this.button_Default.Name = "button_Default";
            this.button_Default.Size = new System.Drawing.Size(200, 39);
            this.button_Default.TabIndex = 3;
            this.button_Default.Text = "Default Value";
            this.button_Default.UseVisualStyleBackColor = true;
            this.button_Default.Click += new System.EventHandler(this.button_Default_Click);
            // 
            // tb_PartNumber
            // 
            this.tb_PartNumber.Location = new System.Drawing.Point(197, 84);
            this.tb_PartNumber.Name = "tb_PartNumber";
            this.tb_PartNumber.ReadOnly = true;
            this.tb_PartNumber.Size = new System.Drawing.Size(85, 22);
            this.tb_PartNumber.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(44, 84);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(83, 16);
            this.label1.TabIndex = 5;
            this.label1.Text = "Part Number";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(44, 111);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(45, 16);
            this.label2.TabIndex = 7;
            this.label2.Text = "Name";
            // 
            // tb_Name
            // 
            this.tb_Name.Location = new System.Drawing.Point(197, 112);
            this.tb_Name.Name = "tb_Name";
            this.tb_Name.ReadOnly = true;
            this.tb_Name.Size = new System.Drawing.Size(591, 22);
            this.tb_Name.TabIndex = 6;
            // 
            // label14
            // 
            this.label14.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label14.Location = new System.Drawing.Point(12, 31);
            this.label14.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(776, 50);
            this.label14.TabIndex = 28;
            this.label14.Text = "This section allows to view and change the Signal configuration. ";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label14);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.tb_Name);
            this.groupBox1.Controls.Add(this.tb_PartNumber);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(815, 149);
            this.groupBox1.TabIndex = 29;
            this.groupBox1.TabStop = false;
            // 
            // SignalMapForm
            // 
            this.AcceptButton = this.button_Save;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.CancelButton = this.button_Cancel;
            this.ClientSize = new System.Drawing.Size(839, 918);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.dgv_SignalMap);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_Save);
            this.Controls.Add(this.button_Default);
            this.MinimizeBox = false;
            this.Name = "SignalMapForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Signal Map";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.dgv_SignalMap)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button button_Save;
        private System.Windows.Forms.Button button_Cancel;
        private System.Windows.Forms.DataGridView dgv_SignalMap;
        private System.Windows.Forms.Button button_Default;
        private System.Windows.Forms.TextBox tb_PartNumber;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tb_Name;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvZoneID;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvZoneName;
    }
}
