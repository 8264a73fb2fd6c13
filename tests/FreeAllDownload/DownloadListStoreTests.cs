/*
 * Saves and reloads the download list with DownloadListStore, in a folder of its own under the
 * temp path that Dispose removes with its contents. Each store gets the Items of a new Dl2View,
 * and a second store on the same folder reads what the first one wrote. The tests cover the
 * history of finished rows and the queue of waiting links written by DownloadThreadProc. They also
 * cover a popular list file that cannot be parsed and the XML written for a playlist and its
 * entries.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DownloadListPersistence;
using DVDVideoSoft.Controls;
using DVDVideoSoft.Utils;
using Xunit;

namespace Tests.FreeAllDownload
{
    public class DownloadListStoreTests : IDisposable
    {
        /// <summary>
        /// A new name per test class instance; xUnit makes one instance per test, so no test sees
        /// another's files.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "store-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        /// <summary>
        /// Builds a row with a distinct title, status and output path per name. An error code other
        /// than 0 also sets the message "no stream", so the playlist test can check both
        /// attributes.
        /// </summary>
        static DliItem Item(string name, DliItem.ItemState state, uint error = 0) =>
            new DliItem("http://host/" + name)
            {
                Title = name,
                Duration = 90,
                SelectedFormat = "MP4 640x360",
                Status = name + " status",
                State = state,
                UserData = new DliItemInfo { OutputFileNameAfterDownloading = "/out/" + name + ".mp4", LastError = error, LastErrorMessage = error == 0 ? null : "no stream" },
            };

        [Fact]
        public void CompletedVideosComeBackFromTheHistoryFile()
        {
            var store = new DownloadListStore(new Dl2View().Items, folder);
            store.Videos.Add(Item("first", DliItem.ItemState.Completed));
            // The Ready row is saved in the same list, but the Single check below shows that only
            // the Completed one comes back.
            store.Videos.Add(Item("waiting", DliItem.ItemState.Ready));
            store.SaveItems(true);

            var loaded = new DownloadListStore(new Dl2View().Items, folder);
            loaded.LoadFromTempFile();

            DliItem video = Assert.Single(loaded.Videos);
            Assert.Equal("http://host/first", video.Url);
            Assert.Equal("first", video.Title);
            Assert.Equal(90, video.Duration);
            Assert.Equal("MP4 640x360", video.SelectedFormat);
            Assert.Equal("first status", video.Status);
            Assert.Equal("/out/first.mp4", ((DliItemInfo)video.UserData).OutputFileNameAfterDownloading);
        }

        [Fact]
        public void SavedListQueuesWaitingLinksAndKeepsFinishedOnesAsHistory()
        {
            var view = new Dl2View();
            var store = new DownloadListStore(view.Items, folder);
            // The waiting row sits in the view's Items and the finished one in Playlists.
            // DownloadThreadProc is called on the test thread, so its files are written by the
            // time it returns.
            view.Items.Add(Item("waiting", DliItem.ItemState.Ready));
            store.Playlists.Add(Item("done", DliItem.ItemState.Completed));
            store.DownloadThreadProc();

            var loaded = new DownloadListStore(new Dl2View().Items, folder);
            loaded.Update();
            // The waiting link comes back as a queued url, and once it is taken the store has no
            // urls left.
            Assert.Equal("http://host/waiting", loaded.TakeNextUrl());
            Assert.Empty(loaded.GetItemUrls());

            // The completed row that was added to Playlists comes back in Videos after
            // LoadFromTempFile.
            loaded.LoadFromTempFile();
            Assert.Equal("done", Assert.Single(loaded.Videos).Title);
        }

        // A popular list that cannot be read leaves no popular items and the history read before it.
        [Fact]
        public void UnreadablePopularListKeepsTheHistory()
        {
            var store = new DownloadListStore(new Dl2View().Items, folder);
            store.Videos.Add(Item("first", DliItem.ItemState.Completed));
            store.SaveItems(true);
            var loaded = new DownloadListStore(new Dl2View().Items, folder);
            loaded.LoadFromTempFile();
            // The private path is read by reflection, so the test breaks exactly the file
            // LoadPopularList will read, after the history has already been loaded.
            File.WriteAllText(Private.Field<string>(loaded, "popularListFilePath"), "<broken");

            loaded.LoadPopularList();

            Assert.Equal("first", Assert.Single(loaded.Videos).Title);
            Assert.Empty(loaded.PopularItems);
        }

        [Fact]
        public void PlaylistIsSavedWithItsEntriesAndTheFailedEntrysError()
        {
            var playlist = new DliItem("http://host/list") { Kind = DliItem.ItemKind.Playlist, Title = "list", State = DliItem.ItemState.Completed };
            var info = new DliItemInfo();
            // The entries are in three states: Opening, Completed, and Failed with error 1002. All
            // three are expected in the saved file, in the order they were added.
            info.AddSubItem(Item("one", DliItem.ItemState.Opening));
            info.AddSubItem(Item("two", DliItem.ItemState.Completed));
            info.AddSubItem(Item("three", DliItem.ItemState.Failed, 1002));
            playlist.UserData = info;
            var store = new DownloadListStore(new Dl2View().Items, folder);
            store.Videos.Add(playlist);
            store.SaveItems(true);

            // Single requires the folder, searched with its subfolders, to hold exactly one file
            // after the save. The playlist element is looked for directly under the root.
            XElement saved = XDocument.Load(Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Single())
                .Root.Element((string)DownloadListStore.PlaylistElementName);
            XElement[] entries = saved.Elements((string)DownloadListStore.VideoElementName).ToArray();
            Assert.Equal(new[] { "http://host/one", "http://host/two", "http://host/three" }, entries.Select(e => (string)e.Attribute((string)DownloadListStore.UrlAttributeName)));
            // The entry without an error gets no LastError attribute at all, while the failed one
            // carries both its code and its message.
            Assert.Null(entries[1].Attribute((string)DownloadListStore.LastErrorAttributeName));
            Assert.Equal("1002", (string)entries[2].Attribute((string)DownloadListStore.LastErrorAttributeName));
            Assert.Equal("no stream", (string)entries[2].Attribute((string)DownloadListStore.LastErrorMessageAttributeName));
        }
    }
}
