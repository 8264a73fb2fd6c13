// Stand-in for DVDVideoSoft.AppFx.DvsMain, the outside library's base class of a program's main window: its log,
// settings, program properties, localization, update check and the hooks a program overrides.
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Controls;
using DVDVideoSoft.PropertyManager;
using DVDVideoSoft.SubscriptionMgr2;
using DVDVideoSoft.Utils;

namespace DVDVideoSoft.AppFx
{
    public class DvsMain : LocalizableForm
    {
        // The window's layout values by number; 1: the width the window keeps when maximized (its own width).
        public class WindowSettings
        {
            private readonly Form form;

            internal WindowSettings(Form form)
            {
                this.form = form;
            }

            public object Get(int index)
            {
                return index == 1 ? form.Width : null;
            }
        }

        public static readonly string App_Title_PN = "AppTitle";

        public static ILogWriter Log = Logger.GetLogger("Main");
        public static DvsMain this_;

        protected LocalizationManager locMgr;
        protected bool m_bActivated;
        protected bool m_bRunningFirstTimeAfterInstallation;
        protected bool bAuthRequired;
        protected readonly PropMan propman = new PropMan();
        protected readonly DummyExtender appExtender = new DummyExtender();
        protected readonly UpdateChecker updateChecker;
        protected readonly string Id;
        protected readonly string appAsmName;
        protected readonly ManualResetEvent appExitRequestedEvent = new ManualResetEvent(false);
        protected readonly WindowSettings settings;
        private readonly PropsProvider provider;
        private readonly SubscriptionMgr ssManager = new SubscriptionMgr();

        public DvsMain()
        {
            this_ = this;
            locMgr = new LocalizationManager(this);
            appAsmName = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Name;
            Id = Programs.ID.FreeYTVDownloader.ToString();
            propman[App_Title_PN] = Application.ProductName;
            provider = new PropsProvider(new Regedit(Programs.DVS_REG_ROOT + Id));
            updateChecker = new UpdateChecker(this, OnUpdateCheckerComplete);
            settings = new WindowSettings(this);
        }

        // The program's settings; the ones registered through GetPropsSaver are kept between runs.
        public PropsProvider GetProvider()
        {
            return provider;
        }

        protected IPropsSaveToHelper GetPropsSaver()
        {
            return provider;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.Cancel)
                return;
            // Written here, after the program's own closing handlers: Mono raises FormClosing but not FormClosed when
            // the program ends through Application.Exit.
            WriteProviderValues();
            appExitRequestedEvent.Set();
        }

        // The application controller: the main window itself, with the program's properties.
        protected DvsMain controller => this;

        public PropMan PropMan => propman;

        protected string getAppTitleWithVersion()
        {
            return Application.ProductName + " " + Application.ProductVersion;
        }

        protected static string ExceptionInfoString(Exception e)
        {
            return e.ToString();
        }

        public static void WriteExtraDebugLog(string text, int level = 0)
        {
            Log.Debug(text);
        }

        public static void WriteExtraDebugLog(DliItem item)
        {
            Log.Debug(item.Title + " " + item.Url + " " + item.State + " " + item.Status);
        }

        // The test log: one line per item result.
        protected void WriteTestLog(DliItem item, TestResult result, bool final)
        {
            Log.Info("Test " + result + (final ? " (final) " : " ") + item.Url);
        }

        // Reads the subscription of an activated copy; there is none here, so m_bActivated stays false.
        protected void ReadSubscriptionInfo()
        {
        }

        // Statistics and advertising are inert.
        protected void sendDvsAnalyticsEvent(List<string> eventParts)
        {
        }

        protected void getBannerParamsAndShowBannerInThread(int delayInMs)
        {
        }

        protected void HideExtenderControls()
        {
        }

        protected SubscriptionMgr getSSManager()
        {
            return ssManager;
        }

        // The proxy settings are shared by the suite's programs under the FreeStudio key.
        private static readonly string[] proxyKeys =
        {
            Defs.CommonPN.UseProxy.ToString(), Defs.PN.ProxyAddress.ToString(), Defs.PN.ProxyPort.ToString(),
            Defs.PN.ProxyUserName.ToString(), Defs.PN.ProxyPassword.ToString()
        };

        protected void ReadProxySettingsFromRegistry()
        {
            var key = new Regedit(Programs.GetRegKey(Programs.ID.FreeStudio));
            foreach (string name in proxyKeys)
            {
                object value;
                if (key.TryRead(name, out value))
                    provider.set(name, value);
            }
        }

        protected void WriteProxySettingsToRegistry()
        {
            var key = new Regedit(Regedit.HKEY.HKEY_CURRENT_USER, Programs.GetRegKey(Programs.ID.FreeStudio), true);
            foreach (string name in proxyKeys)
                if (provider.containsKey(name))
                    key.SetValue(name, provider.getAsString(name) ?? "");
        }

        // True when the proxy can be used; credentials are asked for only when the proxy requires them.
        protected bool CheckProxy(bool atStartup)
        {
            if (!bAuthRequired)
                return true;
            bool remember = false;
            string userName = provider.getString(Defs.PN.ProxyUserName.ToString());
            string password = provider.getString(Defs.PN.ProxyPassword.ToString());
            return AskAboutProxyLogin(ref remember, ref userName, ref password, provider.getString(Defs.PN.ProxyAddress.ToString()));
        }

        // The finish sound needs a sound device, which is not rebuilt here: nothing is played.
        protected void PlayFinishSound(Functions.FinishSound sound)
        {
        }

        // The progress on the Windows taskbar and the window dragging by a custom title need the Windows
        // shell; there is none here.
        protected void changeProgressState(UIProgressState state)
        {
        }

        protected void displayProgress(float progressPercentage, int doneCount, int totalCount)
        {
        }

        protected void InternalMouseDown(Form form)
        {
        }

        // The GPU prerequisite check runs as its own program (PrerequisiteCheck); it is not started from here.
        protected void ShowPrerequisiteForm()
        {
        }

        protected bool GetActivated()
        {
            return m_bActivated;
        }

        // The program's images and texts by name; the stand-in has no images and gives the name as the text.
        protected ResourceValue GetResource(string name)
        {
            return new ResourceValue(name);
        }

        protected sealed class ResourceValue
        {
            private readonly string name;

            public ResourceValue(string name)
            {
                this.name = name;
            }

            public static explicit operator string(ResourceValue value) => value.name;

            public static explicit operator System.Drawing.Image(ResourceValue value) => null;
        }

        protected string GetLS(string id)
        {
            return id;
        }

        protected string GetFmtLS(string id, params object[] args)
        {
            return id + " " + string.Join(" ", args);
        }

        // Puts the startup panel over the download list.
        protected void AttachStartupControl(StartupControl control, Dl2View view)
        {
            view.Controls.Add(control);
            control.BringToFront();
        }

        protected virtual bool AskAboutProxyLogin(ref bool bRememberPasswd, ref string userName, ref string passwd, string proxyServer)
        {
            return false;
        }

        protected virtual void StartWaitForSomeActions()
        {
        }

        protected virtual void FinishWaitForSomeActions()
        {
        }

        protected virtual WebProxy GetWebProxy()
        {
            return null;
        }

        protected virtual void UpdateProxySettings()
        {
        }

        protected virtual void OnUpdateCheckerComplete(UpdateCheckResult result, string sNewVersion)
        {
        }

        protected virtual void showBanner(CommonAdsUrl lnk, int delayInMs = 100)
        {
        }

        protected virtual void WriteProviderValues()
        {
            if (provider.StorableKeys.Count > 0)
                provider.WriteStorableValues(new Regedit(Regedit.HKEY.HKEY_CURRENT_USER, Programs.DVS_REG_ROOT + Id, true));
        }
    }
}
