using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using BatchPDFPro;
using BatchPDFPro.Actors;
using BatchPDFPro.Utilities;
using TeltaDex;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace TeltaDex.Tests
{
    /// <summary>
    /// The program's main window, started once as Program.Main starts it, on one thread that pumps
    /// its messages. Tests run their steps on that thread through Run.
    /// </summary>
    internal static class App
    {
        static readonly BlockingCollection<Action> Work = new BlockingCollection<Action>();
        static readonly string Root = Path.Combine(Path.GetTempPath(), "teltadex-tests-" + Guid.NewGuid().ToString("N"));
        public static readonly string Output = Path.Combine(Root, "out");
        static MainForm _form;
        static bool _started;
        static volatile bool _stopped;

        public static MainForm Form
        {
            get { Start(); return _form; }
        }

        /// <summary>
        /// Not a static constructor: the window's thread reads these statics while the start waits.
        /// </summary>
        static void Start()
        {
            lock (Work)
            {
                if (_started) return;
                _started = true;
                Directory.CreateDirectory(Output);
                // The output folder comes from the saved history, as the program reads it at start.
                Directory.CreateDirectory(Helper.RoamingAppDataDirectory);
                File.WriteAllText(Path.Combine(Helper.RoamingAppDataDirectory, "OutputFolderHistory.xml"),
                    "<Sellanex><OutputFolderHistory><OutputFolder Default=\"true\">" + Output + "</OutputFolder></OutputFolderHistory></Sellanex>");
                var thread = new Thread(Loop) { IsBackground = true };
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                // The window is closed and its thread ended before the test domain unloads, so no
                // finalizer waits for the thread's hold on the display.
                AppDomain.CurrentDomain.DomainUnload += (sender, e) =>
                {
                    Post(() => _form.Dispose());
                    _stopped = true;
                    thread.Join(10000);
                };
                Post(() =>
                {
                    PdfSharpCore.Fonts.GlobalFontSettings.FontResolver = new PdfSharp.Gdi.SystemFontResolver();
                    _form = new MainForm();
                    _form.Show();
                    WaitUntil(() => _form.Visible);
                });
            }
        }

        static void Loop()
        {
            while (!_stopped)
            {
                Action action;
                if (Work.TryTake(out action, 10)) action();
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Runs the action on the window's thread and waits for it; its exception is thrown here.
        /// </summary>
        public static void Run(Action action)
        {
            Start();
            Post(action);
        }

        static void Post(Action action)
        {
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Work.Add(() =>
                {
                    try { action(); } catch (Exception ex) { error = ex; }
                    done.Set();
                });
                done.Wait();
            }
            if (error != null) throw new Exception(error.Message, error);
        }

        public static void WaitUntil(Func<bool> condition, int seconds = 180)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end) throw new TimeoutException();
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public static string NewFolder()
        {
            var folder = Path.Combine(Root, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// A private field of one of the program's objects, such as a page's control.
        /// </summary>
        public static T Field<T>(object owner, string name)
        {
            for (var type = owner.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
                if (field != null) return (T) field.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        /// <summary>
        /// Selects the page's tab, puts the files into the grid, runs beforeStart (on the window's
        /// thread, to set the page's controls) and presses Start; returns the Status column when
        /// the run is over.
        /// </summary>
        public static string[] RunPage(string pageName, string[] files, Action beforeStart = null)
        {
            var statuses = new List<string>();
            Run(() =>
            {
                var grid = Form.DataGrid;
                Form.GetPageByName(pageName);
                grid.RemoveAll();
                grid.AddItems(files);
                beforeStart?.Invoke();
                var finished = false;
                EventHandler<ProcessItemEventArgs> onFinished = (sender, e) => finished = true;
                VirtualActor.AllItemsFinished += onFinished;
                try
                {
                    Form.UpdateRibbon();
                    Form.CurrentPage.StartAction();
                    WaitUntil(() => finished && !Form.IsBusy);
                }
                finally
                {
                    VirtualActor.AllItemsFinished -= onFinished;
                }
                for (int i = 1; i < grid.RowsCount; i++)
                    statuses.Add((string) grid.Status.GetValueAt(i));
            });
            return statuses.ToArray();
        }

        /// <summary>
        /// The files and folders in the temporary folder, to find what a run leaves there.
        /// </summary>
        public static string[] TempEntries()
        {
            return Directory.GetFileSystemEntries(Path.GetTempPath());
        }

        const System.Reflection.BindingFlags AnyMember = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static |
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public;

        /// <summary>
        /// Calls a method of one of the program's objects, public or not, as the program's own code calls it.
        /// </summary>
        public static object Call(object owner, string name, params object[] args)
        {
            var types = Array.ConvertAll(args, a => a.GetType());
            for (var type = owner.GetType(); type != null; type = type.BaseType)
            {
                var method = type.GetMethod(name, AnyMember, null, types, null);
                if (method != null) return method.Invoke(owner, args);
            }
            throw new MissingMethodException(owner.GetType().Name, name);
        }

        /// <summary>
        /// The text of the last notification the program showed (Helper's notification window).
        /// </summary>
        public static string Notification()
        {
            var window = typeof(Helper).GetField("_notificationWindow", AnyMember).GetValue(null);
            return window == null ? null : Field<Dictionary<Control, string>>(window, "_texts")[Form];
        }

        /// <summary>
        /// A left click on a cell of the grid, as the mouse gives it.
        /// </summary>
        public static void ClickCell(SourceGrid.Grid grid, int row, int column)
        {
            var rect = (System.Drawing.Rectangle) Call(grid, "GetCellRectangle", new SourceGrid.Position(row, column));
            var args = new MouseEventArgs(MouseButtons.Left, 1, rect.X + 2, rect.Y + 2, 0);
            Call(grid, "OnMouseDown", args);
            Call(grid, "OnMouseUp", args);
        }

        /// <summary>
        /// Answers the next window that opens over the main one (a dialog the run shows), on the
        /// window's thread; call it on that thread, e.g. in RunPage's beforeStart.
        /// </summary>
        public static void AnswerNextDialog(Action<Form> answer)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form == _form || !form.Visible || !form.Modal) continue;
                    timer.Dispose();
                    answer(form);
                    return;
                }
            };
            timer.Start();
        }
    }
}
