// Stand-in for DVDVideoSoft.Utils.ConfigurePopularListForm: edits the list of popular links (remove entries or go
// back to the default list).
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DVDVideoSoft.AppFxApi;

namespace DVDVideoSoft.Utils
{
    public class ConfigurePopularListForm : Form
    {
        private readonly Form owner;
        private readonly ListBox list = new ListBox { Location = new Point(12, 12), Size = new Size(300, 200), DisplayMember = "Title" };

        public event VoidDelegate ResetToDefaultClick;

        public ConfigurePopularListForm(Form owner)
        {
            this.owner = owner;
            Text = Application.ProductName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(420, 224);
            Controls.Add(list);
            var remove = new Button { Text = "Remove", Location = new Point(324, 12), Size = new Size(84, 25) };
            remove.Click += (s, e) =>
            {
                if (list.SelectedIndex >= 0)
                    list.Items.RemoveAt(list.SelectedIndex);
            };
            var reset = new Button { Text = "Default", Location = new Point(324, 43), Size = new Size(84, 25) };
            reset.Click += (s, e) => ResetToDefaultClick?.Invoke();
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(324, 156), Size = new Size(84, 25) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(324, 187), Size = new Size(84, 25) };
            Controls.AddRange(new Control[] { remove, reset, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        // The edited list when the user confirms, otherwise the given one.
        public IList<MediaFormatHelper.PopularListItem> ShowModal(IList<MediaFormatHelper.PopularListItem> items)
        {
            UpdatePopularList(items);
            if (ShowDialog(owner) != DialogResult.OK)
                return new List<MediaFormatHelper.PopularListItem>(items);
            var result = new List<MediaFormatHelper.PopularListItem>();
            foreach (MediaFormatHelper.PopularListItem item in list.Items)
                result.Add(item);
            return result;
        }

        public void UpdatePopularList(IList<MediaFormatHelper.PopularListItem> items)
        {
            list.Items.Clear();
            foreach (MediaFormatHelper.PopularListItem item in items)
                list.Items.Add(item);
        }
    }
}
