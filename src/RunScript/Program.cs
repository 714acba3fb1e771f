using System;
using System.Windows.Forms;

namespace RunScript
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Visual styles must be enabled before any form is created, or the controls draw in
            // the classic style.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // This program's entry point is in RunScript, but the form it starts is in
            // Scripter2K5.
            Application.Run(new Scripter2K5.ScriptRunner());
        }
    }
}
