/*
 * Runs the application as a single instance, using a named mutex built from the assembly name to
 * detect a copy that is already running. If one is found, the command line is sent to that
 * process's main window with WM_COPYDATA, the window is brought to the front, and this process
 * returns. Otherwise a splash is shown, the main form gets the splash and a matching first
 * argument, and the message loop runs. Startup failures close the splash and, except for
 * CaughtAndHandledException, show an error dialog.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using DVDVideoSoft.Utils;
using DVDVideoSoft.Resources;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.DialogForms;
using FreeAllDownload;
using System.Runtime.CompilerServices;

namespace SingleInstanceLauncher
{
	internal static class AppLauncher
	{
		/// <summary>
		/// Static so the mutex stays referenced for as long as Main runs. It is created with
		/// initial ownership requested.
		/// </summary>
		static object m_singleton;

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Main()
		{
            // The crash handler is installed before visual styles, initialization or the instance
            // check run.
            IntPtr hHandler = IntPtr.Zero;
            SystemHelper.createCrashHandler(ref hHandler);

            EnableVisualStyles();
            SetCompatibleTextRenderingDefault(false);
            InitializeComponents();

			String[] m_args = (String[]) Environment.GetCommandLineArgs();
			String m_sAppName = Assembly.GetExecutingAssembly().GetName().Name;
			Splash m_objSplash = null;
			String m_sUniqueCode = m_sAppName + Consts.MUTEX_SUFFIX;
			bool m_fIsNew;
			// m_fIsNew comes back false when a mutex with this name already exists, which is taken
			// to mean another instance holds it.
			m_singleton = new System.Threading.Mutex(true, m_sUniqueCode, out m_fIsNew);
			bool m_fIsRunning = !m_fIsNew;
			if (m_fIsRunning) 
			{
				// More then one process requested. Try to merge process
                Process[] m_aAllProcesses = Process.GetProcesses();
				foreach (Process m_objOneProcess in m_aAllProcesses) 
				{
					// Names are compared in lower case, and the current process is excluded by Id.
					// Only the first match is used, because of the break below.
					if (m_objOneProcess.ProcessName.ToLower() == m_sAppName.ToLower() && // handle case problems under win9x
						m_objOneProcess.Id != Process.GetCurrentProcess().Id) 
					{
                        IntPtr m_hHandle = m_objOneProcess.MainWindowHandle;
						// If the match has no main window handle, nothing is sent, and this
						// process still exits.
						if (m_hHandle != IntPtr.Zero) 
						{
							// Send parameters of the command line to the found process. In our case it is Url to save if needed
							String m_sSendString = "";
                            // Element 0 of GetCommandLineArgs is the executable path, so it is
                            // sent too. Each argument gets a trailing space, so {"app.exe","x"}
                            // becomes "app.exe x ".
                            foreach (var elm in m_args) m_sSendString += elm + " ";
							WinApi.COPYDATASTRUCT m_objCpyData = new WinApi.COPYDATASTRUCT();
							byte[] m_pbSendBA = System.Text.Encoding.Default.GetBytes(m_sSendString);
							m_objCpyData.dwData = (IntPtr)100;
							// The byte count uses the default encoding, plus one byte for a
							// terminating null.
							m_objCpyData.cbData = m_pbSendBA.Length + 1;
							m_objCpyData.lpData = m_sSendString;
							WinApi.SendMessage(m_hHandle, WinApi.WM_COPYDATA, 0, ref m_objCpyData);
							
						    WinApi.SetForegroundWindow(m_hHandle);					
						}
						
						break;
					}
				}

				// Reached whether or not a running window was found, so a second instance never
				// shows its own UI.
				Application.Exit();
				return;
			}
			
			try
			{
				// Any failure loading or showing the splash is ignored. m_objSplash then stays
				// null, which the later null checks allow for.
				Bitmap m_objSplashBitmap = new Bitmap(typeof(CommonData).Assembly.GetManifestResourceStream(ApplicationRes.SplashImageName));
				m_objSplash = Splash.ShowSplash(m_sAppName, m_objSplashBitmap);
			}
			catch
			{
			}

			FreeAllDownload.Main m_objMainForm = null;

			try
			{
				m_objMainForm = new FreeAllDownload.Main();
				m_objMainForm.SetSplash(m_objSplash);

				// Only the first real argument is checked. It is kept if either switch appears
				// anywhere inside it.
				if (m_args.Length > 1)
				{
					String m_sFirstParam = (String) m_args[1];
					if (m_sFirstParam.IndexOf(Consts.SWITCHER_OPENFILE) >=0 ||
						m_sFirstParam.IndexOf(Consts.SWITCHER_OPENSTRING) >= 0)
					{
						m_objMainForm.m_sUrlFromTheCommandLine = m_sFirstParam;
					}
				}
										
				Application.Run(m_objMainForm);
			}
			catch (CaughtAndHandledException)
			{
				if (m_objSplash != null) m_objSplash.Close();
				m_objMainForm = null;
			}
			catch (TypeLoadException ex)
			{
				if (m_objSplash != null) m_objSplash.Close();
				string sErrMsg = CommonData.SystemError + ": " + ex.Message;
				ShowRetCodeForm m_objWarningForm = new ShowRetCodeForm(Programs.GetHumanName(m_sAppName),
					sErrMsg,
					ShowRetCodeForm.Mode.SystemError);
				m_objWarningForm.Icon = global::FreeAllDownload.Properties.Resources.main_icon;
				m_objWarningForm.ShowModal(null);
			}
			catch (Exception ex)
			{
				if (m_objSplash != null) m_objSplash.Close();
				ShowRetCodeForm m_objWarningForm = new ShowRetCodeForm(Programs.GetHumanName(m_sAppName),
					ex.Message, ShowRetCodeForm.Mode.InternalError);
				m_objWarningForm.ProgramPageUrlSubstring = Programs.GetProgramPageUrlSubstring(m_sAppName);
				m_objWarningForm.Icon = global::FreeAllDownload.Properties.Resources.main_icon;
				m_objWarningForm.ShowModal(null);
			}
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void EnableVisualStyles()
        {
            Application.EnableVisualStyles();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCompatibleTextRenderingDefault(bool e)
        {
            Application.SetCompatibleTextRenderingDefault(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InitializeComponents()
        {
            // Runs before the mutex check, so a second copy that exits early has also done this
            // initialization.
            Startup.AppInitializer.InitFreeAllDownload();
        }
	}
}
