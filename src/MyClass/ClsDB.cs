/*
 * Locates the add-in's SQL Server Compact database files under the common application data folder
 * and wraps short reads and writes against them. Every connection string comes from
 * GetSysavelRoot: Configure.sdf holds the settings and repositories tables, and the Repository.sdf
 * files under each kyoka folder hold the questions, prints, templates and names tables. Each
 * database method opens its own connection, runs parameterised queries or commands, and closes the
 * connection before returning. Most of them catch SqlCeException, show its message in a MessageBox
 * and return a fallback value (null, false or a starting ID) instead of throwing. Folder paths
 * come either from live add-in state (GetPathName) or from paths saved by SetPathName with a
 * "{root}" token, which GetStoredPathName expands again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlServerCe;

namespace CalriTix.MyClass
{
    public sealed partial class ClsDB
    {

        /// <summary>
        /// Static, so one value is shared by every caller in the process.
        /// </summary>
        public static string strTag ;

        /// <summary>
        /// Both branches build the same path, so the result is always the common application data
        /// folder plus "\SysavelDB".
        /// </summary>
        public static string GetSysavelRoot()
        {
            string strPATH = "";
            string folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            if (folderPath.Contains("ProgramData"))
                {
                strPATH = folderPath + "\\SysavelDB";
            }
            else {
               strPATH = folderPath + "\\SysavelDB"; }
            return strPATH;
        }

        /// <summary>
        /// Settings and the textbook list live in Configure.sdf under root\SysavelJH. The subject
        /// repositories are in the subject folders built below.
        /// </summary>
        public static string GetConnectString()
        {
            string strConn;
            string ConfPath = GetSysavelRoot();
            // With a root of C:\ProgramData\SysavelDB this gives Data
            // Source=C:\ProgramData\SysavelDB\SysavelJH\Configure.sdf, with an empty password.
            strConn = "Data Source=" + ConfPath + "\\SysavelJH\\Configure.sdf;Password=;Persist Security Info=False";
            return strConn;
        }

        /// <summary>
        /// Subject repository directly under root\SysavelJH\&lt;kyokaID&gt;.
        /// </summary>
        public static string GetConnectStringTeikyo(string kyokaID)
        {
            string strConn;
            string ConfPath = GetSysavelRoot();
            // kyokaID is concatenated as is, so it must be a valid folder name; "MATH" gives
            // root\SysavelJH\MATH\Repository.sdf.
            strConn = "Data Source=" + ConfPath + "\\SysavelJH\\" + kyokaID + "\\Repository.sdf;Password=;Persist Security Info=False";
            return strConn;
        }

        /// <summary>
        /// Points at the repository in the Current subfolder of the kyoka folder; for example,
        /// "MATH" gives root\SysavelJH\MATH\Current\Repository.sdf. The templates, names and ID
        /// lookups below use this file, while GetConnectStringTeikyo points one level higher.
        /// </summary>
        public static string GetConnectStringKyoka(string kyokaID)
        {
            string strConn;
            string ConfPath = GetSysavelRoot();
            strConn = "Data Source=" + ConfPath + "\\SysavelJH\\" + kyokaID + "\\Current\\Repository.sdf;Password=;Persist Security Info=False";
            return strConn;
        }

        /// <summary>
        /// Per-user repository under root\SysavelJH\&lt;kyokaID&gt;\&lt;userID&gt;.
        /// </summary>
        public static string GetConnectStringUser(string kyokaID, string userID)
        {
            string strConn;
            string ConfPath = GetSysavelRoot();
            string DataPath = ConfPath + "\\SysavelJH\\" + kyokaID + "\\" + userID;
            strConn = "Data Source=" + DataPath + "\\Repository.sdf;Password=;Persist Security Info=False";
            return strConn;
        }
                
        /// <summary>
        /// Upsert of one name/value row in the settings table of Configure.sdf: a count decides
        /// between INSERT and UPDATE, so calling it twice with the same name leaves one row holding
        /// the newer value.
        /// </summary>
        public static void SetSettings(string strName, string strValue)
        {
            string strConn = GetConnectString();
            using (SqlCeConnection conn = new SqlCeConnection(strConn))
            {

                try
                {
                    conn.Open();
                    string sql = "SELECT Count(*) FROM settings Where name = @NAME";
                    SqlCeCommand command = new SqlCeCommand(sql, conn);
                    List<SqlCeParameter> paramsList = new List<SqlCeParameter>();
                    paramsList.Add(new SqlCeParameter("@NAME", strName));
                    foreach (SqlCeParameter param in paramsList)
                    {
                        command.Parameters.Add(param);
                    }

                    // Count(*) comes back as an int from ExecuteScalar, so the direct cast works;
                    // zero means the name is new.
                    int exRecCnt = (int)command.ExecuteScalar();
                    
                    if (exRecCnt == 0)
                    {
                            // created is written only here, on first insert; later calls through
                            // the UPDATE branch change only value and modified.
                            string strSQL = "INSERT INTO settings (name, value, created, modified) \r\n                        VALUES (@NAME, @VALUE, @CREATED, @MODIFIED)";
                            SqlCeCommand cmdUpd = new SqlCeCommand(strSQL, conn);
                            List<SqlCeParameter> paramsList2 = new List<SqlCeParameter>();
                            paramsList2.Add(new SqlCeParameter("@NAME", strName));
                            paramsList2.Add(new SqlCeParameter("@VALUE", strValue));
                            paramsList2.Add(new SqlCeParameter("@CREATED", DateTime.Now));
                            paramsList2.Add(new SqlCeParameter("@MODIFIED", DateTime.Now));
                            foreach (SqlCeParameter param in paramsList2)
                            {
                                cmdUpd.Parameters.Add(param);
                            }

                            cmdUpd.ExecuteNonQuery();
                    }
                    else
                    {
                            // Matches every row with this name; the count check above keeps it to
                            // one row when rows are written only through this method.
                            string strSQL = "UPDATE settings  \r\n                        SET value = @VALUE, modified = @MODIFIED\r\n                        Where name = @NAME";
                            SqlCeCommand cmdUpd = new SqlCeCommand(strSQL, conn);
                            List<SqlCeParameter> paramsList2 = new List<SqlCeParameter>();
                            paramsList2.Add(new SqlCeParameter("@NAME", strName));
                            paramsList2.Add(new SqlCeParameter("@VALUE", strValue));
                            paramsList2.Add(new SqlCeParameter("@MODIFIED", DateTime.Now));
                            foreach (SqlCeParameter param in paramsList2)
                            {
                                cmdUpd.Parameters.Add(param);
                            }

                            cmdUpd.ExecuteNonQuery();
                    }

                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    // Closing here runs before the using block disposes the connection, so the
                    // file is released even after a caught exception.
                    if (conn != null)
                        conn.Close();
            
                }
            }
        }

        /// <summary>
        /// Returns a setting value. The two reserved names are answered from the root path alone,
        /// without opening the database. Any other name is looked up in the settings table, and
        /// null is returned when no row matches or a SqlCeException occurs.
        /// </summary>
        public static string GetSettings(string strName)
        {
            string strRtn = null;
            // AppPath を取得する
            string folderPath = GetSysavelRoot();
            string rootPath = folderPath + "\\SysavelJH";
            string tempPath = folderPath + "\\SysavelJH\\TEMP";

            // The comparisons are exact and case-sensitive; "rootfolder" falls through to the
            // database lookup.
            if (strName == "RootFolder")
            {
                return rootPath;
            }

            if (strName == "TempFolder")
            {
                return tempPath ;
            }

            string strConn = GetConnectString();
         
            using (SqlCeConnection conn = new SqlCeConnection(strConn))
            {
                try
                {
                    conn.Open();
                    string sql = "SELECT value FROM settings Where name = @NAME";
                    SqlCeCommand command = new SqlCeCommand(sql, conn);
                    List<SqlCeParameter> paramsList = new List<SqlCeParameter>();
                    paramsList.Add(new SqlCeParameter("@NAME", strName));
                    foreach (SqlCeParameter param in paramsList)
                    {
                        command.Parameters.Add(param);
                    }

                    // ExecuteScalar yields null when no row matches, and the cast then gives a
                    // null result.
                    strRtn = (string)command.ExecuteScalar();
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (conn != null)
                        conn.Close();
                }
            }
            return strRtn;

        }


        /// <summary>
        /// Maps the add-in's current kyoka ID to a display name: the exact string "MATH" gives
        /// "算数・数学", and every other value, including null, gives "理科".
        /// </summary>
        public static string GetKyoka()
        {
            string kyokaMEI = "";
            string strKyokaID = Globals.ThisAddIn.CurrentKyokaID;

            if (strKyokaID == "MATH")
            {
                kyokaMEI = "算数・数学";
            }
            else
            {
                kyokaMEI = "理科";
            }
            return kyokaMEI;
        }

        /// <summary>
        /// Upper-cases the add-in's current kyoka ID, so "math" becomes "MATH"; a null
        /// CurrentKyokaID throws here because ToUpper is called on it.
        /// </summary>
        public static string GetKyokaID()
        {
            string kyokaID = "";
            kyokaID = Globals.ThisAddIn.CurrentKyokaID;
           
            return kyokaID.ToUpper();
        }

        /// <summary>
        /// Fills a DataTable named "Text" with the code and title of every installed row in the
        /// repositories table of Configure.sdf; on a SqlCeException the message is shown and null
        /// is returned.
        /// </summary>
        public static DataTable GetDataSetTextBooks()
        {
            // データベースから「教科書一覧」を取得する＝教科書名、ID
            string strConn = GetConnectString();
   
            DataSet ds = new DataSet("TextBook");
            SqlCeDataAdapter da;
            DataTable tableName = null;
            using (SqlCeConnection conn = new SqlCeConnection(strConn) )
            {
                try
                {

                    conn.Open();
                    string sql = "SELECT code, title FROM repositories";
                    sql += " Where installed = 1";     // インストール済みの教科書一覧を取得する

                    da = new SqlCeDataAdapter(sql, conn);
                    da.Fill(ds, "Text");

                    tableName = ds.Tables["Text"];
                    // Returning inside the using still disposes the connection; the table itself
                    // stays usable because it was filled by the adapter and is held by the
                    // DataSet.
                    return tableName;

                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                }



            }
            // Reached only after a caught SqlCeException, when tableName is still null.
            return tableName;


        }

        /// <summary>
        /// Flags one repositories row as installed so GetDataSetTextBooks lists it. A null ID is
        /// sent as DBNull, and "code = NULL" matches no row, so nothing changes.
        /// </summary>
        public static void SetKyokaInstalled(string strKyokaID)
        {
            string strConn = GetConnectString();
            using (SqlCeConnection conn = new SqlCeConnection(strConn))
            {
                try
                {
                    conn.Open();
                    string sql = "UPDATE repositories SET installed = 1 Where code = @CODE";
                    SqlCeCommand command = new SqlCeCommand(sql, conn);
                    command.Parameters.Add(new SqlCeParameter("@CODE", (object)strKyokaID ?? DBNull.Value));
                    command.ExecuteNonQuery();
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (conn != null)
                    {
                        conn.Close();
                    }
                }

            }


        }


        /// <summary>
        /// Saves one of five folder paths for a kyoka row in the repositories table. The id picks
        /// the column, and the path is stored relative to the current root.
        /// </summary>
        public static void SetPathName(string kyokaID, string id, string strPath)
        {
            string strConn = GetConnectString();
            
            string rootPath = GetSysavelRoot();
            // Stores the path with the local root replaced by the "{root}" token, so the row stays
            // valid if the root moves. GetStoredPathName expands the token back with the same root.
            strPath = strPath.Replace(rootPath, "{root}");


            using (SqlCeConnection conn = new SqlCeConnection(strConn))
            {
                try
                {
                    conn.Open();
                    string strSQL = "UPDATE repositories ";
                    // The column name comes only from these fixed strings, so id never reaches the
                    // SQL text. Any other id adds no SET clause, and the statement is then only
                    // "UPDATE repositories  Where code = @KYOKA".
                    switch (id)
                    {
                        case "question":
                            strSQL += "SET question_path = @PATH";
                            break;
                        case "my_question":
                            strSQL += "SET my_question_path = @PATH";
                            break;
                        case "print":
                            strSQL += "SET print_path = @PATH";
                            break;
                        case "my_print":
                            strSQL += "SET my_print_path = @PATH";
                            break;
                        case "image":
                            strSQL += "SET image_path = @PATH";
                            break;

                    }
                    // Matches on code, so a kyokaID with no repositories row updates nothing and
                    // raises no error.
                    strSQL += " Where code = @KYOKA";

                    SqlCeCommand cmdCre = new SqlCeCommand(strSQL, conn);
                    List<SqlCeParameter> paramsList = new List<SqlCeParameter>();
                    paramsList.Add(new SqlCeParameter("@PATH", strPath));
                    paramsList.Add(new SqlCeParameter("@KYOKA", kyokaID));
                    foreach (SqlCeParameter param in paramsList)
                    {
                        cmdCre.Parameters.Add(param);
                    }

                    cmdCre.ExecuteNonQuery();
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (conn != null)
                    {
                        conn.Close();
                    }
                }
            }

        }

        /// <summary>
        /// Builds the folder from the current add-in state rather than the database; for example,
        /// kyokaID "MATH", id "print" and myflg false give
        /// NetworkPath\SysavelDB\SysavelJH\MATH\MATH_プリント.
        /// </summary>
        public static string GetPathName(string kyokaID, string id, bool myflg)
        {
            string strRtn = ""; 
            string ConfPath = "";
            string PathEnd = null;
            ///共有フォルダから取得する場合
            string strPath = Globals.ThisAddIn.NetworkPath + "\\SysavelDB" + "\\SysavelJH\\" + kyokaID ;

            ///ユーザーフォルダから取得する場合
            if (myflg == true)
            {
                // In the user case the folder comes from UserPath and UserID, and the kyokaID
                // folder sits directly under the user ID, with no SysavelJH level.
                ConfPath = Globals.ThisAddIn.UserPath + "\\SysavelDB" + "\\" + Globals.ThisAddIn.UserID + "\\" + kyokaID ;
                strPath = ConfPath;
            }
             
             // An id outside the five cases leaves PathEnd null, and string concatenation treats
             // null as empty, so "MATH" gives a folder ending in \MATH\MATH.
             switch (id)
             {
                 case "question":
                     PathEnd = "_問題";
                     break;
                 case "my_question":
                     PathEnd = "_問題";
                     break;
                 case "print":
                     PathEnd = "_プリント";
                     break;
                 case "my_print":
                     PathEnd = "_マイプリント";
                     break;
                 case "image":
                     PathEnd = "_画像集";
                     break;
             }

             if (myflg == false)
             {
                 strRtn = strPath + "\\" + kyokaID + PathEnd ;
             }
             else
             {
                  // For myflg true the same example gives
                  // UserPath\SysavelDB\<UserID>\MATH\MATH_プリント\MyData.
                  strRtn = strPath + "\\" + kyokaID + PathEnd + "\\MyData";
             }
          
            return strRtn;

        }


        /// <summary>
        /// Reads the folder that SetPathName stored for this kyoka and id, and expands "{root}"
        /// with the current root. If nothing is stored it falls back to a default folder. Any
        /// exception during the query returns null at once, so the fallback is used only when the
        /// query runs and finds an empty value.
        /// </summary>
        public static string GetStoredPathName(string kyokaID, string id, bool myflg)
        {
            string strRtn = "";
            string PathEnd = null;

            string strConn = GetConnectString();

            using (SqlCeConnection conn = new SqlCeConnection(strConn))
            {
                try
                {
                    conn.Open();

                    string sql = "Select ";
                    // The same id-to-column mapping as SetPathName, plus the folder suffix used by
                    // the default below; an unknown id makes the SELECT invalid, and the catch
                    // then returns null.
                    switch (id)
                    {
                        case "question":
                            sql += "question_path";
                            PathEnd = "_問題";
                            break;
                        case "my_question":
                            sql += "my_question_path";
                            PathEnd = "_問題";
                            break;
                        case "print":
                            sql += "print_path";
                            PathEnd = "_プリント";
                            break;
                        case "my_print":
                            sql += "my_print_path";
                            PathEnd = "_マイプリント";
                            break;
                        case "image":
                            sql += "image_path";
                            PathEnd = "_画像集";
                            break;
                        
                    }
                    sql += " From repositories Where code = @KYOKA"; 
               
                    SqlCeCommand command = new SqlCeCommand(sql, conn);
                    List<SqlCeParameter> paramsList = new List<SqlCeParameter>();
                    paramsList.Add(new SqlCeParameter("@KYOKA", kyokaID));
                    foreach (SqlCeParameter param in paramsList)
                    {
                        command.Parameters.Add(param);
                    }


                    var result = command.ExecuteScalar();
                    // A row with a NULL column gives DBNull, while a missing row gives null; both
                    // end up as a null strRtn and so reach the default branch.
                    if (result == DBNull.Value)
                    {
                        strRtn = null;
                    }
                    else
                    {
                        strRtn = (string)result;

                    }

                }
                catch
                {
                    // Catches every exception type, not only SqlCeException, and shows no message;
                    // the caller just receives null.
                    return null;
                }
                finally
                {
                    if (conn != null)
                    {
                        conn.Close();
                    }
                }
            }

            // For example, "{root}\SysavelJH\MATH\MATH_プリント" with root C:\ProgramData\SysavelDB
            // becomes C:\ProgramData\SysavelDB\SysavelJH\MATH\MATH_プリント, plus \MyData when myflg
            // is true.
            if (!string.IsNullOrEmpty(strRtn))
            {
                string PathName = GetSysavelRoot();
                strRtn = strRtn.Replace("{root}", PathName);

                if (myflg == true)
                {
                    strRtn = strRtn + "\\MyData";
                }
            }
            else
            {
                if (myflg == true)
                {
                    string PathName = GetSysavelRoot();
                    // Default user folder: root\SysavelJH\<kyokaID><suffix>\MyData, with the
                    // suffix picked by id above.
                    strRtn = PathName + "\\SysavelJH\\" + kyokaID + PathEnd + "\\MyData";
                }
                else
                {
                    //教科名のみの場合の画像のパスをセットする
                   string strDrive = GetDrive();
                   // This shared-folder default ignores id: "MATH" always gets the drive,
                   // CD_DATA_PATH and the MATH_画像集 folder, and any other kyoka gets one fixed
                   // folder on that drive.
                   if (kyokaID == "MATH")
                   {
                       strRtn = strDrive + ":" + Globals.ThisAddIn.CD_DATA_PATH + "\\" + kyokaID + "_画像集";
                   }
                   else
                   {
                       strRtn = strDrive + ":\\教科書データ\\1_図・写真データ（本冊・マイノート）";
                   }
                }

            }
            return strRtn;

        }
                        
         ///////////////  問題検索 --> テンプレートを表示する  //////////////////////////
        public static DataTable GetDataSetTemplates(string kyokaID, int bunrui)
        {
            // Lists id, title and path from the Current repository of the kyoka, ordered by sort.
            // bunrui 1 reads the Templates table and any other value reads names. The DataTable is
            // named "Template" in both cases, and null is returned after a caught SqlCeException.
            string strConn = GetConnectStringKyoka(kyokaID);

            DataSet ds = new DataSet("Templates");
            SqlCeDataAdapter da;
            DataTable tableName = null;
            using (SqlCeConnection conn = new SqlCeConnection(strConn))
            {
                try
                {

                    conn.Open();
                    string sql = "SELECT id, title, path ";
                    // Only the table name changes, so both tables must have id, title, path and
                    // sort columns.
                    if (bunrui == 1)
                    {
                        sql += " FROM Templates ";
                    }
                    else
                    {
                        sql += " FROM names ";
                    }
                    sql += " Order By sort";

                    da = new SqlCeDataAdapter(sql, conn);
                    da.Fill(ds, "Template");

                    tableName = ds.Tables["Template"];
                    return tableName;


                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                }

            }

            return tableName;

        }

        /// <summary>
        /// Looks up a question ID in the kyoka's base repository, using the file name in fields[12]
        /// of the row passed in. It returns the ID as a string, or null when no row matches or a
        /// SqlCeException occurs. An array shorter than 13 items throws IndexOutOfRangeException
        /// before any query runs, because that index is read while the parameters are built.
        /// </summary>
        public static string ExcelQuestionExist(string kyokaID, string[] fields)
        {
            string strRtn = null;
            object result ;
            string strConn = GetConnectStringTeikyo(kyokaID);
            int recSerial;


            using (SqlCeConnection conn = new SqlCeConnection(strConn))
            {
                try
                {

                    conn.Open();
                    
                    string sql = "SELECT id FROM questions Where filename = @FILENAME";
                    SqlCeCommand command = new SqlCeCommand(sql, conn);
                    List<SqlCeParameter> paramsList = new List<SqlCeParameter>();
                    // The file name is compared exactly as given, so it must carry the same
                    // extension as the stored filename.
                    paramsList.Add(new SqlCeParameter("@FILENAME", fields[12]));
                    foreach (SqlCeParameter param in paramsList)
                    {
                        command.Parameters.Add(param);
                    }

                    

                    result = command.ExecuteScalar();
                    // ExecuteScalar returns null when no row matches; if several rows share the
                    // file name, the first one returned supplies the ID.
                    if (result == null)
                    {
                                strRtn = null;
                    }
                    else
                    {
                                // The id column is cast directly to int, so an ID of 42 is
                                // returned as "42".
                                recSerial = (int)result;
                                strRtn = Convert.ToString(recSerial);

                    }
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                    strRtn = null;
                }
                finally
                {
                    if (conn != null)
                    {
                        conn.Close();
                    }

                }

                return strRtn;

            }


        }

        
        /// <summary>
        /// Same lookup as ExcelQuestionExist, but against the Current repository (sw 1, the default)
        /// unless sw names the base one, and with the file name passed directly.
        /// </summary>
        public static string GetQIDFromFilename(string kyokaID, string fileName, int sw = 1)
        {
            string strRtn = null;
            int recSerial;
            // sw 1 reads root\SysavelJH\<kyokaID>\Current\Repository.sdf; any other value reads
            // root\SysavelJH\<kyokaID>\Repository.sdf.
            string strConn = sw == 1 ? GetConnectStringKyoka(kyokaID) : GetConnectStringTeikyo(kyokaID);

            using (SqlCeConnection conn = new SqlCeConnection(strConn))
            {
                try
                {

                    conn.Open();
                    object result;
                    string sql = "SELECT id FROM questions Where filename = @FILENAME";
                    SqlCeCommand command = new SqlCeCommand(sql, conn);
                    List<SqlCeParameter> paramsList = new List<SqlCeParameter>();
                    paramsList.Add(new SqlCeParameter("@FILENAME", fileName));
                    foreach (SqlCeParameter param in paramsList)
                    {
                        command.Parameters.Add(param);
                    }
                    result = command.ExecuteScalar();
                    if (result == null)
                    {
                        strRtn = null;
                    }
                    else
                    {
                        recSerial = (int)result;
                        strRtn = Convert.ToString(recSerial);

                    }
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                    strRtn = null;
                }
                finally
                {
                    if (conn != null)
                    {
                        conn.Close();
                    }

                }

                return strRtn;

            }


        }

        /// <summary>
        /// Works like GetQIDFromFilename but on the prints table, and sw has no default: 1 picks
        /// the Current repository and any other value picks the base one. The ID comes back as a
        /// string, or null when there is no match or a SqlCeException occurs.
        /// </summary>
        public static string GetPIDFromFilename(string kyokaID, string fileName, int sw)
        {
            string strRtn = null;
            int recSerial;
            string strConn = "";
            if (sw == 1)
            {
                strConn = GetConnectStringKyoka(kyokaID);
            }
            else
            {
                strConn = GetConnectStringTeikyo(kyokaID);
            }

            using (SqlCeConnection conn = new SqlCeConnection(strConn))
            {
                try
                {

                    conn.Open();
                    object result;
                    string sql = "SELECT id FROM prints Where filename = @FILENAME";
                    SqlCeCommand command = new SqlCeCommand(sql, conn);
                    List<SqlCeParameter> paramsList = new List<SqlCeParameter>();
                    paramsList.Add(new SqlCeParameter("@FILENAME", fileName));
                    foreach (SqlCeParameter param in paramsList)
                    {
                        command.Parameters.Add(param);
                    }
                    result = command.ExecuteScalar();
                    if (result == null)
                    {
                        strRtn = null;
                    }
                    else
                    {
                        recSerial = (int)result;
                        strRtn = Convert.ToString(recSerial);

                    }
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                    strRtn = null;
                }
                finally
                {
                    if (conn != null)
                    {
                        conn.Close();
                    }

                }

                return strRtn;

            }


        }
        /// <summary>
        /// Looks up a print ID in the base repository of the kyoka by building the file name from
        /// fields[1]. It returns the ID as a string, or null when no row matches or a
        /// SqlCeException occurs.
        /// </summary>
        public static string ExcelPrintExist(string kyokaID, string[] fields)
        {
            string strRtn = null;
            object result ;
            string strConn = GetConnectStringTeikyo(kyokaID);
            int recSerial;


            using (SqlCeConnection conn = new SqlCeConnection(strConn))
            {
                try
                {

                    conn.Open();
                    string sql = "SELECT id FROM prints Where filename = @FILENAME";
                    SqlCeCommand command = new SqlCeCommand(sql, conn);
                    List<SqlCeParameter> paramsList = new List<SqlCeParameter>();

                    // The stored filename is expected to be the name plus ".docx"; fields[1]
                    // "P001" is looked up as "P001.docx".
                    string strxls = fields[1] + ".docx";
                    paramsList.Add(new SqlCeParameter("@FILENAME", strxls));
                    foreach (SqlCeParameter param in paramsList)
                    {
                        command.Parameters.Add(param);
                    }

                    
                    
                    result = command.ExecuteScalar();
                    if (result == null)
                    {
                                strRtn = null;
                    }
                    else
                    {
                                recSerial = (int)result;
                                strRtn = Convert.ToString(recSerial);

                    }
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                    strRtn = null;
                }
                finally
                {
                    if (conn != null)
                    {
                        conn.Close();
                    }

                }

                return strRtn;

            }


        }


        /// <summary>
        /// Proposes the next id for the names table in the Current repository of the kyoka,
        /// returned as a string.
        /// </summary>
        public static string GetNamesID(string kyokaID)
        {
            string strConn = GetConnectStringKyoka(kyokaID);
            string strNewTemplatesID = "1001";

            using (SqlCeConnection conn = new SqlCeConnection(strConn))
            {
                try
                {

                    conn.Open();
                    string strSQL = "SELECT Max(id) FROM names";
                    SqlCeCommand cmdSlct = new SqlCeCommand(strSQL, conn);
                    var result = cmdSlct.ExecuteScalar();
                    // Max over an empty table gives DBNull, so the first id is "1001".
                    if (result == DBNull.Value)
                    {
                        strNewTemplatesID = "1001";
                    }
                    else
                    {
                        // For example, a highest id of 1005 gives "1006". After a caught
                        // SqlCeException the initial "1001" is returned.
                        int recKeySerial = (int)result + 1;
                        strNewTemplatesID = Convert.ToString(recKeySerial);
                       
                    }
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                }

            }

            return strNewTemplatesID;

        }


        /// <summary>
        /// Same as GetNamesID but with a full connection string from the caller. strKubun "id"
        /// numbers the id column from 1001, and any other value numbers the sort column from 1.
        /// </summary>
        public static string GetNamesID2(string strConn, string strKubun)
        {
            string conn2 = strConn;
            string strNewTemplatesID = "1001";
            object result;
            int RecCount;
            string strInit="1"; 

            string strSQL = "";


            using (SqlCeConnection conn = new SqlCeConnection(conn2))
            {
                try
                {

                    conn.Open();

                    // strInit is chosen here, inside the try, but strNewTemplatesID starts as
                    // "1001", so after a caught SqlCeException the result is "1001" whichever
                    // column was asked for.
                    if (strKubun == "id")
                    {
                        strSQL = "SELECT Max(id) FROM names" ;
                        strInit = "1001";
                    }
                    else
                    {
                        strSQL = "SELECT Max(sort) FROM names";
                        strInit = "1";
                    }

                    SqlCeCommand cmdSlct = new SqlCeCommand(strSQL, conn);
                    result = cmdSlct.ExecuteScalar();
                    // An empty names table gives DBNull and the starting value, "1001" for id or
                    // "1" for sort; otherwise the max plus one, so a highest sort of 7 gives "8".
                    if (result == DBNull.Value)
                    {
                        strNewTemplatesID = strInit;
                    }
                    else
                    {
                        RecCount = (int)result + 1;
                        strNewTemplatesID = Convert.ToString(RecCount);

                    }
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                }

            }

            return strNewTemplatesID;

        }



        /// <summary>
        /// Reports whether a row with both this title and this path exists, in templates (sw 1) or
        /// names (any other sw), in the database named by strConn.
        /// </summary>
        public static bool IsNameTitleExist(string strConn, string strTitle, string strFname, int sw)
        {
            object result ;
            int recCount;
            bool bCheck = false;
            string conn = strConn;
            string strSQL = "";


            // This title counts as existing without a query, so the method returns true for it
            // whatever the path.
            if (strTitle == "指定なし") { return true; }
            //Check if the record Exists already?
            using (SqlCeConnection cnn = new SqlCeConnection(conn))
            {
                try
                {
                    cnn.Open();

                    // Both queries need title and path to match together; the same title with a
                    // different path counts as not existing.
                    if (sw == 1)
                    {
                        strSQL = "SELECT Count(*) FROM templates WHERE title = @TITLE AND path = @PATH";
                    }
                    else
                    {
                        strSQL = "SELECT Count(*) FROM names WHERE title = @TITLE AND path = @PATH";
                    }
             
                    SqlCeCommand cmdChk = new SqlCeCommand(strSQL, cnn);
                    // Null arguments are sent as empty strings, so a null title matches rows whose
                    // title is an empty string, not rows where it is NULL.
                    cmdChk.Parameters.Add(new SqlCeParameter("@TITLE", strTitle ?? ""));
                    cmdChk.Parameters.Add(new SqlCeParameter("@PATH", strFname ?? ""));
                    result = cmdChk.ExecuteScalar();
                    // Count(*) always returns a row, so these two branches guard against
                    // unexpected results; in practice the count decides.
                    if (result == DBNull.Value)
                    {
                        bCheck = false;
                    }
                    else if (result == null)
                    {
                        bCheck = false;
                    }
                    else
                    {
                            recCount = (int)result;
                            if (recCount > 0)
                            {
                                bCheck = true;
                            }
                            else
                            {
                                bCheck = false;
                            }
                    }
                }
                catch (SqlCeException)
                {
                    // A SqlCeException is swallowed without a message and reported as not
                    // existing.
                    bCheck = false;
                }
                finally
                {
                    if (cnn != null)
                        cnn.Close();
                }
            }


            return bCheck;

        }


        /// <summary>
        /// The templates twin of GetNamesID: the highest id in the templates table of the Current
        /// repository plus one, "1001" for an empty table, and "1001" again after a caught
        /// SqlCeException.
        /// </summary>
        public static string GetTemplatesID(string kyokaID)
        {
            string strConn = GetConnectStringKyoka(kyokaID);
            string strNewTemplatesID = "1001";

            using (SqlCeConnection conn = new SqlCeConnection(strConn))
            {
                try
                {

                    conn.Open();
                    string strSQL = "SELECT Max(id) FROM templates";
                    SqlCeCommand cmdSlct = new SqlCeCommand(strSQL, conn);
                    var result = cmdSlct.ExecuteScalar();
                    if (result == DBNull.Value)
                    {
                        strNewTemplatesID = "1001";
                    }
                    else
                    {
                        int recKeySerial = (int)result + 1;
                        strNewTemplatesID = Convert.ToString(recKeySerial);
                       
                    }
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                }

            }

            return strNewTemplatesID;

        }

        /// <summary>
        /// The templates twin of GetNamesID2, using a connection string from the caller; strKubun
        /// "id" numbers ids from 1001, and anything else numbers the sort column from 1.
        /// </summary>
        public static string GetTemplatesID2(string strConn, string strKubun)
        {
            string conn2 = strConn;
            string strNewTemplatesID = "1001";
            string strInit = "1";

            object result;
            int RecCount;
            string strSQL = "";


            using (SqlCeConnection conn = new SqlCeConnection(conn2))
            {
                try
                {

                    conn.Open();

                    // The comparison is exact, so "ID" or "Id" is handled as a sort request.
                    if (strKubun == "id")
                    {
                        strSQL = "SELECT Max(id) FROM templates";
                        strInit = "1001";
                    }
                    else
                    {
                        strSQL = "SELECT Max(sort) FROM templates";
                        strInit = "1";
                    }

                    SqlCeCommand cmdSlct = new SqlCeCommand(strSQL, conn);
                    result = cmdSlct.ExecuteScalar();
                    // For example, a highest id of 1010 gives "1011", and an empty table gives
                    // strInit.
                    if (result == DBNull.Value)
                    {
                        strNewTemplatesID = strInit;
                    }
                    else
                    {
                        RecCount = (int)result + 1;
                        strNewTemplatesID = Convert.ToString(RecCount);

                    }
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                }

            }

            return strNewTemplatesID;

        }


    }
}
