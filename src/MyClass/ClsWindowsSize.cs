/*
 * Stores and reads per-control window sizes in a SQL Server Compact `settings` table, and changes
 * fonts across a tree of WinForms controls. SetSize writes one row per control name, keeping the
 * width in `value` and the height in `contents` as text, and GetWidth and GetHeight read those
 * same columns back as integers. Each database method opens its own connection, so the calls need
 * no set order. The two font methods walk a control and all its descendants, matching each control
 * by its short class name and setting an "MS UI Gothic" regular font of the given size on the
 * types they handle.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using System.Data.Common;
using System.Drawing;

namespace CalriTix.MyClass
{
    /// <summary>
    /// Only static members, so no state is shared between calls except what sits in the database.
    /// </summary>
    public sealed class ClsWindowsSize
    {
        // サイズを登録する
        public static void SetSize(string cntrlName, int width, int height)
        {
            // Widths below 380 are raised before storing: a call with width 200 stores "380".
            // Height is stored as given.
            if (width < 380)
            {
                width = 380;
            }

            string connectionString = ClsDB.GetConnectString();

            using (var connection = new SqlCeConnection(connectionString))
            {

                // Any exception in this block, including from Open, is caught by the empty catch
                // below and dropped, so the caller cannot tell whether the row was written.
                try
                {
                    connection.Open();

                    const string sqlSTRING = @"SELECT Count(*) FROM settings Where name = @CONTROLNAME";

                    var command = new SqlCeCommand(sqlSTRING, connection);

                    var parameters = new List<SqlCeParameter> {
                        new SqlCeParameter("@CONTROLNAME", cntrlName)};

                    foreach (var parameter in parameters)
                    {
                        command.Parameters.Add(parameter);
                    }

                    // Counts rows for the name to choose between inserting a new row and updating
                    // the existing one.
                    int rec = (int)command.ExecuteScalar();

                    // A name seen for the first time gets a row; later calls overwrite both
                    // numbers. For example, SetSize("f", 800, 600) twice leaves one row with value
                    // "800" and contents "600".
                    if (rec == 0)
                    {

                        const string insertsql = @"INSERT INTO settings (name, value, contents) 
                        VALUES (@ID, @WIDTH, @HEIGHT)";
                        command = new SqlCeCommand(insertsql, connection);
                        parameters = new List<SqlCeParameter> {
                        new SqlCeParameter("@ID", cntrlName),
                        new SqlCeParameter("@WIDTH", width.ToString()),
                        new SqlCeParameter("@HEIGHT", height.ToString())};
                        foreach (var parameter in parameters)
                        {
                            command.Parameters.Add(parameter);
                        }
                        command.ExecuteNonQuery();
                    }
                    else
                    {

                        const string updatesql = @"UPDATE settings  
                        SET value = @WIDTH, contents = @HEIGHT
                        Where name = @ID";

                        command = new SqlCeCommand(updatesql, connection);

                        parameters = new List<SqlCeParameter> {
                        new SqlCeParameter("@ID", cntrlName),
                        new SqlCeParameter("@WIDTH", width.ToString()),
                        new SqlCeParameter("@HEIGHT", height.ToString())};

                        foreach (var parameter in parameters)
                        {
                            command.Parameters.Add(parameter);
                        }

                        command.ExecuteNonQuery();

                    }

                }
                catch
                {
                }
                finally
                {
                    // Close runs whether or not the work failed; the using block then disposes the
                    // connection.
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
            }

        }

        // 前回終了サイズを取得する 幅
        public static int GetWidth(string cntrlName)
        {
            // Stays 0 when the lookup fails with a SqlCeException, so callers get 0 both for a
            // missing row and for a database error.
            int retval = 0;

            string connectionString = (CalriTix.MyClass.ClsDB.GetConnectString());

            using (var connection = new SqlCeConnection(connectionString))
            {
                try
                {

                    connection.Open();

                    // Reads the column that SetSize fills with the width.
                    const string sqlSTRING = @"SELECT value FROM settings Where name = @CONTROLNAME";

                    var command = new SqlCeCommand(sqlSTRING, connection);

                    var parameters = new List<SqlCeParameter> {
                        new SqlCeParameter("@CONTROLNAME", cntrlName)};

                    foreach (var parameter in parameters)
                    {
                        command.Parameters.Add(parameter);
                    }
                    {
                        string retStr = (string)command.ExecuteScalar();
                        // A name with no stored row gives 0. Otherwise the stored text must hold a
                        // whole number: Convert.ToInt32 throws on anything else, and only
                        // SqlCeException is caught here, so other exceptions reach the caller.
                        retval = Convert.ToInt32(retStr);
                    }

                }
                catch (SqlCeException e)
                {
                    // The error is shown to the user and the method goes on to return the default
                    // 0.
                    MessageBox.Show(e.Message);
                }
                finally
                {
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
            }
            return retval;
        }

        // 前回終了サイズを取得する 高さ
        public static int GetHeight(string cntrlName)
        {
            int retval = 0;

            string connectionString = ClsDB.GetConnectString();

            using (var connection = new SqlCeConnection(connectionString))
            {
                try
                {

                    connection.Open();

                    // Reads the column that SetSize fills with the height.
                    const string sqlSTRING = @"SELECT contents FROM settings Where name = @CONTROLNAME";

                    var command = new SqlCeCommand(sqlSTRING, connection);

                    var parameters = new List<SqlCeParameter> {
                        new SqlCeParameter("@CONTROLNAME", cntrlName)};

                    foreach (var parameter in parameters)
                    {
                        command.Parameters.Add(parameter);
                    }

                    // Convert.ToInt32 on the scalar gives 0 when ExecuteScalar returns null for a
                    // name with no row, and parses stored text such as "600" to 600. Text that is
                    // not a whole number throws FormatException, which the SqlCeException handler
                    // does not catch.
                    retval = Convert.ToInt32(command.ExecuteScalar());

                }
                catch (SqlCeException e)
                {
                    MessageBox.Show(e.Message);
                }
                finally
                {
                    if (connection != null)
                    {
                        connection.Close();
                    }
                }
            }
            return retval;
        }

        // フォントの制御
        public static void FontSizeChange(Control contl, float fsize)
        {

            // リフレクションで型名を取得
            string r = contl.GetType().ToString();

            // クラス名までを取得する
            r = r.Substring(r.LastIndexOf(".") + 1);

            // Matching is on the short class name: a type string of "System.Windows.Forms.Label"
            // becomes "Label". A subclass such as one named MyLabel falls to default. A type
            // called Label from another namespace would reach the cast and throw
            // InvalidCastException.
            switch (r)
            {
                case "Label":

                    //ラベル
                    Label lbl = (Label)contl;
                    // 9ポイントのみサイズを変更する。 変更できないようにするのはめんどくさいので。
                    if (lbl.Font.Size == 9)
                    {
                        // Once set, the label is no longer 9 point unless fsize was 9, so a later
                        // call with another size leaves it unchanged. For example, a call with 12
                        // followed by a call with 10 leaves the label at 12.
                        lbl.Font = new Font(
                            "MS UI Gothic",
                            fsize,
                            FontStyle.Regular);
                    }
                    break;

                case "TextBox":

                    // テキスト
                    TextBox tb = (TextBox)contl;
                    // 9ポイントのみサイズを変更する。 変更できないようにするのはめんどくさいので。
                    if (tb.Font.Size == 9)
                    {
                        tb.Font = new Font(
                            "MS UI Gothic",
                            fsize,
                            FontStyle.Regular);
                    }
                    break;

                // ドロップダウンリスト
                case "ComboBox":

                    // ComboBoxes are changed at any current size, unlike labels, text boxes and
                    // buttons.
                    ComboBox cb = (ComboBox)contl;
                    cb.Font = new Font(
                        "MS UI Gothic",
                        fsize,
                        FontStyle.Regular);
                    break;

                // ボタン
                case "Button":

                    Button btn = (Button)contl;
                    // 9ポイントのみサイズを変更する。 変更できないようにするのはめんどくさいので。
                    if (btn.Font.Size == 9)
                    {
                        btn.Font = new Font(
                            "MS UI Gothic",
                            fsize,
                            FontStyle.Regular);
                    }
                    break;

                // フローレイアウト 当然ドロップダウンなので
                case "FlowLayoutPanel":

                    FlowLayoutPanel flp = (FlowLayoutPanel)contl;
                    // ドロップダウン関連は指定のフォントを強制的に出す。
                    flp.Font = new Font(
                        "MS UI Gothic",
                        fsize,
                        FontStyle.Regular);
                    break;

                // データグリッドビュー
                case "DataGridView":

                    DataGridView dgv = (DataGridView)contl;
                    // Both the cell font and the column header font get the new size, so rows and
                    // headers stay matched.
                    dgv.DefaultCellStyle.Font = new Font(
                        "MS UI Gothic",
                        fsize,
                        FontStyle.Regular);
                    dgv.ColumnHeadersDefaultCellStyle.Font = new Font(
                        "MS UI Gothic",
                        fsize,
                        FontStyle.Regular);
                    break;

                // TreeView
                case "TreeView":

                    TreeView tree = (TreeView)contl;
                    tree.Font = new Font(
                        "MS UI Gothic",
                        fsize,
                        FontStyle.Regular);
                    break;

                // チェックボックス
                case "CheckBox":

                    CheckBox cbx = (CheckBox)contl;
                    cbx.Font = new Font(
                        "MS UI Gothic",
                        fsize,
                        FontStyle.Regular);
                    break;
                // Other control types keep their font, but their children are still visited below.
                default:
                    break;
            }

            // コレクションがある場合
            if (contl.HasChildren)
            {
                // Recursion goes depth first through every descendant, so one call on a form
                // reaches all controls on it.
                foreach (Control co2 in contl.Controls)
                {
                    FontSizeChange(co2, fsize);
                }
            }

        }

        /// <summary>
        /// Works like FontSizeChange but reads contl.Parent first, so the control passed in must
        /// have a parent; its children always do. It differs in three ways: buttons and
        /// DataGridViews keep their fonts, and ComboBoxes placed directly in a FlowLayoutPanel are
        /// skipped.
        /// </summary>
        public static void FontSizeChange2(Control contl, float fsize)
        {
            // 親の型名を取得
            string p = contl.Parent.GetType().Name;
            // リフレクションで型名を取得
            string r = contl.GetType().ToString();

            // クラス名までを取得する
            r = r.Substring(r.LastIndexOf(".") + 1);

            switch (r)
            {
                case "Label":

                    //ラベル
                    Label lbl = (Label)contl;
                    // 9ポイントのみサイズを変更する。 変更できないようにするのはめんどくさいので。
                    if (lbl.Font.Size == 9)
                    {
                        lbl.Font = new Font(
                            "MS UI Gothic",
                            fsize,
                            FontStyle.Regular);
                    }
                    break;

                case "TextBox":

                    // テキスト
                    TextBox tb = (TextBox)contl;
                    // 9ポイントのみサイズを変更する。 変更できないようにするのはめんどくさいので。
                    if (tb.Font.Size == 9)
                    {
                        tb.Font = new Font(
                            "MS UI Gothic",
                            fsize,
                            FontStyle.Regular);
                    }
                    break;

                // ドロップダウンリスト
                case "ComboBox":

                    // 親がFlowLayoutPanelならば無視
                    if (p == "FlowLayoutPanel")
                    {
                        // The panel itself gets the new font in its own case. A ComboBox whose
                        // Font is not set explicitly follows it through the WinForms ambient Font
                        // property.
                        break;
                    }
                    ComboBox cb = (ComboBox)contl;
                    cb.Font = new Font(
                        "MS UI Gothic",
                        fsize,
                        FontStyle.Regular);
                    break;

                //ボタンは、なし。 すべて同じサイズで統一したいから。
                case "Button":

                    // Buttons are left as they are here, whatever their current size.
                    Button btn = (Button)contl;
                    break;

                // フローレイアウト 当然ドロップダウンなので
                case "FlowLayoutPanel":

                    FlowLayoutPanel flp = (FlowLayoutPanel)contl;
                    // ドロップダウン関連は指定のフォントを強制的に出す。
                    flp.Font = new Font(
                        "MS UI Gothic",
                        fsize,
                        FontStyle.Regular);
                    break;

                // データグリッドビュー
                case "DataGridView":

                    // Unlike FontSizeChange, grid cell and header fonts are not touched here.
                    DataGridView dgv = (DataGridView)contl;
                    break;

                // TreeView
                case "TreeView":

                    TreeView tree = (TreeView)contl;
                    tree.Font = new Font(
                        "MS UI Gothic",
                        fsize,
                        FontStyle.Regular);
                    break;

                // チェックボックス
                case "CheckBox":

                    CheckBox cbx = (CheckBox)contl;
                    cbx.Font = new Font(
                        "MS UI Gothic",
                        fsize,
                        FontStyle.Regular);
                    break;
                default:
                    break;
            }

            // コレクションがある場合
            if (contl.HasChildren)
            {
                // Each child has contl as its parent, so the Parent read at the top of the method
                // succeeds for every recursive call.
                foreach (Control co2 in contl.Controls)
                {
                    FontSizeChange2(co2, fsize);
                }
            }

        }

    }   //public sealed class ClsWindowsSize { 閉じ

}   //namespace CalriTix.MyClass {  閉じ
