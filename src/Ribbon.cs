/*
 * Supplies a Word ribbon through Office's IRibbonExtensibility interface and handles its button
 * callbacks. The ribbon markup comes from an embedded resource. Two buttons create a new Word
 * document saved under the configured temp folder and attach a task pane that hosts a user
 * control, and the other buttons open forms. The IRibbonUI handed over at load time is kept so
 * that InvalidateControl can later make Office query the callbacks again, such as the admin menu's
 * visibility.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Office.Core;
using CalriTix.MyClass;
using CalriTix.UserForms;

namespace CalriTix
{
    /// <summary>
    /// Office calls the ribbon methods through COM, so the class must be COM-visible.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class Ribbon : Microsoft.Office.Core.IRibbonExtensibility
    {
        /// <summary>
        /// Null until Office calls Ribbon_Load.
        /// </summary>
        private Microsoft.Office.Core.IRibbonUI ribbon;

        public Ribbon()
        {
        }

        #region IRibbonExtensibility メンバー
        //メソッド
        public string GetCustomUI(string ribbonID)
        {
            // The ribbonID argument is ignored, so the same markup is returned for every ribbon ID
            // Office asks about.
            return GetResourceText("CalriTix.Ribbon.xml");
        }
        #endregion

        #region リボンのコールバック
        public void Ribbon_Load(Microsoft.Office.Core.IRibbonUI ribbonUI)
        {
            this.ribbon = ribbonUI;
        }

        public void button_MakeQuestion_Click(Microsoft.Office.Core.IRibbonControl control)
        {
            UserControl_MakeQuestion userControl = new UserControl_MakeQuestion();
            // The document and pane are created before the control is stored on the add-in, and
            // the pane name is passed back into the control.
            userControl.SetPanelName(NewDocument("問題", userControl));
            Globals.ThisAddIn.userControlMakeQuestion = userControl;
        }

        public void button_MakePrint_Click(Microsoft.Office.Core.IRibbonControl control)
        {
            UserControl_MakePrint userControl = new UserControl_MakePrint();
            // Unlike the question control, this one is not kept on the add-in object.
            userControl.SetPanelName(NewDocument("プリント", userControl));
        }

        public void button_MyPrint_Click(Microsoft.Office.Core.IRibbonControl control)
        {
            using (Form_FolderChange form = new Form_FolderChange())
            {
                form.ShowDialog();
            }
        }

        public void button_Settings_Click(Microsoft.Office.Core.IRibbonControl control)
        {
            // Each click creates a new settings form and replaces the reference held by the
            // add-in.
            Globals.ThisAddIn.formSettings = new Form_Settings();
            Globals.ThisAddIn.formSettings.Show();
        }

        public void button_KanriMenu_Click(Microsoft.Office.Core.IRibbonControl control)
        {
            new Form_KanriMenu().Show();
        }

        public bool button_KanriMenu_GetVisible(Microsoft.Office.Core.IRibbonControl control)
        {
            // Office shows the admin menu button only while KanrishaMode is true; it reads this
            // when the control loads and after InvalidateControl.
            return Globals.ThisAddIn.KanrishaMode;
        }

        /// <summary>
        /// Asks the host to query the control's callbacks again.
        /// </summary>
        public void InvalidateControl(string controlID)
        {
            // Calls before Ribbon_Load do nothing.
            if (this.ribbon != null) this.ribbon.InvalidateControl(controlID);
        }

        // A new document saved as TempFolder\<新規…_n>.docx, with its task pane.
        private static string NewDocument(string strBunrui, System.Windows.Forms.UserControl userControl)
        {
            // Type.Missing fills the optional COM parameters of Documents.Add.
            object missing = Type.Missing;
            Microsoft.Office.Interop.Word.Document doc = Globals.ThisAddIn.Application.Documents.Add(ref missing, ref missing, ref missing, ref missing);
            object fileName = ClsDB.GetSettings("TempFolder") + @"\" + ClsWord.GetNewDocumentName(strBunrui) + ".docx";
            doc.SaveAs(ref fileName);
            string strPanelName = ClsWord.GetNewControlName(strBunrui);
            // The pane is added and made visible only after the document has been saved.
            Globals.ThisAddIn.CustomTaskPanes.Add(userControl, strPanelName).Visible = true;
            return strPanelName;
        }
        #endregion

        #region ヘルパー

        private static string GetResourceText(string resourceName)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            string[] resourceNames = asm.GetManifestResourceNames();
            for (int i = 0; i < resourceNames.Length; ++i)
            {
                // The lookup ignores case. The first matching resource is read in full, and null
                // is returned when no name matches.
                if (string.Compare(resourceName, resourceNames[i], StringComparison.OrdinalIgnoreCase) == 0)
                {
                    using (StreamReader resourceReader = new StreamReader(asm.GetManifestResourceStream(resourceNames[i])))
                    {
                        if (resourceReader != null)
                        {
                            return resourceReader.ReadToEnd();
                        }
                    }
                }
            }
            return null;
        }

        #endregion

    }
}
