using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Lorledor.Tests
{
    // Finds the forms' controls by name, and catches the message boxes that they open.
    public static class UiHelper
    {
        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        // Runs step from the message loop once it runs again, e.g. inside a modal dialog.
        public static void Later(Action step)
        {
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                timer.Dispose();
                step();
            };
            timer.Start();
        }

        // Runs action on this thread; each message box it opens is recorded and answered.
        public static List<string> CatchBoxes(Action action, DialogResult answer = DialogResult.OK)
        {
            List<string> texts = new List<string>();
            using (Timer timer = new Timer { Interval = 30 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                    {
                        texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                        box.DialogResult = answer;
                    }
                };
                timer.Start();
                action();
            }
            return texts;
        }
    }
}
