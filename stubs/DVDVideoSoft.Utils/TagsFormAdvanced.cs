// Stand-in for DVDVideoSoft.Utils.TagsFormAdvanced: the dialog that edits the title and artist of the chosen files
// and sets how their tags are written (track numbers, year, title).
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
        private readonly TextBox titleBox = new TextBox { Location = new Point(70, 112), Size = new Size(278, 20) };
        private readonly TextBox artistBox = new TextBox { Location = new Point(70, 138), Size = new Size(278, 20) };

        public event VoidDelegate AutoTagsClicked;

        public TagsFormAdvanced()
        {
            Text = "Tags";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(360, 202);
            Controls.AddRange(new Control[] { filesLabel, autoNumber, useYear, useTitle, titleBox, artistBox,
                new Label { Text = "Title", Location = new Point(12, 115), AutoSize = true },
                new Label { Text = "Artist", Location = new Point(12, 141), AutoSize = true } });
            var auto = new Button { Text = "Auto tags", Location = new Point(12, 167), Size = new Size(90, 25) };
            auto.Click += (s, e) => AutoTagsClicked?.Invoke();
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(184, 167), Size = new Size(80, 25) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(270, 167), Size = new Size(80, 25) };
            Controls.AddRange(new Control[] { auto, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        // True when the user confirms; state then holds the choices, and the title (one file) and the artist are set
        // on the items.
        public bool ShowModal(IWin32Window owner, IList<ConversionInfo> items, out TagsFormStateData state, TagsFormStateData initialState, bool multiple)
        {
            filesLabel.Text = items.Count + " file(s)";
            var initial = initialState ?? new TagsFormStateData();
            autoNumber.Checked = initial.AutoNumberTracks;
            useYear.Checked = initial.UseYear;
            useTitle.Checked = initial.UseTitle;
            titleBox.Enabled = items.Count == 1;
            titleBox.Text = items.Count == 1 ? items[0].Title : "";
            artistBox.Text = items.Count > 0 ? items[0].Artist : "";
            state = null;
            if (ShowDialog(owner) != DialogResult.OK)
                return false;
            foreach (ConversionInfo item in items)
            {
                if (titleBox.Enabled)
                    item.Title = titleBox.Text;
                item.Artist = artistBox.Text;
            }
            state = new TagsFormStateData { AutoNumberTracks = autoNumber.Checked, UseYear = useYear.Checked, UseTitle = useTitle.Checked };
            return true;
        }

        // Tags found while the dialog is open are shown in its fields.
        public void Update(TagsInfo tags)
        {
            if (titleBox.Enabled && !string.IsNullOrEmpty(tags.Title))
                titleBox.Text = tags.Title;
            if (!string.IsNullOrEmpty(tags.Artist))
                artistBox.Text = tags.Artist;
        }
    }
}
