/*
 * Asks for a name and stores it in Globals.ThisAddIn.NamesTitle. The prompt and default text are
 * chosen on load from Globals.ThisAddIn.NamesTitleShurui. InputCheck runs from both the OK handler
 * and FormClosing, so every close is validated except one started by Cancel, which raises CancelF
 * to skip the check. Callers read DialogResult, then take the name from NamesTitle.
 */
using System;

using System.Windows.Forms;
using System.Data.SqlServerCe;
using CalriTix.MyClass;
using System.Drawing;
using Microsoft.Office.Interop.Word;


using System.Security.AccessControl;


namespace CalriTix.UserForms
{
    public class Form_InputTitleName : Form
    {
        /// <summary>
        /// Set only by the Cancel button. While it is false, FormClosing validates and can veto the
        /// close, so an empty name also blocks the title-bar close box.
        /// </summary>
        private bool CancelF = false;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBox_Name;
        private System.Windows.Forms.Button button_OK;
        private System.Windows.Forms.Button button_Cancel;


        public Form_InputTitleName()
        {

            InitializeComponent();
    
        }

        private void button_Cancel_Click(object sender, EventArgs e)
        {

            CancelF = true;


            this.DialogResult = DialogResult.Cancel;
            this.Close();

        }




        /// <summary>
        /// Close raises FormClosing, which runs InputCheck a second time and stores the same name
        /// again.
        /// </summary>
        private void button_OK_Click(object sender, EventArgs e)
        {
            int ret;

            ret = InputCheck();
            if (ret != 0)
            {
                this.textBox_Name.Focus();
                return;
            }
            this.DialogResult = DialogResult.OK;
            this.Close();


        }
        //入力チェック
        private int InputCheck()
        {

            

            // Only a zero-length name is refused, so a name made of spaces passes. The text is
            // stored as a side effect, so a passing check overwrites NamesTitle before the dialog
            // has closed.
            if (this.textBox_Name.Text.Length == 0)
            {

                MessageBox.Show("名前を入力してください！");
             
                return -1;
            }
            Globals.ThisAddIn.NamesTitle = this.textBox_Name.Text;
       

            return 0;
        }

        private void Form_InputTitleName_Load(object sender, EventArgs e)
        {
           

           
            // Any value other than this exact string falls through to the title/name-field prompt
            // and default.
            if (Globals.ThisAddIn.NamesTitleShurui == "書式")
            {
                this.label1.Text = "書式の名前を入力してください。";
                this.textBox_Name.Text = "書式タイトル1";
                return;
            }
            this.label1.Text = "タイトル・名前欄の名前を入力してください。";
            this.textBox_Name.Text = "名前欄タイトル1";
        }

        private void Form_InputTitleName_FormClosing(object sender, FormClosingEventArgs e)
        {
         
                if (! this.CancelF)
                {

                    int ret;


                    ret = InputCheck();
                    if (ret != 0)
                    {
                        this.textBox_Name.Focus();
                        e.Cancel = true;
                       
                    }
                }
            
        }

        private void FontSizeChanges2()
        {

            // 画面サイズ

            float FontSize;
            int wSize = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;

            FontSize = Globals.ThisAddIn.F_size;


            // Fonts change only when the primary screen is at least W_size wide. Only the form's
            // direct child controls are passed to FontSizeChange2.
            if (wSize >= Globals.ThisAddIn.W_size)
            {
                foreach (Control ctr in this.Controls)
                {
                    ClsWindowsSize.FontSizeChange2(ctr, FontSize);

                }
            }

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.textBox_Name = new System.Windows.Forms.TextBox();
            this.button_OK = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(19, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(211, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "書式またはタイトル・名前欄の名前を指定してください";
            // 
            // textBox_Name
            // 
            this.textBox_Name.Location = new System.Drawing.Point(18, 52);
            this.textBox_Name.Name = "textBox_Name";
            this.textBox_Name.Size = new System.Drawing.Size(305, 19);
            this.textBox_Name.TabIndex = 1;
            // 
            // button_OK
            // 
            this.button_OK.Location = new System.Drawing.Point(165, 91);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new System.Drawing.Size(66, 25);
            this.button_OK.TabIndex = 2;
            this.button_OK.Text = "OK";
            this.button_OK.UseVisualStyleBackColor = true;
            this.button_OK.Click += new System.EventHandler(this.button_OK_Click);
            // 
            // button_Cancel
            // 
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Cancel.Location = new System.Drawing.Point(252, 91);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(71, 25);
            this.button_Cancel.TabIndex = 3;
            this.button_Cancel.Text = "キャンセル";
            this.button_Cancel.UseVisualStyleBackColor = true;
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // 
            // Form_InputTitleName
            // 
            this.AcceptButton = this.button_OK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(353, 133);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_OK);
            this.Controls.Add(this.textBox_Name);
            this.Controls.Add(this.label1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_InputTitleName";
            this.Text = "名前設定";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_InputTitleName_FormClosing);
            this.Load += new System.EventHandler(this.Form_InputTitleName_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }


    }
}
