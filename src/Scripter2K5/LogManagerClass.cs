using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;

namespace Scripter2K5
{
    /// <summary>
    /// Writes plain-text and HTML logs; one instance keeps the same text log file name for its
    /// whole life, so all messages from it go to one file per database.
    /// </summary>
    class LogManagerClass
    {
        private string fileName = "";
        private string fileNamePrefix = "";
        private string fileNameSuffix = "";
        public LogManagerClass()
        {
            // each time the class is created a new log file name is built
            // the suffix contains a date stamp and is therefore unique
            fileNamePrefix = "dbw2k5Scripter_";
            // The stamp has one-second resolution, so two instances made within the same second
            // for the same database share one log file and append to it.
            fileNameSuffix = "_" + DateTime.Now.ToString("ddMMyyyyHHmmss") + ".txt";
        }

        /// <summary>
        /// Returns 1 when the line was written and 0 on any failure; failures are shown to the user
        /// instead of thrown.
        /// </summary>
        public int updateErrorLog(string logMessage, string dbName, string errorLogFolderPath)
        {
            // Rebuilt on every call, so the folder prefix added below never stacks up across
            // calls.
            fileName = fileNamePrefix + dbName + fileNameSuffix;
            try
            {
                // select the folder for Error log
                // build the name of the log file and store to a class level variable defined for the log file name
                if (errorLogFolderPath == String.Empty)
                {
                    MessageBox.Show("Error in getting the Error log folder", "Error log updation error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return 0;
                }

                if (!Directory.Exists(errorLogFolderPath))
                {
                    // Missing folders are created so the first log write does not fail.
                    Directory.CreateDirectory(errorLogFolderPath);
                }

                // Example: folder "C:\Logs" and database "Sales" give
                // "C:\Logs\dbw2k5Scripter_Sales_<stamp>.txt".
                fileName = errorLogFolderPath + "\\" + fileName;

                // open a stream to the error log file name which build in the begining of the routine
                StreamWriter sw1 = new StreamWriter(fileName, true, System.Text.Encoding.Default);
                // Each entry is prefixed with the local long time only, so the date comes from the
                // file name.
                sw1.WriteLine(DateTime.Now.ToLongTimeString() + ":" + logMessage);
                sw1.Flush();
                // If WriteLine throws, the writer is not closed here and the file stays locked
                // until it is collected.
                sw1.Close();

                return 1;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error log updation Error", MessageBoxButtons.OK);
                return 0;
            }
        }

        /// <summary>
        /// All calls on one day append to the same .htm file, each adding a complete html document,
        /// so the file ends up holding several html blocks in a row.
        /// </summary>
        public int updateHTMLErrorLog(string errorLogFolderPath, string logReference, string htmlHeader ,string htmlDetails,string innerExceptionDetails)
        {
            try
            {
                // select the folder for Error log
                // build the name of the log file
                if (errorLogFolderPath == String.Empty)
                {
                    MessageBox.Show("Error in getting the Error log folder", "Error log updation error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return 0;
                }

                // Unlike the text log, this one does not create a missing folder; opening the
                // writer then throws and the catch returns 0.
                string currentDate = DateTime.Now.ToString("ddMMyyyy");

                string fileName = "dbw2k5_" + currentDate + ".htm";
                fileName = errorLogFolderPath + "\\" + fileName;

                // open a stream to the error log file name which build in the begining of the routine
                StreamWriter sw1 = new StreamWriter(fileName, true, System.Text.Encoding.Default);

                StringBuilder sb = new StringBuilder();

                sb.Append("<html><head><title></title></head><body><table border=1  bordercolor= #CCCCCC width=100% cellspacing=0 cellpadding=0 >");
                sb.Append("<tr><td width=50 >");
                
                sb.Append(System.Net.WebUtility.HtmlEncode(htmlHeader));

                // logReference is written without quotes or escaping, so a value with spaces or
                // ">" breaks the link and anchor markup.
                sb.Append("</td><td><a href=#");
                sb.Append(logReference);
                sb.Append(">");

                // The header, details and inner exception text are encoded, so they show as text.
                sb.Append(System.Net.WebUtility.HtmlEncode(htmlDetails));
                sb.Append("</a></td></tr>");

                sb.Append("<tr><td colspan=2>Details of Errors</td></tr>");
                sb.Append("<tr><td>");
                sb.Append(logReference);
                sb.Append("<a name=");
                sb.Append(logReference);
                sb.Append("></a></td><td>");

                // The inner exception text is preferred in the details row; htmlDetails is shown
                // only when there is none.
                if (!String.IsNullOrEmpty(innerExceptionDetails))
                {
                    sb.Append(System.Net.WebUtility.HtmlEncode(innerExceptionDetails));
                }
                else
                {
                    sb.Append(System.Net.WebUtility.HtmlEncode(htmlDetails));
                }

                sb.Append("</td></tr>");

                sb.Append("</table></body></html>");

                sw1.WriteLine(sb.ToString());
                sw1.Flush();
                sw1.Close();

                return 1;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error log updation Error", MessageBoxButtons.OK);
                return 0;
            }
        }

        /// <summary>
        /// Writes into the same daily .htm file as the error log, so metadata blocks and error
        /// blocks are interleaved in order of the calls.
        /// </summary>
        public int updateHTMLMetadata(string errorLogFolderPath, string logReference,  StringBuilder metadatStringBuilder )
        {
            try
            {
                // select the folder for Error log
                // build the name of the log file
                if (errorLogFolderPath == String.Empty)
                {
                    MessageBox.Show("Error in getting the Error log folder", "Error log updation error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return 0;
                }

                string currentDate = DateTime.Now.ToString("ddMMyyyy");

                string fileName = "dbw2k5_" + currentDate + ".htm";
                fileName = errorLogFolderPath + "\\" + fileName;

                // open a stream to the error log file name which build in the begining of the routine
                StreamWriter sw1 = new StreamWriter(fileName, true, System.Text.Encoding.Default);

                StringBuilder sb = new StringBuilder();

                sb.Append("<html><head><title></title></head><body><table border=1  bordercolor= #CCCCCC width=100% cellspacing=0 cellpadding=0 >");
                sb.Append("<tr><td width=50 >");

                sb.Append("Server and Database Details");

                sb.Append("</td><td><a href=#");
                sb.Append(logReference);
                sb.Append(">");

                // A null builder throws here and is reported through the catch block with a return
                // of 0.
                sb.Append(metadatStringBuilder.ToString());
                sb.Append("</a></td></tr>");

                sb.Append("</table></body></html>");

                sw1.WriteLine(sb.ToString());
                sw1.Flush();
                sw1.Close();

                return 1;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error log updation Error", MessageBoxButtons.OK);
                return 0;
            }
        }

        /// <summary>
        /// Lets the user pick a saved text log and opens it in Notepad; nothing happens when the
        /// dialog is cancelled.
        /// </summary>
        public void viewErrorLogs()
        {
            OpenFileDialog fileopenDlg = new OpenFileDialog();

            fileopenDlg.InitialDirectory = Application.StartupPath + "\\Logs";
            fileopenDlg.Filter = "Text files (*.txt)|*.txt";

            string currentDate = DateTime.Now.ToString("ddMMyyyy");
 
            // Only a suggested name in the dialog; the text logs written above use a different
            // prefix and stamp.
            string fileName = "dbw2k5_" + currentDate + ".txt";
            fileopenDlg.FileName = fileName;

            Process myProcess;
            if (fileopenDlg.ShowDialog() == DialogResult.OK)
            {
                myProcess = new Process();

                myProcess.StartInfo.FileName = "notepad.exe";
                myProcess.StartInfo.Arguments = fileopenDlg.FileName;
                myProcess.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                myProcess.StartInfo.UseShellExecute = false;
                myProcess.Start();
                // Close releases only this handle; Notepad keeps running on its own.
                myProcess.Close();
                myProcess = null;
            }
        }
    }
}
