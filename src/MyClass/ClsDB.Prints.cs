/*
 * Static data-access methods on ClsDB that read and write the prints, print_list, names, templates
 * and settings tables in SQL Server Compact databases. Most methods choose a connection string
 * from kyokaID; where an sw argument exists, sw == 1 picks GetConnectStringKyoka and any other
 * value picks GetConnectStringTeikyo. KyokaSave uses GetConnectString, and DeletTemplates_Names
 * takes its connection string directly. Each call opens its own SqlCeConnection, runs one command
 * and closes the connection in finally, so no connection is shared between calls and callers need
 * no setup order. Only SqlCeException is caught, after which the method returns null, 0 or -1,
 * sometimes after showing the message in a MessageBox. Path lookups expand a "{root}" token
 * through GetSysavelRoot before returning.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlServerCe;

namespace CalriTix.MyClass
{
    public sealed partial class ClsDB
    {
        /// <summary>
        /// 印刷作成物の一覧を取得（Grid表示用）
        /// </summary>
        /// <param name="kyokaID"></param>
        /// <param name="printID"></param>
        /// <param name="sw"></param>
        /// <returns></returns>
        public static DataTable GetPrintDataSetGridDate(string kyokaID, string printID, int sw)
        {
            //追加
            string strMENT = "";
            // The literal "ment" is a mode flag, not an id. strMENT keeps it and printID becomes
            // null, so the query takes the list branch below and later gets the extra my_flg
            // condition. For example, printID "ment" gives no id filter but adds the category,
            // my_flg and date conditions.
            if (printID == "ment")
            {
                strMENT = printID;
                printID = null;
            }

            //publicの取得メソッドはこれを使用している
            //Print DB
            string strCnn = "";
            // sw == 1 selects the GetConnectStringKyoka database; any other value, such as 0 or 2,
            // selects the GetConnectStringTeikyo database. The same switch appears in every method
            // here that takes sw.
            if (sw == 1)
            {
                strCnn = GetConnectStringKyoka(kyokaID);
            }
            else
            {
                strCnn = ClsDB.GetConnectStringTeikyo(kyokaID);
            }
            // The adapter fills a table named "Print" inside this DataSet, and that table is what
            // the method returns. It stays attached to ds.
            DataSet ds = new DataSet("Prints");
            SqlCeDataAdapter daPrint;
            DataTable dt = null;
            // The using block disposes the connection even when the catch leaves early with return
            // null. The finally block's Close runs before that disposal.
            using (SqlCeConnection cnn = new SqlCeConnection(strCnn))
            {
                 
                try
                {
                    cnn.Open();
                    string cmd = "SELECT * FROM prints ";
                    // There are two query shapes. With an id, the query returns that one print and
                    // applies no category or date filter. Without an id, it returns a filtered
                    // list.
                    if (printID != null)
                    {
                        cmd = cmd + " WHERE id = @ID";
                    }
                    else
                    {
                        //習慣的に、コードの0は、非表示にしているので、除外
                        //ここ数学なら　!= N'0', それ以外で除く
                        if (kyokaID == "MATH")
                        {
                            // For "MATH", only rows whose category_code equals N'0' are excluded.
                            // For any other kyokaID, rows whose category_code starts with 1, 2, 3
                            // or 4 are excluded. For example, category "12" is hidden for a
                            // non-MATH kyokaID but shown for MATH.
                            cmd += " WHERE category_code != N'0'";
                        }
                        else
                        {
                            //1、2、3、4以外 
                            cmd += " WHERE SUBSTRING(category_code, 1, 1) NOT IN (N'1', N'2', N'3', N'4')";
                        }
                        // This AND condition can follow directly because both category branches
                        // above always write a WHERE clause first. strMENT is set only when
                        // printID arrived as "ment".
                        if (strMENT == "ment")
                        {
                            cmd += " AND my_flg = '収録データ'";
                        }
                        //Grid初期表示だけ、新規登録した画面を見せるため、追加
                        DateTime dt1 = System.DateTime.Now;
                        // The invariant culture keeps the Gregorian year and the "/" separator,
                        // whatever the machine's regional settings.
                        string strDate1 = dt1.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture);

                        // Only rows modified after midnight at the start of the current day are
                        // kept, so in list mode the grid shows only today's prints. Because the
                        // comparison is strict, a row modified exactly at midnight is excluded.
                        // The date text is placed straight into the SQL, and CONVERT parses it.
                        cmd = cmd + " AND   (modified > CONVERT(DATETIME, '" + strDate1 + "', 102))";
                    }

                    // This ordering applies to both branches. It is ascending, so the most
                    // recently modified print comes last.
                    cmd += " ORDER by modified"; //作成日ならば、最後の行に表示される                    
                    daPrint = new SqlCeDataAdapter(cmd, cnn);
                    if (printID != null)
                    {
                        // @ID is added only in the id branch, because only that SQL text contains
                        // the @ID placeholder.
                        daPrint.SelectCommand.Parameters.Add(new SqlCeParameter("@ID", printID));
                    }
                    // On success Fill always creates the "Print" table, even with zero rows. A
                    // null result from this method therefore comes only from the catch path.
                    daPrint.Fill(ds, "Print");

                    dt = ds.Tables["Print"];
                }
                catch (SqlCeException sqlEx)
                {
                    // Only SqlCeException is handled here: the user sees the message and the
                    // caller gets null, so callers must check for null. Other exception types
                    // propagate to the caller.
                    MessageBox.Show(sqlEx.Message);
                    return null;
                }
                finally
                {
                    if (cnn != null)
                    {
                        cnn.Close();
                    }
                }
            }
            return dt;
        }

        /// <summary>
        /// Print DB
        /// Tag
        /// </summary>
        /// <param name="kyokaID"></param>
        /// <param name="strTag"></param>
        /// <returns></returns>
        public static DataTable GetPrintDataSetTag(string kyokaID, string strTag)
        {
            // This method has no sw argument, so it always reads the GetConnectStringKyoka
            // database.
            string strCnn = GetConnectStringKyoka(kyokaID);
            DataSet ds = new DataSet("Prints");
            SqlCeDataAdapter daPrint;
            DataTable dt = null;
            using (SqlCeConnection cnn = new SqlCeConnection(strCnn))
            {

                try
                {
                    cnn.Open();
                    string cmd = "SELECT * FROM prints ";
                    // directory_code is compared by equality. A null strTag is sent as DBNull, and
                    // a SQL "= NULL" comparison matches nothing, so the result is an empty table
                    // rather than the prints that have no tag.
                    cmd = cmd + " WHERE directory_code = @DCODE";
                    // Rows come back sorted by title, unlike the grid query, which sorts by
                    // modified.
                    cmd += " ORDER by title";

                    daPrint = new SqlCeDataAdapter(cmd, cnn);
                    daPrint.SelectCommand.Parameters.Add(new SqlCeParameter("@DCODE", (object)strTag ?? DBNull.Value));
                    daPrint.Fill(ds, "Print");

                    dt = ds.Tables["Print"];
                }
                catch (SqlCeException sqlEx)
                {
                    MessageBox.Show(sqlEx.Message);
                    return null;
                }
                finally
                {
                    if (cnn != null)
                    {
                        cnn.Close();
                    }
                }
            }
            return dt;
        }


        /// <summary>
        /// Grid　の　ソースのみを取得 
        /// 問題、問題文、等が対象
        /// </summary>
        /// <param name="kyokaID"></param>
        /// <param name="printID"></param>
        /// <returns></returns>
        public static DataTable GetPrintDataSetArengGrid(string kyokaID, string printID)
        {
            string strCnn = GetConnectStringKyoka(kyokaID);
            DataSet ds = new DataSet("Prints");
            SqlCeDataAdapter daPrint;
            DataTable dt = null;
            using (SqlCeConnection cnn = new SqlCeConnection(strCnn))
            {

                try
                {
                    cnn.Open();
                    // Returns the GridTbl title, my_flg and K1022 columns for each question in the
                    // print, along with the question_id from print_list.
                    string cmd = "SELECT GridTbl.title, GridTbl.my_flg, GridTbl.K1022, print_list.question_id";
                    // Because this is an INNER JOIN, a print_list entry whose question_id has no
                    // matching GridTbl.id row is left out, so the row count can be lower than
                    // GetPrintListCount.
                    cmd += " FROM print_list INNER JOIN GridTbl ON print_list.question_id = GridTbl.id";
                    cmd = cmd + " WHERE print_list.print_id = @PID";
                    // print_list.sort holds the sort value passed to WritePrintList, so rows come
                    // back in the order they were stored. Equal sort values have no defined
                    // relative order.
                    cmd += " ORDER BY print_list.sort";
                    
                    daPrint = new SqlCeDataAdapter(cmd, cnn);
                    daPrint.SelectCommand.Parameters.Add(new SqlCeParameter("@PID", (object)printID ?? DBNull.Value));
                    daPrint.Fill(ds, "Print");

                    dt = ds.Tables["Print"];
                }
                catch (SqlCeException sqlEx)
                {
                    MessageBox.Show(sqlEx.Message);
                    return null;
                }
                finally
                {
                    if (cnn != null)
                    {
                        cnn.Close();
                    }
                }
            }
            return dt;
        }

        /// <summary>
        /// This reads from the Current database only and takes titles from the questions table, not
        /// GridTbl. As the comment below notes, filtering happens only in GridTbl, so a question
        /// moved between editions can still appear under its old one.
        /// </summary>
        public static DataTable GetPrintListData(string kyokaID, string printID)
        {
            DataSet ds = new DataSet("Prints");
            SqlCeDataAdapter daPrint;
            DataTable dt = null;

            //**問題文のみを探して、GridTblでしか版区分、科目名で絞込みのため、
            //たとえば、問題をＦ１ＰＳ　⇒　ＦＭ版へ移しても、Ｆ１ＰＳの方に表示されてしまう
            string strCnn = ClsDB.GetConnectStringKyoka(kyokaID);
            using (SqlCeConnection cnn = new SqlCeConnection(strCnn))
            {

                try
                {
                    cnn.Open();
                    // This has the same join shape as GetPrintDataSetArengGrid, but the titles
                    // come from questions. Only entries with a matching questions.id row appear.
                    string cmd = "SELECT print_list.question_id, questions.title";
                    cmd += " FROM print_list INNER JOIN questions ON print_list.question_id = questions.id";
                    cmd = cmd + " WHERE print_list.print_id = @PID";
                    // Ordering uses the stored sort value, so the list matches the order used by
                    // GetPrintDataSetArengGrid for the same print.
                    cmd += " ORDER BY print_list.sort";
                    daPrint = new SqlCeDataAdapter(cmd, cnn);
                    daPrint.SelectCommand.Parameters.Add(new SqlCeParameter("@PID", (object)printID ?? DBNull.Value));
                    daPrint.Fill(ds, "Print");

                    dt = ds.Tables["Print"];
                }
                catch (SqlCeException sqlEx)
                {
                    MessageBox.Show(sqlEx.Message);
                    return null;
                }
                finally
                {
                    if (cnn != null)
                    {
                        cnn.Close();
                    }
                }
            }
            return dt;
        }


        /// <summary>
        /// StartapにてprintID.Splitのインデックス[0]が数値以外の場合Exceptionが発生するため、印刷データが存在しないパターンを追加
        /// </summary>
        /// <param name="kyokaID"></param>
        /// <param name="printID"></param>
        public static int GetPrintListCount(string kyokaID, string printID)
        {
            string strCnn = GetConnectStringKyoka(kyokaID);
            // A successful ExecuteScalar always overwrites this -1. On SqlCeException the method
            // returns 0 instead, which is the same value as a print with no print_list rows.
            int intCnt = -1;
            using (SqlCeConnection cnn = new SqlCeConnection(strCnn))
            {

                try
                {
                    cnn.Open();

                    // COUNT(*) always yields exactly one row, even when nothing matches, so
                    // ExecuteScalar is not null here. The value SQL Server Compact returns for it
                    // is cast to int.
                    string strSql = "SELECT Count(*) FROM print_list ";
                    strSql += " WHERE print_id = @ID";

                    SqlCeCommand cmd = new SqlCeCommand(strSql, cnn);

                    List<SqlCeParameter> prms = new List<SqlCeParameter>();
                    prms.Add(new SqlCeParameter("@ID", printID));

                    foreach (SqlCeParameter p in prms)
                    {
                        cmd.Parameters.Add(p);
                    }

                    // If printID has no entries, this returns 0, not -1.
                    intCnt = (int)cmd.ExecuteScalar(); 
                }
                catch (SqlCeException sqlEx)
                {
                    MessageBox.Show(sqlEx.Message);
                    return 0;
                }
                finally
                {
                    if (cnn != null)
                    {
                        cnn.Close();
                    }
                }
            }
            return intCnt;
        }

        /// <summary>
        /// Settings DB
        /// 現在の教科を保存
        /// </summary>
        /// <param name="strDisp"></param>
        /// <param name="strCode"></param>
        public static void KyokaSave(string strDisp, string strCode)
        {
            // Empty strings stop the call before any state changes, but null values pass this
            // check.
            if (strDisp == "" || strCode == "")
            {
                return;
            }
            // The in-memory CurrentKyokaID is set before the database write, so it keeps the new
            // code even if the UPDATE below fails.
            Globals.ThisAddIn.CurrentKyokaID = strCode;

            // The settings table lives in the database from GetConnectString, which takes no
            // kyokaID.
            string strCnn = GetConnectString();

            using (SqlCeConnection cnn = new SqlCeConnection(strCnn))
            {
                try
                {
                    cnn.Open();

                    // Only the row named 'CurrentKyoka' is touched: contents gets the display name
                    // and value gets the code. If that row does not exist, zero rows change and
                    // nothing is inserted.
                    string strSql = "UPDATE settings SET contents = @DISPNAME, value = @CONTENT Where name = 'CurrentKyoka'";

                    SqlCeCommand cmd = new SqlCeCommand(strSql, cnn);

                    List<SqlCeParameter> prms = new List<SqlCeParameter>();
                    prms.Add(new SqlCeParameter("@DISPNAME", strDisp));
                    prms.Add(new SqlCeParameter("@CONTENT", strCode));


                    foreach (SqlCeParameter p in prms)
                    {
                        cmd.Parameters.Add(p);
                    }

                    cmd.ExecuteNonQuery();
                }
                catch (SqlCeException sqlEx)
                {
                    // The error is shown and swallowed, and the method returns void, so the caller
                    // cannot tell that the save failed. CurrentKyokaID has already changed by this
                    // point.
                    MessageBox.Show(sqlEx.Message);
                    return;
                }
                finally
                {
                    if (cnn != null)
                    {
                        cnn.Close();
                    }
                }
            }
        }
        /// <summary>
        /// Deletes the row with id strID from the table named strTabl, using the database at
        /// cnnString. The table name is concatenated into the SQL text while the id is passed as a
        /// parameter, so strTabl must be an existing table name. On SqlCeException the message is
        /// shown and the method returns normally. Nothing reports how many rows were removed.
        /// </summary>
        public static void DeletTemplates_Names(string cnnString, string strID, string strTabl)
        {
            using (SqlCeConnection cnn = new SqlCeConnection(cnnString))
            {
                try
                {
                    cnn.Open();
                    string strSql = "DELETE FROM ";
                    strSql += strTabl;
                    strSql += " Where id = @ID";

                    SqlCeCommand cmd = new SqlCeCommand(strSql, cnn);

                    List<SqlCeParameter> prms = new List<SqlCeParameter>();
                    prms.Add(new SqlCeParameter("@ID", strID));

                    foreach (SqlCeParameter p in prms)
                    {
                        cmd.Parameters.Add(p);
                    }

                    cmd.ExecuteNonQuery();
                }
                catch (SqlCeException sqlEx)
                {
                    MessageBox.Show(sqlEx.Message);
                    return;
                }
                finally
                {
                    if (cnn != null)
                    {
                        cnn.Close();
                    }
                }
            }
        }



        /// <summary>
        /// 教科名の特定（問題文章属性入力用）
        /// Name DB　から教科名を取得するメソッド 
        ///  change by 20120515
        /// </summary>
        /// <param name="kyokaID"></param>
        /// <param name="inID"></param>
        /// <returns></returns>
        public static string GetNamesPath(string kyokaID, string inID)
        {
            // Reads the path column of one names row, selected by id, from the
            // GetConnectStringKyoka database.
            string strCnn = GetConnectStringKyoka(kyokaID);

            object obj;
            string inValue;

            using (SqlCeConnection cnn = new SqlCeConnection(strCnn))
            {
                try
                {
                    cnn.Open();

                    string cmd = "SELECT path FROM names WHERE id = @ID";
                    SqlCeCommand comm = new SqlCeCommand(cmd, cnn);
                    comm.Parameters.Add(new SqlCeParameter("@ID", (object)inID ?? DBNull.Value));
                    obj = comm.ExecuteScalar();

                     // ExecuteScalar returns null when no row matches. In that case the else
                     // branch casts null to string, which is still null, so a missing row and a
                     // NULL path both produce null.
                     if (obj == DBNull.Value)
                        inValue = null;
                    else
                        inValue = (string)obj;

                }
                catch (SqlCeException sqlEx)
                {
                    // Unlike the ID and name lookups further down, this lookup shows the database
                    // error to the user before returning null.
                    MessageBox.Show(sqlEx.Message);
                    inValue = null;
                }
                finally
                {
                    if (cnn != null)
                    {
                        cnn.Close();
                    }
                }
            }

            // "{root}" inside a stored path is expanded to the GetSysavelRoot value, so paths can
            // be stored independent of the install location. A path without the token is returned
            // unchanged.
            if (!string.IsNullOrEmpty(inValue))
            {
                string strRoot = ClsDB.GetSysavelRoot();
                inValue = inValue.Replace(@"{root}", strRoot);
            }

            return inValue;
        }

        /// <summary>
        /// Template DB
        /// PathTo Template
        /// change by 201212
        /// </summary>
        /// <param name="kyokaID"></param>
        /// <param name="pintTemplate"></param>
        /// <returns></returns>
        public static string GetQTemplatePath(string kyokaID, string pintTemplate, int sw)
        {
            object obj;
            string inValue;

            //publicの取得メソッドはこれを使用している
            string strCnn = "";
            if (sw == 1)
            {
                // With sw == 1 the lookup uses the GetConnectStringKyoka database, otherwise the
                // GetConnectStringTeikyo database. The same title can therefore resolve to
                // different paths depending on sw.
                strCnn = GetConnectStringKyoka(kyokaID);
            }
            else
            {
                strCnn = ClsDB.GetConnectStringTeikyo(kyokaID);
            }
            using (SqlCeConnection cnn = new SqlCeConnection(strCnn))
            {

                try
                {
                    cnn.Open();

                    // The template is looked up by title, not by id. If several templates share a
                    // title, ExecuteScalar returns the path from the first row returned, and
                    // without an ORDER BY which row that is is not fixed.
                    string cmd = "SELECT path FROM templates WHERE title = @TITLE";
                    SqlCeCommand comm = new SqlCeCommand(cmd, cnn);
                    comm.Parameters.Add(new SqlCeParameter("@TITLE", (object)pintTemplate ?? DBNull.Value));
                    obj = comm.ExecuteScalar();

                    // As in GetNamesPath, both a missing row and a NULL path end up as null here.
                    if (obj == DBNull.Value)
                        inValue = null;
                    else
                        inValue = (string)obj;

                }
                catch (SqlCeException sqlEx)
                {
                    MessageBox.Show(sqlEx.Message);
                    inValue = null;
                }
                finally
                {
                    if (cnn != null)
                    {
                        cnn.Close();
                    }
                }
            }

            // Replace substitutes every "{root}" occurrence in the stored path. The GetSysavelRoot
            // call is skipped for null or empty results, so those are returned as they are.
            if (!string.IsNullOrEmpty(inValue))
            {
                string strRoot = ClsDB.GetSysavelRoot();
                inValue = inValue.Replace(@"{root}", strRoot);
            }

            return inValue;
        }




        /// <summary>
        /// Name DB
        /// PathTo Name
        /// change by 201212
        /// </summary>
        /// <param name="kyokaID"></param>
        /// <param name="pintNameColumn"></param>
        /// <returns></returns>
        public static string GetQNameColumnPath(string kyokaID, string pintNameColumn, int sw)
        {
            object obj;
            string inValue;

            //publicの取得メソッドはこれを使用している
            string strCnn = "";
            if (sw == 1)
            {
                strCnn = GetConnectStringKyoka(kyokaID);
            }
            else
            {
                strCnn = ClsDB.GetConnectStringTeikyo(kyokaID);
            }
            using (SqlCeConnection cnn = new SqlCeConnection(strCnn))
            {

                try
                {
                    cnn.Open();

                    // Looks up a names row by its title. Duplicate titles resolve to whichever row
                    // comes first, as in GetQTemplatePath.
                    string cmd = "SELECT path FROM names WHERE title = @TITLE";
                    SqlCeCommand comm = new SqlCeCommand(cmd, cnn);
                    comm.Parameters.Add(new SqlCeParameter("@TITLE", (object)pintNameColumn ?? DBNull.Value));
                    obj = comm.ExecuteScalar();

                    if (obj == DBNull.Value)
                        inValue = null;
                    else
                        inValue = (string)obj;

                }
                catch (SqlCeException sqlEx)
                {
                    MessageBox.Show(sqlEx.Message);
                    inValue = null;
                }
                finally
                {
                    if (cnn != null)
                    {
                        cnn.Close();
                    }
                }
            }

            // The same {root} expansion as the template path applies, so callers always receive a
            // resolved path or null.
            if (!string.IsNullOrEmpty(inValue))
            {
                string strRoot = ClsDB.GetSysavelRoot();
                inValue = inValue.Replace(@"{root}", strRoot);
            }

            return inValue;
        }



        /// <summary>
        /// Name DB
        /// 全体　クリックした名称で　実施
        /// 名称から ID を取得
        /// </summary>
        /// <param name="kyokaID"></param>
        /// <param name="printNameColumn"></param>
        /// <returns></returns>
        public static string GetPNamesID(string kyokaID, string printNameColumn, int sw)
        {
            object obj;
            int iID;
            string inValue;

            //publicの取得メソッドはこれを使用している
            string strCnn = "";
            if (sw == 1)
            {
                strCnn = GetConnectStringKyoka(kyokaID);
            }
            else
            {
                strCnn = ClsDB.GetConnectStringTeikyo(kyokaID);
            }
            using (SqlCeConnection cnn = new SqlCeConnection(strCnn))
            {

                try
                {
                    cnn.Open();

                    // This is the reverse of GetPNamesName: a title goes in and the numeric id
                    // comes out as text.
                    string cmd = "SELECT id FROM names WHERE title = @TITLE";
                    SqlCeCommand comm = new SqlCeCommand(cmd, cnn);
                    comm.Parameters.Add(new SqlCeParameter("@TITLE", (object)printNameColumn ?? DBNull.Value));
                    obj = comm.ExecuteScalar();

                    // Both null (no matching row) and DBNull (a NULL id) produce null, so callers
                    // only need one check.
                    if (obj == DBNull.Value || obj == null)
                        inValue = null;
                    else
                    {
                        // The id value is unboxed as int. If the column held another numeric type,
                        // the cast would throw InvalidCastException, which the SqlCeException
                        // handler below does not catch. For example, id 42 is returned as "42".
                        iID = (int)obj;
                        inValue = iID.ToString();
                    }
                }
                catch (SqlCeException)
                {
                    inValue = null;
                }
                finally
                {
                    if (cnn != null)
                    {
                        cnn.Close();
                    }
                }
            }

            return inValue;
        }

        /// <summary>
        /// Returns the title of the names row with the given id, always from the
        /// GetConnectStringKyoka database. It returns null when no row matches, when the title is
        /// NULL, or after a SqlCeException, and shows no message. The id arrives as a string, as
        /// produced by GetPNamesID.
        /// </summary>
        public static string GetPNamesName(string kyokaID, string printNameColumnID)
        {
            string strCnn = GetConnectStringKyoka(kyokaID);

            object obj;
            string inValue;

            using (SqlCeConnection cnn = new SqlCeConnection(strCnn))
            {
                try
                {
                    cnn.Open();

                    string cmd = "SELECT title FROM names WHERE id = @ID";
                    SqlCeCommand comm = new SqlCeCommand(cmd, cnn);
                    comm.Parameters.Add(new SqlCeParameter("@ID", (object)printNameColumnID ?? DBNull.Value));
                    obj = comm.ExecuteScalar();

                    if (obj == DBNull.Value || obj == null)
                        inValue = null;
                    else
                        inValue = obj.ToString();

                }
                catch (SqlCeException)
                {
                    inValue = null;
                }
                finally
                {
                    if (cnn != null)
                    {
                        cnn.Close();
                    }
                }
            }

            return inValue;
        }




        /// <summary>
        /// Returns the templates id for a title as decimal text, from the database chosen by sw.
        /// When titles repeat, the first row returned wins. A missing row, a NULL id or a
        /// SqlCeException all yield null without a message, and the int cast works the same way as
        /// in GetPNamesID.
        /// </summary>
        public static string GetPTemplateID(string kyokaID, string printTemplate, int sw)
        {
            object obj;
            int iID;
            string inValue;
            //publicの取得メソッドはこれを使用している
            string strCnn = "";
            if (sw == 1)
            {
                strCnn = GetConnectStringKyoka(kyokaID);
            }
            else
            {
                strCnn = ClsDB.GetConnectStringTeikyo(kyokaID);
            }

            using (SqlCeConnection cnn = new SqlCeConnection(strCnn))
            {

                try
                {
                    cnn.Open();

                    string cmd = "SELECT id FROM templates WHERE title = @TITLE";
                    SqlCeCommand comm = new SqlCeCommand(cmd, cnn);
                    comm.Parameters.Add(new SqlCeParameter("@TITLE", (object)printTemplate ?? DBNull.Value));
                    obj = comm.ExecuteScalar();

                    if (obj == DBNull.Value || obj == null)
                        inValue = null;
                    else
                    {
                        iID = (int)obj;
                        inValue = iID.ToString();
                    }
                }
                catch (SqlCeException)
                {
                    inValue = null;
                }
                finally
                {
                    if (cnn != null)
                    {
                        cnn.Close();
                    }
                }
            }

            return inValue;
        }

        /// <summary>
        /// This is the reverse of GetPTemplateID. It always reads the GetConnectStringKyoka
        /// database and returns null, with no message, when there is no match or an error occurs.
        /// </summary>
        public static string GetPTemplateName(string kyokaID, string printTemplateID)
        {
            string strCnn = GetConnectStringKyoka(kyokaID);
            object obj;
            string inValue;

            using (SqlCeConnection cnn = new SqlCeConnection(strCnn))
            {
                try
                {
                    cnn.Open();

                    string cmd = "SELECT title FROM templates WHERE id = @ID";
                    SqlCeCommand comm = new SqlCeCommand(cmd, cnn);
                    comm.Parameters.Add(new SqlCeParameter("@ID", (object)printTemplateID ?? DBNull.Value));
                    obj = comm.ExecuteScalar();

                    if (obj == DBNull.Value || obj == null)
                        inValue = null;
                    else
                        inValue = obj.ToString();

                }
                catch (SqlCeException)
                {
                    inValue = null;
                }
                finally
                {
                    if (cnn != null)
                    {
                        cnn.Close();
                    }
                }
            }
            return inValue;
        }



        /// <summary>
        /// PrintSheetForm
        /// Print_List書き込み
        /// </summary>
        /// <param name="kyokaID"></param>
        /// <param name="printID"></param>
        /// <returns></returns>
        public static int WritePrintList(string kyokaID, string printID, string questionID, int sort, int sw)
        {
            // The return value is 0 after a successful insert and -1 only after a SqlCeException.
            // Either way the connection is closed before returning.
            int result = 0;

            string strCnn = "";
            if (sw == 1)
            {
                strCnn = GetConnectStringKyoka(kyokaID);
            }
            else
            {
                strCnn = GetConnectStringTeikyo(kyokaID);
            }

            using (SqlCeConnection cnn = new SqlCeConnection(strCnn))
            {

                try
                {
                    cnn.Open();

                    // Each call inserts one row. Nothing here checks for an existing entry, so
                    // calling twice with the same print and question stores two rows. The sort
                    // value decides the order in which GetPrintDataSetArengGrid and
                    // GetPrintListData return entries.
                    string strSql = @"INSERT INTO print_list (print_id, sort, question_id, created, modified) 
                    VALUES (@PID, @SORT, @QID, @CREATED, @MODIFIED)";

                    SqlCeCommand cmd = new SqlCeCommand(strSql, cnn);

                    List<SqlCeParameter> prms = new List<SqlCeParameter>();
                    prms.Add(new SqlCeParameter("@PID", printID));
                    prms.Add(new SqlCeParameter("@SORT", sort));
                    prms.Add(new SqlCeParameter("@QID", questionID));
                    // created and modified come from two separate DateTime.Now calls, so the two
                    // values can differ slightly.
                    prms.Add(new SqlCeParameter("@CREATED", DateTime.Now));
                    prms.Add(new SqlCeParameter("@MODIFIED", DateTime.Now));

                    foreach (SqlCeParameter p in prms)
                    {
                        cmd.Parameters.Add(p);
                    }

                    cmd.ExecuteNonQuery();
                }
                catch (SqlCeException sqlEx)
                {
                    MessageBox.Show(sqlEx.Message);
                    result = -1;
                }
                finally
                {
                    if (cnn != null)
                    {
                        cnn.Close();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Printテーブル （問題作成物）から 一行削除
        /// </summary>
        /// <param name="kyokaID"></param>
        /// <param name="printID"></param>
        /// <returns></returns>
        public static int DeletePrint(string kyokaID, string printID, int sw)
        {
            // The result is 0 when the DELETE runs, even if no prints row had that id. It is -1
            // only when SqlCeException is thrown.
            int result = 0;
            string strCnn = "";
            if (sw == 1)
            {
                strCnn = GetConnectStringKyoka(kyokaID);
            }
            else
            {
                strCnn = GetConnectStringTeikyo(kyokaID);
            }

            using (SqlCeConnection cnn = new SqlCeConnection(strCnn))
            {

                try
                {
                    cnn.Open();

                    // Only the prints row is removed. Its print_list entries stay until
                    // DeletePrintList is called with the same printID and sw.
                    string strSql = @"DELETE FROM prints  
                        WHERE id = @PID";

                    SqlCeCommand cmd = new SqlCeCommand(strSql, cnn);

                    List<SqlCeParameter> prms = new List<SqlCeParameter>();
                    prms.Add(new SqlCeParameter("@PID", printID));

                    foreach (SqlCeParameter p in prms)
                    {
                        cmd.Parameters.Add(p);
                    }

                    cmd.ExecuteNonQuery();
                }
                catch (SqlCeException sqlEx)
                {
                    MessageBox.Show(sqlEx.Message);
                    result = -1;
                }
                finally
                {
                    if (cnn != null)
                    {
                        cnn.Close();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// PrintList テーブルから 捜索IDで一斉撤去 
        /// </summary>
        /// <param name="kyokaID"></param>
        /// <param name="printID"></param>
        /// <returns></returns>
        public static int DeletePrintList(string kyokaID, string printID, int sw)
        {
            int result = 0;
            string strCnn = "";
            if (sw == 1)
            {
                strCnn = GetConnectStringKyoka(kyokaID);
            }
            else
            {
                strCnn = GetConnectStringTeikyo(kyokaID);
            }

            using (SqlCeConnection cnn = new SqlCeConnection(strCnn))
            {

                try
                {
                    cnn.Open();

                    // One statement removes every print_list row for the print. When no rows
                    // match, nothing is deleted and the method still returns 0.
                    string strSql = @"DELETE FROM print_list  
                        WHERE print_id = @PID";

                    SqlCeCommand cmd = new SqlCeCommand(strSql, cnn);

                    List<SqlCeParameter> prms = new List<SqlCeParameter>();
                    prms.Add(new SqlCeParameter("@PID", printID));

                    foreach (SqlCeParameter p in prms)
                    {
                        cmd.Parameters.Add(p);
                    }

                    cmd.ExecuteNonQuery();
                }
                catch (SqlCeException sqlEx)
                {
                    MessageBox.Show(sqlEx.Message);
                    result = -1;
                }
                finally
                {
                    if (cnn != null)
                    {
                        cnn.Close();
                    }
                }
            }

            return result;
        }



        /// <summary>
        /// Returns the prints id for a title as decimal text, always from the GetConnectStringKyoka
        /// database. Titles are not constrained here, so with duplicates the first row returned
        /// wins. A missing row or a SqlCeException gives null without a message, and a non-int id
        /// column would throw an uncaught InvalidCastException.
        /// </summary>
        public static string GetPrintIDFromTitle(string kyokaID, string printTitle)
        {
            string strCnn = GetConnectStringKyoka(kyokaID);
            object obj;
            int iID;
            string inValue;


            using (SqlCeConnection cnn = new SqlCeConnection(strCnn))
            {

                try
                {
                    cnn.Open();

                    string cmd = "SELECT id FROM prints WHERE title = @TITLE";
                    SqlCeCommand comm = new SqlCeCommand(cmd, cnn);
                    comm.Parameters.Add(new SqlCeParameter("@TITLE", (object)printTitle ?? DBNull.Value));
                    obj = comm.ExecuteScalar();

                    if (obj == DBNull.Value || obj == null)
                        inValue = null;
                    else
                    {
                        iID = (int)obj;
                        inValue = iID.ToString();
                    }

                }
                catch (SqlCeException)
                {
                    inValue = null;
                }
                finally
                {
                    if (cnn != null)
                    {
                        cnn.Close();
                    }
                }
            }

            return inValue;
        }



        /// <summary>
        /// メニューのTag-> printsテーブルdirectory_code
        /// </summary>
        /// <param name="strKyokaID"></param>
        /// <param name="strDirCode"></param>
        /// <param name="strID"></param>
        public static int UpdatePrintDirectoryCode(string strKyokaID, string strDirCode, string strID)
        {
            int result = 0;
            // Empty strings are rejected with -1 before any connection is opened. A null strID
            // passes this check, is sent as DBNull, and matches no row, so the method still
            // returns 0.
            if (strDirCode == "" || strID == "")
            {
                return -1;
            }

            string strCnn = GetConnectStringKyoka(strKyokaID);

            using (SqlCeConnection cnn = new SqlCeConnection(strCnn))
            {
                try
                {
                    cnn.Open();

                    // The method returns 0 even when no row had this id. Only SqlCeException
                    // changes the result to -1.
                    string strSql = "UPDATE prints SET directory_code = @DCODE Where id = @ID";

                    SqlCeCommand cmd = new SqlCeCommand(strSql, cnn);

                    List<SqlCeParameter> prms = new List<SqlCeParameter>();
                    prms.Add(new SqlCeParameter("@DCODE", strDirCode));
                    prms.Add(new SqlCeParameter("@ID", (object)strID ?? DBNull.Value));


                    foreach (SqlCeParameter p in prms)
                    {
                        cmd.Parameters.Add(p);
                    }

                    cmd.ExecuteNonQuery();
                }
                catch (SqlCeException sqlEx)
                {
                    MessageBox.Show(sqlEx.Message);
                    result = -1;
                }
                finally
                {
                    if (cnn != null)
                    {
                        cnn.Close();
                    }
                }
            }

            return result;
        }



        /// <summary>
        /// printsテーブルから ID でファイル名を取得
        /// </summary>
        /// <param name="kyokaID"></param>
        /// <param name="printID"></param>
        /// <returns></returns>
        public static string GetPrintFilenameFromID(string kyokaID, string printID)
        {
            // The file name is looked up by print id in the GetConnectStringKyoka database.
            string strCnn = GetConnectStringKyoka(kyokaID);
            object obj;//from Print DB
            string inValue;//printタイトルを取得に使用

            using (SqlCeConnection cnn = new SqlCeConnection(strCnn))
            {
                try
                {
                    cnn.Open();

                    // This reads the filename column, not title.
                    string cmd = "SELECT filename FROM prints WHERE id = @ID";
                    SqlCeCommand comm = new SqlCeCommand(cmd, cnn);
                    comm.Parameters.Add(new SqlCeParameter("@ID", (object)printID ?? DBNull.Value));
                    obj = comm.ExecuteScalar();

                    // ToString turns any non-null column value into text, so this method does not
                    // depend on the column's exact type.
                    if (obj == DBNull.Value || obj == null)
                        inValue = null;
                    else
                        inValue = obj.ToString();//タイトルを取得に使用

                }
                catch (SqlCeException)
                {
                    inValue = null;
                }
                finally
                {
                    if (cnn != null)
                    {
                        cnn.Close();
                    }
                }
            }

            return inValue;
        }


        /// <summary>
        /// printsテーブルから ID でカテゴリコードを取得
        /// </summary>
        /// <param name="kyokaID"></param>
        /// <param name="printID"></param>
        /// <returns></returns>
        public static string GetPrintCategoryCodeFromID(string kyokaID, string printID)
        {
            string strCnn = GetConnectStringKyoka(kyokaID);
            object obj;//from Print DB
            string inValue;

            using (SqlCeConnection cnn = new SqlCeConnection(strCnn))
            {
                try
                {
                    cnn.Open();

                    // Returns the category_code that the grid query filters on, for example a code
                    // starting with 1 to 4, which that query hides for non-MATH kyokaIDs.
                    string cmd = "SELECT category_code FROM prints WHERE id = @ID";
                    SqlCeCommand comm = new SqlCeCommand(cmd, cnn);
                    comm.Parameters.Add(new SqlCeParameter("@ID", (object)printID ?? DBNull.Value));
                    obj = comm.ExecuteScalar();

                    // A missing print, a NULL code and a SqlCeException are all reported as null.
                    if (obj == DBNull.Value || obj == null)
                        inValue = null;
                    else
                        inValue = obj.ToString();

                }
                catch (SqlCeException)
                {
                    inValue = null;
                }
                finally
                {
                    if (cnn != null)
                    {
                        cnn.Close();
                    }
                }
            }

            return inValue;
        }



        /// <summary>
        /// 同じタイトルの印刷作成物があれば、そのファイル名を返す
        /// </summary>
        /// <param name="kyokaID"></param>
        /// <param name="printTitle"></param>
        /// <returns></returns>
        public static string IsPrintTitleDuplicat(string kyokaID, string printTitle)
        {
            // A non-null result means a print with the same title already exists, and the string
            // returned is that print's file name.
            string strCnn = GetConnectStringKyoka(kyokaID);
            object obj;//from Print DB
            string inValue;//printタイトルを取得に使用

            using (SqlCeConnection cnn = new SqlCeConnection(strCnn))
            {
                try
                {
                    cnn.Open();

                    // When several prints share the title, the first row returned supplies the
                    // file name. A matching print whose filename is NULL also produces null, the
                    // same result as when no match exists.
                    string cmd = "SELECT filename FROM prints WHERE title = @TITLE";
                    SqlCeCommand comm = new SqlCeCommand(cmd, cnn);
                    comm.Parameters.Add(new SqlCeParameter("@TITLE", (object)printTitle ?? DBNull.Value));
                    obj = comm.ExecuteScalar();

                    // This branch uses a direct string cast rather than ToString, so a non-string
                    // filename value would throw InvalidCastException, which the SqlCeException
                    // handler does not catch.
                    if (obj == DBNull.Value || obj == null)
                        inValue = null; //タイトル無し　問題無
                    else
                        inValue = (string)obj;//タイトルを取得に使用

                }
                catch (SqlCeException)
                {
                    // Errors are swallowed silently here, and the null result looks the same to
                    // the caller as "no duplicate title".
                    inValue = null;
                }
                finally
                {
                    if (cnn != null)
                    {
                        cnn.Close();
                    }
                }
            }

            return inValue;
        }
    }
}
