/*
 * Stores per-question property values and builds a flat grid table inside SQL Server Compact
 * database files; each file is chosen per subject code through GetConnectStringTeikyo or
 * GetConnectStringKyoka. PropertySave and PropertySave2 add or replace one (question, type) value
 * by counting the matching rows first. MakeGridTbl drops and recreates GridTbl with one K<id>
 * column per property type, then writes one row per question from questions and property_values.
 * UppdateGridTbl deletes and rewrites only the rows of the edited question and of questions
 * flagged uppdate = 1, clearing each flag once its row is written. GetDataSetGrid and
 * GetPrintDataSetGrid read GridTbl and prints back. GetCategoryTag and SearchNode walk an XML
 * hierarchy and leave their result in the class field strTag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Data.SqlServerCe;

namespace CalriTix.MyClass
{
    /// <summary>
    /// プロパティデータベースクラス
    /// </summary>
    public sealed partial class ClsDB
    {
        /// <summary>
        /// 属性テーブル情報更新
        /// </summary>
        /// <param name="mondaiID">問題ID</param>
        /// <param name="typeID">属性タイプ番号</param>
        /// <param name="property">値</param>
        /// <returns>
        /// 0    正常
        /// -1    エラー</returns>
        public static int PropertySave(string kyokaID,　string mondaiID, string typeID, string property)
        {
            // iReturn stays 0 unless a SqlCeException is caught, so 0 is returned both on success
            // and when nothing is written; -1 only reports a database error.
            int iReturn = 0;

            // A null or empty value returns 0 before any connection is opened, so this method
            // never stores an empty value; an existing row keeps its previous value.
            if (property == null || property == "")
            {
                return 0;
            }
            // This method writes to the file from GetConnectStringTeikyo; PropertySave2 runs the
            // same add-or-replace against the file from GetConnectStringKyoka.
            string Path = GetConnectStringTeikyo(kyokaID);  //提供ファイル
            using (SqlCeConnection con = new SqlCeConnection(Path))
            {
                try
                {
                    // Open sits inside the try, so a SqlCeException from opening the file is shown
                    // and turned into -1 like any other database error.
                    con.Open(); //接続開始

                    // The count chooses between INSERT and UPDATE, so as long as every write goes
                    // through this check a (question_id, type_id) pair has at most one row; saving
                    // type 1020 for question 5 twice inserts once and updates the second time.
                    string strSelect = "SELECT Count(*) FROM property_values Where question_id = @QID and type_id = @TYPEID";

                    SqlCeCommand cmdSel = new SqlCeCommand(strSelect, con);
                    List<SqlCeParameter> parameterListSel = new List<SqlCeParameter>();
                    parameterListSel.Add(new SqlCeParameter("@QID", mondaiID));
                    parameterListSel.Add(new SqlCeParameter("@TYPEID", typeID));
                    foreach (SqlCeParameter sqlParam in parameterListSel)
                    {
                        cmdSel.Parameters.Add(sqlParam);
                    }
                    // COUNT(*) is read straight into an int with a cast; a count of 0 means the
                    // pair has no row yet.
                    int iCnt = (int)cmdSel.ExecuteScalar();
                    if (iCnt == 0)
                    {
                        //データ書き込み用SQL
                        string strInsert =
                        @"INSERT INTO property_values (question_id, type_id, value, created, modified) 
                        VALUES (@QID, @TYPEID, @VALUE, @CREATED, @MODIFIED)";

                        //フォームの情報をデータベースに保存
                        SqlCeCommand cmd = new SqlCeCommand(strInsert, con);
                        List<SqlCeParameter> parameterList = new List<SqlCeParameter>();
                        parameterList.Add(new SqlCeParameter("@QID", mondaiID));
                        parameterList.Add(new SqlCeParameter("@TYPEID", typeID));
                        parameterList.Add(new SqlCeParameter("@VALUE", property));
                        // On a new row created and modified both get the current local time.
                        parameterList.Add(new SqlCeParameter("@CREATED", DateTime.Now));
                        parameterList.Add(new SqlCeParameter("@MODIFIED", DateTime.Now));
                        foreach (SqlCeParameter sqlParam in parameterList)
                        {
                            cmd.Parameters.Add(sqlParam);
                        }
                        cmd.ExecuteNonQuery();
                    }
                    else
                    {
                        //データ書き込み用SQL
                        string strUppdate =
                        @"UPDATE property_values  
                        SET value = @VALUE, modified = @MODIFIED
                        Where question_id = @QID and type_id = @TYPEID";

                        //フォームの情報をデータベースに保存
                        SqlCeCommand cmd = new SqlCeCommand(strUppdate, con);
                        List<SqlCeParameter> parameterList = new List<SqlCeParameter>();
                        parameterList.Add(new SqlCeParameter("@QID", mondaiID));
                        parameterList.Add(new SqlCeParameter("@TYPEID", typeID));
                        parameterList.Add(new SqlCeParameter("@VALUE", property));
                        // Only value and modified change here, so created keeps the time of the
                        // first insert.
                        parameterList.Add(new SqlCeParameter("@MODIFIED", DateTime.Now));
                        foreach (SqlCeParameter sqlParam in parameterList)
                        {
                            cmd.Parameters.Add(sqlParam);
                        }
                        cmd.ExecuteNonQuery();
                    }
                }
                catch (SqlCeException ex)
                {
                    // Only SqlCeException is caught; any other exception type leaves the method to
                    // the caller. The message box is the only place the error text appears, and
                    // the caller sees -1.
                    MessageBox.Show(ex.Message);
                    iReturn = -1;

                }
                finally
                {
                    // The connection is closed here and disposed again when the using block ends,
                    // before the return value leaves.
                    if (con != null) con.Close();
                }
                return iReturn;
            }
        }
        /// <summary>
        /// 属性テーブル情報更新
        /// </summary>
        /// <param name="mondaiID">問題ID</param>
        /// <param name="typeID">属性タイプ番号</param>
        /// <param name="property">値</param>
        /// <returns>
        /// 0    正常
        /// -1    エラー</returns>
        public static int PropertySave2(string kyokaID, string mondaiID, string typeID, string property)
        {
            int iReturn = 0;

            // Same empty-value rule as PropertySave: nothing is written and 0 is returned.
            if (property == null || property == "")
            {
                return 0;
            }
            // The only difference from PropertySave is this target file; the SQL, parameters and
            // return values are identical.
            string Path = GetConnectStringKyoka(kyokaID);  //教科ファイル
            using (SqlCeConnection con = new SqlCeConnection(Path))
            {
                try
                {
                    con.Open(); //接続開始

                    string strSelect = "SELECT Count(*) FROM property_values Where question_id = @QID and type_id = @TYPEID";

                    SqlCeCommand cmdSel = new SqlCeCommand(strSelect, con);
                    List<SqlCeParameter> parameterListSel = new List<SqlCeParameter>();
                    parameterListSel.Add(new SqlCeParameter("@QID", mondaiID));
                    parameterListSel.Add(new SqlCeParameter("@TYPEID", typeID));
                    foreach (SqlCeParameter sqlParam in parameterListSel)
                    {
                        cmdSel.Parameters.Add(sqlParam);
                    }
                    // A count of 0 inserts a new row with equal created and modified times;
                    // otherwise the existing row is updated in place.
                    int iCnt = (int)cmdSel.ExecuteScalar();
                    if (iCnt == 0)
                    {
                        //データ書き込み用SQL
                        string strInsert =
                        @"INSERT INTO property_values (question_id, type_id, value, created, modified) 
                        VALUES (@QID, @TYPEID, @VALUE, @CREATED, @MODIFIED)";

                        //フォームの情報をデータベースに保存
                        SqlCeCommand cmd = new SqlCeCommand(strInsert, con);
                        List<SqlCeParameter> parameterList = new List<SqlCeParameter>();
                        parameterList.Add(new SqlCeParameter("@QID", mondaiID));
                        parameterList.Add(new SqlCeParameter("@TYPEID", typeID));
                        parameterList.Add(new SqlCeParameter("@VALUE", property));
                        parameterList.Add(new SqlCeParameter("@CREATED", DateTime.Now));
                        parameterList.Add(new SqlCeParameter("@MODIFIED", DateTime.Now));
                        foreach (SqlCeParameter sqlParam in parameterList)
                        {
                            cmd.Parameters.Add(sqlParam);
                        }
                        cmd.ExecuteNonQuery();
                    }
                    else
                    {
                        //データ書き込み用SQL
                        string strUppdate =
                        @"UPDATE property_values  
                        SET value = @VALUE, modified = @MODIFIED
                        Where question_id = @QID and type_id = @TYPEID";

                        //フォームの情報をデータベースに保存
                        SqlCeCommand cmd = new SqlCeCommand(strUppdate, con);
                        List<SqlCeParameter> parameterList = new List<SqlCeParameter>();
                        parameterList.Add(new SqlCeParameter("@QID", mondaiID));
                        parameterList.Add(new SqlCeParameter("@TYPEID", typeID));
                        parameterList.Add(new SqlCeParameter("@VALUE", property));
                        parameterList.Add(new SqlCeParameter("@MODIFIED", DateTime.Now));
                        foreach (SqlCeParameter sqlParam in parameterList)
                        {
                            cmd.Parameters.Add(sqlParam);
                        }
                        cmd.ExecuteNonQuery();
                    }
                }
                catch (SqlCeException ex)
                {
                    // As in PropertySave, only SqlCeException is turned into a message and -1.
                    MessageBox.Show(ex.Message);
                    iReturn = -1;

                }
                finally
                {
                    if (con != null) con.Close();
                }
                return iReturn;
            }
        }
        
        /// <summary>
        /// カテゴリーからTagを抽出し細目(名称)を作成
        /// </summary>
        /// <param name="xmlFile">階層XMLファイル名</param>
        /// <param name="category">Tag名</param>
        private static void GetCategoryTag(string xmlFile, string category)
        {
            // Nothing is returned; the result is whatever SearchNode stores in strTag. strTag is
            // not cleared first, so when no path matches it keeps its earlier value. Any
            // exception, such as a missing file or malformed XML, is swallowed and ends the
            // search.
            try
            {
                //XMLオブジェクトのインスタンスを作成
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(xmlFile);

                string tmp = category;
                // SearchNode joins the Text attributes with the full-width "＞", so a category
                // written as "A>B" must become "A＞B" to compare equal to a built path.
                tmp = tmp.Replace(">", "＞");    //">" があると認識されないため
                // The search starts at the document element with an empty prefix, so paths of its
                // direct children are just their own Text.
                SearchNode(xmlDoc.DocumentElement, "", tmp);    //オブジェクトを取得し，細目をtextに入れる

                return;
            }
            catch (Exception )
            {
                return;
            }
        }
        /// <summary>
        /// XML階層の構造を作る
        /// </summary>
        /// <param name="inXmlNode"></param>
        /// <param name="inText"></param>
        /// <param name="inCategory"></param>
        private static void SearchNode(XmlNode inXmlNode, string inText, string inCategory)
        {

            XmlNode childNode;
            XmlNodeList nodeList;
            string text, tmptext;

            // For a node with children each child's path is checked; a match stores that child's
            // Tag and does not descend into it, but later siblings are still checked, so a later
            // match overwrites strTag.
            if (inXmlNode.HasChildNodes)
            {
                nodeList = inXmlNode.ChildNodes;
                for (int i = 0; i <= nodeList.Count - 1; i++)
                {
                    childNode = inXmlNode.ChildNodes[i];
                    // The child is cast to XmlElement to read its attributes; a text or comment
                    // child throws InvalidCastException, which GetCategoryTag catches, ending the
                    // whole search.
                    tmptext = ((XmlElement)childNode).GetAttribute("Text");
                    // An empty prefix means a top-level node; otherwise the path grows by one
                    // level, for example "数学" and then "図形" gives "数学＞図形".
                    if (inText == "")
                    {
                        text =  tmptext;
                    }
                    else
                    {
                        text = inText + "＞" + tmptext;
                    }
                    if (inCategory == text)
                    {
                        strTag = ((XmlElement)childNode).GetAttribute("Tag");
                    }
                    else
                    {
                        SearchNode(childNode, text, inCategory);
                    }
                }
                // Returning here keeps the childless-node check below for nodes without children.
                return;
            }

            // A childless node compares prefix + "＞" + its own Text. When reached through
            // recursion the prefix already ends with its Text: a leaf "B" under "A" is compared as
            // "A＞B" in the parent's loop and as "A＞B＞B" here.
            tmptext = ((XmlElement) inXmlNode).GetAttribute("Text");
            text = inText + "＞" + tmptext;
            if (inCategory == text)
            {
                strTag = ((XmlElement) inXmlNode).GetAttribute("Tag");
            }

        }


        /// <summary>
        /// プロパティリストの取得
        /// (Gridテーブル作成用)
        /// </summary>
        /// <returns>Propatysテーブル</returns>

        public static System.Data.DataTable GetDataSetPropatys(string kyokaID)
        {
            // The property list comes from the file of GetConnectStringTeikyo.
            string strPath = GetConnectStringTeikyo(kyokaID);

            DataSet ds1 = new DataSet("Propatys");
            SqlCeDataAdapter da1;
            System.Data.DataTable dtProp = null;
            using (SqlCeConnection con1 = new SqlCeConnection(strPath))
            {
                try
                {
                    con1.Open(); //接続開始
                    String strSql1 = "SELECT id, name, input_method, input_option, auth, memo, seq, regist, search, grid FROM property_types ";
                    // Only types with seq > 0 are returned, ordered by seq, so types with seq 0 or
                    // less never appear in this list.
                    strSql1 += " WHERE (seq > 0) ORDER BY seq";
                    da1 = new SqlCeDataAdapter(strSql1, con1);
                    da1.Fill(ds1, "Propaty");
                    dtProp = ds1.Tables["Propaty"];
                }
                catch (SqlCeException e1)
                {
                    MessageBox.Show(e1.Message);
                    // null means a database error; an empty result is a table with zero rows.
                    return null;
                }
                finally
                {
                    //各オブジェクトの開放忘れがないか確認
                    if (con1 != null) con1.Close();
                }
            }
            return dtProp;
        }
        /// <summary>
        /// GridテーブルをSQLCEで作成
        /// </summary>
        /// <returns></returns>
        public static int MakeGridTbl(string kyokaID)
        {
            // Returns 0 once every question is written and -1 at the first failure; rows already
            // inserted for earlier questions stay in GridTbl.
            int iReturn = 0;    //戻り値

            string strSort = "";
            // Every read and write in this method uses the file from GetConnectStringKyoka.
            string strPath = GetConnectStringKyoka(kyokaID);

            //プロパティリストの取得
            //Propertyテーブル

            //（properyテーブルからpropertyテーブルを作成する）
            DataSet ds1 = new DataSet("Propatys");
            SqlCeDataAdapter da1;
            System.Data.DataTable dtProp = null;
            using (SqlCeConnection con1 = new SqlCeConnection(strPath))
            {
                try
                {
                    con1.Open(); //接続開始
                    // Unlike GetDataSetPropatys, all property types become columns, including
                    // those with seq 0 or less, ordered by id.
                    String strSql1 = "SELECT * FROM property_types ORDER BY id";
                    da1 = new SqlCeDataAdapter(strSql1, con1);
                    da1.Fill(ds1, "Propaty");
                    dtProp = ds1.Tables["Propaty"];
                }
                catch (SqlCeException e1)
                {
                    MessageBox.Show(e1.Message);
                    return -1;
                }
                finally
                {
                    //各オブジェクトの開放忘れがないか確認
                    if (con1 != null) con1.Close();
                }
            }
            
            // Each property type row gives one K column of the new table.
            int propRows = dtProp.Rows.Count; //propertyの行数　

            string createTbl = "CREATE TABLE GridTbl (";
            createTbl += "id int NOT NULL, ";
            createTbl += "title nvarchar(100), ";
            createTbl += "category_code nvarchar(100), ";
            createTbl += "my_flg nvarchar(50), ";
            createTbl += "filename nvarchar(200), ";
            createTbl += "created datetime, ";
            createTbl += "modified datetime, ";
            // For property ids 1015 and 1020 the loop appends "K1015 nvarchar(300) , K1020
            // nvarchar(300) " and the closing parenthesis follows; a comma is only placed between
            // K columns.
            for (int i = 0; i < propRows; i++)
            {
                createTbl += "K" + dtProp.Rows[i]["id"].ToString() + " nvarchar(300) ";
                if (i < propRows - 1)
                {
                    createTbl += ", ";
                }

            }  
            createTbl += ")";
            
            //Gridテーブルを作成
            using (SqlCeConnection con = new SqlCeConnection(strPath))
            {
                try
                {
                    con.Open(); //接続開始
                                //テーブル削除
                    try
                    {
                        // The table is dropped first so each build starts empty and with the
                        // current set of columns; the empty catch lets the first build go on when
                        // no GridTbl exists yet.
                        SqlCeCommand cmdDel = new SqlCeCommand("DROP TABLE GridTbl", con);
                        cmdDel.ExecuteNonQuery();
                    }
                    catch
                    {
                    }
                    //テーブル作成
                    SqlCeCommand cmd = new SqlCeCommand(createTbl, con);
                    // CREATE runs on the same connection right after the drop attempt.
                    cmd.ExecuteNonQuery();
                }
                catch (SqlCeException e1)
                {
                    MessageBox.Show(e1.Message);
                    return -1;
                }
                finally
                {
                    //各オブジェクトの開放忘れがないか確認
                    if (con != null) con.Close();
                }
            }

            //(問題テーブルから、propertyを取得しGridTblにデータを取り込む)
            DataSet ds2 = new DataSet("Propatys");
            SqlCeDataAdapter da2;
            System.Data.DataTable dtQues;    //問題テーブル
            System.Data.DataTable dtPropv = null;  //propartyテーブル
            using (SqlCeConnection con = new SqlCeConnection(strPath))
            {
                try
                {
                    con.Open(); //接続開始
                    // Every question is loaded without a filter, so GridTbl gets one row per
                    // question.
                    String strSql = "SELECT * FROM questions ";
                    da2 = new SqlCeDataAdapter(strSql, con);
                    da2.Fill(ds2, "Question");
                    dtQues = ds2.Tables["Question"];
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                    return -1;
                }
                finally
                {
                    //各オブジェクトの開放忘れがないか確認
                    if (con != null) con.Close();
                }
                //
                int queRows = dtQues.Rows.Count; //questionの行数
                for (int q = 0; q < queRows; q++)//行分繰り返す
                {
                    string strQueID = dtQues.Rows[q]["id"].ToString();  //問題番号
                    // Each question gets its own connection for reading its property values; the
                    // insert below opens yet another.
                    using (SqlCeConnection con1 = new SqlCeConnection(strPath))
                    {
                        try
                        {
                            con1.Open(); //接続開始
                            //問題番号からProperty_Valueテーブルを作成
                            String strSql = "SELECT * FROM property_values WHERE question_id = @QID";
                            da2 = new SqlCeDataAdapter(strSql, con1);
                            // The question id is passed as a parameter rather than written into
                            // the SQL text.
                            da2.SelectCommand.Parameters.Add(new SqlCeParameter("@QID", strQueID));
                            DataSet ds3 = new DataSet();
                            da2.Fill(ds3, "Propertyv");
                            dtPropv = ds3.Tables["Propertyv"];

                            // K1015 is always listed right after modified and is given strSort, so
                            // it holds the sort number; a stored 1015 value is left out of the
                            // loops below so the column is named once. GridTbl has only the K
                            // columns created from property_types, so this insert needs a
                            // property type with id 1015.
                            string insertSql = "INSERT INTO GridTbl (id, title, category_code, my_flg, filename, created, modified, K1015";
                            //Gridテーブルの属性の数を数えカラム名を付ける
                            int propvRows = dtPropv.Rows.Count;
                            string strkomoku = "";
                            // The column list and the value list below use the same filter over
                            // the same rows in the same order, so the nth added column receives
                            // the nth added value. A question with no property values gets only
                            // the fixed columns and K1015.
                            for (int i = 0; i < propvRows; i++)
                            {
                                strkomoku = "K" + dtPropv.Rows[i]["type_id"].ToString();
                                if (strkomoku != "K1015" && IsKomokuExistGridtbl(kyokaID, strkomoku) == true)
                                {
                                    insertSql = insertSql + ", " + strkomoku ;
                                }
                            }
                            // Rows whose my_flg is "収録データ" get their sort number from GetSortNO
                            // using the filename; every other row gets "9010".
                            if (dtQues.Rows[q]["my_flg"].ToString() == "収録データ")
                            {
                                strSort = GetSortNO(strPath, dtQues.Rows[q]["filename"].ToString());
                            }
                            else
                            {
                                strSort = "9010";
                            }

                            insertSql += ") VALUES (";
                            // id is written as a bare number, while the text columns are quoted
                            // with each single quote doubled, so a title like "It's" is stored as
                            // 'It''s'.
                            insertSql += dtQues.Rows[q]["id"].ToString();
                            insertSql += ",'" + dtQues.Rows[q]["title"].ToString().Replace("'", "''") + "'";
                            insertSql += ",'" + dtQues.Rows[q]["category_code"].ToString().Replace("'", "''") + "'";
                            insertSql += ",'" + dtQues.Rows[q]["my_flg"].ToString().Replace("'", "''") + "'";
                            insertSql += ",'" + dtQues.Rows[q]["filename"].ToString().Replace("'", "''") + "'";
                            dtQues.Rows[q]["created"].ToString();
                            // created and modified are written using the ToString of each stored
                            // value; a database null becomes the empty string ''.
                            insertSql += ",'" + dtQues.Rows[q]["created"].ToString() + "'";
                            insertSql += ",'" + dtQues.Rows[q]["modified"].ToString() + "'";
                            // The sort number fills the K1015 slot named first in the column list.
                            insertSql += ",'" + strSort + "'";
                            for (int j = 0; j < propvRows; j++)
                            {
                                // Same test as the column loop, so values line up with their
                                // columns.
                                if (dtPropv.Rows[j]["type_id"].ToString() != "1015" && IsKomokuExistGridtbl(kyokaID, "K" + dtPropv.Rows[j]["type_id"].ToString()) == true)
                                {
                                    insertSql += ",'" + dtPropv.Rows[j]["value"].ToString().Replace("'", "''") + "'";
                                }
                            }
                            insertSql += ")";      //最後に）締めます

                            // The insert runs on its own connection; a failure shows the message
                            // and returns -1 at once.
                            using (SqlCeConnection conG = new SqlCeConnection(strPath))
                            {
                                try
                                {
                                    conG.Open();
                                    SqlCeCommand cmd = new SqlCeCommand(insertSql, conG);
                                    cmd.ExecuteNonQuery();
                                }
                                catch (SqlCeException ex)
                                {
                                    MessageBox.Show(ex.Message);
                                    return -1;
                                }
                                finally
                                {
                                    if (conG != null) conG.Close();
                                }
                            }
                        }
                        catch (SqlCeException ex)
                        {
                            MessageBox.Show(ex.Message);
                            return -1;
                        }
                        finally
                        {
                            //各オブジェクトの開放忘れがないか確認
                            if (con1 != null) con1.Close();
                        }
                    }
                }
            }

            return iReturn;
        }



        /// <summary>
        /// 問題詳細が"編集"された場合、Gridテーブル情報を更新
        /// </summary>
        /// <returns></returns>
        public static int UppdateGridTbl(string kyokaID, string strQuestionID, int sw)
        {
            int iReturn = 0;    //戻り値
            // Default sort number, used for any question that is not "収録データ".
            string strSort = "9010";

			string strPath = "";
			// sw == 1 selects the GetConnectStringKyoka file and any other value the
			// GetConnectStringTeikyo file; GetDataSetGrid and GetPrintDataSetGrid use the same
			// switch.
			if (sw == 1)
            {
				strPath = GetConnectStringKyoka(kyokaID); 
            }
			else
            {
                strPath = GetConnectStringTeikyo(kyokaID);  //提供ファイル
            }

            //（propertyテーブルにデータ整備する）
            DataSet ds1 = new DataSet("Propatys");
            SqlCeDataAdapter da1;
            System.Data.DataTable dtQues = null;    //問題テーブル
            System.Data.DataTable dtPropv = null;  //propartyテーブル

            //削除処理
            using (SqlCeConnection con1 = new SqlCeConnection(strPath))
            {
                // Open is outside the try, so a failure to open leaves the method as an exception
                // rather than a -1 result.
                con1.Open(); //接続開始
                SqlCeTransaction tran = con1.BeginTransaction();
                try
                {
                    try
                    {
                        try
                        {
                            //テーブル削除
                            String strSql = "DELETE FROM GridTbl WHERE id = @ID OR id IN (SELECT id FROM questions WHERE uppdate = 1)";
                            SqlCeCommand cmdDel = new SqlCeCommand(strSql, con1);
                            cmdDel.Parameters.Add(new SqlCeParameter("@ID", strQuestionID));
                            cmdDel.ExecuteNonQuery();
                        }
                        catch (SqlCeException e)
                        {
                            // The inner catch handles a DELETE failure: the transaction is rolled
                            // back and -1 returned.
                            tran.Rollback();
                            MessageBox.Show(e.Message);
                            return -1;
                        }
                        // The outer catch covers a SqlCeException raised by Commit itself.
                        tran.Commit();
                    }
                    catch (SqlCeException e)
                    {
                        tran.Rollback();
                        MessageBox.Show(e.Message);
                        return -1;
                    }
                }
                finally
                {
                    //各オブジェクトの開放忘れがないか確認
                    if (con1 != null) con1.Close();
                }
            }

            //更新分を追加処理
            using (SqlCeConnection con1 = new SqlCeConnection(strPath))
            {
                try
                {
                    con1.Open(); //接続開始
                    //削除後に残ったデータを更新
                    String strSql = "SELECT * FROM questions WHERE uppdate = 1";
                    da1 = new SqlCeDataAdapter(strSql, con1);
                    da1.Fill(ds1, "Question");
                    dtQues = ds1.Tables["Question"];
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                    return -1;
                }
                finally
                {
                    //各オブジェクトの開放忘れがないか確認
                    if (con1 != null) con1.Close();
                }
            }
            // dtQues is filled here, since the only failure path above returns -1 first.
            int queRows = dtQues.Rows.Count; //questionの行数
            //テーブル作成
            for (int q = 0; q < queRows; q++)//行分繰り返す
            {
                string strQueID = dtQues.Rows[q]["id"].ToString();  //問題番号
                using (SqlCeConnection con1 = new SqlCeConnection(strPath))
                {
                    // As with the delete, Open is outside the try, so opening errors leave the
                    // method as exceptions.
                    con1.Open(); //接続開始
                    SqlCeTransaction tran = con1.BeginTransaction();
                    try
                    {
                        try
                        {
                            //問題番号からProperty_Valueテーブルを作成
                            String strSql = "SELECT * FROM property_values WHERE question_id = @QID";
                            da1 = new SqlCeDataAdapter(strSql, con1);
                            da1.SelectCommand.Parameters.Add(new SqlCeParameter("@QID", strQueID));
                            DataSet ds2 = new DataSet();
                            da1.Fill(ds2, "Propertyv");
                            dtPropv = ds2.Tables["Propertyv"];
                            // The column and value lists are built exactly as in MakeGridTbl, with
                            // K1015 carrying the sort number.
                            string insertSql = "INSERT INTO GridTbl (id, title, category_code, my_flg, filename, created, modified, K1015";
                            //Gridテーブルの属性の数を数えカラム名を付ける
                            int propvRows = dtPropv.Rows.Count;
                            string strkomoku = "";
                            for (int i = 0; i < propvRows; i++)
                            {
                                strkomoku = "K" + dtPropv.Rows[i]["type_id"].ToString();
                                if (strkomoku != "K1015" && IsKomokuExistGridtbl(kyokaID, strkomoku) == true)
                                {
                                    insertSql = insertSql + ", " + strkomoku;
                                }
                            }
                            // The sort number is chosen per row, so strSort always reflects the
                            // current question.
                            if (dtQues.Rows[q]["my_flg"].ToString() == "収録データ")
                            {
                                strSort = GetSortNO(strPath, dtQues.Rows[q]["filename"].ToString());
                            }
                            else
                            {
                                strSort = "9010";
                            }
                            insertSql += ") VALUES (";
                            insertSql += dtQues.Rows[q]["id"].ToString();
                            insertSql += ",'" + dtQues.Rows[q]["title"].ToString().Replace("'", "''") + "'";
                            insertSql += ",'" + dtQues.Rows[q]["category_code"].ToString().Replace("'", "''") + "'";
                            insertSql += ",'" + dtQues.Rows[q]["my_flg"].ToString().Replace("'", "''") + "'";
                            insertSql += ",'" + dtQues.Rows[q]["filename"].ToString().Replace("'", "''") + "'";
                            dtQues.Rows[q]["created"].ToString();
                            insertSql += ",'" + dtQues.Rows[q]["created"].ToString() + "'";
                            insertSql += ",'" + dtQues.Rows[q]["modified"].ToString() + "'";
                            insertSql += ",'" + strSort + "'";
                            for (int j = 0; j < propvRows; j++)
                            {
                                if (dtPropv.Rows[j]["type_id"].ToString() != "1015" && IsKomokuExistGridtbl(kyokaID, "K" + dtPropv.Rows[j]["type_id"].ToString()) == true)
                                {
                                    insertSql += ",'" + dtPropv.Rows[j]["value"].ToString().Replace("'", "''") + "'";
                                }
                            }
                            insertSql += ")";      //最後に）締めます
                            //テーブル作成
                            using (SqlCeConnection conG = new SqlCeConnection(strPath))
                            {
                                try
                                {
                                    conG.Open();
                                    SqlCeCommand cmd = new SqlCeCommand(insertSql, conG);
                                    cmd.ExecuteNonQuery();
                                }
                                catch (SqlCeException ex)
                                {
                                    MessageBox.Show(ex.Message);
                                    return -1;
                                }
                                finally
                                {
                                    if (conG != null) conG.Close();
                                }
                            }
                            // The flag is cleared only after the insert succeeds; if the insert
                            // fails the method returns -1 first, the question stays flagged, and
                            // the next call deletes and rewrites its row again.
                            using (SqlCeConnection conG = new SqlCeConnection(strPath))
                            {
                                try
                                {
                                    conG.Open();
                                    // The uppdate flag is cleared for each flagged row q once its
                                    // grid row is written.
                                    insertSql = "UPDATE questions SET uppdate = Null WHERE id = @ID";
                                    SqlCeCommand cmd = new SqlCeCommand(insertSql, conG);
                                    cmd.Parameters.Add(new SqlCeParameter("@ID", strQueID));
                                    cmd.ExecuteNonQuery();
                                }
                                catch (SqlCeException ex)
                                {
                                    MessageBox.Show(ex.Message);
                                    return -1;
                                }
                                finally
                                {
                                    if (conG != null) conG.Close();
                                }
                            }
                            // Commit is reached only after both the insert and the flag update for
                            // this question succeed.
                            tran.Commit();
                        }
                        catch (SqlCeException ex)
                        {
                            tran.Rollback();
                            MessageBox.Show(ex.Message);
                            return -1;
                        }
                    }
                    finally
                    {
                        //各オブジェクトの開放忘れがないか確認
                        if (con1 != null) con1.Close();
                    }
                }
            }

            return iReturn;
        }


        /// <summary>
        /// GridテーブルをSQLCEで作成後、ダウンロード検索画面表示用
        /// </summary>
        /// <param name="mondaiID">問題ID</param>
        /// <returns>Gridテーブル</returns>
        public static System.Data.DataTable GetDataSetGrid(string kyokaID, string mondaiID, int sw)
        {
			// Same file choice as UppdateGridTbl: sw == 1 uses the Kyoka file, anything else the
			// Teikyo file.
			string strPath = "";
			if (sw == 1)
			{
				strPath = GetConnectStringKyoka(kyokaID);
			}
			else
			{
				strPath = GetConnectStringTeikyo(kyokaID);  //提供ファイル
			}

			DataSet ds1 = new DataSet("Grids");
            SqlCeDataAdapter da1;
            System.Data.DataTable dtGrid = null;
            using (SqlCeConnection con1 = new SqlCeConnection(strPath))
            {
                try
                {
                    con1.Open(); //接続開始
                    String strSql1 = "SELECT * FROM GridTbl ";
                    // The CREATE in MakeGridTbl puts no key on id, so the returned table can hold
                    // zero, one or several rows for this id.
                    strSql1 = strSql1 + " WHERE id = @ID";
                    da1 = new SqlCeDataAdapter(strSql1, con1);
                    da1.SelectCommand.Parameters.Add(new SqlCeParameter("@ID", mondaiID));
                    da1.Fill(ds1, "Grid");
                    dtGrid = ds1.Tables["Grid"];
                }
                catch (SqlCeException e1)
                {
                    MessageBox.Show(e1.Message);
                    // null signals a database error; an id with no row gives an empty table.
                    return null;
                }
                finally
                {
                    //各オブジェクトの開放忘れがないか確認
                    if (con1 != null) con1.Close();
                }
            }
            return dtGrid;
        }
        /// <summary>
        /// 新規データベースの小テストまでを組み合わせるDB
        /// （printsテーブル用）
        /// </summary>
        /// <returns></returns>
        public static System.Data.DataTable GetPrintDataSetGrid(string kyokaID, string printID, int sw)
        {
            string strType = "";
            // "ment" is a mode rather than an id: printID is set to null so the list branch runs,
            // and strType adds a my_flg filter there.
            if (printID == "ment")
            {
                strType = printID;
                printID = null;
            }
            string strPath = "";
            if (sw == 1)
            {
                strPath = GetConnectStringKyoka(kyokaID);
            }
            else
            {
                strPath = GetConnectStringTeikyo(kyokaID);  //提供ファイル
            }

            DataSet ds1 = new DataSet("Prints");
            SqlCeDataAdapter da1;
            System.Data.DataTable dtPrint = null;
            using (SqlCeConnection con1 = new SqlCeConnection(strPath))
            {
                try
                {
                    con1.Open(); //接続開始
                    String strSql1 = "SELECT * FROM prints ";
                    // A non-null printID selects that one print; a null one lists prints filtered
                    // by subject.
                    if (printID != null)
                    {
                        strSql1 = strSql1 + " WHERE id = @ID";
                    }
                    else
                    {
                        //教材種類での分岐、印刷データ、一覧の教材名の表示順を整理
                        if (kyokaID == "MATH")
                        {
                            strSql1 += " WHERE category_code != N'1'";
                        }
                        else
                        {
                            strSql1 += " WHERE SUBSTRING(category_code, 1, 1) NOT IN (N'1', N'2', N'3', N'4')";
                        }
                        if (strType == "ment")
                        {
                            //教材説明メモ（問題なし）
                            strSql1 += " AND my_flg = '収録データ'";
                        }

                    }
                    // ORDER BY title is appended in both branches.
                    strSql1 += " ORDER by title";

                    da1 = new SqlCeDataAdapter(strSql1, con1);
                    // The parameter is added only when the WHERE id = @ID placeholder was written
                    // into the SQL.
                    if (printID != null)
                    {
                        da1.SelectCommand.Parameters.Add(new SqlCeParameter("@ID", printID));
                    }
                    da1.Fill(ds1, "Print");
                    dtPrint = ds1.Tables["Print"];
                }
                catch (SqlCeException e1)
                {
                    MessageBox.Show(e1.Message);
                    return null;
                }
                finally
                {
                    //各オブジェクトの開放忘れがないか確認
                    if (con1 != null) con1.Close();
                }
            }
            // Returns the filled prints table, or null if a SqlCeException occurred above.
            return dtPrint;
        }
    }
}
