using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The forms share one display and global_var is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DorsaTra.Tests
{
    /// <summary>
    /// Answers the modal windows that open while an action runs: a Windows Forms timer reads and
    /// closes each message box, and hands every other form, once, to respond.
    /// </summary>
    static class Ui
    {
        public static List<string> Run(Action action, Action<Form> respond = null)
        {
            List<string> messages = new List<string>();
            HashSet<Form> seen = new HashSet<Form>();
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList())
                    {
                        if (form.GetType().Name == "MessageBoxForm")
                        {
                            messages.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
                            form.Close();
                        }
                        else if (respond != null && seen.Add(form))
                        {
                            respond(form);
                        }
                    }
                };
                timer.Start();
                action();
            }
            return messages;
        }

        public static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }
    }
}
