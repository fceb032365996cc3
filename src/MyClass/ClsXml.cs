/*
 * Loads an XML file whose elements carry Text and Tag attributes. It either mirrors the file as a
 * WinForms TreeNode hierarchy, or translates between a ">"-joined path of Text values and the Tag
 * of the matching element. Each public entry point reloads the file named by XmlFileName, so that
 * property must be set first. The tree getter walks the document with AddNode, while the two
 * lookups walk it with SerchTagNode or SerchFullPathNode, which report matches through the
 * xmlTagID and xmlFullPath fields instead of return values. Load or parse failures are caught and
 * turned into null or an empty string.
 */
using System;
using System.Xml;
using System.Windows.Forms;

namespace CalriTix.MyClass
{
    public class ClsXml
    {
        /// <summary>
        /// Path handed to XmlDocument.Load; TNode also inspects it to choose the root label.
        /// </summary>
        private string xmlFileName;
        /// <summary>
        /// Holds the last tree built by the TNode getter or assigned through its setter.
        /// </summary>
        private TreeNode tNode;
        private string tagID;
        /// <summary>
        /// Result slot for SerchTagNode: GetXmlTagID seeds it with a default, the recursion
        /// overwrites it on a match, and the caller returns it.
        /// </summary>
        private string xmlTagID;
        /// <summary>
        /// Result slot for SerchFullPathNode, seeded and returned by GetXmlFullPath in the same
        /// way.
        /// </summary>
        private string xmlFullPath;

        //初期化
        public ClsXml()
        {
            this.xmlFileName = "";
            this.tNode = null;
            this.tagID = "";
        }

        public ClsXml(string fileName)
        {
            this.xmlFileName = fileName;
            this.tNode = null;
            this.tagID = "";
        }

        public string XmlFileName
        {
            get
            {
                return this.xmlFileName;
            }
            set
            {
                this.xmlFileName = value;
            }
        }

        /// <summary>
        /// Every read reloads the file and builds a new tree, so a value assigned through the
        /// setter is replaced on the next read; any exception yields null.
        /// </summary>
        public TreeNode TNode
        {
            get
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // With no resolver, external resources such as DTDs referenced by the file are
                    // not fetched.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(this.xmlFileName);

                    //最上段のノードを設定
                    if (this.xmlFileName.Contains("directory"))
                    {
                        this.tNode = new TreeNode("マイプリント");
                    }
                    else if (this.xmlFileName.Contains("question"))
                    {
                        this.tNode = new TreeNode("提供問題");
                    }
                    else
                    {
                        this.tNode = new TreeNode("提供プリント");
                    }
                    //ツリー構築
                    this.AddNode(xmlDoc.DocumentElement, this.tNode);
                }
                catch (Exception)
                {
                    return null;
                }

                return this.tNode;
            }
            set
            {
                this.tNode = value;
            }
        }

        //フルパスから特定する
        public string GetXmlTagID(string strFullPath , string strRoot)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(this.xmlFileName);

                // These seeds are what the caller gets when no path matches: "1" under マイプリント,
                // otherwise "".
                if (strRoot == "マイプリント")
                {
                    xmlTagID = "1";
                }
                else
                {
                    xmlTagID = "";
                }

                //現行のXml構造は「\」で部位区切されているので「＞」置換してから開始
                strFullPath = strFullPath.Replace(@"\", @">");
                // strRoot is the starting path, so for root "マイプリント" and input "マイプリント\A\B" the
                // target is "マイプリント>A>B", which matches a grandchild B under child A; the document
                // element itself is never compared.
                SerchTagNode(xmlDoc.DocumentElement, strFullPath, strRoot);

                return xmlTagID;
            }
            catch
            {
                return "";
            }
        }

        //TagIDから特定する
        public string GetXmlFullPath(string strTagID , string strRoot)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(this.xmlFileName);

                // Seed returned when no element carries the requested Tag.
                if (strRoot == "マイプリント")
                {
                    xmlFullPath = "マイプリント";
                }
                else
                {
                    xmlFullPath = "";
                }

                SerchFullPathNode(xmlDoc.DocumentElement, strTagID , strRoot);

                return this.xmlFullPath;
            }
            catch
            {
                return "";
            }
        }

        public string TagID
        {
            get
            {
                return this.tagID;
            }
            set
            {
                this.tagID = value;
            }
        }

        /// <summary>
        /// Copies each child element into a new TreeNode labelled with its Text attribute and
        /// tagged with its Tag attribute, then recurses; every child must be an XmlElement for the
        /// casts to succeed, and a thrown cast surfaces in TNode as null. Missing attributes come
        /// back from GetAttribute as empty strings.
        /// </summary>
        private void AddNode(XmlNode inXmlNode, TreeNode inTreeNode)
        {
            XmlNode xNode;
            TreeNode tNode;
            XmlNodeList nodeList;
            int i;
            string strText;
            string strTag;

            //子XmlNodeがあればスコープ。
            if (inXmlNode.HasChildNodes)
            {
                nodeList = inXmlNode.ChildNodes;
                //ループして子ノードがノードリストの最大値に達していなければ
                for (i = 0; i <= nodeList.Count - 1; i++)
                {
                    xNode = inXmlNode.ChildNodes[i];
                    strText = ((XmlElement)xNode).GetAttribute("Text");
                    strTag = ((XmlElement)xNode).GetAttribute("Tag");
                    inTreeNode.Nodes.Add(new TreeNode(strText));
                    // Index i finds the node just added only because inTreeNode had no children
                    // before the loop, which holds for the freshly created nodes passed in here.
                    tNode = inTreeNode.Nodes[i];
                    tNode.Tag = strTag;
                    //再帰処理
                    AddNode(xNode, tNode);
                }
            }
            else
            {
                string strLebel = ((XmlElement)inXmlNode).GetAttribute("Text");
                string strTagId = ((XmlElement)inXmlNode).GetAttribute("Tag");
                // For a child this repeats the values already set by the caller, but if the
                // document element has no children the root label chosen in TNode is replaced by
                // its Text.
                inTreeNode.Text = strLebel;
                inTreeNode.Tag = strTagId;
            }
        }
        /// <summary>
        /// Tagからフルパスを特定
        /// </summary>
        /// <param name="inXmlNode"></param>
        /// <param name="strTagID"></param>
        /// <param name="strPath"></param>
        private void SerchFullPathNode(XmlNode inXmlNode, string strTagID , string strPath)
        {
            string strText;
            string strTag;

            //子XmlNodeがあればスコープ。
            if (inXmlNode.HasChildNodes)
            {
                XmlNode xNode;
                XmlNodeList nodeList = inXmlNode.ChildNodes;
                //ループして子ノードがノードリストの最大値に達していなければ
                for (int i = 0; i <= nodeList.Count - 1; i++)
                {
                    // Copied per child so each sibling extends the parent's path, not a previous
                    // sibling's.
                    string strPath2 = strPath;
                    xNode = inXmlNode.ChildNodes[i];
                    strText = ((XmlElement)xNode).GetAttribute("Text");
                    strTag = ((XmlElement)xNode).GetAttribute("Tag");

                    // An element with empty Text adds no segment and shares its parent's path; a
                    // null root starts the path with the first Text, while an empty root gives a
                    // leading ">".
                    if (strText != "")
                    {
                        if (strPath2 == null)
                        {
                            strPath2 = strText;
                        }
                        else
                        {
                            strPath2 += ">" + strText;
                        }
                    }

                    // The walk does not stop on a match, so the last element in document order
                    // with this Tag decides the result.
                    if (strTagID == strTag)
                    {
                        xmlFullPath = strPath2;
                    }
                    //再帰処理
                    SerchFullPathNode(xNode, strTagID, strPath2);
                }
            }
        }
        /// <summary>
        /// フルパスからTagを特定
        /// </summary>
        /// <param name="inXmlNode"></param>
        /// <param name="strFullPath"></param>
        /// <param name="strPath"></param>
        private void SerchTagNode(XmlNode inXmlNode, string strFullPath, string strPath)
        {
            string strText;
            string strTag;

            //子XmlNodeがあればスコープ。
            if (inXmlNode.HasChildNodes)
            {
                XmlNode xNode;
                XmlNodeList nodeList = inXmlNode.ChildNodes;
                //ループして子ノードがノードリストの最大値に達していなければ
                for (int i = 0; i <= nodeList.Count - 1; i++)
                {
                    // Fresh copy per sibling, as in SerchFullPathNode.
                    string strPath2 = strPath;
                    xNode = inXmlNode.ChildNodes[i];
                    strText = ((XmlElement)xNode).GetAttribute("Text");
                    strTag = ((XmlElement)xNode).GetAttribute("Tag");

                    if (strText != "")
                    {
                        if (strPath2 == null)
                        {
                            strPath2 = strText;
                        }
                        else
                        {
                            strPath2 += ">" + strText;
                        }
                    }

                    // Matching continues after a hit, so if several elements produce the same path
                    // (for example through empty Text), the last one's Tag is returned.
                    if (strFullPath == strPath2)
                    {
                        xmlTagID = strTag;
                    }
                    //再帰処理
                    SerchTagNode(xNode, strFullPath, strPath2);
                }
            }
        }
    }
}
