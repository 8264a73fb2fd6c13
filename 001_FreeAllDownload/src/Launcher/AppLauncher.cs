/*
 * Makes the application run as a single instance. RunApplication sets WinForms rendering defaults
 * and builds a named mutex from the assembly's simple name. If another process already holds that
 * mutex, it finds that process by name, sends the command line to its main window with
 * WM_COPYDATA, brings that window to the front and exits. Otherwise it shows a splash, runs the
 * main form and turns any exception that escapes into an error dialog. The other methods are thin
 * wrappers over framework calls that take and return object, and RunApplication casts the results
 * back.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using DVDVideoSoft.Utils;

namespace Launcher
{
    internal static class AppLauncher
    {
        /// <summary>
        /// Holds the named mutex for the life of the process. Keeping it in a static field keeps it
        /// reachable, so the first instance goes on owning the name while its form runs.
        /// </summary>
        private static object singleInstanceMutex;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunApplication()
        {
            bool created;

            // Both settings must be applied before any window is created, because WinForms rejects
            // SetCompatibleTextRenderingDefault after that.
            ApplyVisualStyles();
            SetTextRenderingMode(false);

            // The array from Environment.GetCommandLineArgs starts with the executable path, so
            // element 0 is sent along with the user arguments.
            string[] args = (string[])GetCommandArgs();

            var exe_s = (string)GetSimpleName(GetAssemblyName(GetExecutingAssembly()));
            // The mutex name is the assembly simple name plus a fixed suffix from the string
            // table, so each executable name gets its own lock.
            var mutex_name = (string)ConcatStrings(exe_s, LocalizedText.StringTable.GetString(48582));
            // The mutex is requested with initial ownership. created comes back false when another
            // process already holds that name, which marks this run as a second instance.
            singleInstanceMutex = new System.Threading.Mutex(true, mutex_name, out created);
            if (!created)
            {
                var hWnd = System.IntPtr.Zero;
                var processes = (System.Diagnostics.Process[])GetRunningProcesses();
                // Finds the first other process whose name matches the assembly name, ignoring
                // case. The loop stops at that match even if its main window handle is zero.
                for (var i = 0; i < processes.Length; ++i)
                {
                    var p = processes[i];
                    if (!TextEquals(ToLowerText(GetProcessName(p)), ToLowerText(exe_s)))
                    {
                        continue;
                    }

                    // Skips this process, which has the same name as the one it is looking for.
                    if (GetProcessId(p) == GetProcessId(GetCurrentProcess()))
                    {
                        continue;
                    }

                    hWnd = GetMainWindowHandle(p);
                    break;
                }

                // A zero handle means no process matched or the matched process has no main
                // window. In that case nothing is sent and this instance just exits.
                if (HandlesDiffer(hWnd, System.IntPtr.Zero))
                {
                    WinApi.COPYDATASTRUCT cds = new WinApi.COPYDATASTRUCT();

                    // The value 100 in dwData lets the receiving window tell this message apart
                    // from other WM_COPYDATA traffic.
                    cds.dwData = ToIntPtr(100);

                    string c = "";
                    // Each argument is followed by the same separator, so ["app.exe", "x"] becomes
                    // "app.exe" + sep + "x" + sep, ending with a separator.
                    foreach (var arg in args)
                    {
                        c += arg + LocalizedText.StringTable.GetString(48692);
                    }

                    byte[] d = (byte[])GetEncodedBytes(GetDefaultEncoding(), c);
                    int n = d.Length;
                    cds.lpData = c;
                    // The byte count is taken from Encoding.Default for the joined text, plus one.
                    cds.cbData = n + 1;
                    // SendMessage blocks until the running instance has handled the message, and
                    // only then is its window brought to the front.
                    WinApi.SendMessage(hWnd, (int)WinApi.WindowsMessages.WM_COPYDATA, 0, ref cds);
                    WinApi.SetForegroundWindow(hWnd);
                }

                // Leaves before the splash or main form are created, and no message loop is
                // running at this point.
                ExitApplication();
                return;
            }

            DVDVideoSoft.Utils.Splash s = null;

            // Any failure reading the splash image or showing the splash is swallowed and leaves s
            // null, so startup goes on without a splash. This is why the handlers below check for
            // null.
            try
            {
                var curassm = (System.IO.Stream)OpenManifestResource(GetTypeFromHandle(typeof(DVDVideoSoft.Resources.CommonData).TypeHandle).Assembly, LocalizedText.StringTable.GetString(48596));
                s = DVDVideoSoft.Utils.Splash.ShowSplash(exe_s, new System.Drawing.Bitmap(curassm));
            }
            catch (System.Exception)
            {
            }

            try
            {
                var main = new FreeAllDownload.Main();
                // The splash is handed to the main form before the message loop starts.
                main.SetSplash(s);
                RunMainForm(main);
            }
            catch (DVDVideoSoft.AppFxApi.CaughtAndHandledException)
            {
                // CaughtAndHandledException only closes the splash, and no dialog follows.
                if (null != s)
                {
                    CloseForm(s);
                }
            }
            catch (System.TypeLoadException exc)
            {
                // TypeLoadException must be caught ahead of System.Exception, from which it
                // derives. It is shown as a system error whose text joins the common system-error
                // title, a fixed string and the exception message.
                if (null != s)
                {
                    CloseForm(s);
                }

                var msg = (string)ConcatThreeStrings(GetSystemErrorTitle(), LocalizedText.StringTable.GetString(48686), GetExceptionMessage(exc));

                var form = new DVDVideoSoft.DialogForms.ShowRetCodeForm(DVDVideoSoft.Utils.Programs.GetHumanName(exe_s), msg,
                    DVDVideoSoft.DialogForms.ShowRetCodeForm.Mode.SystemError);
                SetFormIcon(form, FreeAllDownload.Properties.Resources.main_icon);
                form.ShowModal(null);
            }
            catch (System.Exception exc)
            {
                if (null != s)
                {
                    CloseForm(s);
                }

                // Every other exception is shown as an internal error, and the dialog also gets
                // the program page substring for this executable name.
                var form = new DVDVideoSoft.DialogForms.ShowRetCodeForm(DVDVideoSoft.Utils.Programs.GetHumanName(exe_s), (string)GetExceptionMessage(exc),
                    DVDVideoSoft.DialogForms.ShowRetCodeForm.Mode.InternalError);
                form.ProgramPageUrlSubstring = DVDVideoSoft.Utils.Programs.GetProgramPageUrlSubstring(exe_s);
                SetFormIcon(form, FreeAllDownload.Properties.Resources.main_icon);
                form.ShowModal(null);
            }
        }

        /// <summary>
        /// Each helper below wraps one framework call and takes and returns object where it can.
        /// NoInlining keeps each one a separate method, and callers cast the results back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ApplyVisualStyles()
        {
            Application.EnableVisualStyles();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTextRenderingMode(bool value)
        {
            Application.SetCompatibleTextRenderingDefault(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCommandArgs()
        {
            return Environment.GetCommandLineArgs();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetExecutingAssembly()
        {
            return System.Reflection.Assembly.GetExecutingAssembly();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAssemblyName(object obj)
        {
            return ((System.Reflection.Assembly)obj).GetName();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSimpleName(object obj)
        {
            return ((System.Reflection.AssemblyName)obj).Name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatStrings(object l, object r)
        {
            return ((string)l) + ((string)r);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Type GetTypeFromHandle(RuntimeTypeHandle handle)
        {
            return Type.GetTypeFromHandle(handle);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object OpenManifestResource(object assembly, object name)
        {
            return ((System.Reflection.Assembly)assembly).GetManifestResourceStream((string)name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunMainForm(object form)
        {
            System.Windows.Forms.Application.Run((System.Windows.Forms.Form)form);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CloseForm(object form)
        {
            ((System.Windows.Forms.Form)form).Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSystemErrorTitle()
        {
            return DVDVideoSoft.Resources.CommonData.SystemError;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetExceptionMessage(object exc)
        {
            return ((Exception)exc).Message;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatThreeStrings(object l, object m, object r)
        {
            return ((string)l) + ((string)m) + ((string)r);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFormIcon(object form, object icon)
        {
            ((System.Windows.Forms.Form)form).Icon = (System.Drawing.Icon)icon;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetRunningProcesses()
        {
            return System.Diagnostics.Process.GetProcesses();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetProcessName(object p)
        {
            return ((System.Diagnostics.Process)p).ProcessName;
        }

        /// <summary>
        /// Lowercases with the current culture. Both names pass through it before the exact Equals
        /// in TextEquals.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToLowerText(object s)
        {
            return ((string)s).ToLower();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool TextEquals(object l, object r)
        {
            return ((string)l).Equals((string)r);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetProcessId(object p)
        {
            return ((System.Diagnostics.Process)p).Id;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCurrentProcess()
        {
            return System.Diagnostics.Process.GetCurrentProcess();
        }

        /// <summary>
        /// Process.MainWindowHandle is IntPtr.Zero for a process with no main window, and
        /// HandlesDiffer then filters that case out.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IntPtr GetMainWindowHandle(object p)
        {
            return ((System.Diagnostics.Process)p).MainWindowHandle;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool HandlesDiffer(IntPtr l, IntPtr r)
        {
            return l != r;
        }

        /// <summary>
        /// Encoding.Default depends on the runtime and the system settings, so the byte count that
        /// is sent can differ between machines.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDefaultEncoding()
        {
            return Encoding.Default;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetEncodedBytes(object l, object r)
        {
            return ((System.Text.Encoding)l).GetBytes((string)r);
        }

        /// <summary>
        /// Widens the int to a pointer-sized value for the dwData field.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IntPtr ToIntPtr(int num)
        {
            return (IntPtr)num;
        }

        /// <summary>
        /// Application.Exit asks any message loops to stop and open forms to close. Here it runs
        /// before any message loop has started, and RunApplication returns right after it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ExitApplication()
        {
            Application.Exit();
        }
    }
}
