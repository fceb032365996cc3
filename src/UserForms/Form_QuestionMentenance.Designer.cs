namespace CalriTix.UserForms
{
    partial class Form_QuestionMentenance
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.問題削除ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.panelA = new System.Windows.Forms.Panel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.treeView_Categories = new System.Windows.Forms.TreeView();
            this.comboBox_DataSelect = new System.Windows.Forms.ComboBox();
            this.panelB = new System.Windows.Forms.Panel();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.panel1 = new System.Windows.Forms.Panel();
            this.buttonCsvOut = new System.Windows.Forms.Button();
            this.buttonCsvIn = new System.Windows.Forms.Button();
            this.splitContainer3 = new System.Windows.Forms.SplitContainer();
            this.panelDB = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxTitle = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxFilename = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxCategoryCode = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.textBoxMyflg = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.textBoxK1001 = new System.Windows.Forms.TextBox();
            this.labelK1002 = new System.Windows.Forms.Label();
            this.comboBoxK1002 = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.comboBoxK1003 = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this.textBoxK1004 = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.comboBoxK1005 = new System.Windows.Forms.ComboBox();
            this.label12 = new System.Windows.Forms.Label();
            this.comboBoxK1006 = new System.Windows.Forms.ComboBox();
            this.label13 = new System.Windows.Forms.Label();
            this.textBoxK1007 = new System.Windows.Forms.TextBox();
            this.labelK1008 = new System.Windows.Forms.Label();
            this.textBoxK1008 = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.textBoxK1010 = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.comboBoxK1011 = new System.Windows.Forms.ComboBox();
            this.label16 = new System.Windows.Forms.Label();
            this.textBoxK1012 = new System.Windows.Forms.TextBox();
            this.labelK1013 = new System.Windows.Forms.Label();
            this.textBoxK1013 = new System.Windows.Forms.TextBox();
            this.labelK1015 = new System.Windows.Forms.Label();
            this.textBoxK1015 = new System.Windows.Forms.TextBox();
            this.labelK1016 = new System.Windows.Forms.Label();
            this.textBoxK1016 = new System.Windows.Forms.TextBox();
            this.labelK1030 = new System.Windows.Forms.Label();
            this.comboBoxK1030 = new System.Windows.Forms.ComboBox();
            this.labelK1017 = new System.Windows.Forms.Label();
            this.comboBoxK1017 = new System.Windows.Forms.ComboBox();
            this.labelK1018 = new System.Windows.Forms.Label();
            this.comboBoxK1018 = new System.Windows.Forms.ComboBox();
            this.label17 = new System.Windows.Forms.Label();
            this.textBoxK1021 = new System.Windows.Forms.TextBox();
            this.label22 = new System.Windows.Forms.Label();
            this.textBoxK1025 = new System.Windows.Forms.TextBox();
            this.label23 = new System.Windows.Forms.Label();
            this.textBoxK1026 = new System.Windows.Forms.TextBox();
            this.label24 = new System.Windows.Forms.Label();
            this.textBoxK1027 = new System.Windows.Forms.TextBox();
            this.label25 = new System.Windows.Forms.Label();
            this.textBoxK1028 = new System.Windows.Forms.TextBox();
            this.buttonUpdateAll = new System.Windows.Forms.Button();
            this.buttonOpenWord = new System.Windows.Forms.Button();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).BeginInit();
            this.splitContainer3.Panel1.SuspendLayout();
            this.splitContainer3.Panel2.SuspendLayout();
            this.splitContainer3.SuspendLayout();
            this.panelA.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panelDB.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.panelA);
            this.splitContainer1.Panel1.Controls.Add(this.panelB);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Size = new System.Drawing.Size(1200, 800);
            this.splitContainer1.SplitterDistance = 260;
            this.splitContainer1.TabIndex = 0;
            // 
            // panelA
            // 
            this.panelA.Controls.Add(this.flowLayoutPanel1);
            this.panelA.Controls.Add(this.treeView_Categories);
            this.panelA.Controls.Add(this.comboBox_DataSelect);
            this.panelA.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelA.Location = new System.Drawing.Point(0, 0);
            this.panelA.Name = "panelA";
            this.panelA.Size = new System.Drawing.Size(260, 800);
            this.panelA.TabIndex = 0;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 220);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(260, 580);
            this.flowLayoutPanel1.TabIndex = 2;
            // 
            // treeView_Categories
            // 
            this.treeView_Categories.Dock = System.Windows.Forms.DockStyle.Top;
            this.treeView_Categories.Location = new System.Drawing.Point(0, 20);
            this.treeView_Categories.Name = "treeView_Categories";
            this.treeView_Categories.Size = new System.Drawing.Size(260, 200);
            this.treeView_Categories.TabIndex = 1;
            // 
            // comboBox_DataSelect
            // 
            this.comboBox_DataSelect.Dock = System.Windows.Forms.DockStyle.Top;
            this.comboBox_DataSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_DataSelect.FormattingEnabled = true;
            this.comboBox_DataSelect.Location = new System.Drawing.Point(0, 0);
            this.comboBox_DataSelect.Name = "comboBox_DataSelect";
            this.comboBox_DataSelect.Size = new System.Drawing.Size(260, 20);
            this.comboBox_DataSelect.TabIndex = 0;
            // 
            // panelB
            // 
            this.panelB.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelB.Location = new System.Drawing.Point(0, 0);
            this.panelB.Name = "panelB";
            this.panelB.Size = new System.Drawing.Size(260, 800);
            this.panelB.TabIndex = 1;
            this.panelB.Visible = false;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.dataGridView1);
            this.splitContainer2.Panel1.Controls.Add(this.panel1);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.splitContainer3);
            this.splitContainer2.Size = new System.Drawing.Size(936, 800);
            this.splitContainer2.SplitterDistance = 320;
            this.splitContainer2.TabIndex = 0;
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.ContextMenuStrip = this.contextMenuStrip1;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Location = new System.Drawing.Point(0, 36);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowTemplate.Height = 21;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new System.Drawing.Size(936, 284);
            this.dataGridView1.TabIndex = 1;
            this.dataGridView1.RowHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView1_RowHeaderMouseClick_1);
            this.dataGridView1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.dataGridView1_MouseClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.問題削除ToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(123, 26);
            // 
            // 問題削除ToolStripMenuItem
            // 
            this.問題削除ToolStripMenuItem.Name = "問題削除ToolStripMenuItem";
            this.問題削除ToolStripMenuItem.Size = new System.Drawing.Size(122, 22);
            this.問題削除ToolStripMenuItem.Text = "問題削除";
            this.問題削除ToolStripMenuItem.Click += new System.EventHandler(this.問題削除ToolStripMenuItem_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.buttonCsvOut);
            this.panel1.Controls.Add(this.buttonCsvIn);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(936, 36);
            this.panel1.TabIndex = 0;
            // 
            // buttonCsvOut
            // 
            this.buttonCsvOut.Location = new System.Drawing.Point(6, 3);
            this.buttonCsvOut.Name = "buttonCsvOut";
            this.buttonCsvOut.Size = new System.Drawing.Size(100, 30);
            this.buttonCsvOut.TabIndex = 0;
            this.buttonCsvOut.Text = "CSV出力";
            this.buttonCsvOut.UseVisualStyleBackColor = true;
            this.buttonCsvOut.Click += new System.EventHandler(this.buttonCsvOut_Click);
            // 
            // buttonCsvIn
            // 
            this.buttonCsvIn.Location = new System.Drawing.Point(112, 3);
            this.buttonCsvIn.Name = "buttonCsvIn";
            this.buttonCsvIn.Size = new System.Drawing.Size(100, 30);
            this.buttonCsvIn.TabIndex = 1;
            this.buttonCsvIn.Text = "CSV取込";
            this.buttonCsvIn.UseVisualStyleBackColor = true;
            this.buttonCsvIn.Click += new System.EventHandler(this.buttonCsvIn_Click);
            // 
            // splitContainer3
            // 
            this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer3.Location = new System.Drawing.Point(0, 0);
            this.splitContainer3.Name = "splitContainer3";
            // 
            // splitContainer3.Panel1
            // 
            this.splitContainer3.Panel1.Controls.Add(this.panelDB);
            this.splitContainer3.Panel1.Controls.Add(this.flowLayoutPanel2);
            // 
            // splitContainer3.Panel2
            // 
            this.splitContainer3.Panel2.Controls.Add(this.pictureBox1);
            this.splitContainer3.Size = new System.Drawing.Size(936, 476);
            this.splitContainer3.SplitterDistance = 620;
            this.splitContainer3.TabIndex = 0;
            // 
            // panelDB
            // 
            this.panelDB.AutoScroll = true;
            this.panelDB.Controls.Add(this.label2);
            this.panelDB.Controls.Add(this.textBoxTitle);
            this.panelDB.Controls.Add(this.label3);
            this.panelDB.Controls.Add(this.textBoxFilename);
            this.panelDB.Controls.Add(this.label4);
            this.panelDB.Controls.Add(this.textBoxCategoryCode);
            this.panelDB.Controls.Add(this.label5);
            this.panelDB.Controls.Add(this.textBoxMyflg);
            this.panelDB.Controls.Add(this.label6);
            this.panelDB.Controls.Add(this.textBoxK1001);
            this.panelDB.Controls.Add(this.labelK1002);
            this.panelDB.Controls.Add(this.comboBoxK1002);
            this.panelDB.Controls.Add(this.label9);
            this.panelDB.Controls.Add(this.comboBoxK1003);
            this.panelDB.Controls.Add(this.label10);
            this.panelDB.Controls.Add(this.textBoxK1004);
            this.panelDB.Controls.Add(this.label11);
            this.panelDB.Controls.Add(this.comboBoxK1005);
            this.panelDB.Controls.Add(this.label12);
            this.panelDB.Controls.Add(this.comboBoxK1006);
            this.panelDB.Controls.Add(this.label13);
            this.panelDB.Controls.Add(this.textBoxK1007);
            this.panelDB.Controls.Add(this.labelK1008);
            this.panelDB.Controls.Add(this.textBoxK1008);
            this.panelDB.Controls.Add(this.label14);
            this.panelDB.Controls.Add(this.textBoxK1010);
            this.panelDB.Controls.Add(this.label15);
            this.panelDB.Controls.Add(this.comboBoxK1011);
            this.panelDB.Controls.Add(this.label16);
            this.panelDB.Controls.Add(this.textBoxK1012);
            this.panelDB.Controls.Add(this.labelK1013);
            this.panelDB.Controls.Add(this.textBoxK1013);
            this.panelDB.Controls.Add(this.labelK1015);
            this.panelDB.Controls.Add(this.textBoxK1015);
            this.panelDB.Controls.Add(this.labelK1016);
            this.panelDB.Controls.Add(this.textBoxK1016);
            this.panelDB.Controls.Add(this.labelK1030);
            this.panelDB.Controls.Add(this.comboBoxK1030);
            this.panelDB.Controls.Add(this.labelK1017);
            this.panelDB.Controls.Add(this.comboBoxK1017);
            this.panelDB.Controls.Add(this.labelK1018);
            this.panelDB.Controls.Add(this.comboBoxK1018);
            this.panelDB.Controls.Add(this.label17);
            this.panelDB.Controls.Add(this.textBoxK1021);
            this.panelDB.Controls.Add(this.label22);
            this.panelDB.Controls.Add(this.textBoxK1025);
            this.panelDB.Controls.Add(this.label23);
            this.panelDB.Controls.Add(this.textBoxK1026);
            this.panelDB.Controls.Add(this.label24);
            this.panelDB.Controls.Add(this.textBoxK1027);
            this.panelDB.Controls.Add(this.label25);
            this.panelDB.Controls.Add(this.textBoxK1028);
            this.panelDB.Controls.Add(this.buttonUpdateAll);
            this.panelDB.Controls.Add(this.buttonOpenWord);
            this.panelDB.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDB.Location = new System.Drawing.Point(0, 0);
            this.panelDB.Name = "panelDB";
            this.panelDB.Size = new System.Drawing.Size(620, 376);
            this.panelDB.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 12);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(77, 12);
            this.label2.TabIndex = 0;
            this.label2.Tag = "title";
            this.label2.Text = "問題タイトル";
            this.label2.Click += new System.EventHandler(this.label_Click);
            // 
            // textBoxTitle
            // 
            this.textBoxTitle.BackColor = System.Drawing.Color.White;
            this.textBoxTitle.Location = new System.Drawing.Point(118, 8);
            this.textBoxTitle.Name = "textBoxTitle";
            this.textBoxTitle.Size = new System.Drawing.Size(180, 19);
            this.textBoxTitle.TabIndex = 1;
            this.textBoxTitle.Tag = "title";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(8, 38);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 2;
            this.label3.Tag = "filename";
            this.label3.Text = "ファイル名";
            this.label3.Click += new System.EventHandler(this.label_Click);
            // 
            // textBoxFilename
            // 
            this.textBoxFilename.BackColor = System.Drawing.Color.White;
            this.textBoxFilename.Location = new System.Drawing.Point(118, 34);
            this.textBoxFilename.Name = "textBoxFilename";
            this.textBoxFilename.Size = new System.Drawing.Size(180, 19);
            this.textBoxFilename.TabIndex = 3;
            this.textBoxFilename.Tag = "filename";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(8, 64);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(89, 12);
            this.label4.TabIndex = 4;
            this.label4.Tag = "category_code";
            this.label4.Text = "カテゴリコード";
            this.label4.Click += new System.EventHandler(this.label_Click);
            // 
            // textBoxCategoryCode
            // 
            this.textBoxCategoryCode.BackColor = System.Drawing.Color.White;
            this.textBoxCategoryCode.Location = new System.Drawing.Point(118, 60);
            this.textBoxCategoryCode.Name = "textBoxCategoryCode";
            this.textBoxCategoryCode.Size = new System.Drawing.Size(180, 19);
            this.textBoxCategoryCode.TabIndex = 5;
            this.textBoxCategoryCode.Tag = "category_code";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(8, 90);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(65, 12);
            this.label5.TabIndex = 6;
            this.label5.Tag = "my_flg";
            this.label5.Text = "データ区分";
            this.label5.Click += new System.EventHandler(this.label_Click);
            // 
            // textBoxMyflg
            // 
            this.textBoxMyflg.BackColor = System.Drawing.Color.White;
            this.textBoxMyflg.Location = new System.Drawing.Point(118, 86);
            this.textBoxMyflg.Name = "textBoxMyflg";
            this.textBoxMyflg.Size = new System.Drawing.Size(180, 19);
            this.textBoxMyflg.TabIndex = 7;
            this.textBoxMyflg.Tag = "my_flg";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(8, 116);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(65, 12);
            this.label6.TabIndex = 8;
            this.label6.Tag = "1001";
            this.label6.Text = "教科・科目";
            this.label6.Click += new System.EventHandler(this.label_Click);
            // 
            // textBoxK1001
            // 
            this.textBoxK1001.BackColor = System.Drawing.Color.White;
            this.textBoxK1001.Location = new System.Drawing.Point(118, 112);
            this.textBoxK1001.Name = "textBoxK1001";
            this.textBoxK1001.Size = new System.Drawing.Size(180, 19);
            this.textBoxK1001.TabIndex = 9;
            this.textBoxK1001.Tag = "1001";
            // 
            // labelK1002
            // 
            this.labelK1002.AutoSize = true;
            this.labelK1002.Location = new System.Drawing.Point(8, 142);
            this.labelK1002.Name = "labelK1002";
            this.labelK1002.Size = new System.Drawing.Size(29, 12);
            this.labelK1002.TabIndex = 10;
            this.labelK1002.Tag = "1002";
            this.labelK1002.Text = "領域";
            this.labelK1002.Click += new System.EventHandler(this.label_Click);
            // 
            // comboBoxK1002
            // 
            this.comboBoxK1002.BackColor = System.Drawing.Color.White;
            this.comboBoxK1002.FormattingEnabled = true;
            this.comboBoxK1002.Location = new System.Drawing.Point(118, 138);
            this.comboBoxK1002.Name = "comboBoxK1002";
            this.comboBoxK1002.Size = new System.Drawing.Size(180, 20);
            this.comboBoxK1002.TabIndex = 11;
            this.comboBoxK1002.Tag = "1002";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(8, 168);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(41, 12);
            this.label9.TabIndex = 12;
            this.label9.Tag = "1003";
            this.label9.Text = "学校種";
            this.label9.Click += new System.EventHandler(this.label_Click);
            // 
            // comboBoxK1003
            // 
            this.comboBoxK1003.BackColor = System.Drawing.Color.White;
            this.comboBoxK1003.FormattingEnabled = true;
            this.comboBoxK1003.Location = new System.Drawing.Point(118, 164);
            this.comboBoxK1003.Name = "comboBoxK1003";
            this.comboBoxK1003.Size = new System.Drawing.Size(180, 20);
            this.comboBoxK1003.TabIndex = 13;
            this.comboBoxK1003.Tag = "1003";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(8, 194);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(29, 12);
            this.label10.TabIndex = 14;
            this.label10.Tag = "1004";
            this.label10.Text = "年度";
            this.label10.Click += new System.EventHandler(this.label_Click);
            // 
            // textBoxK1004
            // 
            this.textBoxK1004.BackColor = System.Drawing.Color.White;
            this.textBoxK1004.Location = new System.Drawing.Point(118, 190);
            this.textBoxK1004.Name = "textBoxK1004";
            this.textBoxK1004.Size = new System.Drawing.Size(180, 19);
            this.textBoxK1004.TabIndex = 15;
            this.textBoxK1004.Tag = "1004";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(8, 220);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(101, 12);
            this.label11.TabIndex = 16;
            this.label11.Tag = "1005";
            this.label11.Text = "収録冊子（分類）";
            this.label11.Click += new System.EventHandler(this.label_Click);
            // 
            // comboBoxK1005
            // 
            this.comboBoxK1005.BackColor = System.Drawing.Color.White;
            this.comboBoxK1005.FormattingEnabled = true;
            this.comboBoxK1005.Location = new System.Drawing.Point(118, 216);
            this.comboBoxK1005.Name = "comboBoxK1005";
            this.comboBoxK1005.Size = new System.Drawing.Size(180, 20);
            this.comboBoxK1005.TabIndex = 17;
            this.comboBoxK1005.Tag = "1005";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(8, 246);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(101, 12);
            this.label12.TabIndex = 18;
            this.label12.Tag = "1006";
            this.label12.Text = "収録冊子（名称）";
            this.label12.Click += new System.EventHandler(this.label_Click);
            // 
            // comboBoxK1006
            // 
            this.comboBoxK1006.BackColor = System.Drawing.Color.White;
            this.comboBoxK1006.FormattingEnabled = true;
            this.comboBoxK1006.Location = new System.Drawing.Point(118, 242);
            this.comboBoxK1006.Name = "comboBoxK1006";
            this.comboBoxK1006.Size = new System.Drawing.Size(180, 20);
            this.comboBoxK1006.TabIndex = 19;
            this.comboBoxK1006.Tag = "1006";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(8, 272);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(41, 12);
            this.label13.TabIndex = 20;
            this.label13.Tag = "1007";
            this.label13.Text = "ページ";
            this.label13.Click += new System.EventHandler(this.label_Click);
            // 
            // textBoxK1007
            // 
            this.textBoxK1007.BackColor = System.Drawing.Color.White;
            this.textBoxK1007.Location = new System.Drawing.Point(118, 268);
            this.textBoxK1007.Name = "textBoxK1007";
            this.textBoxK1007.Size = new System.Drawing.Size(180, 19);
            this.textBoxK1007.TabIndex = 21;
            this.textBoxK1007.Tag = "1007";
            // 
            // labelK1008
            // 
            this.labelK1008.AutoSize = true;
            this.labelK1008.Location = new System.Drawing.Point(8, 298);
            this.labelK1008.Name = "labelK1008";
            this.labelK1008.Size = new System.Drawing.Size(41, 12);
            this.labelK1008.TabIndex = 22;
            this.labelK1008.Tag = "1008";
            this.labelK1008.Text = "問題種";
            this.labelK1008.Click += new System.EventHandler(this.label_Click);
            // 
            // textBoxK1008
            // 
            this.textBoxK1008.BackColor = System.Drawing.Color.White;
            this.textBoxK1008.Location = new System.Drawing.Point(118, 294);
            this.textBoxK1008.Name = "textBoxK1008";
            this.textBoxK1008.Size = new System.Drawing.Size(180, 19);
            this.textBoxK1008.TabIndex = 23;
            this.textBoxK1008.Tag = "1008";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(8, 324);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(53, 12);
            this.label14.TabIndex = 24;
            this.label14.Tag = "1010";
            this.label14.Text = "問題番号";
            this.label14.Click += new System.EventHandler(this.label_Click);
            // 
            // textBoxK1010
            // 
            this.textBoxK1010.BackColor = System.Drawing.Color.White;
            this.textBoxK1010.Location = new System.Drawing.Point(118, 320);
            this.textBoxK1010.Name = "textBoxK1010";
            this.textBoxK1010.Size = new System.Drawing.Size(180, 19);
            this.textBoxK1010.TabIndex = 25;
            this.textBoxK1010.Tag = "1010";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(308, 12);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(65, 12);
            this.label15.TabIndex = 26;
            this.label15.Tag = "1011";
            this.label15.Text = "学年・教科";
            this.label15.Click += new System.EventHandler(this.label_Click);
            // 
            // comboBoxK1011
            // 
            this.comboBoxK1011.BackColor = System.Drawing.Color.White;
            this.comboBoxK1011.FormattingEnabled = true;
            this.comboBoxK1011.Location = new System.Drawing.Point(418, 8);
            this.comboBoxK1011.Name = "comboBoxK1011";
            this.comboBoxK1011.Size = new System.Drawing.Size(180, 20);
            this.comboBoxK1011.TabIndex = 27;
            this.comboBoxK1011.Tag = "1011";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(308, 38);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(41, 12);
            this.label16.TabIndex = 28;
            this.label16.Tag = "1012";
            this.label16.Text = "著作権";
            this.label16.Click += new System.EventHandler(this.label_Click);
            // 
            // textBoxK1012
            // 
            this.textBoxK1012.BackColor = System.Drawing.Color.White;
            this.textBoxK1012.Location = new System.Drawing.Point(418, 34);
            this.textBoxK1012.Name = "textBoxK1012";
            this.textBoxK1012.Size = new System.Drawing.Size(180, 19);
            this.textBoxK1012.TabIndex = 29;
            this.textBoxK1012.Tag = "1012";
            // 
            // labelK1013
            // 
            this.labelK1013.AutoSize = true;
            this.labelK1013.Location = new System.Drawing.Point(308, 64);
            this.labelK1013.Name = "labelK1013";
            this.labelK1013.Size = new System.Drawing.Size(65, 12);
            this.labelK1013.TabIndex = 30;
            this.labelK1013.Tag = "1013";
            this.labelK1013.Text = "都道府県名";
            this.labelK1013.Click += new System.EventHandler(this.label_Click);
            // 
            // textBoxK1013
            // 
            this.textBoxK1013.BackColor = System.Drawing.Color.White;
            this.textBoxK1013.Location = new System.Drawing.Point(418, 60);
            this.textBoxK1013.Name = "textBoxK1013";
            this.textBoxK1013.Size = new System.Drawing.Size(180, 19);
            this.textBoxK1013.TabIndex = 31;
            this.textBoxK1013.Tag = "1013";
            // 
            // labelK1015
            // 
            this.labelK1015.AutoSize = true;
            this.labelK1015.Location = new System.Drawing.Point(308, 90);
            this.labelK1015.Name = "labelK1015";
            this.labelK1015.Size = new System.Drawing.Size(41, 12);
            this.labelK1015.TabIndex = 32;
            this.labelK1015.Tag = "1015";
            this.labelK1015.Text = "並び順";
            this.labelK1015.Click += new System.EventHandler(this.label_Click);
            // 
            // textBoxK1015
            // 
            this.textBoxK1015.BackColor = System.Drawing.Color.White;
            this.textBoxK1015.Location = new System.Drawing.Point(418, 86);
            this.textBoxK1015.Name = "textBoxK1015";
            this.textBoxK1015.Size = new System.Drawing.Size(180, 19);
            this.textBoxK1015.TabIndex = 33;
            this.textBoxK1015.Tag = "1015";
            // 
            // labelK1016
            // 
            this.labelK1016.AutoSize = true;
            this.labelK1016.Location = new System.Drawing.Point(308, 116);
            this.labelK1016.Name = "labelK1016";
            this.labelK1016.Size = new System.Drawing.Size(17, 12);
            this.labelK1016.TabIndex = 34;
            this.labelK1016.Tag = "1016";
            this.labelK1016.Text = "型";
            this.labelK1016.Click += new System.EventHandler(this.label_Click);
            // 
            // textBoxK1016
            // 
            this.textBoxK1016.BackColor = System.Drawing.Color.White;
            this.textBoxK1016.Location = new System.Drawing.Point(418, 112);
            this.textBoxK1016.Name = "textBoxK1016";
            this.textBoxK1016.Size = new System.Drawing.Size(180, 19);
            this.textBoxK1016.TabIndex = 35;
            this.textBoxK1016.Tag = "1016";
            // 
            // labelK1030
            // 
            this.labelK1030.AutoSize = true;
            this.labelK1030.Location = new System.Drawing.Point(308, 142);
            this.labelK1030.Name = "labelK1030";
            this.labelK1030.Size = new System.Drawing.Size(29, 12);
            this.labelK1030.TabIndex = 36;
            this.labelK1030.Tag = "1030";
            this.labelK1030.Text = "学年";
            this.labelK1030.Click += new System.EventHandler(this.label_Click);
            // 
            // comboBoxK1030
            // 
            this.comboBoxK1030.BackColor = System.Drawing.Color.White;
            this.comboBoxK1030.FormattingEnabled = true;
            this.comboBoxK1030.Location = new System.Drawing.Point(418, 138);
            this.comboBoxK1030.Name = "comboBoxK1030";
            this.comboBoxK1030.Size = new System.Drawing.Size(180, 20);
            this.comboBoxK1030.TabIndex = 37;
            this.comboBoxK1030.Tag = "1030";
            this.comboBoxK1030.SelectedIndexChanged += new System.EventHandler(this.myComboBoxes_SelectedIndexChanged);
            // 
            // labelK1017
            // 
            this.labelK1017.AutoSize = true;
            this.labelK1017.Location = new System.Drawing.Point(308, 168);
            this.labelK1017.Name = "labelK1017";
            this.labelK1017.Size = new System.Drawing.Size(29, 12);
            this.labelK1017.TabIndex = 38;
            this.labelK1017.Tag = "1017";
            this.labelK1017.Text = "章名";
            this.labelK1017.Click += new System.EventHandler(this.label_Click);
            // 
            // comboBoxK1017
            // 
            this.comboBoxK1017.BackColor = System.Drawing.Color.White;
            this.comboBoxK1017.FormattingEnabled = true;
            this.comboBoxK1017.Location = new System.Drawing.Point(418, 164);
            this.comboBoxK1017.Name = "comboBoxK1017";
            this.comboBoxK1017.Size = new System.Drawing.Size(180, 20);
            this.comboBoxK1017.TabIndex = 39;
            this.comboBoxK1017.Tag = "1017";
            this.comboBoxK1017.SelectedIndexChanged += new System.EventHandler(this.myComboBoxes_SelectedIndexChanged);
            // 
            // labelK1018
            // 
            this.labelK1018.AutoSize = true;
            this.labelK1018.Location = new System.Drawing.Point(308, 194);
            this.labelK1018.Name = "labelK1018";
            this.labelK1018.Size = new System.Drawing.Size(29, 12);
            this.labelK1018.TabIndex = 40;
            this.labelK1018.Tag = "1018";
            this.labelK1018.Text = "節名";
            this.labelK1018.Click += new System.EventHandler(this.label_Click);
            // 
            // comboBoxK1018
            // 
            this.comboBoxK1018.BackColor = System.Drawing.Color.White;
            this.comboBoxK1018.FormattingEnabled = true;
            this.comboBoxK1018.Location = new System.Drawing.Point(418, 190);
            this.comboBoxK1018.Name = "comboBoxK1018";
            this.comboBoxK1018.Size = new System.Drawing.Size(180, 20);
            this.comboBoxK1018.TabIndex = 41;
            this.comboBoxK1018.Tag = "1018";
            this.comboBoxK1018.SelectedIndexChanged += new System.EventHandler(this.myComboBoxes_SelectedIndexChanged);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(308, 220);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(65, 12);
            this.label17.TabIndex = 42;
            this.label17.Tag = "1021";
            this.label17.Text = "キーワード";
            this.label17.Click += new System.EventHandler(this.label_Click);
            // 
            // textBoxK1021
            // 
            this.textBoxK1021.BackColor = System.Drawing.Color.White;
            this.textBoxK1021.Location = new System.Drawing.Point(418, 216);
            this.textBoxK1021.Name = "textBoxK1021";
            this.textBoxK1021.Size = new System.Drawing.Size(180, 19);
            this.textBoxK1021.TabIndex = 43;
            this.textBoxK1021.Tag = "1021";
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(308, 246);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(65, 12);
            this.label22.TabIndex = 44;
            this.label22.Tag = "1025";
            this.label22.Text = "問題著作者";
            this.label22.Click += new System.EventHandler(this.label_Click);
            // 
            // textBoxK1025
            // 
            this.textBoxK1025.BackColor = System.Drawing.Color.White;
            this.textBoxK1025.Location = new System.Drawing.Point(418, 242);
            this.textBoxK1025.Name = "textBoxK1025";
            this.textBoxK1025.Size = new System.Drawing.Size(180, 19);
            this.textBoxK1025.TabIndex = 45;
            this.textBoxK1025.Tag = "1025";
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(308, 272);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(65, 12);
            this.label23.TabIndex = 46;
            this.label23.Tag = "1026";
            this.label23.Text = "著作権備考";
            this.label23.Click += new System.EventHandler(this.label_Click);
            // 
            // textBoxK1026
            // 
            this.textBoxK1026.BackColor = System.Drawing.Color.White;
            this.textBoxK1026.Location = new System.Drawing.Point(418, 268);
            this.textBoxK1026.Name = "textBoxK1026";
            this.textBoxK1026.Size = new System.Drawing.Size(180, 19);
            this.textBoxK1026.TabIndex = 47;
            this.textBoxK1026.Tag = "1026";
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(308, 298);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(77, 12);
            this.label24.TabIndex = 48;
            this.label24.Tag = "1027";
            this.label24.Text = "データ入力者";
            this.label24.Click += new System.EventHandler(this.label_Click);
            // 
            // textBoxK1027
            // 
            this.textBoxK1027.BackColor = System.Drawing.Color.White;
            this.textBoxK1027.Location = new System.Drawing.Point(418, 294);
            this.textBoxK1027.Name = "textBoxK1027";
            this.textBoxK1027.Size = new System.Drawing.Size(180, 19);
            this.textBoxK1027.TabIndex = 49;
            this.textBoxK1027.Tag = "1027";
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(308, 324);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(101, 12);
            this.label25.TabIndex = 50;
            this.label25.Tag = "1028";
            this.label25.Text = "図版・写真作成者";
            this.label25.Click += new System.EventHandler(this.label_Click);
            // 
            // textBoxK1028
            // 
            this.textBoxK1028.BackColor = System.Drawing.Color.White;
            this.textBoxK1028.Location = new System.Drawing.Point(418, 320);
            this.textBoxK1028.Name = "textBoxK1028";
            this.textBoxK1028.Size = new System.Drawing.Size(180, 19);
            this.textBoxK1028.TabIndex = 51;
            this.textBoxK1028.Tag = "1028";
            // 
            // buttonUpdateAll
            // 
            this.buttonUpdateAll.Location = new System.Drawing.Point(118, 346);
            this.buttonUpdateAll.Name = "buttonUpdateAll";
            this.buttonUpdateAll.Size = new System.Drawing.Size(100, 30);
            this.buttonUpdateAll.TabIndex = 52;
            this.buttonUpdateAll.Text = "一括更新";
            this.buttonUpdateAll.UseVisualStyleBackColor = true;
            this.buttonUpdateAll.Click += new System.EventHandler(this.buttonUpdateAll_Click);
            // 
            // buttonOpenWord
            // 
            this.buttonOpenWord.Location = new System.Drawing.Point(224, 346);
            this.buttonOpenWord.Name = "buttonOpenWord";
            this.buttonOpenWord.Size = new System.Drawing.Size(100, 30);
            this.buttonOpenWord.TabIndex = 53;
            this.buttonOpenWord.Text = "Wordで開く";
            this.buttonOpenWord.UseVisualStyleBackColor = true;
            this.buttonOpenWord.Click += new System.EventHandler(this.buttonOpenWord_Click);
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.AutoScroll = true;
            this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(0, 376);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(620, 100);
            this.flowLayoutPanel2.TabIndex = 1;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(312, 476);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // Form_QuestionMentenance
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1200, 800);
            this.Controls.Add(this.splitContainer1);
            this.Name = "Form_QuestionMentenance";
            this.Text = "問題メンテナンス";
            this.Load += new System.EventHandler(this.Form_QuestionMentenance_Load_1);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.splitContainer3.Panel1.ResumeLayout(false);
            this.splitContainer3.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).EndInit();
            this.splitContainer3.ResumeLayout(false);
            this.panelA.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panelDB.ResumeLayout(false);
            this.panelDB.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
