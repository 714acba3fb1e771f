/*
 * Drives the ScriptRunner form from end to end against stubs/sqlserver.py, which listens on a
 * loopback port. Each test gets a new server process, form, script folder and table name. Private
 * members are reached by reflection: Execute types the server name, clicks Execute and answers the
 * file dialog, and WaitForRun pumps messages until the BackgroundWorker is done. Results are read
 * from the information label, the log files and the server's data folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Scripter2K5;
using Xunit;

namespace Scripter2K5.Tests
{
    /// <summary>
    /// Starts stubs/sqlserver.py on a free port with its own data folder, and stops it.
    /// </summary>
    public sealed class StandInServer : IDisposable
    {
        readonly Process process;
        public readonly string DataFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        public readonly string ServerName;

        public StandInServer()
        {
            // Binding port 0 lets the system pick a free port, which is read and then released for
            // the server to take.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binary's folder until one holds stubs/sqlserver.py.
            while (!File.Exists(Path.Combine(folder, "stubs", "sqlserver.py")))
            {
                folder = Path.GetDirectoryName(folder.TrimEnd(Path.DirectorySeparatorChar));
            }
            process = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(folder, "stubs", "sqlserver.py") + "\" --port " + port + " --data \"" + DataFolder + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            // Waits for the first line the server writes to standard output before any test
            // connects.
            process.StandardOutput.ReadLine();
            // The "host,port" form is how SQL Server client names give a port.
            ServerName = "127.0.0.1," + port;
        }

        public void Dispose()
        {
            // The process must exit before its data folder can be deleted.
            process.Kill();
            process.WaitForExit();
            Directory.Delete(DataFolder, true);
        }
    }

    public class ScriptRunnerTests : IDisposable
    {
        readonly StandInServer server = new StandInServer();
        readonly ScriptRunner form = new ScriptRunner();
        readonly string scriptFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        readonly string table = "Item" + Guid.NewGuid().ToString("N");

        public ScriptRunnerTests()
        {
            // The folder must exist first, because the log path set next lies inside it.
            Directory.CreateDirectory(scriptFolder);
            // The log goes to Logs beside the program; the test host's folder is not the test's.
            typeof(ScriptRunner).GetField("errorFolderPath", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, Path.Combine(scriptFolder, "Logs"));
            // Showing the form creates its controls' handles, which the dialogs and the worker's
            // events on this thread need.
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
            server.Dispose();
            Directory.Delete(scriptFolder, true);
        }

        /// <summary>
        /// Reads a private instance field of the form by name.
        /// </summary>
        T Member<T>(string name)
        {
            return (T)typeof(ScriptRunner).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        object Call(string method, params object[] arguments)
        {
            return typeof(ScriptRunner).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, arguments);
        }

        /// <summary>
        /// Writes the script, encrypted for .eql and .exl, and returns its path.
        /// </summary>
        string Write(string extension, string script)
        {
            string file = Path.Combine(scriptFolder, Guid.NewGuid().ToString("N") + extension);
            File.WriteAllText(file, script);
            // ".eql" and ".exl" start with ".e". The ciphertext goes to a .tmp file and is copied
            // back over the original name, so the extension the form goes by stays the same; the
            // .tmp file is removed with scriptFolder.
            if (extension.StartsWith(".e"))
            {
                new CryptDecryptFunctions().Encrypt(file, file + ".tmp");
                File.Copy(file + ".tmp", file, true);
            }
            return file;
        }

        /// <summary>
        /// Types the server name, clicks Execute and picks the file; returns the messages shown.
        /// </summary>
        List<string> Execute(string file, string serverName = null)
        {
            // null uses this server; "" lets a test leave the name empty.
            Member<TextBox>("serverNameTextBox").Text = serverName ?? server.ServerName;
            // The form is passed as owner so that the Dialogs timer does not close the main
            // window.
            return Dialogs.Answer(form, file, () => Call("executeScriptButton_Click", this, EventArgs.Empty));
        }

        /// <summary>
        /// Lets the form's background run finish, as the program's message loop would.
        /// </summary>
        string WaitForRun()
        {
            BackgroundWorker worker = Member<BackgroundWorker>("scriptBackgroundWorker");
            Exception thrown = null;
            // Exceptions raised on this thread while DoEvents runs the worker's completion handler
            // arrive through Application.ThreadException; the first is kept and must be null.
            ThreadExceptionEventHandler handler = (sender, e) => thrown = thrown ?? e.Exception;
            Application.ThreadException += handler;
            Stopwatch watch = Stopwatch.StartNew();
            // The wait gives up after 30 seconds, and the assertions below then fail if the run
            // has not finished.
            while (worker.IsBusy && watch.Elapsed.TotalSeconds < 30)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Application.ThreadException -= handler;
            Assert.Null(thrown);
            Assert.False(worker.IsBusy);
            Assert.True(Member<Button>("executeScriptButton").Enabled);
            return Member<Label>("informationLabel").Text;
        }

        string Log()
        {
            // All .txt logs are joined so one Contains covers every file.
            return string.Join("\n", Directory.GetFiles(Path.Combine(scriptFolder, "Logs"), "*.txt").Select(File.ReadAllText));
        }

        [Theory]
        [InlineData(".sql")]
        [InlineData(".eql")]
        public void SqlScriptRunsItsBatchesAndLogsTheFailedOne(string extension)
        {
            // Traced: four batches run; the second INSERT of Id 1 breaks the primary key, and the
            // others succeed, so exactly one error is expected. An empty list means no message box
            // appeared.
            Assert.Empty(Execute(Write(extension, "CREATE TABLE " + table + " (Id int PRIMARY KEY)\r\nGO\r\nINSERT INTO " + table + " VALUES (1)\r\nGO\r\n"
                + "INSERT INTO " + table + " VALUES (1)\r\nGO\r\nINSERT INTO " + table + " VALUES (2)\r\n")));
            Button cancel = Member<Button>("cancelButton");
            // Read right after the click, while the run is still active; after WaitForRun the
            // button must be disabled again.
            bool cancelShown = cancel.Visible && cancel.Enabled;

            Assert.Equal("Updation Completed With 1 Error(s)", WaitForRun());
            Assert.True(cancelShown);
            Assert.False(cancel.Enabled);
            Assert.Contains("[Script Execution Error] : UNIQUE constraint failed: " + table + ".Id", Log());
            Assert.Contains(" : While executing statement INSERT INTO " + table + " VALUES (1)", Log());
            // The server's master data file has been written, so statements reached it.
            Assert.NotEqual(0, new FileInfo(Path.Combine(server.DataFolder, "master.sqlite")).Length);
            // Mono draws no text in a label with a 3D border under 16 pixels high.
            Label label = Member<Label>("informationLabel");
            Assert.InRange(label.Height, 16, Member<TextBox>("serverNameTextBox").Top - label.Top);
        }

        [Theory]
        [InlineData(".xml")]
        [InlineData(".exl")]
        public void XmlScriptRunsInItsDatabase(string extension)
        {
            // ExampleXml names Accounts, so its table is created there.
            Execute(Write(extension, ScriptFileTests.ExampleXml));
            Assert.Equal("Updation Completed Succesfully", WaitForRun());

            // Later runs from the same window: the table is there in Accounts only.
            string insert = "<Custom><CustomScript Script1=\"INSERT INTO Customer VALUES (3, 'Cy')\" /></Custom></DatabaseObjects>";
            // Runs a second XML file naming Accounts; the insert of row 3 succeeds only if
            // Customer exists there.
            Execute(Write(extension, "<DatabaseObjects DatabaseName=\"Accounts\">" + insert));
            Assert.Equal("Updation Completed Succesfully", WaitForRun());
            // A SQL file names no database, so it does not run in the last XML file's.
            Execute(Write(extension == ".xml" ? ".sql" : ".eql", "INSERT INTO Customer VALUES (4, 'Di')"));
            // Customer is not in the database a SQL file runs in, so the insert fails once.
            Assert.Equal("Updation Completed With 1 Error(s)", WaitForRun());
            Execute(Write(extension, "<DatabaseObjects DatabaseName=\"Counter\">" + insert));
            // Counter has no Customer table, so the insert fails once.
            Assert.Equal("Updation Completed With 1 Error(s)", WaitForRun());
        }

        [Fact]
        public void CancelledRunSendsNoStatement()
        {
            Member<TextBox>("serverNameTextBox").Text = server.ServerName;
            // Setting scriptFile skips the dialog. readSQLScript returns its error count, 0 here.
            typeof(ScriptRunner).GetField("scriptFile", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, Write(".sql", "CREATE TABLE " + table + " (Id int)"));
            Assert.Equal(0L, Call("readSQLScript"));
            // Cancel comes before the work starts, so updateDatabase, called directly on this
            // thread, must stop before sending the CREATE TABLE.
            Call("cancelButton_Click", this, EventArgs.Empty);

            BackgroundWorker worker = Member<BackgroundWorker>("scriptBackgroundWorker");
            DoWorkEventArgs e = new DoWorkEventArgs(null);
            form.updateDatabase(worker, e);
            // e.Cancel as set by updateDatabase is passed on, as the worker would.
            Call("scriptBackgroundWorker_RunWorkerCompleted", worker, new RunWorkerCompletedEventArgs(null, null, e.Cancel));

            Assert.Equal("Canceled", Member<Label>("informationLabel").Text);
            // A zero-length master file shows that nothing reached the server.
            Assert.Equal(0, new FileInfo(Path.Combine(server.DataFolder, "master.sqlite")).Length);
        }

        [Fact]
        public void UnreadableFileIsLoggedAndNothingRuns()
        {
            // The root element is never closed, so the file cannot be loaded and no run starts.
            Execute(Write(".xml", "<DatabaseObjects DatabaseName=\"Accounts\">"));

            Assert.False(Member<BackgroundWorker>("scriptBackgroundWorker").IsBusy);
            Assert.True(Member<Button>("executeScriptButton").Enabled);
            Assert.Contains("[General Error] : Failed With Following Error", Log());
            // One failure counts once.
            Assert.Equal(1L, Call("readSQLScript"));
        }

        [Fact]
        public void ExecuteNeedsAServerNameAndAFile()
        {
            // An empty server name stops at the first check and leaves the button enabled.
            Assert.Equal(new[] { "Please enter the SQL Server Name" }, Execute(null, ""));
            Assert.True(Member<Button>("executeScriptButton").Enabled);

            // With no file, Dialogs presses Cancel; the run is abandoned and scriptFile stays "".
            Assert.Equal(new[] { "No Files Selected. Quitting" }, Execute(null));
            Assert.True(Member<Button>("executeScriptButton").Enabled);
            Assert.Equal("", Member<string>("scriptFile"));
        }
    }
}
