/*
 * Starts the desktop application as a single instance by creating a named mutex whose creation
 * result decides which path runs. The first process shows a splash screen, runs the main form and
 * turns startup failures into an error dialog. A later process instead finds the running copy by
 * process name, sends it its whole command line through WM_COPYDATA, brings that window to the
 * front and exits. The remaining static helpers each wrap one framework call behind object-typed
 * parameters and results, and are marked so the JIT never inlines them.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.DialogForms;

namespace Launcher
{
	internal static class StartupHelper
	{
		#region Fields

		/// <summary>
		/// Single app instance single/mutex object
		/// </summary>
		static private object m_oSingleApplicationInstanceMtx = null;

		/// <summary>
		/// WM_COPYDATA window message
		/// </summary>
		private const int WmCopyData = 0x004A;

		#endregion

		#region Methods

		/// <summary>
		/// Runs the whole startup sequence; the second-instance branch never creates a form.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		internal static void Launch()
		{
			IntPtr theCrashHandlerHolder = new IntPtr();
			// The holder is passed by reference so the call can store a pointer in it; the value
			// is not read again here.
			DVDVideoSoft.Utils.SystemHelper.createCrashHandler( ref theCrashHandlerHolder );

			// Visual styles and the text rendering default must be set before any window exists,
			// since SetCompatibleTextRenderingDefault throws once a window has been created, so
			// both run before the splash.
			ApplyVisualStyles();
			SetCompatibleTextRendering( false );
			InitializeCore();

			string[] arrArgs = System.Environment.GetCommandLineArgs();

			string strProductName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;

			// Two copies with different assembly names get different mutexes and would both run as
			// first instances.
			string strMutexName = strProductName + "{00000000-0000-0000-0000-000000000000}"; // IMPORTANT: All FreeYTVDownloader binaries must have the same GUID value here!
			bool bOnlyInstance;
			// With initiallyOwned true, bOnlyInstance comes back true only when this call created
			// the mutex; if it already existed the flag is false.
			m_oSingleApplicationInstanceMtx = new System.Threading.Mutex(true, strMutexName, out bOnlyInstance);

			if(bOnlyInstance)
			{
				DVDVideoSoft.Utils.Splash theSplash = null;
				try
				{
					// A missing splash.png resource or a failed bitmap load is swallowed, leaving
					// theSplash null, which the main form and the catch blocks must accept.
					theSplash = DVDVideoSoft.Utils.Splash.ShowSplash
						(
							strProductName,
							new System.Drawing.Bitmap(typeof(DVDVideoSoft.Resources.CommonData).Assembly.GetManifestResourceStream(strProductName + ".splash.png"))
						);
				}
				catch
				{
				}

				try
				{
					FreeAllDownload.Main theMainForm = new FreeAllDownload.Main();

					// The main form gets the splash so it can close it; the catch blocks below
					// close it themselves only when startup fails.
					theMainForm.SetSplash(theSplash);

					// 2015-12-30: auto start the clicked URL in the app after it is loaded
					if( arrArgs.Length > 1 )
					{
						string sUrl = arrArgs[1];
						if( sUrl.IndexOf( "://start" ) != -1 || sUrl.IndexOf( "://fasttrack?" ) != -1 )
							theMainForm.m_sUrlFromTheCommandLine = sUrl;
					}

					// Blocks until the main form closes; exceptions from the constructor or
					// escaping Run reach the handlers below.
					Application.Run( theMainForm );
				}
				catch( CaughtAndHandledException )
				{
					// This exception type gets no dialog, only the splash is closed.
					if( theSplash != null )
						theSplash.Close();
				}
				catch( TypeLoadException e )
				{
					if( theSplash != null )
						theSplash.Close();

					// E.g. a SystemError text of "Error" and message "m" give "Error: m".
					string sMsg = DVDVideoSoft.Resources.CommonData.SystemError + ": " + e.Message;

					// These catches must stay ordered from specific to general, since C# rejects a
					// catch that follows one for a base type.
					ShowRetCodeForm theShowRetCodeForm = new ShowRetCodeForm
						(
							DVDVideoSoft.Utils.Programs.GetHumanName(strProductName),
							sMsg,
							ShowRetCodeForm.Mode.SystemError
						);

					theShowRetCodeForm.Icon = FreeAllDownload.Properties.Resources.main_icon;
					theShowRetCodeForm.ShowModal( null );
				}
				catch( Exception e )
				{
					if( theSplash != null )
						theSplash.Close();

					ShowRetCodeForm theShowRetCodeForm = new ShowRetCodeForm
						(
							DVDVideoSoft.Utils.Programs.GetHumanName(strProductName),
							e.Message,
							ShowRetCodeForm.Mode.InternalError
						);

					// Only the internal-error dialog gets a program page link.
					theShowRetCodeForm.ProgramPageUrlSubstring = DVDVideoSoft.Utils.Programs.GetProgramPageUrlSubstring(strProductName);
					theShowRetCodeForm.Icon = FreeAllDownload.Properties.Resources.main_icon;
					theShowRetCodeForm.ShowModal( null );
				}
			}
			else
			{
				IntPtr ptrHWND = IntPtr.Zero;

				// The first other process whose name matches the assembly name, ignoring case,
				// wins; ProcessName has no ".exe", so "App" matches a running App.exe.
				var arrProcess = Process.GetProcesses();

				for (int i = 0; i < arrProcess.Length; i += 1)
				{
					var theProcess = arrProcess[i];
					var sName = theProcess.ProcessName;
					if (!string.Equals(sName.ToLower(), strProductName.ToLower()))
						continue;

					// The current process matches by name too, so it is skipped.
					if (theProcess.Id == Process.GetCurrentProcess().Id)
						continue;

					ptrHWND = theProcess.MainWindowHandle;
					break;
				}

				// A matched process with no main window yet gives a zero handle, and the loop has
				// already stopped, so nothing is sent.
				if (ptrHWND != IntPtr.Zero)
				{
					// Every argument, including the executable path at index 0, is followed by
					// '|', the separator the main window splits on before it skips index 0.
					string text = "";
					for( int j = 0; j < arrArgs.Length; j++ )
						text = text + arrArgs[ j ] + "|";

					byte[] arrBytes = System.Text.Encoding.Default.GetBytes( text );

					DVDVideoSoft.Utils.WinApi.COPYDATASTRUCT cds = new DVDVideoSoft.Utils.WinApi.COPYDATASTRUCT();
					// The value 100 travels in dwData beside the text for the receiving window.
					cds.dwData = (IntPtr)100;
					cds.lpData = text;
					// The byte count comes from Encoding.Default plus one byte for the terminating
					// zero. For "a.exe|x|" that is 8 bytes plus 1, which gives 9.
					cds.cbData = arrBytes.Length + 1;
					// SendMessage is synchronous, so it returns only after the other window has
					// processed the copied text.
					DVDVideoSoft.Utils.WinApi.SendMessage( ptrHWND, WmCopyData, 0, ref cds );

					DVDVideoSoft.Utils.WinApi.SetForegroundWindow(ptrHWND);
				}

				// No message loop runs in this process, so Launch simply returns after this.
				Application.Exit();
			}
		}

		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		internal static void ApplyVisualStyles()
		{
			Application.EnableVisualStyles();
		}
		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		internal static void SetCompatibleTextRendering( bool useCompatibleTextRendering )
		{
			// Passing false makes controls that support it default to GDI text rendering rather
			// than GDI+.
			Application.SetCompatibleTextRenderingDefault(useCompatibleTextRendering);
		}
		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		internal static void InitializeCore()
		{
			DVDVideoSoft.Utils.MemoryCleaner.ApplicationStartup.Initialize();
		}
		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		internal static object GetCommandLineArgs()
		{
			// Returns the string array boxed as object; element 0 is the executable path.
			return Environment.GetCommandLineArgs();
		}
		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		internal static object GetExecutingAssembly()
		{
			return System.Reflection.Assembly.GetExecutingAssembly();
		}
		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		internal static object GetAssemblyName( object assembly )
		{
			// Like the other wrappers, a wrong argument type throws InvalidCastException at the
			// cast.
			return ((System.Reflection.Assembly)assembly).GetName();
		}
		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		internal static object GetAssemblyNameText( object assemblyName )
		{
			return ((System.Reflection.AssemblyName)assemblyName).Name;
		}
		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		internal static object ConcatTwoStrings( object first, object second )
		{
			// String concatenation treats null as empty, so "a" and null give "a".
			return ((string)first) + (string)second;
		}
		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		internal static Type GetTypeFromHandle( RuntimeTypeHandle handle )
		{
			return Type.GetTypeFromHandle(handle);
		}
		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		internal static object OpenManifestResource( object assembly, object resourceName )
		{
			// GetManifestResourceStream returns null when no resource has that name.
			return ((Assembly)assembly).GetManifestResourceStream((string)resourceName);
		}
		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		internal static int IndexOfText( object text, object value )
		{
			// Culture-sensitive search that returns -1 when value does not occur.
			return ((String)text).IndexOf((string)value);
		}
		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		internal static void RunMainForm( object form )
		{
			// Blocks until the form closes.
			Application.Run((Form)form);
		}
		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		internal static void CloseForm( object form )
		{
			((Form)form).Close();
		}
		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		internal static object GetSystemErrorTitle()
		{
			return DVDVideoSoft.Resources.CommonData.SystemError;
		}
		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		internal static object GetExceptionMessage( object exception )
		{
			return ((Exception)exception).Message;
		}
		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		internal static object ConcatThreeStrings( object first, object second, object third )
		{
			// E.g. "Error", ": " and "m" give "Error: m".
			return ((string)first) + (string)second + (string)third;
		}
		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		internal static void SetFormIcon( object form, object icon )
		{
			((Form)form).Icon = (System.Drawing.Icon)icon;
		}
		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		internal static object GetProcessList()
		{
			// Returns a Process array boxed as object.
			return Process.GetProcesses();
		}
		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		internal static object GetProcessName( object process )
		{
			return ((Process)process).ProcessName;
		}
		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		internal static object ToLowerText( object text )
		{
			// Lowercases using the current culture.
			return ((String)text).ToLower();
		}
		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		internal static bool StringsEqual( object first, object second )
		{
			// Ordinal, case-sensitive comparison; a null first argument throws
			// NullReferenceException.
			return ((string)first).Equals((string)second);
		}
		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		internal static int GetProcessId( object process )
		{
			return ((Process)process).Id;
		}
		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		internal static object GetCurrentProcess()
		{
			return Process.GetCurrentProcess();
		}
		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		internal static IntPtr GetMainWindowHandle( object process )
		{
			// Zero when the process has no main window.
			return ((Process)process).MainWindowHandle;
		}
		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		internal static bool HandlesDiffer( System.IntPtr first, IntPtr second )
		{
			return first != second;
		}
		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		internal static object GetDefaultEncoding()
		{
			// On .NET Framework this is the system ANSI code page, the encoding Launch uses to
			// size the WM_COPYDATA text.
			return System.Text.Encoding.Default;
		}
		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		internal static object GetEncodedBytes( object encoding, object text )
		{
			return ((System.Text.Encoding)encoding).GetBytes((string)text);
		}
		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		internal static IntPtr ToIntPtr( int value )
		{
			// Converts an int such as 100 into the pointer-sized value that dwData holds.
			return (IntPtr)value;
		}
		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		internal static void ExitApplication()
		{
			Application.Exit();
		}
		#endregion
	} // class StartupHelper
} // namespace Launcher
