/*
 * Moves data between a per-user SQL Server Compact repository and a shared "Current" repository
 * for the active subject, and loads add-in settings from Shift_JIS text files into
 * Globals.ThisAddIn. DbMarge refreshes Current from the installed repository and then appends the
 * user's rows to it. DbMargeCurennt runs the other way: it backs up the user repository, deletes
 * rows that match fixed filters, and refills them from Current. All paths come from
 * Globals.ThisAddIn values, so GetSettei must fill them first. Most database errors are shown in
 * message boxes rather than returned, so callers get only a partial signal of failure.
 */
using System;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlServerCe;
using System.Windows.Forms;
using System.IO;
 

namespace CalriTix.MyClass
{
    public sealed partial class ClsDB
    {
        /// <summary>
        /// Builds a repository folder path from the kind in id and myflg. For example, myflg true
        /// with kyokaID "K1" and id "print" gives UserPath\SysavelDB\&lt;UserID&gt;\K1\K1 plus the
        /// print suffix, then \MyData.
        /// </summary>
        public static string GetPathNameNew(string kyokaID, string id,bool myflg)
        {
            string strPath = "";
            string strVal = "";
            string strGakkouID = Globals.ThisAddIn.CurrentGakkouID;
            string strUserID = Globals.ThisAddIn.UserID;
            string NetworkPath = Globals.ThisAddIn.NetworkPath;
            string LocalPath = Globals.ThisAddIn.UserPath;
            // "question" and "my_question" map to the same suffix. Any id not listed leaves strVal
            // empty, so the path ends in kyokaID\kyokaID with no suffix.
            switch (id)
            {
                case "question":
                    strVal = "_問題";
                    break;
                case "my_question":
                    strVal = "_問題";
                    break;
                case "print":
                    strVal = "_プリント";
                    break;
                case "my_print":
                    strVal = "_マイプリント";
                    break;
                case "image":
                    strVal = "_画像集";
                    break;
            }
            if (myflg == true)
            {
                strPath = LocalPath + @"\SysavelDB\" + strUserID + @"\" + kyokaID + @"\" + kyokaID + strVal;
                // "my_print" is the only id that stays at the suffix folder in the local branch;
                // every other id, unknown ones included, gets the extra \MyData level.
                if (id != "my_print")
                {
                    strPath = strPath + @"\MyData";
                }
            }
            else
            {
                // The shared branch keys on CurrentGakkouID instead of UserID and never appends
                // \MyData, so "print" and "my_print" resolve to different folders only through
                // their suffixes.
                strPath = NetworkPath + @"\SysavelDB\" + strGakkouID + @"\" + kyokaID + @"\" + kyokaID + strVal;
            }
            return strPath;
        }


 
        /// <summary>
        /// Returns an empty string on success, or the exception message if copying the installed
        /// repository fails. Failures in the later table steps show message boxes and still return
        /// an empty string.
        /// </summary>
        public static string DbMarge()
        {
            string ret = "";
            string strKyokaID = Globals.ThisAddIn.CurrentKyokaID;
            string strUserID = Globals.ThisAddIn.UserID;
            string instRepo = Globals.ThisAddIn.LocalPath + @"\SysavelJH\" + strKyokaID + "\\Repository.sdf";
            string curRepo = Globals.ThisAddIn.LocalPath + @"\SysavelJH\" + strKyokaID + @"\Current\Repository.sdf";
            try
            {
                // The installed Repository.sdf is copied over Current first, so the user's rows
                // are appended to a fresh base each time. Any exception here stops the merge
                // before a connection is opened.
                CopyAFile(instRepo, curRepo);
            }
            catch(Exception ex)
            {
                return ex.Message;
            }

            // The user's repository sits in a folder named after UserID under the subject folder.
            // The Current repository sits beside it in a folder named Current.
            string strPath = Globals.ThisAddIn.LocalPath + @"\SysavelJH\" + strKyokaID + @"\" + strUserID;
            string strConnMy = "Data Source=" + strPath + @"\Repository.sdf;Password=;Persist Security Info=False";
  
            string strPath1 = Globals.ThisAddIn.LocalPath + @"\SysavelJH\" + strKyokaID + @"\Current";
            string strConnCr = "Data Source=" + strPath1 + @"\Repository.sdf;Password=;Persist Security Info=False";
            
 
            // Each Get…Mydata call reads from the user repository, and a null result skips only
            // that table. The Add… helpers insert the rows as new rows into Current without
            // checking for duplicates.
            DataTable dt3 = GetMondaiMydata(strConnMy);
            if (dt3 != null)
            {
                AddInstallMondai2(strConnCr, dt3, 0);
            }
            DataTable dt4 = GetPropertyMydata(strConnMy);
            if (dt4 != null)
            {
                AddInstallPropaty2(strConnCr, dt4, 0);
            }
             
            DataTable dt6 = GetGridTableMydata(strConnMy);
            if (dt6 != null)
            {
                AddInstallGrid2(strConnCr, dt6, 0);
            }

            DataTable dt7 = GetPrintsMydata(strConnMy);
            if (dt7 != null)
            {
                AddInstallPrint2(strConnCr, dt7,0);
            }

            DataTable dt8 = GetPrintListMydata(strConnMy);
            if (dt8 != null)
            {
                AddInstallPrintList2(strConnCr, dt8, 0);
            }
            // Names and templates run after prints on purpose. Their helpers rewrite name_id,
            // name_ans_id and template_id in the Current prints table, so the user's prints must
            // already be there to be retargeted.
            DataTable dt9 = GetNamesdata(strConnMy);
            if (dt9 != null)
            {
                AddInstallNames(strConnMy,strConnCr, dt9, 0);
            }
            DataTable dt10 = GetTemplatesdata(strConnMy);
            if (dt10 != null)
            {
                AddInstallTemplates(strConnMy,strConnCr, dt10, 0);
            }

            return ret;
        }
        /// <summary>
        /// Rebuilds the user repository from Current and always returns an empty string. A failure
        /// while backing up the file is not caught and goes to the caller; table errors show
        /// message boxes instead.
        /// </summary>
        public static string DbMargeCurennt()
        {
            string ret = "";
            string strKyokaID = Globals.ThisAddIn.CurrentKyokaID;
            string strUserID = Globals.ThisAddIn.UserID;

            string strPath = Globals.ThisAddIn.LocalPath + @"\SysavelJH\" + strKyokaID + @"\" + strUserID;
            string strConnMy = "Data Source=" + strPath + @"\Repository.sdf;Password=;Persist Security Info=False";
            string strPath1 = Globals.ThisAddIn.LocalPath + @"\SysavelJH\" + strKyokaID + @"\Current";
            string strConnCr = "Data Source=" + strPath1 + @"\Repository.sdf;Password=;Persist Security Info=False";
 
            string strPath2 = strPath + @"\BACK";
            string strPath3 = strPath + @"\Repository.sdf";
            string strPath4 = strPath2 + @"\Repository.sdf";
            if (!Directory.Exists(strPath2))
            {
                Directory.CreateDirectory(strPath2);
            }
            // The backup is taken before any delete and overwrites the previous BACK copy. It
            // holds the user repository exactly as it was before this run.
            System.IO.File.Copy(strPath3, strPath4, true);


            // Each table is cleared in the user repository before its rows are read from Current
            // and inserted. With sw set to 1, the same insert helpers used by DbMarge now write
            // into the user connection.
            DellMondaiMydata(strConnMy);
            
            DataTable dt3 = GetMondaiMydata(strConnCr);
            if (dt3 != null)
            {
                AddInstallMondai2(strConnMy, dt3, 1);
            }
            DellPropertyMydata(strConnMy);
            DataTable dt4 = GetPropertyMydata(strConnCr);
            if (dt4 != null)
            {
                AddInstallPropaty2(strConnMy, dt4, 1);
            }

            DellGridMydata(strConnMy);
            DataTable dt6 = GetGridTableMydata(strConnCr);
            if (dt6 != null)
            {
                AddInstallGrid2(strConnMy, dt6, 1);
            }

            // print_list is cleared before prints because DellPrintListMydata picks its rows
            // through a subquery on prints. If prints were deleted first, that subquery would
            // match nothing and the print_list rows would stay.
            DellPrintListMydata(strConnMy);
            DataTable dt8 = GetPrintListMydata(strConnCr);
            if (dt8 != null)
            {
                AddInstallPrintList2(strConnMy, dt8, 1);
            }
            DellPrintsMydata(strConnMy);
            DataTable dt7 = GetPrintsMydata(strConnCr);
            if (dt7 != null)
            {
                AddInstallPrint2(strConnMy, dt7, 1);
            }

           return ret;
        }
  

        /// <summary>
        /// Appends every row of dtbl1 to the questions table at strConnMy. It loads the whole table
        /// into a DataSet, adds copies of the rows as new rows, and lets a SqlCeCommandBuilder
        /// generate the INSERT statements run by adapter.Update.
        /// </summary>
        private static void AddInstallMondai2(string strConnMy, DataTable dtbl1,int sw)
        {
            DataSet ds = new DataSet("Update");
            SqlCeDataAdapter adapter;
            DataTable table = null;
            int cc = 0;
            int count = 0;

  
            using (SqlCeConnection cn = new SqlCeConnection(strConnMy))
            {
                try
                {
                    cn.Open();
                    String sql = "SELECT * FROM questions";
                    adapter = new SqlCeDataAdapter(sql, cn);

                    SqlCeCommandBuilder builder = new SqlCeCommandBuilder(adapter);
                    // Fill loads the existing rows along with the table schema, and NewRow needs
                    // that schema. The loaded rows stay Unchanged, so Update only sends INSERTs
                    // for the rows added below.
                    adapter.Fill(ds, "Text");
                    table = ds.Tables["Text"];
                    cc = dtbl1.Rows.Count;
                    for (int i = 0; i < cc; i++)
                    {
                        DataRow rw = table.NewRow();
                        // Values are copied by position, so dtbl1 must have the same columns in
                        // the same order as the target table. A source row with more values than
                        // the target has columns makes the ItemArray assignment throw.
                        rw.ItemArray = dtbl1.Rows[i].ItemArray;
                        table.Rows.Add(rw);
                        count++;
                    }
                    try
                    {
                        SqlCeCommandBuilder builder2 = new SqlCeCommandBuilder(adapter);
                        // If an INSERT fails, Update stops at that row. Rows already sent stay in
                        // the database, because no transaction wraps the batch, and the error is
                        // only shown.
                        adapter.Update(ds, "Text");
                        table.AcceptChanges();
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message);
                    }
                }
                catch (SqlCeException e)
                {
                    MessageBox.Show(e.Message);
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
        /// <summary>
        /// Same append pattern as AddInstallMondai2, applied to property_values: full fill,
        /// positional row copy, then command-builder inserts.
        /// </summary>
        private static void AddInstallPropaty2(string strConnMy, DataTable dtbl1, int sw)
        {
            DataSet ds = new DataSet("Update");
            SqlCeDataAdapter adapter;
            DataTable table = null;
            int cc = 0;
            int count = 0;


            using (SqlCeConnection cn = new SqlCeConnection(strConnMy))
            {
                try
                {
                    cn.Open();
                    String sql = "SELECT * FROM property_values";
                    adapter = new SqlCeDataAdapter(sql, cn);

                    SqlCeCommandBuilder builder = new SqlCeCommandBuilder(adapter);
                    adapter.Fill(ds, "Text");
                    table = ds.Tables["Text"];
                    cc = dtbl1.Rows.Count;
                    for (int i = 0; i < cc; i++)
                    {
                        DataRow rw = table.NewRow();
                        rw.ItemArray = dtbl1.Rows[i].ItemArray;
                        table.Rows.Add(rw);
                        count++;
                    }
                    try
                    {
                        SqlCeCommandBuilder builder2 = new SqlCeCommandBuilder(adapter);
                        adapter.Update(ds, "Text");
                        table.AcceptChanges();
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message);
                    }
                }
                catch (SqlCeException e)
                {
                    MessageBox.Show(e.Message);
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
        /// <summary>
        /// Same append pattern, applied to GridTbl. It has the same rule that the source and target
        /// columns line up by position.
        /// </summary>
        private static void AddInstallGrid2(string strConnMy, DataTable dtbl1, int sw)
        {
            DataSet ds = new DataSet("Update");
            SqlCeDataAdapter adapter;
            DataTable table = null;
            int cc = 0;
            int count = 0;


            using (SqlCeConnection cn = new SqlCeConnection(strConnMy))
            {
                try
                {

                    cn.Open();
                    String sql = "SELECT * FROM GridTbl";
                    adapter = new SqlCeDataAdapter(sql, cn);

                    SqlCeCommandBuilder builder = new SqlCeCommandBuilder(adapter);
                    adapter.Fill(ds, "Text");
                    table = ds.Tables["Text"];
                    cc = dtbl1.Rows.Count;
                    for (int i = 0; i < cc; i++)
                    {

                        DataRow rw = table.NewRow();
                        rw.ItemArray = dtbl1.Rows[i].ItemArray;
                        table.Rows.Add(rw);

                        count++;
                    }
                    try
                    {
                        SqlCeCommandBuilder builder2 = new SqlCeCommandBuilder(adapter);
                        adapter.Update(ds, "Text");
                        table.AcceptChanges();
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message);
                    }
                }
                catch (SqlCeException e)
                {
                    MessageBox.Show(e.Message);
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
 
 
 
 
        /// <summary>
        /// Same append pattern, applied to prints. In DbMarge it must run before AddInstallNames
        /// and AddInstallTemplates, which rewrite the reference columns of these rows.
        /// </summary>
        private static void AddInstallPrint2(string strConnMy, DataTable dtbl1,int sw)
        {
            DataSet ds = new DataSet("Update");
            SqlCeDataAdapter adapter;
            DataTable table = null;
            int cc = 0;
            int count = 0;


            using (SqlCeConnection cn = new SqlCeConnection(strConnMy))
            {
                try
                {

                    cn.Open();
                    String sql = "SELECT * FROM prints";
                    adapter = new SqlCeDataAdapter(sql, cn);

                    SqlCeCommandBuilder builder = new SqlCeCommandBuilder(adapter);
                    adapter.Fill(ds, "Text");
                    table = ds.Tables["Text"];
                    cc = dtbl1.Rows.Count;
                    for (int i = 0; i < cc; i++)
                    {

                        DataRow rw = table.NewRow();
                        rw.ItemArray = dtbl1.Rows[i].ItemArray;
                        table.Rows.Add(rw);

                        count++;
                    }
                    try
                    {
                        SqlCeCommandBuilder builder2 = new SqlCeCommandBuilder(adapter);
                        adapter.Update(ds, "Text");
                        table.AcceptChanges();
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message);
                    }
                }
                catch (SqlCeException e)
                {
                    MessageBox.Show(e.Message);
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
        /// <summary>
        /// Same append pattern, applied to print_list. It is called after the prints helper in both
        /// merge directions.
        /// </summary>
        private static void AddInstallPrintList2(string strConnMy, DataTable dtbl1, int sw)
        {
            DataSet ds = new DataSet("Update");
            SqlCeDataAdapter adapter;
            DataTable table = null;
            int cc = 0;
            int count = 0;


            using (SqlCeConnection cn = new SqlCeConnection(strConnMy))
            {
                try
                {

                    cn.Open();
                    String sql = "SELECT * FROM print_list";
                    adapter = new SqlCeDataAdapter(sql, cn);

                    SqlCeCommandBuilder builder = new SqlCeCommandBuilder(adapter);
                    adapter.Fill(ds, "Text");
                    table = ds.Tables["Text"];
                    cc = dtbl1.Rows.Count;
                    for (int i = 0; i < cc; i++)
                    {

                        DataRow rw = table.NewRow();
                        rw.ItemArray = dtbl1.Rows[i].ItemArray;
                        table.Rows.Add(rw);

                        count++;
                    }
                    try
                    {
                        SqlCeCommandBuilder builder2 = new SqlCeCommandBuilder(adapter);
                        adapter.Update(ds, "Text");
                        table.AcceptChanges();
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message);
                    }
                }
                catch (SqlCeException e)
                {
                    MessageBox.Show(e.Message);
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
        /// <summary>
        /// Copies each name row from the user repository into Current unless IsNameTitleExist (kind
        /// 2) reports a match on its title and path. A copied name gets a fresh id and sort value,
        /// Current prints are repointed from the old id to the new one, and then the name's files
        /// are copied. An error on one row is shown and the loop moves on to the next row.
        /// </summary>
        private static void AddInstallNames(string strConnMy,string strConnCr, DataTable dtbl1,int sw)
        {
            int cc = 0;
            int count = 0;
            cc = dtbl1.Rows.Count;
            for (int i = 0; i < cc; i++)
            {
                string strId = dtbl1.Rows[i]["id"].ToString();
                string strTitle = dtbl1.Rows[i]["title"].ToString();
                string strPath = dtbl1.Rows[i]["path"].ToString();
                bool flg = IsNameTitleExist(strConnCr, strTitle, strPath, 2);
                if (flg == false)
                {
                    // Both values are read from Current before the INSERT. Each loop pass
                    // therefore sees the rows inserted by earlier passes.
                    string strN = GetNamesID2(strConnCr, "id");
                    string strNo = GetNamesID2(strConnCr, "sort");
                    using (SqlCeConnection cn = new SqlCeConnection(strConnCr))
                    {
                        try
                        {
                            cn.Open();

                            string SQL = "Insert into names (id, title, path, sort, created, modified)";
                            SQL += " Values(";
                            SQL = SQL + strN + ", ";
                            SQL = SQL + "@title, ";
                            SQL = SQL + "@path, ";
                            SQL = SQL + strNo + ", ";
                            // created and modified go into the SQL as quoted text from ToString,
                            // not as parameters. Only title and path are bound through @title and
                            // @path.
                            SQL = SQL + "'" + dtbl1.Rows[i]["created"].ToString() + "', ";
                            SQL = SQL + "'" + dtbl1.Rows[i]["modified"].ToString() + "'";
                            SQL += ");";
                            SqlCeCommand com = new SqlCeCommand(SQL, cn);
                            com.Parameters.AddWithValue("@title", strTitle);
                            com.Parameters.AddWithValue("@path", strPath);
                            com.ExecuteNonQuery();

                            //print内もＩＤ変更
                            string SQL2 = "UPDATE prints Set name_id =" + strN;
                            // The remap only touches prints with id at or below 10299999. For
                            // example, with strId 5 and strN 12, every such print with name_id 5
                            // gets name_id 12.
                            SQL2 = SQL2 + " where id <= 10299999 AND name_id =" + strId + ";";
                            SqlCeCommand com2 = new SqlCeCommand(SQL2, cn);
                            com2.ExecuteNonQuery();

                            // name_ans_id is remapped with the same old-to-new id pair as name_id.
                            string SQL3 = "UPDATE prints Set name_ans_id =" + strN;
                            SQL3 = SQL3 + " where id <= 10299999 AND name_ans_id =" + strId + ";";
                            SqlCeCommand com3 = new SqlCeCommand(SQL3, cn);
                            com3.ExecuteNonQuery();

                            // The document and thumbnail copy happens after the database changes.
                            // A missing file is shown like a database error, and the loop goes on
                            // with the remaining names.
                            CopyWordPing(strPath, "names");
                            

                        }
                        catch (Exception e)
                        {
                            MessageBox.Show(e.Message);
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
                count++;
            }
        }
        /// <summary>
        /// Copies the document for a name or template from the user's subfolder to the subject's
        /// shared subfolder under GetSysavelRoot. Only the file-name part of strPath is used; the
        /// folders come from the root, CurrentKyokaID and UserID.
        /// </summary>
        private static void CopyWordPing(string strPath, string kubun)
        {
            string strSysavelRoot = GetSysavelRoot();
            strPath.Replace("{root}", strSysavelRoot);
            // For example, strPath ending in abc.docx gives strName "abc.docx" and strBasicName
            // "abc". The thumbnail file is then abc-0.png.
            string strName = System.IO.Path.GetFileName(strPath);
            string strBasicName = System.IO.Path.GetFileNameWithoutExtension(strPath);
            string strSubDir = "";
            if (kubun == "names")
            {
                strSubDir = @"\names\";
            }
            else
            {
                strSubDir = @"\templates\";
            }
            string strUserID = Globals.ThisAddIn.UserID;
            string strKyokaID = Globals.ThisAddIn.CurrentKyokaID;
            // With kubun "names", root K1 and user U1, this copies
            // root\SysavelJH\K1\U1\names\abc.docx to root\SysavelJH\K1\names\abc.docx. Any kubun
            // other than "names" uses the templates folder.
            string sourceFile = strSysavelRoot + @"\SysavelJH\" + strKyokaID + @"\" + strUserID + strSubDir + strName;
            string targetFile = strSysavelRoot + @"\SysavelJH\" + strKyokaID + strSubDir + strName;
            // Overwrite is enabled, so an existing shared file is replaced. A missing source file
            // throws to the caller, where the catch blocks of both insert helpers show it.
            System.IO.File.Copy(sourceFile, targetFile, true);
            //thumbnail
            sourceFile = strSysavelRoot + @"\SysavelJH\" + strKyokaID + @"\" + strUserID + strSubDir + strBasicName + @"-0.png";
            targetFile = strSysavelRoot + @"\SysavelJH\" + strKyokaID + strSubDir + strBasicName + @"-0.png";
            // The thumbnail paths are built for both kinds, but the thumbnail is copied only for
            // names.
            if (kubun == "names")
            {
                System.IO.File.Copy(sourceFile, targetFile, true);
            }
        }

        /// <summary>
        /// Copies each template row into Current the same way AddInstallNames copies names. The
        /// differences are that it checks IsNameTitleExist with kind 1, takes its ids from
        /// GetTemplatesID2, and remaps only template_id in prints.
        /// </summary>
        private static void AddInstallTemplates(string strConnMy,string strConnCr, DataTable dtbl1, int sw)
        {
            int cc = 0;
            int count = 0;
            cc = dtbl1.Rows.Count;
            for (int i = 0; i < cc; i++)
            {
                string strId = dtbl1.Rows[i]["id"].ToString();
                string strTitle = dtbl1.Rows[i]["title"].ToString();
                string strPath = dtbl1.Rows[i]["path"].ToString();
                bool flg = IsNameTitleExist(strConnCr, strTitle, strPath, 1);
                if (flg == false)
                {
                    string strN = GetTemplatesID2(strConnCr, "id");
                    string strNo = GetTemplatesID2(strConnCr, "sort");

                    using (SqlCeConnection cn = new SqlCeConnection(strConnCr))
                    {
                        try
                        {
                            cn.Open();

                            string SQL = "Insert into templates (id, title, path, sort, created, modified)";
                            SQL += " Values(";
                            SQL = SQL + strN + ", ";
                            SQL = SQL + "@title, ";
                            SQL = SQL + "@path, ";
                            SQL = SQL + strNo + ", ";
                            SQL = SQL + "'" + dtbl1.Rows[i]["created"].ToString() + "', ";
                            SQL = SQL + "'" + dtbl1.Rows[i]["modified"].ToString() + "'";
                            SQL += ");";
                            SqlCeCommand com = new SqlCeCommand(SQL, cn);
                            com.Parameters.AddWithValue("@title", strTitle);
                            com.Parameters.AddWithValue("@path", strPath);
                            com.ExecuteNonQuery();

                            //print側
                            string SQL2 = "UPDATE prints Set  template_id =" + strN;
                            // Prints rows with id above 10299999 keep their template_id. Matching
                            // rows at or below it switch from the user's old template id to the
                            // newly assigned one.
                            SQL2 = SQL2 + " where id <= 10299999 AND  template_id =" + strId + ";";
                            SqlCeCommand com2 = new SqlCeCommand(SQL2, cn);
                            com2.ExecuteNonQuery();
                            CopyWordPing(strPath, "templates");
                        }
                        catch (Exception e)
                        {
                            MessageBox.Show(e.Message);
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
                count++;
            }
        }
 
        /// <summary>
        /// Clears GridTbl rows with id at or below 10299999 before the table is refilled from
        /// Current. Only SqlCeException is caught and shown.
        /// </summary>
        public static void DellGridMydata(string strConnMy)
        {

            using (SqlCeConnection cn = new SqlCeConnection(strConnMy))
            {
                try
                {

                    cn.Open();
                    String sql = "DELETE FROM GridTbl WHERE (id <= 10299999)";
                    SqlCeCommand com = new SqlCeCommand(sql, cn);
                    com.ExecuteNonQuery();

                }
                catch (SqlCeException e)
                {
                    MessageBox.Show(e.Message);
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
        /// <summary>
        /// Clears questions rows with id at or below 10299999. Rows above that threshold survive
        /// the refill in DbMargeCurennt.
        /// </summary>
        public static void DellMondaiMydata(string strConnMy)
        {

            using (SqlCeConnection cn = new SqlCeConnection(strConnMy))
            {
                try
                {

                    cn.Open();
                    String sql = "DELETE FROM questions WHERE (id <= 10299999)";
                    SqlCeCommand com = new SqlCeCommand(sql, cn);
                    com.ExecuteNonQuery();

                }
                catch (SqlCeException e)
                {
                    MessageBox.Show(e.Message);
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
        public static void DellPropertyMydata(string strConnMy)
        {
            using (SqlCeConnection cn = new SqlCeConnection(strConnMy))
            {
                try
                {

                    cn.Open();
                    // property_values is filtered on question_id with the same threshold used for
                    // questions ids, so the properties of the deleted questions go with them.
                    String sql = "DELETE FROM property_values WHERE (question_id <= 10299999)";
                    SqlCeCommand com = new SqlCeCommand(sql, cn);
                    com.ExecuteNonQuery();

                }
                catch (SqlCeException e)
                {
                    MessageBox.Show(e.Message);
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
        /// <summary>
        /// Deletes prints whose my_flg equals the given literal or whose id is at or below
        /// 10299999. Either condition alone is enough.
        /// </summary>
        public static void DellPrintsMydata(string strConnMy)
        {
            using (SqlCeConnection cn = new SqlCeConnection(strConnMy))
            {
                try
                {

                    cn.Open();
                    String sql = "DELETE FROM prints WHERE (my_flg = N'マイデータ') OR (id <= 10299999)";
                    SqlCeCommand com = new SqlCeCommand(sql, cn);
                    com.ExecuteNonQuery();

                }
                catch (SqlCeException e)
                {
                    MessageBox.Show(e.Message);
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
        public static void DellPrintListMydata(string strConnMy)
        {
            using (SqlCeConnection cn = new SqlCeConnection(strConnMy))
            {
                try
                {

                    cn.Open();
                    // The subquery uses the same predicate as DellPrintsMydata, so it removes the
                    // list rows of exactly the prints that delete will remove. It must run while
                    // those prints still exist.
                    String sql = "DELETE FROM print_list WHERE print_id in (SELECT id FROM prints WHERE (my_flg = N'マイデータ') OR (id <= 10299999))";
                    SqlCeCommand com = new SqlCeCommand(sql, cn);
                    com.ExecuteNonQuery();

                }
                catch (SqlCeException e)
                {
                    MessageBox.Show(e.Message);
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
        /// <summary>
        /// Reads the DataPath value from HKLM\SOFTWARE\Sysavel with read-only access. A missing key
        /// makes OpenSubKey return null and GetValue throw; the exception is shown and an empty
        /// string is returned.
        /// </summary>
        public static string ReadReg()
        {
            string ret = "";
            //レジストリから値を取り出す
            string keyName = @"SOFTWARE\Sysavel";
            string valueName = "DataPath";

            try
            {
                Microsoft.Win32.RegistryKey regkey;
                regkey =
                    Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                                                        keyName,
                                                        false);
                //値を取り出し
                ret = (string)regkey.GetValue(valueName);
                regkey.Close();
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return ret;
        }
        /// <summary>
        /// Loads a settings file from the school folder under GetSysavelRoot and copies known keys
        /// into Globals.ThisAddIn. It then rebuilds UsersDic from Users.txt in the same folder. It
        /// returns an empty string on success or the first exception message; settings assigned
        /// before the failure stay in place.
        /// </summary>
        public static string GetSettei(string strFileName)
        {
            string ret = "";
            string strSysavelRoot = GetSysavelRoot();
            string strPath = "";
            // CurrentGakkouID must already be set, because it picks the folder for both the
            // settings file and Users.txt.
            strPath = strSysavelRoot + @"\" + Globals.ThisAddIn.CurrentGakkouID + @"\" + strFileName; 

            try
            {
 
                string shmTmp = "";
                using (StreamReader sr = new StreamReader(strPath, System.Text.Encoding.GetEncoding("Shift_JIS")))
                {
                    while ((shmTmp = sr.ReadLine()) != null)
                    {
                        if (shmTmp.Length > 0)
                        {
                            // Lines are split on the full-width '＝', not the ASCII '='. For
                            // example, "UserID＝U1" gives ["UserID", "U1"]. Unknown keys are
                            // ignored, and a value that contains another '＝' keeps only the part
                            // before it.
                            string[] arr = shmTmp.Split('＝');
                            switch (arr[0])
                            {
                                case "UserID":
 
                                    // A known key on a line with no '＝' leaves arr with one
                                    // element. arr[1] then throws, which ends the read and returns
                                    // the message.
                                    Globals.ThisAddIn.UserID = arr[1];
                                    break;
                                case "UserName":
                                    Globals.ThisAddIn.UserName = arr[1];
                                    break;
                                case "UserPath":
                                    Globals.ThisAddIn.UserPath = arr[1];
                                    break;

                                case "NetworkPath":
                                    Globals.ThisAddIn.NetworkPath = arr[1];
                                    break;
                                case "GazouPath_M":
                                    Globals.ThisAddIn.GazouPath_M = arr[1];
                                    break;
                                case "GazouPath_S":
                                    Globals.ThisAddIn.GazouPath_S = arr[1];
                                    break;

                                case "LocalPath":
                                    // The LocalPath value in the file is ignored; the key only
                                    // triggers setting LocalPath from GetSysavelRoot.
                                    Globals.ThisAddIn.LocalPath = GetSysavelRoot(); 
                                    break;

                                case "CurrentKyoka":
                                    Globals.ThisAddIn.CurrentKyokaID = arr[1];
                                    break;
                                case "InstallKyoka":
                                    Globals.ThisAddIn.InstallKyoka = arr[1];
                                    break;
                                case "PrintTemplate_M":
                                    Globals.ThisAddIn.PrintTemplate_M = arr[1];
                                    break;
                                case "PrintTemplate_S":
                                    Globals.ThisAddIn.PrintTemplate_S = arr[1];
                                    break;
                            }
                        }
                    }
                }
                // UsersDic is cleared before reading, so the file replaces the whole user list
                // rather than adding to it. This happens only after the settings file was read
                // without error.
                Globals.ThisAddIn.UsersDic.Clear();
                string strUserListPath = strSysavelRoot + @"\" + Globals.ThisAddIn.CurrentGakkouID + @"\" + @"Users.txt";
 
                using (StreamReader sr = new StreamReader(strUserListPath, System.Text.Encoding.GetEncoding("Shift_JIS")))
                {
                    while ((shmTmp = sr.ReadLine()) != null)
                    {
                        if (shmTmp.Length > 0)
                        {
                            // Each non-empty line is split on '|', with the first field as the key
                            // and the second as the value. A line without '|' throws at arr[1],
                            // and the method returns that message.
                            string[] arr = shmTmp.Split('|');
                            Globals.ThisAddIn.UsersDic.Add(arr[0], arr[1]);                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }

            return ret;
        }
        /// <summary>
        /// Same settings parse as GetSettei, but it leaves UsersDic untouched. It returns an empty
        /// string or the exception message from opening or parsing the file.
        /// </summary>
        public static string GetSettei2(string strFileName)
        {
            string ret = "";
            string strSysavelRoot = GetSysavelRoot();
            string strPath = "";
            strPath = strSysavelRoot + @"\" + Globals.ThisAddIn.CurrentGakkouID + @"\" + strFileName; 

            try
            {

                string shmTmp = "";
                using (StreamReader sr = new StreamReader(strPath, System.Text.Encoding.GetEncoding("Shift_JIS")))
                {
                    while ((shmTmp = sr.ReadLine()) != null)
                    {
                        if (shmTmp.Length > 0)
                        {
                            string[] arr = shmTmp.Split('＝');
                            switch (arr[0])
                            {
                                case "UserID":

                                    Globals.ThisAddIn.UserID = arr[1];
                                    break;
                                case "UserName":
                                    Globals.ThisAddIn.UserName = arr[1];
                                    break;
                                case "UserPath":
                                    Globals.ThisAddIn.UserPath = arr[1];
                                    break;

                                case "NetworkPath":
                                    Globals.ThisAddIn.NetworkPath = arr[1];
                                    break;
                                case "GazouPath_M":
                                    Globals.ThisAddIn.GazouPath_M = arr[1];
                                    break;
                                case "GazouPath_S":
                                    Globals.ThisAddIn.GazouPath_S = arr[1];
                                    break;

                                case "LocalPath":
                                    // As in GetSettei, the file's value for this key is not used;
                                    // LocalPath is taken from GetSysavelRoot.
                                    Globals.ThisAddIn.LocalPath = GetSysavelRoot();
                                    break;

                                case "CurrentKyoka":
                                    Globals.ThisAddIn.CurrentKyokaID = arr[1];
                                    break;
                                case "InstallKyoka":
                                    Globals.ThisAddIn.InstallKyoka = arr[1];
                                    break;
                                case "PrintTemplate_M":
                                    Globals.ThisAddIn.PrintTemplate_M = arr[1];
                                    break;
                                case "PrintTemplate_S":
                                    Globals.ThisAddIn.PrintTemplate_S = arr[1];
                                    break;
                            }
                        }
                    }
                }
        
            }
            catch (Exception ex)
            {
                return ex.Message;
            }

            return ret;
        }
 
 
    }
}
