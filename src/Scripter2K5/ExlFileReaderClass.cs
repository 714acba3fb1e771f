using System.Collections.Generic;
using System.Xml;

namespace Scripter2K5
{
    /// <summary>
    /// Reads the XML metadata file that ExlFileWriterClass writes: one element per scripted object,
    /// whose script elements hold one statement in each numbered attribute.
    /// </summary>
    class ExlFileReaderClass
    {
        List<string> xmlScriptStringList;
        string databaseName = "";

        public void RetrieveScriptFromXMLFile(XmlDocument doc)
        {
            xmlScriptStringList = new List<string>();
            databaseName = doc.DocumentElement.GetAttribute("DatabaseName");

            // Objects in document order, and within an object its drop, create and custom
            // elements in the order they were written.
            foreach (XmlNode objectNode in doc.DocumentElement.ChildNodes)
            {
                foreach (XmlNode scriptNode in objectNode.ChildNodes)
                {
                    if (scriptNode.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }
                    foreach (XmlAttribute scriptAttribute in scriptNode.Attributes)
                    {
                        if (scriptAttribute.Value.Trim() != string.Empty)
                        {
                            xmlScriptStringList.Add(scriptAttribute.Value.Trim());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the statements of the last file read
        /// </summary>
        public List<string> GetScriptStringList
        {
            get
            {
                return xmlScriptStringList;
            }
        }

        /// <summary>
        /// Gets the DatabaseName attribute of the last file read
        /// </summary>
        public string GetDatabaseName
        {
            get
            {
                return databaseName;
            }
        }
    }
}
