/*
 * Starts the desktop program as a single instance, guarded by a named system mutex built from the
 * assembly's short name. The first instance shows a splash from an embedded bitmap, builds the
 * main form, may hand it a URL from the command line, runs the message loop, and turns a startup
 * exception into an error dialog after closing the splash. A later instance looks for another
 * running process with the same name, sends it its own arguments in a Windows copy-data message,
 * brings that window forward and exits. The small wrappers below each forward to one framework
 * call and are what StartApplication uses.
 */
namespace Launcher
{
    internal static class ApplicationStarter
    {
        /// <summary>
        /// Passed as the message id to SendMessage together with a COPYDATASTRUCT when a second
        /// instance forwards its arguments.
        /// </summary>
        private const int WmCopyData = 74;

        /// <summary>
        /// Holds the named mutex in a static field, so it stays reachable for the life of the
        /// process and other launches keep seeing it as taken.
        /// </summary>
        private static object s_instanceMutex;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void StartApplication()
        {
            nint crashHandler = default;
            DVDVideoSoft.Utils.SystemHelper.createCrashHandler(ref crashHandler);
            // Visual styles and the text rendering default are set before any form exists, because
            // WinForms rejects SetCompatibleTextRenderingDefault once a window has been created.
            EnableVisualStyles();
            SetCompatibleTextRendering(false);
            RunStartupTasks();

            // The first element is the executable path, so real arguments start at index 1.
            string[] args = (string[])GetCommandLineArgs();
            string programName = (string)GetAssemblyShortName(GetAssemblyName(GetExecutingAssembly()));
            DVDVideoSoft.Utils.Splash splash = null;
            // The mutex name is the assembly short name plus a fixed suffix from the string table,
            // so every copy of the same executable competes for the same mutex.
            string mutexName = (string)ConcatTwoStrings(programName, StringTable.GetString(50208));
            bool createdNew;
            // The constructor asks for initial ownership, and createdNew is true only in the
            // process that created the named mutex; every later launch gets false and takes the
            // forwarding path below.
            s_instanceMutex = new System.Threading.Mutex(true, mutexName, out createdNew);

            if (createdNew)
            {
                try
                {
                    // The splash bitmap is read from a manifest resource in the assembly that
                    // holds CommonData. Any failure is swallowed, which leaves splash null, and
                    // the null checks in the catch blocks below rely on that.
                    splash = DVDVideoSoft.Utils.Splash.ShowSplash(programName, new System.Drawing.Bitmap((System.IO.Stream)GetManifestResource(GetTypeFromHandle(typeof(DVDVideoSoft.Resources.CommonData).TypeHandle).Assembly, StringTable.GetString(50222))));
                }
                catch
                {
                }

                try
                {
                    FreeAllDownload.Main mainForm = new FreeAllDownload.Main();
                    // The main form receives the splash so the form, not this method, decides when
                    // to close it on a normal start.
                    mainForm.SetSplash(splash);
                    // Only the first real argument is looked at; any further arguments are ignored
                    // on this path.
                    if (args.Length > 1)
                    {
                        string url = args[1];
                        // IndexOf returns 0 when the text begins with the searched string and -1
                        // when it does not occur, so each test checks for a prefix rather than
                        // just containment.
                        if (IndexOfText(url, StringTable.GetString(50312)) != 0 || IndexOfText(url, StringTable.GetString(50338)) != 0)
                        {
                            mainForm.m_sUrlFromTheCommandLine = url;
                        }
                    }
                    // Blocks until the main form closes; all exceptions thrown during startup and
                    // the message loop end up in the catch blocks below.
                    RunMainForm(mainForm);
                }
                catch (DVDVideoSoft.AppFxApi.CaughtAndHandledException)
                {
                    // A CaughtAndHandledException only closes the splash and shows no dialog.
                    if ((object)splash != null)
                    {
                        CloseForm(splash);
                    }
                }
                catch (System.TypeLoadException ex)
                {
                    if ((object)splash != null)
                    {
                        CloseForm(splash);
                    }
                    // The dialog text joins the shared system-error title, a fixed separator
                    // string and the exception message.
                    string message = (string)ConcatThreeStrings(GetSystemErrorTitle(), StringTable.GetString(50358), GetExceptionMessage(ex));
                    // A type load failure is shown in SystemError mode, while any other exception
                    // below uses InternalError mode and also gets the program page link.
                    DVDVideoSoft.DialogForms.ShowRetCodeForm errorForm = new DVDVideoSoft.DialogForms.ShowRetCodeForm(DVDVideoSoft.Utils.Programs.GetHumanName(programName), message, DVDVideoSoft.DialogForms.ShowRetCodeForm.Mode.SystemError);
                    SetFormIcon(errorForm, FreeAllDownload.Properties.Resources.main_icon);
                    errorForm.ShowModal((System.Windows.Forms.IWin32Window)null);
                }
                catch (System.Exception ex)
                {
                    if ((object)splash != null)
                    {
                        CloseForm(splash);
                    }
                    DVDVideoSoft.DialogForms.ShowRetCodeForm errorForm = new DVDVideoSoft.DialogForms.ShowRetCodeForm(DVDVideoSoft.Utils.Programs.GetHumanName(programName), (string)GetExceptionMessage(ex), DVDVideoSoft.DialogForms.ShowRetCodeForm.Mode.InternalError);
                    errorForm.ProgramPageUrlSubstring = DVDVideoSoft.Utils.Programs.GetProgramPageUrlSubstring(programName);
                    SetFormIcon(errorForm, FreeAllDownload.Properties.Resources.main_icon);
                    errorForm.ShowModal((System.Windows.Forms.IWin32Window)null);
                }
                // Returning here keeps the first instance from also running the forwarding code
                // meant for later launches.
                return;
            }

            nint existingWindow = System.IntPtr.Zero;
            System.Diagnostics.Process[] processes = (System.Diagnostics.Process[])GetProcesses();
            for (int i = 0; i < processes.Length; i++)
            {
                System.Diagnostics.Process process = processes[i];
                // Names are lowered on both sides before an ordinal compare, so a process listed
                // as "freealldownload" matches a program name "FreeAllDownload"; the id test skips
                // this process itself. The first match wins.
                if (TextEquals(ToLowerText(GetProcessName(process)), ToLowerText(programName)) && GetProcessId(process) != GetProcessId(GetCurrentProcess()))
                {
                    // MainWindowHandle can be zero if the matching process has no main window yet;
                    // then nothing is sent and this launch just exits.
                    existingWindow = GetMainWindowHandle(process);
                    break;
                }
            }

            if (AreHandlesDifferent(existingWindow, System.IntPtr.Zero))
            {
                string commandLine = "";
                // Every argument, including the executable path at index 0, is appended followed
                // by a separator from the string table, so two arguments a and b give a,
                // separator, b, separator.
                for (int i = 0; i < args.Length; i++)
                {
                    commandLine = (string)ConcatThreeStrings(commandLine, args[i], StringTable.GetString(50364));
                }
                // The encoded bytes are used only to size cbData; lpData carries the string
                // itself.
                byte[] data = (byte[])EncodeToBytes(GetDefaultEncoding(), commandLine);
                DVDVideoSoft.Utils.WinApi.COPYDATASTRUCT copyData = default;
                // dwData carries the fixed tag 100 so the receiving window can tell this message
                // apart from other copy-data messages.
                copyData.dwData = ToIntPtr(100);
                copyData.lpData = commandLine;
                // The size counts the encoded bytes plus one more, so a 20-byte command line
                // reports 21.
                copyData.cbData = data.Length + 1;
                // SendMessage waits until the target window has handled the message, so the data
                // is consumed before this process brings the window forward and exits.
                DVDVideoSoft.Utils.WinApi.SendMessage(existingWindow, WmCopyData, 0, ref copyData);
                DVDVideoSoft.Utils.WinApi.SetForegroundWindow(existingWindow);
            }
            // No message loop was started on this path, so the process ends once StartApplication
            // returns.
            ExitApplication();
        }

        /// <summary>
        /// Each wrapper below is marked NoInlining and forwards exactly one framework call, casting
        /// its object arguments to the expected types.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void EnableVisualStyles()
        {
            System.Windows.Forms.Application.EnableVisualStyles();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetCompatibleTextRendering(bool e)
        {
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(e);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void RunStartupTasks()
        {
            Bootstrapper.eEtG1ECz59RfJ();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetCommandLineArgs()
        {
            return System.Environment.GetCommandLineArgs();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetExecutingAssembly()
        {
            return System.Reflection.Assembly.GetExecutingAssembly();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetAssemblyName(object e)
        {
            return ((System.Reflection.Assembly)e).GetName();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetAssemblyShortName(object e)
        {
            return ((System.Reflection.AssemblyName)e).Name;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ConcatTwoStrings(object e, object m)
        {
            return string.Concat((string)e, (string)m);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.Type GetTypeFromHandle(System.RuntimeTypeHandle e)
        {
            return System.Type.GetTypeFromHandle(e);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetManifestResource(object e, object m)
        {
            return ((System.Reflection.Assembly)e).GetManifestResourceStream((string)m);
        }

        /// <summary>
        /// Uses the culture-sensitive IndexOf(string) overload and returns the match position, or
        /// -1 when there is none.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int IndexOfText(object e, object m)
        {
            return ((string)e).IndexOf((string)m);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void RunMainForm(object e)
        {
            System.Windows.Forms.Application.Run((System.Windows.Forms.Form)e);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void CloseForm(object e)
        {
            ((System.Windows.Forms.Form)e).Close();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetSystemErrorTitle()
        {
            return DVDVideoSoft.Resources.CommonData.SystemError;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetExceptionMessage(object e)
        {
            return ((System.Exception)e).Message;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ConcatThreeStrings(object e, object m, object o)
        {
            return string.Concat((string)e, (string)m, (string)o);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetFormIcon(object e, object m)
        {
            ((System.Windows.Forms.Form)e).Icon = (System.Drawing.Icon)m;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetProcesses()
        {
            return System.Diagnostics.Process.GetProcesses();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetProcessName(object e)
        {
            return ((System.Diagnostics.Process)e).ProcessName;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ToLowerText(object e)
        {
            return ((string)e).ToLower();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool TextEquals(object e, object m)
        {
            // String.Equals(string) compares ordinally and is case-sensitive, which is why callers
            // lower both sides first.
            return ((string)e).Equals((string)m);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetProcessId(object e)
        {
            return ((System.Diagnostics.Process)e).Id;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetCurrentProcess()
        {
            return System.Diagnostics.Process.GetCurrentProcess();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static nint GetMainWindowHandle(object e)
        {
            return ((System.Diagnostics.Process)e).MainWindowHandle;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool AreHandlesDifferent(System.IntPtr e, nint m)
        {
            return e != m;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetDefaultEncoding()
        {
            // Used only to count bytes for the copy-data size above.
            return System.Text.Encoding.Default;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object EncodeToBytes(object e, object m)
        {
            return ((System.Text.Encoding)e).GetBytes((string)m);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static nint ToIntPtr(int e)
        {
            // Widens the int to a native-sized integer for the dwData field.
            return (System.IntPtr)e;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ExitApplication()
        {
            System.Windows.Forms.Application.Exit();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool AlwaysTrue()
        {
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool AlwaysFalse()
        {
            return false;
        }
    }
}
