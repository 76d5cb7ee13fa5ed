using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Example
{
    /// <summary>
    /// Answers the dialogs that a job opens, in whichever thread it opens them, as the user at PCM600
    /// would: a message box with the button named by the answer (else OK, else its first button), a file
    /// dialog with the given file name (else the one it proposes) and its own Open or Save button. Each
    /// answer is written to the output.
    /// </summary>
    public sealed class DialogAnswerer : IDisposable
    {
        private readonly TextWriter output;
        private readonly string answer;
        private readonly string fileName;
        private readonly List<Form> answered = new List<Form>();
        private readonly Thread watcher;
        private volatile bool stopped;

        public DialogAnswerer(TextWriter output, string answer, string fileName)
        {
            this.output = output;
            this.answer = answer;
            this.fileName = fileName;
            watcher = new Thread(Watch);
            watcher.IsBackground = true;
            watcher.Start();
        }

        public void Dispose()
        {
            stopped = true;
            watcher.Join();
        }

        private void Watch()
        {
            while (!stopped)
            {
                Thread.Sleep(100);
                foreach (Form form in new ArrayList(Application.OpenForms))
                {
                    if (form.Modal && form.IsHandleCreated && !answered.Contains(form))
                    {
                        answered.Add(form);
                        form.BeginInvoke((MethodInvoker)delegate { Answer(form); });
                    }
                }
            }
        }

        private void Answer(Form form)
        {
            List<Control> controls = new List<Control>();
            Collect(form, controls);
            ComboBox fileNameBox = (ComboBox)controls.FindLast(control => control.GetType() == typeof(ComboBox));
            if (fileNameBox != null && fileName != null)
                fileNameBox.Text = fileName;

            Button button = null;
            foreach (string text in new string[] { answer, "OK", "Open", "Save" })
                button = button ?? (Button)controls.Find(control => control is Button && control.Text.Replace("&", "") == text);
            button = button ?? (Button)controls.Find(control => control is Button);
            output.WriteLine("[" + form.Text + "] " + (fileNameBox != null ? fileNameBox.Text + " " : "") + button.Text);
            button.PerformClick();
        }

        private static void Collect(Control parent, List<Control> controls)
        {
            foreach (Control control in parent.Controls)
            {
                controls.Add(control);
                Collect(control, controls);
            }
        }
    }
}
