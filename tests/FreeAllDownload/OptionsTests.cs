/*
 * Checks the Options dialog end to end through one shared Main. ShowOptions opens the dialog
 * through Main's own handler, a timer acts on it once it is visible, and the test then reads what
 * Main stored and applied. The constructor records the output folder and the history-clearing
 * choice; Dispose writes them back, switches the proxy off with an empty address and port, and
 * passes everything through WriteProviderValues and UpdateProxySettings before disposing Main.
 * Covered are saving versus cancelling, the file-name pattern builder and the proxy modes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Utils;
using Xunit;
using OptionsForm = global::FreeAllDownload.OptionsForm;
using NamePart = global::FreeAllDownload.OptionsForm.NamePart;

namespace Tests.FreeAllDownload
{
    public class OptionsTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "options-" + Guid.NewGuid().ToString("N"));
        readonly global::FreeAllDownload.Main main = new global::FreeAllDownload.Main();
        readonly string savedFolder;
        readonly int savedHistory;

        public OptionsTests()
        {
            Directory.CreateDirectory(dir);
            // Reading Handle creates the window handle before the tests use Main.
            _ = main.Handle;
            savedFolder = main.GetProvider().getString(Defs.PN.OutputFolder.ToString());
            savedHistory = main.GetProvider().getInt(global::FreeAllDownload.Main.PreferenceKeys.ClearHistoryIndex.ToString());
        }

        // Puts back what OK wrote to the registry and the engine.
        public void Dispose()
        {
            PropsProvider provider = main.GetProvider();
            provider.set(Defs.PN.OutputFolder.ToString(), savedFolder);
            provider.set(global::FreeAllDownload.Main.PreferenceKeys.ClearHistoryIndex.ToString(), savedHistory);
            // The proxy is not recorded beforehand; it is reset to off with an empty address and
            // port.
            provider.set(Defs.CommonPN.UseProxy.ToString(), 0);
            provider.set(Defs.PN.ProxyAddress.ToString(), "");
            provider.set(Defs.PN.ProxyPort.ToString(), "");
            Private.Call(main, "WriteProviderValues");
            Private.Call(main, "UpdateProxySettings");
            main.Dispose();
            Directory.Delete(dir, true);
        }

        // Opens Options as the menu item does; act works on the shown dialog and ends it with OK or Cancel.
        void ShowOptions(Action<OptionsForm> act, OptionsForm.TabType tab = OptionsForm.TabType.Output)
        {
            // The dialog is fetched through Main's getter, so the instance prepared here is the
            // one ApplySettingsFromDialog then shows.
            var form = (OptionsForm)Private.Call(main, "get_OptionsForm_c");
            form.SetNecessaryTab(tab);
            Exception failure = null;
            // The code after ApplySettingsFromDialog expects the dialog to be closed by then, so
            // the test's actions run from this timer; it stops at its first tick with the form
            // visible, so act runs once.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                if (!form.Visible)
                    return;
                timer.Stop();
                try
                {
                    // An exception from act is kept and the form closed so the dialog ends, and
                    // the failure is rethrown once the call returns.
                    act(form);
                }
                catch (Exception x)
                {
                    failure = x;
                    form.Close();
                }
            };
            timer.Start();
            Private.Call(main, "ApplySettingsFromDialog", main, EventArgs.Empty);
            timer.Dispose();
            if (failure != null)
                throw failure;
        }

        /// <summary>
        /// OK and Cancel call the dialog's click handlers directly.
        /// </summary>
        static void Ok(OptionsForm form) => Private.Call(form, "HandleOkClick", form, EventArgs.Empty);

        static void Cancel(OptionsForm form) => Private.Call(form, "HandleCancelClick", form, EventArgs.Empty);

        // OK saves the folder and the history interval, Main applies them and keeps them for the next start;
        // Cancel leaves them.
        [Fact]
        public void OkSavesAndAppliesCancelLeaves()
        {
            ShowOptions(form =>
            {
                Private.Field<TextBox>(form, "outputFolderBox").Text = dir;
                Private.Field<ComboBox>(form, "clearHistoryCombo").SelectedIndex = 0;
                Ok(form);
            });

            Assert.Equal(dir, main.GetProvider().getString(Defs.PN.OutputFolder.ToString()));
            // Index 0 maps to one day: 24 × 60 × 60 × 1000 = 86 400 000 ms.
            Assert.Equal(24 * 60 * 60 * 1000, Private.Field<Timer>(main, "historyTimer").Interval);
            // A new Main reading the folder shows OK stored it, not just kept it in memory.
            using (var restarted = new global::FreeAllDownload.Main())
                Assert.Equal(dir, restarted.GetProvider().getString(Defs.PN.OutputFolder.ToString()));

            ShowOptions(form =>
            {
                Assert.Equal(dir, Private.Field<TextBox>(form, "outputFolderBox").Text);
                Private.Field<TextBox>(form, "outputFolderBox").Text = Path.GetTempPath();
                Private.Field<ComboBox>(form, "clearHistoryCombo").SelectedIndex = 2;
                Cancel(form);
            });

            // After Cancel, the folder, the stored index and the timer interval must all still
            // hold the values OK saved.
            Assert.Equal(dir, main.GetProvider().getString(Defs.PN.OutputFolder.ToString()));
            Assert.Equal(0, main.GetProvider().getInt(global::FreeAllDownload.Main.PreferenceKeys.ClearHistoryIndex.ToString()));
            Assert.Equal(24 * 60 * 60 * 1000, Private.Field<Timer>(main, "historyTimer").Interval);
            // Reopening checks that the dialog shows the saved values, not the cancelled edits.
            ShowOptions(form =>
            {
                Assert.Equal(dir, Private.Field<TextBox>(form, "outputFolderBox").Text);
                Assert.Equal(0, Private.Field<ComboBox>(form, "clearHistoryCombo").SelectedIndex);
                Cancel(form);
            });
        }

        // The checked name parts make the name in list order, joined by the chosen separator; the order and the
        // separator come back the same after OK.
        [Theory]
        [InlineData(new[] { NamePart.Numbering, NamePart.Title }, NamePart.Title, true, 0, "pre", "")]
        [InlineData(new[] { NamePart.Numbering, NamePart.Title, NamePart.DownloadDate }, NamePart.Numbering, false, 5, "", "end")]
        [InlineData(new[] { NamePart.Title, NamePart.ResolutionStandard }, NamePart.ResolutionStandard, true, 3, "", "")]
        public void NamePartsFollowTheirOrderAndSeparator(NamePart[] included, NamePart moved, bool up, int separator, string prefix, string postfix)
        {
            string sample = null;
            ShowOptions(form =>
            {
                var list = Private.Field<ListView>(form, "itemList");
                foreach (ListViewItem item in list.Items)
                    item.Checked = included.Contains((NamePart)item.Tag);
                Private.Field<ComboBox>(form, "listCombo1").SelectedIndex = separator;
                Private.Field<TextBox>(form, "listTextBox1").Text = prefix;
                Private.Field<TextBox>(form, "listTextBox2").Text = postfix;
                // Moving up goes all the way to the top, one ReorderItems call per step, so a part
                // at index 3 takes three calls; moving down is a single MoveSelectedItems step.
                List<NamePart> order = list.Items.Cast<ListViewItem>().Select(i => (NamePart)i.Tag).ToList();
                int index = order.IndexOf(moved);
                int target = up ? 0 : index + 1;
                list.Items[index].Selected = true;
                for (int step = index; step != target; step += up ? -1 : 1)
                    Private.Call(form, up ? "ReorderItems" : "MoveSelectedItems", form, EventArgs.Empty);
                // The local order mirrors the move so the expected preview follows the reordered
                // list.
                order.Remove(moved);
                order.Insert(target, moved);

                // Expected preview: prefix, the checked parts in the new order, then postfix,
                // joined by the chosen separator; numbering shows as 001, the date as today in
                // DEFAULT_DATE_FORMAT, and other parts by the text of the list item keyed by their
                // number.
                var parts = new List<string>();
                if (prefix != "")
                    parts.Add(prefix);
                foreach (NamePart part in order.Where(included.Contains))
                    parts.Add(part == NamePart.Numbering ? "001" : part == NamePart.DownloadDate ? DateTime.Now.ToString(global::FreeAllDownload.Main.DEFAULT_DATE_FORMAT) : list.Items[((int)part).ToString()].Text);
                if (postfix != "")
                    parts.Add(postfix);
                // listLabel4 holds the preview; its text is kept to compare after reopening.
                sample = Private.Field<Label>(form, "listLabel4").Text;
                Assert.Equal(string.Join(OptionsForm.GetSeparatorChar(separator), parts), sample);
                Ok(form);
            }, OptionsForm.TabType.FileName);

            // Reopening checks that OK stored the separator and that the preview rebuilt from the
            // stored settings reads the same.
            ShowOptions(form =>
            {
                Assert.Equal(separator, Private.Field<ComboBox>(form, "listCombo1").SelectedIndex);
                Assert.Equal(sample, Private.Field<Label>(form, "listLabel4").Text);
                Cancel(form);
            }, OptionsForm.TabType.FileName);
        }

        // No proxy, the system proxy and the manual one map to the proxy Main hands to the engine and uses itself.
        [Theory]
        [InlineData(0, null)]
        [InlineData(1, "system.proxy")]
        [InlineData(2, "manual.proxy")]
        public void ProxyModeChoosesTheProxyHandedOn(int mode, string expectedHost)
        {
            // The system proxy values are set directly so mode 1 has a known host; the manual
            // fields are filled in every case, so modes 0 and 1 show that they are ignored.
            main.GetProvider().set(Defs.PN.SystemProxyAddress.ToString(), "system.proxy");
            main.GetProvider().set(Defs.PN.SystemProxyPort.ToString(), "3128");

            ShowOptions(form =>
            {
                Private.Field<ComboBox>(form, "connectionCombo").SelectedIndex = mode;
                Private.Field<TextBox>(form, "connectionTextBox1").Text = "manual.proxy";
                Private.Field<TextBox>(form, "connectionTextBox2").Text = "8080";
                Ok(form);
            });

            // NetUtils.WebProxy and Main's GetWebProxy must agree; for mode 0 there is no proxy
            // and the ?. chain yields null.
            Assert.Equal(expectedHost, NetUtils.WebProxy?.Address?.Host);
            Assert.Equal(expectedHost, ((WebProxy)Private.Call(main, "GetWebProxy"))?.Address?.Host);
        }
    }
}
