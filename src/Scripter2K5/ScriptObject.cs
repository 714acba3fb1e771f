/*
 * Captures the SQL scripts for one database object through SMO, or wraps a ready-made custom
 * script, so the XML writer can store them. Each constructor sets the object's bracketed name, its
 * type and its collection name. It then calls the object's Script method with the caller's
 * ScriptingOptions, switching ScriptDrops and IncludeIfNotExists between calls to fill DropScript
 * and CreateScript. The options object is shared and changed in place, so later callers see the
 * last settings. Scripts a constructor does not produce stay null, and the writer emits an element
 * only for the non-null ones.
 */
using System;
using Microsoft.SqlServer.Management.Smo;
using  System.Collections.Specialized;

namespace Scripter2K5
{
    class ScriptObject
    {
        /// <summary>
        /// The writer uses ObjectType as an element name and ObjectCollectionName as an attribute
        /// name, so both must be valid XML names. ObjectName becomes the element text and the
        /// attribute value.
        /// </summary>
        public string ObjectCollectionName;
        public string ObjectName;
        public string ObjectType;
        
        private StringCollection CreateScript;
        private StringCollection DropScript ;
        private StringCollection CustomScript;

        /// <summary>
        /// The writer uses these names for the drop, create and custom child elements.
        /// ElementAttibuteName is the prefix of the numbered line attributes, such as Script1.
        /// </summary>
        public string ElementAttibuteName = "Script";
        public string CreateElementName = "CreateScrpt";
        public string DropElementName = "DropScript";
        public string CustomElementName = "CustomScript";

        /// <summary>
        /// Loop index of the encryption rewrite. Because it is a field, it keeps CreateScript.Count
        /// after that constructor and stays 0 in the others.
        /// </summary>
        int existKeyWordPosition ;

        public ScriptObject(Table inTbl, ScriptingOptions userScriptingOptions)
        {
            ObjectName = "[" + inTbl.Schema + "].[" + inTbl.Name + "]";
            ObjectType = "Table";
            ObjectCollectionName = "TableName";

            // Only one Script call runs here, and with ScriptDrops false it produces the create
            // script guarded by an existence check, which is stored in DropScript. CreateScript
            // stays null, so the writer emits only the drop element for tables. The options are
            // left with IncludeIfNotExists true, and AppendToFile is neither saved nor restored
            // here.
            userScriptingOptions.IncludeIfNotExists = true;
            userScriptingOptions.ScriptDrops = false;
            DropScript = inTbl.Script(userScriptingOptions);


       
        }

        public ScriptObject(StoredProcedure inSP, ScriptingOptions userScriptingOptions,bool IsWithEncryption)
        {
            // AppendToFile is read before scripting and written back at the end, so the caller
            // ends with the value it passed in.
            bool append = userScriptingOptions.AppendToFile;

            this.ObjectName = "[" + inSP.Schema + "].[" + inSP.Name + "]";
            this.ObjectType = "Procedure";
            this.ObjectCollectionName = "ProcedureName";

            userScriptingOptions.IncludeIfNotExists = true;
            // The first pass scripts the drop with an existence guard, and the second pass, with
            // both flags off, scripts the plain create. The options are left with both flags
            // false.
            userScriptingOptions.ScriptDrops = true;
            this.DropScript = inSP.Script(userScriptingOptions);


            userScriptingOptions.IncludeIfNotExists = false;
            userScriptingOptions.ScriptDrops = false;
            this.CreateScript = inSP.Script(userScriptingOptions);

            if (IsWithEncryption)
            {
                string cs_replaced_sp_text = "";
                string packedsp_text = "";
                string delimiter = "";

                //create script is to be amended
                //replace the header. Add the keyword with encryption

                cs_replaced_sp_text = inSP.TextHeader.Trim();
                // The last two characters of the trimmed header choose which script lines to
                // rewrite, and a header shorter than two characters makes Substring throw. For the
                // header CREATE PROCEDURE p AS, the delimiter is AS and the packed text is CREATE
                // PROCEDURE p followed by the WITH ENCRYPTION AS clause.
                delimiter = cs_replaced_sp_text.Substring(cs_replaced_sp_text.Length - 2, 2);
                // The marker is cut from the end of the header and the encryption clause is put in
                // its place.
                packedsp_text = cs_replaced_sp_text.Substring(0, cs_replaced_sp_text.Length - 2) +
                                                           "\r\n\t WITH ENCRYPTION AS \r\n -- sp_addLogin \r\n ";
                // Only lines containing the delimiter are checked, and Replace changes them only
                // where the whole trimmed header appears verbatim. Every other line, and the drop
                // script, keep their text.
                for (existKeyWordPosition = 0; existKeyWordPosition < this.CreateScript.Count; existKeyWordPosition++)
                {
                    if (this.CreateScript[existKeyWordPosition].Contains(delimiter))
                    {
                        this.CreateScript[existKeyWordPosition] =
                                                        CreateScript[existKeyWordPosition].Replace(cs_replaced_sp_text, packedsp_text);
                    }
                }

            }
            userScriptingOptions.AppendToFile = append;

        }

        /// <summary>
        /// Same two-pass scripting as the encryption-aware constructor, without the header rewrite.
        /// </summary>
        public ScriptObject(StoredProcedure inSP, ScriptingOptions userScriptingOptions)
        {
            bool append = userScriptingOptions.AppendToFile;
            
            this.ObjectName = "[" + inSP.Schema + "].[" + inSP.Name + "]";
            this.ObjectType = "Procedure";
            this.ObjectCollectionName = "ProcedureName";

            userScriptingOptions.IncludeIfNotExists = true;
            userScriptingOptions.ScriptDrops = true;
            this.DropScript = inSP.Script(userScriptingOptions);


            userScriptingOptions.IncludeIfNotExists = false;
            userScriptingOptions.ScriptDrops = false;
            this.CreateScript = inSP.Script(userScriptingOptions);


            userScriptingOptions.AppendToFile = append;
        }

      
        public ScriptObject(User inUsr, ScriptingOptions userScriptingOptions)
        {
            bool append = userScriptingOptions.AppendToFile;

            //do not include schema, only the user name is required
            ObjectName = "[" + inUsr.Name + "]";

            ObjectType = "User";
            ObjectCollectionName = "UserName";

            userScriptingOptions.IncludeIfNotExists = true;
            userScriptingOptions.ScriptDrops = true;
            this.DropScript = inUsr.Script(userScriptingOptions);

            userScriptingOptions.IncludeIfNotExists = false;
            userScriptingOptions.ScriptDrops = false;
            this.CreateScript = inUsr.Script(userScriptingOptions);

            userScriptingOptions.AppendToFile = append;

        }

        /// <summary>
        /// Function names are bracketed without their schema, unlike procedures and tables.
        /// </summary>
        public ScriptObject(UserDefinedFunction inUdf, ScriptingOptions udfScriptingOptions)
        {
            bool append = udfScriptingOptions.AppendToFile;
            
            ObjectName = "[" + inUdf.Name + "]";
            ObjectType = "UserDefinedFunction";
            ObjectCollectionName = "FunctionName";

            udfScriptingOptions.IncludeIfNotExists = true;
            udfScriptingOptions.ScriptDrops = true;
            DropScript = inUdf.Script(udfScriptingOptions);

            udfScriptingOptions.IncludeIfNotExists = false;
            udfScriptingOptions.ScriptDrops = false;
            CreateScript = inUdf.Script(udfScriptingOptions);

            udfScriptingOptions.AppendToFile = append;
        }

        /// <summary>
        /// Indexes, foreign keys and default constraints follow the same two-pass pattern, and each
        /// is named by its own name only.
        /// </summary>
        public ScriptObject(Index idx, ScriptingOptions idxScriptingOptions)
        {
            bool append = idxScriptingOptions.AppendToFile;

            ObjectName = "[" + idx.Name + "]";
            ObjectType = "Indexes";
            ObjectCollectionName = "IndexName";

            idxScriptingOptions.IncludeIfNotExists = true;
            idxScriptingOptions.ScriptDrops = true;
            DropScript = idx.Script(idxScriptingOptions);

            idxScriptingOptions.IncludeIfNotExists = false;
            idxScriptingOptions.ScriptDrops = false;
            CreateScript = idx.Script(idxScriptingOptions);

            idxScriptingOptions.AppendToFile = append;
        }

        public ScriptObject(ForeignKey fk, ScriptingOptions fkScriptingOptions)
        {
            bool append = fkScriptingOptions.AppendToFile;

            ObjectName = "[" + fk.Name + "]";
            ObjectType = "ForeignKeys";
            ObjectCollectionName = "FKName";

            fkScriptingOptions.IncludeIfNotExists = true;
            fkScriptingOptions.ScriptDrops = true;
            DropScript = fk.Script(fkScriptingOptions);

            fkScriptingOptions.IncludeIfNotExists = false;
            fkScriptingOptions.ScriptDrops = false;
            CreateScript = fk.Script(fkScriptingOptions);

            fkScriptingOptions.AppendToFile = append;
        }

        public ScriptObject(DefaultConstraint dfc, ScriptingOptions dfcScriptingOptions)
        {
            bool append = dfcScriptingOptions.AppendToFile;

            ObjectName = "[" + dfc.Name + "]";
            ObjectType = "DefaultConstraint";
            ObjectCollectionName = "DFCName";

            dfcScriptingOptions.IncludeIfNotExists = true;
            dfcScriptingOptions.ScriptDrops = true;
            DropScript = dfc.Script(dfcScriptingOptions);

            dfcScriptingOptions.IncludeIfNotExists = false;
            dfcScriptingOptions.ScriptDrops = false;
            CreateScript = dfc.Script(dfcScriptingOptions);

            dfcScriptingOptions.AppendToFile = append;
        }

        /// <summary>
        /// Only CustomScript is set, so the writer emits just a CustomScript child. The reference
        /// is stored as given, so later changes to the collection show here.
        /// </summary>
        public ScriptObject(StringCollection inCustomScript)
        {
            this.ObjectName = "[CustomScript]";
            this.ObjectType = "Custom";
            this.ObjectCollectionName = "CustomScript";
            this.CustomScript = inCustomScript;
        }

        /// <summary>
        /// Null for objects whose constructor scripts no create, such as tables and custom scripts,
        /// and the writer tests for null before emitting.
        /// </summary>
        public StringCollection GetCreateScript
        {
            get { return this.CreateScript; }
        }

        public StringCollection GetDropScript
        {
            get { return this.DropScript; }
        }

        public StringCollection GetCustomScript
        {
            get { return this.CustomScript; }
            // The setter lets a custom script be attached to any scripted object after
            // construction.
            set { CustomScript = value; }
        }
    
    }
}
