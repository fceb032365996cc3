using System;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media.Imaging;
using Microsoft.Office.Interop.Word;
using System.Windows.Documents;
using System.Windows.Xps.Packaging;
using System.Windows.Xps.Serialization;
using System.Data.SqlServerCe;
using System.Security.AccessControl;
using System.Text.RegularExpressions;
using Word = Microsoft.Office.Interop.Word;
using Microsoft.Win32;


namespace CalriTix.MyClass
{
    public sealed partial class ClsWord
    {
        #region 変数
        static object TRUE = true;
        /// <summary>
        /// FALSE is handed to Documents.Open as its twelfth argument, Visible, so the working
        /// copies opened by the preview and XML routines stay hidden.
        /// </summary>
        static object FALSE = false;
        /// <summary>
        /// The Word interop methods here take every optional argument as ref object, so shared
        /// boxed values are passed by reference, and Type.Missing leaves that argument at Word's
        /// default.
        /// </summary>
        static object MISSING = System.Type.Missing;
        static object openFormat = Word.WdOpenFormat.wdOpenFormatDocument;

        #endregion
        #region "プレビュー作成"
        /// <summary>
        /// 
        /// </summary>
        /// <param name="fname"> パス込みのファイル名</param>
        /// <param name="idname"> ID-0.png 作成時のID</param>
        /// <param name="path">作成するファイルのパス</param>
        /// <param name="secno">セクション</param>
        public static void CreateQuestionPreview(string fname, string path, string idname, string kyokaID, int secno)
        {
            // Renders one section of a Word file to PNG images. A temp copy is opened hidden, all
            // other sections are deleted, the rest is exported to XPS, and each XPS page becomes
            // path\idname-N.png, with N counting from 0. Both temp files are removed at the end,
            // whether or not the conversion worked.
            object fullPath;
            object xpsFileName;
            string account;

            // Each temp name is resta_ plus the current time to a ten-thousandth of a second, in
            // the system temp folder. The .docx and .xps names come from separate reads of the
            // clock and are kept in these variables for the cleanup at the end.
            fullPath = System.IO.Path.GetTempPath() + "resta_" + System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-ffff ") + ".docx";
            xpsFileName = System.IO.Path.GetTempPath() + "resta_" + System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-ffff ") + ".xps";

            // The source is copied, overwriting any file of that name, so the section deletions
            // below change only the copy and leave the caller's file as it was.
            System.IO.File.Copy(fname, fullPath.ToString(), true);

            try
            {
                //掲載する画像に変換を行います
                object format = Word.WdSaveFormat.wdFormatXPS;
                Word.Document doc = Globals.ThisAddIn.Application.Documents.Open(ref fullPath, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING
                    , ref FALSE, ref MISSING, ref MISSING, ref MISSING, ref MISSING);

                doc.Activate();
                doc.ActiveWindow.View.Type = Word.WdViewType.wdPrintView;

                //出力対象外のセクションは削除する
                try
                {
                    // Sections are walked from the last index down, so deleting section i never
                    // shifts the index of a section still to be visited. Example: with 3 sections
                    // and secno 2, section 3 and then section 1 are deleted; section 2 keeps its
                    // body and its primary header text is assigned null. A COM error ends the loop
                    // silently, and the export goes on with whatever remains.
                    for (int i = doc.Sections.Count; i >= 1; i--)
                    {
                        if (i != secno)
                        {
                            doc.Sections[i].Range.Delete(System.Reflection.Missing.Value, System.Reflection.Missing.Value);
                        }
                        else
                        {
                            doc.Sections[i].Headers[Word.WdHeaderFooterIndex.wdHeaderFooterPrimary].Range.Text = null;
                        }
                    }
                }
                catch { }

                // The trimmed copy is exported as XPS. Saved is then forced true and Close is told
                // not to save, so the deletions are not written back to the temp .docx.
                doc.SaveAs2(ref xpsFileName, ref format, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING,
                      ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING);

                doc.Saved = true;
                object missEnd = Word.WdSaveOptions.wdDoNotSaveChanges;
                doc.Close(ref missEnd, ref MISSING, ref MISSING);

                // The XPS file is opened read-only through WPF and disposed in the finally below,
                // which releases its handle so the cleanup can delete it.
                XpsDocument xpsDocument = new XpsDocument(xpsFileName.ToString(), System.IO.FileAccess.Read);

                try
                {
                    //XPSファイルが開けない場合はエラー終了する（問題作成ソフトがインストールされていないかもしれない）
                    FixedDocumentSequence xpsFixedDocumentSequence = xpsDocument.GetFixedDocumentSequence();
                    //XPSドキュメントページを名前空間から集合クラス取得
                    DocumentReferenceCollection xpsDocumentReferenceCollection = xpsFixedDocumentSequence.References;
                    //取得されたXPSページを画像変換
                    foreach (DocumentReference xpsDocumentReference in xpsDocumentReferenceCollection)
                    {
                        FixedDocument xpsFixedDocument = xpsDocumentReference.GetDocument(false);
                        //繰り返し処理によるページ単位の画像変換
                        int pageCnt = xpsFixedDocumentSequence.DocumentPaginator.PageCount;
                        for (int i = 0; i < pageCnt; i++)
                        {
                            FixedPage xpsFixedPage = (FixedPage)xpsFixedDocumentSequence.DocumentPaginator.GetPage(i).Visual;
                            //画像へ変換
                            Bitmap bitmap = TranslateBitmap(xpsFixedPage);

                            bitmap.Save(path + "\\" + idname + "-" + i + ".png");
                        }
                    }
                }
                finally
                {
                    if (xpsDocument != null)
                    {
                        ((IDisposable)xpsDocument).Dispose();
                    }
                }
            }
            catch
            {
            }

            account = System.Environment.UserDomainName + @"\" + System.Environment.UserName;    
            try
            {
                AddFileSecurity(xpsFileName.ToString(), account, FileSystemRights.FullControl, AccessControlType.Allow);
                File.Delete(xpsFileName.ToString());

                AddFileSecurity(fullPath.ToString(), account, FileSystemRights.FullControl, AccessControlType.Allow);
                File.Delete(fullPath.ToString());
            }
            catch { }
        }

        public static void CreatePreview(string fullPath, string outPath, string infname)
        {
            // Renders every page of a whole Word file to outPath\infname-N.png, N counting from 0.
            // It uses the same copy, XPS export and rasterise steps as CreateQuestionPreview, but
            // removes no section. SavePrint, SaveTemplate and SaveNameColumn call it after saving
            // the active document.
            object fname_WD;
            object fname;
            string account;

            fname_WD = System.IO.Path.GetTempPath() + "resta_" + System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-ffff ") + ".docx";
            fname = System.IO.Path.GetTempPath() + "resta_" + System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-ffff ") + ".xps";

            // All Word work happens on this temp copy, so the file at fullPath is only read.
            System.IO.File.Copy(fullPath, fname_WD.ToString(), true);

            try
            {
                //掲載する画像に変換を行います
                object format = Word.WdSaveFormat.wdFormatXPS;
                Word.Document doc = Globals.ThisAddIn.Application.Documents.Open(ref fname_WD, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING
                    , ref FALSE, ref MISSING, ref MISSING, ref MISSING, ref MISSING);

                doc.Activate();
                doc.ActiveWindow.View.Type = Word.WdViewType.wdPrintView;

                doc.SaveAs2(ref fname, ref format, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING,
                    ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING);

                doc.Saved = true;
                object missEnd = Word.WdSaveOptions.wdDoNotSaveChanges;
                doc.Close(ref missEnd, ref MISSING, ref MISSING);

                XpsDocument xpsDocument = new XpsDocument(fname.ToString(), System.IO.FileAccess.Read);

                try
                {
                    //XPSファイルが開けない場合はエラー終了する（問題作成ソフトがインストールされていないかもしれない）
                    FixedDocumentSequence xpsFixedDocumentSequence = xpsDocument.GetFixedDocumentSequence();
                    //XPSドキュメントページを名前空間から集合クラス取得
                    DocumentReferenceCollection xpsDocumentReferenceCollection = xpsFixedDocumentSequence.References;
                    //取得されたXPSページを画像変換
                    foreach (DocumentReference xpsDocumentReference in xpsDocumentReferenceCollection)
                    {
                        FixedDocument xpsFixedDocument = xpsDocumentReference.GetDocument(false);
                        //繰り返し処理によるページ単位の画像変換
                        int pageCnt = xpsFixedDocumentSequence.DocumentPaginator.PageCount;
                        // Each page goes through TranslateBitmap at 96 dpi. For SavePrint, infname
                        // is printID-Prn, so the pages become printID-Prn-0.png, printID-Prn-1.png
                        // and so on inside the print folder.
                        for (int i = 0; i < pageCnt; i++)
                        {
                            FixedPage xpsFixedPage = (FixedPage)xpsFixedDocumentSequence.DocumentPaginator.GetPage(i).Visual;
                            //画像へ変換
                            Bitmap bitmap = TranslateBitmap(xpsFixedPage);

                            bitmap.Save(outPath + "\\" + infname + "-" + i + ".png");
                        }
                    }
                }
                finally
                {
                    if (xpsDocument != null)
                    {
                        ((IDisposable)xpsDocument).Dispose();
                    }
                }
            }
            catch
            {
            }

            // Here the .docx copy is removed before the .xps. Both steps share one try, so a
            // failure on the first also skips the second.
            account = System.Environment.UserDomainName + @"\" + System.Environment.UserName;
            try
            {
                AddFileSecurity(fname_WD.ToString(), account, FileSystemRights.FullControl, AccessControlType.Allow);
                File.Delete(fname_WD.ToString());

                AddFileSecurity(fname.ToString(), account, FileSystemRights.FullControl, AccessControlType.Allow);
                File.Delete(fname.ToString());
            }
            catch { }
        }

        //指定した FixedPage 要素の内容を Bitmap オブジェクトとして返す。
        private static Bitmap TranslateBitmap(FixedPage fixedPage)
        {
            // Lays out the page at its own Width and Height, renders it into a RenderTargetBitmap,
            // encodes that as one PNG frame, and decodes the result into a GDI+ Bitmap that the
            // caller then saves.
            Bitmap bitmap = null;

            //Bitmap 画像の解像度を設定。
            //解像度を設定しない場合、Image.Save 時にエクセプション発生。
            double dpiX = 96;
            // At 96 dpi one WPF device-independent unit maps to one pixel, so the bitmap's pixel
            // size is the page size in units, truncated by the int casts below. Example: an A4
            // page 793.7 units wide gives a bitmap 793 pixels wide.
            double dpiY = 96;
            System.Windows.Media.PixelFormat pixelFormat = System.Windows.Media.PixelFormats.Default;


            //Bitmap 画像の大きさを算出のため FixedPage 要素のサイズを設定。
            System.Windows.Size fixedPageSize = new System.Windows.Size(fixedPage.Width, fixedPage.Height);

            //サイズ設定と内容位置の再配置
            fixedPage.Measure(fixedPageSize);
            // Measure, Arrange at the origin and UpdateLayout have to run before Render. Without a
            // layout pass the page's children have no arranged positions to draw.
            fixedPage.Arrange(new System.Windows.Rect(new System.Windows.Point(), fixedPageSize));
            fixedPage.UpdateLayout();

            //Bitmap 描画用の BitmapSouce 要素
            System.Windows.Media.Imaging.BitmapImage bitmapSource = new System.Windows.Media.Imaging.BitmapImage();

            //BitmapSouce 要素へ実際に FixedPage を描画。
            System.Windows.Media.Imaging.RenderTargetBitmap renderBitmap
                = new System.Windows.Media.Imaging.RenderTargetBitmap((int)fixedPageSize.Width, (int)fixedPageSize.Height, dpiX, dpiY, pixelFormat);
            renderBitmap.Render(fixedPage);

            //BitmapSouce 要素形式を png ファイル形式に変換。
            //エンコーダー形式は Bmp, Gif, Jpeg, Png, Tiff, Wdp が用意。
            System.Windows.Media.Imaging.BitmapEncoder bitmapEncoder
                = new System.Windows.Media.Imaging.PngBitmapEncoder();

            System.Windows.Media.Imaging.BitmapFrame bitmapFrame;
            //png ファイル形式へ変換した Bitmap 形式を保持
            bitmapFrame = System.Windows.Media.Imaging.BitmapFrame.Create(renderBitmap);

            //レンダリングの終了
            bitmapEncoder.Frames.Add(bitmapFrame);
            //BitmapSouce 要素形式を Bitmap 形式へ変換
            using (System.IO.MemoryStream mStream = new System.IO.MemoryStream())
            {
                // The frame is encoded to PNG in memory and then read back through GDI+, which
                // turns the WPF bitmap into a System.Drawing.Bitmap. That one is copied, since
                // GDI+ needs its stream open for as long as it lives.
                bitmapEncoder.Save(mStream);
                // The stream is rewound so that the GDI+ decoder starts reading at the PNG header
                // just written.
                mStream.Position = 0;
                using (Bitmap read = new Bitmap(mStream)) bitmap = new Bitmap(read);
            }

            return bitmap;
        }
        #endregion
        #region "新規名作成処理"
        public static string GetNewDocumentName( string strBunrui )
        {
            // Finds the highest integer suffix after the last '_' among the DocumentsList entries
            // that contain strBunrui, adds one, and registers the result in the list so the next
            // call moves past it. Example: with 新規問題_1 and 新規問題_3 listed and strBunrui 問題, the
            // result is 新規問題_4. With no matching entry the result is 新規問題_1.
            string newName = null;
            int lastNumber = 0;
            int newNumber = 0;
            // リストの更新
            UpdateLists();

            //文章の末尾の数字を取得
            foreach( string documentName in Globals.ThisAddIn.DocumentsList)
            {
                // Contains is a substring test, so an entry counts if strBunrui appears anywhere
                // in it, whatever its prefix.
                if( documentName.Contains( strBunrui) )
                {
                    try
                    {
                        // A name without '_' gives -1 here, so the whole name is parsed. Text that
                        // is not an integer throws, and the empty catch skips that entry.
                        int n = documentName.LastIndexOf( "_" );
                        string number = documentName.Substring( n+1);
                        lastNumber = int.Parse(number);
                        if( newNumber < lastNumber )
                        {
                            newNumber = lastNumber;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            newNumber += 1;

            newName = "新規" + strBunrui + "_" + newNumber.ToString();
            // 新名称をリストに追加
            Globals.ThisAddIn.DocumentsList.Add(newName);
            return newName;
        }
        public static string GetNewControlName(string strBunrui)
        {
            // Uses the same numbering as GetNewDocumentName, but over ControlsList, and the result
            // has the form strBunrui作成_N. That is the same form GetPanelName builds when it looks
            // for a task pane title. Example: with 問題作成_2 listed and strBunrui 問題, the result is
            // 問題作成_3.
            string newName = null;
            int lastNumber = 0;
            int newNumber = 0;
            // リストの更新
            UpdateLists();

            //文章の末尾の数字を取得
            foreach (string documentName in Globals.ThisAddIn.ControlsList)
            {
                if (documentName.Contains(strBunrui))
                {
                    try
                    {
                        int n = documentName.LastIndexOf("_");
                        string number = documentName.Substring(n + 1);
                        lastNumber = int.Parse(number);
                        if (newNumber < lastNumber)
                        {
                            newNumber = lastNumber;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            newNumber += 1;

            newName = strBunrui + "作成" + "_" + newNumber.ToString();
            // 新名称をリストに追加
            Globals.ThisAddIn.ControlsList.Add(newName);
            return newName;
        }

        //
        //読込んだ文書が対象ツールで作成したものかを確認
        //
        public static bool IsMyDocument(string strDocName)
        {
            // Cuts the name off at its last '.' and asks for an exact match in DocumentsList.
            // Example: 新規問題_2.docx matches the entry 新規問題_2. A name with no '.' makes Substring
            // throw, and a null name throws too; both land in the catch and give false.
            bool ret = false;

            try
            {
                string strBaseName = strDocName.Substring(0, strDocName.LastIndexOf( "."));

                if (Globals.ThisAddIn.DocumentsList.Contains(strBaseName))
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return ret;
        }
        //
        //パネル名を取得する。ファイル名とは異なる場合がある。
        //
        public static string GetPanelName(string strDocName)
        {
            // Maps a document name to the task pane title of its editor. The number after the last
            // '_' of the base name is joined to プリント作成_ or 問題作成_, chosen by which word the base
            // name contains, tested in that order. Example: 新規問題_3.docx gives 問題作成_3, which is
            // returned only if a pane with exactly that title exists; otherwise the result is
            // null.
            string strPanelName = null;
            string strPanelMoto = null;

            try
            {
                string strBaseName = strDocName.Substring(0, strDocName.LastIndexOf("."));
                int n = strBaseName.LastIndexOf("_");
                string strNumber = strBaseName.Substring(n + 1);

                if (strBaseName.Contains("プリント"))
                {
                    strPanelMoto = "プリント作成_" + strNumber;
                }
                else if(strBaseName.Contains("問題"))
                {
                    strPanelMoto = "問題作成_" + strNumber;
                }

                // Every pane is set visible during the scan, whether it matches or not. A base
                // name with neither word leaves strPanelMoto null, so no title matches unless a
                // pane's title is itself null.
                for (int i = 0; i < Globals.ThisAddIn.CustomTaskPanes.Count; i++)
                {
                    Globals.ThisAddIn.CustomTaskPanes[i].Visible = true;
                    string strTitle = Globals.ThisAddIn.CustomTaskPanes[i].Title;
                    if (strTitle == strPanelMoto)
                    {
                        strPanelName = strTitle;
                    }
                }
            }
            catch (Exception)
            {
            }
            return strPanelName;
        }
        //
        //CustomTaskPanesから、指定した名前のパネルを削除する。
        //
        public static void DeleteCustomPanes(string strDocName)
        {
            // A pane matches when its title without 作成 equals the document's base name without 新規.
            // Replace removes every occurrence of the word, not only the first. Example: pane
            // 問題作成_3 becomes 問題_3 and document 新規問題_3.docx becomes 問題_3, so that pane is removed.
            for (int i = 0; i < Globals.ThisAddIn.CustomTaskPanes.Count; i++)
            {
                try
                {
                    string strTitle = Globals.ThisAddIn.CustomTaskPanes[i].Title;
                    strTitle = strTitle.Replace("作成", "");

                    string strBaseName = strDocName.Substring(0, strDocName.LastIndexOf("."));
                    strBaseName = strBaseName.Replace("新規", "");

                    if (strTitle == strBaseName)
                    {
                        Globals.ThisAddIn.CustomTaskPanes.RemoveAt(i);
                        // Setting i to the new Count ends the loop after the first removal, so at
                        // most one pane is removed per call. A document name with no '.' throws
                        // inside the try, and each pane is then skipped.
                        i = Globals.ThisAddIn.CustomTaskPanes.Count;
                    }
                }
                catch{}
            }
        }
        //
        //CustomTaskPanesから、カスタムパネルをすべて削除する。
        //
        public static void DeleteCustomPanesAll()
        {
            // Only panes whose title contains プリント are removed; all other panes stay.
            for (int i = 0; i < Globals.ThisAddIn.CustomTaskPanes.Count; i++)
            {
                try
                {
                    string strTitle = Globals.ThisAddIn.CustomTaskPanes[i].Title;
                    if (strTitle.IndexOf("プリント") >= 0)
                    {
                        Globals.ThisAddIn.CustomTaskPanes.RemoveAt(i);
                        // RemoveAt shifts the later panes down one slot, so i is stepped back to
                        // test the pane that moved into slot i. Without this step, the second of
                        // two adjacent matches would be skipped.
                        i--;
                    }
                }
                catch { }
            }
        }
        #endregion
        #region "DB登録処理"
        //プリント登録終了処理
        public static int SavePrint(string strPanelTitle)
        {
            // Registers the print being edited. It confirms with the user, reads the title, folder
            // and question rows from the task pane titled strPanelTitle, backs up the database
            // file, and replaces any print with the same title. It then inserts the prints row and
            // its print_list rows, saves the active document to three places, and renders the page
            // previews. It returns -9 when the user declines or the backup fails, -1 on a database
            // failure, and 0 otherwise, including when no pane has that title.
            int result = 0;

            DateTime clock = DateTime.Now;

            string strMes = "プリント名、登録先を確認してください。" + (char)(10) + "よろしいですか？";

            DialogResult ret = MessageBox.Show(strMes, "確認", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (ret == DialogResult.No)
            {
                return -9;
            }

            //Panelクラスを取得
            CalriTix.UserForms.UserControl_MakePrint userControl = null;
            for (int i = 0; i < Globals.ThisAddIn.CustomTaskPanes.Count; i++)
            {
                if (Globals.ThisAddIn.CustomTaskPanes[i].Title == strPanelTitle)
                {
                    // The control is cast without a type check. If several panes have this title,
                    // the last one found is used.
                    userControl = (CalriTix.UserForms.UserControl_MakePrint)Globals.ThisAddIn.CustomTaskPanes[i].Control;
                }
            }
            if (userControl == null)
            {
                return result;
            }

            string shurui = "マイデータ";
            string strKyokaID = userControl.GetKyokaID();
            string strPrintTemplate = Globals.ThisAddIn.PrintTemplate;
            string strPrintTitle = userControl.GetTitle();
            string WordFilename = "";
            // The pattern is not anchored, so any title that contains 8 digits, a dash and 4
            // digits anywhere gets only the current millisecond appended. Every other title gets
            // the full yyyyMMdd-HHmmss stamp. Example: the title 12345678-0001 at millisecond 42
            // becomes 12345678-0001_42.docx.
            if (Regex.IsMatch(strPrintTitle, @"\d\d\d\d\d\d\d\d-\d\d\d\d"))
            {
                int lp_MilliSecond = clock.Millisecond;
                WordFilename = strPrintTitle + "_" + lp_MilliSecond.ToString() + ".docx";
            }
            else
            {
                WordFilename = strPrintTitle + "_" + clock.ToString("yyyyMMdd-HHmmss") + ".docx";
            }
            // printID is fetched now, but it is replaced by the old print's ID when an existing
            // print is overwritten below.
            string printID = ClsDB.GetPrintID2( strKyokaID, "102", 1 );
            string PrintTemplateID = ClsDB.GetPTemplateID(strKyokaID, strPrintTemplate, 1);

            string RootPath = ClsDB.GetSettings("RootFolder");
            string kyokaPath = RootPath + "\\" + strKyokaID;

            string xmlPath = kyokaPath + "\\print_category.xml";
            ClsXml xDoc = new ClsXml(xmlPath);
            string strPrintCategry = "";
            if (Globals.ThisAddIn.PrintCategry != null)
            {
                strPrintCategry = Globals.ThisAddIn.PrintCategry;
            }

            xmlPath = kyokaPath + "\\print_directory.xml";
            xDoc = new ClsXml(xmlPath);
            // Folder levels arrive separated by '>' and are turned into '\'. The result is used
            // both for the tag lookup in print_directory.xml and as the subfolder of the saved
            // .docx. Example: A>B becomes A\B.
            string strFolder = userControl.GetFolder();
            strFolder = strFolder.Replace(">", "\\");
            string directoryCode = xDoc.GetXmlTagID(strFolder, "マイプリント");

            // An empty name-column choice is written back to Globals.ThisAddIn as 指定なし, so the
            // default persists for later saves. Each of the three names is then turned into an ID
            // by ClsDB.GetPNamesID.
            if (string.IsNullOrEmpty( Globals.ThisAddIn.PrintNameColumnQ ) )
            {
                Globals.ThisAddIn.PrintNameColumnQ = "指定なし";
            }
            string strNameQ = Globals.ThisAddIn.PrintNameColumnQ;
            if (string.IsNullOrEmpty(Globals.ThisAddIn.PrintNameColumnA))
            {
                Globals.ThisAddIn.PrintNameColumnA = "指定なし";
            }
            string strNameA = Globals.ThisAddIn.PrintNameColumnA;
            if (string.IsNullOrEmpty(Globals.ThisAddIn.PrintNameColumnC))
            {
                Globals.ThisAddIn.PrintNameColumnC = "指定なし";
            }
            string strNameC = Globals.ThisAddIn.PrintNameColumnC;
            string strNameQID = ClsDB.GetPNamesID(strKyokaID, strNameQ, 1);
            string strNameAID = ClsDB.GetPNamesID(strKyokaID, strNameA, 1);
            string strNameCID = ClsDB.GetPNamesID(strKyokaID, strNameC, 1);
            DataGridView dgv = userControl.GetDataGrid();

            // The overwrite flag starts false on every run and is set true only in the duplicate
            // branch, together with OverWrite_ID.
            Globals.ThisAddIn.OverWrite_F = false;

            //DBバックアップ起動
            try
            {
                // The kyoka ID's Repository.sdf is copied to
                // TempFolder\BACK\<kyokaID>\Repository.sdf before any row changes, and the
                // subfolder is created when missing. Because the copy sits in a subfolder,
                // DeleteWord's clearing of BACK, which lists top-level files only, leaves it in
                // place.
                string Curentpath = ClsDB.GetSysavelRoot();
                string ConnectionFullpath = Curentpath + "\\SysavelJH\\" + strKyokaID + "\\Current\\Repository.sdf";
                string tempFile = ClsDB.GetSettings("TempFolder") + "\\BACK\\" + strKyokaID;
                string DBbackup = tempFile + "\\Repository.sdf";
                if (!System.IO.Directory.Exists(tempFile))
                {
                    System.IO.Directory.CreateDirectory(tempFile);
                }
                File.Copy(ConnectionFullpath, DBbackup, true);
            }
            catch
            {
                MessageBox.Show("DB退避エラーが発生しました！");
                return -9;
            }

            //重複チェック
            string strPrintTitleDuplicat = ClsDB.IsPrintTitleDuplicat( strKyokaID, strPrintTitle);
            //問題が既に存在する場合は上書き確認
            if (strPrintTitleDuplicat != null)
            {
                // A non-null result from IsPrintTitleDuplicat is treated as the stored file name
                // of a print with this title, and it is shown in the prompt.
                DialogResult dialog = MessageBox.Show("タイトル[" + strPrintTitle + "]は既にファイル名 [" + strPrintTitleDuplicat + "]で登録されています。" + '\n' + "上書き登録しますか?", "確認", MessageBoxButtons.YesNo);
                if (dialog == DialogResult.No)
                {
                    return -9;
                }

                string oldPrintID = ClsDB.GetPrintIDFromTitle(strKyokaID, strPrintTitle);
                // The old directory_code is read from the first row of the old print's data before
                // its rows are deleted. DeleteWord needs that code to locate the old .docx.
                string oldDirectoryCode = ClsDB.GetPrintDataSetGrid(strKyokaID, oldPrintID, 1).Rows[0]["directory_code"].ToString();

                int iRet = ClsDB.DeletePrint(strKyokaID, oldPrintID, 1);
                int iRet2 = ClsDB.DeletePrintList(strKyokaID, oldPrintID, 1);

                // If either delete reports a nonzero result, the method returns -1 without
                // inserting a new row.
                if (iRet != 0 || iRet2 != 0)
                {
                    return -1;
                }

                // The old files are copied into TempFolder\BACK and then removed. The new record
                // then reuses oldPrintID, so files keyed on the ID, such as printID.docx and the
                // printID-Prn-N.png previews, are written to the same print folder as before.
                DeleteWord(strKyokaID, oldPrintID, strPrintTitleDuplicat, oldDirectoryCode);

                printID = oldPrintID;
                Globals.ThisAddIn.OverWrite_F = true;
                Globals.ThisAddIn.OverWrite_ID = oldPrintID;
            }

            string conString = ClsDB.GetConnectStringKyoka(strKyokaID);
            using (SqlCeConnection conn = new SqlCeConnection(conString))
            {
                try
                {
                    conn.Open();

                    //DBにプリントを登録
                    string sql = "INSERT INTO prints (id, title, directory_code, category_code, template_id, name_id, name_col_id, name_ans_id, my_flg, created, modified, filename) \r\n                        VALUES (@ID, @TITLE, @DIRECTORY, @CATEGORY, @TEMPLATEID, @NAMEID, @NAMEIDC, @NAMEIDA, @MYFLG, @CREATED, @MODIFIED, @FILENAME)";

                    // name_id, name_col_id and name_ans_id receive the IDs of the Q, C and A name
                    // columns, in that order.
                    SqlCeCommand comm = new SqlCeCommand(sql, conn);

                    List<SqlCeParameter> parameters = new List<SqlCeParameter>();
                    parameters.Add(new SqlCeParameter("@ID", printID));
                    parameters.Add(new SqlCeParameter("@TITLE", strPrintTitle));
                    parameters.Add(new SqlCeParameter("@DIRECTORY", directoryCode));
                    parameters.Add(new SqlCeParameter("@CATEGORY", strPrintCategry));
                    parameters.Add(new SqlCeParameter("@TEMPLATEID", PrintTemplateID));
                    parameters.Add(new SqlCeParameter("@NAMEID", strNameQID));
                    parameters.Add(new SqlCeParameter("@NAMEIDC", strNameCID));
                    parameters.Add(new SqlCeParameter("@NAMEIDA", strNameAID));
                    parameters.Add(new SqlCeParameter("@MYFLG", shurui));
                    parameters.Add(new SqlCeParameter("@CREATED", DateTime.Now));
                    parameters.Add(new SqlCeParameter("@MODIFIED", DateTime.Now));
                    parameters.Add(new SqlCeParameter("@FILENAME", WordFilename));
                    foreach (SqlCeParameter param in parameters)
                    {
                        comm.Parameters.Add(param);
                    }
                    comm.ExecuteNonQuery();

                    //print_listに保存
                    if (SavePrintList(dgv, strKyokaID, printID) != 0)
                    {
                        // If any print_list row fails, DeletePrintData removes the print_list rows
                        // already written and the prints row, and -1 is returned before any file
                        // is saved.
                        DeletePrintData(strKyokaID, printID);
                        result = -1;
                        return result;
                    }
                    //Wordファイルの作成
                    string strWPath = Globals.ThisAddIn.Application.ActiveDocument.Name;

                    /****************Wordを新規登録する場所***********************************************************************/
                    string newWordPath = ClsDB.GetPathNameNew(strKyokaID, "my_print", true);
                    // strWPath is read before the first SaveAs2 because each SaveAs2 renames the
                    // open document. After all three saves, the document is open as
                    // TempFolder\<original name>. This first save goes to
                    // my_print\<folder>\WordFilename.
                    newWordPath = newWordPath + "\\" + strFolder + "\\" + WordFilename;
                    Globals.ThisAddIn.DocumentSave_F = true;
                    object fname_new = newWordPath;
                    Globals.ThisAddIn.Application.ActiveDocument.SaveAs2(ref fname_new, 
                        ref MISSING, ref MISSING, ref MISSING, ref MISSING, 
                        ref MISSING, ref MISSING, ref MISSING, ref MISSING, 
                        ref MISSING, ref MISSING, ref MISSING, ref MISSING, 
                        ref MISSING, ref MISSING, ref MISSING, ref MISSING);
                    /**********************************************************************************************************/

                    string printFolderPath = ClsDB.GetPathNameNew(strKyokaID, "print", true);
                    string printFolder = ClsDB.GetSaveFolder(printID);

                    printFolderPath = printFolderPath + "\\" + printFolder + "";//prints直下のkyokaIDフォルダ

                    if (!Directory.Exists(printFolderPath))// prints下のkyokaID直下フォルダが無くなっている場合に再作成
                    {
                        Directory.CreateDirectory(printFolderPath);
                    }
                        
                    // The second copy is named by ID:
                    // print\<GetSaveFolder(printID)>\<printID>.docx.
                    string fullpath = printFolderPath + "\\" + printID + ".docx";
                    object fname = fullpath;
                    Globals.ThisAddIn.DocumentSave_F = true;

                    Globals.ThisAddIn.Application.ActiveDocument.SaveAs2(ref fname, ref MISSING, ref MISSING, ref MISSING, ref MISSING, 
                        ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, 
                        ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, 
                        ref MISSING, ref MISSING);
                    

                    string TempPath = ClsDB.GetSettings("TempFolder");
                    string DeleteWordfname = TempPath + "\\" + strWPath;
                    object newWordfname = DeleteWordfname;
                    Globals.ThisAddIn.DocumentSave_F = true;
                    // Any existing file at TempFolder\<original name> is removed before the third
                    // SaveAs2 writes the document back there. File.Delete does not fail when the
                    // file is absent.
                    System.IO.File.Delete(DeleteWordfname);

                    Globals.ThisAddIn.Application.ActiveDocument.SaveAs2(ref newWordfname, ref MISSING, ref MISSING, ref MISSING, ref MISSING, 
                        ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, 
                        ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING,
                        ref MISSING, ref MISSING);

                    //古いファイルの削除

                    string fileSearch = printID + "-Prn";
                    try
                    {
                        string account = System.Environment.UserDomainName + @"\" + System.Environment.UserName;
                        // The old previews printID-Prn-*.png are removed first, so a print with
                        // fewer pages than before leaves no stale higher-numbered image. Each file
                        // gets a full-control rule before it is deleted, and a failure skips only
                        // that file.
                        foreach (string sPx in System.IO.Directory.GetFiles(printFolderPath + @"\", fileSearch + "-*.png"))
                        {
                            try
                            {
                                AddFileSecurity(sPx, account, FileSystemRights.FullControl, AccessControlType.Allow);   
                                File.Delete(sPx);
                            }
                            catch { }
                        }
                    }
                    catch
                    {
                    }

                    // The previews are rendered from the my_print copy saved above, not from the
                    // open document, and are named printID-Prn-N.png in the print folder.
                    CreatePreview(newWordPath, printFolderPath, fileSearch);

                    //レプリカの再生成
                    ClsDB.DbMargeCurennt();

                }
                catch (SqlCeException er)
                {
                    // Only SqlCeException is caught here. Any other exception from the file steps
                    // leaves the method, and the using block still closes the connection.
                    MessageBox.Show(er.Message);
                    result = -1;
                }
                finally
                {
                    if (conn != null)
                        conn.Close();
                }
            }
            return result;
        
        }

        //問題登録終了処理
        public static int SaveQuestion( string strPanelTitle)
        {
            // Registers the question being edited. It validates the pane input, collects tagged
            // values from the pane's controls, and writes them as properties and a questions row.
            // It then saves the active document and writes one XML file and a set of PNG previews
            // per section. It returns -9 for rejected input or a declined overwrite, -1 when a
            // database step fails or a section throws, and 0 otherwise.
            int result = 0;
            DateTime clock = DateTime.Now;

            List<string> lstArray = new List<string>();
            string strValue = null;
            string strTag;
            string strTagValue;

            //Panelクラスを取得
            CalriTix.UserForms.UserControl_MakeQuestion userControl = null;
            for (int i = 0; i < Globals.ThisAddIn.CustomTaskPanes.Count; i++)
            {
                if (Globals.ThisAddIn.CustomTaskPanes[i].Title == strPanelTitle)
                {
                    userControl = (CalriTix.UserForms.UserControl_MakeQuestion)Globals.ThisAddIn.CustomTaskPanes[i].Control;
                }
            }
            if (userControl == null)
            {
                // When no pane has this title, the add-in's userControlMakeQuestion is used
                // instead.
                userControl = Globals.ThisAddIn.userControlMakeQuestion;
            }

            // 入力省略項目の補完、入力可能項目の幅、高さ、問題変化
            int iretval = userControl.NyuryokuCheck();
            if (iretval != 0)
            {
                return -9;
            }

            //属性の取得
            string shurui = "マイデータ";
            string strKyokaID = userControl.GetKyokaID();
            // strMondaiID is fetched before validation. On overwrite it is replaced by the
            // existing question's ID.
            string strMondaiID = ClsDB.GetMondaiID2(strKyokaID, "102", 1);
            string strMondaiTitle = userControl.GetTitle();
            if (strMondaiTitle.Length == 0)
            {
                MessageBox.Show("タイトルを入力してください！", "確認");
                return -9;
            }
            string strCategory;
            // The category getter may throw; that case is handled the same way as an empty
            // category.
            try
            {
                strCategory = userControl.GetCategory();
            }
            catch
            {
                MessageBox.Show("カテゴリを選択してください！", "確認");
                return -9;
            }
            if (strCategory.Length == 0)
            {
                MessageBox.Show("カテゴリを選択してください！", "確認");
                return -9;
            }

            string WordFilename = "";
            // This is the same file-name rule as in SavePrint: a title that contains the 8-digit
            // dash 4-digit pattern gets the millisecond, and any other title gets the full
            // timestamp.
            if (Regex.IsMatch(strMondaiTitle, @"\d\d\d\d\d\d\d\d-\d\d\d\d"))
            {
                int lp_MilliSecond = clock.Millisecond;
                WordFilename = strMondaiTitle + "_" + lp_MilliSecond.ToString() + ".docx";
            }
            else
            {
                WordFilename = strMondaiTitle + "_" + clock.ToString("yyyyMMdd-HHmmss") + ".docx";
            }            

            FlowLayoutPanel Panel = userControl.GetFlowPanel();

            //重複チェック
            string strMondaiTitleDuplicat = ClsDB.IsQuestionTitleDuplicat(strKyokaID, strMondaiTitle);
            //問題が既に存在する場合は上書き確認
            if (strMondaiTitleDuplicat != null)
            {
                DialogResult dialog = MessageBox.Show("タイトル[" + strMondaiTitle + "]は既に、" + '\n' + "ファイル名 [" + strMondaiTitleDuplicat + "]で登録されています。" + '\n' + "上書き登録しますか?", "確認", MessageBoxButtons.YesNo);
                if (dialog == DialogResult.No)
                {
                    return -9;
                }

                //同一タイトル問題のPropertyを削除
                string strQuestionID = ClsDB.GetQuestionIDFromTitle(strKyokaID, strMondaiTitle);                

                // The old property and list rows are deleted first. A nonzero result from either
                // returns -1 before any file is touched.
                int iRet = ClsDB.DeleteQuestion(strKyokaID, strQuestionID, 1);
                int iRetList = ClsDB.DeleteQuestionList(strKyokaID, strQuestionID, 1);
                if (iRet != 0 || iRetList != 0)
                {
                    return -1;
                }

                try
                {
                    string strCurrentpath = ClsDB.GetPathNameNew(strKyokaID, "question", true);
                    string strGetSaveFolder = ClsDB.GetSaveFolder(strQuestionID);               //フォルダ
                    strCurrentpath = strCurrentpath + "\\" + strGetSaveFolder;

                    string account = System.Environment.UserDomainName + @"\" + System.Environment.UserName;

                    //一時ファイルディレクトリ
                    string TemptPath = ClsDB.GetSettings("TempFolder") + "\\BACK";
                    // TempFolder\BACK is emptied of its top-level files. Each old strQuestionID-*
                    // file in the question folder is then copied into BACK and deleted, so BACK
                    // holds the files of the last overwritten question. A failure on one file
                    // skips only that file, while a missing folder sends the whole block to the
                    // outer empty catch.
                    foreach (string sfName in System.IO.Directory.GetFiles(TemptPath))
                    {
                        try
                        {
                            AddFileSecurity(sfName, account, FileSystemRights.FullControl, AccessControlType.Allow); 
                            File.Delete(sfName);
                        }
                        catch { }
                    }

                    //削除対象ファイルを取得
                    foreach (string sfName in System.IO.Directory.GetFiles(strCurrentpath + @"\", strQuestionID + "-*")) 
                    {
                        try
                        {
                            string filebc = System.IO.Path.GetFileName(sfName);
                            string bkPath = TemptPath + "\\" + filebc;
                            File.Copy(sfName, bkPath, true);

                            AddFileSecurity(sfName, account, FileSystemRights.FullControl, AccessControlType.Allow);   
                            File.Delete(sfName);
                        }
                        catch { }
                    }

                }
                catch { }
                // The new rows reuse the old ID, so the new XML and PNG files take the names that
                // were just cleared.
                strMondaiID = strQuestionID;
                Globals.ThisAddIn.OverWrite_F = true;
                Globals.ThisAddIn.OverWrite_ID = strQuestionID; //上書きセクション内で使用
            }
            
            //入力した値のリストを作成
            foreach (System.Windows.Forms.Control tagContents in Panel.Controls)
            {
                //コントロールが属するクラスの名前を取得する
                string strControlName = tagContents.GetType().ToString();
                //名前の最後から0文字目の場所＋1までの文字列を取りだす
                strControlName = strControlName.Substring(strControlName.LastIndexOf(".") + 1);
                //コントロールが属するクラスの名前に指定した文字列があるか調べる
                switch (strControlName)
                {
                    // The short class name, the text after the last '.', selects the case, so only
                    // these exact type names are read. Each entry has the form Tag|value, and a
                    // null Tag throws NullReferenceException. Example: a TextBox with Tag 1001 and
                    // text abc adds 1001|abc, while empty text adds nothing.
                    case "TextBox":
                        System.Windows.Forms.TextBox txt = (System.Windows.Forms.TextBox)tagContents;
                        strTag = txt.Tag.ToString();
                        strTagValue = txt.Text;
                        if (strTagValue.Length > 0)
                        {
                            strValue = strTag + "|" + strTagValue;
                            lstArray.Add(strValue);
                        }
                        break;
                    case "ComboBox":
                        System.Windows.Forms.ComboBox cmb = (System.Windows.Forms.ComboBox)tagContents;
                        strTag = cmb.Tag.ToString();
                        strTagValue = cmb.Text;
                        if (strTagValue.Length > 0)
                        {
                            strValue = strTag + "|" + strTagValue;
                            lstArray.Add(strValue);
                        }
                        break;
                    // A top-level CheckBox is recorded whether or not it is checked: Tag|1 when
                    // checked and Tag|0 when not.
                    case "CheckBox":
                        System.Windows.Forms.CheckBox chk = (System.Windows.Forms.CheckBox)tagContents;
                            strTagValue = chk.Text;
                            strTag = chk.Tag.ToString();

                        if(chk.Checked)
                        {
                            strValue = strTag + "|" + "1";
                            lstArray.Add(strValue);
                        }
                        else
                        {
                            strValue = strTag + "|" + "0";
                            lstArray.Add(strValue);
                        }
                        break;
                    // Inside a nested FlowLayoutPanel, only checked CheckBox and RadioButton
                    // controls add an entry, and the value is the control's caption, not 1.
                    // Example: a checked RadioButton with Tag 1003 and text B adds 1003|B.
                    case "FlowLayoutPanel":
                        foreach(System.Windows.Forms.Control ctl in tagContents.Controls)
                        {
                            //コントロールが属するクラスの名前を取得する
                            string childControlName = ctl.GetType().ToString();
                            //名前の最後から0文字目の場所＋1までの文字列を取りだす
                            childControlName = childControlName.Substring(childControlName.LastIndexOf(".")+1);
                            //コントロールが属するクラスの名前に指定した文字列があるか調べる
                            switch (childControlName)
                            {
                                case "CheckBox":
                                    System.Windows.Forms.CheckBox flowChk = (System.Windows.Forms.CheckBox)ctl;
                                    strTagValue = flowChk.Text;
                                    strTag = flowChk.Tag.ToString();
                                    if (flowChk.Checked)
                                    {
                                        strValue = strTag + "|" + strTagValue;
                                        lstArray.Add(strValue);
                                    }
                                    break;
                                case "RadioButton":
                                    System.Windows.Forms.RadioButton flowrdo = (System.Windows.Forms.RadioButton)ctl;
                                    strTagValue = flowrdo.Text;
                                    strTag = flowrdo.Tag.ToString();
                                    if (flowrdo.Checked)
                                    {
                                        strValue = strTag + "|" + strTagValue;
                                        lstArray.Add(strValue);
                                    }
                                    break;
                            }
                        }
                        break;
                    default:
                        break;
                 }
            }
            //DBの書き込み
            foreach (string strResult in lstArray)
            {
                // The split is at the first '|', so a value may itself contain '|'.
                string name = strResult.Substring(0, strResult.IndexOf("|"));
                string value = strResult.Substring(strResult.IndexOf("|") + 1);

                //値ごとの処理
                if (name == "title")
                {
                    // title is not saved as a property here; it is stored only in the questions
                    // row below.
                    continue;
                }
                if (name == "my_flg")
                {
                    // my_flg is not saved as a property. It sets shurui for the questions row:
                    // マイデータ stays as it is, and any other value gives 収録データ.
                    if (value == "マイデータ")
                    {
                        shurui = "マイデータ";
                    }
                    else
                    {
                        shurui = "収録データ";
                    }
                    continue;
                }
                // If a property save fails, DeleteQuestionData removes what was written so far for
                // this ID, and -1 is returned.
                int iRet = ClsDB.PropertySave2(strKyokaID, strMondaiID, name, value);
                if (iRet != 0)
                {
                    DeleteQuestionData(strKyokaID, strMondaiID);
                    return -1;
                }
            }

            //書式問題登録の場合、1005で書式問題か収録問題かを区別、1004で対応答案を書く
            int iRet2 = ClsDB.PropertySave2(strKyokaID, strMondaiID, "1005", "マイデータ");
            if (iRet2 != 0)
            {
                DeleteQuestionData(strKyokaID, strMondaiID);
                return -1;
            }

            // Properties 1004 and 1013 are copied from the question in
            // Globals.ThisAddIn.OldMondaiID whenever the value read is not the empty string.
            string value1004 = ClsDB.GetProperty(strKyokaID, Globals.ThisAddIn.OldMondaiID, "1004");
            if (value1004 != "")
            {
                iRet2 = ClsDB.PropertySave2(strKyokaID, strMondaiID, "1004", value1004);
            }

            //新規の場合、親IDは旧IDをコピー
            string value1013 = ClsDB.GetProperty(strKyokaID, Globals.ThisAddIn.OldMondaiID, "1013");
            if( value1013 != "")
            {
                iRet2 = ClsDB.PropertySave2(strKyokaID, strMondaiID, "1013", value1013);
            }

            Word.Document wdDoc2 = Globals.ThisAddIn.Application.ActiveDocument;

            //SysavelJH内の各replicaのquestionsテーブルにも登録
            string conString = ClsDB.GetConnectStringKyoka(strKyokaID);
            using (SqlCeConnection conn = new SqlCeConnection(conString))
            {
                try
                {
                    conn.Open();

                    //単一辞書の場合、Questionsテーブルにも登録
                    string sql = "INSERT INTO questions (id, title, category_code, my_flg, created, modified, filename, uppdate) \r\n                        VALUES (@ID, @TITLE, @CATEGORY, @MYFLG, @CREATED, @MODIFIED, @FILENAME, @UPPDATE)";

                    SqlCeCommand comm = new SqlCeCommand(sql, conn);
                    List<SqlCeParameter> parameters = new List<SqlCeParameter>();
                    parameters.Add(new SqlCeParameter("@ID", strMondaiID));
                    parameters.Add(new SqlCeParameter("@TITLE", strMondaiTitle));
                    parameters.Add(new SqlCeParameter("@CATEGORY", strCategory));
                    parameters.Add(new SqlCeParameter("@MYFLG", shurui));
                    parameters.Add(new SqlCeParameter("@CREATED", DateTime.Now));
                    parameters.Add(new SqlCeParameter("@MODIFIED", DateTime.Now));
                    parameters.Add(new SqlCeParameter("@FILENAME", WordFilename));
                    int lp_UppDate = 1;
                    parameters.Add(new SqlCeParameter("@UPPDATE", lp_UppDate));

                    foreach (SqlCeParameter param in parameters)
                    {
                        comm.Parameters.Add(param);
                    }
                    comm.ExecuteNonQuery();
                }
                catch (SqlCeException er)
                {
                    //DBの書き込み失敗の場合、ファイル系、指定テーブルの削除
                    DeleteQuestionData(strKyokaID, strMondaiID);
                    MessageBox.Show(er.Message);
                    result = -1;
                    return result;
                }
                finally
                {
                    if (conn != null)
                        conn.Close();
                }
            }

            //単一辞書への反映
            if (strKyokaID != "")
            {
                // A failure here returns -1 before any file is saved.
                iRet2 = ClsDB.UppdateGridTbl( strKyokaID, strMondaiID, 1);
                if (iRet2 != 0)
                {
                    MessageBox.Show("DB再構築時にエラーが発生しました！");
                    return (-1);
                }
            }

            //保存処理
            string strWPath = Globals.ThisAddIn.Application.ActiveDocument.Name;

            // The save folder for this ID is created when missing, because the StreamWriter in
            // CreateAXml and the PNG saves need the folder to exist.
            string questionFolderPath = ClsDB.GetPathNameNew(strKyokaID, "question", true);
            string questionFolder = ClsDB.GetSaveFolder(strMondaiID);
            questionFolderPath = questionFolderPath + "\\" + questionFolder;
            if (!Directory.Exists(questionFolderPath))
            {
                Directory.CreateDirectory(questionFolderPath);
            }

            string TempPath = ClsDB.GetSettings("TempFolder");
            // The document is first saved as TempFolder\<strMondaiID>.docx, which is the source
            // for every copy and preview below. It is then saved again as TempFolder\<original
            // name>, so it stays open under its original name.
            string newWordPath = TempPath + "\\" + strMondaiID + ".docx";
            object lp_saveFileName = newWordPath;
            Globals.ThisAddIn.DocumentSave_F = true;
            Globals.ThisAddIn.Application.ActiveDocument.SaveAs2(ref lp_saveFileName, ref MISSING, ref MISSING, ref MISSING, ref MISSING, 
                ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, 
                ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, 
                ref MISSING, ref MISSING);

            string DeleteWordfname = TempPath + "\\" + strWPath;  //元の文書ファイル
            object newWordfname = DeleteWordfname;
            Globals.ThisAddIn.DocumentSave_F = true;

            Globals.ThisAddIn.Application.ActiveDocument.SaveAs2(ref newWordfname, ref MISSING, ref MISSING, ref MISSING, ref MISSING, 
                ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, 
                ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, 
                ref MISSING, ref MISSING);
            Word.Document wDoc = Globals.ThisAddIn.Application.ActiveDocument;

            int sectCnt = wDoc.Sections.Count;
            // Each section gets its own temp copy because CreateAXml deletes the other sections
            // from the file it opens and then deletes that file. The resta3_ copy exists only when
            // there are more than two sections.
            string copyName = System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-ffff ") + ".docx";

            //保存
            object sourceFileName1 = System.IO.Path.GetTempPath() + "resta1_" + copyName;
            System.IO.File.Copy(lp_saveFileName.ToString(), sourceFileName1.ToString(), true);

            object sourceFileName2 = System.IO.Path.GetTempPath() + "resta2_" + copyName;
            System.IO.File.Copy(lp_saveFileName.ToString(), sourceFileName2.ToString(), true);

            object sourceFileName3 = null;
            if (sectCnt > 2)
            {
                sourceFileName3 = System.IO.Path.GetTempPath() + "resta3_" + copyName;
                System.IO.File.Copy(lp_saveFileName.ToString(), sourceFileName3.ToString(), true);
            }


            for (int secNo = 1; secNo <= sectCnt; secNo++)
            {
                try
                {
                    string sectionRange = wDoc.Sections[secNo].Range.WordOpenXML;

                    // The section tags work as follows: one section gives Que; two give Que and
                    // Ans; three give Que, Col and Ans. Any section after the third is tagged XXX
                    // and gets PNG previews but no XML.
                    switch (secNo)
                    {
                        case 1:
                            strTag = "Que";
                            break;
                        case 2:
                            if (wDoc.Sections.Count < 3)
                            {
                                strTag = "Ans";
                            }
                            else
                            {
                                strTag = "Col";
                            }
                            break;
                        case 3:
                            strTag = "Ans";
                            break;
                        default:
                            strTag = "XXX";
                            break;
                    }

                    // Example: ID Q100 in a three-section document writes Q100-Que.xml,
                    // Q100-Col.xml and Q100-Ans.xml into the question folder.
                    string outpath = questionFolderPath + "\\" + strMondaiID + "-" + strTag + ".xml";

                    if (secNo == 1)
                    {
                        CreateAXml(sourceFileName1, outpath, sectCnt, 1);
                    }
                    else if (secNo == 2)
                    {
                        CreateAXml(sourceFileName2, outpath, sectCnt, 2);
                    }
                    else if (secNo == 3)
                    {
                        CreateAXml(sourceFileName3, outpath, sectCnt, 3);
                    }

                    // PNG ファイル処理

                    //古いファイルの削除
                    string fileSearch = strMondaiID + "-" + strTag;
                    try
                    {
                        string account = System.Environment.UserDomainName + @"\" + System.Environment.UserName;
                        // This section's old previews are deleted before new ones are made, so a
                        // section that now has fewer pages leaves no stale image behind.
                        foreach (string sPx in System.IO.Directory.GetFiles(questionFolderPath + @"\", fileSearch + "-*.png"))
                        {
                            try
                            {
                                AddFileSecurity(sPx, account, FileSystemRights.FullControl, AccessControlType.Allow);   
                                File.Delete(sPx);
                            }
                            catch { }
                        }
                    }
                    catch
                    {
                    }

                    // CreateQuestionPreview receives the section number and keeps only that
                    // section. With fileSearch as the prefix, the images become <ID>-<Tag>-0.png,
                    // <ID>-<Tag>-1.png and so on.
                    CreateQuestionPreview(lp_saveFileName.ToString(), questionFolderPath, fileSearch, strKyokaID, secNo);

                }
                catch (Exception er)
                {
                    // An exception in one section is shown and sets the result to -1, and the loop
                    // still goes on to the next section.
                    MessageBox.Show(er.Message);
                    result = -1;
                }
            }
            return result;
        }
        public static void CreateAXml(object fullPath, string outPath, int scnt, int sec)
        {

            // Opens the given copy hidden and, when scnt is 2 or 3, deletes every section except
            // sec. It writes the WordOpenXML of what is then Sections[1] to outPath, closes the
            // copy without saving, and deletes it. Example: for sec 2 of 3, section 3 and then
            // section 1 are deleted, so the old section 2 is now Sections[1]. Deleting from the
            // higher index down keeps the lower index pointing at the intended section.
            object fileName = fullPath;
            try
            {
                Word.Document wDoc = Globals.ThisAddIn.Application.Documents.Open(ref fileName, ref MISSING, ref MISSING, ref MISSING, ref MISSING 
                    , ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING 
                    , ref FALSE, ref MISSING, ref MISSING, ref MISSING, ref MISSING);

                wDoc.Activate();

                // For any scnt other than 2 or 3, nothing is deleted, so the first section is
                // written whatever sec is.
                if (sec == 1)
                {
                    if (scnt == 2)
                    {
                        wDoc.Sections[2].Range.Delete(System.Reflection.Missing.Value, System.Reflection.Missing.Value);
                    }
                    else if (scnt == 3)
                    {
                        wDoc.Sections[3].Range.Delete(System.Reflection.Missing.Value, System.Reflection.Missing.Value);
                        wDoc.Sections[2].Range.Delete(System.Reflection.Missing.Value, System.Reflection.Missing.Value);
                    }
                }
                else if (sec == 2)
                {
                    if (scnt == 2)
                    {
                        wDoc.Sections[1].Range.Delete(System.Reflection.Missing.Value, System.Reflection.Missing.Value);
                    }
                    else if (scnt == 3)
                    {
                        wDoc.Sections[3].Range.Delete(System.Reflection.Missing.Value, System.Reflection.Missing.Value);
                        wDoc.Sections[1].Range.Delete(System.Reflection.Missing.Value, System.Reflection.Missing.Value);
                    }
                }
                else if (sec == 3)
                {
                    if (scnt == 2)
                    {
                        wDoc.Sections[1].Range.Delete(System.Reflection.Missing.Value, System.Reflection.Missing.Value);
                    }
                    else if (scnt == 3)
                    {
                        wDoc.Sections[2].Range.Delete(System.Reflection.Missing.Value, System.Reflection.Missing.Value);
                        wDoc.Sections[1].Range.Delete(System.Reflection.Missing.Value, System.Reflection.Missing.Value);
                    }
                }

                string strXml = wDoc.Sections[1].Range.WordOpenXML;

                // The file is overwritten. A failure from opening onward goes to the caller, which
                // reports it for the section; the copy may be left behind.
                System.IO.StreamWriter writer = new System.IO.StreamWriter(outPath, false);
                writer.Write(strXml);
                writer.Close();

                object doNotSaveChanges = Word.WdSaveOptions.wdDoNotSaveChanges;
                wDoc.Close(ref doNotSaveChanges, ref MISSING, ref MISSING);

                string account = System.Environment.UserDomainName + @"\" + System.Environment.UserName;                
                try
                {
                    AddFileSecurity(fileName.ToString(), account, FileSystemRights.FullControl, AccessControlType.Allow);
                    File.Delete(fileName.ToString());
                }
                catch { }   
                
            }
            catch
            {
                throw;
            }
        }

        // アクティブなセクションに最後に表示されていた問題文の何行目に入力位置があるかを調べます
        public static int GetMondaiLineCnt(Word.Document wdoc)
        {
            // Estimates which grid line of the page holds the last paragraph of section 1,
            // counting across pages. It switches the window to print view and selects that
            // paragraph, and the selection stays there afterwards.
            int lastLine = 0;

            wdoc.ActiveWindow.View.Type = Word.WdViewType.wdPrintView;

            int iParagraph = wdoc.Sections[1].Range.Paragraphs.Count;
            wdoc.Sections[1].Range.Paragraphs[iParagraph].Range.Select();
            // Word reports the vertical position of the selection in points from the top of the
            // page, along with the page number of its end.
            float fLogicalY = Convert.ToSingle(wdoc.Application.Selection.Information[Word.WdInformation.wdVerticalPositionRelativeToPage]);
            float fPage = Convert.ToSingle(wdoc.Application.Selection.Information[Word.WdInformation.wdActiveEndAdjustedPageNumber]);

            float fLinesPage = wdoc.PageSetup.LinesPage;
            float fPageHeight = wdoc.PageSetup.PageHeight;
            float fTopMargin = wdoc.PageSetup.TopMargin;
            float fBottomMargin = wdoc.PageSetup.BottomMargin;
            float fCharsLine = wdoc.PageSetup.CharsLine;
            float fPageWidth = wdoc.PageSetup.PageWidth;
            float fLeftMargin = wdoc.PageSetup.LeftMargin;
            float fRightMargin = wdoc.PageSetup.RightMargin;

            double fHorizontal = fPageWidth - (fLeftMargin + fRightMargin);
            double fCharPitch = ToHalfAdjust(fHorizontal / fCharsLine, 1);
            double fVertical = fPageHeight - (fTopMargin + fBottomMargin);
            double fPitch = ToHalfAdjust((fVertical - fCharPitch) / fLinesPage, 1);
            double fLogicalV = ToHalfAdjust((fLogicalY - fTopMargin) / fPitch, 0);

            lastLine = (int)fLogicalV;
            // On later pages, the lines of the pages before it are added. With 36 lines on page 2
            // this adds 36.
            if (fPage > 1)
            {
                lastLine = lastLine + (((int)fPage - 1) * (int)fLinesPage);
            }
            return lastLine;
        }

        public static double ToHalfAdjust(double dValue, int iDigits)
        {
            // Rounds half away from zero at iDigits decimals: it scales by a power of ten, adds or
            // subtracts 0.5, floors or takes the ceiling, then scales back. Example: 10.475 with 1
            // digit gives floor(104.75 + 0.5)/10 = 10.5, and -2.5 with 0 digits gives
            // ceiling(-3.0) = -3. Zero takes the second branch and comes back as zero.
            double Digits = Math.Pow(10, iDigits);

            if (dValue > 0)
            {
                return Math.Floor(dValue * Digits + 0.5) / Digits;  //指定桁で四捨五入
            }
            else
            {
                return Math.Ceiling(dValue * Digits - 0.5) / Digits; //指定桁で四捨五入
            }
        }

        //テンテート登録終了処理
        public static int SaveTemplate()
        {
            // Saves the active document as a template, either over the file in OldWordName or
            // under a name typed into Form_InputTitleName, and then brings formSettings back to
            // the front. In the two branches for an existing template, the saved file is also
            // copied into the user folder LocalPath\SysavelJH\<CurrentKyokaID>\<UserID>. The
            // method returns -9 after an overwrite and after any cancel or No, and 0 after a save
            // under a new name.
            string CurrentKyokaID = Globals.ThisAddIn.CurrentKyokaID;
            string UserID = Globals.ThisAddIn.UserID;

            string DocumentFolder = Globals.ThisAddIn.LocalPath + "\\SysavelJH\\" + CurrentKyokaID + "\\" + UserID;

            int result = 0;

            // A non-null OldWordName means an existing template is open. The user is asked first
            // whether to overwrite it and, if not, whether to save it under a new name.
            if (Globals.ThisAddIn.OldWordName != null)//元ワード名=空白でない場合
            {
                string warnMessage = "書式[" + Globals.ThisAddIn.OldTitleName + "]に上書きしますか？";
                DialogResult dlgResult = MessageBox.Show(warnMessage, "", MessageBoxButtons.YesNo);
                if (dlgResult == System.Windows.Forms.DialogResult.Yes)
                {
                    //ワードを元の場所で保存
                    object fcopy = Globals.ThisAddIn.OldWordName;
                    object fmiss = System.Type.Missing;

                    Globals.ThisAddIn.Application.ActiveDocument.SaveAs2(ref fcopy, ref MISSING, ref MISSING, ref MISSING, ref MISSING, 
                        ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, 
                        ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, 
                        ref MISSING, ref MISSING);

                    //DBにコピー
                    string sfileName = System.IO.Path.GetFileName(Globals.ThisAddIn.OldWordName);
                    string dfRenamefileName = DocumentFolder + "\\" + sfileName;
                    System.IO.File.Copy(Globals.ThisAddIn.OldWordName, dfRenamefileName, true);

                    // When only one document is open after the save, a blank one is added.
                    if (Globals.ThisAddIn.Application.Documents.Count == 1)
                    {
                        Globals.ThisAddIn.Application.Documents.Add(ref MISSING, ref MISSING, ref MISSING, ref MISSING);
                    }

                    Globals.ThisAddIn.formSettings.WindowState = System.Windows.Forms.FormWindowState.Normal;//formSettingsが最小化されている場合に元に戻す
                    Globals.ThisAddIn.formSettings.BringToFront();
                    // -9 is returned here even after a successful overwrite. SetGridView1 runs
                    // only on the two new-name paths.
                    return (-9);
                }

                warnMessage = "別名で保存しますか？";
                dlgResult = MessageBox.Show(warnMessage, "", MessageBoxButtons.YesNo);
                if (dlgResult == System.Windows.Forms.DialogResult.Yes)
                {
                    // 確認ダイアログで 書式標題名を入力
                    Globals.ThisAddIn.NamesTitleShurui = "書式";
                    // Form_InputTitleName is shown modally, and NamesTitleShurui is set to 書式 just
                    // before it opens. After the dialog closes, the chosen name is read from
                    // Globals.ThisAddIn.NamesTitle.
                    CalriTix.UserForms.Form_InputTitleName form_NameInput = new CalriTix.UserForms.Form_InputTitleName();
                    DialogResult Result = form_NameInput.ShowDialog();
                    if (Result == DialogResult.Cancel)
                    {
                        Globals.ThisAddIn.formSettings.WindowState = System.Windows.Forms.FormWindowState.Normal;//formSettingsが最小化されている場合に元に戻す
                        Globals.ThisAddIn.formSettings.BringToFront();
                        return (-9);
                    }

                    String wordfolderPath = Globals.ThisAddIn.LocalPath;
                    String selectedKyokaid = Globals.ThisAddIn.CurrentKyokaID;
                    string m_name = Globals.ThisAddIn.NamesTitle + ".docx";//入力された書式名
                    // The new-name path saves to
                    // LocalPath\SysavelJH\<CurrentKyokaID>\templates\<name>.docx and then copies
                    // the file into the user folder.
                    wordfolderPath = wordfolderPath + "\\SysavelJH\\" + selectedKyokaid + "\\templates\\" + m_name;

                    object fcopy = wordfolderPath;
                    Globals.ThisAddIn.DocumentSave_F = true;
                    Globals.ThisAddIn.Application.ActiveDocument.SaveAs2(ref fcopy, ref MISSING, ref MISSING, ref MISSING, ref MISSING, 
                        ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, 
                        ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, 
                        ref MISSING, ref MISSING);

                    //DBにコピー　入力された書式名
                    System.IO.Path.GetFileName(Globals.ThisAddIn.OldWordName);
                    string sfileName2 = m_name;
                    string dfRenamefileName2 = DocumentFolder + "\\" + sfileName2;//複数ユーザーのため書式フォルダーに入力された書式標題をセット
                    System.IO.File.Copy(wordfolderPath, dfRenamefileName2, true);                    

                    //wordデータの記録
                    string RepLocalPath = Globals.ThisAddIn.LocalPath;
                    string repImgPath = RepLocalPath + "\\" + CurrentKyokaID + "\\templates";

                    // Previews go to LocalPath\{kyoka}\templates, without the SysavelJH segment
                    // used for the .docx path.
                    CreatePreview(wordfolderPath, repImgPath, Globals.ThisAddIn.NamesTitle);

                    Globals.ThisAddIn.formSettings.SetGridView1(Globals.ThisAddIn.NamesTitle, wordfolderPath);
                    Globals.ThisAddIn.formSettings.WindowState = System.Windows.Forms.FormWindowState.Normal;//formSettingsが最小化されている場合に元に戻す
                    Globals.ThisAddIn.formSettings.BringToFront();

                    if (Globals.ThisAddIn.Application.Documents.Count == 1)
                    {
                        Globals.ThisAddIn.Application.Documents.Add(ref MISSING, ref MISSING, ref MISSING, ref MISSING);
                    }
                }
                else
                {
                    Globals.ThisAddIn.formSettings.WindowState = System.Windows.Forms.FormWindowState.Normal;//formSettingsが最小化されている場合に元に戻す
                    Globals.ThisAddIn.formSettings.BringToFront();
                    return (-9);
                }
            }
            else
            {
                //書式保存

                // 確認ダイアログで 書式標題名を入力
                Globals.ThisAddIn.NamesTitleShurui = "書式";
                CalriTix.UserForms.Form_InputTitleName form_NameInput = new CalriTix.UserForms.Form_InputTitleName();
                DialogResult Result = form_NameInput.ShowDialog();
                if (Result == DialogResult.Cancel)
                {
                    Globals.ThisAddIn.formSettings.WindowState = System.Windows.Forms.FormWindowState.Normal;//formSettingsが最小化されている場合に元に戻す
                    Globals.ThisAddIn.formSettings.BringToFront();
                    return (-9);
                }

                //ワードを書式フォルダに保存

                string CurrentpathTem = ClsDB.GetSettings("RootFolder");

                // The first-save path uses RootFolder and ClsDB.GetKyokaID() instead of LocalPath
                // and CurrentKyokaID. It makes no copy in the user folder and renders no preview.
                string KyokaIDFolder = ClsDB.GetKyokaID();

                string m_name = Globals.ThisAddIn.NamesTitle + ".docx";//入力された書式標題名                

                string WordFolder = CurrentpathTem + "\\" + KyokaIDFolder + "\\templates\\" + m_name;

                object fcopy = WordFolder;
                Globals.ThisAddIn.DocumentSave_F = true;
                Globals.ThisAddIn.Application.ActiveDocument.SaveAs2(ref fcopy, ref MISSING, ref MISSING, ref MISSING, ref MISSING,
                   ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING,
                   ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING,
                   ref MISSING, ref MISSING);

                //書式ファイルがクライアント側に複数保存されるのを防止する為、保存した文章を閉じる
                object missing = System.Reflection.Missing.Value;
                object missEnd = Word.WdSaveOptions.wdDoNotSaveChanges;
                // The active document here is the one just written by SaveAs2, so it is closed
                // without saving. A blank document is added afterwards if exactly one document
                // remains open.
                Globals.ThisAddIn.Application.ActiveDocument.Close(ref missEnd, ref missing, ref missing);

                Globals.ThisAddIn.formSettings.SetGridView1(Globals.ThisAddIn.NamesTitle, WordFolder);
                Globals.ThisAddIn.formSettings.WindowState = System.Windows.Forms.FormWindowState.Normal;//formSettingsが最小化されている場合に元に戻す
                Globals.ThisAddIn.formSettings.BringToFront();

                if (Globals.ThisAddIn.Application.Documents.Count == 1)
                {
                    Globals.ThisAddIn.Application.Documents.Add(ref MISSING, ref MISSING, ref MISSING, ref MISSING);
                }
            }
            return result;
        }

        //名前欄登録終了処理
        public static int SaveNameColumn()
        {
            // Saves the active document as a name-column document along the same three paths as
            // SaveTemplate, but into names folders, with PNG previews rendered by CreatePreview.
            // In the two branches for an existing document, the previews are also copied into
            // DocumentFolder\names. The method returns -9 after an overwrite, a cancel or a No,
            // and 0 otherwise, and at the end it opens a new document if none is open.
            int result = 0;
            string CurrentKyokaID = Globals.ThisAddIn.CurrentKyokaID;
            string UserID = Globals.ThisAddIn.UserID;
            string DocumentFolder = Globals.ThisAddIn.LocalPath + "\\SysavelJH\\" + CurrentKyokaID + "\\" + UserID;            

            if (Globals.ThisAddIn.OldWordName != null)
            {
                string warnMessage = "タイトル・名前欄 [" + Globals.ThisAddIn.OldTitleName + "]に上書きしますか？";
                DialogResult dlgResult = MessageBox.Show(warnMessage, "", MessageBoxButtons.YesNo);
                if (dlgResult == DialogResult.Yes)
                {
                    //ワードを元の場所で保存
                    object fcopy = Globals.ThisAddIn.OldWordName;
                    Globals.ThisAddIn.Application.ActiveDocument.SaveAs2(ref fcopy, ref MISSING, ref MISSING, ref MISSING, ref MISSING, 
                        ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, 
                        ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, 
                        ref MISSING, ref MISSING);

                    //DBにコピー
                    string sfileName = System.IO.Path.GetFileName(Globals.ThisAddIn.OldWordName);
                    string dfRenamefileName = DocumentFolder + "\\" + sfileName;
                    System.IO.File.Copy(Globals.ThisAddIn.OldWordName, dfRenamefileName, true);

                    //Replicaのnames/*.pngを作成
                    string kyokaID = ClsDB.GetKyokaID();
                    string LocalPath = Globals.ThisAddIn.LocalPath;
                    string tmpLocalPath = LocalPath + "\\SysavelJH\\" + kyokaID + "\\names";
                    string WName = System.IO.Path.GetFileNameWithoutExtension(Globals.ThisAddIn.OldWordName);

                    // The previews are rendered into LocalPath\SysavelJH\<kyoka>\names as
                    // <WName>-N.png, where WName is the old file name without its extension.
                    CreatePreview(Globals.ThisAddIn.OldWordName, tmpLocalPath, WName);
                    string copyRepPath = DocumentFolder + "\\names";
                    

                    try
                    {
                        // Every .png in that folder is copied, not only the ones just rendered,
                        // and same-named files in DocumentFolder\names are overwritten. Each file
                        // name is cut from the full path after the folder and its separator.
                        // Example: C:\L\names\A-0.png in folder C:\L\names gives A-0.png. Any
                        // failure, such as a missing target folder, stops the copying silently.
                        string[] fileNames = Directory.GetFiles(tmpLocalPath, "*.png");
                        foreach (string fileName in fileNames)
                        {
                            String fname = fileName.Substring(tmpLocalPath.Length + 1);
                            System.IO.File.Copy(Path.Combine(tmpLocalPath, fname), Path.Combine(copyRepPath, fname), true);//オプションの強制上書きでないとメソッドオーバーロードエラー
                        }
                    }
                    catch { }
                

                    if (Globals.ThisAddIn.Application.Documents.Count == 1)
                    {
                        Globals.ThisAddIn.Application.Documents.Add(ref MISSING, ref MISSING, ref MISSING, ref MISSING);
                    }
                    Globals.ThisAddIn.formSettings.WindowState = System.Windows.Forms.FormWindowState.Normal;//formSettingsが最小化されている場合に元に戻す
                    Globals.ThisAddIn.formSettings.BringToFront();
                    return (-9);
                }

                warnMessage = "別名で保存しますか？";
                dlgResult = MessageBox.Show(warnMessage, "", MessageBoxButtons.YesNo);
                if (dlgResult == System.Windows.Forms.DialogResult.Yes)
                {
                    Globals.ThisAddIn.NamesTitleShurui = "名前欄";
                    CalriTix.UserForms.Form_InputTitleName form_NameInput = new CalriTix.UserForms.Form_InputTitleName();
                    DialogResult Result = form_NameInput.ShowDialog();
                    if (Result == DialogResult.Cancel)
                    {
                        Globals.ThisAddIn.formSettings.WindowState = System.Windows.Forms.FormWindowState.Normal;//formSettingsが最小化されている場合に元に戻す
                        Globals.ThisAddIn.formSettings.BringToFront();
                        return (-9);
                    }
                    //ワードを保存
                    String wordfolderPath = Globals.ThisAddIn.LocalPath;
                    String selectedKyokaid = ClsDB.GetKyokaID();
                    string m_name = Globals.ThisAddIn.NamesTitle + ".docx";//画面表示専用データファイル名 
                    wordfolderPath = wordfolderPath + "\\SysavelJH\\" + selectedKyokaid + "\\names\\" + m_name;

                    object fcopy = wordfolderPath;
                    Globals.ThisAddIn.DocumentSave_F = true;
                    Globals.ThisAddIn.Application.ActiveDocument.SaveAs2(ref fcopy, ref MISSING, ref MISSING, ref MISSING, ref MISSING, 
                        ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, 
                        ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, 
                        ref MISSING, ref MISSING);
                    string sfileName2 = m_name;
                    string dfRenamefileName2 = DocumentFolder + "\\" + sfileName2;

                    System.IO.File.Copy(wordfolderPath, dfRenamefileName2, true);

                    //Replicaのnames/*.pngを作成
                    string tmpLocalPath = Globals.ThisAddIn.LocalPath + "\\SysavelJH\\" + selectedKyokaid + "\\names";
                    CreatePreview(wordfolderPath, tmpLocalPath, Globals.ThisAddIn.NamesTitle);
                    string copyRepPath = DocumentFolder + "\\names";




                    try
                    {
                        string[] fileNames = Directory.GetFiles(tmpLocalPath, "*.png");
                        foreach (string fileName in fileNames)
                        {
                            String fname = fileName.Substring(tmpLocalPath.Length + 1);
                            System.IO.File.Copy(Path.Combine(tmpLocalPath, fname), Path.Combine(copyRepPath, fname), true);
                        }
                    }
                    catch { }

                    //データグリッドビューへ新規登録処理
                    Globals.ThisAddIn.formSettings.SetGridView2(Globals.ThisAddIn.NamesTitle, wordfolderPath);
                    Globals.ThisAddIn.formSettings.WindowState = System.Windows.Forms.FormWindowState.Normal;//formSettingsが最小化されている場合に元に戻す
                    Globals.ThisAddIn.formSettings.BringToFront();

                    if (Globals.ThisAddIn.Application.Documents.Count == 1)
                    {
                        Globals.ThisAddIn.Application.Documents.Add(ref MISSING, ref MISSING, ref MISSING, ref MISSING);
                    }
                }
                else
                {
                    Globals.ThisAddIn.formSettings.WindowState = System.Windows.Forms.FormWindowState.Normal;//formSettingsが最小化されている場合に元に戻す
                    Globals.ThisAddIn.formSettings.BringToFront();
                    return (-9);
                }
            }
            else
            {
                //ワードを保存
                Globals.ThisAddIn.NamesTitleShurui = "名前欄";
                CalriTix.UserForms.Form_InputTitleName form_NameInput = new CalriTix.UserForms.Form_InputTitleName();
                DialogResult Result = form_NameInput.ShowDialog();
                // In this branch a cancel returns -9 without restoring formSettings.
                if (Result == DialogResult.Cancel)
                {
                    return (-9);
                }

                //ワードを名前欄フォルダに保存
                string CurrentpathTem = ClsDB.GetSettings("RootFolder");
                string KyokaIDFolder = ClsDB.GetKyokaID();
                string m_name = Globals.ThisAddIn.NamesTitle + ".docx";//画面表示専用データファイル名 
                // The first save goes to RootFolder\<kyoka>\names, and the previews are rendered
                // into that same folder. No copy is made in the user folder.
                string WordFolder = CurrentpathTem + "\\" + KyokaIDFolder + "\\names\\" + m_name;
                object fcopy = WordFolder;
                Globals.ThisAddIn.DocumentSave_F = true;
                Globals.ThisAddIn.Application.ActiveDocument.SaveAs2(ref fcopy, ref MISSING, ref MISSING, ref MISSING, ref MISSING, 
                    ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, 
                    ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, 
                    ref MISSING, ref MISSING);

                //names/*.pngを作成
                string tmpLocalPath = CurrentpathTem + "\\" + KyokaIDFolder + "\\names";
                CreatePreview(WordFolder, tmpLocalPath, Globals.ThisAddIn.NamesTitle);

                Globals.ThisAddIn.formSettings.SetGridView2(Globals.ThisAddIn.NamesTitle, WordFolder);
                Globals.ThisAddIn.formSettings.WindowState = System.Windows.Forms.FormWindowState.Normal;//formSettingsが最小化されている場合に元に戻す
                Globals.ThisAddIn.formSettings.BringToFront();
            }
            //保存完了時点で文書が無い場合はNewで1つ開く
            if (Globals.ThisAddIn.Application.Documents.Count == 0)
            {
                // This is reached only on the two paths that do not return early. Documents.Add
                // with all arguments missing opens a blank document.
                object null1 = System.Reflection.Missing.Value;
                object null2 = System.Reflection.Missing.Value;
                object null3 = System.Reflection.Missing.Value;
                object null4 = System.Reflection.Missing.Value;
                Globals.ThisAddIn.Application.Documents.Add(ref null1, ref null2, ref null3, ref null4);
            }

            return result;
        }

        private static int SavePrintList(DataGridView dgv, string strKyokaID, string printID )
        {
            // Writes one print_list row per grid row, taking the question ID from the Column_ID
            // cell and a 1-based position. The loop stops at RowCount - 1, so the last grid row is
            // not written. Example: four rows write positions 1 to 3. An empty grid writes nothing
            // and returns 0. The first nonzero result from WritePrintList ends the loop and is
            // returned.
            int result = 0;
            int lp_MaxRow = dgv.RowCount - 1;
            int iRow;
            for (iRow = 0; iRow < lp_MaxRow; iRow++)
            {
                string questionID = dgv.Rows[iRow].Cells["Column_ID"].Value.ToString();
                result = ClsDB.WritePrintList(strKyokaID, printID, questionID, iRow + 1, 1); 
                if (result != 0)
                {
                    return result;
                }
            }
            return result;
        }

        private static void DeletePrintData(string strKyokaID, string printID)
        {
            // Removes the print_list rows for printID before its prints row, on one connection. A
            // SqlCeException is shown and stops the remaining delete. SavePrint calls this to undo
            // a partly written print.
            string conString = ClsDB.GetConnectStringKyoka(strKyokaID);
            using (SqlCeConnection conn = new SqlCeConnection(conString))
            {
                try
                {
                    conn.Open();

                    //print_listテーブルを削除
                    string sql = "DELETE FROM print_list WHERE print_id = @ID";
                    SqlCeCommand comm = new SqlCeCommand(sql, conn);
                    List<SqlCeParameter> parameters = new List<SqlCeParameter>();
                    parameters.Add(new SqlCeParameter("@ID", printID));
                    foreach (SqlCeParameter param in parameters)
                    {
                        comm.Parameters.Add(param);
                    }
                    comm.ExecuteNonQuery();

                    //printsテーブルを削除
                    sql = "DELETE FROM prints WHERE id = @ID";
                    comm = new SqlCeCommand(sql, conn);
                    parameters = new List<SqlCeParameter>();
                    parameters.Add(new SqlCeParameter("@ID", printID));
                    foreach (SqlCeParameter param in parameters)
                    {
                        comm.Parameters.Add(param);
                    }
                    comm.ExecuteNonQuery();

                }
                catch (SqlCeException er)
                {
                    MessageBox.Show(er.Message);
                }
                finally
                {
                    if (conn != null)
                        conn.Close();
                }
            }
        }

        private static void DeleteQuestionData(string strKyokaID, string questionID )
        {
            // Removes the property_values rows for the ID and then its questions row. SaveQuestion
            // calls this after a failed write. When nothing was written for the ID, the deletes
            // affect no rows.
            string conString = ClsDB.GetConnectStringKyoka(strKyokaID);
            using (SqlCeConnection conn = new SqlCeConnection(conString))
            {
                try
                {
                    conn.Open();

                    //property_valuesテーブルを削除
                    string sql = "DELETE FROM property_values WHERE question_id = @ID";
                    SqlCeCommand comm = new SqlCeCommand(sql, conn);
                    List<SqlCeParameter> parameters = new List<SqlCeParameter>();
                    parameters.Add(new SqlCeParameter("@ID", questionID));
                    foreach (SqlCeParameter param in parameters)
                    {
                        comm.Parameters.Add(param);
                    }
                    comm.ExecuteNonQuery();

                    //questionsテーブルを削除
                    sql = "DELETE FROM questions WHERE id = @ID";
                    comm = new SqlCeCommand(sql, conn);
                    parameters = new List<SqlCeParameter>();
                    parameters.Add(new SqlCeParameter("@ID", questionID));
                    foreach (SqlCeParameter param in parameters)
                    {
                        comm.Parameters.Add(param);
                    }
                    comm.ExecuteNonQuery();

                }
                catch (SqlCeException)
                {
                    //単一辞書の場合、Questionsテーブルにも書き込み失敗エラー
                }
                finally
                {
                    if (conn != null)
                        conn.Close();
                }
            }
        }
        

        public static void DeleteWord(string inkyokaID, string printID, string fileName, string directoryCode)
        {
            // Moves a print's files into TempFolder\BACK. It first clears BACK's top-level files,
            // then copies and deletes the my_print .docx, the print folder's printID.docx, and
            // every printID-Prn-* file. Each move copies before it deletes, so a failed copy
            // leaves the original in place. A failure on one file is skipped, while a failure
            // outside those inner blocks, such as a missing folder, is shown in a message box.
            try
            {
                //ルートフォルダの取得
                string RootPath = ClsDB.GetSettings("RootFolder");
                string kyokaPath = RootPath + "\\" + inkyokaID;

                //XMLデータPathの取得と、フォルダパス補正
                string xmlPath = kyokaPath + "\\print_directory.xml";
                ClsXml xDoc = new ClsXml(xmlPath);
                // directoryCode is turned back into a '>'-separated folder path and then into a
                // Windows subpath, which reverses the lookup done in SavePrint.
                string strFolder = xDoc.GetXmlFullPath(directoryCode, "マイプリント");
                strFolder = strFolder.Replace(">", @"\");

                //Wordデータファイル削除
                string newWordPath = ClsDB.GetPathNameNew(inkyokaID, "my_print", true);
                newWordPath = newWordPath + "\\" + strFolder + "\\" + fileName;
                String account = @"" + System.Environment.UserDomainName + @"\" + System.Environment.UserName;
                string TemptPath = ClsDB.GetSettings("TempFolder") + "\\BACK";
                foreach (string sfName in System.IO.Directory.GetFiles(TemptPath))
                {
                    try
                    {
                        AddFileSecurity(sfName, account, FileSystemRights.FullControl, AccessControlType.Allow);
                        File.Delete(sfName);
                    }
                    catch { }
                }
                try
                {
                    // OverWrite_Word records the old my_print path before the copy is attempted,
                    // so it is set even when the copy fails.
                    Globals.ThisAddIn.OverWrite_Word = newWordPath;
                    string filename = System.IO.Path.GetFileName(newWordPath);
                    string bkPath = TemptPath + "\\" + filename;
                    File.Copy(newWordPath, bkPath, true);

                    AddFileSecurity(newWordPath, account, FileSystemRights.FullControl, AccessControlType.Allow);                    
                    File.Delete(newWordPath);
                }
                catch { }

                //Printフォルダの削除
                string printFolderPath = ClsDB.GetPathNameNew(inkyokaID, "print", true);
                string printFolder = ClsDB.GetSaveFolder( printID);

                printFolderPath = printFolderPath + "\\" + printFolder + "";
                string TemptFilename = printFolderPath + "\\" + printID + ".docx"; //削除対象(Word,Prn)

                try
                {
                    string filename = System.IO.Path.GetFileName(TemptFilename);
                    string bkPath = TemptPath + "\\" + filename;
                    File.Copy(TemptFilename, bkPath, true);

                    AddFileSecurity(TemptFilename, account, FileSystemRights.FullControl, AccessControlType.Allow);
                    File.Delete(TemptFilename);
                }
                catch { }
                //Prnファイルを削除
                foreach (string sfName in System.IO.Directory.GetFiles(printFolderPath + @"\", printID + "-Prn-*"))
                {
                    try
                    {
                        string filebc = System.IO.Path.GetFileName(sfName);
                        string bkPath = TemptPath + "\\" + filebc;
                        File.Copy(sfName, bkPath, true);

                        AddFileSecurity(sfName, account, FileSystemRights.FullControl, AccessControlType.Allow);
                        File.Delete(sfName);
                    }
                    catch { }
                }
            }
            catch(Exception er)
            {
                MessageBox.Show(er.Message);
            }
        }

        /// <summary>
        /// 旧Schemaを使っている場合、CDを読むためにmediaにパスを変更する
        /// </summary>
        /// <returns></returns>
        public static int IsCdRead()
        {
            // Returns -1 when the user cancels the CD prompt, and 0 otherwise. A question data
            // path that starts with the CD drive letter is treated as absent. The prompt loop
            // starts only when that path is absent and a drive letter is known.
            int result = 0;
            string cdDrive = ClsDB.GetDrive();
            string strKyokaID = ClsDB.GetKyokaID();

            #region "問題データ存在確認"

            string dataPath2 = ClsDB.GetPathNameNew(strKyokaID, "question", false);
            // Only the first character is compared, and the comparison is case-sensitive.
            if( dataPath2.Substring(0, 1) == cdDrive)
            {
                dataPath2 = null;
            }

            if (string.IsNullOrEmpty(dataPath2) && !string.IsNullOrEmpty(cdDrive))
            {
                //データが存在しない場合CDのセットを依頼する
                bool flg = true;
                // Example: drive D and kyoka ID 12 look for D: + CD_DATA_PATH + \12_問題. Pressing
                // OK tests the folder again, so the loop ends only when the folder exists or the
                // user cancels.
                string dataPath = cdDrive + @":" + Globals.ThisAddIn.CD_DATA_PATH + @"\" + strKyokaID + "_問題"; 
                do
                {
                    if (!Directory.Exists(dataPath))
                    {
                        string strMes = "問題データがインストールされていません。" + Environment.NewLine +
                            "ドライブ [" + cdDrive + "] にCDをセットしてください。";
                        DialogResult ret = MessageBox.Show(strMes, "確認", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                        if (ret == System.Windows.Forms.DialogResult.Cancel)
                        {
                            return -1;
                        }
                    }
                    else
                    {
                        flg = false;
                    }
                } while (flg);
            }

            #endregion

            return result;
        }

        public static void AddFileSecurity(string fileName, string account, FileSystemRights rights, AccessControlType controlType)
        {
            //プログラムファイルから起動しているか調査する
            string exePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            if (exePath.Contains("ProgramData"))
            {
                try
                {
                    System.Security.AccessControl.FileSecurity fs = File.GetAccessControl(fileName);
                    fs.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(account, rights, controlType));
                    File.SetAccessControl(fileName, fs);
                }
                catch (Exception)
                {
                }
            }
            return;
        }

        public static bool IsKaitouranAri(string strKyokaID, string strMonID)
        {
            // Checks for <ID>-Col.xml in the question's save folder. SaveQuestion writes that file
            // only for a document with three or more sections, where section 2 is tagged Col. The
            // base folder comes from ClsDB.GetPathName, with the result of IsMyMondai passed as
            // its third argument.
            bool ret ;

            //DBからパス生成
            bool IsMyData = ClsDB.IsMyMondai(strKyokaID, strMonID,1);
            string strCurrentpath = ClsDB.GetPathName(strKyokaID, "question",IsMyData);
            string strGetSaveFolder = ClsDB.GetSaveFolder(strMonID);               //フォルダ
            strCurrentpath = strCurrentpath + "\\" + strGetSaveFolder;

            string filenameXml = strCurrentpath + "\\" + strMonID + "-Col" + ".xml";

            if (System.IO.File.Exists(filenameXml))
            {
                ret = true;
            }
            else
            {
                ret = false;
            }
            return ret;
        }
        #endregion
    }
}
