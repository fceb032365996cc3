using System;
using System.Collections.Generic;

namespace CalriTix.MyClass
{
    public sealed partial class ClsWord
    {
        #region "リストの更新"
        /// <summary>
        /// Drops from DocumentsList the names whose documents are no longer open, and from
        /// ControlsList the titles whose task panes are gone. A document is listed by its name
        /// without the extension, as IsMyDocument compares it ("新規問題_2.docx" is "新規問題_2").
        /// </summary>
        private static void UpdateLists()
        {
            //開いている文書の名前
            List<string> openDocuments = new List<string>();
            foreach (Microsoft.Office.Interop.Word.Document document in Globals.ThisAddIn.Application.Documents)
            {
                string strName = document.Name;
                if (strName.LastIndexOf(".") >= 0)
                {
                    strName = strName.Substring(0, strName.LastIndexOf("."));
                }
                openDocuments.Add(strName);
            }
            for (int i = Globals.ThisAddIn.DocumentsList.Count - 1; i >= 0; i--)
            {
                if (!openDocuments.Contains(Globals.ThisAddIn.DocumentsList[i]))
                {
                    Globals.ThisAddIn.DocumentsList.RemoveAt(i);
                }
            }

            //表示しているパネルの名前
            List<string> openControls = new List<string>();
            for (int i = 0; i < Globals.ThisAddIn.CustomTaskPanes.Count; i++)
            {
                openControls.Add(Globals.ThisAddIn.CustomTaskPanes[i].Title);
            }
            for (int i = Globals.ThisAddIn.ControlsList.Count - 1; i >= 0; i--)
            {
                if (!openControls.Contains(Globals.ThisAddIn.ControlsList[i]))
                {
                    Globals.ThisAddIn.ControlsList.RemoveAt(i);
                }
            }
        }
        #endregion
    }
}
