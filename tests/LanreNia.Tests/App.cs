using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LanreNia;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("LanreNia.Tests.ByName", "LanreNia.Tests")]
[assembly: TestCaseOrderer("LanreNia.Tests.ByName", "LanreNia.Tests")]

namespace LanreNia.Tests
{
    /// <summary>
    /// Test classes and tests run in the order of their names, the same on every machine (they
    /// share one running program).
    /// </summary>
    public class ByName : ITestCollectionOrderer, ITestCaseOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
            => testCollections.OrderBy(x => x.DisplayName, StringComparer.Ordinal);

        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
            => testCases.OrderBy(x => x.DisplayName, StringComparer.Ordinal);
    }

    /// <summary>Each test starts on the program as it started (App.Reset).</summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal class ResetProgramAttribute : BeforeAfterTestAttribute
    {
        public override void Before(MethodInfo methodUnderTest) => App.Reset();
    }

    /// <summary>
    /// The program as Program.Main starts it (FormGraph, shown), shared by all tests, with
    /// reflection helpers to reach the handlers a user's click or key runs.
    /// </summary>
    internal static class App
    {
        private static FormGraph gForm;
        private static System.Drawing.Size gFormSize;

        public static FormGraph Form
        {
            get
            {
                if (gForm == null || gForm.IsDisposed)
                {
                    gForm = new FormGraph();
                    gForm.Show();
                    gFormSize = gForm.Size;
                    Pump();
                }
                return gForm;
            }
        }

        public static GraphCanvas Canvas => (GraphCanvas)Get(Form, "graphCanvas");

        /// <summary>A private field's value.</summary>
        public static object Get(object Target, string Name)
        {
            for (Type t = Target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(Name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null) { return f.GetValue(Target); }
            }
            throw new MissingFieldException(Target.GetType().Name, Name);
        }

        /// <summary>Calls a method (any access) by name and argument count.</summary>
        public static object Call(object Target, string Name, params object[] Args)
        {
            MethodInfo m = Target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .First(x => x.Name == Name && x.GetParameters().Length == Args.Length
                    && x.GetParameters().Select((p, i) => Args[i] == null || p.ParameterType.IsInstanceOfType(Args[i])).All(ok => ok));
            object r = m.Invoke(Target, Args);
            Pump();
            return r;
        }

        /// <summary>
        /// Puts the running program back as it started: no mode, no graph (each closed through the
        /// canvas's own remove path, which unlike remove-all takes image panels too), no message (closed
        /// by its OK), the window at its first size.
        /// </summary>
        public static void Reset()
        {
            if (gForm == null || gForm.IsDisposed) { return; }
            gForm.WindowState = FormWindowState.Normal;
            gForm.Size = gFormSize;
            Call(Canvas, "CancelMenu", (object)null);
            for (int i = Panels.Count - 1; i >= 0; i--) { Call(Canvas, "Remove", i); }
            Call(Get(Canvas, "gMessage"), "OnOkClick", null, EventArgs.Empty);
        }

        /// <summary>Removes every graph, as App Syncro's RemoveAll command does.</summary>
        public static void RemoveAll()
        {
            Call(Canvas, "OnRemoteRemoveAll", null, EventArgs.Empty);
        }

        /// <summary>Graphs from CSV text, through ReadFile as File > Open does.</summary>
        public static void Load(string Csv)
        {
            string File_ = Path.Combine(NewFolder(), "a.csv");
            File.WriteAllText(File_, Csv, System.Text.Encoding.ASCII);
            Assert.True((bool)Call(Canvas, "ReadFile", (object)new string[] { File_ }));
        }

        /// <summary>The title panels on the canvas.</summary>
        public static System.Collections.Generic.List<BradeRo.TitlePanel> Titles => (System.Collections.Generic.List<BradeRo.TitlePanel>)Get(Canvas, "gTitlePanel");

        /// <summary>The graph panels on the canvas.</summary>
        public static System.Collections.Generic.List<GraphPanel> Panels => (System.Collections.Generic.List<GraphPanel>)Get(Canvas, "gGraphPanel");

        /// <summary>Lets queued window messages and timers run.</summary>
        public static void Pump(int Milliseconds = 30)
        {
            DateTime End = DateTime.Now.AddMilliseconds(Milliseconds);
            do { Application.DoEvents(); System.Threading.Thread.Sleep(5); } while (DateTime.Now < End);
        }

        /// <summary>A new empty folder for a test's files.</summary>
        public static string NewFolder()
        {
            string Dir = Path.Combine(Path.GetTempPath(), "LanreNiaTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            return Dir;
        }
    }
}
