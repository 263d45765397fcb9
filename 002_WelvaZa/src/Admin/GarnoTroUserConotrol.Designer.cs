namespace WelvaZa.Admin
{
    partial class GarnoTroUserConotrol
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                MessageClose();
                if (_message_Background_Admin_Setting_CommunicationCommand != null)
                    _message_Background_Admin_Setting_CommunicationCommand.ConnectionStateChangedEvent -= OnCommunicationConnectionStateChangedEvent;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GarnoTroUserConotrol));
            this.components = new System.ComponentModel.Container();
            this.imageList_button = new System.Windows.Forms.ImageList(this.components);
            this.imageList_Status = new System.Windows.Forms.ImageList(this.components);
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.button_Save = new System.Windows.Forms.Button();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.button_AlignObbevoObjects = new System.Windows.Forms.Button();
            this.groupBox_GarnoTro = new System.Windows.Forms.GroupBox();
            this.statusStripGarnoTro = new System.Windows.Forms.StatusStrip();
            this.dropDownButton_Server_CMD = new System.Windows.Forms.ToolStripDropDownButton();
            this.dropDownButton_Server_CMD_RequestStatus = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip_GarnoTroStatusIcon = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel3 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStrip_GarnoTroStatusInfo = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel4 = new System.Windows.Forms.ToolStripStatusLabel();
            this.groupBox_GarnoTro_Parameters = new System.Windows.Forms.GroupBox();
            this.textBox_GarnoTro_Address = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label_MapServer = new System.Windows.Forms.Label();
            this.label_MapServerPort = new System.Windows.Forms.Label();
            this.textBox_GarnoTro_Password = new System.Windows.Forms.TextBox();
            this.numericUpDown_GarnoTro_Port = new System.Windows.Forms.NumericUpDown();
            this.label_MapServerPwd = new System.Windows.Forms.Label();
            this.textBox_GarnoTro_Name = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tabControl_Settings = new System.Windows.Forms.TabControl();
            this.tabPage_GarnoTro = new System.Windows.Forms.TabPage();
            this.tabPage_Board_Settings = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel_Board = new System.Windows.Forms.TableLayoutPanel();
            this.dgv_Boards = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IsCustomized = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewButtonColumn();
            this.panel_Board_Header = new System.Windows.Forms.Panel();
            this.label14 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.groupBox_GarnoTro.SuspendLayout();
            this.statusStripGarnoTro.SuspendLayout();
            this.groupBox_GarnoTro_Parameters.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_GarnoTro_Port)).BeginInit();
            this.tabControl_Settings.SuspendLayout();
            this.tabPage_GarnoTro.SuspendLayout();
            this.tabPage_Board_Settings.SuspendLayout();
            this.tableLayoutPanel_Board.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_Boards)).BeginInit();
            this.panel_Board_Header.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList_button
            // 
            this.imageList_button.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_button.ImageStream")));
            this.imageList_button.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList_button.Images.SetKeyName(0, "Save16x16.png");
            this.imageList_button.Images.SetKeyName(1, "Refresh16x16.png");
            // 
            // imageList_Status
            // 
            this.imageList_Status.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_Status.ImageStream")));
            this.imageList_Status.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList_Status.Images.SetKeyName(0, "Green16x16.png");
            this.imageList_Status.Images.SetKeyName(1, "Red16x16.png");
            this.imageList_Status.Images.SetKeyName(2, "Blue16x16.png");
            this.imageList_Status.Images.SetKeyName(3, "Warning.png");
            this.imageList_Status.Images.SetKeyName(4, "loading_16.png");
            this.imageList_Status.Images.SetKeyName(5, "error_16.png");
            this.imageList_Status.Images.SetKeyName(6, "success_16.png");
            // 
            // button_Save
            // 
            this.button_Save.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button_Save.ImageIndex = 0;
            this.button_Save.ImageList = this.imageList_button;
            this.button_Save.Location = new System.Drawing.Point(436, 426);
            this.button_Save.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.button_Save.Name = "button_Save";
            this.button_Save.Size = new System.Drawing.Size(217, 27);
            this.button_Save.TabIndex = 46;
            this.button_Save.Text = "Save and restart";
            this.toolTip.SetToolTip(this.button_Save, "Save the new client credentials and restart the GarnoTro library.\r\nAll OBBEVO servers configured will be restarted and will be connected using new Client credentials.");
            this.button_Save.UseVisualStyleBackColor = true;
            this.button_Save.Click += new System.EventHandler(this.button_Save_Click);
            // 
            // pictureBox5
            // 
            this.pictureBox5.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox5.Image")));
            this.pictureBox5.Location = new System.Drawing.Point(401, 54);
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.Size = new System.Drawing.Size(23, 24);
            this.pictureBox5.TabIndex = 41;
            this.pictureBox5.TabStop = false;
            this.toolTip.SetToolTip(this.pictureBox5, "Client IP address");
            // 
            // pictureBox4
            // 
            this.pictureBox4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox4.Image")));
            this.pictureBox4.Location = new System.Drawing.Point(268, 188);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size(23, 24);
            this.pictureBox4.TabIndex = 38;
            this.pictureBox4.TabStop = false;
            this.toolTip.SetToolTip(this.pictureBox4, "Port of the client");
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.Location = new System.Drawing.Point(401, 142);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(23, 24);
            this.pictureBox3.TabIndex = 37;
            this.pictureBox3.TabStop = false;
            this.toolTip.SetToolTip(this.pictureBox3, "Password of the client");
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(401, 98);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(23, 24);
            this.pictureBox2.TabIndex = 36;
            this.pictureBox2.TabStop = false;
            this.toolTip.SetToolTip(this.pictureBox2, "Name of the client");
            // 
            // button_AlignObbevoObjects
            // 
            this.button_AlignObbevoObjects.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button_AlignObbevoObjects.ImageIndex = 1;
            this.button_AlignObbevoObjects.ImageList = this.imageList_button;
            this.button_AlignObbevoObjects.Location = new System.Drawing.Point(209, 426);
            this.button_AlignObbevoObjects.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.button_AlignObbevoObjects.Name = "button_AlignObbevoObjects";
            this.button_AlignObbevoObjects.Size = new System.Drawing.Size(217, 27);
            this.button_AlignObbevoObjects.TabIndex = 52;
            this.button_AlignObbevoObjects.Text = "Align OBBEVO configuration";
            this.toolTip.SetToolTip(this.button_AlignObbevoObjects, "It request to GARNOTRO to sent its configuration (zones/sectors) and align them with VMS objects. ");
            this.button_AlignObbevoObjects.UseVisualStyleBackColor = true;
            this.button_AlignObbevoObjects.Click += new System.EventHandler(this.button_AlignObbevoObjects_Click);
            // 
            // groupBox_GarnoTro
            // 
            this.groupBox_GarnoTro.Controls.Add(this.button_AlignObbevoObjects);
            this.groupBox_GarnoTro.Controls.Add(this.statusStripGarnoTro);
            this.groupBox_GarnoTro.Controls.Add(this.button_Save);
            this.groupBox_GarnoTro.Controls.Add(this.groupBox_GarnoTro_Parameters);
            this.groupBox_GarnoTro.Controls.Add(this.label4);
            this.groupBox_GarnoTro.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox_GarnoTro.Location = new System.Drawing.Point(2, 2);
            this.groupBox_GarnoTro.Name = "groupBox_GarnoTro";
            this.groupBox_GarnoTro.Size = new System.Drawing.Size(880, 752);
            this.groupBox_GarnoTro.TabIndex = 52;
            this.groupBox_GarnoTro.TabStop = false;
            // 
            // statusStripGarnoTro
            // 
            this.statusStripGarnoTro.BackColor = System.Drawing.Color.White;
            this.statusStripGarnoTro.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
            this.statusStripGarnoTro.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.statusStripGarnoTro.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dropDownButton_Server_CMD,
            this.toolStrip_GarnoTroStatusIcon,
            this.toolStripStatusLabel2,
            this.toolStripStatusLabel1,
            this.toolStripStatusLabel3,
            this.toolStrip_GarnoTroStatusInfo,
            this.toolStripStatusLabel4});
            this.statusStripGarnoTro.Location = new System.Drawing.Point(3, 723);
            this.statusStripGarnoTro.Name = "statusStripGarnoTro";
            this.statusStripGarnoTro.Padding = new System.Windows.Forms.Padding(1, 0, 10, 0);
            this.statusStripGarnoTro.Size = new System.Drawing.Size(874, 26);
            this.statusStripGarnoTro.TabIndex = 51;
            this.statusStripGarnoTro.Text = "statusStrip2";
            // 
            // dropDownButton_Server_CMD
            // 
            this.dropDownButton_Server_CMD.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.dropDownButton_Server_CMD.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dropDownButton_Server_CMD_RequestStatus});
            this.dropDownButton_Server_CMD.Image = global::WelvaZa.Properties.Resources.Command16x16;
            this.dropDownButton_Server_CMD.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.dropDownButton_Server_CMD.Name = "dropDownButton_Server_CMD";
            this.dropDownButton_Server_CMD.Size = new System.Drawing.Size(33, 24);
            this.dropDownButton_Server_CMD.Text = "toolStripDropDownButton1";
            // 
            // dropDownButton_Server_CMD_RequestStatus
            // 
            this.dropDownButton_Server_CMD_RequestStatus.Image = global::WelvaZa.Properties.Resources.Refresh16x16;
            this.dropDownButton_Server_CMD_RequestStatus.Name = "dropDownButton_Server_CMD_RequestStatus";
            this.dropDownButton_Server_CMD_RequestStatus.Size = new System.Drawing.Size(151, 26);
            this.dropDownButton_Server_CMD_RequestStatus.Text = "Request Status";
            this.dropDownButton_Server_CMD_RequestStatus.Click += new System.EventHandler(this.dropDownButton_Server_CMD_RequestStatus_Click);
            // 
            // toolStrip_GarnoTroStatusIcon
            // 
            this.toolStrip_GarnoTroStatusIcon.Image = ((System.Drawing.Image)(resources.GetObject("toolStrip_GarnoTroStatusIcon.Image")));
            this.toolStrip_GarnoTroStatusIcon.Name = "toolStrip_GarnoTroStatusIcon";
            this.toolStrip_GarnoTroStatusIcon.Size = new System.Drawing.Size(20, 21);
            this.toolStrip_GarnoTroStatusIcon.Visible = false;
            // 
            // toolStripStatusLabel2
            // 
            this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
            this.toolStripStatusLabel2.Size = new System.Drawing.Size(10, 21);
            this.toolStripStatusLabel2.Text = " ";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(87, 21);
            this.toolStripStatusLabel1.Text = "GarnoTro status:";
            // 
            // toolStripStatusLabel3
            // 
            this.toolStripStatusLabel3.Name = "toolStripStatusLabel3";
            this.toolStripStatusLabel3.Size = new System.Drawing.Size(10, 21);
            this.toolStripStatusLabel3.Text = " ";
            // 
            // toolStrip_GarnoTroStatusInfo
            // 
            this.toolStrip_GarnoTroStatusInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
            this.toolStrip_GarnoTroStatusInfo.Name = "toolStrip_GarnoTroStatusInfo";
            this.toolStrip_GarnoTroStatusInfo.Size = new System.Drawing.Size(10, 21);
            this.toolStrip_GarnoTroStatusInfo.Text = "-";
            // 
            // toolStripStatusLabel4
            // 
            this.toolStripStatusLabel4.Name = "toolStripStatusLabel4";
            this.toolStripStatusLabel4.Size = new System.Drawing.Size(713, 21);
            this.toolStripStatusLabel4.Spring = true;
            // 
            // groupBox_GarnoTro_Parameters
            // 
            this.groupBox_GarnoTro_Parameters.Controls.Add(this.pictureBox5);
            this.groupBox_GarnoTro_Parameters.Controls.Add(this.textBox_GarnoTro_Address);
            this.groupBox_GarnoTro_Parameters.Controls.Add(this.label1);
            this.groupBox_GarnoTro_Parameters.Controls.Add(this.label_MapServer);
            this.groupBox_GarnoTro_Parameters.Controls.Add(this.pictureBox4);
            this.groupBox_GarnoTro_Parameters.Controls.Add(this.label_MapServerPort);
            this.groupBox_GarnoTro_Parameters.Controls.Add(this.pictureBox3);
            this.groupBox_GarnoTro_Parameters.Controls.Add(this.textBox_GarnoTro_Password);
            this.groupBox_GarnoTro_Parameters.Controls.Add(this.pictureBox2);
            this.groupBox_GarnoTro_Parameters.Controls.Add(this.numericUpDown_GarnoTro_Port);
            this.groupBox_GarnoTro_Parameters.Controls.Add(this.label_MapServerPwd);
            this.groupBox_GarnoTro_Parameters.Controls.Add(this.textBox_GarnoTro_Name);
            this.groupBox_GarnoTro_Parameters.Location = new System.Drawing.Point(31, 153);
            this.groupBox_GarnoTro_Parameters.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBox_GarnoTro_Parameters.Name = "groupBox_GarnoTro_Parameters";
            this.groupBox_GarnoTro_Parameters.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBox_GarnoTro_Parameters.Size = new System.Drawing.Size(622, 245);
            this.groupBox_GarnoTro_Parameters.TabIndex = 45;
            this.groupBox_GarnoTro_Parameters.TabStop = false;
            this.groupBox_GarnoTro_Parameters.Text = "Client credentials";
            // 
            // textBox_GarnoTro_Address
            // 
            this.textBox_GarnoTro_Address.Location = new System.Drawing.Point(153, 54);
            this.textBox_GarnoTro_Address.Name = "textBox_GarnoTro_Address";
            this.textBox_GarnoTro_Address.ReadOnly = true;
            this.textBox_GarnoTro_Address.Size = new System.Drawing.Size(243, 20);
            this.textBox_GarnoTro_Address.TabIndex = 40;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(34, 54);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(58, 13);
            this.label1.TabIndex = 39;
            this.label1.Text = "IP Address";
            // 
            // label_MapServer
            // 
            this.label_MapServer.AutoSize = true;
            this.label_MapServer.Location = new System.Drawing.Point(34, 91);
            this.label_MapServer.Name = "label_MapServer";
            this.label_MapServer.Size = new System.Drawing.Size(35, 13);
            this.label_MapServer.TabIndex = 5;
            this.label_MapServer.Text = "Name";
            // 
            // label_MapServerPort
            // 
            this.label_MapServerPort.AutoSize = true;
            this.label_MapServerPort.Location = new System.Drawing.Point(54, 180);
            this.label_MapServerPort.Name = "label_MapServerPort";
            this.label_MapServerPort.Size = new System.Drawing.Size(26, 13);
            this.label_MapServerPort.TabIndex = 4;
            this.label_MapServerPort.Text = "Port";
            // 
            // textBox_GarnoTro_Password
            // 
            this.textBox_GarnoTro_Password.Location = new System.Drawing.Point(153, 142);
            this.textBox_GarnoTro_Password.Name = "textBox_GarnoTro_Password";
            this.textBox_GarnoTro_Password.Size = new System.Drawing.Size(243, 20);
            this.textBox_GarnoTro_Password.TabIndex = 3;
            this.textBox_GarnoTro_Password.UseSystemPasswordChar = true;
            // 
            // numericUpDown_GarnoTro_Port
            // 
            this.numericUpDown_GarnoTro_Port.Location = new System.Drawing.Point(153, 188);
            this.numericUpDown_GarnoTro_Port.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.numericUpDown_GarnoTro_Port.Name = "numericUpDown_GarnoTro_Port";
            this.numericUpDown_GarnoTro_Port.Size = new System.Drawing.Size(109, 20);
            this.numericUpDown_GarnoTro_Port.TabIndex = 4;
            this.numericUpDown_GarnoTro_Port.Value = new decimal(new int[] {
            9000,
            0,
            0,
            0});
            // 
            // label_MapServerPwd
            // 
            this.label_MapServerPwd.AutoSize = true;
            this.label_MapServerPwd.Location = new System.Drawing.Point(34, 134);
            this.label_MapServerPwd.Name = "label_MapServerPwd";
            this.label_MapServerPwd.Size = new System.Drawing.Size(53, 13);
            this.label_MapServerPwd.TabIndex = 22;
            this.label_MapServerPwd.Text = "Password";
            // 
            // textBox_GarnoTro_Name
            // 
            this.textBox_GarnoTro_Name.Location = new System.Drawing.Point(153, 98);
            this.textBox_GarnoTro_Name.Name = "textBox_GarnoTro_Name";
            this.textBox_GarnoTro_Name.Size = new System.Drawing.Size(243, 20);
            this.textBox_GarnoTro_Name.TabIndex = 2;
            // 
            // label4
            // 
            this.label4.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label4.Location = new System.Drawing.Point(31, 27);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(622, 114);
            this.label4.TabIndex = 24;
            this.label4.Text = resources.GetString("label4.Text");
            // 
            // tabControl_Settings
            // 
            this.tabControl_Settings.Controls.Add(this.tabPage_GarnoTro);
            this.tabControl_Settings.Controls.Add(this.tabPage_Board_Settings);
            this.tabControl_Settings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl_Settings.Location = new System.Drawing.Point(0, 0);
            this.tabControl_Settings.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.tabControl_Settings.Name = "tabControl_Settings";
            this.tabControl_Settings.SelectedIndex = 0;
            this.tabControl_Settings.Size = new System.Drawing.Size(892, 782);
            this.tabControl_Settings.TabIndex = 54;
            // 
            // tabPage_GarnoTro
            // 
            this.tabPage_GarnoTro.Controls.Add(this.groupBox_GarnoTro);
            this.tabPage_GarnoTro.Location = new System.Drawing.Point(4, 22);
            this.tabPage_GarnoTro.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.tabPage_GarnoTro.Name = "tabPage_GarnoTro";
            this.tabPage_GarnoTro.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.tabPage_GarnoTro.Size = new System.Drawing.Size(884, 756);
            this.tabPage_GarnoTro.TabIndex = 0;
            this.tabPage_GarnoTro.Text = "GarnoTro";
            this.tabPage_GarnoTro.UseVisualStyleBackColor = true;
            // 
            // tabPage_Board_Settings
            // 
            this.tabPage_Board_Settings.Controls.Add(this.tableLayoutPanel_Board);
            this.tabPage_Board_Settings.Location = new System.Drawing.Point(4, 22);
            this.tabPage_Board_Settings.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.tabPage_Board_Settings.Name = "tabPage_Board_Settings";
            this.tabPage_Board_Settings.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.tabPage_Board_Settings.Size = new System.Drawing.Size(884, 756);
            this.tabPage_Board_Settings.TabIndex = 1;
            this.tabPage_Board_Settings.Text = "Boards";
            this.tabPage_Board_Settings.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel_Board
            // 
            this.tableLayoutPanel_Board.ColumnCount = 1;
            this.tableLayoutPanel_Board.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel_Board.Controls.Add(this.dgv_Boards, 0, 1);
            this.tableLayoutPanel_Board.Controls.Add(this.panel_Board_Header, 0, 0);
            this.tableLayoutPanel_Board.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_Board.Location = new System.Drawing.Point(2, 2);
            this.tableLayoutPanel_Board.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.tableLayoutPanel_Board.Name = "tableLayoutPanel_Board";
            this.tableLayoutPanel_Board.RowCount = 2;
            this.tableLayoutPanel_Board.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.tableLayoutPanel_Board.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_Board.Size = new System.Drawing.Size(880, 752);
            this.tableLayoutPanel_Board.TabIndex = 0;
            // 
            // dgv_Boards
            // 
            this.dgv_Boards.AllowUserToAddRows = false;
            this.dgv_Boards.AllowUserToDeleteRows = false;
            this.dgv_Boards.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgv_Boards.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_Boards.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2,
            this.IsCustomized,
            this.dataGridViewTextBoxColumn3});
            this.dgv_Boards.Location = new System.Drawing.Point(3, 68);
            this.dgv_Boards.Name = "dgv_Boards";
            this.dgv_Boards.ReadOnly = true;
            this.dgv_Boards.RowHeadersWidth = 51;
            this.dgv_Boards.Size = new System.Drawing.Size(875, 681);
            this.dgv_Boards.TabIndex = 32;
            this.dgv_Boards.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_Boards_CellClick);
            this.dgv_Boards.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dataGridView_Boards_CellPainting);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.FillWeight = 70F;
            this.dataGridViewTextBoxColumn1.HeaderText = "Part Number";
            this.dataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn1.Width = 70;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn2.FillWeight = 300F;
            this.dataGridViewTextBoxColumn2.HeaderText = "Board Name";
            this.dataGridViewTextBoxColumn2.MinimumWidth = 6;
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // IsCustomized
            // 
            this.IsCustomized.HeaderText = "IsCustomized";
            this.IsCustomized.MinimumWidth = 6;
            this.IsCustomized.Name = "IsCustomized";
            this.IsCustomized.ReadOnly = true;
            this.IsCustomized.Width = 125;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.FillWeight = 50F;
            this.dataGridViewTextBoxColumn3.HeaderText = "Signal Map";
            this.dataGridViewTextBoxColumn3.MinimumWidth = 6;
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            this.dataGridViewTextBoxColumn3.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewTextBoxColumn3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.dataGridViewTextBoxColumn3.Width = 50;
            // 
            // panel_Board_Header
            // 
            this.panel_Board_Header.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel_Board_Header.Controls.Add(this.label14);
            this.panel_Board_Header.Location = new System.Drawing.Point(2, 2);
            this.panel_Board_Header.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.panel_Board_Header.Name = "panel_Board_Header";
            this.panel_Board_Header.Size = new System.Drawing.Size(877, 61);
            this.panel_Board_Header.TabIndex = 0;
            // 
            // label14
            // 
            this.label14.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label14.Location = new System.Drawing.Point(12, 11);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(653, 37);
            this.label14.TabIndex = 27;
            this.label14.Text = "This section allows to view and change the default Signal Map for all OBBEVO Boards. ";
            // 
            // GarnoTroUserConotrol
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.tabControl_Settings);
            this.Name = "GarnoTroUserConotrol";
            this.Size = new System.Drawing.Size(892, 782);
            this.Load += new System.EventHandler(this.GarnoTroUserConotrol_Load);
            this.Leave += new System.EventHandler(this.GarnoTroUserConotrol_Leave);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.groupBox_GarnoTro.ResumeLayout(false);
            this.groupBox_GarnoTro.PerformLayout();
            this.statusStripGarnoTro.ResumeLayout(false);
            this.statusStripGarnoTro.PerformLayout();
            this.groupBox_GarnoTro_Parameters.ResumeLayout(false);
            this.groupBox_GarnoTro_Parameters.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_GarnoTro_Port)).EndInit();
            this.tabControl_Settings.ResumeLayout(false);
            this.tabPage_GarnoTro.ResumeLayout(false);
            this.tabPage_Board_Settings.ResumeLayout(false);
            this.tableLayoutPanel_Board.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgv_Boards)).EndInit();
            this.panel_Board_Header.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox groupBox_GarnoTro;
        public System.Windows.Forms.Button button_Save;
        private System.Windows.Forms.GroupBox groupBox_GarnoTro_Parameters;
        private System.Windows.Forms.PictureBox pictureBox5;
        private System.Windows.Forms.TextBox textBox_GarnoTro_Address;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label_MapServer;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.Label label_MapServerPort;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.TextBox textBox_GarnoTro_Password;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.NumericUpDown numericUpDown_GarnoTro_Port;
        private System.Windows.Forms.Label label_MapServerPwd;
        private System.Windows.Forms.TextBox textBox_GarnoTro_Name;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TabControl tabControl_Settings;
        private System.Windows.Forms.TabPage tabPage_GarnoTro;
        private System.Windows.Forms.TabPage tabPage_Board_Settings;
        public System.Windows.Forms.StatusStrip statusStripGarnoTro;
        private System.Windows.Forms.ToolStripDropDownButton dropDownButton_Server_CMD;
        private System.Windows.Forms.ToolStripMenuItem dropDownButton_Server_CMD_RequestStatus;
        private System.Windows.Forms.ToolStripStatusLabel toolStrip_GarnoTroStatusIcon;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel3;
        private System.Windows.Forms.ToolStripStatusLabel toolStrip_GarnoTroStatusInfo;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel4;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_Board;
        private System.Windows.Forms.Panel panel_Board_Header;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.DataGridView dgv_Boards;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewCheckBoxColumn IsCustomized;
        private System.Windows.Forms.DataGridViewButtonColumn dataGridViewTextBoxColumn3;
        public System.Windows.Forms.Button button_AlignObbevoObjects;
    }
}
