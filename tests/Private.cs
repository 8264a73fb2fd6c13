using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    // Reaches the private members of the forms under test, as their own event handlers do.
    static class Private
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

        public static T Field<T>(object target, string name) =>
            (T)target.GetType().GetField(name, All).GetValue(target);

        public static object Call(object target, string name, params object[] args) =>
            target.GetType().GetMethod(name, All).Invoke(target, args);
    }

    static class Ui
    {
        // Pumps the window messages until done() holds; fails the test when it does not within the given seconds.
        public static void WaitFor(Func<bool> done, int seconds = 30)
        {
            var clock = Stopwatch.StartNew();
            while (!done() && clock.Elapsed.TotalSeconds < seconds)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(done(), "timed out");
        }

        // A start without command-line options: the options read by an earlier test are dropped.
        public static global::FreeAllDownload.Main StartMain()
        {
            ((IDictionary<string, string>)typeof(global::FreeAllDownload.CommandLineHelper).GetField("cmdArgs", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            var main = new global::FreeAllDownload.Main();
            _ = main.Handle;
            return main;
        }
    }
}
