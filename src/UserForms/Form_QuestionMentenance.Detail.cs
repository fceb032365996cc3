using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CalriTix.MyClass;

namespace CalriTix.UserForms
{
    public partial class Form_QuestionMentenance : Form
    {
        /// <summary>
        /// Empties the input fields of panelDB and puts them back to White, removes the items
        /// MondaiDisp added to flowLayoutPanel2, and clears the preview.
        /// </summary>
        private void AllClear()
        {
            foreach (Control objControl in panelDB.Controls)
            {
                if (objControl is TextBox || objControl is ComboBox)
                {
                    objControl.Text = "";
                    objControl.BackColor = Color.White;
                }
            }
            flowLayoutPanel2.Controls.Clear();
            pictureBox1.Image = null;
        }

        /// <summary>
        /// Shows the question's GridTbl row in panelDB and flowLayoutPanel2 and keeps the shown
        /// values in dbArry under "ID" and each control's Tag, in the form MarkUpdatedAll compares
        /// them: the text for text and combo boxes, "1" or "0" for a check box, and the value for a
        /// group of radio buttons.
        /// </summary>
        private void MondaiDisp(string id)
        {
            dbArry = new Dictionary<string, string>();
            dbArry.Add("ID", id);

            DataTable dt = ClsDB.GetDataSetGrid(strID, id, 2);
            if (dt == null || dt.Rows.Count == 0)
                return;
            DataRow row = dt.Rows[0];

            foreach (Control objControl in panelDB.Controls)
            {
                if ((objControl is TextBox || objControl is ComboBox) && objControl.Tag != null)
                {
                    string sTag = objControl.Tag.ToString();
                    objControl.Text = GetGridValue(row, sTag);
                    dbArry[sTag] = objControl.Text;
                }
            }

            // Search items that have no field in panelDB are shown in flowLayoutPanel2.
            DataTable dtProp = ClsDB.GetDataSetPropatys(strID);
            int propatys = dtProp.Rows.Count;
            myLabels2 = new Label[propatys];
            myTextBoxes2 = new TextBox[propatys];
            myChekBoxes3 = new CheckBox[propatys];
            myFlowPanels2 = new FlowLayoutPanel[propatys];
            myRadioButtons2 = new RadioButton[propatys, 10];
            for (int i = 0; i < propatys; i++)
            {
                string intID = dtProp.Rows[i]["id"].ToString();
                if (dbArry.ContainsKey(intID))
                    continue;
                string strValue = GetGridValue(row, intID);
                string intInputMethod = dtProp.Rows[i]["input_method"].ToString();

                myLabels2[i] = new Label();
                myLabels2[i].Name = "myLabels2" + i.ToString();
                myLabels2[i].Text = dtProp.Rows[i]["memo"].ToString();
                myLabels2[i].Tag = intID;
                myLabels2[i].AutoSize = true;
                myLabels2[i].Click += new System.EventHandler(label_Click);
                flowLayoutPanel2.Controls.Add(myLabels2[i]);

                if (intInputMethod == "2")
                {
                    myFlowPanels2[i] = new FlowLayoutPanel();
                    myFlowPanels2[i].Name = "myFlowPanels2" + i.ToString();
                    myFlowPanels2[i].AutoSize = true;
                    myFlowPanels2[i].Tag = intID;
                    myFlowPanels2[i].Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
                    string[] input_options = dtProp.Rows[i]["input_option"].ToString().Split('|');
                    for (int j = 0; j < input_options.Length; j++)
                    {
                        myRadioButtons2[i, j] = new RadioButton();
                        myRadioButtons2[i, j].Name = "myRadioButtons2" + i.ToString() + "-" + j.ToString();
                        myRadioButtons2[i, j].AutoSize = true;
                        myRadioButtons2[i, j].Tag = intID;
                        myRadioButtons2[i, j].Text = input_options[j];
                        myRadioButtons2[i, j].Checked = (input_options[j] == strValue);
                        myFlowPanels2[i].Controls.Add(myRadioButtons2[i, j]);
                    }
                    flowLayoutPanel2.Controls.Add(myFlowPanels2[i]);
                    flowLayoutPanel2.SetFlowBreak(myFlowPanels2[i], true);
                }
                else if (intInputMethod == "4")
                {
                    if (strValue != "1")
                        strValue = "0";
                    myChekBoxes3[i] = new CheckBox();
                    myChekBoxes3[i].Name = "myChekBoxes3" + i.ToString();
                    myChekBoxes3[i].AutoSize = true;
                    myChekBoxes3[i].Tag = intID;
                    myChekBoxes3[i].Text = "";
                    myChekBoxes3[i].Checked = (strValue == "1");
                    flowLayoutPanel2.Controls.Add(myChekBoxes3[i]);
                    flowLayoutPanel2.SetFlowBreak(myChekBoxes3[i], true);
                }
                else
                {
                    myTextBoxes2[i] = new TextBox();
                    myTextBoxes2[i].Name = "myTextBoxes2" + i.ToString();
                    myTextBoxes2[i].Tag = intID;
                    myTextBoxes2[i].BackColor = Color.White;
                    myTextBoxes2[i].Size = new System.Drawing.Size(180, 19);
                    myTextBoxes2[i].Text = strValue;
                    strValue = myTextBoxes2[i].Text;
                    flowLayoutPanel2.Controls.Add(myTextBoxes2[i]);
                    flowLayoutPanel2.SetFlowBreak(myTextBoxes2[i], true);
                }
                dbArry[intID] = strValue;
            }

            try
            {
                MondaiPreView(id);
            }
            catch
            {
                pictureBox1.Image = Properties.Resources.blank;
            }
        }

        /// <summary>
        /// A Tag that starts with "1" is a property id, kept in GridTbl as the column "K" + id;
        /// any other Tag is the column name itself. A column the row lacks gives "".
        /// </summary>
        private string GetGridValue(DataRow row, string tag)
        {
            string column = tag;
            if (tag.Substring(0, 1) == "1")
                column = "K" + tag;
            if (!row.Table.Columns.Contains(column))
                return "";
            return row[column].ToString();
        }

        /// <summary>
        /// Shows the first page image of the question, "&lt;id&gt;-Que-0.png" in its save folder.
        /// Throws when the image cannot be read.
        /// </summary>
        private void MondaiPreView(string id)
        {
            bool bMyData = ClsDB.IsMyMondai(strID, id, 2);
            string strPath = ClsDB.GetPathNameNew(strID, "question", bMyData);
            strPath = strPath + @"\" + ClsDB.GetSaveFolder(id);
            string strFileName = strPath + @"\" + id + "-Que-0.png";

            // Read through a copy in memory so the file itself stays free to delete.
            pictureBox1.Image = Image.FromStream(new MemoryStream(File.ReadAllBytes(strFileName)));
        }

        /// <summary>
        /// The Word template a question document is built on.
        /// </summary>
        private string GetTemplatePath(string kyokaID)
        {
            return ClsDB.GetSysavelRoot() + @"\SysavelJH\" + kyokaID + @"\templates\問題.docx";
        }

        /// <summary>
        /// Toggles the fields whose Tag matches the clicked label between White and Violet;
        /// MarkUpdatedAll takes the Violet ones.
        /// </summary>
        private void label_Click(object sender, EventArgs e)
        {
            Label clickedLabel = sender as Label;
            string clickTag = clickedLabel.Tag.ToString();

            List<Control> fields = new List<Control>();
            foreach (Control c in panelDB.Controls)
                fields.Add(c);
            foreach (Control c in flowLayoutPanel2.Controls)
            {
                fields.Add(c);
                // Radio buttons sit in their own FlowLayoutPanel.
                foreach (Control c2 in c.Controls)
                    fields.Add(c2);
            }

            foreach (Control c in fields)
            {
                if (!(c is TextBox || c is ComboBox || c is CheckBox || c is RadioButton))
                    continue;
                if (c.Tag == null || c.Tag.ToString() != clickTag)
                    continue;
                if (c.BackColor == Color.Violet)
                {
                    c.BackColor = Color.White;
                }
                else
                {
                    c.BackColor = Color.Violet;
                }
            }
        }

        /// <summary>
        /// Opens the selected question in Word with a task pane for saving it back.
        /// </summary>
        private void buttonOpenWord_Click(object sender, EventArgs e)
        {
            if (dataGridView1.CurrentRow == null)
                return;
            string id = dataGridView1.CurrentRow.Cells[1].Value.ToString();
            string title = dataGridView1.CurrentRow.Cells["title"].Value.ToString();

            MakeWord(id);

            UserControl_UpdateQuestion control = new UserControl_UpdateQuestion();
            string strPanelName = ClsWord.GetNewControlName("問題");
            Microsoft.Office.Tools.CustomTaskPane pane = Globals.ThisAddIn.CustomTaskPanes.Add(control, strPanelName);
            control.SetID(id);
            control.SetTitle(title);
            control.SetPanelName(strPanelName);
            pane.Visible = true;
        }
    }
}
