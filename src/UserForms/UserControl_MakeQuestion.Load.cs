/*
 * Builds the question-entry pane on load. It reads the subject id and marks science as the one
 * subject with a separate answer-column section, then fills the category tree, the display-style
 * list and a panel of attribute inputs. The attribute inputs are generated from the subject's
 * property rows. Each row's input_method picks the control: 1 a text box, 2 a row of radio buttons
 * or check boxes, 3 a combo box, 4 a single check box. Controls go into per-kind arrays indexed by
 * row, so a skipped row leaves a null slot in every array.
 */
using System;
using System.Data;
using System.Windows.Forms;
using CalriTix.MyClass;

namespace CalriTix.UserForms
{
    public partial class UserControl_MakeQuestion : System.Windows.Forms.UserControl
    {
        //--------------------------------------------------------
        //ユーザーコントロールの読込み
        //--------------------------------------------------------
        private void UserControl_MakeQuestion_Load(object sender, System.EventArgs e)
        {
            // The subject id must be set first, because the tree path, the property query and the
            // science test below all depend on it.
            strKyokaID = ClsDB.GetKyokaID();
            //--- 理科の問題は 問題・解答欄・解答･解説 の３セクション
            KaitoranAri_F = (strKyokaID == "SCIENCE");

            // Load_F stays true for the whole build and is cleared only after the last step; no
            // try/finally wraps the calls, so an exception in a builder leaves it true.
            Load_F = true;
            // The tree is built before MakePropaty, which fills the 1030 combo from
            // GetTreeItems("カテゴリ").
            MakeTreeView();
            MakeStyleItems();
            MakePropaty();
            // Only science reads 領域 data.
            if (KaitoranAri_F)
            {
                ReadRyoikiJyoho();
            }
            Load_F = false;
        }

        //カテゴリツリーの作成
        private void MakeTreeView()
        {
            // Every node below the root carries its category code as Tag (question_category.xml).
            // The combo paths start with "カテゴリ", so the root is given that text.
            string strPath = ClsDB.GetSysavelRoot() + @"\SysavelJH\" + strKyokaID;
            // For the subject "SCIENCE" this gives <root>\SysavelJH\SCIENCE\question_category.xml.
            string strXmlPath = strPath + @"\question_category.xml";
            // Clearing first keeps a repeated load from stacking a second root.
            treeView_Categories.Nodes.Clear();
            ClsXml clsXml = new ClsXml(strXmlPath);
            // The whole XML tree is added as one root, so Nodes[0] below is that root.
            treeView_Categories.Nodes.Add(clsXml.TNode);
            // The root text is overwritten here whatever the XML holds.
            treeView_Categories.Nodes[0].Text = "カテゴリ";
            treeView_Categories.Nodes[0].Expand();
        }

        //表示形式の項目
        private void MakeStyleItems()
        {
            // Clearing before AddRange keeps the list from doubling on a reload.
            comboBox_Style.Items.Clear();
            // The two lists give the same index different entries: index 1 is 解答欄 for science and
            // 解答･解説 otherwise.
            if (KaitoranAri_F)
            {
                comboBox_Style.Items.AddRange(new object[] {
                "問題",
                "解答欄",
                "解答･解説",
                "問題／解答欄",
                "問題／解答･解説"});
            }
            else
            {
                comboBox_Style.Items.AddRange(new object[] {
                "問題",
                "解答･解説",
                "問題／解答･解説"});
            }
        }

        //問題の属性入力欄の作成
        private void MakePropaty()
        {
            // Removes the controls built by an earlier call; tabIndex is one counter shared by
            // every input created below, so tab order follows creation order.
            flowLayoutPanel1.Controls.Clear();
            int tabIndex = 1;

            //--- タイトル（Tag "title" は属性として保存されない）
            labelTitle = new Label();
            labelTitle.Name = "labelTitle";
            labelTitle.Text = "●タイトル：";
            labelTitle.AutoSize = true;
            labelTitle.Anchor = AnchorStyles.None;
            flowLayoutPanel1.Controls.Add(labelTitle);
            flowLayoutPanel1.SetFlowBreak(labelTitle, false);
            // A new title box replaces the field each call.
            textBox_Title = new TextBox();
            textBox_Title.Name = "textBox_Title";
            textBox_Title.Tag = "title";
            textBox_Title.TabIndex = tabIndex++;
            textBox_Title.Size = new System.Drawing.Size(220, 19);
            textBox_Title.Anchor = AnchorStyles.None;
            flowLayoutPanel1.Controls.Add(textBox_Title);
            flowLayoutPanel1.SetFlowBreak(textBox_Title, true);

            //--- 属性（property_types）
            DataTable dt = ClsDB.GetDataSetPropatys(strKyokaID);
            // The arrays are sized to the row count, and the two-dimensional ones reserve 10
            // choices per row.
            int propatys = dt.Rows.Count;

            myLabels = new Label[propatys];
            myTextBoxes = new TextBox[propatys];
            myFlowPanels = new FlowLayoutPanel[propatys];
            // A choice item may have at most 10 '|'-separated options; an eleventh would index
            // past the second dimension.
            myChekBoxes = new CheckBox[propatys, 10];
            myRadioButtons = new RadioButton[propatys, 10];
            myComboBoxes = new ComboBox[propatys];
            myChekBoxes2 = new CheckBox[propatys];

            // i is both the row index and the array slot, so the arrays stay aligned with the rows
            // even when rows are skipped.
            for (int i = 0; i < propatys; i++)
            {
                // All four values are compared as strings, e.g. "0" or "1".
                string intRegist = dt.Rows[i]["regist"].ToString();
                string intInputMethod = dt.Rows[i]["input_method"].ToString();
                string memo = dt.Rows[i]["memo"].ToString();
                string intID = dt.Rows[i]["id"].ToString();

                // Items with regist "0" are not entered when a question is registered.
                if (intRegist == "0")
                    continue;
                myLabels[i] = new Label();
                myLabels[i].Name = "myLabel" + i.ToString();
                myLabels[i].Text = "●" + memo + "：";
                myLabels[i].AutoSize = true;
                myLabels[i].Anchor = AnchorStyles.None;
                flowLayoutPanel1.Controls.Add(myLabels[i]);
                flowLayoutPanel1.SetFlowBreak(myLabels[i], false);

                // The four tests are separate ifs, but a value matches at most one; any other
                // input_method gets only its label.
                if (intInputMethod == "1")
                {
                    myTextBoxes[i] = new TextBox();
                    myTextBoxes[i].Tag = intID;
                    myTextBoxes[i].Name = "myTextBox" + i.ToString();
                    myTextBoxes[i].TabIndex = tabIndex++;
                    myTextBoxes[i].Size = new System.Drawing.Size(150, 19);
                    myTextBoxes[i].Anchor = AnchorStyles.None;
                    flowLayoutPanel1.Controls.Add(myTextBoxes[i]);
                    flowLayoutPanel1.SetFlowBreak(myTextBoxes[i], true);
                }
                if (intInputMethod == "2")
                {
                    // 領域 (1002) takes one choice, so it is a group of radio buttons; other
                    // choice items are check boxes.
                    myFlowPanels[i] = new FlowLayoutPanel();
                    myFlowPanels[i].Name = "myFlowPanel" + i.ToString();
                    myFlowPanels[i].AutoSize = true;
                    myFlowPanels[i].Tag = intID;
                    myFlowPanels[i].Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
                    myFlowPanels[i].Anchor = AnchorStyles.None;
                    // "A|B|C" gives three options; an empty input_option still gives one option
                    // with empty text.
                    string[] input_options = dt.Rows[i]["input_option"].ToString().Split('|');
                    for (int j = 0; j < input_options.Length; j++)
                    {
                        // Radio buttons that share one FlowLayoutPanel form their own group, so
                        // one choice can be on per item without affecting other panels.
                        if (intID == "1002")
                        {
                            myRadioButtons[i, j] = new RadioButton();
                            myRadioButtons[i, j].AutoSize = true;
                            myRadioButtons[i, j].Tag = intID;
                            myRadioButtons[i, j].Name = "myRadioButtons" + i.ToString() + "-" + j.ToString();
                            myRadioButtons[i, j].TabIndex = tabIndex++;
                            myRadioButtons[i, j].Text = input_options[j];
                            myRadioButtons[i, j].UseVisualStyleBackColor = true;
                            myFlowPanels[i].Controls.Add(myRadioButtons[i, j]);
                        }
                        else
                        {
                            myChekBoxes[i, j] = new CheckBox();
                            myChekBoxes[i, j].AutoSize = true;
                            myChekBoxes[i, j].Tag = intID;
                            myChekBoxes[i, j].Name = "myChekBoxes" + i.ToString() + "-" + j.ToString();
                            myChekBoxes[i, j].TabIndex = tabIndex++;
                            myChekBoxes[i, j].Text = input_options[j];
                            myChekBoxes[i, j].UseVisualStyleBackColor = true;
                            myFlowPanels[i].Controls.Add(myChekBoxes[i, j]);
                        }
                    }
                    flowLayoutPanel1.Controls.Add(myFlowPanels[i]);
                    flowLayoutPanel1.SetFlowBreak(myFlowPanels[i], true);
                }
                if (intInputMethod == "3")
                {
                    // The category combos 1030, 1017, 1018 and 1019 follow one another through
                    // myComboBoxes_SelectedIndexChanged; 1030 lists the grades under "カテゴリ".
                    myComboBoxes[i] = new ComboBox();
                    myComboBoxes[i].Tag = intID;
                    myComboBoxes[i].Name = "myComboBoxes" + i.ToString();
                    myComboBoxes[i].TabIndex = tabIndex++;
                    myComboBoxes[i].Size = new System.Drawing.Size(200, 20);
                    myComboBoxes[i].Anchor = AnchorStyles.None;
                    // Every type-3 combo gets the handler, not only 1030.
                    myComboBoxes[i].SelectedIndexChanged += new System.EventHandler(myComboBoxes_SelectedIndexChanged);
                    if (intID == "1030")
                    {
                        // Only 1030 is filled here; the other combos start empty.
                        myComboBoxes[i].Items.AddRange(GetTreeItems("カテゴリ"));
                    }
                    flowLayoutPanel1.Controls.Add(myComboBoxes[i]);
                    flowLayoutPanel1.SetFlowBreak(myComboBoxes[i], true);
                }
                if (intInputMethod == "4")
                {
                    // This check box has no text; the label added before it carries the item name.
                    myChekBoxes2[i] = new CheckBox();
                    myChekBoxes2[i].AutoSize = true;
                    myChekBoxes2[i].Tag = intID;
                    myChekBoxes2[i].Name = "myChekBoxes2" + i.ToString();
                    myChekBoxes2[i].TabIndex = tabIndex++;
                    myChekBoxes2[i].UseVisualStyleBackColor = true;
                    flowLayoutPanel1.Controls.Add(myChekBoxes2[i]);
                    flowLayoutPanel1.SetFlowBreak(myChekBoxes2[i], true);
                }
            }
        }
    }
}
