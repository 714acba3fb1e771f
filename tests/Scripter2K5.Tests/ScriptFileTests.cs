/*
 * Checks how the two readers turn a script into a list of statements:
 * CryptDecryptFunctions.RetrieveScriptFromFile splits SQL text at GO lines, and ExlFileReaderClass
 * reads the XML format. ExampleXml is also the script that ScriptRunnerTests runs against the
 * server.
 */
using System.Xml;
using Scripter2K5;
using Xunit;

namespace Scripter2K5.Tests
{
    public class ScriptFileTests
    {
        /// <summary>
        /// The drop script is padded with spaces and Script2 holds only a space, so this text tests
        /// both trimming and the skipping of blank attributes. The bare "[dbo].[Customer]" text
        /// inside each object is not an element and gives no statement.
        /// </summary>
        public const string ExampleXml =
            "<!DOCTYPE DatabaseObjects [<!ELEMENT DatabaseObjects ANY>]>\r\n" +
            "<DatabaseObjects DatabaseName=\"Accounts\">\r\n" +
            "  <Table TableName=\"[dbo].[Customer]\">[dbo].[Customer]<DropScript Script1=\" CREATE TABLE Customer (Id int PRIMARY KEY, Name varchar(40)) \"> </DropScript></Table>\r\n" +
            "  <Custom CustomScript=\"[CustomScript]\">[CustomScript]<CustomScript Script1=\"INSERT INTO Customer VALUES (1, 'Ann')\" Script2=\" \" Script3=\"INSERT INTO Customer VALUES (2, 'Bob')\"> </CustomScript></Custom>\r\n" +
            "</DatabaseObjects>";

        [Fact]
        public void SqlScriptIsSplitAtGoLines()
        {
            CryptDecryptFunctions reader = new CryptDecryptFunctions();
            // Traced: the two GO lines around an empty line give an empty batch that is dropped,
            // the INSERT loses its surrounding spaces, and 'GOOD' does not split because GO is not
            // alone on its line.
            reader.RetrieveScriptFromFile("CREATE TABLE T (Id int)\r\nGO\r\n\r\nGO\r\n  INSERT INTO T VALUES (1)  \r\nGO\r\nSELECT 'GOOD'\r\n");

            Assert.Equal(new[] { "CREATE TABLE T (Id int)", "INSERT INTO T VALUES (1)", "SELECT 'GOOD'" }, reader.GetScriptStringList);
        }

        [Fact]
        public void XmlScriptGivesStatementsInOrderAndTheDatabaseName()
        {
            ExlFileReaderClass reader = new ExlFileReaderClass();
            // Before any file is read, the name is the field's initial "".
            Assert.Equal("", reader.GetDatabaseName);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(ExampleXml);

            reader.RetrieveScriptFromXMLFile(doc);

            // From five candidate values, the Table text and the blank Script2 drop out, leaving
            // three statements in document order.
            Assert.Equal(new[] { "CREATE TABLE Customer (Id int PRIMARY KEY, Name varchar(40))", "INSERT INTO Customer VALUES (1, 'Ann')", "INSERT INTO Customer VALUES (2, 'Bob')" }, reader.GetScriptStringList);
            Assert.Equal("Accounts", reader.GetDatabaseName);

            // A second file starts a new list; without the attribute there is no database name.
            doc.LoadXml("<DatabaseObjects><Custom><CustomScript Script1=\"DELETE FROM Customer\" /></Custom></DatabaseObjects>");
            // Reading a second document replaces the list. GetAttribute gives "" for the missing
            // DatabaseName.
            reader.RetrieveScriptFromXMLFile(doc);

            Assert.Equal(new[] { "DELETE FROM Customer" }, reader.GetScriptStringList);
            Assert.Equal("", reader.GetDatabaseName);
        }
    }
}
