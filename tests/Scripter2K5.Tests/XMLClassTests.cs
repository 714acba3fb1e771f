/*
 * Exercises XMLClass's static helpers: building a document node by node, copying a document into a
 * TreeView, and the methods that show nodes one by one in message boxes. Dialogs.Answer collects
 * those message texts in the order shown, and each test compares them with the expected sequence.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Scripter2K5;
using Xunit;

namespace Scripter2K5.Tests
{
    public class XMLClassTests
    {
        [Fact]
        public void BuildsADocument()
        {
            XmlDocument doc = new XmlDocument();
            XMLClass.InsertDocumentType(doc, "DatabaseObjects");
            XMLClass.InsertRootNode(doc, "DatabaseObjects");
            // Although added last, the declaration comes first in the expected output.
            XMLClass.InsertXMLDeclaration(doc);
            // As the expected output shows, the comment is placed before the given node, so here
            // it comes before the root.
            XMLClass.InsertCommend(doc, doc.DocumentElement, "objects");
            // With no parent, the element is returned holding the text "Customer" and is attached
            // on the next line.
            XmlElement table = XMLClass.AddElementXMLNode(doc, null, "Table", "Customer");
            doc.DocumentElement.AppendChild(table);
            XMLClass.AddAttributeXMLNode(doc, table, "TableName", "[dbo].[Customer]");
            XMLClass.AddCDATAXMLNode(doc, table, "a<b");
            // Each whitespace insert adds "\r\n" on the given side of the table.
            XMLClass.InsertWhiteSpace(doc, table, InsertPosition.InsertBefore);
            XMLClass.InsertWhiteSpace(doc, table, InsertPosition.InsertAfter);
            // Appends a third "\r\n" as the root's last child.
            XMLClass.InsertLineBreakTextNode(doc, doc.DocumentElement);
            // Note lands between the table and the "\r\n" after it. The node type name ends up as
            // the namespace URI, hence xmlns="Element" in the output.
            XMLClass.AddXMLNode(doc, XmlNodeType.Element, table, "Note", "new", InsertPosition.InsertAfter);
            XMLClass.InsertCommend(doc, table, "customers");
            XmlNode keys = table.AppendChild(doc.CreateElement("Keys"));
            XMLClass.AddXMLNode(doc, XmlNodeType.Element, keys, "Key", "Id", InsertPosition.InsertLast);

            // The DOCTYPE is written without a space before its bracket.
            Assert.Equal("<?xml version=\"1.0\"?><!DOCTYPE DatabaseObjects[<!ELEMENT DatabaseObjects ANY>]><!--objects--><DatabaseObjects>\r\n<!--customers-->"
                + "<Table TableName=\"[dbo].[Customer]\">Customer<![CDATA[a<b]]><Keys><Key xmlns=\"Element\">Id</Key></Keys></Table><Note xmlns=\"Element\">new</Note>\r\n\r\n</DatabaseObjects>", doc.OuterXml);
        }

        [Fact]
        public void ShowsADocumentInATreeView()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<DatabaseObjects><Table>[dbo].[Customer]</Table><!--c--></DatabaseObjects>");
            TreeView treeView = new TreeView();

            // An element's text becomes a child tree node; a comment is shown by its value, "c".
            XMLClass.CallRecursiveXMLNodesToTreeView(doc, treeView);

            TreeNode root = treeView.Nodes.Cast<TreeNode>().Single();
            Assert.Equal("DatabaseObjects", root.Text);
            Assert.Equal(new[] { "Table", "c" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal("[dbo].[Customer]", root.Nodes[0].Nodes[0].Text);
        }

        [Fact]
        public void ShowsNodesInMessageBoxes()
        {
            string xml = "<?xml version='1.0'?><!--c--><items><item>a</item><![CDATA[x]]></items>";
            // XMLNodeTypes reads items.xml from the working directory, so the file is written
            // there.
            File.WriteAllText("items.xml", xml);
            try
            {
                // Each node gives one message, and end tags are messages of their own.
                Assert.Equal(new[] { "<?xml version='1.0'?>", "<!--c-->", "items", "item", "a", "</item>", "<![CDATA[x]]>", "</items>" },
                    Dialogs.Answer(null, null, XMLClass.XMLNodeTypes));
            }
            finally
            {
                File.Delete("items.xml");
            }

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            // The declaration gives its value, the comment and CDATA give their text, "a" appears
            // twice, and the last message, "ax", is the root's combined text.
            Assert.Equal(new[] { "version=\"1.0\"", "c", "a", "a", "x", "ax" }, Dialogs.Answer(null, null, () => XMLClass.CallRecursiveXMLNodes(doc)));
            Assert.Equal(new[] { "item", "a" }, Dialogs.Answer(null, null, () => XMLClass.SelectNode(doc, "//item")));

            TreeView treeView = new TreeView();
            treeView.Nodes.Add("items").Nodes.Add("item").Nodes.Add("a");
            // Leaves come before their parents, so the messages run from the deepest node up.
            Assert.Equal(new[] { "a", "item", "items" }, Dialogs.Answer(null, null, () => XMLClass.CallRecursiveTreeNodes(treeView)));
        }
    }
}
