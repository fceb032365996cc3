using System;
using System.IO;
using System.Reflection;
using Microsoft.Office.Core;

namespace CalriTix
{
    /// <summary>
    /// Exposed to COM so the Office host can ask this object for its ribbon layout.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class Ribbon : Microsoft.Office.Core.IRibbonExtensibility
    {
        private Microsoft.Office.Core.IRibbonUI ribbon;

        public Ribbon()
        {
        }

        #region IRibbonExtensibility メンバー
        //メソッド
        public string GetCustomUI(string ribbonID)
        {
            // The layout comes from the embedded resource with this name, matched without regard
            // to case.
            return GetResourceText("CalriTix.Ribbon.xml");
        }
        #endregion

        #region リボンのコールバック
        public void Ribbon_Load(Microsoft.Office.Core.IRibbonUI ribbonUI)
        {
            // The host passes its ribbon interface here on load, and it is kept so callbacks can
            // refer to the ribbon.
            this.ribbon = ribbonUI;
        }
        #endregion

        #region ヘルパー

        private static string GetResourceText(string resourceName)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            string[] resourceNames = asm.GetManifestResourceNames();
            for (int i = 0; i < resourceNames.Length; ++i)
            {
                // An ordinal, case-insensitive comparison, so resource names differing only in
                // case still match.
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
            // Returns null when no embedded resource has the requested name.
            return null;
        }

        #endregion

    }
}
