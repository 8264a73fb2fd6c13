/*
 * Starts the WinForms application as a single instance per assembly name. It sets the visual-style
 * and text-rendering defaults, runs housekeeping, then tries to create a named mutex from the
 * executing assembly's name plus a StringTable.Lookup.zO2ncXIuOy value. The first instance shows
 * an optional splash, builds FreeAllDownload.Main, hands it the splash and runs it as the main
 * form; a construction failure closes the splash and either ends quietly or shows an error dialog.
 * A later instance finds the running process by name, sends it its own command-line arguments in a
 * COPYDATASTRUCT, brings its window forward and exits. The one-line wrappers below only cast their
 * arguments and forward to one framework call.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace Launcher
{
    static class Startup
    {
        /// <summary>
        /// Holds the named mutex; the static field keeps the object referenced while
        /// Application.Run blocks and after RunStartup returns.
        /// </summary>
        static object instanceMutex;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void RunStartup()
        {
            // Both defaults must be set before any window, including the splash, is created,
            // because SetCompatibleTextRenderingDefault throws once a window exists.
            EnableVisualStyles();
            SetCompatibleTextRendering((bool) false);
            RunHousekeeping();
            // e is the full command line as split by the runtime, with the executable path as its
            // first element; it is used only when forwarding to another instance.
            string[] e = (string[]) GetCommandLineArgs();
            string m;
            // m is the simple assembly name: the mutex prefix, the splash title, the process name
            // to match and the key for the program's human name and page URL.
            m = (string) GetAssemblyNameText(GetAssemblyNameObject(GetExecutingAssembly()));
            FreeAllDownload.Main obj = null;
            AlnoZa.Utils.Splash splash = null;
            string mutexName = (string) ConcatStrings(m, StringTable.Lookup.zO2ncXIuOy(67560));
            bool createdNew;
            // Requests initial ownership; createdNew is true only when this call created the
            // mutex, so a second launch with the same name takes the forwarding branch below.
            instanceMutex = new System.Threading.Mutex(true, mutexName, out createdNew);
            if (createdNew)
            {
                try
                {
                    // The splash image is a manifest resource in the assembly that defines
                    // CommonData. Any failure here, such as a missing resource stream, is
                    // swallowed and leaves splash null, so startup goes on without a splash.
                    splash = (AlnoZa.Utils.Splash) AlnoZa.Utils.Splash.ShowSplash(m, new System.Drawing.Bitmap((System.IO.Stream) GetManifestResourceStream2((System.Reflection.Assembly) GetTypeFromHandle((System.Type) typeof(AlnoZa.Resources.CommonData).TypeHandle).Assembly, (object) StringTable.Lookup.zO2ncXIuOy(67574))));
                }
                catch
                {
                }
                try
                {
                    // Main receives the splash even when it is null; if SetSplash throws a general
                    // exception, obj stays set and the form is still run after the error dialog.
                    obj = new FreeAllDownload.Main();
                    obj.SetSplash(splash);
                }
                catch (AlnoZa.AppFxApi.CaughtAndHandledException)
                {
                    // This exception type shows no dialog here: the splash is closed and obj is
                    // cleared, so no message loop starts.
                    if (splash != null)
                    {
                        CloseForm((object) splash);
                    }
                    obj = null;
                }
                catch (System.Exception ex)
                {
                    if (splash != null)
                    {
                        CloseForm((object) splash);
                    }
                    {
                        // Any other exception is shown modally with the program's human name and
                        // the exception message, plus a page URL substring and the main icon;
                        // control then falls through to the obj check.
                        AlnoZa.DialogForms.ShowRetCodeForm ShowRetCodeForm = new AlnoZa.DialogForms.ShowRetCodeForm(AlnoZa.Utils.Programs.GetHumanName(m), (string) GetExceptionMessage(ex));
                        ShowRetCodeForm.ProgramPageUrlSubstring = AlnoZa.Utils.Programs.GetProgramPageUrlSubstring(m);
                        SetFormIcon((object) ShowRetCodeForm, (object) FreeAllDownload.Properties.Resources.main_icon);
                        ShowRetCodeForm.ShowModal(null);
                    }
                }
                // obj is null when construction failed, and the method then returns without
                // running a message loop.
                if (obj != null)
                {
                    RunApplication((object) obj);
                }
                return;
            }
            // Second-instance path: look for another process whose name matches m after both are
            // lowercased, skipping this process by Id; the first match wins.
            IntPtr windowHandle = IntPtr.Zero;
            System.Diagnostics.Process[] processes = (System.Diagnostics.Process[]) GetProcesses();
            for (int index = 0; index < processes.Length; index++)
            {
                System.Diagnostics.Process process = processes[index];
                if (TextEquals(ToLowerText(GetProcessName(process)), ToLowerText(m))
                    && GetProcessId(process) != GetProcessId(GetCurrentProcess()))
                {
                    // MainWindowHandle is IntPtr.Zero when that process has no main window, and
                    // the send below is then skipped.
                    windowHandle = GetMainWindowHandle(process);
                    break;
                }
            }
            if (IsDifferentHandle(windowHandle, (System.IntPtr) System.IntPtr.Zero))
            {
                string arguments = "";
                foreach (string argument in e)
                {
                    // Each argument is followed by the same separator, so the result ends with
                    // one: for e = {path, url} the loop yields path+sep+url+sep, and with only the
                    // executable path it yields path+sep.
                    arguments = (string) ConcatThreeStrings(arguments, argument, StringTable.Lookup.zO2ncXIuOy(67664));
                }
                byte[] bytes = (byte[]) GetBytes2(GetDefaultEncoding(), arguments);
                AlnoZa.Utils.WinApi.COPYDATASTRUCT an = default(AlnoZa.Utils.WinApi.COPYDATASTRUCT);
                an.dwData = ToIntPtr(100);
                an.lpData = arguments;
                // cbData counts bytes under Encoding.Default plus one; an ASCII-only string of 20
                // characters gives 21.
                an.cbData = bytes.Length + 1;
                // SendMessage blocks until the target window has handled the message, and only
                // then is that window brought to the foreground.
                AlnoZa.Utils.WinApi.SendMessage(windowHandle, 74, 0, ref an);
                AlnoZa.Utils.WinApi.SetForegroundWindow(windowHandle);
            }
            // Reached only when another instance holds the mutex, whether or not a window was
            // found; it asks Application to exit, then RunStartup returns.
            ExitApplication();
        }
        /// <summary>
        /// Each wrapper casts its object arguments back to the real type and makes one framework
        /// call; an argument of the wrong type throws InvalidCastException at that cast.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        internal static void EnableVisualStyles()
        {
            Application.EnableVisualStyles();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        internal static void SetCompatibleTextRendering(bool e)
        {
            Application.SetCompatibleTextRenderingDefault((System.Boolean) e);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        internal static void RunHousekeeping()
        {
            // Runs before the instance check, so it runs on every launch, including launches that
            // only forward their arguments and exit.
            Housekeeping.Tasks.xlyN76Ozb5E9w();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        internal static object GetCommandLineArgs()
        {
            return (object) System.Environment.GetCommandLineArgs();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        internal static object GetExecutingAssembly()
        {
            return (object) System.Reflection.Assembly.GetExecutingAssembly();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        internal static object GetAssemblyNameObject(object e)
        {
            return (object) ((System.Reflection.Assembly) e).GetName();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        internal static object GetAssemblyNameText(object e)
        {
            return (object) ((System.Reflection.AssemblyName) e).Name;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        internal static object ConcatStrings(object e, object m)
        {
            return (object) ((System.String) e + (System.String) m);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        internal static System.Type GetTypeFromHandle(System.RuntimeTypeHandle e)
        {
            return (System.Type) System.Type.GetTypeFromHandle((System.RuntimeTypeHandle) e);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        internal static object GetManifestResourceStream2(object e, object m)
        {
            // GetManifestResourceStream returns null when no resource has that name.
            return (object) ((System.Reflection.Assembly) e).GetManifestResourceStream((System.String) m);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        internal static void CloseForm(object e)
        {
            ((System.Windows.Forms.Form) e).Close();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        internal static object GetExceptionMessage(object e)
        {
            return (object) ((System.Exception) e).Message;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        internal static void SetFormIcon(object e, object m)
        {
            ((System.Windows.Forms.Form) e).Icon = (System.Drawing.Icon) m;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        internal static void RunApplication(object e)
        {
            // Blocks until the given form closes, running the message loop on the calling thread.
            Application.Run((System.Windows.Forms.Form) e);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        internal static object GetProcesses()
        {
            return (object) System.Diagnostics.Process.GetProcesses();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        internal static object GetProcessName(object e)
        {
            return (object) ((System.Diagnostics.Process) e).ProcessName;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        internal static object ToLowerText(object e)
        {
            // ToLower uses the current culture; both names pass through it before the ordinal
            // comparison in TextEquals.
            return (object) ((System.String) e).ToLower();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        internal static bool TextEquals(object e, object m)
        {
            return ((System.String) e).Equals((System.String) m);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        internal static int GetProcessId(object e)
        {
            return (System.Int32) ((System.Diagnostics.Process) e).Id;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        internal static object GetCurrentProcess()
        {
            return (object) System.Diagnostics.Process.GetCurrentProcess();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        internal static System.IntPtr GetMainWindowHandle(object e)
        {
            return (System.IntPtr) ((System.Diagnostics.Process) e).MainWindowHandle;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        internal static bool IsDifferentHandle(System.IntPtr e, System.IntPtr m)
        {
            return e != m;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        internal static object ConcatThreeStrings(object e, object m, object o)
        {
            return (object) ((System.String) e + (System.String) m + (System.String) o);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        internal static object GetDefaultEncoding()
        {
            // The encoding Encoding.Default returns depends on the runtime and system settings;
            // the byte count derived from it sets cbData.
            return (object) System.Text.Encoding.Default;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        internal static object GetBytes2(object e, object m)
        {
            return (object) ((System.Text.Encoding) e).GetBytes((System.String) m);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        internal static System.IntPtr ToIntPtr(int e)
        {
            // Widens the int to a pointer-sized value for dwData.
            return (System.IntPtr) ((System.Int32) e);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        internal static void ExitApplication()
        {
            // Closes open forms and stops message loops; its only caller has not started a loop.
            Application.Exit();
        }
    }
}
