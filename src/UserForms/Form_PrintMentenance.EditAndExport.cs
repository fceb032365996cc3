/*
 * Part of the print maintenance form: it edits one print's fields and its question list, writes
 * changes to the subject's SQL Server CE database, and exports ticked prints to CSV along with
 * their files. The update buttons first call MarkUpdated or MarkUpdatedBat, which compare each
 * input control with the loaded values in dbArry and queue differences in dbUpdateArry; DBUpdate
 * then turns that queue into one parameterized UPDATE and, for a single print, rewrites its
 * question list from dataGridView2. Control background colours carry state between handlers:
 * Violet marks a field chosen for bulk update, OrangeRed marks a changed field, and Lavender marks
 * a multi-select field. The question grid's last row is treated as a placeholder and skipped
 * everywhere, and its rows can be reordered by drag and drop. Category combos are filled from a
 * tree view and keep the category code box in step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Security.AccessControl;
using System.Security.Principal;
using System.IO;
using System.Xml;
using System.Data.SqlServerCe;
using CalriTix.MyClass;

namespace CalriTix.UserForms
{
    public partial class Form_PrintMentenance : Form
    {
        /// <summary>
        /// 指定したカテゴリNo.のフルパス（xmlパス）を探し出す関数
        /// </summary>
        /// <param name="inXmlNode"></param>
        /// <param name="strTagID"></param>
        /// <param name="strPath">空パス</param>
        private void SerchFullPathNode(XmlNode inXmlNode, string strTagID, string strPath)
        {
            // Depth-first walk over the XML tree; each level appends its element's "Text"
            // attribute to the path, and xmlFullPath is overwritten on every match, so the last
            // matching element in document order wins.
            if (true == inXmlNode.HasChildNodes)
            {
                XmlNode tmpNode;
                XmlNodeList nodeList1 = inXmlNode.ChildNodes;
                int count1 = nodeList1.Count;
                for (int i1 = 0; i1 < count1; i1++)
                {
                    // Each child starts from the parent's path, not from the path a previous
                    // sibling built, so siblings never see each other's names.
                    string strWork = strPath;

                    tmpNode = inXmlNode.ChildNodes[i1];
                    string str1 = ((XmlElement)tmpNode).GetAttribute("Text");
                    string strTAG = ((XmlElement)tmpNode).GetAttribute("Tag");

                    // カレントノードを構造体に追加
                    if (str1 != "")
                    {
                        // A null path means top level, so the first name has no separator; for
                        // example, null then "A" then "B" gives "A", then "A>B". An element with
                        // an empty Text adds nothing, and its children inherit the parent's path.
                        if (strWork == null)
                        {
                            strWork = str1;
                        }
                        else
                        {
                            strWork = strWork + ">" + str1;
                        }  
                    }

                    // A match does not stop the walk; recursion continues below the matching
                    // element too.
                    if (strTagID == strTAG)
                    {
                        xmlFullPath = strWork;
                    }

                    // 再帰
                    this.SerchFullPathNode(tmpNode, strTagID, strWork);
                }// END OF FOR
            }

        }

        /// <summary>
        /// リストから項目を削除する
        /// </summary>
        private void toolStripMenuItem2_Click(object sender, EventArgs e)
        {
            DialogResult dr;
            // The last grid row is the placeholder, so deleting is refused on it and when it is
            // the only row.
            int index = dataGridView2.CurrentRow.Index;
            if (dataGridView2.RowCount == 1 || index == dataGridView2.RowCount - 1)
            {
                return;
            }
            dr = MessageBox.Show("選択した問題をリストから取り除きますか？", "問題削除", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dr == System.Windows.Forms.DialogResult.Yes)
            {
                // The row index is read again after the modal question rather than taken from
                // index.
                dataGridView2.Rows.RemoveAt(dataGridView2.CurrentRow.Index);
            }
        }

        /// <summary>
        /// 類題検索に渡すプリント内容を作って、プリント内ダイアログを開く準備。
        /// </summary>
        private void 類題検索ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int idx = dataGridView2.CurrentRow.Index;
            // Same placeholder guard as the delete menu: nothing happens on the last row or on an
            // empty list.
            if (dataGridView2.RowCount == 1 || idx == dataGridView2.RowCount - 1)
            {
                return;
            }
            // Mode 11 and InsertRowIndex are shared state for the search dialog; here
            // InsertRowIndex is the selected row, while the add button sets -1.
            Globals.ThisAddIn.callQuestionMode = 11;
            int index = dataGridView2.CurrentRow.Index;
            InsertRowIndex = index;
            string id = dataGridView2.Rows[index].Cells["Column_ID2"].Value.ToString();
            Globals.ThisAddIn.RuidaiID = id;

            // Column 1 of every real row is collected, leaving out the placeholder; for example, 3
            // questions plus the placeholder give Rows.Count 4 and an array of 3.
            Object[] qList = new Object[dataGridView2.Rows.Count - 1];
            for (int i = 0; i < dataGridView2.Rows.Count - 1; i++)
            {
                qList[i] = dataGridView2.Rows[i].Cells[1].Value;
            }
            Form_QuestionSearch frm1 = new Form_QuestionSearch();
            frm1.SetQuestionList(qList);
            // ShowDialog is modal with this form as owner, so the handler returns only after the
            // dialog closes.
            frm1.ShowDialog(this);
        }

        /// <summary>
        /// 問題リスト末尾に新たに問題を検索し追加する。
        /// </summary>
        private void button_QuestionAdd_Click(object sender, EventArgs e)
        {
            // Collects column 1 of each real row, as the similar-search menu does; with only the
            // placeholder the array is empty.
            Object[] qList = new Object[dataGridView2.Rows.Count - 1];
            for (int i = 0; i < dataGridView2.Rows.Count - 1; i++)
            {
                qList[i] = dataGridView2.Rows[i].Cells[1].Value;
            }
            Globals.ThisAddIn.callQuestionMode = 11;
            // -1 in InsertRowIndex separates this append case from the similar-search case, which
            // stores a row index.
            InsertRowIndex = -1;
            Form_QuestionSearch frm1 = new Form_QuestionSearch();
            frm1.SetQuestionList(qList);
            frm1.ShowDialog(this);
        }

        #region 色々なコントロールのイベント

        /// <summary>
        ///プリントタイトルの左端ラベルをクリックしたときにプリントタイトル以下の入力エリアの内容欄の背景をハイライトする
        /// </summary>
        private void fieldLabel_Click(object sender, EventArgs e)
        {
            // Every TextBox or ComboBox whose Tag equals the label's Tag toggles between Violet
            // and White; any other colour, such as OrangeRed, becomes Violet. Violet is the marker
            // that MarkUpdatedBat reads to choose fields for bulk update.
            Label clickedLabel = sender as Label;
            string clickTag = clickedLabel.Tag.ToString();
            // The try surrounds the whole loop, so one exception, such as a control with a null
            // Tag, silently stops toggling for all remaining controls.
            try
            {
                // 各入力項目に対して処理を行う
                foreach (Control c in splitContainer3.Panel2.Controls)
                {
                    string txt = c.GetType().ToString();
                    // Keeps only the text after the last dot of the full type name, so
                    // "System.Windows.Forms.TextBox" becomes "TextBox"; only controls of exactly
                    // these class names are handled.
                    txt = txt.Substring(txt.LastIndexOf(".") + 1);
                    switch (txt)
                    {
                        case "TextBox":                    //テキストボックスの場合
                            TextBox thisTextBox = (TextBox)c;
                            string strTag = thisTextBox.Tag.ToString();
                            if (clickTag == strTag)
                            {
                                if (thisTextBox.BackColor == Color.Violet)
                                {
                                    thisTextBox.BackColor = Color.White;
                                }
                                else
                                {
                                    thisTextBox.BackColor = Color.Violet;
                                }
                            }
                            break;
                        case "ComboBox":                   //コンボボックスの場合
                            ComboBox thisComboBox = (ComboBox)c;
                            string combTag = thisComboBox.Tag.ToString();
                            if (clickTag == combTag)
                            {
                                if (thisComboBox.BackColor == Color.Violet)
                                {
                                    thisComboBox.BackColor = Color.White;
                                }
                                else
                                {
                                    thisComboBox.BackColor = Color.Violet;
                                }
                            }
                            break;
                    }
                }
            }
            catch
            {
            }
        }
        #endregion


        private void buttonUpdate_Click(object sender, EventArgs e)
        {
            // The order matters: the queue is emptied, MarkUpdated refills it and colours the
            // fields, then the list check may turn the grid header red. Only when neither step
            // found a change is the user told nothing changed.
            dbUpdateArry.Clear();
            MarkUpdated();
            Boolean isMondaiChenged = IsCangedMondaiList();
            if (dbUpdateArry.Count == 0 && !isMondaiChenged)
            {
                MessageBox.Show("データが変更されていません！");
                return;
            }
            DialogResult dr = MessageBox.Show("選択された行データの赤く表示された項目が更新されます。更新しますか？", "確認", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dr == System.Windows.Forms.DialogResult.Yes)
            {
                // Mode 0 updates only the print whose id is in dbArry; the question list is
                // rewritten only when the list check found a change. 0 means success, -1 no loaded
                // id, and -2 a database error.
                int rt = DBUpdate(0, isMondaiChenged);
                if (rt == 0)
                {
                    MessageBox.Show("データベースを更新しました！");
                    // ClearControl resets only the OrangeRed markers and the header colour; Violet
                    // bulk markers stay.
                    ClearControl();
                    dataGridView1.Select();
                }
                else
                {
                    MessageBox.Show("データベース書き込みに失敗しました！");
                }
            }
        }

        /// <summary>
        /// プリント一括更新処理
        /// </summary>
        private void buttonUpdateAll_Click(object sender, EventArgs e)
        {
            dbUpdateArry.Clear();
            // Only fields the user marked Violet by clicking their labels are queued, so an edit
            // to an unmarked field is ignored in bulk mode.
            MarkUpdatedBat();
            if (dbUpdateArry.Count == 0)
            {
                MessageBox.Show("データが変更されていません！");
                return;
            }
            string str = "プリントリスト表の全てのピンク表示された項目が一括更新されます。" + Environment.NewLine;
            str = str + "なお、一括更新では問題リストは変更できません。" + Environment.NewLine + Environment.NewLine;
            str = str + "更新しますか？";
            DialogResult dr = MessageBox.Show(str, "確認", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dr == System.Windows.Forms.DialogResult.Yes)
            {
                // Mode 1 applies the queued fields to every print in dataGridView1; false keeps
                // the question list out of bulk updates.
                int rt = DBUpdate(1, false);
                if (rt == 0)
                {
                    MessageBox.Show("データベースを更新しました！");
                    ClearControl();
                    dataGridView1.Select();
                }
                else
                {
                    MessageBox.Show("データベース書き込みに失敗しました！");
                }
            }
        }


        /// <summary>
        /// データ変更した項目を赤くマークする処理
        /// </summary>
        private void MarkUpdated()
        {
            // err holds the last TextBox tag seen, so a failure in the outer loop shows which
            // field was being read; ComboBox tags do not update it.
            string err = "";
            try
            {
                //入力エリアデータ収集
                foreach (Control c in splitContainer3.Panel2.Controls)
                {
                    string name = c.GetType().ToString();
                    name = name.Substring(name.LastIndexOf(".") + 1);

                    switch (name)
                    {
                        case "TextBox":                           //テキストボックスの場合
                            TextBox thisTextBox= (TextBox)c;
                            string tag = thisTextBox.Tag.ToString();
                            err = tag;
                            try
                            {
                                // If the tag is missing from dbArry and the lookup throws, the
                                // inner catch skips this control, leaving its colour and the queue
                                // unchanged.
                                string val = dbArry[tag];                     //dbのデータ
                                // A Lavender field keeps its colour and is queued only for
                                // category_code. Any other field becomes OrangeRed and is queued
                                // when it differs, or White when equal, which also clears a Violet
                                // mark.
                                if (thisTextBox.BackColor != Color.Lavender)  //複数選択 lavender 
                                {
                                    if (val != thisTextBox.Text)
                                    {
                                        thisTextBox.BackColor = Color.OrangeRed;
                                        try
                                        {
                                            // A failed Add, such as a tag already in the queue, is
                                            // ignored and the first queued value stays.
                                            dbUpdateArry.Add(tag, thisTextBox.Text);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    else
                                    {
                                        thisTextBox.BackColor = Color.White;
                                    }
                                }
                                else
                                {
                                    if (val != thisTextBox.Text)
                                    {
                                        if (tag == "category_code")
                                        {
                                            try
                                            {
                                                dbUpdateArry.Add(tag, thisTextBox.Text);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }
                            break;
                        case "ComboBox":               //コンボボックスの場合
                            ComboBox thisComboBox = (ComboBox)c;
                            string mTag = thisComboBox.Tag.ToString();
                            try
                            {
                                string mVal = dbArry[mTag];
                                string thisCombVal = "";
                                // The two category combos are compared by displayed text and the
                                // rest by SelectedValue. The queue always stores Text, but
                                // DBUpdate skips the category tags and reads SelectedValue again
                                // for the others, so for those combos the stored text is not what
                                // gets written.
                                if (mTag == "category1" || mTag == "category2")
                                {
                                    thisCombVal = thisComboBox.Text;
                                }
                                else
                                {
                                    // A null SelectedValue throws here; the inner catch then skips
                                    // the combo without colouring or queueing it.
                                    thisCombVal = thisComboBox.SelectedValue.ToString();
                                }

                                if (mVal != thisCombVal)
                                {
                                    thisComboBox.BackColor = Color.OrangeRed;
                                    try
                                    {
                                        dbUpdateArry.Add(mTag, thisComboBox.Text);
                                    }
                                    catch
                                    {
                                    }
                                }
                                else
                                {
                                    thisComboBox.BackColor = Color.White;
                                }
                            }
                            catch
                            {
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(err + "--" + ex.Message);
            }
        }

        /// <summary>
        /// プリント一括処理用
        /// </summary>
        private void MarkUpdatedBat()
        {
            // Same comparison as MarkUpdated, except that only Violet-marked fields are queued and
            // nothing is turned OrangeRed, so the Violet marks stay visible after a bulk update.
            string err = "";
            try
            {
                //テンプレート入力エリアデータ収集
                foreach (Control c in splitContainer3.Panel2.Controls)
                {
                    string name = c.GetType().ToString();
                    name = name.Substring(name.LastIndexOf(".") + 1);
                    switch (name)
                    {
                        case "TextBox":                     //テキストボックスの場合
                            TextBox thisTextBox = (TextBox)c;
                            string tag = thisTextBox.Tag.ToString();
                            err = tag;
                            try
                            {
                                string val = dbArry[tag];                     //dbのデータ
                                if (thisTextBox.BackColor != Color.Lavender)  //複数選択 lavender 
                                {
                                    // A Violet field that still equals the stored value is neither
                                    // queued nor recoloured, so its mark remains.
                                    if (val != thisTextBox.Text)
                                    {
                                        if (thisTextBox.BackColor == Color.Violet)
                                        {
                                            try
                                            {
                                                dbUpdateArry.Add(tag, thisTextBox.Text);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (val != thisTextBox.Text)
                                    {
                                        // In bulk mode a Lavender field is queued only when it is
                                        // category_code and also Violet; since Violet replaces the
                                        // Lavender colour, that both tests pass on one control is
                                        // not evident from this code.
                                        if (tag == "category_code")
                                        {
                                            if (thisTextBox.BackColor == Color.Violet)
                                            {
                                                try
                                                {
                                                    dbUpdateArry.Add(tag, thisTextBox.Text);
                                                }
                                                catch
                                                {
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }
                            break;
                        case "ComboBox":                     //コンボボックスの場合
                            ComboBox thisComboBox = (ComboBox)c;
                            string mTag = thisComboBox.Tag.ToString();
                            try
                            {
                                string mVal = dbArry[mTag];
                                string thisCombVal = "";
                                if (mTag == "category1" || mTag == "category2")
                                {
                                    thisCombVal = thisComboBox.Text;
                                }
                                else
                                {
                                    thisCombVal = thisComboBox.SelectedValue.ToString();
                                }

                                // A Violet combo that differs is queued and keeps its colour; a
                                // combo equal to its stored value turns White, which drops its
                                // Violet mark.
                                if (mVal != thisCombVal)
                                {
                                    if (thisComboBox.BackColor == Color.Violet)
                                    {
                                        try
                                        {
                                            dbUpdateArry.Add(mTag, thisComboBox.Text);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                                else
                                {
                                    thisComboBox.BackColor = Color.White;
                                }
                            }
                            catch
                            {
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(err + "--" + ex.Message);
            }
        }


        /*  sw
         *  0:通常更新
         *  1:一括更新
         */
        /// <summary>
        /// DB更新処理　
        /// </summary>
        private int DBUpdate(int sw, Boolean isUpdated)
        {
            // Both modes need dbArry["id"]; if that lookup throws, -1 is returned before any
            // database work, even in bulk mode.
            int rt = 0;
            string id = null;
            try
            {
                id = dbArry["id"];
            }
            catch
            {
                return -1;
            }
            string strIdList = "";
            List<SqlCeParameter> idParameters = new List<SqlCeParameter>();
            // Bulk mode binds one parameter per row of dataGridView1, ticked or not, from cell 1.
            // Three rows give "@ID0,@ID1,@ID2" for the IN list.
            if (sw == 1)
            {
                for (int i = 0; i < dataGridView1.Rows.Count; i++)
                {
                    string idParamName = "@ID" + i;
                    idParameters.Add(new SqlCeParameter(idParamName, dataGridView1.Rows[i].Cells[1].Value.ToString()));
                    if (strIdList.Length > 0)
                    {
                        strIdList = strIdList + "," + idParamName;
                    }
                    else
                    {
                        strIdList = idParamName;
                    }
                }
            }
            // The connection string depends on the subject in strKyokaID, so each subject has its
            // own database.
            string connStr = ClsDB.GetConnectStringKyoka(strKyokaID);

            using (SqlCeConnection conn = new SqlCeConnection(connStr))
            {
                conn.Open();

                // The prints update and the question list rewrite run between BeginTransaction and
                // Commit, so a SqlCeException undoes both together.
                SqlCeTransaction tran = conn.BeginTransaction();

                try
                {
                    //印刷物データ関係の更新
                    if (dbUpdateArry.Count > 0)
                    {
                        string strSQL = "UPDATE prints SET ";
                        List<SqlCeParameter> setParameters = new List<SqlCeParameter>();
                        int setIndex = 0;
                        // Column names come straight from the control tags and only the values are
                        // parameters, so each tag must equal a column of prints. For example, a
                        // queue of category1, title and category_code gives "UPDATE prints SET
                        // title = @SET0,category_code = @SET1, modified = @MODIFIED".
                        foreach (KeyValuePair<string, string> item in dbUpdateArry)
                        {
                            string strSetName = item.Key;
                            if (strSetName == "category1" || strSetName == "category2")
                            {
                                // The two category combos only help the user pick category_code,
                                // so they are never written as columns; setIndex is increased
                                // after this skip, so the parameter numbers have no gaps.
                                continue;
                            }
                            string setParamName = "@SET" + setIndex;
                            setIndex++;
                            if (strSetName == "title" || strSetName == "category_code")  //テキストボックス
                            {
                                strSQL = strSQL + strSetName + " = " + setParamName + ",";
                                setParameters.Add(new SqlCeParameter(setParamName, item.Value));
                            }
                            else
                            {
                                // Other combos write their current SelectedValue, found by tag,
                                // rather than the text in the queue; if none is found the value is
                                // "".
                                string strSetValue = GetComboBoxValue(strSetName);
                                strSQL = strSQL + strSetName + " = " + setParamName + ",";
                                setParameters.Add(new SqlCeParameter(setParamName, strSetValue));
                            }
                        }
                        // Each SET item ends in a comma, so appending modified last always gives a
                        // valid list even when every queued tag was skipped.
                        strSQL += " modified = @MODIFIED";
                        if (sw == 0)
                        {
                            strSQL += " WHERE id = @PID";

                            SqlCeCommand cmd = new SqlCeCommand(strSQL, conn);
                            List<SqlCeParameter> lstParameters = new List<SqlCeParameter>();

                            lstParameters.Add(new SqlCeParameter("@PID", id));
                            lstParameters.Add(new SqlCeParameter("@MODIFIED", DateTime.Now));
                            lstParameters.AddRange(setParameters);

                            foreach (SqlCeParameter param in lstParameters)
                            {
                                cmd.Parameters.Add(param);
                            }
                            cmd.ExecuteNonQuery();
                        }
                        else
                        {
                            // The same SET list is applied to every id collected from
                            // dataGridView1; no @PID is bound in this branch.
                            strSQL = strSQL + " WHERE id in (" + strIdList + ")";

                            SqlCeCommand cmd = new SqlCeCommand(strSQL, conn);
                            List<SqlCeParameter> lstParameters = new List<SqlCeParameter>();

                            lstParameters.Add(new SqlCeParameter("@MODIFIED", DateTime.Now));
                            lstParameters.AddRange(setParameters);
                            lstParameters.AddRange(idParameters);

                            foreach (SqlCeParameter param in lstParameters)
                            {
                                cmd.Parameters.Add(param);
                            }

                            cmd.ExecuteNonQuery();
                        }
                    }

                    // The question list is rewritten only in single mode and only when
                    // IsCangedMondaiList found a change.
                    if (sw == 0)
                    {
                        //問題リストの更新
                        if (isUpdated)
                        {
                            //プリントマテリアルを削除
                            string strSQL = "DELETE FROM print_list WHERE print_id = @PID";
                            // All old rows for the print are deleted and then re-inserted in grid
                            // order, so a reorder, an addition or a removal is stored the same
                            // way.
                            SqlCeCommand cmd = new SqlCeCommand(strSQL, conn);
                            cmd.Parameters.Add(new SqlCeParameter("@PID", id));
                            cmd.ExecuteNonQuery();

                            //プリントマテリアルに登録
                            int rowMax = dataGridView2.Rows.Count;
                            // The loop stops before the placeholder; sort starts at 1, so a grid
                            // of 3 questions plus the placeholder inserts sort 1, 2 and 3.
                            for (int rowNum = 0; rowNum < rowMax - 1; rowNum++)
                            {
                                // The question id comes from column 0 here, while the search
                                // dialogs get column 1 and the change check reads Column_ID2.
                                string qId = dataGridView2.Rows[rowNum].Cells[0].Value.ToString();

                                string strSQL2 =
    "INSERT INTO print_list (print_id, sort, question_id, created, modified) \r\n                                VALUES (@PID, @SORT, @QID, @CREATED, @MODIFIED)";

                                SqlCeCommand cmd2 = new SqlCeCommand(strSQL2, conn);
                                List<SqlCeParameter> lstParameters = new List<SqlCeParameter>();

                                lstParameters.Add(new SqlCeParameter("@PID", id));
                                lstParameters.Add(new SqlCeParameter("@SORT", (rowNum + 1)));
                                lstParameters.Add(new SqlCeParameter("@QID", qId));
                                lstParameters.Add(new SqlCeParameter("@CREATED", DateTime.Now));
                                lstParameters.Add(new SqlCeParameter("@MODIFIED", DateTime.Now));

                                foreach (SqlCeParameter param in lstParameters)
                                {
                                    cmd2.Parameters.Add(param);
                                }
                                cmd2.ExecuteNonQuery();
                            }
                        }
                    }

                    // Commit runs only after every statement has succeeded; rt stays 0 for the
                    // caller's success message.
                    tran.Commit();
                    rt = 0;

                }
                catch (SqlCeException ex)
                {
                    // Only SqlCeException is handled here; the rollback is followed by the
                    // database message, and -2 tells the caller to report failure.
                    tran.Rollback();
                    MessageBox.Show(ex.Message);
                    rt = -2;
                }
                finally
                {
                    // Closes in finally; the using block then disposes the connection as well.
                    if (conn != null) conn.Close();
                }
            }
            return rt;
        }

        /// <summary>
        /// コントロールをクリア
        /// </summary>
        private void ClearControl()
        {
            try
            {
                // Restores the header colour that IsCangedMondaiList may have set to red.
                dataGridView2.ColumnHeadersDefaultCellStyle.BackColor = System.Drawing.SystemColors.Control;
                //テンプレート入力エリアデータ収集
                foreach (Control c in splitContainer3.Panel2.Controls)
                {
                    //コントロール名を取得
                    string name = c.GetType().ToString();
                    name = name.Substring(name.LastIndexOf(".") + 1);

                    switch (name)
                    {
                        case "TextBox":        //テキストボックスの場合
                            TextBox thisTextBox = (TextBox)c;
                            string tag = thisTextBox.Tag.ToString();
                            // Only OrangeRed change markers return to White; Violet bulk and
                            // Lavender multi-select colours are kept.
                            if (thisTextBox.BackColor == Color.OrangeRed)
                            {
                                thisTextBox.BackColor = Color.White;
                            }
                            break;

                        case "ComboBox":       //コンボボックスの場合
                            ComboBox thisComboBox = (ComboBox)c;
                            string mTag = thisComboBox.Tag.ToString();
                            if (thisComboBox.BackColor == Color.OrangeRed)
                            {
                                thisComboBox.BackColor = Color.White;
                            }
                            break;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 入力項目を全てクリアする。
        /// </summary>
        private void AllClear()
        {
            // Empties the question grid and resets every input.
            dataGridView2.Rows.Clear();
            this.textBoxTitle.Text = null;
            this.comboBoxShoshiki.SelectedIndex = -1;
            this.comboBoxMondai.SelectedIndex = -1;
            this.comboBoxKaitoran.SelectedIndex = -1;
            this.comboBoxKaito.SelectedIndex = -1;
            comboBoxCatego1.SelectedIndex = -1;
            comboBoxCatego2.SelectedIndex = -1;
            // Clearing the category code after the two category combos matters: setting
            // SelectedIndex can raise SelectedIndexChanged, and the category handlers write this
            // box.
            textBoxCategoCode.Text = null;
            textBoxFileName.Text = null;
        }

        /// <summary>
        /// 問題リストに変更があったか否かを判定
        /// </summary>
        /// <returns></returns>
        private Boolean IsCangedMondaiList()
        {
            //対象数の確認
            if (idList.Count != dataGridView2.RowCount - 1)
            {
                // A count difference is enough to report a change; the red header shows the list
                // will be saved. For example, two loaded ids against three questions in the grid
                // returns true at once.
                dataGridView2.ColumnHeadersDefaultCellStyle.BackColor = System.Drawing.Color.Red;
                return true;
            }
            //リストの変更確認
            for (int i = 0; i < idList.Count; i++)
            {
                // Compared position by position, so a drag reorder that keeps the same ids still
                // counts as a change.
                if (idList[i] != dataGridView2.Rows[i].Cells["Column_ID2"].Value.ToString())
                {
                    dataGridView2.ColumnHeadersDefaultCellStyle.BackColor = System.Drawing.Color.Red;
                    return true;
                }
            }
            return false;
        }

        #region コントロールのイベント

        private void dataGridView2_MouseMove(object sender, MouseEventArgs e)
        {
            // A drag starts only while the left button is held and the pointer has left the small
            // box recorded at mouse down; small jitter during a click does not start a drag.
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left &&
                    dragBoxFromMouseDown != Rectangle.Empty &&
                    !dragBoxFromMouseDown.Contains(e.X, e.Y))
            {
                // The dragged data is the row object itself, which DragDrop reads back as a
                // DataGridViewRow.
                dataGridView2.DoDragDrop(
                                        dataGridView2.Rows[rowIndexFromMouseDown],
                                        DragDropEffects.Move);
            }
        }

        private void dataGridView2_MouseDown(object sender, MouseEventArgs e)
        {
            // A press outside any row gives -1 and an empty box, which turns off drag for that
            // gesture.
            rowIndexFromMouseDown = dataGridView2.HitTest(e.X, e.Y).RowIndex;
            if (rowIndexFromMouseDown != -1)
            {
                Size dragSize = SystemInformation.DragSize;
                // The box is centred on the press point; with a 4x4 drag size, a press at (100,50)
                // gives a box from (98,48) that is 4 by 4 pixels.
                dragBoxFromMouseDown = new Rectangle(
                    new Point(e.X - (dragSize.Width / 2), e.Y - (dragSize.Height / 2)), dragSize);
            }
            else
            {
                dragBoxFromMouseDown = Rectangle.Empty;
            }
        }

        private void dataGridView2_DragOver(object sender, DragEventArgs e)
        {
            // Move is always allowed; DragDrop only acts when the effect is Move.
            e.Effect = DragDropEffects.Move;

            // Drag coordinates are screen based, so they are converted to grid client coordinates
            // before the hit test; the hovered row is stored for CellPainting.
            dragdropcurrentIndex = (this.dataGridView2.HitTest(
                this.dataGridView2.PointToClient(new Point(e.X, e.Y)).X,
                this.dataGridView2.PointToClient(new Point(e.X, e.Y)).Y)).RowIndex;

            // Repaints the grid so the red insertion line follows the pointer.
            this.dataGridView2.Invalidate();
        }

        private void dataGridView2_DragDrop(object sender, DragEventArgs e)
        {
            Point clientPoint = dataGridView2.PointToClient(new Point(e.X, e.Y));

            rowIndexOfItemUnderMouseToDrop =
                dataGridView2.HitTest(clientPoint.X, clientPoint.Y).RowIndex;

            if (e.Effect == DragDropEffects.Move)
            {
                try
                {
                // Dropping is accepted only on a real row, not on the placeholder or outside the
                // rows.
                if( (rowIndexOfItemUnderMouseToDrop < dataGridView2.Rows.Count-1) && (rowIndexOfItemUnderMouseToDrop >= 0) )
                {
                    DataGridViewRow rowToMove = e.Data.GetData(
                                typeof(DataGridViewRow)) as DataGridViewRow;
                    // The source is removed before the insert, so the drop index counts rows after
                    // removal. Moving A onto row 2 of A,B,C,D gives B,C then A, then D.
                    dataGridView2.Rows.RemoveAt(rowIndexFromMouseDown);
                    dataGridView2.Rows.Insert(rowIndexOfItemUnderMouseToDrop, rowToMove);
                    this.dataGridView2.CurrentCell = this.dataGridView2[0, rowIndexOfItemUnderMouseToDrop];
                }
                }
                catch
                {
                }
            }
            // Reset after every drop so CellPainting stops drawing the insertion line.
            dragdropcurrentIndex = -1;

        }

        private void dataGridView2_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Cells of the hovered row get a 2-pixel red line just above their top edge, marking
            // where the row will go; the placeholder row gets none.
            if (e.RowIndex == this.dragdropcurrentIndex && dragdropcurrentIndex< dataGridView2.RowCount -1)
            {
                Pen p = new Pen(Color.Red, 2);
                e.Graphics.DrawLine(p, e.CellBounds.Left, e.CellBounds.Top - 1, e.CellBounds.Right, e.CellBounds.Top - 1);
                p.Dispose();
            }
        }


        #endregion

        #region カテゴリを扱う処理

        /// <summary>
        /// カテゴリー1が選択されたらカテゴリー2コンボボックス更新
        /// </summary>
        private void comboBoxCatego1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The second-level items are the tree items found under the chosen first-level name,
            // below the fixed root.
            string[] val = GetTreeItems("提供プリント\\" + comboBoxCatego1.Text);

            comboBoxCatego2.Items.Clear();
            comboBoxCatego2.Items.AddRange(val);
            // The old second-level text is cleared so it cannot pair with a different first level;
            // the code box then takes the first-level node's tag.
            comboBoxCatego2.Text = null;

            string strPath = "提供プリント\\" + comboBoxCatego1.Text;
            SetCategoryCode(strPath);
        }

        /// <summary>
        /// カテゴリー2が選択されたら、category_code ボックスを更新
        /// </summary>
        private void comboBoxCatego2_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With both levels chosen, the code comes from the deeper node; if that path is not
            // found, the code set by the first level stays.
            string strPath = "提供プリント\\" + comboBoxCatego1.Text + "\\" + comboBoxCatego2.Text;
            SetCategoryCode(strPath);
        }

        /// <summary>
        /// カテゴリーコードをセット
        /// </summary>
        private void SetCategoryCode(string strPath)
        {
            // Searches below the first root node of treeView_Categories; when no node matches, the
            // code box is left as it was.
            TreeNode root = treeView_Categories.Nodes[0];
            TreeNode resultNode = GetTreeNode(root, strPath);

            if (null != resultNode)
            {
                textBoxCategoCode.Text = resultNode.Tag.ToString();
            }
        }

        #endregion

        /// <summary>
        /// コンボボックスの値を返す
        /// </summary>
        /// <param name="strTag"></param>
        /// <returns></returns>
        private string GetComboBoxValue(string strTag)
        {
            // Scans every ComboBox in the input area and returns the SelectedValue of the last one
            // whose Tag matches; it returns "" when none matches or the value is null.
            string strCB = "";
            try
            {
                // 各入力項目に対して処理を行う
                foreach (Control c in splitContainer3.Panel2.Controls)
                {
                    string name = c.GetType().ToString();
                    name = name.Substring(name.LastIndexOf(".") + 1);
                    switch (name)
                    {
                        case "ComboBox":               //コンボボックスの場合
                            ComboBox thisComboBox = (ComboBox)c;
                            string combTag = thisComboBox.Tag.ToString();
                            try
                            {
                                if (combTag == strTag)
                                {
                                    strCB = thisComboBox.SelectedValue.ToString();
                                }
                            }
                            catch
                            {
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(strTag + "--" + ex.Message);
            }
            return strCB;
        }



        #region CSV書き出しに関する処理


        /// <summary>
        /// CSVファイル書き出しボタン
        /// </summary>
        private void buttonCsvOut_Click(object sender, EventArgs e)
        {
            //CSVのヘッダ部文字列:変更不可
            string header = "ファイル名,プリントタイトル,カテゴリ,プリント書式,名前欄";
            
            //保存先名称
            string saveFilePath = "";
            //生成先親フォルダ名
            string csvFolder = "";

            string fileName = "";
            // The default file name depends on the subject; any id other than MATH gets the
            // science name.
            if (this.strKyokaID == "MATH")
                fileName = "数学_プリントDB.csv";
            else
                fileName = "理科_プリントDB.csv";

            saveFileDialog1.FileName = fileName;       //ファイル名の初期値
            saveFileDialog1.InitialDirectory = @"C:\";  //初期保存先フォルダ  
            saveFileDialog1.Filter =                    //ファイルフィルター
                  "CSVファイル(*.CSV)|*.CSV|すべてのファイル(*.*)|*.*";

            saveFileDialog1.FilterIndex = 1;
            /*ダイアログタイトル*/
            saveFileDialog1.Title = "CSVファイルの名前を指定してください";
            //記憶再現
            saveFileDialog1.RestoreDirectory = true;
            /*既存のファイル選択時の警告*/
            saveFileDialog1.OverwritePrompt = true;
            /*存在しないパス指定時の警告*/
            saveFileDialog1.CheckPathExists = true;

            /*保存ダイアログを表示*/
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // A cancelled dialog leaves the path empty, which the next check treats as cancel.
                saveFilePath = saveFileDialog1.FileName;
            }

            /*保存場所を指定して、キャンセルであれば戻る*/
            if (saveFilePath == "")
            {
                return;
            }
            /*保存場所を指定して、OKであれば保存処理*/

            this.Refresh();

            //現在のカーソルを取得
            Cursor oldCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            // Exported data goes beside the chosen CSV file; the files in its "DBデータ" subfolder
            // are removed first.
            csvFolder = System.IO.Path.GetDirectoryName(saveFilePath);
            string strPrintFolder = csvFolder + "\\DBデータ";
            // 既存のフォルダ内のファイルを削除する（注意）
            if (System.IO.Directory.Exists(strPrintFolder))
            {
                // Before each delete, the current domain user is granted full control of the file;
                // any file that fails to delete is skipped silently.
                string strUserName = Environment.UserDomainName + @"\" + Environment.UserName;
                foreach (string strTmp1 in System.IO.Directory.GetFiles(strPrintFolder))
                {
                    try
                    {
                        ClsWord.AddFileSecurity(strTmp1, strUserName,FileSystemRights.FullControl, AccessControlType.Allow);
                        System.IO.File.Delete(strTmp1);
                    }
                    catch
                    {
                    }
                }
            }
            // The CSV is written in Shift_JIS and overwrites an existing file.
            System.IO.StreamWriter sw = new System.IO.StreamWriter(saveFilePath, false, System.Text.Encoding.GetEncoding("shift_jis"));
            /*CSVファイル出力*/
            sw.WriteLine(header);
            //プリントIDから、Print/diagram/temp
            //明細
            string strPID;
            for (int i = 0; i < dataGridView1.Rows.Count; i++)
            {
                // Only grid rows ticked in the first column are exported. Each print writes its
                // CSV line, list file and document copies before its stored files are copied.
                if (Convert.ToBoolean(dataGridView1[0, i].Value))
                {
                    strPID = dataGridView1.Rows[i].Cells[1].Value.ToString();
                    // MakeCsv returns 0 both after writing a row and after skipping a print it
                    // does not export, so CopyData still runs for skipped prints.
                    int rt1 = MakeCsv(sw, strPID, csvFolder);
                    if (rt1 != 0)
                    {
                        // On failure the writer is closed, keeping the lines already written, and
                        // the export stops at this print.
                        sw.Close();
                        Cursor.Current = oldCursor;
                        MessageBox.Show("CSVファイル書き出しに失敗しました！");
                        return;
                    }
                    int rt2 = CopyData(strPID, csvFolder);
                    if (rt2 != 0)
                    {
                        sw.Close();
                        Cursor.Current = oldCursor;
                        MessageBox.Show("DBファイル書き出しに失敗しました！");
                        return;
                    }
                }
            }
            sw.Close();
            Cursor.Current = oldCursor;
            MessageBox.Show("CSVファイル書き出し完了！");
        }

        /// <summary>
        /// CSV作成処理
        /// </summary>
        private int MakeCsv(StreamWriter sw, string strPid, string strPath)
        {
            int rt = 0;
            DataTable dt = null;
            string str = "";
            string tmpStr = "";
            string pTitle = "";

            // The print is read from the database the grid lists and updates. A null table means
            // the print is skipped, but a non-null empty table would fail at Rows[0].
            dt = ClsDB.GetPrintDataSetGrid(strKyokaID, strPid, 1);

            if (dt != null)
            {
                // Only prints whose my_flg has this specific value are written; others are skipped
                // and 0 is returned.
                if (dt.Rows[0]["my_flg"].ToString() == "収録データ")
                {
                    // The first field is a subject letter, M for MATH and S for every other
                    // subject.
                    if (this.strKyokaID == "MATH")
                        str = "M,";
                    else
                        str = "S,";
                    sw.Write(str);

                    str = dt.Rows[0]["title"].ToString() + ",";
                    // The title names the list and document files, so a character a file name
                    // cannot hold becomes "_" there.
                    pTitle = string.Join("_", dt.Rows[0]["title"].ToString().Split(Path.GetInvalidFileNameChars()));
                    sw.Write(str);

                    // The category column is the full ">"-joined path that GetXmlFullPath builds
                    // from the stored category code.
                    tmpStr = dt.Rows[0]["category_code"].ToString();
                    str = GetXmlFullPath(tmpStr, null) + ",";
                    sw.Write(str);

                    tmpStr = dt.Rows[0]["template_id"].ToString();
                    str = GetPTemplateTitle(strKyokaID, tmpStr) + ",";
                    sw.Write(str);

                    // Each of the five values ends in a comma, so every data line ends with a
                    // trailing comma before the line break.
                    tmpStr = dt.Rows[0]["name_id"].ToString();
                    str = GetPNamesTitle(strKyokaID, tmpStr) + ",";
                    sw.WriteLine(str);


                    // プリントリスト（問題ID）
                    MakePrintLIst(strPath, strPid, pTitle);

                    // 印刷用DOCデータをファイルコピー
                    int rt1 = CopyWord(strPid, strPath, pTitle);
                    // A nonzero result from copying the document or from building the export data
                    // is passed back and makes the caller stop.
                    if (rt1 != 0)
                    {
                        return rt1;
                    }
                    // ファイル一式を別フォルダへコピー
                    int rt2 = MakeExportData(strPid, strPath, dt);
                    if (rt2 != 0)
                    {
                        return rt2;
                    }

                }
            }

            return rt;
        }

        /// <summary>
        /// リスト作成処理
        /// </summary>
        private int MakePrintLIst(string strPath, string printID, String titleName)
        {
            int rt = 0;

            // The list file is named after the cleaned print title, in the CSV folder.
            string fullFilePath = strPath + @"\" + titleName + ".csv";
            //一時保存データセットを初期化
            DataSet ds = new DataSet("Prints");
            //他テーブルデータ取得アダプタを作成
            SqlCeDataAdapter da;
            //教科名取得用テーブル
            DataTable pLTable = null;

            string connStr = ClsDB.GetConnectStringKyoka(strKyokaID);
            //DB接続
            using (SqlCeConnection connKanrenN = new SqlCeConnection(connStr))
            {
                try
                {
                    connKanrenN.Open();
                    // Joins print_list to questions to get each question's file name, ordered by
                    // the stored sort.
                    string strSQLN = "SELECT print_list.print_id, print_list.question_id, questions.filename";
                    strSQLN = strSQLN + " FROM questions INNER JOIN";
                    strSQLN = strSQLN + "  print_list ON questions.id = print_list.question_id";
                    strSQLN = strSQLN + " WHERE print_list.print_id = @PID";
                    strSQLN = strSQLN + " ORDER BY print_list.sort";
                    da = new SqlCeDataAdapter(strSQLN, connKanrenN);
                    da.SelectCommand.Parameters.Add(new SqlCeParameter("@PID", printID));
                    da.Fill(ds, "Print");
                    pLTable = ds.Tables["Print"];
                }
                catch (SqlCeException)
                {
                    // On a database error rt becomes -1 and pLTable stays null, so no list file is
                    // written.
                    rt = -1;
                }
                finally
                {
                    if (connKanrenN != null) connKanrenN.Close();
                }
            }

            //印刷物詳細取得
            string filename = "";
            // A print with no questions gets no list file.
            if (pLTable != null && pLTable.Rows.Count > 0)
            {
                System.IO.StreamWriter sw1 = new System.IO.StreamWriter(fullFilePath, false, System.Text.Encoding.GetEncoding("shift_jis"));
                string str1 = "問題ID";
                sw1.WriteLine(str1);
                for (int i = 0; i < pLTable.Rows.Count; i++)
                {
                    filename = pLTable.Rows[i]["filename"].ToString();
                    // Removes ".docx" wherever it appears in the name; for example, "Q12.docx"
                    // becomes "Q12".
                    filename = filename.Replace(".docx", "");
                    sw1.WriteLine(filename);
                }
                sw1.Close();
            }
            return rt;
        }

        /// <summary>
        /// ファイルコピー処理
        /// </summary>
        private int CopyData(string strPid, string strCsvFolder)
        {
            int rt = 0;

            // Source files live in a per-subject folder, then in the subfolder that GetSaveFolder
            // gives for this print.
            string familyPath = ClsDB.GetPathNameNew(this.strKyokaID, "print", false);     //ファイル置き場の親フォルダ
            string saveFolder = ClsDB.GetSaveFolder(strPid);               //アイテム別のフォルダ
            string filePath = familyPath + @"\" + saveFolder;
            // The same subfolder name is rebuilt under the CSV folder, so the export keeps the
            // stored layout.
            string copyPath = strCsvFolder + @"\" + saveFolder;

            //一致したファイルを保存
            foreach (string fPath1 in System.IO.Directory.GetFiles(filePath + @"\", strPid + "*"))
            {
                try
                {
                    // The target folder is created only when the first file is copied, so a print
                    // with no files leaves no empty folder.
                    if( !System.IO.Directory.Exists(copyPath))
                    {
                        System.IO.Directory.CreateDirectory(copyPath);
                    }

                    // The source folder prefix is swapped for the export folder; existing copies
                    // are overwritten.
                    string fPath2 = fPath1.Replace(filePath, copyPath);
                    System.IO.File.Copy(fPath1, fPath2, true);
                }
                catch
                {
                    // A failed copy marks the result as failed, but the remaining files are still
                    // tried.
                    rt = -1;
                }
            }
            return rt;
        }
        #endregion

    }
}
