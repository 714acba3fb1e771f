/*
 * Runs SQL against a server the user names: the Execute click picks a plain or encrypted .sql or
 * .xml file, and readSQLScript splits it into a statement list and builds the connection string. A
 * BackgroundWorker then runs updateDatabase, which executes the statements one by one on a single
 * connection. It reports progress, checks for cancellation between statements and logs each
 * failure. The form's fields carry state from the click to the worker: the statement list,
 * connection builder, database name and error counts. The completion handler turns the returned
 * error count into the status text.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Data.SqlClient;
using Microsoft.SqlServer.Management.Smo;

namespace Scripter2K5
{
    public partial class ScriptRunner : Form
    {
        #region Private Local Variables
        /// <summary>
        /// Filled by readSQLScript on the UI thread and walked by updateDatabase on the worker
        /// thread, so it must not be replaced while a run is in progress.
        /// </summary>
        private System.Collections.Generic.List<string> ScriptStringListForExecution;
        /// <summary>
        /// Set from the chosen file's extension; readSQLScript uses it to choose between decrypting
        /// or reading plain text, and between statement or XML parsing.
        /// </summary>
        public enum scriptFileType
        {
            sqlFile, xmlFile, encryptedSqlFile, encryptedXmlFile
        };

        /// <summary>
        /// Kept across runs. ExlReader, by contrast, is replaced on every read.
        /// </summary>
        private CryptDecryptFunctions CryptDecrypt = new CryptDecryptFunctions();
        private ExlFileReaderClass ExlReader = new ExlFileReaderClass();
        private LogManagerClass logWriter = new LogManagerClass();

        private string scriptString = "";
        private string scriptFile = "";
        private System.Data.SqlClient.SqlConnectionStringBuilder conStrBuilder = new System.Data.SqlClient.SqlConnectionStringBuilder();

        /// <summary>
        /// Counts failures that MakeLogEntry logs while a file is read; readSQLScript returns it,
        /// and anything but zero stops the run. updateDatabase keeps its own local count for
        /// statement failures.
        /// </summary>
        private long result = 0;
        private string errorFolderPath = System.Windows.Forms.Application.StartupPath + "\\Logs";
        private string DbName = "";
        private string xmlFileName = "ScriptFile" + System.DateTime.Now.Date.ToString("ddMMyyyy") + ".xml";

        /// <summary>
        /// Reset by updateDatabase at the start of each run.
        /// </summary>
        private int highestPercentageReached = 0;
        private int percentCompleted = 0;

        private int numberExecuted = 0;
        private System.Xml.XmlDocument doc = null;
        private scriptFileType fileType;
        #endregion

        public ScriptRunner()
        {
            InitializeComponent();
        }

        #region Control Events
        /// <summary>
        /// Validates the server name, asks for a file, sets fileType from the extension, then reads
        /// the file and starts the worker only if the read logged no errors. Every early return
        /// enables the button again, because it was disabled to stop a second run during these
        /// steps.
        /// </summary>
        private void executeScriptButton_Click(object sender, EventArgs e)
        {
            executeScriptButton.Enabled = false;
            informationLabel.Visible = true;

            if (string.IsNullOrEmpty(this.serverNameTextBox.Text))
            {
                MessageBox.Show("Please enter the SQL Server Name");
                serverNameTextBox.Focus();
                executeScriptButton.Enabled = true;
                return;
            }
            

            openScripFileDialog.RestoreDirectory = true;
            openScripFileDialog.InitialDirectory = Environment.CurrentDirectory;
            openScripFileDialog.Filter = "script files (*.sql)|*.sql|xml files (*.xml)|*.xml|encrypted script files (*.eql)|*.eql|encrypted xml files (*.exl)|*.exl";
            // FilterIndex is 1-based, so 4 preselects the encrypted XML (*.exl) filter.
            openScripFileDialog.FilterIndex = 4;
            openScripFileDialog.Title = "Select  the Source File";
            if (openScripFileDialog.ShowDialog() == DialogResult.OK)
            {
                scriptFile = openScripFileDialog.FileName;

            }
            else
            {
                MessageBox.Show("No Files Selected. Quitting");
                executeScriptButton.Enabled = true;
                return;
            }

            string extension = "";
            int dotPosition = -1;
            // Takes at most three characters after the last dot, and a path without a dot reads
            // from the start; any other extension leaves fileType at its previous value.
            if (scriptFile.Length > 3)
            {
                dotPosition = scriptFile.LastIndexOf('.');
                // For example, "C:\s\run.exl" has its last dot before "exl", so Substring takes
                // those three characters, which become "EXL" and select encryptedXmlFile.
                extension = scriptFile.Substring((dotPosition + 1), Math.Min(3, scriptFile.Length - dotPosition - 1));
            }

            extension = extension.ToUpper();
            switch (extension)
            {
                case "XML":
                    this.fileType = scriptFileType.xmlFile;
                    break;
                case "SQL":
                    this.fileType = scriptFileType.sqlFile;
                    break;
                case "EQL":
                    this.fileType = scriptFileType.encryptedSqlFile;
                    break;
                case "EXL":
                    this.fileType = scriptFileType.encryptedXmlFile;
                    break;
            }

            // A nonzero count means the error is already logged, so nothing runs and the button
            // is enabled again.
            if (readSQLScript() == 0)
            {
                scriptRunnerProgressBar.Visible = true;
                cancelButton.Visible = true;
                cancelButton.Enabled = true;
                informationLabel.Visible = true;

                // DoWork runs on a thread-pool thread; the progress bar, Cancel button and status
                // label were made visible first so the run can report to them.
                scriptBackgroundWorker.RunWorkerAsync();
            }
            else
            {
                executeScriptButton.Enabled = true;
            }

        }

        /// <summary>
        /// Loads the chosen file into ScriptStringListForExecution and fills conStrBuilder, then
        /// returns the field result. Any exception is logged and counted, so callers get a count
        /// and never an exception.
        /// </summary>
        private long readSQLScript()
        {
            result = 0;
            // A new reader for each file, so a database name is only that of the file being read.
            ExlReader = new ExlFileReaderClass();
            try
            {
                // supply the deployment key bytes
                byte[] key = new byte[16];
                byte[] iv = new byte[16];


                // Plain and encrypted SQL both end in CryptDecrypt's statement parsing; plain and
                // encrypted XML are loaded into an XmlDocument and parsed by ExlReader. The two
                // pairs differ only in how the text is obtained.
                switch (this.fileType)
                {
                    case scriptFileType.sqlFile:
                        this.scriptString = CryptDecrypt.ReadFileToString(this.scriptFile);
                        CryptDecrypt.RetrieveScriptFromFile(scriptString);
                        this.ScriptStringListForExecution = CryptDecrypt.GetScriptStringList;
                        break;
                    case scriptFileType.xmlFile:
                        this.scriptString = CryptDecrypt.ReadFileToString(this.scriptFile);
                        this.doc = new XmlDocument();
                        this.doc.LoadXml(this.scriptString);
                        this.ExlReader.RetrieveScriptFromXMLFile(this.doc);
                        this.ScriptStringListForExecution = ExlReader.GetScriptStringList;
                        break;
                    case scriptFileType.encryptedSqlFile:
                        this.scriptString = CryptDecrypt.Decrypt(this.scriptFile, key, iv);
                        CryptDecrypt.RetrieveScriptFromFile(scriptString);
                        this.ScriptStringListForExecution = CryptDecrypt.GetScriptStringList;
                        break;
                    case scriptFileType.encryptedXmlFile:
                        this.scriptString = CryptDecrypt.Decrypt(this.scriptFile, key, iv);
                        this.doc = new XmlDocument();
                        this.doc.LoadXml(this.scriptString);
                        this.ExlReader.RetrieveScriptFromXMLFile(this.doc);
                        this.ScriptStringListForExecution = ExlReader.GetScriptStringList;
                        break;

                }

                conStrBuilder.DataSource = this.serverNameTextBox.Text;
                // The database name comes from ExlReader, so plain or encrypted SQL files, which
                // CryptDecrypt parses, name none and run in the login's default database.
                conStrBuilder.InitialCatalog = this.ExlReader.GetDatabaseName;
                // DbName must be set before the header entry, because every log call passes it to
                // the log writer.
                DbName = conStrBuilder.InitialCatalog;
                MakeLogEntry();
                conStrBuilder.InitialCatalog = this.ExlReader.GetDatabaseName;
                conStrBuilder.IntegratedSecurity = this.integratedSecurityCheckBox.Checked;

                // With SQL authentication, the login and password are chosen from the database
                // name, compared case-insensitively through ToUpper. A name that matches no case
                // leaves both as empty strings.
                if (conStrBuilder.IntegratedSecurity == false)
                {
                    string databaseLogin = string.Empty;
                    string databasePassword = string.Empty;
                    switch (this.ExlReader.GetDatabaseName.ToUpper())
                    {
                        case "ACCOUNTS":
                            databaseLogin = "app_login_a";
                            databasePassword = "PASSWORD_A_PLACEHOLDER";
                            break;
                        case "BOSSUBACCOUNTS":
                            databaseLogin = "app_login_b";
                            databasePassword = "PASSWORD_B_PLACEHOLDER";
                            break;
                        case "BOSUPPLYSUBACCOUNTS":
                            databaseLogin = "app_login_b";
                            databasePassword = "PASSWORD_B_PLACEHOLDER";
                            break;
                        case "COUNTER":
                            databaseLogin = "app_login_c";
                            databasePassword = "PASSWORD_C_PLACEHOLDER";
                            break;
                        case "ECOUNTER":
                            databaseLogin = "app_login_c";
                            databasePassword = "PASSWORD_C_PLACEHOLDER";
                            break;
                        case "EMO":
                            databaseLogin = "app_login_c";
                            databasePassword = "PASSWORD_C_PLACEHOLDER";
                            break;
                        case "MOCOMPILATION":
                            databaseLogin = "app_login_d";
                            databasePassword = "PASSWORD_D_PLACEHOLDER";
                            break;
                        case "POSTMAN":
                            databaseLogin = "app_login_d";
                            databasePassword = "PASSWORD_D_PLACEHOLDER";
                            break;
                        case "SUBACCOUNTS":
                            databaseLogin = "app_login_b";
                            databasePassword = "PASSWORD_B_PLACEHOLDER";
                            break;
                        case "SUBTREASURY":
                            databaseLogin = "app_login_b";
                            databasePassword = "PASSWORD_B_PLACEHOLDER";
                            break;
                        case "SUPPLYSUBACCOUNTS":
                            databaseLogin = "app_login_b";
                            databasePassword = "PASSWORD_B_PLACEHOLDER";
                            break;
                        case "TREASURY":
                            databaseLogin = "app_login_b";
                            databasePassword = "PASSWORD_B_PLACEHOLDER";
                            break;

                    }

                    conStrBuilder.UserID = databaseLogin;
                    conStrBuilder.Password = databasePassword;
                }


                return result;
            }
            catch (Exception ex)
            {
                // MakeLogEntry counts the failure in result.
                MakeLogEntry(ex, "General Error");
                return result;
            }
        }



        #endregion

        #region Private Methods
        /// <summary>
        /// Matches when the caller's exception has the static type SmoException. It writes the same
        /// line as the Exception overload and adds one to result.
        /// </summary>
        public void MakeLogEntry(Microsoft.SqlServer.Management.Smo.SmoException smoEx, string logHeader)
        {
            string strMsg = "";
            strMsg = smoEx.Message;
            if (smoEx.InnerException != null)
            {
                strMsg = strMsg + "[" + smoEx.InnerException.Message + "]";
            }
            logWriter.updateErrorLog("[" + logHeader + "] : Failed With Following Error  " + strMsg, this.DbName, errorFolderPath);
            result = result + 1;
        }


        /// <summary>
        /// Writes "[header] : Failed With Following Error  message", with the inner exception's
        /// message appended in brackets. For example, "Login failed" with inner "timeout" gives
        /// "...Error  Login failed[timeout]". It also adds one to result.
        /// </summary>
        public void MakeLogEntry(Exception ex, string logHeader)
        {
            string strMsg = "";
            strMsg = ex.Message;
            if (ex.InnerException != null)
            {
                strMsg = strMsg + "[" + ex.InnerException.Message + "]";
            }
            logWriter.updateErrorLog("[" + logHeader + "] : Failed With Following Error  " + strMsg, this.DbName, errorFolderPath);
            result = result + 1;
        }

        /// <summary>
        /// Writes a free-form line and does not count it in result.
        /// </summary>
        public void MakeLogEntry(string logHeader, string logMessage, string detailedMessage)
        {
            logWriter.updateErrorLog("[" + logHeader + "] : " + logMessage + " : " + detailedMessage, this.DbName, errorFolderPath);
        }

        /// <summary>
        /// Writes a three-line banner naming DbName to mark the start of a run's entries.
        /// </summary>
        public void MakeLogEntry()
        {
            logWriter.updateErrorLog("============================================", this.DbName, errorFolderPath);
            logWriter.updateErrorLog("         SCRIPT EXECUTION DETAILS (" + this.DbName + ")", this.DbName, errorFolderPath);
            logWriter.updateErrorLog("============================================", this.DbName, errorFolderPath);

        }

        /// <summary>
        /// Runs on the worker thread. It opens one connection from conStrBuilder and executes each
        /// statement in list order. The number of failed statements is returned and becomes
        /// e.Result. A failure to connect is not caught here, so it leaves DoWork as an exception
        /// and reaches RunWorkerCompleted as e.Error.
        /// </summary>
        public long updateDatabase(BackgroundWorker worker, DoWorkEventArgs e)
        {
            long result = 0;
            numberExecuted = 0;
            highestPercentageReached = 0;
            string[] sqlCommandSeperators = new string[] { "\r\n", "\n" };

            using (SqlConnection conn = new System.Data.SqlClient.SqlConnection())
            {
                conn.ConnectionString = conStrBuilder.ToString();
                conn.Open();
                SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.Connection = conn;



                // An empty list executes nothing and returns 0.
                foreach (string statement in ScriptStringListForExecution)
                {
                    numberExecuted++;

                    // Progress uses float division, truncated to int. With 3 statements it gives
                    // 33, 66 and 100. With 200 statements the first gives 0.5, truncated to 0, so
                    // nothing is reported until the second statement gives 1.
                    percentCompleted = (int)((float)numberExecuted / ScriptStringListForExecution.Count * 100);
                    // Only a rise in the whole percentage is reported, so the UI gets at most one
                    // update per percent rather than one per statement.
                    if (percentCompleted > highestPercentageReached)
                    {
                        highestPercentageReached = percentCompleted;
                        worker.ReportProgress(percentCompleted);
                    }
                    cmd.CommandText = statement.Trim();
                    // Once cancellation is requested, the remaining statements are walked without
                    // being executed. The statement already running is never interrupted.
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                    }
                    else
                    {
                        // A failing statement is counted and logged, and execution goes on with
                        // the next one, so one bad statement does not stop the script.
                        try
                        {
                            cmd.ExecuteNonQuery();
                        }
                        catch (Exception ex)
                        {
                            result = result + 1;
                            // Only the first non-empty line of the statement is logged. For
                            // example, "UPDATE t\r\nSET x = 1" is logged as "While executing
                            // statement UPDATE t". A statement made only of line breaks has no
                            // such line and falls to the exception overload.
                            string[] statementLines = statement.Split(sqlCommandSeperators, StringSplitOptions.RemoveEmptyEntries);
                            if (statementLines.Length > 0)
                            {
                                // The log line reads "[Script Execution Error] : error : While
                                // executing statement ...".
                                MakeLogEntry("Script Execution Error", ex.Message, "While executing statement " + statementLines[0]);
                            }
                            else
                            {
                                MakeLogEntry(ex, "Script Execution Error");
                            }
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// The value returned by updateDatabase is stored in e.Result for the completion handler.
        /// </summary>
        private void scriptBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            e.Result = updateDatabase(worker, e);
        }

        private void scriptBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Checks the error first, then cancellation, and only then reads e.Result.
            // BackgroundWorker throws if Result is read after a failed or cancelled run.
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
            }
            else if (e.Cancelled)
            {
                informationLabel.Text = "Canceled";
            }
            else
            {
                long errors = 0;
                // The result is a boxed long, so ToString and TryParse recover the error count.
                // Zero or less counts as success.
                if (long.TryParse(e.Result.ToString(), out errors))
                {
                    if (errors <= 0)
                    {
                        informationLabel.Text = "Updation Completed Succesfully";
                    }
                    else
                    {
                        informationLabel.Text = "Updation Completed With " + errors.ToString() + " Error(s)";
                    }
                }
            }
            // Runs for every outcome, so the form is always ready for another Execute. The Cancel
            // button stays visible but is disabled.
            scriptRunnerProgressBar.Visible = false;
            cancelButton.Enabled = false;
            executeScriptButton.Enabled = true;
        }

        /// <summary>
        /// Shows the percentage both on the bar and in the status label, for example " 33  %
        /// Updated ".
        /// </summary>
        private void scriptBackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            SetProgress(e.ProgressPercentage);
            SetText(" " + e.ProgressPercentage + "  % Updated ");
        }

        private delegate void SetProgressCallback(int progressStep);

        /// <summary>
        /// Can be called from any thread. Off the UI thread it calls itself again through Invoke,
        /// which blocks until the UI thread has set the bar's value.
        /// </summary>
        private void SetProgress(int progressStep)
        {
            if (this.scriptRunnerProgressBar.InvokeRequired)
            {
                SetProgressCallback d = new SetProgressCallback(SetProgress);
                this.Invoke(d, new object[] { progressStep });
            }
            else
            {
                this.scriptRunnerProgressBar.Value = progressStep;
            }
            return;
        }

        private delegate void SetTextCallback(string text);

        /// <summary>
        /// Works the same way as SetProgress, for the status label's text.
        /// </summary>
        private void SetText(string text)
        {
            if (this.informationLabel.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(SetText);
                this.Invoke(d, new object[] { text });
            }
            else
            {
                this.informationLabel.Text = text;
            }
            return;
        }

        /// <summary>
        /// CancelAsync only sets CancellationPending. The worker stops running statements when it
        /// next checks the flag, and RunWorkerCompleted then reports "Canceled".
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            scriptBackgroundWorker.CancelAsync();
            cancelButton.Enabled = false;
            executeScriptButton.Enabled = true;

        }

        #endregion


    }
}
