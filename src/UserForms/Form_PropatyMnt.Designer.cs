namespace CalriTix.UserForms
{
    partial class Form_PropatyMnt
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBox_DataSelect = new System.Windows.Forms.ComboBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.buttonAddNew = new System.Windows.Forms.Button();
            this.listBox2 = new System.Windows.Forms.ListBox();
            this.label3 = new System.Windows.Forms.Label();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.label2 = new System.Windows.Forms.Label();
            this.buttonUpdate = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.textBoxSentaku = new System.Windows.Forms.TextBox();
            this.textBoxSeq = new System.Windows.Forms.TextBox();
            this.checkBoxHaifu = new System.Windows.Forms.CheckBox();
            this.textBoxDefault = new System.Windows.Forms.TextBox();
            this.comboBoxKeisiki = new System.Windows.Forms.ComboBox();
            this.textBoxDisplay = new System.Windows.Forms.TextBox();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.labelSentaku = new System.Windows.Forms.Label();
            this.labelSeq = new System.Windows.Forms.Label();
            this.labelHaifu = new System.Windows.Forms.Label();
            this.labelDefault = new System.Windows.Forms.Label();
            this.labelKeiisiki = new System.Windows.Forms.Label();
            this.labelDisplay = new System.Windows.Forms.Label();
            this.labelName = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.comboBox_DataSelect);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(592, 36);
            this.panel1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(11, 11);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 12);
            this.label1.TabIndex = 15;
            this.label1.Text = "教科：";
            // 
            // comboBox_DataSelect
            // 
            this.comboBox_DataSelect.AutoCompleteCustomSource.AddRange(new string[] {
            "H22版　中学数学",
            "H22版　中学理科",
            "H22版　中学社会"});
            this.comboBox_DataSelect.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.comboBox_DataSelect.FormattingEnabled = true;
            this.comboBox_DataSelect.Items.AddRange(new object[] {
            "H22年版　中学数学",
            "H22年版　中学英語",
            "H22年版　中学社会",
            "H22年版　中学理科"});
            this.comboBox_DataSelect.Location = new System.Drawing.Point(51, 7);
            this.comboBox_DataSelect.Margin = new System.Windows.Forms.Padding(2);
            this.comboBox_DataSelect.Name = "comboBox_DataSelect";
            this.comboBox_DataSelect.Size = new System.Drawing.Size(161, 20);
            this.comboBox_DataSelect.TabIndex = 14;
            this.comboBox_DataSelect.TabStop = false;
            this.comboBox_DataSelect.SelectedIndexChanged += new System.EventHandler(this.comboBox_DataSelect_SelectedIndexChanged);
            // 
            // splitContainer1
            // 
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 36);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.buttonAddNew);
            this.splitContainer1.Panel1.Controls.Add(this.listBox2);
            this.splitContainer1.Panel1.Controls.Add(this.label3);
            this.splitContainer1.Panel1.Controls.Add(this.listBox1);
            this.splitContainer1.Panel1.Controls.Add(this.label2);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.buttonUpdate);
            this.splitContainer1.Panel2.Controls.Add(this.buttonDelete);
            this.splitContainer1.Panel2.Controls.Add(this.textBoxSentaku);
            this.splitContainer1.Panel2.Controls.Add(this.textBoxSeq);
            this.splitContainer1.Panel2.Controls.Add(this.checkBoxHaifu);
            this.splitContainer1.Panel2.Controls.Add(this.textBoxDefault);
            this.splitContainer1.Panel2.Controls.Add(this.comboBoxKeisiki);
            this.splitContainer1.Panel2.Controls.Add(this.textBoxDisplay);
            this.splitContainer1.Panel2.Controls.Add(this.textBoxName);
            this.splitContainer1.Panel2.Controls.Add(this.labelSentaku);
            this.splitContainer1.Panel2.Controls.Add(this.labelSeq);
            this.splitContainer1.Panel2.Controls.Add(this.labelHaifu);
            this.splitContainer1.Panel2.Controls.Add(this.labelDefault);
            this.splitContainer1.Panel2.Controls.Add(this.labelKeiisiki);
            this.splitContainer1.Panel2.Controls.Add(this.labelDisplay);
            this.splitContainer1.Panel2.Controls.Add(this.labelName);
            this.splitContainer1.Size = new System.Drawing.Size(592, 530);
            this.splitContainer1.SplitterDistance = 224;
            this.splitContainer1.TabIndex = 1;
            // 
            // buttonAddNew
            // 
            this.buttonAddNew.Location = new System.Drawing.Point(56, 488);
            this.buttonAddNew.Name = "buttonAddNew";
            this.buttonAddNew.Size = new System.Drawing.Size(112, 29);
            this.buttonAddNew.TabIndex = 4;
            this.buttonAddNew.Text = "新規項目追加";
            this.buttonAddNew.UseVisualStyleBackColor = true;
            this.buttonAddNew.Click += new System.EventHandler(this.buttonAddNew_Click);
            // 
            // listBox2
            // 
            this.listBox2.FormattingEnabled = true;
            this.listBox2.ItemHeight = 12;
            this.listBox2.Location = new System.Drawing.Point(17, 194);
            this.listBox2.Name = "listBox2";
            this.listBox2.Size = new System.Drawing.Size(193, 280);
            this.listBox2.TabIndex = 3;
            this.listBox2.Click += new System.EventHandler(this.listBox2_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 172);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 2;
            this.label3.Text = "●追加項目";
            // 
            // listBox1
            // 
            this.listBox1.FormattingEnabled = true;
            this.listBox1.ItemHeight = 12;
            this.listBox1.Location = new System.Drawing.Point(17, 31);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(194, 124);
            this.listBox1.TabIndex = 1;
            this.listBox1.Click += new System.EventHandler(this.listBox1_Click);
            this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 10);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 0;
            this.label2.Text = "●基本項目";
            // 
            // buttonUpdate
            // 
            this.buttonUpdate.Location = new System.Drawing.Point(272, 482);
            this.buttonUpdate.Name = "buttonUpdate";
            this.buttonUpdate.Size = new System.Drawing.Size(64, 31);
            this.buttonUpdate.TabIndex = 15;
            this.buttonUpdate.Text = "更　新";
            this.buttonUpdate.UseVisualStyleBackColor = true;
            this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdate_Click);
            // 
            // buttonDelete
            // 
            this.buttonDelete.Location = new System.Drawing.Point(189, 482);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new System.Drawing.Size(65, 32);
            this.buttonDelete.TabIndex = 14;
            this.buttonDelete.TabStop = false;
            this.buttonDelete.Text = "削　除";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // textBoxSentaku
            // 
            this.textBoxSentaku.Location = new System.Drawing.Point(106, 195);
            this.textBoxSentaku.Multiline = true;
            this.textBoxSentaku.Name = "textBoxSentaku";
            this.textBoxSentaku.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxSentaku.Size = new System.Drawing.Size(230, 227);
            this.textBoxSentaku.TabIndex = 13;
            this.textBoxSentaku.Tag = "input_option";
            // 
            // textBoxSeq
            // 
            this.textBoxSeq.Location = new System.Drawing.Point(107, 165);
            this.textBoxSeq.Name = "textBoxSeq";
            this.textBoxSeq.Size = new System.Drawing.Size(44, 19);
            this.textBoxSeq.TabIndex = 12;
            this.textBoxSeq.Tag = "sort";
            // 
            // checkBoxHaifu
            // 
            this.checkBoxHaifu.AutoSize = true;
            this.checkBoxHaifu.Location = new System.Drawing.Point(107, 139);
            this.checkBoxHaifu.Name = "checkBoxHaifu";
            this.checkBoxHaifu.Size = new System.Drawing.Size(32, 16);
            this.checkBoxHaifu.TabIndex = 11;
            this.checkBoxHaifu.Tag = "distribution";
            this.checkBoxHaifu.Text = "　";
            this.checkBoxHaifu.UseVisualStyleBackColor = true;
            // 
            // textBoxDefault
            // 
            this.textBoxDefault.Location = new System.Drawing.Point(106, 108);
            this.textBoxDefault.Name = "textBoxDefault";
            this.textBoxDefault.Size = new System.Drawing.Size(230, 19);
            this.textBoxDefault.TabIndex = 10;
            this.textBoxDefault.Tag = "default";
            // 
            // comboBoxKeisiki
            // 
            this.comboBoxKeisiki.BackColor = System.Drawing.Color.Lavender;
            this.comboBoxKeisiki.Enabled = false;
            this.comboBoxKeisiki.FormattingEnabled = true;
            this.comboBoxKeisiki.Items.AddRange(new object[] {
            "テキスト入力",
            "選択",
            "チェックボックス"});
            this.comboBoxKeisiki.Location = new System.Drawing.Point(107, 79);
            this.comboBoxKeisiki.Name = "comboBoxKeisiki";
            this.comboBoxKeisiki.Size = new System.Drawing.Size(147, 20);
            this.comboBoxKeisiki.TabIndex = 9;
            this.comboBoxKeisiki.Tag = "input_method";
            this.comboBoxKeisiki.SelectedIndexChanged += new System.EventHandler(this.comboBoxKeisiki_SelectedIndexChanged);
            // 
            // textBoxDisplay
            // 
            this.textBoxDisplay.Location = new System.Drawing.Point(106, 49);
            this.textBoxDisplay.Name = "textBoxDisplay";
            this.textBoxDisplay.Size = new System.Drawing.Size(230, 19);
            this.textBoxDisplay.TabIndex = 8;
            this.textBoxDisplay.Tag = "memo";
            // 
            // textBoxName
            // 
            this.textBoxName.BackColor = System.Drawing.Color.Lavender;
            this.textBoxName.Location = new System.Drawing.Point(106, 21);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.ReadOnly = true;
            this.textBoxName.Size = new System.Drawing.Size(230, 19);
            this.textBoxName.TabIndex = 7;
            this.textBoxName.Tag = "name";
            // 
            // labelSentaku
            // 
            this.labelSentaku.BackColor = System.Drawing.Color.Azure;
            this.labelSentaku.Location = new System.Drawing.Point(20, 194);
            this.labelSentaku.Name = "labelSentaku";
            this.labelSentaku.Size = new System.Drawing.Size(80, 20);
            this.labelSentaku.TabIndex = 6;
            this.labelSentaku.Tag = "input_option";
            this.labelSentaku.Text = "選択肢";
            this.labelSentaku.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelSeq
            // 
            this.labelSeq.BackColor = System.Drawing.Color.Azure;
            this.labelSeq.Location = new System.Drawing.Point(20, 165);
            this.labelSeq.Name = "labelSeq";
            this.labelSeq.Size = new System.Drawing.Size(80, 20);
            this.labelSeq.TabIndex = 5;
            this.labelSeq.Tag = "sort";
            this.labelSeq.Text = "並び順";
            this.labelSeq.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelHaifu
            // 
            this.labelHaifu.BackColor = System.Drawing.Color.Azure;
            this.labelHaifu.Location = new System.Drawing.Point(20, 136);
            this.labelHaifu.Name = "labelHaifu";
            this.labelHaifu.Size = new System.Drawing.Size(80, 20);
            this.labelHaifu.TabIndex = 4;
            this.labelHaifu.Tag = "distribution";
            this.labelHaifu.Text = "配布用";
            this.labelHaifu.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelDefault
            // 
            this.labelDefault.BackColor = System.Drawing.Color.Azure;
            this.labelDefault.Location = new System.Drawing.Point(20, 107);
            this.labelDefault.Name = "labelDefault";
            this.labelDefault.Size = new System.Drawing.Size(80, 20);
            this.labelDefault.TabIndex = 3;
            this.labelDefault.Tag = "default";
            this.labelDefault.Text = "初期値";
            this.labelDefault.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelKeiisiki
            // 
            this.labelKeiisiki.BackColor = System.Drawing.Color.Azure;
            this.labelKeiisiki.Location = new System.Drawing.Point(20, 78);
            this.labelKeiisiki.Name = "labelKeiisiki";
            this.labelKeiisiki.Size = new System.Drawing.Size(80, 20);
            this.labelKeiisiki.TabIndex = 2;
            this.labelKeiisiki.Tag = "input_method";
            this.labelKeiisiki.Text = "形　式";
            this.labelKeiisiki.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelDisplay
            // 
            this.labelDisplay.BackColor = System.Drawing.Color.Azure;
            this.labelDisplay.Location = new System.Drawing.Point(20, 49);
            this.labelDisplay.Name = "labelDisplay";
            this.labelDisplay.Size = new System.Drawing.Size(80, 20);
            this.labelDisplay.TabIndex = 1;
            this.labelDisplay.Tag = "memo";
            this.labelDisplay.Text = "表示項目名";
            this.labelDisplay.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelName
            // 
            this.labelName.BackColor = System.Drawing.Color.Azure;
            this.labelName.Location = new System.Drawing.Point(20, 20);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(80, 20);
            this.labelName.TabIndex = 0;
            this.labelName.Tag = "name";
            this.labelName.Text = "項目名";
            this.labelName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Form_PropatyMnt
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(592, 566);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panel1);
            this.MaximizeBox = false;
            this.Name = "Form_PropatyMnt";
            this.Text = "プロパティ項目定義";
            this.Load += new System.EventHandler(this.Form_PropatyMnt_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBox_DataSelect;
        private System.Windows.Forms.ListBox listBox2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxSentaku;
        private System.Windows.Forms.TextBox textBoxSeq;
        private System.Windows.Forms.CheckBox checkBoxHaifu;
        private System.Windows.Forms.TextBox textBoxDefault;
        private System.Windows.Forms.ComboBox comboBoxKeisiki;
        private System.Windows.Forms.TextBox textBoxDisplay;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.Label labelSentaku;
        private System.Windows.Forms.Label labelSeq;
        private System.Windows.Forms.Label labelHaifu;
        private System.Windows.Forms.Label labelDefault;
        private System.Windows.Forms.Label labelKeiisiki;
        private System.Windows.Forms.Label labelDisplay;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.Button buttonAddNew;
        private System.Windows.Forms.Button buttonUpdate;
        private System.Windows.Forms.Button buttonDelete;
    }
}
