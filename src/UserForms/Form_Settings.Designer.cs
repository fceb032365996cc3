namespace CalriTix.UserForms
{
    using Microsoft.Office.Interop.Word;
    using Word = Microsoft.Office.Interop.Word;
    using System;
    using System.Windows.Forms;

    public partial class Form_Settings : System.Windows.Forms.Form
    {
        private static object TRUE = true;
        private static object FALSE = false;
        private static object MISSING = Type.Missing;
        private static object openFormat = Microsoft.Office.Interop.Word.WdOpenFormat.wdOpenFormatDocument;
        private static object documentType = Microsoft.Office.Interop.Word.WdDocumentType.wdTypeDocument;

        public Form_Settings()
        {
            InitializeComponent();
            strKyokaID = CalriTix.MyClass.ClsDB.GetKyokaID();
            oldDataFolder = "";
        }

        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.ColumnTitle1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnPath1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.buttonNew1 = new System.Windows.Forms.Button();
            this.buttonOpen1 = new System.Windows.Forms.Button();
            this.buttonSave1 = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.dataGridView2 = new System.Windows.Forms.DataGridView();
            this.ColumnTitle2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnPath2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.buttonNew2 = new System.Windows.Forms.Button();
            this.buttonOpen2 = new System.Windows.Forms.Button();
            this.buttonSave2 = new System.Windows.Forms.Button();
            this.buttonMydataSave = new System.Windows.Forms.Button();
            this.buttonMydataFukki = new System.Windows.Forms.Button();
            this.buttonInport = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.progressBar2 = new System.Windows.Forms.ProgressBar();
            this.buttonKanrisha = new System.Windows.Forms.Button();
            this.buttonTest = new System.Windows.Forms.Button();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView2)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "書式";
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnTitle1,
            this.ColumnPath1});
            this.dataGridView1.Location = new System.Drawing.Point(12, 26);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowTemplate.Height = 21;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new System.Drawing.Size(560, 120);
            this.dataGridView1.TabIndex = 1;
            // 
            // ColumnTitle1
            // 
            this.ColumnTitle1.HeaderText = "タイトル";
            this.ColumnTitle1.Name = "ColumnTitle1";
            this.ColumnTitle1.ReadOnly = true;
            this.ColumnTitle1.Width = 150;
            // 
            // ColumnPath1
            // 
            this.ColumnPath1.HeaderText = "パス";
            this.ColumnPath1.Name = "ColumnPath1";
            this.ColumnPath1.ReadOnly = true;
            this.ColumnPath1.Width = 390;
            // 
            // buttonNew1
            // 
            this.buttonNew1.Location = new System.Drawing.Point(12, 152);
            this.buttonNew1.Name = "buttonNew1";
            this.buttonNew1.Size = new System.Drawing.Size(75, 25);
            this.buttonNew1.TabIndex = 2;
            this.buttonNew1.Text = "新規";
            this.buttonNew1.UseVisualStyleBackColor = true;
            this.buttonNew1.Click += new System.EventHandler(this.buttonNew_Click);
            // 
            // buttonOpen1
            // 
            this.buttonOpen1.Location = new System.Drawing.Point(93, 152);
            this.buttonOpen1.Name = "buttonOpen1";
            this.buttonOpen1.Size = new System.Drawing.Size(75, 25);
            this.buttonOpen1.TabIndex = 3;
            this.buttonOpen1.Text = "開く";
            this.buttonOpen1.UseVisualStyleBackColor = true;
            this.buttonOpen1.Click += new System.EventHandler(this.buttonOpen1_Click);
            // 
            // buttonSave1
            // 
            this.buttonSave1.Location = new System.Drawing.Point(174, 152);
            this.buttonSave1.Name = "buttonSave1";
            this.buttonSave1.Size = new System.Drawing.Size(75, 25);
            this.buttonSave1.TabIndex = 4;
            this.buttonSave1.Text = "保存";
            this.buttonSave1.UseVisualStyleBackColor = true;
            this.buttonSave1.Click += new System.EventHandler(this.buttonSave1_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 189);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 12);
            this.label2.TabIndex = 5;
            this.label2.Text = "名前欄";
            // 
            // dataGridView2
            // 
            this.dataGridView2.AllowUserToAddRows = false;
            this.dataGridView2.AllowUserToDeleteRows = false;
            this.dataGridView2.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView2.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnTitle2,
            this.ColumnPath2});
            this.dataGridView2.Location = new System.Drawing.Point(12, 206);
            this.dataGridView2.MultiSelect = false;
            this.dataGridView2.Name = "dataGridView2";
            this.dataGridView2.ReadOnly = true;
            this.dataGridView2.RowHeadersVisible = false;
            this.dataGridView2.RowTemplate.Height = 21;
            this.dataGridView2.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView2.Size = new System.Drawing.Size(560, 120);
            this.dataGridView2.TabIndex = 6;
            // 
            // ColumnTitle2
            // 
            this.ColumnTitle2.HeaderText = "タイトル";
            this.ColumnTitle2.Name = "ColumnTitle2";
            this.ColumnTitle2.ReadOnly = true;
            this.ColumnTitle2.Width = 150;
            // 
            // ColumnPath2
            // 
            this.ColumnPath2.HeaderText = "パス";
            this.ColumnPath2.Name = "ColumnPath2";
            this.ColumnPath2.ReadOnly = true;
            this.ColumnPath2.Width = 390;
            // 
            // buttonNew2
            // 
            this.buttonNew2.Location = new System.Drawing.Point(12, 332);
            this.buttonNew2.Name = "buttonNew2";
            this.buttonNew2.Size = new System.Drawing.Size(75, 25);
            this.buttonNew2.TabIndex = 7;
            this.buttonNew2.Text = "新規";
            this.buttonNew2.UseVisualStyleBackColor = true;
            this.buttonNew2.Click += new System.EventHandler(this.buttonNew_Click);
            // 
            // buttonOpen2
            // 
            this.buttonOpen2.Location = new System.Drawing.Point(93, 332);
            this.buttonOpen2.Name = "buttonOpen2";
            this.buttonOpen2.Size = new System.Drawing.Size(75, 25);
            this.buttonOpen2.TabIndex = 8;
            this.buttonOpen2.Text = "開く";
            this.buttonOpen2.UseVisualStyleBackColor = true;
            this.buttonOpen2.Click += new System.EventHandler(this.buttonOpen2_Click);
            // 
            // buttonSave2
            // 
            this.buttonSave2.Location = new System.Drawing.Point(174, 332);
            this.buttonSave2.Name = "buttonSave2";
            this.buttonSave2.Size = new System.Drawing.Size(75, 25);
            this.buttonSave2.TabIndex = 9;
            this.buttonSave2.Text = "保存";
            this.buttonSave2.UseVisualStyleBackColor = true;
            this.buttonSave2.Click += new System.EventHandler(this.buttonSave2_Click);
            // 
            // buttonMydataSave
            // 
            this.buttonMydataSave.Location = new System.Drawing.Point(12, 372);
            this.buttonMydataSave.Name = "buttonMydataSave";
            this.buttonMydataSave.Size = new System.Drawing.Size(120, 28);
            this.buttonMydataSave.TabIndex = 10;
            this.buttonMydataSave.Text = "マイデータ退避";
            this.buttonMydataSave.UseVisualStyleBackColor = true;
            this.buttonMydataSave.Click += new System.EventHandler(this.buttonMydataSave_Click);
            // 
            // buttonMydataFukki
            // 
            this.buttonMydataFukki.Location = new System.Drawing.Point(138, 372);
            this.buttonMydataFukki.Name = "buttonMydataFukki";
            this.buttonMydataFukki.Size = new System.Drawing.Size(120, 28);
            this.buttonMydataFukki.TabIndex = 11;
            this.buttonMydataFukki.Text = "マイデータ復帰";
            this.buttonMydataFukki.UseVisualStyleBackColor = true;
            this.buttonMydataFukki.Click += new System.EventHandler(this.buttonMydataFukki_Click);
            // 
            // buttonInport
            // 
            this.buttonInport.Location = new System.Drawing.Point(264, 372);
            this.buttonInport.Name = "buttonInport";
            this.buttonInport.Size = new System.Drawing.Size(120, 28);
            this.buttonInport.TabIndex = 12;
            this.buttonInport.Text = "インポート";
            this.buttonInport.UseVisualStyleBackColor = true;
            this.buttonInport.Click += new System.EventHandler(this.buttonInport_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.progressBar1);
            this.panel1.Controls.Add(this.progressBar2);
            this.panel1.Controls.Add(this.buttonKanrisha);
            this.panel1.Controls.Add(this.buttonTest);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 410);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(584, 52);
            this.panel1.TabIndex = 13;
            this.panel1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDoubleClick);
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(12, 6);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(372, 16);
            this.progressBar1.TabIndex = 0;
            this.progressBar1.Visible = false;
            // 
            // progressBar2
            // 
            this.progressBar2.Location = new System.Drawing.Point(12, 28);
            this.progressBar2.Name = "progressBar2";
            this.progressBar2.Size = new System.Drawing.Size(372, 16);
            this.progressBar2.TabIndex = 1;
            this.progressBar2.Visible = false;
            // 
            // buttonKanrisha
            // 
            this.buttonKanrisha.Location = new System.Drawing.Point(497, 6);
            this.buttonKanrisha.Name = "buttonKanrisha";
            this.buttonKanrisha.Size = new System.Drawing.Size(75, 25);
            this.buttonKanrisha.TabIndex = 2;
            this.buttonKanrisha.Text = "管理者";
            this.buttonKanrisha.UseVisualStyleBackColor = true;
            this.buttonKanrisha.Visible = false;
            this.buttonKanrisha.Click += new System.EventHandler(this.buttonKanrisha_Click);
            // 
            // buttonTest
            // 
            this.buttonTest.Location = new System.Drawing.Point(416, 6);
            this.buttonTest.Name = "buttonTest";
            this.buttonTest.Size = new System.Drawing.Size(75, 25);
            this.buttonTest.TabIndex = 3;
            this.buttonTest.Text = "テスト";
            this.buttonTest.UseVisualStyleBackColor = true;
            this.buttonTest.Visible = false;
            this.buttonTest.Click += new System.EventHandler(this.buttonTest_Click);
            // 
            // Form_Settings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 462);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.buttonNew1);
            this.Controls.Add(this.buttonOpen1);
            this.Controls.Add(this.buttonSave1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.dataGridView2);
            this.Controls.Add(this.buttonNew2);
            this.Controls.Add(this.buttonOpen2);
            this.Controls.Add(this.buttonSave2);
            this.Controls.Add(this.buttonMydataSave);
            this.Controls.Add(this.buttonMydataFukki);
            this.Controls.Add(this.buttonInport);
            this.Controls.Add(this.panel1);
            this.MaximizeBox = false;
            this.Name = "Form_Settings";
            this.Text = "設定";
            this.Load += new System.EventHandler(this.Form_Settings_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView2)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnTitle1;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnPath1;
        private System.Windows.Forms.Button buttonNew1;
        private System.Windows.Forms.Button buttonOpen1;
        private System.Windows.Forms.Button buttonSave1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.DataGridView dataGridView2;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnTitle2;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnPath2;
        private System.Windows.Forms.Button buttonNew2;
        private System.Windows.Forms.Button buttonOpen2;
        private System.Windows.Forms.Button buttonSave2;
        private System.Windows.Forms.Button buttonMydataSave;
        private System.Windows.Forms.Button buttonMydataFukki;
        private System.Windows.Forms.Button buttonInport;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.ProgressBar progressBar2;
        private System.Windows.Forms.Button buttonKanrisha;
        private System.Windows.Forms.Button buttonTest;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;

        private string strKyokaID;
        private string oldDataFolder;
        private bool Err_F;
        private string[,] aryCategory = new string[100, 4];
        private int maxAry = 0;
    }
}
