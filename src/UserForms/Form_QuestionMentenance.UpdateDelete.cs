/*
 * Saves edited question attributes, deletes a question, and exports ticked questions to CSV for
 * the question-maintenance form. An update starts in buttonUpdateAll_Click. MarkUpdatedAll fills
 * dbUpdateArry with the values of Violet controls that differ from the loaded values in dbArry,
 * and the click handler then validates the year and page values captured along the way. DBUpdate
 * writes GridTbl, questions and property_values in one transaction, and AddValueParameters and
 * AddIdParameters bind exactly the parameters its SQL text names; ClearControl resets OrangeRed
 * backgrounds after a successful write. Deletion checks print usage, then removes the question's
 * files through DeleteWord, its database rows and its grid row, while the CSV export writes a
 * Shift_JIS file of ticked rows through MakeCsv and CopyData. The fields dbArry, dbUpdateArry,
 * strNendo, strPage and strID are form state shared across these methods.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using CalriTix.MyClass;
using CalriTix.Properties;
using System.Data.SqlServerCe;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Linq;
using System.Data.Common;

namespace CalriTix.UserForms
{
    public partial class Form_QuestionMentenance : Form
    {
        /// <summary>
        /// Returns every control in panelDB and flowLayoutPanel2 whose background is OrangeRed to
        /// White, reaching RadioButtons one level down inside nested FlowLayoutPanels. Controls
        /// with any other background keep it.
        /// </summary>
        void ClearControl()
        {
            string cTag;
            try
            {
                foreach (Control objControl in this.panelDB.Controls)
                {
                    string strType = objControl.GetType().ToString();
                    // The type is matched by its short name after the last dot, e.g.
                    // "System.Windows.Forms.TextBox" becomes "TextBox", so a class derived from
                    // TextBox has its own short name and falls through the switch untouched.
                    strType = strType.Substring(strType.LastIndexOf(".") + 1);
                    switch (strType)
                    {
                        case "TextBox":
                            TextBox objText = (TextBox)objControl;
                            // A null Tag throws here, and the empty catch below then ends the scan
                            // of panelDB, so later controls in it keep their colour;
                            // flowLayoutPanel2 is still processed under its own try.
                            cTag = objText.Tag.ToString();

                            if (objText.BackColor == Color.OrangeRed)
                            {
                                objText.BackColor = Color.White;
                            }
                            break;

                        case "ComboBox":
                            ComboBox objCombo = (ComboBox)objControl;
                            cTag = objCombo.Tag.ToString();

                            if (objCombo.BackColor == Color.OrangeRed)
                            {
                                objCombo.BackColor = Color.White;
                            }

                            break;
                    }
                }
            }
            catch { }
            try
            {
                // TextBoxes, CheckBoxes and nested FlowLayoutPanels of RadioButtons are handled
                // here, and nested panels are only descended one level.
                foreach (Control objControl in this.flowLayoutPanel2.Controls)
                {
                    string strType = objControl.GetType().ToString();
                    strType = strType.Substring(strType.LastIndexOf(".") + 1);
                    switch (strType)
                    {
                        case "TextBox":
                            TextBox objText = (TextBox)objControl;
                            if (objText.BackColor == Color.OrangeRed)
                            {
                                objText.BackColor = Color.White;
                            }
                            break;


                        case "CheckBox":
                            CheckBox objCheck = (CheckBox)objControl;
                            if (objCheck.BackColor == Color.OrangeRed)
                            {
                                objCheck.BackColor = Color.White;
                            }
                            break;

                        case "FlowLayoutPanel":
                            foreach (Control objControl2 in objControl.Controls)
                            {
                                string strType2 = objControl2.GetType().ToString();
                                strType2 = strType2.Substring(strType2.LastIndexOf(".") + 1);
                                switch (strType2)
                                {
                                    case "RadioButton":
                                        RadioButton objRadio = (RadioButton)objControl2;

                                        if (objRadio.BackColor == Color.OrangeRed)
                                        {
                                            objRadio.BackColor = Color.White;
                                        }
                                        break;
                                }
                            }
                            break;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Writes the changes in dbUpdateArry and returns 0 on commit, -1 when reading dbArry["ID"]
        /// throws, or -2 after a SqlCeException has been shown and the transaction rolled back.
        /// With sw 0 only the record whose id is dbArry["ID"] is updated; with sw 1 every row of
        /// dataGridView1 is, using the id in each row's Cells[1]. Other exceptions are not caught
        /// here and leave the method after the connection is closed.
        /// </summary>
        int DBUpdate(int sw)
        {
            int intResult;
            bool hasProperties = false;

            string sID = null;
            try
            {
                // Read even when sw is 1, so a missing "ID" entry stops the bulk update as well.
                sID = dbArry["ID"];
            }
            catch
            {
                return -1;
            }
            string strIN = "";
            List<string> inIds = new List<string>();
            // One placeholder per grid row binds the ids instead of splicing them into the IN
            // clause. With three rows strIN becomes "@ID0,@ID1,@ID2" and inIds holds the three ids
            // in the same order, which AddIdParameters relies on. With no rows strIN stays empty.
            if (sw == 1)
            {
                for (int i = 0; i < dataGridView1.Rows.Count; i++)
                {
                    string rowId = dataGridView1.Rows[i].Cells[1].Value.ToString();
                    if (strIN.Length > 0)
                    {
                        strIN += ",@ID" + i;
                    }
                    else
                    {
                        strIN = "@ID" + i;
                    }
                    inIds.Add(rowId);
                }
            }

            // strID selects which connection string is used for this form's data.
            String strConnString = ClsDB.GetConnectStringTeikyo(strID);

            using (SqlCeConnection dbConnection = new SqlCeConnection(strConnString))
            {
                try
                {
                    dbConnection.Open();

                    SqlCeTransaction tran = dbConnection.BeginTransaction(); // トランザクションを開始する。

                    try
                    {
                        // Each dbUpdateArry key is used directly as a column name, so every key
                        // must name a GridTbl column, and keys beginning "1" name it as "K" plus
                        // the key. For {"title": "a", "1004": "2020"} the text becomes "UPDATE
                        // GridTbl SET title = @VALUEtitle,K1004 = @VALUEK1004, modified =
                        // @MODIFIED", in enumeration order; the trailing comma left by the loop is
                        // absorbed by the modified clause.
                        String strSql = "UPDATE GridTbl SET ";
                        foreach (var updinfo in dbUpdateArry)
                        {
                            string s1 = updinfo.Key;
                            // A key starting with "1" also sets hasProperties, which later triggers the
                            // property_values upsert; an empty key would throw here and roll back
                            // nothing, since the exception is not a SqlCeException.
                            if (s1.Substring(0, 1) == "1")
                            {
                                s1 = "K" + s1;
                                hasProperties = true;
                            }
                            strSql = strSql + s1 + " = @VALUE" + s1 + ",";
                        }
                        strSql = strSql + " modified = @MODIFIED" ;

                        if (sw == 0)
                        {
                            strSql = strSql + " WHERE id = @QID";
                            using (SqlCeCommand command = new SqlCeCommand(strSql, dbConnection))
                            {
                                var command_list = new List<SqlCeParameter>() {
                                    new SqlCeParameter("@QID", sID),
                                    new SqlCeParameter("@MODIFIED", DateTime.Now),
                                };
                                foreach (SqlCeParameter id in command_list)
                                {
                                    command.Parameters.Add(id);
                                }
                                // true binds the "K"-prefixed values too, matching the
                                // placeholders written by the loop above; each name must match
                                // exactly since no other value parameter is added.
                                AddValueParameters(command, true);
                                command.ExecuteNonQuery();
                            }
                        }
                        else
                        {
                            // The same placeholder list serves both the GridTbl and the questions
                            // update, so both tables change for the same set of ids.
                            strSql = strSql + " WHERE id in (" + strIN + ")";
                            using (SqlCeCommand command = new SqlCeCommand(strSql, dbConnection))
                            {
                                var command_list = new List<SqlCeParameter>() {
                                    new SqlCeParameter("@MODIFIED", DateTime.Now),
                                };
                                foreach (SqlCeParameter id in command_list)
                                {
                                    command.Parameters.Add(id);
                                }
                                AddValueParameters(command, true);
                                AddIdParameters(command, inIds);
                                command.ExecuteNonQuery();
                            }
                        }

                        // The questions table receives only keys not beginning "1", under their
                        // own names, and uppdate is set to the literal 2. For {"title": "a",
                        // "1004": "2020"} the clause is "title = @VALUEtitle, uppdate = 2,
                        // modified = @MODIFIED".
                        strSql = "UPDATE questions SET ";
                        foreach (var updinfo in dbUpdateArry)
                        {
                            string s1 = updinfo.Key;
                            if (s1.Substring(0, 1) != "1")
                            {
                                strSql = strSql + s1 + " = @VALUE" + s1 + ",";
                            }
                        }
                        strSql = strSql + " uppdate = 2,";
                        strSql = strSql + " modified = @MODIFIED";

                        if (sw == 0)
                        {
                            strSql = strSql + " WHERE id = @QID";
                            using (SqlCeCommand command = new SqlCeCommand(strSql, dbConnection))
                            {
                                var command_list = new List<SqlCeParameter>() {
                                    new SqlCeParameter("@QID", sID),
                                    new SqlCeParameter("@MODIFIED", DateTime.Now),
                                };
                                foreach (SqlCeParameter id in command_list)
                                {
                                    command.Parameters.Add(id);
                                }
                                // false skips the "1" keys, so the bound parameters match this
                                // statement's placeholders.
                                AddValueParameters(command, false);
                                command.ExecuteNonQuery();
                            }
                        }
                        else
                        {
                            strSql = strSql + " WHERE id in (" + strIN + ")";
                            using (SqlCeCommand command = new SqlCeCommand(strSql, dbConnection))
                            {
                                var command_list = new List<SqlCeParameter>() {
                                    new SqlCeParameter("@MODIFIED", DateTime.Now),
                                };
                                foreach (SqlCeParameter id in command_list)
                                {
                                    command.Parameters.Add(id);
                                }
                                AddValueParameters(command, false);
                                AddIdParameters(command, inIds);
                                command.ExecuteNonQuery();
                            }
                        }

                        // Keys beginning "1" are also kept per question in property_values, keyed
                        // by question_id and type_id, where type_id is the key without the "K"
                        // prefix.
                        if (hasProperties)
                        {
                            // One pass for the single record when sw is 0, or one per grid row
                            // when sw is 1, in which case sID is replaced by that row's id on each
                            // pass.
                            int nn = dataGridView1.Rows.Count;
                            if (sw == 0)
                            {
                                nn = 1;
                            }

                            for (int n = 0; n < nn; n++)
                            {
                                if (sw == 1)
                                {
                                    sID = dataGridView1.Rows[n].Cells[1].Value.ToString();
                                }
                                foreach (var updinfo in dbUpdateArry)
                                {
                                    string s1 = updinfo.Key;
                                    if (s1.Substring(0, 1) == "1")
                                    {
                                        string strSel = "SELECT Count(*) FROM property_values Where question_id = @QID and type_id = @TID";
                                        using (SqlCeCommand command = new SqlCeCommand(strSel, dbConnection))
                                        {
                                            var command_list = new List<SqlCeParameter>() {
                                                new SqlCeParameter("@QID", sID),
                                                new SqlCeParameter("@TID", updinfo.Key),
                                            };
                                            foreach (SqlCeParameter id in command_list)
                                            {
                                                command.Parameters.Add(id);
                                            }
                                            // The count chooses between insert and update: key
                                            // "1004" for question "57" is inserted the first time
                                            // it is saved, and later saves update the existing row
                                            // instead.
                                            var count = (int)command.ExecuteScalar();
                                            if (count == 0)
                                            {
                                                // INSERT
                                                string strIns = @"INSERT INTO property_values (question_id, type_id, value, created, modified) 
                                        VALUES (@QID, @TYPEID, @VALUE, @CREATED, @MODIFIED)";
                                                using (SqlCeCommand command2 = new SqlCeCommand(strIns, dbConnection))
                                                {
                                                    var command_list2 = new List<SqlCeParameter>() {
                                                        new SqlCeParameter("@QID", sID),
                                                        new SqlCeParameter("@TYPEID", updinfo.Key),
                                                        new SqlCeParameter("@VALUE", updinfo.Value),
                                                        new SqlCeParameter("@CREATED", DateTime.Now),
                                                        new SqlCeParameter("@MODIFIED", DateTime.Now),
                                                    };
                                                    foreach (SqlCeParameter id in command_list2)
                                                    {
                                                        command2.Parameters.Add(id);
                                                    }
                                                    command2.ExecuteNonQuery();
                                                }
                                            }
                                            else
                                            {
                                                // strSql is reused here because both table updates
                                                // have already run and their text is no longer
                                                // needed.
                                                strSql = "UPDATE property_values SET ";
                                                strSql = strSql + "value = @VALUE,";
                                                strSql = strSql + " modified = @MODIFIED";
                                                strSql = strSql + " WHERE question_id = @QID";
                                                strSql = strSql + " AND type_id = @TID";
                                                using (SqlCeCommand command2 = new SqlCeCommand(strSql, dbConnection))
                                                {
                                                    var command_list2 = new List<SqlCeParameter>() {
                                                        new SqlCeParameter("@VALUE", updinfo.Value),
                                                        new SqlCeParameter("@QID", sID),
                                                        new SqlCeParameter("@TID", updinfo.Key),
                                                        new SqlCeParameter("@MODIFIED", DateTime.Now),
                                                    };
                                                    foreach (SqlCeParameter id in command_list2)
                                                    {
                                                        command2.Parameters.Add(id);
                                                    }
                                                    command2.ExecuteNonQuery();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Commit happens only after every statement above has succeeded; intResult
                        // is set only here or in the SqlCeException handler.
                        tran.Commit();
                        intResult = 0;
                    }
                    catch (SqlCeException ex)
                    {

                        tran.Rollback();
                        MessageBox.Show(ex.Message);
                        intResult = -2;
                    }
                }
                finally
                {
                    // Runs on every exit from the block, including exceptions not caught above.
                    if (dbConnection != null)
                        dbConnection.Close();
                }

                return intResult;
            }
        }

        void AddValueParameters(SqlCeCommand command, bool withProperties)
        {
            foreach (var updinfo in dbUpdateArry)
            {
                string s1 = updinfo.Key;
                if (s1.Substring(0, 1) == "1")
                {
                    if (!withProperties)
                    {
                        continue;
                    }
                    s1 = "K" + s1;
                }
                command.Parameters.Add(new SqlCeParameter("@VALUE" + s1, updinfo.Value));
            }
        }

        void AddIdParameters(SqlCeCommand command, List<string> inIds)
        {
            for (int i = 0; i < inIds.Count; i++)
            {
                command.Parameters.Add(new SqlCeParameter("@ID" + i, inIds[i]));
            }
        }

        /// <summary>
        /// Collects the changes, validates the year (tag 1004) and the page (tag 1007) among them,
        /// asks for confirmation and writes the changes to every grid row with DBUpdate(1).
        /// </summary>
        private void buttonUpdateAll_Click(object sender, EventArgs e)
        {
            // Reset before MarkUpdatedAll so values from an earlier click are neither validated
            // nor written again; MarkUpdatedAll sets them only for changed panelDB text boxes.
            strNendo = null;
            strPage = null;
            dbUpdateArry = new Dictionary<string, string>();

            MarkUpdatedAll();
            // Nothing is written and no confirmation appears when no Violet control differs from
            // its loaded value.
            if (dbUpdateArry.Count == 0)
            {
                MessageBox.Show("更新データが有りません！");
                return;
            }
            double nendo;
            double page;
            // The year must parse as a number from 2000 to 2100 inclusive. "2024" passes, "1999"
            // fails the range check, and "abc" throws into the catch; both failures show the same
            // message and focus textBoxK1004. A changed year left empty also fails, since
            // Double.Parse throws on "".
            if (strNendo != null)
            {
                try
                {
                    nendo = Double.Parse(strNendo);
                    if(nendo < 2000 || nendo > 2100)
                    {
                        MessageBox.Show("年度が間違っています！");
                        textBoxK1004.Focus();
                        return;
                    }
                }
                catch
                {
                    MessageBox.Show("年度が間違っています！");
                    textBoxK1004.Focus();
                    return;
                }
            }

            // Unlike the year, an empty page is accepted. Otherwise it must parse within 0 to 999,
            // so "12.5" passes because it is parsed as a double, while "1000" and "-1" are
            // rejected and textBoxK1007 is focused.
            if (strPage != null && strPage != "")
            {
                try
                {
                    page = Double.Parse(strPage);
                    if(page < 0 || page > 999)
                    {
                        MessageBox.Show("ページは３桁以内の数字で入力してください！");
                        textBoxK1007.Focus();
                        return;
                    }
                }
                catch
                {
                    MessageBox.Show("ページが間違っています！");
                    textBoxK1007.Focus();
                    return;
                }
            }

            DialogResult result = MessageBox.Show("問題リスト表の全てのピンク表示された項目が一括更新されます。更新しますか？", "確認",
        MessageBoxButtons.YesNo,
        MessageBoxIcon.Question);
            if (result == DialogResult.Yes)
            {
                // Any non-zero result, -1 or -2, shows the failure message; for -2 DBUpdate has
                // already shown the database error, so two messages appear.
                int intResult = DBUpdate(1);
                if (intResult == 0)
                {
                    MessageBox.Show("データベースを一括更新しました！");
                    // Reached only after a successful write.
                    ClearControl();
                }
                else
                {
                    MessageBox.Show("データベース書き込みに失敗しました！");
                }

            }
        }

        /// <summary>
        /// Compares each Violet control with dbArry under the control's Tag and records the
        /// differing ones in dbUpdateArry. A Violet control whose content equals the loaded value
        /// is set back to White. Text boxes and combo boxes in panelDB are compared, as are text
        /// boxes, check boxes and checked radio buttons in flowLayoutPanel2.
        /// </summary>
        void MarkUpdatedAll()
        {
            string sTag = "";
            try
            {
                foreach (Control objControl in this.panelDB.Controls)
                {
                    string strType = objControl.GetType().ToString();
                    strType = strType.Substring(strType.LastIndexOf(".") + 1);
                    switch (strType)
                    {
                        case "TextBox":
                            TextBox objText = (TextBox)objControl;
                            sTag = objText.Tag.ToString();
                            try
                            {
                                // A tag missing from dbArry throws here, and the inner catch skips
                                // only this control; a null Tag throws earlier, outside it, and
                                // ends the panelDB scan with a message.
                                string strCurrent = dbArry[sTag];
                                if (objText.BackColor == Color.Violet)
                                {
                                    if (strCurrent != objText.Text)
                                    {
                                        // Year and page are captured only from panelDB text boxes
                                        // and only when they changed, which lets
                                        // buttonUpdateAll_Click validate them before writing.
                                        if (sTag == "1004")
                                        {
                                            strNendo = objText.Text;
                                        }
                                        if (sTag == "1007")
                                        {
                                            strPage = objText.Text;
                                        }
                                        try
                                        {
                                            // Add throws on a tag already present and the catch
                                            // keeps the first value, so of two controls sharing a
                                            // tag the earlier one in the Controls collection wins.
                                            dbUpdateArry.Add(sTag, objText.Text);
                                        }
                                        catch { }
                                    }
                                    else
                                    {
                                        objText.BackColor = Color.White;
                                    }
                                }
                            }
                            catch { }
                            break;
                        case "ComboBox":
                            ComboBox objCombo = (ComboBox)objControl;
                            string cTag = objCombo.Tag.ToString();
                            try
                            {
                                string strCurrent = dbArry[cTag];
                                if (objCombo.BackColor == Color.Violet)
                                {
                                    if (strCurrent != objCombo.Text)
                                    {
                                        try
                                        {
                                            dbUpdateArry.Add(cTag, objCombo.Text);
                                        }
                                        catch { }
                                    }
                                    else
                                    {
                                        objCombo.BackColor = Color.White;
                                    }
                                }
                            }
                            catch { }
                            break;
                    }
                }
            }
            catch(Exception ex)
            {
                // sTag is set only in the TextBox branch, so the message shows the tag of the last
                // TextBox reached.
                MessageBox.Show(sTag + "--" + ex.Message );
            }

            try
            {
                foreach (Control objControl in this.flowLayoutPanel2.Controls)
                {
                    string strType = objControl.GetType().ToString();
                    strType = strType.Substring(strType.LastIndexOf(".") + 1);
                    string tagText, DBText, tagText2;
                    tagText = "";
                    DBText = "";
                    tagText2 = "";
                    switch (strType)
                    {
                        case "TextBox":
                            TextBox objText = (TextBox)objControl;
                            tagText = objText.Tag.ToString();
                            // Unlike in panelDB, this lookup is outside a try, so a missing tag
                            // ends the scan of flowLayoutPanel2 through the empty catch at the
                            // end, leaving later controls unchecked.
                            DBText = dbArry[tagText];
                            if (objText.BackColor == Color.Violet)
                            {
                                
                                if (DBText != objText.Text)
                                {
                                    try
                                    {
                                        dbUpdateArry.Add(tagText, objText.Text);
                                    }
                                    catch { }
                                }
                                else
                                {
                                    objText.BackColor = Color.White;
                                }
                            }
                            break;


                        case "CheckBox":
                            CheckBox objCheck = (CheckBox)objControl;
                            tagText = objCheck.Tag.ToString();
                            DBText = dbArry[tagText];
                            // A check box is compared as "1" when ticked and "0" otherwise, so a
                            // ticked box against a stored "0" is recorded as "1".
                            if (objCheck.Checked)
                            {
                                tagText2 = "1";
                            }
                            else 
                            {
                                tagText2 = "0";
                            }
                            if (objCheck.BackColor == Color.Violet)
                            {

                                if (DBText != tagText2)
                                {
                                    try
                                    {
                                        dbUpdateArry.Add(tagText, tagText2);
                                    }
                                    catch { }
                                }
                                else
                                {
                                    objCheck.BackColor = Color.White;
                                }
                            }
                            break;

                        case "FlowLayoutPanel":
                            foreach (Control objControl2 in objControl.Controls)
                            {
                                string strType2 = objControl2.GetType().ToString();
                                strType2 = strType2.Substring(strType2.LastIndexOf(".") + 1);
                                switch (strType2)
                                {
                                    case "RadioButton":
                                        RadioButton objRadio = (RadioButton)objControl2;
                                        tagText = objRadio.Tag.ToString();
                                        DBText = dbArry[tagText];

                                        // Only the checked button of a group is compared, and its
                                        // Text is the value recorded; an unchecked Violet button
                                        // is neither recorded nor reset.
                                        if (objRadio.Checked)
                                        {
                                            tagText2 = objRadio.Text;
                                            if (objRadio.BackColor == Color.Violet)
                                            {

                                                if (DBText != tagText2)
                                                {
                                                    try
                                                    {
                                                        dbUpdateArry.Add(tagText, tagText2);
                                                    }
                                                    catch { }
                                                }
                                                else
                                                {
                                                    objRadio.BackColor = Color.White;
                                                }
                                            }
                                        }
                                        break;
                                }
                            }
                            break;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Deletes the selected question after refusing when it is used in a print and asking twice
        /// for confirmation. Any exception, such as having no selected row, is swallowed and
        /// nothing further happens.
        /// </summary>
        private void 問題削除ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (dataGridView1.RowCount == 0)
            {
                return;
            }
            try
            {
                int selRow = dataGridView1.SelectedRows[0].Index;
                string idMondai = dataGridView1.Rows[selRow].Cells[1].Value.ToString();

                // The same 2 is passed to both delete calls below.
                bool chk = ClsDB.IsQuestionUsedInPrints(strID, idMondai, 2);
                if (chk)
                {
                    MessageBox.Show("この問題は既にプリントに使用されているので削除できません！");
                    return;
                }

                DialogResult result = MessageBox.Show("選択した問題を削除しますか？", "問題削除",
        MessageBoxButtons.YesNo,
        MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    result = MessageBox.Show("本当に削除しますか？", "問題削除",
        MessageBoxButtons.YesNo,
        MessageBoxIcon.Question);
                    if (result == DialogResult.Yes)
                    {
                        // Files are removed before the database rows, and then the bound
                        // DataRowView is deleted so the grid drops the row without reloading.
                        DeleteWord(strID, idMondai);
                        ClsDB.DeleteQuestion(strID, idMondai, 2);
                        ClsDB.DeleteQuestionList(strID, idMondai, 2);
                        // The count is taken before the row is removed. More than one row means
                        // another remains to preview; otherwise the preview is blanked.
                        int iRecordCount = dataGridView1.RowCount;
                        ((System.Data.DataRowView)dataGridView1.Rows[selRow].DataBoundItem).Delete();
                        if (iRecordCount > 1)
                        {
                            int currentrowindex = dataGridView1.CurrentRow.Index;
                            try
                            {
                                // If previewing the row that becomes current fails, the preview
                                // also falls back to the blank image.
                                MondaiPreView(dataGridView1.Rows[currentrowindex].Cells[1].Value.ToString());
                            }
                            catch
                            {
                                pictureBox1.Image = Resources.blank;
                            }
                        }
                        else
                        {
                            pictureBox1.Image = Resources.blank;
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Deletes the question's files from its save folder, the path from ClsDB.GetPathNameNew
        /// joined with ClsDB.GetSaveFolder for the id. Every failure is swallowed, so a missing
        /// folder deletes nothing and shows nothing.
        /// </summary>
        void DeleteWord(string kyokaID, string mondaiID)
        {
            try
            {
                bool my_flg = ClsDB.IsMyMondai(kyokaID, mondaiID, 2);
                string strTmp1 = ClsDB.GetPathNameNew(kyokaID, "question", my_flg);
                string strPath = ClsDB.GetSaveFolder(mondaiID);
                strPath = strTmp1 + "\\" + strPath;

                string strMask = strPath + "\\" + mondaiID + "-*";

                String strUserName = Environment.UserDomainName + "\\" + Environment.UserName;

                // The pattern matches names that start with the id and a hyphen: for id "123" it
                // takes "123-1.docx" but not "1234-1.docx".
                foreach (var fileDel in Directory.GetFiles(strPath + "\\", mondaiID + "-*"))
                {
                    try
                    {
                        // Full control for the current domain user is added to each file before it
                        // is deleted; a file that fails either step is skipped and the remaining
                        // files are still processed.
                        ClsWord.AddFileSecurity(fileDel, strUserName, FileSystemRights.FullControl, AccessControlType.Allow);
                        File.Delete(fileDel);
                    }
                    catch { }
                }
            }
            catch { }
        }

        /// <summary>
        /// Exports the ticked grid rows to a CSV file the user chooses, writing the header and one
        /// MakeCsv call per ticked row. It also calls CopyData for rows whose my_flg column reads
        /// "収録データ". Both receive the folder of the chosen CSV file.
        /// </summary>
        private void buttonCsvOut_Click(object sender, EventArgs e)
        {


            // Several quoted header fields contain '\n', so their column titles span two lines
            // within one CSV cell, and the quotes keep each as one field. The header ends with the
            // ID column followed by three empty columns.
            string strHeder = "教科・科目,領域,学校種," + '"' + "収録冊子" + '\n'
                        + "（年度）" + '"' + "," + '"' + "収録冊子" + '\n'
                        + "（分類）" + '"' + "," + '"' + "収録冊子" + '\n'
                        + "（名称）" + '"' + ",ページ," + '"' + "問題種リスト選択用" + '\n'
                        + "（変更不可）" + '"' + "," + '"' + "問題種" + '\n'
                        + "（変更可）" + '"' + ",問題番号," + '"' + "学年・教科・科目" + '\n'
                        + "（指導要領）" + '"' + "," + '"' + "著作権" + '\n'
                        + "（二次利用）" + '"' + ",ファイル名,問題タイトル,カテゴリー,型," + '"' + "備考" + '\n'
                        + "（キーワード検索）" + '"' + ",難易度,登録年月日,更新日,問題著作者,著作権備考,データ入力者," + '"' + "図版・写真" + '\n'
                        + "作成者" + '"' + ",ID,,,";

            string strFilePath = "";
            string outPutDirName = "";
            string strName;
            // "MATH" selects the mathematics file name; every other strID gets the science name.
            if (strID == "MATH")
            {
                strName = "数学_問題DB.csv";
            }
            else
            {
                strName = "理科_問題DB.csv";
            }
            SaveFileDialog sfd = saveFileDialog1;

            sfd.FileName = strName;
            sfd.InitialDirectory = @"C:\";
            sfd.Filter =
                "CSVファイル(*.CSV)|*.CSV|すべてのファイル(*.*)|*.*";
            sfd.FilterIndex = 1;
            //タイトルを設定する
            sfd.Title = "CSVファイルの名前を指定してください";
            //ダイアログボックスを閉じる前に現在のディレクトリを復元するようにする
            sfd.RestoreDirectory = true;
            //既に存在するファイル名を指定したとき警告する
            //デフォルトでTrueなので指定する必要はない
            sfd.OverwritePrompt = true;
            //存在しないパスが指定されたとき警告を表示する
            //デフォルトでTrueなので指定する必要はない
            sfd.CheckPathExists = true;
            // Cancelling leaves strFilePath empty, and the method returns before any file is
            // created.
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                strFilePath = sfd.FileName;

            }
            if (strFilePath == "") return;
            // カーソル表示を「砂時計」に変更
            this.Refresh();
            Cursor preCursor = Cursor.Current;

            Cursor.Current = Cursors.WaitCursor;

            // The directory of the chosen file is what MakeCsv and CopyData receive as the output
            // folder.
            outPutDirName = Path.GetDirectoryName(strFilePath);

            // The file is written in Shift_JIS, replacing any existing file. It is closed and the
            // cursor restored even when a row fails.
            StreamWriter sw = new StreamWriter(strFilePath, false, Encoding.GetEncoding("shift_jis"));
            try
            {
                sw.WriteLine(strHeder);
                for (int i = 0; i < dataGridView1.Rows.Count; i++)
                {
                    // Only rows whose check box is ticked are written.
                    if (true.Equals(dataGridView1[0, i].Value))
                    {
                        // Cells[1] holds the question id, the same column the update and delete
                        // code reads.
                        string strNumber = dataGridView1.Rows[i].Cells[1].Value.ToString();
                        MakeCsv(sw, strNumber, outPutDirName);
                        // Rows whose my_flg text is anything other than the literal below get only
                        // their CSV line.
                        string myMondaiType = dataGridView1.Rows[i].Cells["my_flg"].Value.ToString();
                        if (myMondaiType == "収録データ")
                        {
                            CopyData(strNumber, outPutDirName);
                        }
                    }
                }
            }
            finally
            {
                sw.Close();
                Cursor.Current = preCursor;
            }
            // Shown only when no exception has escaped the loop.
            MessageBox.Show("CSVファイル書き出し完了！");
        }
    }
}
