/*
 * Fills the option form's combo boxes and handles the result of product registration. Each Load
 * method first reads the combo's current selection through GetComboSelectedIndex. Only when that
 * returns -1 does it fall back to the value stored in the provider. It then rebuilds the items and
 * clamps the index, so reloading keeps what the user picked. Registration has two halves.
 * PerformRegistrationWork runs as a DoWork handler and turns any exception into an
 * ActivationResult. AfterPerformRegistration then consumes that result on the UI thread and
 * unlocks the features tied to activation.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using DVDVideoSoft.Controls;
using DVDVideoSoft.DialogForms;
using DVDVideoSoft.SubscriptionMgr2;
using DVDVideoSoft.VideoUtils;
using DVDVideoSoft.Utils;

using DVDVideoSoft.AppFxApi;
using Defs = DVDVideoSoft.AppFxApi.Defs;

namespace FreeAllDownload
{
    public partial class OptionsForm : OptionsFormBase
    {
        /// <summary>
        /// Static, so it fills the shared separatorLabels table. Each entry pairs a localized label
        /// with a separator value, and the last entry stands for no separator.
        /// </summary>
        private static void InitSeparators()
        {
            // Clearing first lets the method run again without adding the entries twice.
            separatorLabels.Clear();

            separatorLabels.Add(StringResources2.StringTable.GetString(48362), StringResources.Underline);
            separatorLabels.Add(StringResources2.StringTable.GetString(48368), StringResources.Dot);
            separatorLabels.Add(StringResources2.StringTable.GetString(48374), StringResources.Comma);
            separatorLabels.Add(StringResources2.StringTable.GetString(48380), StringResources.Dash);
            separatorLabels.Add(StringResources2.StringTable.GetString(48386), StringResources.Space);
            separatorLabels.Add("", StringResources.None);
        }

        private void LoadVideoSite()
        {
            videoSiteCombo.Items.Clear();
            // Only one site is offered, so index 0 is always a valid selection.
            videoSiteCombo.Items.Add(OptionsForm.VideoSite.NicoVideo.ToString());
            videoSiteCombo.SelectedIndex = 0;
        }

        private void LoadUpdateSettings()
        {
            // A live selection wins over the stored preference, so rebuilding the list keeps the
            // user's unsaved choice.
            int nIdx = GetComboSelectedIndex(historyCombo1);

            if (-1 == nIdx)
                nIdx = provider.@get<int>(Defs.PN.CheckForUpdatesIndex.ToString(), 0);

            historyCombo1.Items.Clear();
            historyCombo1.Items.Add(GetAutoUpdateSetting());
            historyCombo1.Items.Add(GetMonthlyUpdateSetting());

            // An out-of-range index falls back to the first item. For example, a stored value of 5
            // against two items selects index 0.
            historyCombo1.SelectedIndex = nIdx >= 0 && nIdx < historyCombo1.Items.Count ? nIdx : 0;
            // Update scheduling is editable only once the stored activation flag is true, and it
            // is off when the flag is missing.
            historyCombo1.Enabled = provider.@get<bool>(Defs.PN.IsActivated.ToString(), false);
        }

        /// <summary>
        /// Maps a stored cookie-policy value to its position in cookiePolicyCombo. Stored 100 maps
        /// to index 1, and stored 1 to 4 each move up one slot (for example, 2 becomes 3). Stored 0
        /// and any unknown value map to 0.
        /// </summary>
        private int MapCookiePolicy(int nValue)
        {
            switch (nValue)
            {
                case 0:
                    return 0;
                case 1:
                    return 2;
                case 2:
                    return 3;
                case 3:
                    return 4;
                case 4:
                    return 5;
                case 100:
                    return 1;
                default:
                    return 0;
            }
        }

        private void LoadCookiePolicy()
        {
            int nIdx = GetComboSelectedIndex(cookiePolicyCombo);

            // The stored value is not itself a combo index, so it must go through MapCookiePolicy
            // first.
            if (-1 == nIdx)
                nIdx = MapCookiePolicy(provider.@get<int>(Defs.CommonPN.CookiePolicy.ToString(), 0));

            cookiePolicyCombo.Items.Clear();
            cookiePolicyCombo.Items.Add(StringResources2.StringTable.GetString(48392));
            cookiePolicyCombo.Items.Add(StringResources2.StringTable.GetString(48426));
            cookiePolicyCombo.Items.Add(StringResources2.StringTable.GetString(48468));
            cookiePolicyCombo.Items.Add(StringResources2.StringTable.GetString(48486));
            cookiePolicyCombo.Items.Add(StringResources2.StringTable.GetString(48502));
            cookiePolicyCombo.Items.Add(StringResources2.StringTable.GetString(48510));

            // The six items added above match indices 0 to 5, which MapCookiePolicy can return.
            cookiePolicyCombo.SelectedIndex = nIdx >= 0 && nIdx < cookiePolicyCombo.Items.Count ? nIdx : 0;
        }

        private void LoadProxySettings()
        {
            int nSelectedIndex = GetComboSelectedIndex(connectionCombo);

            if (-1 == nSelectedIndex)
                nSelectedIndex = provider.@get<int>(Defs.CommonPN.UseProxy.ToString(), 0);

            connectionCombo.Items.Clear();
            connectionCombo.Items.Add(GetNoProxyOption());
            connectionCombo.Items.Add(GetSystemProxyOption());
            connectionCombo.Items.Add(GetManualProxyOption());

            connectionCombo.SelectedIndex = nSelectedIndex >= 0 && nSelectedIndex < connectionCombo.Items.Count ? nSelectedIndex : 0;
        }

        private void LoadClearHistory()
        {
            int nIdx = GetComboSelectedIndex(clearHistoryCombo);

            if (-1 == nIdx)
                nIdx = provider.@get<int>(Main.PreferenceKeys.ClearHistoryIndex.ToString(), 1);

            clearHistoryCombo.Items.Clear();
            clearHistoryCombo.Items.Add(GetDailyText());
            clearHistoryCombo.Items.Add(GetWeeklyText());
            clearHistoryCombo.Items.Add(GetMonthlyText());

            clearHistoryCombo.SelectedIndex = nIdx >= 0 && nIdx < clearHistoryCombo.Items.Count ? nIdx : 0;
        }

        /// <summary>
        /// Fills e.Result for the background worker. If the argument is not ActivationData, or no
        /// handler is set, e.Result is left unset.
        /// </summary>
        private void PerformRegistrationWork(object sender, DoWorkEventArgs e)
        {
            if (e.Argument is ActivationData)
            {
                ActivationData data = (ActivationData)e.Argument;

                try
                {
                    if (performRegistrationHandler != null)
                    {
                        e.Result = performRegistrationHandler(data);
                    }
                }
                catch (SubscriptionMgrException ex)
                {
                    ActivationResult excResult = new ActivationResult();
                    excResult.ErrorCode = ex.SystemError;
                    excResult.ExtendedErrorCode = ex.CustomError;
                    e.Result = excResult;

                    logWriter.Debug(string.Concat(new object[] {
                        StringResources2.StringTable.GetString(48524), ex.SystemError, 
                        StringResources2.StringTable.GetString(48606), ex.CustomError, 
                        StringResources2.StringTable.GetString(48648), ex.ToString()
                    }));
                }
                catch (Exception ex)
                {
                    ActivationResult excResult = new ActivationResult();
                    // Any other failure reports 100001 in both code fields, so the caller still
                    // receives an ActivationResult.
                    excResult.ErrorCode = 100001;
                    excResult.ExtendedErrorCode = 100001;
                    e.Result = excResult;

                    logWriter.Debug(string.Concat(StringResources2.StringTable.GetString(48654), ex.ToString()));
                }
            }
        }

        public void AfterPerformRegistration(ActivationResult res)
        {
            // Called from a worker thread, the method re-runs itself synchronously on the UI
            // thread and returns, because it changes controls.
            if (InvokeRequired)
            {
                RegistrationResultHandler fdel = new RegistrationResultHandler(AfterPerformRegistration);
                Invoke(fdel, new object[] { res });
                return;
            }

            UpdateControlValues();
            logWriter.Debug(string.Concat(StringResources2.StringTable.GetString(48730), res.WebServerActivationInfo));

            int nErrorCode = res.ErrorCode;

            // A zero primary code defers to the extended code, so success requires both codes to
            // be zero.
            if (res.ErrorCode == 0)
            {
                nErrorCode = res.ExtendedErrorCode;
            }

            DelegateToHelper(res, this);
            SubscriptionHelper.GetRegistrationResultString(nErrorCode);

            // Acceleration is unlocked only when there is no error and the web server reports
            // activation state 1.
            if (nErrorCode == 0 && res.WebServerActivationState == 1)
            {
                historyCombo1.Enabled = true;

                // The maximum is raised before the value is assigned, so the new default lies
                // inside the allowed range.
                acceleratedConnections.Maximum = Main.MAX_NR_OF_CONNECTIONS_WITH_ACCELERATION;
                acceleratedConnections.Value = Main.DEFAULT_NR_OF_CONNECTIONS_WITH_ACCELERATION;
                // The new connection count is saved to the provider as well as shown in the
                // control.
                provider.@set(Main.PreferenceKeys.NumberOfConnections.ToString(), Main.DEFAULT_NR_OF_CONNECTIONS_WITH_ACCELERATION);

                accelerationThreadsNumeric.Maximum = Main.MAX_NR_OF_CONNECTIONS_WITH_ACCELERATION;
                accelerationThreadsNumeric.Value = Main.DEFAULT_NR_OF_CONNECTIONS_THROUGH_PROXY;
            }

            // These controls are re-enabled whether or not activation succeeded.
            customFlagsTextBox.Enabled = true;
            activateButton.Enabled = true;
        }
    }
}
