using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The program keeps its settings, the open document and its editors in static fields.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SentenceMarkup.Tests
{
    /// <summary>
    /// A fresh folder per test, holding copies of the example files and the user's settings
    /// folder, and the way into the program's private members.
    /// </summary>
    static class TestEnv
    {
        public static readonly string Examples = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../examples"));
        public static readonly string Exe = Path.Combine(AppContext.BaseDirectory, "SentenceMarkup.exe");
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// A new folder with the example files; the program's settings folder points into it and
        /// holds the example settings unless withSettings is false.
        /// </summary>
        public static string NewFolder(bool withSettings = true)
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                f.Dispose();
            Globalno.editForms.Clear();
            LinkSearchForm.g_LinkSearchForm = null;
            ChunkSearchForm.g_ChunkSearchForm = null;
            string dir = Path.Combine(Path.GetTempPath(), "sm-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "config"));
            foreach (string f in Directory.GetFiles(Examples))
                File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(dir, "config"));
            if (withSettings)
                File.Copy(Path.Combine(Examples, "settings.xml"), Path.Combine(dir, "config", "SentenceMarkupSettings2.xml"));
            return dir;
        }

        /// <summary>
        /// The main window as the program starts it, with a document of the folder opened.
        /// </summary>
        public static MainForm Start(string dir, string document)
        {
            MainForm mf = new MainForm();
            mf.Show();
            if (document != null)
                mf.OpenDocument(Path.Combine(dir, document));
            return mf;
        }

        public static object Call(object o, string method, params object[] args)
        {
            Type t = o as Type ?? o.GetType();
            MethodInfo m = t.GetMethods(Any).Single(x => x.Name == method && x.GetParameters().Length == args.Length);
            try { return m.Invoke(o is Type ? null : o, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        public static T Get<T>(object o, string field)
        {
            return (T)o.GetType().GetField(field, Any).GetValue(o);
        }

        public static void Set(object o, string field, object value)
        {
            o.GetType().GetField(field, Any).SetValue(o, value);
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }
    }

    /// <summary>
    /// Answers the modal dialogs that open while it is alive, in order, the newest dialog first.
    /// A dialog with no answer left is cancelled. An answer runs after the timer's tick, so that
    /// a dialog it opens is answered too; what an answer throws is thrown again by Dispose.
    /// </summary>
    sealed class Dialogs : IDisposable
    {
        readonly Queue<Action<Form>> answers;
        readonly Timer timer = new Timer { Interval = 30 };
        readonly HashSet<Form> answering = new HashSet<Form>();
        Exception failure;
        public readonly List<string> Captions = new List<string>();

        public Dialogs(params Action<Form>[] answers_)
        {
            answers = new Queue<Action<Form>>(answers_);
            timer.Tick += Tick;
            timer.Start();
        }

        void Tick(object sender, EventArgs e)
        {
            Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
            if (dialog == null || answering.Contains(dialog))
                return;
            Captions.Add(dialog.Text);
            Action<Form> answer = answers.Count > 0 ? answers.Dequeue() : Press(DialogResult.Cancel);
            answering.Add(dialog);
            dialog.BeginInvoke((MethodInvoker)delegate
            {
                try { answer(dialog); }
                catch (Exception ex) { failure = failure ?? ex; dialog.DialogResult = DialogResult.Cancel; }
                answering.Remove(dialog);
            });
        }

        public void Dispose()
        {
            timer.Stop();
            timer.Dispose();
            if (failure != null)
                throw failure;
        }

        public static Action<Form> Press(DialogResult result)
        {
            return f => f.DialogResult = result;
        }

        /// <summary>
        /// Types the path into a file dialog and presses its Open or Save button.
        /// </summary>
        public static Action<Form> ChooseFile(string path)
        {
            return f =>
            {
                // Lets the dialog finish reading the folder first: it fills its file list from
                // another thread, and a click before that can deadlock Mono's dialog.
                for (System.Diagnostics.Stopwatch w = System.Diagnostics.Stopwatch.StartNew(); w.ElapsedMilliseconds < 500; System.Threading.Thread.Sleep(10))
                    Application.DoEvents();
                List<Control> all = new List<Control>();
                Action<Control> walk = null;
                walk = c => { foreach (Control x in c.Controls) { all.Add(x); walk(x); } };
                walk(f);
                all.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                all.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
            };
        }
    }
}
