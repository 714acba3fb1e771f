using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Scripter2K5.Tests
{
    /// <summary>
    /// Answers the modal windows that an action opens on this thread, as a user would: a file
    /// dialog gets the file and Open (or Cancel when there is no file), a message box is closed
    /// and its text kept. Message box texts are read from Mono's MessageBox form.
    /// </summary>
    static class Dialogs
    {
        public static List<string> Answer(Form owner, string file, Action action)
        {
            List<string> messages = new List<string>();
            HashSet<Form> answered = new HashSet<Form>();
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f != owner && answered.Add(f)).ToList())
                {
                    FieldInfo text = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (text != null)
                    {
                        messages.Add((string)text.GetValue(dialog));
                        dialog.Close();
                    }
                    else
                    {
                        dialog.ActiveControl.Text = file;
                        Buttons(dialog).First(b => b.Text.Replace("&", "") == (file == null ? "Cancel" : "Open")).PerformClick();
                    }
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }
            return messages;
        }

        static IEnumerable<Button> Buttons(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => Buttons(c).Concat(c is Button ? new[] { (Button)c } : new Button[0]));
        }
    }
}
