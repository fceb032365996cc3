using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Drawing;
using System.Windows.Forms;

namespace CalriTix.UserForms
{
    /// <summary>
    /// プロパティ入力項目の選択・設定用フォーム
    /// </summary>
    public partial class Form_PropatyMnt : Form
    {
        /// <summary>
        /// 教科ID
        /// </summary>
        string strKyokaID = null;

        /// <summary> 登録データ退避用</summary>
        Dictionary<string, string> dbArry;
        /// <summary> 更新データ退避用</summary>
        Dictionary<string, string> dbUpdateArry;

        /// <summary>
        /// Starts true and stays true until Load has bound and selected the subject combo, so the
        /// change handler ignores selections made during Load.
        /// </summary>
        private bool LoadFlag = true;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Form_PropatyMnt()
        {
            InitializeComponent();

        }

        /// <summary>
        /// ロード
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form_PropatyMnt_Load(object sender, EventArgs e)
        {
            // Both dictionaries are created here, not at construction, so every handler that reads
            // them relies on Load having run first.
            dbArry = new Dictionary<string, string>();
            dbUpdateArry = new Dictionary<string, string>();

            // Set again before binding: the DataSource assignment and the selection at 465 can
            // raise SelectedIndexChanged, which must not save the subject or reload the lists yet.
            LoadFlag = true;
            //教科一覧のコンボボックスセット
            DataTable dt = CalriTix.MyClass.ClsDB.GetDataSetTextBooks();
            // Binding replaces the item list built in the designer with the rows of this table.
            comboBox_DataSelect.DataSource = dt;
            comboBox_DataSelect.DisplayMember = "title";
            // The code column becomes SelectedValue, which the change handler copies into
            // strKyokaID.
            comboBox_DataSelect.ValueMember = "code";

            // The stored subject name chooses the initial combo entry, while strKyokaID comes from
            // its own stored id, so the lists below follow the stored id even if the name is not
            // found.
            string kyokanm = CalriTix.MyClass.ClsDB.GetKyoka();
            strKyokaID = CalriTix.MyClass.ClsDB.GetKyokaID();
            // FindString returns the index of the first entry whose display text starts with
            // kyokanm, or -1 when none does, which leaves the combo with no selection.
            comboBox_DataSelect.SelectedIndex = comboBox_DataSelect.FindString(kyokanm);
            // Cleared only after the initial selection, so from here on user choices reach
            // comboBox_DataSelect_SelectedIndexChanged.
            LoadFlag = false;

            // Both lists are filled from the database named by strKyokaID as read at 464.
            SetKihonKomoku();
            SetTuikaKoumoku();

            // Shows the row named "学年" as a basic item; if no row has that name, SetItems fills
            // the controls with its default values.
            SetItems("学年", 1);
            
        }

        /// <summary>
        /// 基本項目セット
        /// </summary>
        private void SetKihonKomoku()
        {
            //教科DBの接続文字列を取得
            string pathKyoka = CalriTix.MyClass.ClsDB.GetConnectStringKyoka(strKyokaID);

            // A fresh DataSet on each call, so earlier results never mix with this one.
            DataSet ds = new DataSet("KihonData");
            SqlCeDataAdapter adapter;

            DataTable dtKihon = null;

            //教科DBに接続
            using (SqlCeConnection cnKyoka = new SqlCeConnection(pathKyoka))
            {
                //接続エラー
                try
                {
                    // Each call opens its own connection and closes it before the list is filled.
                    cnKyoka.Open();
                    //基本項目を取得
                    string strSql = "SELECT * FROM property_types WHERE (basic = 1) ORDER BY sort";
                    // Only basic=1 rows, ordered by sort, so the list order follows the sort
                    // column.
                    adapter = new SqlCeDataAdapter(strSql, cnKyoka);
                    adapter.Fill(ds, "Kihon");
                    dtKihon = ds.Tables["Kihon"];

                }
                catch (SqlCeException ex)
                {
                    // The error is shown and dtKihon stays null.
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cnKyoka != null)
                    {
                        // The using block also disposes the connection, after this Close.
                        cnKyoka.Close();
                    }
                }

                // If the query threw, dtKihon is still null and the list stays empty.
                if (dtKihon != null && dtKihon.Rows.Count > 0)
                {
                    for (int i = 0; i < dtKihon.Rows.Count; i++)
                    {
                        // Only the name is kept in the list; SetItems later finds the row again by
                        // this name, so the name is the sole link between an entry and its row.
                        listBox1.Items.Add(dtKihon.Rows[i]["name"].ToString());
                    }
                    // Highlights the first entry but loads nothing: listBox1_SelectedIndexChanged
                    // is empty and rows are loaded only on Click.
                    listBox1.SelectedIndex = 0;
                }
            }

        }
        /// <summary>
        /// 追加項目セット
        /// </summary>
        private void SetTuikaKoumoku()
        {
            //教科DBの接続文字列を取得
            string pathKyoka = CalriTix.MyClass.ClsDB.GetConnectStringKyoka(strKyokaID);

            DataSet ds = new DataSet("TuikaData");
            SqlCeDataAdapter adapter;

            DataTable dtTuika = null;

            //教科DBに接続
            using (SqlCeConnection cnKyoka = new SqlCeConnection(pathKyoka))
            {
                //接続エラー
                try
                {
                    cnKyoka.Open();
                    //追加項目を取得
                    string strSql = "SELECT * FROM property_types WHERE (basic = 2) ORDER BY sort";
                    adapter = new SqlCeDataAdapter(strSql, cnKyoka);
                    adapter.Fill(ds, "Tuika");
                    dtTuika = ds.Tables["Tuika"];

                }
                catch (SqlCeException ex)
                {
                    // On error dtTuika stays null and listBox2 stays empty.
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cnKyoka != null)
                    {
                        cnKyoka.Close();
                    }
                }

                // An empty result leaves listBox2 with no entries and no selection.
                if (dtTuika != null && dtTuika.Rows.Count > 0)
                {
                    for (int i = 0; i < dtTuika.Rows.Count; i++)
                    {
                        // As in SetKihonKomoku, entries are names only and SetItems looks rows up
                        // by name.
                        listBox2.Items.Add(dtTuika.Rows[i]["name"].ToString());
                    }
                    // Highlights the first entry without loading it into the editing controls.
                    listBox2.SelectedIndex = 0;
                }

            }

        }

        /// <summary>
        /// 教科項目名を選択
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBox_DataSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips the events raised while Load binds and selects the combo.
            if (LoadFlag == false)
            {
                // SelectedValue is the code column, so every later query opens the newly chosen
                // database.
                strKyokaID = comboBox_DataSelect.SelectedValue.ToString();

                string kyokanm = comboBox_DataSelect.Text;
                if (kyokanm.Contains("数学"))
                {
                    Globals.ThisAddIn.kyoukaSentaku = 1;
                }
                else
                {
                    Globals.ThisAddIn.kyoukaSentaku = 2;
                }
                //教科の設定保存
                string id = comboBox_DataSelect.SelectedValue.ToString();
                // Saves the chosen title and id, which Load reads back through GetKyoka and
                // GetKyokaID the next time the form opens.
                CalriTix.MyClass.ClsDB.KyokaSave(comboBox_DataSelect.Text, id);

                // Cleared first because SetKihonKomoku and SetTuikaKoumoku only add entries.
                listBox1.Items.Clear();
                SetKihonKomoku();

                // Same clearing for the added-items list before it is refilled.
                listBox2.Items.Clear();
                SetTuikaKoumoku();

                //デフォルトで一項目目選択
                SetItems("学年", 1);
            }
        }

        /// <summary>
        /// 基本項目を選択
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 基本項目クリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listBox1_Click(object sender, EventArgs e)
        {
            // Click also fires when the empty part of the list is clicked with nothing selected,
            // and SelectedIndex is then -1.
            if (listBox1.SelectedIndex < 0)
            {
                return;
            }

            string strName = listBox1.SelectedItem.ToString();
            // sw 1 makes SetItems lock delete, sort and format for a basic item.
            SetItems(strName, 1);

            return;
        }

        /// <summary>
        /// 追加項目クリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listBox2_Click(object sender, EventArgs e)
        {
            // Same guard as listBox1_Click for a click with no selection.
            if (listBox2.SelectedIndex < 0)
            {
                return;
            }
            string strName = listBox2.SelectedItem.ToString();
            // sw 2 makes SetItems enable delete, sort and format for an added item.
            SetItems(strName, 2);

            return;

        }

        /// <summary>
        /// 選択した項目の表示編集画面に詳細をセット
        /// </summary>
        private void SetItems(string strName,int sw)
        {
            // These defaults are what the controls show when no row has the given name: text
            // input, distribution on, sort 0, auth "0".
            string ID = "";
            string strDisplay = "";
            string strKeishiki = "1";
            string strSelection = "";
            string strDefault = "";
            string strHaifu = "1";
            string strSeq = "0";
            string strAuth = "0";

            // Cleared so that dbArry describes only this item; MarkUpdated compares against it and
            // DBUpdate and buttonDelete_Click read id and auth from it.
            dbArry.Clear();
            //全て無地にする
            ClearControl();
            
            //教科DBの接続文字列を取得
            string pathKyoka = CalriTix.MyClass.ClsDB.GetConnectStringKyoka(strKyokaID);
                       
            // The query result is read into a fresh DataSet on each call.
            DataSet ds = new DataSet("TuikaData");
            SqlCeDataAdapter adapter;

            DataTable dtTuika = null;

            //教科DBに接続
            using (SqlCeConnection cnKyoka = new SqlCeConnection(pathKyoka))
            {
                //接続エラー
                try
                {
                    cnKyoka.Open();
                    //選択項目を取得
                    string strSql = "SELECT * FROM property_types WHERE name = @NAME";
                    adapter = new SqlCeDataAdapter(strSql, cnKyoka);
                    adapter.SelectCommand.Parameters.Add(new SqlCeParameter("@NAME", strName));
                    // Fill opens nothing itself here because the connection is already open.
                    adapter.Fill(ds, "Tuika");
                    dtTuika = ds.Tables["Tuika"];

                }
                catch (SqlCeException ex)
                {
                    // On error the defaults above are shown and recorded.
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cnKyoka != null)
                    {
                        cnKyoka.Close();
                    }
                }

                // With no matching row the defaults stay in place but are still recorded in dbArry
                // below.
                if (dtTuika != null && dtTuika.Rows.Count > 0)
                {
                    // ToString on a DBNull column value gives an empty string, so null columns
                    // show as empty text.
                    ID = dtTuika.Rows[0]["id"].ToString();
                    strDisplay = dtTuika.Rows[0]["memo"].ToString();
                    strKeishiki = dtTuika.Rows[0]["input_method"].ToString();
                    strSelection = dtTuika.Rows[0]["input_option"].ToString();
                    strDefault = dtTuika.Rows[0]["default"].ToString();
                    strHaifu = dtTuika.Rows[0]["distribution"].ToString();
                    strSeq = dtTuika.Rows[0]["sort"].ToString();
                    strAuth = dtTuika.Rows[0]["auth"].ToString();
                }

                // Dictionary.Add throws on a key already present; the empty catch keeps the first
                // value for that key.
                try
                {
                    // id and auth have no control; every other key recorded here matches the Tag
                    // of a Panel2 control so MarkUpdated can look it up by Tag.
                    dbArry.Add("id", ID);
                }
                catch { }

                try
                {
                    dbArry.Add("auth", strAuth);
                }
                catch { }

                //プロパティ項目名
                this.textBoxName.Text = strName;
                try
                {
                    // The read-only name box is recorded too, so MarkUpdated compares it like any
                    // other text box.
                    dbArry.Add("name", strName);
                }
                catch { }

                //表示項目名
                this.textBoxDisplay.Text = strDisplay;
                try
                {
                    // Stored under "memo", the Tag of textBoxDisplay.
                    dbArry.Add("memo", strDisplay);
                }
                catch { }

                //初期値
                this.textBoxDefault.Text = strDefault;
                try
                {
                    // Stored under "default", the Tag of textBoxDefault; DBUpdate writes it as
                    // [default].
                    dbArry.Add("default", strDefault);
                }
                catch { }


                //並び順
                this.textBoxSeq.Text = strSeq;
                try
                {
                    // Stored under "sort", the Tag of textBoxSeq.
                    dbArry.Add("sort", strSeq);
                }
                catch { }

                //配布フラグ
                if (strHaifu == "1")
                {
                    // Only the text "1" checks the box.
                    this.checkBoxHaifu.Checked = true;
                }
                else
                {
                    this.checkBoxHaifu.Checked = false;
                    // Any other value, such as "0", "" or "2", is recorded as "0", the value
                    // MarkUpdated computes for an unchecked box, so an untouched box never counts
                    // as changed.
                    strHaifu = "0";
                }

                try
                {
                    dbArry.Add("distribution", strHaifu);
                }
                catch { }

                //形式
                //Selection=2、Bool=4
                if (strKeishiki == "2")
                {
                    // Format code "2" shows the choices box.
                    this.labelSentaku.Visible = true;
                    this.textBoxSentaku.Visible = true;

                    // Setting the index also raises comboBoxKeisiki_SelectedIndexChanged, which
                    // sets the same visibility.
                    this.comboBoxKeisiki.SelectedIndex = 1;

                    //選択肢
                    string[] rval = strSelection.Split('|');
                    string strOut = "";
                    // Stored choices are separated by '|'; each becomes one line followed by
                    // Environment.NewLine, so "A|B" becomes "A", newline, "B", newline.
                    for (int j = 0; j < rval.Length; j++)
                    {
                        strOut = strOut + rval[j] + Environment.NewLine;
                    }
                    this.textBoxSentaku.Text = strOut;
                    try
                    {
                        // dbArry holds the same multi-line text the box shows, so an untouched box
                        // compares equal; DBUpdate turns lines back into '|'.
                        dbArry.Add("input_option", strOut);
                    }
                    catch { }


                }
                else
                {
                    // Any other format hides and empties the choices box.
                    this.labelSentaku.Visible = false;
                    this.textBoxSentaku.Visible = false;
                    this.textBoxSentaku.Text = "";

                    // Code "4" selects the checkbox entry; any other code, including "1" and an
                    // empty value, selects text input.
                    if (strKeishiki == "4")
                    {
                        this.comboBoxKeisiki.SelectedIndex = 2;
                    }
                    else
                    {
                        this.comboBoxKeisiki.SelectedIndex = 0;
                    }

                    // Recorded as empty so the empty, hidden choices box compares equal in
                    // MarkUpdated.
                    dbArry.Add("input_option", "");

                }
                // Taken from the combo after the index is set, so it is the entry text for the
                // code read above, such as "チェックボックス" for "4".
                dbArry.Add("input_method", this.comboBoxKeisiki.Text);
            }

            //基本項目
            if (sw == 1)
            {
                // ClearControl ran above while these flags still held the previous item's state,
                // so it judged read-only and enabled state by that item.
                this.buttonDelete.Enabled = false;
                this.textBoxSeq.ReadOnly = true;
                this.comboBoxKeisiki.BackColor = Color.Lavender;
                this.comboBoxKeisiki.Enabled = false;

            }
            else
            {
                // Added items may be deleted and may change sort and format.
                this.buttonDelete.Enabled = true;
                this.textBoxSeq.ReadOnly = false;
                this.comboBoxKeisiki.Enabled = true;
                this.comboBoxKeisiki.BackColor = Color.White;
            }

            // Every item load returns to update mode, so clicking a list entry after pressing
            // 新規項目追加 drops the unsaved new entry.
            this.buttonUpdate.Text = "更　新";
            this.textBoxName.ReadOnly = true;
            // The name stays read-only in update mode; only buttonAddNew_Click makes it editable.
            this.textBoxName.BackColor = Color.Lavender;

            return;
                        
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonUpdate_Click(object sender, EventArgs e)
        {
            //一時保存用配列初期化
            dbUpdateArry.Clear();

            //更新のとき変更されたボタンを取得
            if (this.buttonUpdate.Text == "更　新")
            {
                // Only update mode marks changes; in add mode dbUpdateArry stays empty and the
                // check below is skipped by its caption condition.
                MarkUpdated();
            }

            // An update with no control differing from dbArry writes nothing.
            if (dbUpdateArry.Count == 0 && this.buttonUpdate.Text == "更　新")
            {
                MessageBox.Show("データが変更されていません！");
                return;
            }

            //並び順のエラーチェック
            if (this.textBoxSeq.Text.Length > 0)
            {
                try
                {
                    // Both failure paths below focus the sort box and return before any
                    // confirmation.
                    int seq = int.Parse(this.textBoxSeq.Text);
                    // Sort must be an integer from 0 to 99; parse failure and out-of-range input
                    // get the same message. An empty box is refused below, as DBAddNew does.
                    if (seq < 0 || seq > 99)
                    {
                        MessageBox.Show("並び順が間違っています！");
                        this.textBoxSeq.Focus();
                        return;
                    }
                }
                catch
                {
                    // Catches the FormatException and OverflowException that int.Parse can throw.
                    MessageBox.Show("並び順が間違っています！");
                    this.textBoxSeq.Focus();
                    return;
                }
            }
            else
            {
                MessageBox.Show("並び順を入力してください！");
                this.textBoxSeq.Focus();
                return;
            }

            // The default message names the red controls that MarkUpdated coloured.
            string strMessage = "赤く表示された項目が更新されます。更新しますか？";
            if (this.buttonUpdate.Text == "登　録")
            {
                strMessage = "データベースに登録しますか？";
            }

            //更新確認メッセージ
            DialogResult ret = MessageBox.Show(strMessage, "確認", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        
            //更新実行
            if (ret == DialogResult.Yes)
            {
                // Result codes: 0 written, -1 no id or no new id, -2 a SqlCeException, -9 an input
                // error the callee has already shown.
                int flag = 0;

                //更新
                if (this.buttonUpdate.Text == "更　新")
                {
                    flag = DBUpdate();
                }
                //新規登録
                else
                {
                    flag = DBAddNew();
                }
            
                //入力エラー
                if (flag == -9)
                {
                    // DBAddNew has already shown its message and focused the control.
                    return;
                }

                //SQLServerCeにエラー
                if (flag == 0)
                {
                    // Only a 0 result counts as written.
                    MessageBox.Show("データベースに書き込みました！");
                }
                else
                {
                    MessageBox.Show("データベース書き込みに失敗しました！");
                    // Returning here leaves the marks and entered values as they are, so the user
                    // can try again.
                    return;
                }

                //全て無地にする
                ClearControl();
                // Only the added-items list is reloaded; the editing controls keep the values just
                // written.
                this.listBox2.Items.Clear();
                this.SetTuikaKoumoku();
            }
        }

        /// <summary>
        /// 更新のとき変更された箇所をマーク
        /// </summary>
        private void MarkUpdated()
        {
            // Holds the Tag of the last text box reached, so the outer catch can name it.
            string strKey = "";

            try
            {

                string strType; //コントロールの型名
                string text;// コントロールのTag(列名)
                // Only Panel2 is scanned; labels there have Tags too but match no case below, and
                // buttons fall through the same way.
                foreach (Control ctrl in this.splitContainer1.Panel2.Controls)
                {
                    // The full type name is cut after its last dot, so
                    // "System.Windows.Forms.TextBox" becomes "TextBox"; a subclass of TextBox
                    // would not match.
                    strType = ctrl.GetType().ToString(); //()内は型
                    strType = strType.Substring(strType.LastIndexOf(".") + 1); //型名だけを取り出す

                    switch (strType)
                    {
                        case "TextBox":         //テキストボックスのとき。
                            TextBox txtObj = (TextBox)ctrl;
                            // The Tag is the column name, which is also the dbArry key.
                            text = txtObj.Tag.ToString();
                            strKey = text;

                            try
                            {
                                // The indexer throws when dbArry has no such key, and the catch
                                // below then skips this control.
                                string old = dbArry[text];
                                if (old != txtObj.Text)
                                {
                                    //マーク
                                    txtObj.BackColor = Color.OrangeRed;
                                    
                                    try
                                    {
                                        // The raw box text is stored; DBUpdate converts choices
                                        // text before writing.
                                        dbUpdateArry.Add(text, txtObj.Text);
                                    }
                                    catch { }
                                }
                                else
                                {
                                    // Unchanged controls turn white, including read-only ones;
                                    // SetItems sets the name box back to Lavender on the next item
                                    // load.
                                    txtObj.BackColor = Color.White;
                                }
                            }
                            catch { }
                            break;
                        case "ComboBox":

                            // comboBoxKeisiki is the one ComboBox in Panel2.
                            ComboBox cboObj = (ComboBox)ctrl;

                            text = cboObj.Tag.ToString();
                            
                            try
                            {
                                string old = dbArry[text];
                                // The combo is compared by its display text, such as "選択", which
                                // SetItems keeps; a change is written as its code (1, 2 or 4), as
                                // DBAddNew writes it.
                                if (old != cboObj.Text)
                                {
                                    //マーク
                                    cboObj.BackColor = Color.OrangeRed;
                                    
                                    try
                                    {
                                        dbUpdateArry.Add(text, new[] { "1", "2", "4" }[cboObj.SelectedIndex]);
                                    }
                                    catch { }
                                }
                                else
                                {
                                    cboObj.BackColor = Color.White;
                                }
                            }
                            catch { }
                            break;

                        case "CheckBox":

                            // checkBoxHaifu is the one CheckBox in Panel2.
                            CheckBox cbObj = (CheckBox)ctrl;

                            text = cbObj.Tag.ToString();

                            try
                            {
                                // Checked becomes "1" and unchecked "0", the same values SetItems
                                // records.
                                string old = dbArry[text];
                                string New = "";
                                if (cbObj.Checked)
                                {
                                    New = "1";
                                }
                                else
                                {
                                    New = "0";
                                }

                                // Compared as strings, so a recorded "0" and an unchecked box
                                // count as equal.
                                if (old != New)
                                {
                                    //マーク
                                    cbObj.BackColor = Color.OrangeRed;
                                    
                                    try
                                    {
                                        // The stored "1" or "0" is written by DBUpdate as a
                                        // number.
                                        dbUpdateArry.Add(text, New);
                                    }
                                    catch { }
                                }
                                else
                                {
                                    cbObj.BackColor = Color.White;
                                }

                            }
                            catch { }
                            break;

                    }
                }
            }
            catch (Exception ex)
            {
                // strKey is set only in the TextBox case, so the message names the last text box
                // reached.
                MessageBox.Show(strKey + "--" + ex.Message);
            }

        }

        /// <summary>
        /// コントロール上の色を白に戻す
        /// </summary>
        private void ClearControl()
        {
            // Same type-name matching as MarkUpdated.
            string strType; //コントロールの型名

            try
            {
                foreach (Control ctrl in splitContainer1.Panel2.Controls)
                {
                    strType = ctrl.GetType().ToString();
                    strType = strType.Substring(strType.LastIndexOf(".") + 1);
                       
                    switch (strType)
                    {
                        case "TextBox":         //テキストボックスのとき。
                            TextBox txtObj = (TextBox)ctrl;

                            // Only red, editable text boxes return to white; read-only ones keep
                            // whatever colour they had.
                            if (txtObj.BackColor == Color.OrangeRed && txtObj.ReadOnly==false)
                            {
                                txtObj.BackColor = Color.White;
                            }
                             
                            break;
                        case "ComboBox":

                            ComboBox cboObj = (ComboBox)ctrl;

                            // A disabled combo keeps a red mark, as a basic item's combo does
                            // after SetItems disables it.
                            if (cboObj.BackColor == Color.OrangeRed && cboObj.Enabled == true)
                            {
                                cboObj.BackColor = Color.White;
                            }
                            
                            break;

                        case "CheckBox":

                            CheckBox cbObj = (CheckBox)ctrl;

                            // Same rule for the distribution checkbox.
                            if (cbObj.BackColor == Color.OrangeRed && cbObj.Enabled == true)
                            {
                                cbObj.BackColor = Color.White;
                            }
                            
                            break;

                    }
                }

            }
            catch { }
        }

        /// <summary>
        /// 新規項目追加ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonAddNew_Click(object sender, EventArgs e)
        {
            //表示クリア
            AllClear();

            //教科DBの接続文字列を取得
            string pathKyoka = CalriTix.MyClass.ClsDB.GetConnectStringKyoka(strKyokaID);

            // 25 is used when the table is empty or the query fails.
            string maxSeq = "25";

            //教科DBに接続
            using (SqlCeConnection cnKyoka = new SqlCeConnection(pathKyoka))
            {
                //接続エラー
                try
                {
                    cnKyoka.Open();
                    // The new sort defaults to one past the highest sort in the table.
                    string strSql = "SELECT Max(sort) FROM property_types";
                    SqlCeCommand Selectcmd = new SqlCeCommand(strSql, cnKyoka);

                    object obj = Selectcmd.ExecuteScalar();
                    // Max over an empty table returns DBNull rather than null.
                    if (obj == DBNull.Value)
                    {
                        maxSeq = "25";
                    }
                    else
                    {
                        // The result is unboxed as int; for example, a highest sort of 30 gives
                        // "31", and 99 gives 100, which buttonUpdate_Click refuses until 0 to 99
                        // is entered.
                        int iSeq = (int)obj + 1;
                        maxSeq = iSeq.ToString();
                    }

                }
                catch (SqlCeException ex)
                {
                    // After an error the placeholder values below are still shown and maxSeq stays
                    // "25".
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cnKyoka != null)
                    {
                        cnKyoka.Close();
                    }
                }

            }

            //ボタン表示など
            this.textBoxName.ReadOnly = false;
            // Only in add mode can the name be edited.
            this.textBoxName.BackColor = Color.White;

            // Placeholder names the user is meant to replace; DBAddNew refuses them only if a row
            // already uses that name.
            this.textBoxName.Text = "新規項目名";
            this.textBoxDisplay.Text = "新規項目名";

            this.comboBoxKeisiki.Enabled = true;
            this.comboBoxKeisiki.BackColor = Color.White;
            // Text input is the default format, which also hides the choices box through
            // comboBoxKeisiki_SelectedIndexChanged.
            this.comboBoxKeisiki.SelectedIndex = 0;

            this.textBoxDefault.Text = null;
            this.checkBoxHaifu.Checked = false;
            this.textBoxSeq.Text = maxSeq;

            // The caption is the mode flag: buttonUpdate_Click and DBAddNew compare this exact
            // text, full-width space included, to choose between insert and update.
            this.buttonUpdate.Text = "登　録";

        }

        /// <summary>
        /// 表示用クリア
        /// </summary>
        private void AllClear()
        {
            this.textBoxName.Text = null;
            this.textBoxDisplay.Text = null;
            // SelectedIndexChanged fires only if the index actually changes, so an already-hidden
            // choices box stays hidden.
            this.comboBoxKeisiki.SelectedIndex = 0;
            this.textBoxDefault.Text = null;
            this.checkBoxHaifu.Checked = false;
            this.textBoxSeq.Text = null;
            // dbArry is left untouched; only the controls are emptied.
            this.textBoxSentaku.Text = null;
        }

        /// <summary>
        /// 形式コンボボックス変更時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxKeisiki_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 1 is "選択"; this runs for user changes and for the assignments in SetItems,
            // AllClear and buttonAddNew_Click.
            if (this.comboBoxKeisiki.SelectedIndex == 1)
            {
                this.labelSentaku.Visible = true;
                this.textBoxSentaku.Visible = true;
            }
            else
            {
                this.labelSentaku.Visible = false;
                this.textBoxSentaku.Visible = false;
            }

        }

        /// <summary>
        /// DB更新
        /// </summary>
        private int DBUpdate()
        {
            int rtn = 0;

            string ID = "";
            try
            {
                // The indexer throws when SetItems has not recorded an id, and the method then
                // returns -1.
                ID = dbArry["id"];
            }
            catch { return -1; }

            //教科DBの接続文字列を取得
            string pathKyoka = CalriTix.MyClass.ClsDB.GetConnectStringKyoka(strKyokaID);

            //教科DBに接続
            using (SqlCeConnection cnKyoka = new SqlCeConnection(pathKyoka))
            {
                cnKyoka.Open();

                //SQL文を作成
                //接続エラー
                try
                {
                    // The SET list is built only from the columns MarkUpdated found changed.
                    string strSql = "UPDATE property_types SET ";
                    List<SqlCeParameter> valueParameters = new List<SqlCeParameter>();
                    // Numbers the text parameters @P0, @P1 and so on in the order the changes are
                    // read.
                    int pIndex = 0;
                    foreach (KeyValuePair<string, string> pair in this.dbUpdateArry)
                    {
                        string key = pair.Key;
                        string val = pair.Value;

                        if (key == "input_option")
                        {
                            // Choices text is converted back: "A\r\nB\r\n" loses its \r to give
                            // "A\nB\n", then "A|B|", and the trailing '|' is cut to give "A|B".
                            val = val.Replace("\r", "").Replace("\n", "|");
                            //最後の|を取る
                            if (val.Length > 0 && val.LastIndexOf("|") == val.Length - 1)
                            {
                                val = val.Substring(0, val.Length - 1);
                            }
                        }

                        //数字項目は引用符なし、文字項目はパラメータで渡す
                        if (key == "input_method" || key == "distribution" || key=="sort")
                        {
                            // These three are written as literal text: input_method is "1", "2" or
                            // "4" from MarkUpdated, distribution is "1" or "0", and sort was
                            // checked to be 0 to 99; for example sort 12 gives "sort = 12,".
                            strSql += key + " = " + val + ",";
                        }
                        else
                        {
                            string pName = "@P" + pIndex.ToString();
                            pIndex++;
                            // Names are bracketed, as the INSERT does for [default]; memo then
                            // default gives "[memo] = @P0,[default] = @P1,".
                            strSql += "[" + key + "] = " + pName + ",";
                            valueParameters.Add(new SqlCeParameter(pName, val));
                        }

                        //配布用を切り替えたときは、検索フラグ、検索用フラグもチェンジする。
                        if (key == "distribution")
                        {
                            // Turning distribution on sets regist and search to 1 and seq to the
                            // current sort text; turning it off zeroes all three. The seq value is
                            // read from the box, which buttonUpdate_Click has checked.
                            if (val == "1")
                            {
                                strSql += " regist = 1, search = 1,";
                                strSql += " seq = " + this.textBoxSeq.Text + ",";
                            }
                            else
                            {
                                strSql += " regist = 0, search = 0,";
                                strSql += " seq = 0,";
                            }
                        }
                        
                    }

                    //常に変更日時を変更する、条件を追加
                    strSql += " modified = @MODIFIED";
                    //条件式
                    strSql += " WHERE id = @ID";

                    // Each SET fragment ends in a comma that the appended modified assignment
                    // closes; one memo change gives "UPDATE property_types SET [memo] = @P0,
                    // modified = @MODIFIED WHERE id = @ID".
                    SqlCeCommand cmdUpdate = new SqlCeCommand(strSql, cnKyoka);

                    //WHERE文の対象
                    List<SqlCeParameter> parameters = new List<SqlCeParameter>()
                    {
                        new SqlCeParameter("@ID",ID),
                        new SqlCeParameter("@MODIFIED",DateTime.Now),
                    };

                    // Value parameters go in before @ID and @MODIFIED; each name is distinct, so
                    // order does not change which value binds where.
                    foreach (SqlCeParameter p in valueParameters)
                    {
                        cmdUpdate.Parameters.Add(p);
                    }

                    foreach (SqlCeParameter p in parameters)
                    {
                        cmdUpdate.Parameters.Add(p);
                    }

                    // The affected row count is not read, so 0 is returned even when no row has
                    // this id.
                    cmdUpdate.ExecuteNonQuery();
                    rtn = 0;
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                    // -2 makes buttonUpdate_Click show its failure message and keep the marks.
                    rtn = -2;
                }
                finally
                {
                    if (cnKyoka != null)
                    {
                        cnKyoka.Close();
                    }
                }
            }

            return rtn;


        }

        /// <summary>
        /// 新規登録
        /// </summary>
        /// <returns></returns>
        private int DBAddNew()
        {
            //登録変数
            int rtn = 0;

            //新規IDを取得
            string strID = "";
            try
            {
                // GetMaxPropertyID handles SqlCeException itself; any other exception makes this
                // method return -1.
                strID = GetMaxPropertyID();
            }
            catch  { return -1; }

            //項目名
            string txtName = null;
            // Each input check shows its own message, focuses the control and returns -9.
            if (this.textBoxName.Text.Length == 0)
            {
                MessageBox.Show("項目名を入力してください！");
                this.textBoxName.Focus();
                return -9;
            }
            txtName = this.textBoxName.Text;
            //名称重複チェック
            int res = IsKomokuNameDupe(txtName);
            // A count above zero means a row already uses this name.
            if (res > 0)
            {
                MessageBox.Show("この項目名は既に存在しています。別の名前に変更してください！");
                this.textBoxName.Focus();
                return -9;
            }

            //表示項目名
            string txtDisplay = null;
            if (this.textBoxDisplay.Text.Length == 0)
            {
                // An empty display name reuses the item-name message.
                MessageBox.Show("項目名を入力してください！");
                this.textBoxDisplay.Focus();
                return -9;
            }
            txtDisplay = this.textBoxDisplay.Text;
            //形式
            int keishiki = 1;
            // Entry index maps to format code: 0 gives 1, 1 gives 2, and anything else, including
            // -1, gives 4.
            int selKeishiki = this.comboBoxKeisiki.SelectedIndex;
            if (selKeishiki == 0)
            {
                //テキスト
                keishiki = 1;
            }
            else if (selKeishiki == 1)
            {
                //選択
                keishiki = 2;
            }
            else
            {
                //チェックボックス
                keishiki = 4;
            }

            //初期値
            string cboDefault = "";
            // An empty default is stored as an empty string.
            if (this.textBoxDefault.Text.Length > 0)
            {
                 cboDefault = this.textBoxDefault.Text;
            }

            //配布用フラグ
            int cboHaifu = 0;
            if (this.checkBoxHaifu.Checked)
            {
                cboHaifu = 1;
            }
            else
            {
                cboHaifu = 0;
            }

            //並び順
            int cboSeq = 25;
            // Repeats the sort checks buttonUpdate_Click made, with -9 results.
            if (this.textBoxSeq.Text.Length > 0)
            {
                try
                {
                    int seq = int.Parse(this.textBoxSeq.Text);
                    if (seq < 0 || seq > 99)
                    {
                        MessageBox.Show("並び順が間違っています！");
                        this.textBoxSeq.Focus();
                        return -9;
                    }
                }
                catch
                {
                    MessageBox.Show("並び順が間違っています！");
                    this.textBoxSeq.Focus();
                    return -9;
                }
            }
            else
            {
                MessageBox.Show("並び順を入力してください！");
                this.textBoxSeq.Focus();
                return -9;
            }

            // Cannot fail here, since every parse failure above has already returned.
            cboSeq = int.Parse(this.textBoxSeq.Text);


            int TorokuFlg = 0;
            int KensakuFlg = 0;
            int HoyoukanFlg = 0;

            // DBAddNew is reached only from the add branch of buttonUpdate_Click, so this caption
            // check holds.
            if (this.buttonUpdate.Text == "登　録")
            {
                if (cboHaifu == 1)
                {
                    // Distribution on sets regist and search to 1 and seq to the sort value, the
                    // same values DBUpdate writes when distribution is switched on.
                    TorokuFlg = 1;
                    KensakuFlg = 1;
                    HoyoukanFlg = cboSeq;
                }
                else
                {
                    TorokuFlg = 0;
                    KensakuFlg = 0;
                    HoyoukanFlg = 0;
                }
            }

            //選択肢
            string strSentaku = "";
            // Choices are required only for the "選択" format; other formats store an empty string.
            if (this.comboBoxKeisiki.SelectedIndex == 1)
            {
                if (this.textBoxSentaku.Text.Length == 0)
                {
                    MessageBox.Show("選択肢を入力してください！");
                    this.textBoxSentaku.Focus();
                    return -9;
                }

                strSentaku = this.textBoxSentaku.Text;

                // Lines become '|' separated: "A\r\nB\r\n" gives "A|B|", and the trailing '|' is
                // cut below.
                strSentaku = strSentaku.Replace("\r", "").Replace("\n", "|");
                //最後の|を取る
                if (strSentaku.LastIndexOf("|") == strSentaku.Length - 1)
                {
                    strSentaku = strSentaku.Substring(0, strSentaku.Length - 1);
                }
            }
            
            //教科DBの接続文字列を取得
            string pathKyoka = CalriTix.MyClass.ClsDB.GetConnectStringKyoka(strKyokaID);

            //教科DBに接続
            using (SqlCeConnection cnKyoka = new SqlCeConnection(pathKyoka))
            {
                //トランザクション
                cnKyoka.Open();
                // A transaction is begun here; Commit follows both statements and Rollback runs on
                // a SqlCeException.
                SqlCeTransaction tran = cnKyoka.BeginTransaction();

                //接続エラー
                try
                {
                    //INSERT文
                    //auth=4でユーザ定義
                    string strTuikaSql = "INSERT INTO property_types (id, name, input_method, input_option, auth, memo, created, modified, seq, ";
                    // grid is fixed at 0; basic is 2 so the new row lists in listBox2; auth is 4
                    // so buttonDelete_Click allows deleting it.
                    strTuikaSql += " regist, search, grid, [default], distribution, basic, sort)";
                    strTuikaSql += " VALUES (@id, @name, @input_method, @input_option, @auth, @memo, @created, @modified, @seq,";
                    strTuikaSql += " @regist, @search, 0, @default, @distribution, 2, @sort)";

                    // Every value goes in as a parameter; only the column list is literal text.
                    SqlCeCommand cmdTuika = new SqlCeCommand(strTuikaSql, cnKyoka);

                    List<SqlCeParameter> ppTuika = new List<SqlCeParameter>()
                    {
                        new SqlCeParameter("@id",strID),
                        new SqlCeParameter("@name",txtName),
                        new SqlCeParameter("@input_method",keishiki),
                        new SqlCeParameter("@input_option",strSentaku),
                        new SqlCeParameter("@memo",txtDisplay),
                        new SqlCeParameter("@auth",4),
                        new SqlCeParameter("@regist",TorokuFlg),
                        new SqlCeParameter("@search",KensakuFlg),
                        new SqlCeParameter("@seq",HoyoukanFlg),
                        new SqlCeParameter("@default",cboDefault),
                        new SqlCeParameter("@distribution",cboHaifu),
                        new SqlCeParameter("@sort",cboSeq),
                        new SqlCeParameter("@modified", DateTime.Now),
                        new SqlCeParameter("@created",DateTime.Now),
                    };

                    foreach (SqlCeParameter p in ppTuika)
                    {
                        cmdTuika.Parameters.Add(p);
                    }

                    // The row is inserted before the matching GridTbl column is added.
                    cmdTuika.ExecuteNonQuery();


                    //GridTblにカラムを追加
                    string cName = "K"+strID;
                    // The column name is "K" plus the new id, for example id 1001 gives K1001;
                    // buttonDelete_Click drops the column by the same name.
                    string strAlter = "ALTER TABLE GridTbl ADD "+ cName + " nvarchar(300) ";
                    cmdTuika = new SqlCeCommand(strAlter, cnKyoka);
                    cmdTuika.ExecuteNonQuery();

                    // Commit comes only after both the insert and the ALTER TABLE have run.
                    tran.Commit();

                    rtn = 0;

                }
                catch (SqlCeException ex)
                {
                    // On a SqlCeException the transaction is rolled back and -2 is returned.
                    tran.Rollback();
                    MessageBox.Show(ex.Message);
                    rtn = -2;
                }
                finally
                {
                    if (cnKyoka != null)
                    {
                        cnKyoka.Close();
                    }
                }
            }


            // 0 tells buttonUpdate_Click to show success and reload listBox2.
            return rtn;

        }

        /// <summary>
        /// 次のプロパティIDを取得する
        /// </summary>
        private string GetMaxPropertyID()
        {
            //一時変数
            string rtn = "1001";

            //教科DBの接続文字列を取得
            string path = CalriTix.MyClass.ClsDB.GetConnectStringKyoka(strKyokaID);

            //DBに接続
            using (SqlCeConnection cn = new SqlCeConnection(path))
            {
                //接続エラー
                try
                {
                    cn.Open();

                    // The new id is one past the highest id in the table.
                    string strSql = "SELECT Max(id) FROM property_types";
                    SqlCeCommand Selectcmd = new SqlCeCommand(strSql, cn);

                    object obj = Selectcmd.ExecuteScalar();
                    // An empty table gives DBNull, and the first id is then 1001.
                    if (obj == DBNull.Value)
                    {
                        rtn = "1001";
                    }
                    else
                    {
                        // The result is unboxed as int; a highest id of 1050 gives "1051".
                        int iNum = (int)obj + 1;
                        rtn = iNum.ToString();
                    }

                }
                catch (SqlCeException ex)
                {
                    // After a SqlCeException the method still returns "1001" and DBAddNew goes on
                    // with it.
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cn != null)
                    {
                        cn.Close();
                    }
                }
            }


            return rtn;

        }

        //名称重複チェック
        private int IsKomokuNameDupe(string strName)
        {
            int rtn = 0;

            //教科DBの接続文字列を取得
            string path = CalriTix.MyClass.ClsDB.GetConnectStringKyoka(strKyokaID);

            //DBに接続
            using (SqlCeConnection cn = new SqlCeConnection(path))
            {
                //接続エラー
                try
                {
                    // Opens its own connection for the count and closes it in finally.
                    cn.Open();

                    // Counts rows with exactly this name, passed as a parameter.
                    string strSql = "SELECT Count(*) FROM property_types Where name = @NAME";
                    SqlCeCommand cmd = new SqlCeCommand(strSql, cn);

                    List<SqlCeParameter> pp = new List<SqlCeParameter>()
                    {
                        new SqlCeParameter("@NAME",strName),
                    };

                    foreach (SqlCeParameter p in pp)
                    {
                        cmd.Parameters.Add(p);
                    }

                    // COUNT(*) is unboxed as int.
                    rtn = (int)cmd.ExecuteScalar();

                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                    // An error gives 0, so DBAddNew treats the name as unused.
                    rtn = 0;
                }
                finally
                {
                    if (cn != null)
                    {
                        cn.Close();
                    }
                }
            }
            return rtn;

        }

        /// <summary>
        /// 削除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            //ユーザ定義(auth=4)以外は削除できない
            if (dbArry["auth"] != "4")
            {
                // Reached for any auth other than "4", including the "0" SetItems records when no
                // row matched.
                MessageBox.Show("デフォルトのプロパティは削除できません！");
                return;
            }

            //プロパティIDを取得する
            string strID = "";
            try
            {
                // An id missing from dbArry ends the handler without a message.
                strID = dbArry["id"];
            }
            catch { return; }

            //削除確認メッセージ
            string strMessage = "このプロパティを削除しますか？";
            // Nothing is deleted unless the user answers Yes.
            DialogResult ret = MessageBox.Show(strMessage, "確認", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            //削除実行
            if (ret == DialogResult.Yes)
            {
                //教科DBの接続文字列を取得
                string path = CalriTix.MyClass.ClsDB.GetConnectStringKyoka(strKyokaID);

                //教科DBに接続
                using (SqlCeConnection cn = new SqlCeConnection(path))
                {
                    // The row, its values and its GridTbl column are removed under one
                    // transaction, committed after all three.
                    cn.Open();

                    //トランザクション
                    SqlCeTransaction tran = cn.BeginTransaction();

                    //接続エラー
                    try
                    {
                        //SQL文を作成
                        string strSql = @"DELETE FROM property_types  
                        WHERE id = @PID";
                        // First the definition row itself.
                        SqlCeCommand cmd = new SqlCeCommand(strSql, cn);

                        //WHERE文の対象
                        List<SqlCeParameter> pp = new List<SqlCeParameter>()
                        {
                            new SqlCeParameter("@PID",strID),
                        };

                        foreach (SqlCeParameter p in pp)
                        {
                            cmd.Parameters.Add(p);
                        }

                        cmd.ExecuteNonQuery();

                        //値も削除
                        string strSql2 = @"DELETE FROM property_values  
                        WHERE type_id = @PID";
                        // Then every stored value for this type, matched by type_id.
                        SqlCeCommand cmd2 = new SqlCeCommand(strSql2, cn);

                        //WHERE文の対象
                        List<SqlCeParameter> pp2 = new List<SqlCeParameter>()
                        {
                            new SqlCeParameter("@PID",strID),
                        };

                        foreach (SqlCeParameter p in pp2)
                        {
                            cmd2.Parameters.Add(p);
                        }

                        cmd2.ExecuteNonQuery();

                        //◆GridTblの列を削除する
                        //カラム名
                        string cName = "K" + strID;
                        //SQL文を作成
                        string strSql3 = "ALTER TABLE GridTbl DROP COLUMN " + cName;
                        // Then the "K" plus id column that DBAddNew added to GridTbl.
                        SqlCeCommand cmd3 = new SqlCeCommand(strSql3, cn);
                        cmd3.ExecuteNonQuery();

                        // Commit only after all three statements have run.
                        tran.Commit();
                        MessageBox.Show("削除しました！");

                        // The list is reloaded, but the editing controls and dbArry still hold the
                        // deleted item until another item is loaded.
                        this.listBox2.Items.Clear();
                        this.SetTuikaKoumoku();

                    }
                    catch (SqlCeException ex)
                    {
                        // On a SqlCeException the transaction is rolled back and the error shown.
                        tran.Rollback();
                        MessageBox.Show(ex.Message);
                    }
                    finally
                    {
                        if (cn != null)
                        {
                            cn.Close();
                        }
                    }
                }
            }

        }


    }
}
