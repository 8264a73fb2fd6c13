// Stand-in for DVDVideoSoft.Utils.TagsFormAdvanced: the dialog that sets how the tags of the chosen files are
// written (track numbers, year, title).
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DVDVideoSoft.AppFxApi;

namespace DVDVideoSoft.Utils
{
    public class TagsFormAdvanced : Form
    {
        private readonly CheckBox autoNumber = new CheckBox { Text = "Number the tracks", Location = new Point(12, 36), AutoSize = true };
        private readonly CheckBox useYear = new CheckBox { Text = "Write the current year", Location = new Point(12, 60), AutoSize = true };
        private readonly CheckBox useTitle = new CheckBox { Text = "Write the title", Location = new Point(12, 84), AutoSize = true };
        private readonly Label filesLabel = new Label { Location = new Point(12, 12), AutoSize = true };

        public event VoidDelegate AutoTagsClicked;

        public TagsFormAdvanced()
        {
            Text = "Tags";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(360, 150);
            Controls.AddRange(new Control[] { filesLabel, autoNumber, useYear, useTitle });
            var auto = new Button { Text = "Auto tags", Location = new Point(12, 115), Size = new Size(90, 25) };
            auto.Click += (s, e) => AutoTagsClicked?.Invoke();
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(184, 115), Size = new Size(80, 25) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(270, 115), Size = new Size(80, 25) };
            Controls.AddRange(new Control[] { auto, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        // True when the user confirms; state then holds the choices.
        public bool ShowModal(IWin32Window owner, IList<ConversionInfo> items, out TagsFormStateData state, TagsFormStateData initialState, bool multiple)
        {
            filesLabel.Text = items.Count + " file(s)";
            var initial = initialState ?? new TagsFormStateData();
            autoNumber.Checked = initial.AutoNumberTracks;
            useYear.Checked = initial.UseYear;
            useTitle.Checked = initial.UseTitle;
            state = null;
            if (ShowDialog(owner) != DialogResult.OK)
                return false;
            state = new TagsFormStateData { AutoNumberTracks = autoNumber.Checked, UseYear = useYear.Checked, UseTitle = useTitle.Checked };
            return true;
        }

        // Tags found while the dialog is open; this dialog shows no per-file tags.
        public void Update(TagsInfo tags)
        {
        }
    }
}
