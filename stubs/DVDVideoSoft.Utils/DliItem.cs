// Stand-in for DVDVideoSoft.Utils.DliItem: one row of the download list (a link, a playlist or a file), its state,
// progress and texts; UserData carries its DliItemInfo.
using System;
using System.Drawing;

namespace DVDVideoSoft.Utils
{
    public class DliItem
    {
        public enum ItemKind
        {
            Single,
            Video,
            Playlist,
            File
        }

        public enum ItemState
        {
            NotReady,
            Opening,
            PreReady,
            Ready,
            Enqueued,
            Downloading,
            Processing,
            Converting,
            Paused,
            Completed,
            Failed,
            Cancelled
        }

        public DliItem(string url)
        {
            Url = url;
        }

        public DliItem(ItemKind kind)
        {
            Kind = kind;
        }

        // Raised by EditTitle so that the list showing the item can open its title for editing.
        public event EventHandler TitleEditRequested;

        public string Url { get; set; }
        public string Title { get; set; }
        public string User { get; set; }
        public string Status { get; set; }
        public string SelectedFormat { get; set; }
        public string EstimatedSize { get; set; }
        public string ThumbnailUrl { get; set; }
        public string ImagePath { get; set; }
        public string YTArtworkPath { get; set; }
        public Image Image { get; set; }
        public Image Thumbnail { get; set; }
        public int Duration { get; set; }
        public int VideoCount { get; set; }
        public int CheckedVideoCount { get; set; }
        public float Progress { get; set; }
        public bool Checked { get; set; } = true;
        public bool Selected { get; set; }
        public bool IsFailedFatally { get; set; }
        public bool CaptchaDlgIsShown { get; set; }
        public ItemKind Kind { get; set; }
        public ItemState State { get; set; }
        public object UserData { get; set; }

        public bool IsMultiItem => Kind == ItemKind.Playlist;

        public bool IsSingleItem => !IsMultiItem;

        public bool IsFinished => State == ItemState.Completed || State == ItemState.Failed || State == ItemState.Cancelled;

        // Queued or working; an item still opening is told apart by its callers.
        public bool IsBusy => State == ItemState.Enqueued || State == ItemState.Downloading
            || State == ItemState.Processing || State == ItemState.Converting;

        public void EditTitle()
        {
            TitleEditRequested?.Invoke(this, EventArgs.Empty);
        }

        public void SetError(uint error, string message)
        {
            if (UserData is DliItemInfo info)
                info.LastError = error;
            Status = message;
            State = ItemState.Failed;
        }

        // Percent done; with conversion, downloading fills the first half and converting the second.
        // A playlist averages its checked entries, finished ones counting 100.
        public float GetOverallProgress(bool withConversion)
        {
            if (!IsMultiItem || !(UserData is DliItemInfo info))
                return OwnProgress(this, withConversion);
            float sum = 0;
            int count = 0;
            foreach (DliItem sub in info.CheckedSubItems)
            {
                sum += OwnProgress(sub, withConversion);
                count++;
            }
            return count == 0 ? 0 : sum / count;
        }

        private static float OwnProgress(DliItem item, bool withConversion)
        {
            if (item.State == ItemState.Completed)
                return 100f;
            if (!withConversion)
                return item.Progress;
            return 50f * ((item.State == ItemState.Converting ? 1 : 0) + item.Progress / 100f);
        }
    }
}
