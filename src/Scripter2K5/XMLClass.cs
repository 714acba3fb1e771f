using System;
using System.Xml;
using System.Windows.Forms;
using System.Xml.XPath;

namespace Scripter2K5
{
    /// <summary>
    /// Static XML and tree-view helpers that work on caller-owned documents and change them in
    /// place.
    /// </summary>
    public static class XMLClass
    {
        /// <summary>
        /// Use this method to test functionality using the items.xml file
        /// </summary>
        public static void XMLNodeTypes()
        {
            string strFile = "items.xml";
            XmlTextReader reader = null;

            try
            {
                reader = new XmlTextReader(strFile);
                // With no resolver, external DTDs and entities are not fetched while reading.
                reader.XmlResolver = null;
                // No empty text nodes will be returned
                reader.WhitespaceHandling = WhitespaceHandling.None;

                // Every node type listed below shows a message box, so a large file produces one
                // box per node.
                while (reader.Read())
                {
                    XmlNodeType nType = reader.NodeType;
                    switch (nType)
                    {
                        case XmlNodeType.Element:
                            MessageBox.Show(reader.Name);
                            break;
                        case XmlNodeType.Text:
                            MessageBox.Show(reader.Value);
                            break;
                        case XmlNodeType.CDATA:
                            MessageBox.Show("<![CDATA[" + reader.Value + "]]>");
                            break;
                        case XmlNodeType.ProcessingInstruction:
                            MessageBox.Show("<?" + reader.Name + reader.Value + "?>");
                            break;
                        case XmlNodeType.Comment:
                            MessageBox.Show("<!--" + reader.Value + "-->");
                            break;
                        case XmlNodeType.XmlDeclaration:
                            MessageBox.Show("<?xml version='1.0'?>");
                            break;
                        case XmlNodeType.Document:
                            break;
                        case XmlNodeType.DocumentType:
                            MessageBox.Show("<!DOCTYPE" + reader.Name + "[" + reader.Value + "]");
                            break;
                        case XmlNodeType.EntityReference:
                            MessageBox.Show(reader.Name);
                            break;
                        case XmlNodeType.EndElement:
                            MessageBox.Show("</" + reader.Name + ">");
                            break;
                    }
                }
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
        }

        /// <summary>
        /// use this method to insert a white space in the Xml file
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="currNode"></param>
        /// <param name="position"></param>
        public static void InsertWhiteSpace(XmlDocument doc, XmlNode currNode, InsertPosition position)
        {
            // The default case does nothing, so an unlisted position inserts nothing.
            XmlWhitespace ws = doc.CreateWhitespace("\r\n");

            // With a null node, a "Root" element is added first; this throws if the document
            // already has a root element.
            if (currNode == null)
            {
                //Insert node into empty Document
                InsertRootNode(doc, "Root");
                currNode = doc.DocumentElement;
            }

            switch (position)
            {
                case InsertPosition.InsertAfter:
                    // Beside currNode, so it is inserted in currNode's parent.
                    currNode.ParentNode.InsertAfter(ws, currNode);
                    break;

                case InsertPosition.InsertBefore:
                    currNode.ParentNode.InsertBefore(ws, currNode);
                    break;

                case InsertPosition.InsertFirst:
                    // When currNode has no children, FirstChild is null and InsertBefore then
                    // appends the whitespace as the last child.
                    currNode.InsertBefore(ws, currNode.FirstChild);
                    break;

                case InsertPosition.InsertLast:
                    // With no children, LastChild is null and InsertAfter then puts the whitespace
                    // at the start.
                    currNode.InsertAfter(ws, currNode.LastChild);
                    break;
            }

        }

        /// <summary>
        /// Use this method to insert a text node with a line break - really useful for prettyfying the xml doc
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="currNode"></param>
        public static void InsertLineBreakTextNode(XmlDocument doc, XmlNode currNode)
        {
            XmlNode txt = doc.CreateTextNode("\r\n");

            if (currNode == null)
            {
                //Insert node into empty Document
                InsertRootNode(doc, "Root");
                currNode = doc.DocumentElement;
            }

            // Always appended after the last child, so repeated calls stack line breaks at the end
            // of currNode.
            currNode.InsertAfter(txt, currNode.LastChild);
        }

        /// <summary>
        /// Use this method to insert a commend 
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="currNode"></param>
        /// <param name="commendString"></param>
        public static void InsertCommend(XmlDocument doc, XmlNode currNode, string commendString)
        {
            if (currNode == null)
            {
                //Insert node into empty Document
                InsertRootNode(doc, "Root");
                currNode = doc.DocumentElement;
            }

            XmlComment comm = doc.CreateComment(commendString);
            // Inserted in currNode's parent, just before currNode.
            currNode.ParentNode.InsertBefore(comm, currNode);
        }


        /// <summary>
        /// Use this method to a document type - can use this for the xml file where it is stored in the
        /// DBW2K5\MetaData folder
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="inName"></param>
        public static void InsertDocumentType(XmlDocument doc, string inName)
        {
            // A document type is only valid before the root element, so it is added only while
            // there is none.
            if (doc.DocumentElement == null)
            {
                // The internal subset always declares DatabaseObjects, whatever root name inName
                // gives.
                XmlDocumentType doctype = doc.CreateDocumentType(inName, null, null, "<!ELEMENT DatabaseObjects ANY>");

                doc.AppendChild(doctype);
            }
        }

        /// <summary>
        /// Use this method to insert a root node - node will be inserted on top of the XML document..
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="inName"></param>
        public static void InsertRootNode(XmlDocument doc, string inName)
        {
            // An XmlDocument accepts one root element only, so a second call throws.
            doc.AppendChild(doc.CreateElement(inName));
        }

        /// <summary>
        /// Use this method to insert a XML declaration in the XML document..
        /// An xml declaration must be inserted into the xml document to specify version of XML being used, type of encoding.
        /// It is a special form of Processing Instruction(PI)
        /// </summary>
        /// <param name="doc"></param>
        public static void InsertXMLDeclaration(XmlDocument doc)
        {
            // insert a XML specific node
            XmlDeclaration xDlc = doc.CreateXmlDeclaration("1.0", null, null);
            
            //to insert the xml declaration in the first line, get the document's first node and insert above it
            XmlNode firstNode = doc.FirstChild;
           
            // If the document is empty, the reference node is null and the declaration is
            // appended.
            doc.InsertBefore(xDlc, firstNode);
        }

        /// <summary>
        /// Use this method to insert a XML node differently...
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="typeOfNode"></param>
        /// <param name="currNode"></param>
        /// <param name="nodeName"></param>
        /// <param name="innerText"></param>
        /// <param name="position"></param>
        public static void AddXMLNode(XmlDocument doc, XmlNodeType typeOfNode, XmlNode currNode, string nodeName, string innerText, InsertPosition position)
        {
            // The node type name is used as the namespace URI, so "Element" gives xmlns="Element"
            // on the new node.
            XmlElement elm = doc.CreateElement(nodeName, typeOfNode.ToString());

            elm.InnerText = innerText;
            // The element is first appended to the root and then moved by the switch, since
            // appending a node elsewhere removes it from its old parent.
            doc.DocumentElement.AppendChild(elm);

            switch (position)
            {
                case InsertPosition.InsertAfter:
                    // Beside currNode, as in InsertWhiteSpace.
                    currNode.ParentNode.InsertAfter(elm, currNode);
                    break;

                case InsertPosition.InsertBefore:
                    currNode.ParentNode.InsertBefore(elm, currNode);
                    break;

                case InsertPosition.InsertFirst:
                    currNode.PrependChild(elm);
                    break;

                case InsertPosition.InsertLast:
                    currNode.AppendChild(elm);
                    break;
            }
        }


        public static void AddAttributeXMLNode(XmlDocument doc, XmlNode currNode, string nodeName, string attrValue)
        {
            // use this method to append a attribute of to a XML node

             XmlNode  xNode =doc.CreateNode(XmlNodeType.Attribute, nodeName, "");
             xNode.Value = attrValue;
             // SetNamedItem replaces an attribute that already has the same name rather than
             // adding a second one.
             currNode.Attributes.SetNamedItem(xNode);
        }

        public static void AddCDATAXMLNode(XmlDocument doc, XmlNode currNode, string CDATAValue)
        {
            XmlCDataSection cdata = doc.CreateCDataSection(CDATAValue);
            currNode.AppendChild(cdata);
        }

        /// <summary>
        /// Returns the new element without attaching it; currNode is not used and the caller has to
        /// append the element.
        /// </summary>
        public static XmlElement AddElementXMLNode(XmlDocument doc, XmlNode currNode, string nodeName, string innerText)
        {
            XmlElement elm = doc.CreateElement(nodeName);

            elm.InnerText = innerText;
            return elm;
        }


        public static void PrintRecursiveTreeNodes(TreeNode treeNode)
        {
            // Children are shown before their parent, one message box each, so the tree comes out
            // bottom-up.
            foreach (TreeNode tn in treeNode.Nodes)
            {
                PrintRecursiveTreeNodes(tn);
                MessageBox.Show(tn.Text);
            }
        }

        public static void CallRecursiveTreeNodes(TreeView treeView)
        {
            TreeNodeCollection nodes = treeView.Nodes;
            foreach (TreeNode n in nodes)
            {
                PrintRecursiveTreeNodes(n);
                MessageBox.Show(n.Text);
            }
        }

        public static void PrintRecursiveXMLNodes(XmlNode xmlNode)
        {
            foreach (XmlNode xNode in xmlNode.ChildNodes)
            {
                PrintRecursiveXMLNodes(xNode);
                MessageBox.Show(xNode.InnerText);
            }
        }

        public static void CallRecursiveXMLNodes(XmlDocument xd)
        {
            XmlNodeList nodes = xd.ChildNodes;
            
            foreach (XmlNode n in nodes)
            {
                PrintRecursiveXMLNodes(n);
                MessageBox.Show(n.InnerText);
            }
        }

        public static void PrintRecursiveXMLNodesToTreeView(XmlNode xmlNode, TreeNode treeNode)
        {
            TreeNode tn = null;
            string txtToDisplay = "";

            foreach (XmlNode xNode in xmlNode.ChildNodes)
            {
                // Element nodes have a null Value, so they show their name, while text, comment
                // and CDATA nodes show their content.
                if (String.IsNullOrEmpty(xNode.Value))
                {
                    txtToDisplay = xNode.Name;
                }
                else
                {
                    txtToDisplay = xNode.Value;
                }

                // The tree node key is the XML name, so siblings share keys such as "#text" and a
                // lookup by key finds only the first of them.
                tn = treeNode.Nodes.Add(xNode.Name, txtToDisplay);

                PrintRecursiveXMLNodesToTreeView(xNode, tn);
            }
        }

        public static void CallRecursiveXMLNodesToTreeView(XmlDocument xd, TreeView treeView)
        {

            XmlNodeList nodes = xd.ChildNodes;
            TreeNode tn = null;
            string txtToDisplay = "";

            foreach (XmlNode xNode in nodes)
            {
                if (String.IsNullOrEmpty(xNode.Value))
                {
                    txtToDisplay = xNode.Name;
                }
                else
                {
                    txtToDisplay = xNode.Value;
                }

                tn = treeView.Nodes.Add(xNode.Name, txtToDisplay);

                PrintRecursiveXMLNodesToTreeView(xNode, tn);
            }
        }


        public static void SelectNode(XmlDocument doc, string searchText)
        {
            XPathNavigator nav = doc.CreateNavigator();

            // searchText is an XPath expression; bad syntax throws an XPathException to the
            // caller.
            XPathNodeIterator it = nav.Select(searchText);

            while (it.MoveNext())
            {
                MessageBox.Show(it.Current.Name);
                MessageBox.Show(it.Current.Value);
            }
        }
    }
}
