/*
 * Event handlers for the options form cover several jobs. They filter keystrokes, pick the output
 * folder, reorder the list items, link the option check boxes and open help or store links in the
 * browser. They also run product activation on a worker thread. Activation relies on the shared
 * isRegistering flag: StartActivation sets it before starting RunRegistration, and the worker
 * clears it when finished, so a second click while a request is running does nothing.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DVDVideoSoft.DialogForms;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Utils;
using DVDVideoSoft.Utils.ToolBarInstaller;
using DVDVideoSoft.Controls.HotKeyControl;
using System.Diagnostics;
using DVDVideoSoft.Presets;
using DVDVideoSoft.SubscriptionMgr2;
using DVDVideoSoft.VideoUtils;

namespace FreeAllDownload
{
    public partial class OptionsForm : OptionsFormBase
    {
        private void FilterKeyPress(object sender, KeyPressEventArgs e)
        {
            // Only characters above 'A' are filtered, so digits, control keys and 'A' itself
            // always get through. A higher character is suppressed unless it appears in
            // formatCombo's text. For example, with the text "MP4", typing 'P' is accepted and 'x'
            // is rejected.
            if (e.KeyChar > 'A')
                e.Handled = (formatCombo.Text.IndexOf(e.KeyChar) >= 0) ? false : true;
        }

        private void HandlePlaceholder(object sender, EventArgs e)
        {
        }

        private void StartActivation(object sender, EventArgs e)
        {
            string key, productID, keyType, downloadID;
            ActivationData activationData;

            // Re-entry guard: the flag stays set until RunRegistration's finally block clears it
            // on the worker thread, so repeated clicks start only one request.
            if (isRegistering)
            {
                return;
            }

            isRegistering = true;

            downloadID = "";

            key = customFlagsTextBox.Text.Trim();
            // An empty key after trimming clears the guard again, so the user can retry without
            // reopening the form.
            if (key == "")
            {
                isRegistering = false;
                return;
            }

            Window.EnableUserControls(customFlagsTextBox, false);
            Window.EnableUserControls(activateButton, false);

            // The identifier sent with the key is the serial number of the disk holding the
            // Windows system folder, converted to ulong and written as decimal text.
            string cid = ((ulong)SysUtils.GetDiskSerialNumber(Environment.GetFolderPath(System.Environment.SpecialFolder.System))).ToString();
            productID = StringResources2.StringTable.GetString(50842);
            keyType = StringResources2.StringTable.GetString(50850);

            activationData = new ActivationData(key, cid, downloadID, productID, keyType, "", ""); ;

            // Registration may block on the handler, so it runs on a separate thread with
            // ActivationData as the start argument and the form stays responsive.
            Thread performRegistrationThread = new Thread(RunRegistration);
            performRegistrationThread.Start(activationData);
        }

        private void RunRegistration(object data)
        {
            ActivationData activationData;
            ActivationResult result;

            // The thread start parameter is untyped, and any other payload ends the thread without
            // touching the guard flag.
            if (!(data is ActivationData))
            {
                return;
            }

            logWriter.Debug(StringResources2.StringTable.GetString(50858));

            activationData = data as ActivationData;

            // If no handler is assigned, a default ActivationResult is what gets reported.
            result = new ActivationResult();
            try
            {
                if (performRegistrationHandler != null)
                {
                    result = performRegistrationHandler(activationData);
                }
            }
            catch (SubscriptionMgrException ex)
            {
                // Subscription errors keep their own system and custom codes. Any other exception
                // is mapped to the fixed code 100001 in both fields, so callers can tell the two
                // cases apart.
                result = new ActivationResult();
                result.ErrorCode = ex.SystemError;
                result.ExtendedErrorCode = ex.CustomError;
                logWriter.Debug("SubscriptionMgr2::performRegistrationProc4: SystemError=" + ex.SystemError
                    + ", ExtendedErrorCode=" + ex.CustomError + ", Message=" + ex.ToString());
            }
            catch (System.Exception ex)
            {
                result = new ActivationResult();
                result.ErrorCode = 100001;
                result.ExtendedErrorCode = 100001;
                logWriter.Debug("SubscriptionMgr2::performRegistrationProc5: " + ex.ToString());
            }
            finally
            {
                // Runs on success and on every caught error, so activation can be started again
                // afterwards.
                isRegistering = false;
            }

            if (InvokeRequired)
            {
                AfterPerformRegistration(result);
            }

            logWriter.Debug(StringResources2.StringTable.GetString(51134));
        }

        private void ResetOutputFolder(object sender, EventArgs e)
        {
            // Restores the default folder that the parent Main form supplies, which requires the
            // parent to be a Main instance.
            outputFolderBox.Text= (parent as Main).GetDefaultOutputFolder();
        }

        private void UpdateLimitControls(object sender, EventArgs e)
        {
            // The connection setting and its label are editable only while the limit check box is
            // ticked.
            acceleratedConnections.Enabled = limitCheckBox.Checked;
            limitLabel.Enabled = limitCheckBox.Checked;
        }

        private void HandleRefresh(object sender, EventArgs e)
        {
            UpdateProxyControls();
        }

        private void OpenGpuInfo(object sender, EventArgs e)
        {
            string url;
            DVDVideoSoft.VideoFileToIPOD_EXTERN.EGpuTranscoder gpuTranscoderType;

            url = DVDVideoSoft.Utils.DvsUrls.AboutCuda;

            // A stored value of 0 is the default when nothing is recorded. Only an ATI transcoder
            // switches the link away from the CUDA page.
            gpuTranscoderType = (DVDVideoSoft.VideoFileToIPOD_EXTERN.EGpuTranscoder)provider.get<int>(Defs.PN.TranscoderAvailableType.ToString(), 0);

            if (gpuTranscoderType == DVDVideoSoft.VideoFileToIPOD_EXTERN.EGpuTranscoder.kGpu_ATI)
            {
                url = DVDVideoSoft.Utils.DvsUrls.AboutAti;
            }

            // A nonzero return from the browser helper counts as failure and is only logged.
            if (DVDVideoSoft.Utils.NetUtils.OpenUrlInBrowser(url) != 0)
            {
                logWriter.Error("Error opening " + url + " in preferred browser");
            }
        }

        private void OnLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LinkType linkType;

            // LinkData holds a boxed int, so it is unboxed to int before converting to LinkType.
            linkType = (LinkType)(int)e.Link.LinkData;

            if (linkType == LinkType.InstallToolbar)
            {
                // The toolbar link runs the optional callback instead of opening a URL. Every
                // other link type opens the store page.
                if (linkCallback != null)
                    linkCallback();
                return;
            }

            if (DVDVideoSoft.Utils.NetUtils.OpenStoreUrl() != 0)
            {
                logWriter.Error("Error opening Store URL");
            }
        }

        private void SyncOptionStates(object sender, EventArgs e)
        {
            // The combined box drives both detail boxes. In the other direction,
            // UpdateCombinedOption ticks the combined box when either detail box is ticked.
            fileOptionCheck.Checked = combinedOptionCheck.Checked;
            streamOptionCheck.Checked = combinedOptionCheck.Checked;
        }

        private void UpdateCombinedOption(object sender, EventArgs e)
        {
            combinedOptionCheck.Checked = fileOptionCheck.Checked || streamOptionCheck.Checked;
        }

        private void BrowseOutputFolder(object sender, EventArgs e)
        {
            // The browser opens at the current folder only if it still exists. Otherwise the
            // dialog keeps its previous starting path.
            if (Directory.Exists(outputFolderBox.Text))
                folderBrowser.SelectedPath = outputFolderBox.Text;

            // Cancelling the dialog leaves the current folder unchanged.
            if (folderBrowser.ShowDialog() != DialogResult.OK)
                return;

            SetOutputFolder(folderBrowser.SelectedPath);
        }

        private void ReorderItems(object sender, EventArgs e)
        {
            ListViewItem tmpListViewItem;

            // If the first selected item is already at the top, nothing moves and only focus is
            // restored.
            if (itemList.SelectedIndices.Count != 0 && itemList.SelectedIndices[0] < 1)
            {
                itemList.Focus();
                return;
            }

            itemList.BeginUpdate();

            // Each selected item is swapped with the one above it by cloning, and selection
            // follows the moved item. Selected indices 2 and 3 become 1 and 2, so a contiguous
            // block moves up by one.
            foreach (int selectedIndex in itemList.SelectedIndices)
            {
                tmpListViewItem = itemList.Items[selectedIndex].Clone() as ListViewItem;

                itemList.Items[selectedIndex] = itemList.Items[selectedIndex - 1].Clone() as ListViewItem;
                itemList.Items[selectedIndex - 1] = tmpListViewItem;

                itemList.Focus();

                itemList.Items[selectedIndex].Selected = false;
                itemList.Items[selectedIndex - 1].Focused = true;
                itemList.Items[selectedIndex - 1].Selected = true;

                itemList.Items[selectedIndex - 1].EnsureVisible();
            }

            itemList.EndUpdate();

            // The new order is reported as a settings change, even when there was no selection and
            // nothing moved.
            HandleListSettingChanged(sender, e);
        }

        private void MoveSelectedItems(object sender, EventArgs e)
        {
            int selectedCount;
            int lastItemSelectedIndex;
            int selectedIndex;
            ListViewItem tmpListViewItem;

            selectedCount = itemList.SelectedIndices.Count;

            // If the last selected item is at the bottom (index at least Count-1), nothing moves.
            if (selectedCount != 0 && itemList.SelectedIndices[selectedCount - 1] > itemList.Items.Count - 2)
            {
                itemList.Focus();
                return;
            }

            itemList.BeginUpdate();

            // Items are processed from the bottom up so an item is not swapped twice. For example,
            // selected indices 1 and 2 in five items: 2 swaps with 3, then 1 swaps with 2, giving
            // 2 and 3.
            for (lastItemSelectedIndex = selectedCount - 1; lastItemSelectedIndex >= 0; lastItemSelectedIndex--)
            {
                selectedIndex = itemList.SelectedIndices[lastItemSelectedIndex];

                tmpListViewItem = itemList.Items[selectedIndex].Clone() as ListViewItem;

                itemList.Items[selectedIndex] = itemList.Items[selectedIndex + 1].Clone() as ListViewItem;
                itemList.Items[selectedIndex + 1] = tmpListViewItem;

                itemList.Focus();

                itemList.Items[selectedIndex].Selected = false;
                itemList.Items[selectedIndex + 1].Focused = true;
                itemList.Items[selectedIndex + 1].Selected = true;

                itemList.Items[selectedIndex + 1].EnsureVisible();
            }

            itemList.EndUpdate();

            HandleListSettingChanged(sender, e);
        }

        private void UpdateFormatState(object sender, EventArgs e)
        {
            DVDVideoSoft.dlhpr_extern.WebMediaFormatType format;
            string item;

            // The first combo entry leaves the check box disabled, but its label is still updated
            // below.
            formatCheckBox.Enabled = (formatCombo.SelectedIndex > 0);

            // The container format comes from the selected preset's extension, so presets must
            // line up index for index with the combo entries.
            format = DVDVideoSoft.Utils.MediaFormatHelper.GetFormatByExt(presets[formatCombo.SelectedIndex].Extension);

            switch (format)
            {
                // Each case picks a resource key name from the string table, and unlisted formats
                // fall back to the default key. That key is then looked up in the project
                // resources to get the check box caption.
                case DVDVideoSoft.dlhpr_extern.WebMediaFormatType.MEDIA_FORMAT_TYPE_3GP: item = StringResources2.StringTable.GetString(51380); break;
                default: item = StringResources2.StringTable.GetString(51390); break;
                case DVDVideoSoft.dlhpr_extern.WebMediaFormatType.MEDIA_FORMAT_TYPE_MP4: item = StringResources2.StringTable.GetString(51348); break;
                case DVDVideoSoft.dlhpr_extern.WebMediaFormatType.MEDIA_FORMAT_TYPE_WEBM: item = StringResources2.StringTable.GetString(51358); break;
                case DVDVideoSoft.dlhpr_extern.WebMediaFormatType.MEDIA_FORMAT_TYPE_FLV: item = StringResources2.StringTable.GetString(51370); break;
            }

            formatCheckBox.Text = Properties.Resources.ResourceManager.GetString(item);
        }
    }
}
