/*
 * Builds an XML metadata file of scripted database objects on top of the static XMLClass helpers.
 * CreateDocTypeElement must run first: it starts a new document with a DOCTYPE and a root element,
 * saves it over any existing file and keeps it in the doc field.
 * GenerateXMLObjectElementFromScript then turns one ScriptObject into an element with one child
 * per non-null drop, create or custom script. Each script line is stored as a numbered attribute,
 * and failures are shown in a message box instead of being thrown.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.IO;
using System.Collections.Specialized;

namespace Scripter2K5
{
    class ExlFileWriterClass
    {
        /// <summary>
        /// Document from the latest CreateDocTypeElement call; it is returned even when that call
        /// fails partway, so it may be unsaved or lack a root.
        /// </summary>
        private XmlDocument doc;

        /// <summary>
        /// 'Create a new document 
        /// </summary>
        /// <param name="xmlFileName"></param>
        /// <param name="documentTypeName"></param>
        /// <param name="rootNodeName"></param>
        /// <returns></returns>
        public XmlDocument CreateDocTypeElement(string xmlFileName, string documentTypeName, string rootNodeName)
        {
            try
            {
                //'Create a new document 
                doc = new XmlDocument();
                
                //overwrite file
                if (File.Exists(xmlFileName))
                {
                    File.Delete(xmlFileName);
                }

                // The DOCTYPE is appended before the root element so it comes first in the saved
                // file; XMLClass adds it only while the document has no root element.
                XMLClass.InsertDocumentType(doc, documentTypeName);
                
                // On the fresh document only the DOCTYPE exists here, so the root element named
                // rootNodeName is added.
                if(doc.DocumentElement==null)
                XMLClass.InsertRootNode(doc, rootNodeName);

                //Save the document
                doc.Save(xmlFileName);

                return doc;
            }
            catch (Exception ex)
            {
                // On any failure, such as an invalid root name or a file that cannot be deleted or
                // written, the message is shown and the possibly incomplete document is returned.
                MessageBox.Show(ex.Message);
                return doc;
            }
            
        }

        /// <summary>
        /// use this method to insert a element nodes in the xml metadata file
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="parentNode"></param>
        /// <param name="nodeName"></param>
        /// <param name="nodeInnerText"></param>
        /// <returns></returns>
        public XmlElement InsertElementNode(XmlDocument doc, XmlElement parentNode, string nodeName, string nodeInnerText)
        {
            // XMLClass.AddElementXMLNode creates the element with the given text but does not
            // attach it to parentNode, so the caller has to append it. If creation throws, for
            // example for a name that is not a valid XML name, the message is shown and null is
            // returned.
            XmlElement xElementNode=null;
            try
            {
                xElementNode = XMLClass.AddElementXMLNode(doc, parentNode, nodeName, nodeInnerText);
                return xElementNode;

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return xElementNode;
            }
        }

        private void InsertRootNode(XmlDocument doc, string inName)
        {
            doc.AppendChild(doc.CreateElement(inName));
        }

        private void InsertDocumentType(XmlDocument doc, string inName)
        {
            if (doc.DocumentElement == null)
            {
                XmlDocumentType doctype = doc.CreateDocumentType(inName, null, null, "<!ELEMENT DatabaseObjects ANY>");
                doc.AppendChild(doctype);
            }
        }

        private XmlElement AddElementXMLNode(XmlDocument doc, XmlNode currNode, string nodeName, string innerText)
        {
            XmlElement elm = doc.CreateElement(nodeName);

            elm.InnerText = innerText;
            return elm;
        }

        /// <summary>
        /// use this method to insert the root element node
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="inScriptObject"></param>
        /// <returns></returns>
        public XmlElement GenerateXMLObjectElementFromScript(XmlDocument doc, ScriptObject inScriptObject)
        {
            // The element is named after ObjectType and holds ObjectName as text, so a table
            // [dbo].[T] becomes a Table element with text [dbo].[T]. It is returned without being
            // appended to the document.
            XmlElement xObjectNode = null;
            XmlAttribute xmlAttribute = null;
            XmlElement xScriptNode = null;

            xObjectNode = InsertElementNode(doc, doc.DocumentElement, inScriptObject.ObjectType, inScriptObject.ObjectName);

            // Each present script appends the same ObjectCollectionName attribute. Appending an
            // attribute whose name is already present replaces the earlier one, so the element
            // ends with a single such attribute. Children follow the order drop, create, custom.
            if (inScriptObject.GetDropScript != null)
            {
                xmlAttribute = doc.CreateAttribute(inScriptObject.ObjectCollectionName);
                xmlAttribute.Value = inScriptObject.ObjectName;
                xObjectNode.Attributes.Append(xmlAttribute);

                xScriptNode = GenerateXMLScriptElementFromScript(doc, xObjectNode, inScriptObject.DropElementName, inScriptObject.ElementAttibuteName, inScriptObject.GetDropScript);
                xObjectNode.AppendChild(xScriptNode);
            }

            if (inScriptObject.GetCreateScript != null)
            {
                xmlAttribute = doc.CreateAttribute(inScriptObject.ObjectCollectionName);
                xmlAttribute.Value = inScriptObject.ObjectName;
                xObjectNode.Attributes.Append(xmlAttribute);

                xScriptNode = GenerateXMLScriptElementFromScript(doc, xObjectNode, inScriptObject.CreateElementName, inScriptObject.ElementAttibuteName, inScriptObject.GetCreateScript);
                xObjectNode.AppendChild(xScriptNode);
            }
            
            if (inScriptObject.GetCustomScript != null)
            {
                xmlAttribute = doc.CreateAttribute(inScriptObject.ObjectCollectionName);

                xmlAttribute.Value = inScriptObject.ObjectName;
                xObjectNode.Attributes.Append(xmlAttribute);

                xScriptNode = GenerateXMLScriptElementFromScript(doc, xObjectNode, inScriptObject.CustomElementName, inScriptObject.ElementAttibuteName, inScriptObject.GetCustomScript);
                xObjectNode.AppendChild(xScriptNode);
            }

            return xObjectNode;

        }

        /// <summary>
        /// Utility method to generate a XML node using a string collection
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="ObjectElementNode"></param>
        /// <param name="NodeName"></param>
        /// <param name="NodeAttributeStartText"></param>
        /// <param name="inScriptStringCollection"></param>
        /// <returns></returns>
        private XmlElement GenerateXMLScriptElementFromScript(XmlDocument doc, XmlElement ObjectElementNode, string NodeName, string NodeAttributeStartText, StringCollection inScriptStringCollection)
        {
            XmlElement scriptNode = null;
            XmlAttribute xAttribute = null;

            scriptNode = InsertElementNode(doc, ObjectElementNode, NodeName, " ");

            // The element starts with a single space as text and gets one attribute per line,
            // named with the prefix plus a 1-based counter. With prefix Script and two lines, the
            // attributes are Script1 and Script2. An empty collection leaves only the space.
            int i = 0;
            foreach (string scriptLine in inScriptStringCollection)
            {
                i++;
                
                xAttribute = doc.CreateAttribute(NodeAttributeStartText + i.ToString());

                xAttribute.Value = scriptLine;
                scriptNode.Attributes.Append(xAttribute);
            }
            return scriptNode;
        }

    }
}
