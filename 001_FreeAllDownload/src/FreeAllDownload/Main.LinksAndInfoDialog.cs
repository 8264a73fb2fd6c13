/*
 * Part of the main form's code: it lays out the header controls, confirms deletion of selected
 * downloads, builds an information box and handles the form's link clicks. The box lists the
 * product version, OS, runtime version, culture and executable path. Most link handlers build a
 * URL, hand it to NetUtils.OpenUrlInBrowser and log an error when it returns non-zero. Confirming
 * the information box opens the selected items in the browser and then releases resources, which
 * is the same cleanup the form runs while closing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Windows.Forms;

using DVDVideoSoft.AppFx;
using DVDVideoSoft.AppFxApi;
using static DVDVideoSoft.AppFxApi.Defs;
using DVDVideoSoft.Controls;
using DVDVideoSoft.DialogForms;
using DVDVideoSoft.Presets;
using DVDVideoSoft.Utils;
using DVDVideoSoft.Resources;

namespace FreeAllDownload
{
    public partial class Main : DvsMain
    {
        private void LayoutControls2()
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(StringResources2.StringTable.GetString(15608));
            }

            // A real extender is told about the current presets, while the dummy extender instead
            // causes the extender controls to be hidden.
            if (appExtender is DummyExtender == false)
            {
                appExtender.DoAction(ACT.OnPresetChanged, this, actionPresets, null, null);
            }
            else
            {
                HideExtenderControls();
            }

            actionButton3.Location = actionButton.Location;
            new ResourceManager(StringResources2.StringTable.GetString(15640), typeof(CommonData).Assembly);

            // The header row is placed right to left, and each Left value uses the one computed
            // just before it, so the order of these lines matters. With a client width of 800, a
            // link width of 100 and icon widths of 24, the Left values come out as 683, 642, 612
            // and 582.
            promoLinkLabel.Left = ClientSize.Width - promoLinkLabel.Width - 17;
            thirdIconButton.Left = promoLinkLabel.Left - thirdIconButton.Width - 17;
            firstIconButton.Left = thirdIconButton.Left - firstIconButton.Width - 6;
            secondIconButton.Left = firstIconButton.Left - secondIconButton.Width - 6;
            companyLinkLabel.Top = secondaryLinkLabel.Top;
        }

        private void ShowPausedState()
        {
            changeProgressState(UIProgressState.Paused);
        }

        private void OnCompanyLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string sPath = StringResources2.StringTable.GetString(15710);
            // The culture-specific page part is only added for cultures listed as supported on the
            // site; other cultures get the base path.
            if (LocaleUtils.CulturesSupportedOnSite.Contains(locMgr.CurrentCulture))
            {
                // The lower-cased executable name without its extension is passed to the culture
                // formatter to build the page part.
                string appName = Path.GetFileNameWithoutExtension(Application.ExecutablePath).ToLower();
                sPath = sPath + LocaleUtils.FormatDvsStringWithCultureID(StringResources2.StringTable.GetString(15716), appName, false, 0, false);
            }

            string url = DvsUrls.CompanyWwwRoot + sPath + DvsUrls.FromDvsAppPart;
            if (NetUtils.OpenUrlInBrowser(url) != 0)
            {
                Log.Error(StringResources2.StringTable.GetString(15728) + url + StringResources2.StringTable.GetString(15770));
            }
        }

        /// <summary>
        /// Returns true when the caller may go on, either because nothing is selected or because
        /// the user answered Yes and DeleteItem(null) ran. It returns false only when the user
        /// declines.
        /// </summary>
        private bool ConfirmDeleteSelected()
        {
            bool itemExists = false;
            // The enumerator is walked by hand, and the finally block disposes it when it
            // implements IDisposable, as a foreach loop would. The loop stops at the first
            // selected item.
            IEnumerator enumerator = downloadView.Items.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    DliItem item = (DliItem)enumerator.Current;
                    if (item.Selected)
                    {
                        itemExists = true;
                        break;
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }

            // With no selection no question is asked, and true is returned without deleting
            // anything.
            if (!itemExists)
            {
                return true;
            }

            string msg = string.Format(StringResources2.StringTable.GetString(15798), Environment.NewLine, Environment.NewLine);
            DialogResult res = MessageBoxEx.Show(this, msg, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            if (res != DialogResult.Yes)
            {
                return false;
            }

            DeleteItem(null);
            return true;
        }

        private void BuildLinkedMsgBox()
        {
            IList<Control> listDialogControls = new List<Control>();
            Label versionLbl = new Label();
            Label osLbl = new Label();
            Label frameworkLbl = new Label();
            Label cultureLbl = new Label();
            Label pathLbl = new Label();
            // maxWidth holds the widest measured label text and sets the box width, so each
            // label's measured width is compared against it after its text is set.
            float maxWidth = 0f;
            float lblWidth = 0f;
            SizeF textSize;

            versionLbl.AutoSize = true;
            // The labels are stacked at fixed y positions of 15, 41, 67, 93 and 125, so any new
            // label needs its own slot in this sequence.
            versionLbl.Location = new Point(12, 15);
            versionLbl.Name = StringResources2.StringTable.GetString(15818);
            versionLbl.Size = new Size(353, 17);
            versionLbl.UseCompatibleTextRendering = true;
            versionLbl.Text = StringResources2.StringTable.GetString(15854) + Application.ProductVersion;
            listDialogControls.Add(versionLbl);
            textSize = this.CreateGraphics().MeasureString(versionLbl.Text, versionLbl.Font);
            maxWidth = textSize.Width;

            osLbl.AutoSize = true;
            osLbl.Location = new Point(12, 41);
            osLbl.Name = StringResources2.StringTable.GetString(15864);
            osLbl.Size = new Size(389, 17);
            osLbl.UseCompatibleTextRendering = true;
            osLbl.Text = StringResources2.StringTable.GetString(15902) + Environment.OSVersion;
            textSize = this.CreateGraphics().MeasureString(osLbl.Text, osLbl.Font);
            lblWidth = textSize.Width;
            if (lblWidth > maxWidth)
            {
                maxWidth = lblWidth;
            }
            listDialogControls.Add(osLbl);

            frameworkLbl.AutoSize = true;
            frameworkLbl.Location = new Point(12, 67);
            frameworkLbl.Name = StringResources2.StringTable.GetString(15912);
            frameworkLbl.Size = new Size(388, 13);
            frameworkLbl.Text = StringResources2.StringTable.GetString(15950) + Environment.Version;
            textSize = this.CreateGraphics().MeasureString(frameworkLbl.Text, frameworkLbl.Font);
            lblWidth = textSize.Width;
            if (lblWidth > maxWidth)
            {
                maxWidth = lblWidth;
            }
            frameworkLbl.UseCompatibleTextRendering = true;
            listDialogControls.Add(frameworkLbl);

            cultureLbl.AutoSize = true;
            cultureLbl.Location = new Point(12, 93);
            cultureLbl.Name = StringResources2.StringTable.GetString(15960);
            cultureLbl.Size = new Size(420, 17);
            cultureLbl.UseCompatibleTextRendering = true;
            cultureLbl.Text = StringResources2.StringTable.GetString(15992) + Application.CurrentCulture;
            textSize = this.CreateGraphics().MeasureString(cultureLbl.Text, cultureLbl.Font);
            lblWidth = textSize.Width;
            if (lblWidth > maxWidth)
            {
                maxWidth = lblWidth;
            }
            listDialogControls.Add(cultureLbl);

            pathLbl.AutoSize = true;
            pathLbl.Location = new Point(12, 125);
            pathLbl.Name = StringResources2.StringTable.GetString(16002);
            pathLbl.Size = new Size(420, 17);
            pathLbl.UseCompatibleTextRendering = true;
            pathLbl.Text = Application.ExecutablePath;
            textSize = this.CreateGraphics().MeasureString(pathLbl.Text, pathLbl.Font);
            lblWidth = textSize.Width;
            if (lblWidth > maxWidth)
            {
                maxWidth = lblWidth;
            }
            listDialogControls.Add(pathLbl);

            CommonLinkedMsgBox box = new CommonLinkedMsgBox(this);
            // The width is the widest text plus 50 at a fixed height of 235; for example, measured
            // widths of 300 and 350 give a width of 400.
            box.Size = new Size((int)maxWidth + 50, 235);
            box.Text = Application.ProductName;
            // OK is wired to OnMsgBoxOkClicked before Show, so the handler is already attached
            // when the user can press the button.
            box.onBtnOkClicked += new EventHandler(OnMsgBoxOkClicked);
            box.Show(listDialogControls, CommonLinkedMsgBox.Buttons.OkLater);
        }

        /// <summary>
        /// Opens the selected items in the browser and then runs the same ReleaseResources and
        /// GC.Collect cleanup as OnFormClosing.
        /// </summary>
        private void OnMsgBoxOkClicked(object sender, EventArgs e)
        {
            OpenSelectedInBrowser(sender, e);
            ReleaseResources();
            GC.Collect();
        }

        private void OnFormClosing(object sender, EventArgs e)
        {
            ReleaseResources();
            GC.Collect();
        }

        private void OnSupportLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string url = DvsUrls.SupportUrl;
            if (NetUtils.OpenUrlInBrowser(url) != 0)
            {
                Log.Error(StringResources2.StringTable.GetString(16036) + url + StringResources2.StringTable.GetString(16078));
            }
        }

        private void OnProxyOptionsLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The Advanced tab and the proxy-option focus are set before ApplySettingsFromDialog
            // runs, so they are already in place when it uses the options form.
            OptionsForm_c.SetNecessaryTab(OptionsForm.TabType.Advanced);
            OptionsForm_c.SetFocusToProxyOptions();
            ApplySettingsFromDialog(this, null);
        }

        private void OnTagLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The URL comes from the clicked link's LinkData, and the as cast yields null when
            // that data is not a string.
            string url = e.Link.LinkData as string;
            if (NetUtils.OpenUrlInBrowser(url) != 0)
            {
                Log.Error(StringResources2.StringTable.GetString(16106) + url + StringResources2.StringTable.GetString(16148));
            }
        }

        private void OnOpenFolderLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Only an existing file in the common bin folder is started; when it is absent the
            // click does nothing and nothing is logged.
            string path = FileUtils.GetDvsPath(FileUtils.DvsFolderType.CommonBin, StringResources2.StringTable.GetString(16176));
            if (File.Exists(path))
            {
                ProcessStartInfo psInfo = new ProcessStartInfo(path);
                Process.Start(psInfo);
            }
        }
    }
}
