/*
 * Saves a download list to XML files in a storage folder under the data folder and loads it back.
 * A load opens one shared reader, checks the declaration and root element, then hands each entry
 * to ReadItem. ReadItem keeps completed entries in Videos, rebuilding playlists with their
 * children, and queues the URLs of ready entries in itemUrls for TakeNextUrl. SaveItems writes
 * entries back through WriteItem and WriteSubItems, to either the main list file or a temp file. A
 * second file holds the popular list, read by LoadPopularList and written by SaveToListFile. Both
 * loads of the main list and SaveItems lock syncRoot; the popular-list methods do not lock.
 */
#nullable disable
namespace DownloadListPersistence
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Xml;
    using App.Presets;
    using DVDVideoSoft.Controls;
    using DVDVideoSoft.Utils;
    using DVDVideoSoft.YouTubeResources;
    using StringTable = StringResources2.StringTable;

    /// <summary>
    /// One instance serves one data folder. The same reader field and item lists are used by all
    /// loads and saves, so two loads must not run at once outside the lock.
    /// </summary>
    internal class DownloadListStore {
        /// <summary>
        /// Element and attribute names shared by the readers and writers. They are typed as object,
        /// so each use casts them to string. A file written with one set of names can only be read
        /// back while the same fields supply them.
        /// </summary>
        public static readonly object RootElementName;
        public static readonly object VersionAttributeName;
        public static readonly object ItemElementName;
        public static readonly object VideoElementName;
        public static readonly object PlaylistElementName;
        public static readonly object MediaTypeAttributeName;
        public static readonly object DownloadedFileAttributeName;
        public static readonly object ChildCountAttributeName;
        public static readonly object TimestampAttributeName;
        public static readonly object DirectoryAttributeName;
        public static readonly object ListElementName;
        public static readonly object CheckedCountAttributeName;
        public static readonly object VideoCountAttributeName;
        public static readonly object EstimatedSizeAttributeName;
        public static readonly object DefaultFormatAttributeName;
        public static readonly object KindAttributeName;
        public static readonly object StateAttributeName;
        public static readonly object StatusAttributeName;
        public static readonly object UrlAttributeName;
        public static readonly object TitleAttributeName;
        public static readonly object DurationAttributeName;
        public static readonly object SelectedFormatAttributeName;
        public static readonly object ImagePathAttributeName;
        public static readonly object OutputFileNameAttributeName;
        public static readonly object CheckedAttributeName;
        public static readonly object LastErrorAttributeName;
        public static readonly object LastErrorMessageAttributeName;
        public static readonly object DownloadDateAttributeName;
        public static readonly object DownloadCultureAttributeName;
        public static readonly object GroupIdAttributeName;
        public static readonly object ImageResourceAttributeName;
        public static readonly object CategoryAttributeName;

        /// <summary>
        /// Only Completed playlists from this list reach the main file. A non-empty list alone
        /// makes GetNeedsSave return true.
        /// </summary>
        public List<DliItem> Playlists;
        /// <summary>
        /// Filled by loads with Completed entries only. Every load clears it first and clears it
        /// again on failure, so a failed load never leaves a partial list.
        /// </summary>
        public List<DliItem> Videos;
        public List<MediaFormatHelper.PopularListItem> PopularItems;
        /// <summary>
        /// Set to true when a load finds a completed entry. ClearAll and ClearDownloadFolder reset
        /// it; SetModified and SetDirty both write it.
        /// </summary>
        private bool modified;
        /// <summary>
        /// Shared by all instances and created by the first constructor, so no static method may
        /// log before an instance exists.
        /// </summary>
        private static ILogWriter logger;
        private static readonly string StorageName;
        private static readonly string PopularListName;
        private static readonly string FormatVersion;
        /// <summary>
        /// Used both to parse DownloadDate in ParseDate and to format it in WriteItem and
        /// WriteSubItems. Changing it makes dates in existing files fall back to the current time.
        /// </summary>
        private static string DateFormat;
        private string storageFolder;
        private string listFilePath;
        private string popularListFilePath;
        private string tempListFilePath;
        /// <summary>
        /// Replaced by each load and closed in that load's finally block. ReadAttribute and every
        /// Read helper work on whatever node it is currently on.
        /// </summary>
        private XmlReader reader;
        /// <summary>
        /// Stays null until LoadFromBackup creates it; Update uses that null as its signal to load.
        /// GetItemUrls, JoinItemUrls and TakeNextUrl need it to be non-null.
        /// </summary>
        private List<string> itemUrls;
        /// <summary>
        /// An external collection passed to the constructor. SaveItems walks it backwards from just
        /// before the current item.
        /// </summary>
        private Dl2View.DliItemCollection items;
        private object syncRoot;
        /// <summary>
        /// Backs both CurrentPlaylist and RunningItem. SaveItems also uses it as the point where
        /// writing of the shared collection starts.
        /// </summary>
        private DliItem currentItem;

        /// <summary>
        /// Runs once, before the first use of the type, so every name field is set before any read
        /// or write.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static DownloadListStore()
        {
            RootElementName = StringTable.GetString(74490);
            VersionAttributeName = StringTable.GetString(74508);
            ItemElementName = StringTable.GetString(74526);
            VideoElementName = StringTable.GetString(74552);
            PlaylistElementName = StringTable.GetString(74566);
            MediaTypeAttributeName = StringTable.GetString(74586);
            DownloadedFileAttributeName = StringTable.GetString(74612);
            ChildCountAttributeName = StringTable.GetString(74642);
            TimestampAttributeName = StringTable.GetString(74668);
            DirectoryAttributeName = StringTable.GetString(74684);
            ListElementName = StringTable.GetString(74706);
            CheckedCountAttributeName = StringTable.GetString(74722);
            VideoCountAttributeName = StringTable.GetString(74760);
            EstimatedSizeAttributeName = StringTable.GetString(74800);
            DefaultFormatAttributeName = StringTable.GetString(74830);
            KindAttributeName = StringTable.GetString(74886);
            StateAttributeName = StringTable.GetString(74898);
            StatusAttributeName = StringTable.GetString(74912);
            UrlAttributeName = StringTable.GetString(74928);
            TitleAttributeName = StringTable.GetString(74938);
            DurationAttributeName = StringTable.GetString(74952);
            SelectedFormatAttributeName = StringTable.GetString(74972);
            ImagePathAttributeName = StringTable.GetString(74988);
            OutputFileNameAttributeName = StringTable.GetString(75010);
            CheckedAttributeName = StringTable.GetString(75034);
            LastErrorAttributeName = StringTable.GetString(75052);
            LastErrorMessageAttributeName = StringTable.GetString(75074);
            DownloadDateAttributeName = StringTable.GetString(75102);
            DownloadCultureAttributeName = StringTable.GetString(75130);
            GroupIdAttributeName = StringTable.GetString(75162);
            ImageResourceAttributeName = StringTable.GetString(75180);
            CategoryAttributeName = StringTable.GetString(75212);
            StorageName = StringTable.GetString(75254);
            PopularListName = StringTable.GetString(75272);
            FormatVersion = StringTable.GetString(75290);
            DateFormat = StringTable.GetString(75300);
        }

        #region Properties

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DliItem GetCurrentItem()
        {
            return this.currentItem;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCurrentItem(DliItem item)
        {
            this.currentItem = item;
        }

        /// <summary>
        /// True when an entry was marked modified, or when any playlist is present whatever its
        /// state. The second case lets an unsaved list of playlists request a save.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetNeedsSave()
        {
            return this.modified || (this.Playlists != null && this.Playlists.Count > 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetModified(bool value)
        {
            this.modified = value;
        }

        /// <summary>
        /// Returns true at the first Completed playlist. Otherwise it falls back to the modified
        /// flag, so a load that found completed videos also yields true. ConvInfoAutoUpdate exposes
        /// this value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasCompletedItem()
        {
            if (null != this.Playlists && this.Playlists.Count > 0)
            {
                foreach (DliItem item in this.Playlists)
                {
                    if (item.State == DliItem.ItemState.Completed)
                    {
                        return true;
                    }
                }
            }
            return this.modified;
        }

        /// <summary>
        /// Has the same effect as SetModified; both write the one flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDirty(bool value)
        {
            this.modified = value;
        }

        /// <summary>
        /// CurrentPlaylist and RunningItem read and write the same field, so setting one changes
        /// the other.
        /// </summary>
        public DliItem CurrentPlaylist
        {
            get { return this.GetCurrentItem(); }
            set { this.SetCurrentItem(value); }
        }

        public DliItem RunningItem
        {
            get { return this.GetCurrentItem(); }
            set { this.SetCurrentItem(value); }
        }

        public bool ConvInfoAutoUpdate
        {
            get { return this.HasCompletedItem(); }
        }
        #endregion Properties

        #region Constructor and helpers

        /// <summary>
        /// Builds the three file paths inside storageFolder, which is dataFolder combined with
        /// StorageName. When a file is missing, the constructor tries to move an older storage
        /// folder into place. Nothing is read here; loading waits for LoadFromBackup,
        /// LoadFromTempFile or LoadPopularList.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DownloadListStore(Dl2View.DliItemCollection items, string dataFolder)
        {
            this.Playlists = new List<DliItem>();
            this.Videos = new List<DliItem>();
            this.PopularItems = new List<MediaFormatHelper.PopularListItem>();
            this.syncRoot = new object();

            if (logger == null)
            {
                logger = (ILogWriter)DVDVideoSoft.AppFx.Logger.GetLogger(typeof(DownloadListStore).Name);
            }

            this.items = items;
            this.storageFolder = Path.Combine(dataFolder, StorageName);
            this.listFilePath = Path.Combine(this.storageFolder, StorageName + StringTable.GetString(70946));
            this.popularListFilePath = Path.Combine(this.storageFolder, PopularListName + StringTable.GetString(70958));
            this.tempListFilePath = Path.Combine(this.storageFolder, StorageName + StringTable.GetString(70970));

            // Migration runs only while the main list file is absent. It looks for a folder of the
            // same last name under an app-data root and moves that whole folder, not just the one
            // file.
            if (!File.Exists(this.listFilePath))
            {
                try
                {
                    string oldRoot = FileUtils.GetDvsPath(FileUtils.DvsFolderType.AppData, StringTable.GetString(70990)) + StringTable.GetString(71006);
                    // When dataFolder ends with the string-table suffix, those characters are
                    // trimmed first. Path.GetFileName then returns the last folder name rather
                    // than an empty string.
                    string folder = dataFolder.EndsWith(StringTable.GetString(71012))
                        ? dataFolder.TrimEnd(StringTable.GetString(71018).ToCharArray())
                        : dataFolder;
                    string folderName = Path.GetFileName(folder);
                    string oldFolder = Path.Combine(Path.Combine(oldRoot, folderName), StorageName);
                    string oldListFile = Path.Combine(oldFolder, StorageName + StringTable.GetString(71024));
                    if (File.Exists(oldListFile))
                    {
                        // Directory.Move throws when the target folder already exists. The catch
                        // below logs this, and the constructor goes on without the old data.
                        Directory.Move(oldFolder, this.storageFolder);
                    }
                }
                catch (Exception ex)
                {
                    logger.Error(StringTable.GetString(71036) + ex.Message);
                }
            }

            // Same migration as above, triggered by a missing popular-list file and checking for
            // that file in the older folder.
            if (!File.Exists(this.popularListFilePath))
            {
                try
                {
                    string oldRoot = FileUtils.GetDvsPath(FileUtils.DvsFolderType.AppData, StringTable.GetString(71112)) + StringTable.GetString(71128);
                    string folder = dataFolder.EndsWith(StringTable.GetString(71134))
                        ? dataFolder.TrimEnd(StringTable.GetString(71140).ToCharArray())
                        : dataFolder;
                    string folderName = Path.GetFileName(folder);
                    string oldFolder = Path.Combine(Path.Combine(oldRoot, folderName), StorageName);
                    string oldListFile = Path.Combine(oldFolder, PopularListName + StringTable.GetString(71146));
                    if (File.Exists(oldListFile))
                    {
                        Directory.Move(oldFolder, this.storageFolder);
                    }
                }
                catch (Exception ex)
                {
                    logger.Error(StringTable.GetString(71158) + ex.Message);
                }
            }
        }

        /// <summary>
        /// Returns the popular-list path, not listFilePath.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetListFilePath()
        {
            return this.popularListFilePath;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IList<string> GetItemUrls()
        {
            // Wraps the live list, so later TakeNextUrl calls show up in the returned view.
            return this.itemUrls.AsReadOnly();
        }

        /// <summary>
        /// Adds the separator only once the result is non-empty. For ["a","b"] it gives "a",
        /// separator, "b". An empty list returns null, and an empty first URL adds no separator
        /// before the second.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string JoinItemUrls()
        {
            string result = null;
            foreach (string url in this.itemUrls)
            {
                if (!string.IsNullOrEmpty(result))
                {
                    result += StringTable.GetString(71234);
                }
                result += url;
            }
            return result;
        }

        /// <summary>
        /// Leaves PopularItems and itemUrls untouched and clears only the in-memory download lists
        /// and the current item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearAll()
        {
            this.Playlists.Clear();
            this.Videos.Clear();
            this.SetCurrentItem(null);
            this.modified = false;
        }

        /// <summary>
        /// Takes URLs from the front, in file order. An empty list makes the indexer throw
        /// ArgumentOutOfRangeException, so callers must check the count first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string TakeNextUrl()
        {
            string url = this.itemUrls[0];
            this.itemUrls.RemoveAt(0);
            return url;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearPlaylists()
        {
            this.Playlists.Clear();
            this.SetCurrentItem(null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearVideos()
        {
            this.Videos.Clear();
        }

        /// <summary>
        /// Empties the storage folder on disk, which holds the list files and saved thumbnails. The
        /// in-memory lists stay as they are.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearDownloadFolder()
        {
            if (logger.IsInfoEnabled)
            {
                logger.Info(StringTable.GetString(71240));
            }

            FileUtils.EmptyDirectory(this.storageFolder, (IList<string>)null);
            this.modified = false;
        }

        /// <summary>
        /// Setting XmlResolver to null stops the reader from fetching external entities or DTDs
        /// that a list file refers to.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static XmlTextReader CreateReader(string path)
        {
            XmlTextReader textReader = new XmlTextReader(path);
            textReader.XmlResolver = null;
            return textReader;
        }

        /// <summary>
        /// Reads the completed entries that LoadFromBackup stored in the temp file. When the file
        /// is absent it returns early and leaves Videos as it was.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadFromTempFile()
        {
            if (logger.IsDebugEnabled)
            {
                logger.Debug(StringTable.GetString(71282));
            }

            if (!File.Exists(this.tempListFilePath))
            {
                return;
            }

            lock (this.syncRoot)
            {
                try
                {
                    this.reader = CreateReader(this.tempListFilePath);
                }
                catch (Exception ex)
                {
                    if (logger.IsWarningEnabled)
                    {
                        logger.Warning(string.Format(StringTable.GetString(71334), ex.Message));
                    }
                }

                try
                {
                    // The order is fixed: declaration, then root, then entries. Each helper
                    // advances the shared reader to the node the next one expects.
                    this.ReadDeclaration();
                    this.ReadRootElement((string)RootElementName);
                    // The file holds every finished video, so what an earlier load read is dropped first.
                    this.Videos.Clear();
                    this.ReadItems();
                }
                catch (XmlException xmlEx)
                {
                    if (logger.IsWarningEnabled)
                    {
                        logger.Warning(string.Format(StringTable.GetString(71492), xmlEx.Message));
                    }

                    this.Videos.Clear();
                }
                catch (Exception ex)
                {
                    if (logger.IsWarningEnabled)
                    {
                        logger.Warning(string.Format(StringTable.GetString(71650), ex.Message));
                    }

                    this.Videos.Clear();
                }
                finally
                {
                    this.reader.Close();
                }
            }
        }

        /// <summary>
        /// Rebuilds PopularItems from the popular-list file. Any malformed node empties the whole
        /// list rather than keeping a prefix.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadPopularList()
        {
            if (logger.IsDebugEnabled)
            {
                logger.Debug(StringTable.GetString(71772));
            }

            if (!File.Exists(this.popularListFilePath))
            {
                return;
            }

            try
            {
                this.reader = CreateReader(this.popularListFilePath);
            }
            catch (Exception ex)
            {
                if (logger.IsWarningEnabled)
                {
                    logger.Warning(string.Format(StringTable.GetString(71824), ex.Message));
                }
            }

            try
            {
                // Items are cleared before reading, and a failed read leaves the list empty.
                this.PopularItems.Clear();
                this.ReadDeclaration();
                // The root and each child must both carry ItemElementName, which matches what
                // SaveToListFile writes.
                this.ReadRootElement((string)ItemElementName);
                // Non-element nodes are skipped, including the root's end tag, so the loop ends
                // only at the end of the file.
                while (this.reader.Read())
                {
                    XmlNodeType nodeType = this.reader.NodeType;
                    if (nodeType == XmlNodeType.Element)
                    {
                        if (this.reader.Name.Equals((string)ItemElementName))
                        {
                            this.ReadPopularItem();
                        }
                        else
                        {
                            throw new XmlException(StringTable.GetString(71982) + this.reader.Name);
                        }
                    }
                }
            }
            catch (XmlException xmlEx)
            {
                if (logger.IsWarningEnabled)
                {
                    logger.Warning(string.Format(StringTable.GetString(72036), xmlEx.Message));
                }

                this.PopularItems.Clear();
            }
            catch (Exception ex)
            {
                if (logger.IsWarningEnabled)
                {
                    logger.Warning(string.Format(StringTable.GetString(72194), ex.Message));
                }

                this.PopularItems.Clear();
            }
            finally
            {
                this.reader.Close();
            }
        }

        /// <summary>
        /// Reads the main list file. Ready entries go to a fresh itemUrls, and completed entries
        /// are written to the temp file through SaveItems(true). Videos is then emptied, so
        /// LoadFromTempFile is how the completed history comes back into memory.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadFromBackup()
        {
            if (logger.IsDebugEnabled)
            {
                logger.Debug(StringTable.GetString(72316));
            }

            lock (this.syncRoot)
            {
                try
                {
                    this.reader = CreateReader(this.listFilePath);
                }
                catch (Exception ex)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.Error(string.Format(StringTable.GetString(72368), ex.Message));
                    }
                }

                try
                {
                    // itemUrls is created before any read, so after this call it is non-null even
                    // when the read fails. Update therefore triggers this load at most once per
                    // instance.
                    this.itemUrls = new List<string>();
                    this.Videos.Clear();
                    this.ReadDeclaration();
                    this.ReadRootElement((string)RootElementName);
                    this.ReadItems();
                    // SaveItems takes the same lock on this thread; Monitor locks are re-entrant,
                    // so this does not block.
                    this.SaveItems(true);
                    this.Videos.Clear();
                }
                catch (XmlException xmlEx)
                {
                    if (logger.IsWarningEnabled)
                    {
                        logger.Warning(string.Format(StringTable.GetString(72526), xmlEx.Message));
                    }

                    this.Videos.Clear();
                }
                catch
                {
                    if (logger.IsWarningEnabled)
                    {
                        logger.Warning(StringTable.GetString(72684));
                    }

                    this.Videos.Clear();
                }
                finally
                {
                    this.reader.Close();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ReadAttribute(object name)
        {
            return this.reader.GetAttribute((string)name);
        }

        /// <summary>
        /// The first node must be an XML declaration, so a file without one is rejected with
        /// XmlException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadDeclaration()
        {
            this.reader.Read();
            if (this.reader.NodeType != XmlNodeType.XmlDeclaration)
            {
                throw new XmlException(StringTable.GetString(72766));
            }
        }

        /// <summary>
        /// IsStartElement moves past whitespace and comments to content before it compares names.
        /// The reader stays on the root element, whose attributes this code does not read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadRootElement(string name)
        {
            this.reader.Read();
            if (!this.reader.IsStartElement(name))
            {
                throw new XmlException(StringTable.GetString(72828) + name);
            }
        }

        /// <summary>
        /// Reads the rest of the document. Known elements are dispatched by their kind attribute,
        /// ItemElementName elements are passed over, and any other element throws. Only the root's
        /// end tag sets finished; hitting end of file first throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadItems()
        {
            bool finished = false;
            while (this.reader.Read())
            {
                XmlNodeType nodeType = this.reader.NodeType;
                if (nodeType == XmlNodeType.Element)
                {
                    if (this.IsKnownElement(this.reader.Name))
                    {
                        int kind;
                        // A missing or non-numeric kind becomes 0, so the entry is handled as a
                        // single video.
                        this.ParseKind(this.ReadAttribute(KindAttributeName), out kind);
                        this.ReadItem(kind);
                    }
                    else if (!this.reader.Name.Equals((string)ItemElementName))
                    {
                        throw new XmlException(StringTable.GetString(72898) + this.reader.Name);
                    }
                }
                else if (nodeType != XmlNodeType.Comment)
                {
                    switch (nodeType)
                    {
                        case XmlNodeType.Whitespace:
                            break;
                        case XmlNodeType.EndElement:
                            // End tags of entries are ignored. Any other end tag except the root's
                            // throws.
                            if (!this.IsKnownElement(this.reader.Name) && !this.reader.Name.Equals((string)ItemElementName))
                            {
                                if (!this.reader.Name.Equals((string)RootElementName))
                                {
                                    throw new XmlException(StringTable.GetString(72952) + this.reader.Name);
                                }
                                finished = true;
                            }
                            break;
                        default:
                            throw new XmlException(StringTable.GetString(73002) + this.reader.NodeType.ToString());
                    }
                }

                // Lets queued UI messages run between nodes so a long file does not freeze the
                // window. Handlers that run here on the same thread can re-enter the lock held by
                // the caller.
                System.Windows.Forms.Application.DoEvents();
            }

            if (!finished)
            {
                throw new XmlException(StringTable.GetString(73048));
            }
        }

        /// <summary>
        /// Acts on the entry's state. Ready queues the URL and skips any playlist body. Failed and
        /// Cancelled drop the entry. Completed rebuilds it and adds it to Videos. A missing or
        /// unknown state parses as Ready, so such entries are queued as URLs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadItem(int kind)
        {
            DliItem.ItemState state = this.ParseState(this.ReadAttribute(StateAttributeName));
            if (state == DliItem.ItemState.Ready)
            {
                this.itemUrls.Add(this.ReadAttribute(UrlAttributeName));
                if (kind > 0)
                {
                    this.SkipPlaylist();
                }
                return;
            }

            if (state != DliItem.ItemState.Completed)
            {
                // A dropped playlist's children are skipped too, so they are not taken for
                // top-level entries.
                if (kind > 0)
                {
                    this.SkipPlaylist();
                }
                return;
            }

            this.SetModified(true);
            DliItem item = new DliItem(this.ReadAttribute(UrlAttributeName));
            item.State = state;
            // Kind 0 reads the video's attributes and kind 1 reads the playlist and its children.
            // Any other kind is added with only its URL and state set.
            if (kind == 0)
            {
                this.ReadItemAttributes(item, false);
            }
            else if (kind == 1)
            {
                this.ReadPlaylist(item);
            }

            this.Videos.Add(item);
        }

        /// <summary>
        /// Builds one popular entry from the current element's attributes. Entries whose
        /// lower-cased title contains the string-table filter text are dropped. A missing title
        /// attribute makes ToLower throw, and LoadPopularList then clears the whole list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadPopularItem()
        {
            string url = this.ReadAttribute(UrlAttributeName);
            string title = this.ReadAttribute(TitleAttributeName);
            if (title.ToLower().Contains(StringTable.GetString(73146)))
            {
                return;
            }

            string groupIdText = this.ReadAttribute(GroupIdAttributeName);
            string imageResourceName = this.ReadAttribute(ImageResourceAttributeName);
            string categoryText = this.ReadAttribute(CategoryAttributeName);
            uint groupId = 0u;
            // An unparsable or missing group id or category becomes 0. The category number is cast
            // straight to the enum, so any value is kept as it is.
            uint.TryParse(groupIdText, out groupId);
            uint category = 0u;
            uint.TryParse(categoryText, out category);

            MediaFormatHelper.PopularListItem popularItem = new MediaFormatHelper.PopularListItem(url, title, groupId, (MediaFormatHelper.PopularListCategory)(int)category, imageResourceName);
            this.PopularItems.Add(popularItem);
        }

        /// <summary>
        /// Missing text yields the current time. Otherwise the text is rewritten by five fixed
        /// replacements and parsed exactly with DateFormat in the invariant culture. A parse
        /// failure is logged and yields the time captured before the attempt.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DateTime ParseDate(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                logger.Debug(StringTable.GetString(73168));
                return DateTime.Now;
            }

            DateTime date = DateTime.Now;
            CultureInfo culture = CultureInfo.InvariantCulture;
            text = text.Replace(StringTable.GetString(73272), StringTable.GetString(73278));
            text = text.Replace(StringTable.GetString(73284), StringTable.GetString(73290));
            text = text.Replace(StringTable.GetString(73296), StringTable.GetString(73302));
            text = text.Replace(StringTable.GetString(73308), StringTable.GetString(73314));
            text = text.Replace(StringTable.GetString(73320), StringTable.GetString(73326));

            try
            {
                date = DateTime.ParseExact(text, DateFormat, culture);
            }
            catch (Exception ex)
            {
                logger.Debug(StringTable.GetString(73332) + text + StringTable.GetString(73394) + ex.ToString());
            }
            return date;
        }

        /// <summary>
        /// Fills an item from the current element's attributes and attaches a fresh DliItemInfo as
        /// UserData. It is used for completed top-level videos and, with belongsToPlaylist set, for
        /// playlist children.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadItemAttributes(DliItem item, bool belongsToPlaylist)
        {
            string title = this.ReadAttribute(TitleAttributeName);
            string duration = this.ReadAttribute(DurationAttributeName);
            string selectedFormat = this.ReadAttribute(SelectedFormatAttributeName);
            string downloadDate = this.ReadAttribute(DownloadDateAttributeName);
            string imagePath = this.ReadAttribute(ImagePathAttributeName);
            string status = this.ReadAttribute(StatusAttributeName);
            string outputFileName = this.ReadAttribute(OutputFileNameAttributeName);
            string lastErrorMessage = this.ReadAttribute(LastErrorMessageAttributeName);
            string estimatedSize = this.ReadAttribute(EstimatedSizeAttributeName);
            uint lastError = 0u;
            TimeSpan durationSpan = TimeSpan.FromSeconds(0d);

            item.Title = title;
            item.EstimatedSize = estimatedSize;
            item.ImagePath = imagePath;
            try
            {
                uint.TryParse(this.ReadAttribute(LastErrorAttributeName), out lastError);
                // Duration round-trips as TimeSpan text: "00:03:25" parses to 205 seconds, the
                // same text WriteItem produces from TimeSpan.FromSeconds(205). Missing text leaves
                // 0.
                TimeSpan.TryParse(duration, out durationSpan);
            }
            catch { }

            item.Duration = (int)durationSpan.TotalSeconds;
            item.SelectedFormat = selectedFormat;

            DliItemInfo info = new DliItemInfo();
            info.InfoDetectedSuccessfully = true;
            info.BelongsToPlaylist = belongsToPlaylist;
            info.OutputFileNameAfterDownloading = outputFileName;
            info.DownloadDate = this.ParseDate(downloadDate);

            // Only playlist children read their own Checked and State attributes. A checked value
            // that parses to 1 means checked, and anything else means unchecked. Top-level videos
            // keep the Completed state set by ReadItem.
            if (belongsToPlaylist)
            {
                int checkedValue;
                this.ParseKind(this.ReadAttribute(CheckedAttributeName), out checkedValue);
                item.Checked = checkedValue == 1;
                item.State = this.ParseState(this.ReadAttribute(StateAttributeName));
            }
            item.Status = status;

            // A failed item without a status gets NoVideoToDownload, which the next check then
            // treats as fatal.
            if (item.State == DliItem.ItemState.Failed && string.IsNullOrEmpty(item.Status))
            {
                item.Status = Strings.NoVideoToDownload;
            }

            // Any of three status texts marks the item as failed fatally.
            if (item.Status.Equals(Strings.NoVideoToDownload) || item.Status.Equals(Strings.DownloadingError) ||
                item.Status.Equals(Strings.ConversionError))
            {
                item.IsFailedFatally = true;
            }

            info.LastError = lastError;
            info.LastErrorMessage = lastErrorMessage;
            item.UserData = info;
        }

        /// <summary>
        /// Reads the playlist's own attributes first, while the reader still sits on its start
        /// element. It then reads children until the playlist's end tag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadPlaylist(DliItem playlist)
        {
            DliItemInfo info = this.ReadPlaylistInfo(playlist);
            // A self-closing playlist has no child nodes and no end tag, so reading on would
            // consume the next entry.
            if (this.reader.IsEmptyElement)
            {
                return;
            }

            while (this.reader.Read())
            {
                XmlNodeType nodeType = this.reader.NodeType;
                if (nodeType == XmlNodeType.Element)
                {
                    if (!this.IsKnownElement(this.reader.Name))
                    {
                        throw new XmlException(StringTable.GetString(73410) + this.reader.Name);
                    }

                    // Any known element counts as a child, not just videos, and takes its URL from
                    // the string-table attribute name.
                    DliItem subItem = new DliItem(this.reader.GetAttribute(StringTable.GetString(73400)));
                    this.ReadItemAttributes(subItem, true);
                    info.AddSubItem(subItem);
                }
                else if (nodeType != XmlNodeType.Comment)
                {
                    switch (nodeType)
                    {
                        case XmlNodeType.Whitespace:
                            break;
                        case XmlNodeType.EndElement:
                            // The playlist end tag finishes the read and video end tags are
                            // skipped; any other end tag throws. If the file ends first, this
                            // method returns quietly and ReadItems then throws because the root
                            // was never closed.
                            if (this.reader.Name == (string)PlaylistElementName)
                            {
                                return;
                            }
                            if (this.reader.Name != (string)VideoElementName)
                            {
                                throw new XmlException(StringTable.GetString(73464) + this.reader.Name);
                            }
                            break;
                        default:
                            throw new XmlException(StringTable.GetString(73514) + this.reader.NodeType.ToString());
                    }
                }

                System.Windows.Forms.Application.DoEvents();
            }
        }

        /// <summary>
        /// Copies the playlist attributes onto the item and returns the info that ReadPlaylist
        /// fills with children.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DliItemInfo ReadPlaylistInfo(DliItem playlist)
        {
            string title = this.ReadAttribute(TitleAttributeName);
            string imagePath = this.ReadAttribute(ImagePathAttributeName);
            string status = this.ReadAttribute(StatusAttributeName);
            string downloadDate = this.ReadAttribute(DownloadDateAttributeName);
            string estimatedSize = this.ReadAttribute(EstimatedSizeAttributeName);
            string duration = this.ReadAttribute(DurationAttributeName);
            int videoCount = 0;
            int checkedVideoCount = 0;
            int defaultFormat = 0;
            string outputFolder = this.ReadAttribute(OutputFileNameAttributeName);
            string selectedFormat = this.ReadAttribute(SelectedFormatAttributeName);
            string lastErrorMessage = this.ReadAttribute(LastErrorMessageAttributeName);
            uint lastError = 0u;
            TimeSpan durationSpan = TimeSpan.FromSeconds(0d);

            try
            {
                uint.TryParse(this.ReadAttribute(LastErrorAttributeName), out lastError);
                // The count attributes are read crossed over. videoCount comes from
                // CheckedCountAttributeName and the checked count from VideoCountAttributeName,
                // mirroring WriteItem, which writes them crossed the same way. Changing only one
                // side swaps the two counts.
                int.TryParse(this.ReadAttribute(CheckedCountAttributeName), out videoCount);
                int.TryParse(this.ReadAttribute(VideoCountAttributeName), out checkedVideoCount);
                int.TryParse(this.ReadAttribute(DefaultFormatAttributeName), out defaultFormat);
                TimeSpan.TryParse(duration, out durationSpan);
            }
            catch (Exception) { }

            playlist.Kind = DliItem.ItemKind.Playlist;
            playlist.Title = title;
            playlist.VideoCount = videoCount;
            playlist.CheckedVideoCount = checkedVideoCount;
            playlist.Duration = (int)durationSpan.TotalSeconds;
            playlist.EstimatedSize = estimatedSize;
            playlist.SelectedFormat = selectedFormat;
            playlist.ImagePath = imagePath;
            playlist.State = this.ParseState(this.ReadAttribute(StateAttributeName));
            playlist.Status = status;

            if (playlist.State == DliItem.ItemState.Failed && string.IsNullOrEmpty(playlist.Status))
            {
                playlist.Status = Strings.NoVideoToDownload;
            }

            if (playlist.Status.Equals(Strings.NoVideoToDownload) || playlist.Status.Equals(Strings.DownloadingError) ||
                playlist.Status.Equals(Strings.ConversionError))
            {
                playlist.IsFailedFatally = true;
            }

            // A single attribute supplies both the output folder and the output file name after
            // downloading.
            DliItemInfo info = new DliItemInfo();
            info.InfoDetectedSuccessfully = true;
            info.BelongsToPlaylist = false;
            info.ItemsReadyToDownload = true;
            info.OutputFolder = outputFolder;
            info.OutputFileNameAfterDownloading = outputFolder;
            info.LastErrorMessage = lastErrorMessage;
            info.LastError = lastError;
            info.DefaultFormatForPlaylist = defaultFormat;
            info.DownloadDate = this.ParseDate(downloadDate);
            playlist.UserData = info;
            return info;
        }

        /// <summary>
        /// Consumes a playlist body that is not being restored. Video start elements are allowed
        /// and skipped, and the body ends at the end tag named by the string table. Any other
        /// element or end tag throws, and end of file returns quietly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SkipPlaylist()
        {
            while (this.reader.Read())
            {
                XmlNodeType nodeType = this.reader.NodeType;
                if (nodeType == XmlNodeType.Element)
                {
                    if (this.reader.Name != (string)VideoElementName)
                    {
                        throw new XmlException(StringTable.GetString(73560) + this.reader.Name);
                    }
                }
                else if (nodeType != XmlNodeType.Comment)
                {
                    switch (nodeType)
                    {
                        case XmlNodeType.Whitespace:
                            break;
                        case XmlNodeType.EndElement:
                            if (this.reader.Name == (string)VideoElementName)
                            {
                                break;
                            }
                            if (this.reader.Name == StringTable.GetString(73626))
                            {
                                return;
                            }
                            throw new XmlException(StringTable.GetString(73646) + this.reader.Name);
                        default:
                            throw new XmlException(StringTable.GetString(73712) + this.reader.NodeType.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// An exact, case-sensitive match on four state names. Anything else, including null or
        /// another state's name, falls back to Ready.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DliItem.ItemState ParseState(string text)
        {
            if (DliItem.ItemState.Ready.ToString().Equals(text))
            {
                return DliItem.ItemState.Ready;
            }
            else if (DliItem.ItemState.Completed.ToString().Equals(text))
            {
                return DliItem.ItemState.Completed;
            }
            else if (DliItem.ItemState.Failed.ToString().Equals(text))
            {
                return DliItem.ItemState.Failed;
            }
            else if (DliItem.ItemState.Cancelled.ToString().Equals(text))
            {
                return DliItem.ItemState.Cancelled;
            }
            return DliItem.ItemState.Ready;
        }

        /// <summary>
        /// Builds a list of seven names on every call: the playlist and video element names plus
        /// five names from attribute-named fields. Matching is ordinal and case-sensitive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsKnownElement(string name)
        {
            string[] names = new string[7];
            names[0] = (string)PlaylistElementName;
            names[1] = (string)MediaTypeAttributeName;
            names[2] = (string)DownloadedFileAttributeName;
            names[3] = (string)ChildCountAttributeName;
            names[4] = (string)TimestampAttributeName;
            names[5] = (string)DirectoryAttributeName;
            names[6] = (string)VideoElementName;
            List<string> knownNames = new List<string>(names);

            return knownNames.IndexOf(name) != -1;
        }

        /// <summary>
        /// kind starts at -1, but TryParse overwrites it with 0 on failure. So "1" gives 1, while
        /// null or "x" gives 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ParseKind(string text, out int kind)
        {
            kind = -1;
            try
            {
                int.TryParse(text, out kind);
            }
            catch (Exception)
            {
                throw new XmlException(StringTable.GetString(73758) + text);
            }
        }
        #endregion Constructor and helpers

        #region Save

        /// <summary>
        /// Writes the main list file, not the temp file, with logging around the write.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Save()
        {
            logger.Debug(StringTable.GetString(73796));
            this.SaveItems(false);
            logger.Debug(StringTable.GetString(73852));
        }

        /// <summary>
        /// Triggers LoadFromBackup only while itemUrls is still null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update()
        {
            if (this.itemUrls == null)
            {
                this.LoadFromBackup();
            }
        }

        /// <summary>
        /// Same effect as Save.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DownloadThreadProc()
        {
            this.Save();
        }

        /// <summary>
        /// Passes the flag through to SaveItems. With true, only completed Videos are written, and
        /// they go to the temp file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SavePlaylists(bool toTempFile)
        {
            this.SaveItems(toTempFile);
        }

        /// <summary>
        /// File.Delete does not throw for a missing file. Other failures are logged with the path,
        /// and the exception itself is discarded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteTempFile()
        {
            try
            {
                File.Delete(this.tempListFilePath);
            }
            catch (Exception)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.Error(StringTable.GetString(73910) + this.tempListFilePath);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void WriteAttribute(XmlWriter writer, object name, string value)
        {
            writer.WriteAttributeString((string)name, value);
        }

        /// <summary>
        /// Rewrites the popular-list file from PopularItems and creates the storage folder first
        /// when needed. A write failure is logged and may leave a partial file behind.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveToListFile()
        {
            if (logger.IsInfoEnabled)
            {
                logger.Info(StringTable.GetString(73962));
            }

            if (!Directory.Exists(this.storageFolder))
            {
                try
                {
                    Directory.CreateDirectory(this.storageFolder);
                }
                catch (Exception)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.Error(StringTable.GetString(74004) + this.storageFolder);
                    }
                    return;
                }
            }

            try
            {
                using (XmlTextWriter writer = new XmlTextWriter(this.popularListFilePath, null))
                {
                    writer.WriteStartDocument();
                    // The root and each entry both use ItemElementName, the layout LoadPopularList
                    // checks for.
                    writer.WriteStartElement((string)ItemElementName);
                    WriteAttribute(writer, VersionAttributeName, FormatVersion);
                    foreach (MediaFormatHelper.PopularListItem popularItem in this.PopularItems)
                    {
                        writer.WriteStartElement((string)ItemElementName);
                        WriteAttribute(writer, UrlAttributeName, popularItem.Url);
                        WriteAttribute(writer, TitleAttributeName, popularItem.Title);
                        WriteAttribute(writer, GroupIdAttributeName, popularItem.GroupId.ToString());
                        WriteAttribute(writer, ImageResourceAttributeName, popularItem.ImageResourceName);
                        // The category is written as its integer value, which ReadPopularItem
                        // parses back with uint.TryParse.
                        WriteAttribute(writer, CategoryAttributeName, ((int)popularItem.Category).ToString());
                        writer.WriteFullEndElement();
                    }
                    writer.WriteFullEndElement();
                    writer.Flush();
                    writer.Close();
                }
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.Error(StringTable.GetString(74036) + ex.Message);
                }
            }

            if (logger.IsInfoEnabled)
            {
                logger.Info(StringTable.GetString(74096));
            }
        }

        /// <summary>
        /// Writes the main list file, or the temp file when toTempFile is true. A folder that
        /// cannot be created aborts the save with only a log entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveItems(bool toTempFile = false)
        {
            if (logger.IsInfoEnabled)
            {
                logger.Info(StringTable.GetString(74138));
            }

            if (!Directory.Exists(this.storageFolder))
            {
                try
                {
                    Directory.CreateDirectory(this.storageFolder);
                }
                catch (Exception)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.Error(StringTable.GetString(74158) + this.storageFolder);
                    }
                    return;
                }
            }

            try
            {
                lock (this.syncRoot)
                {
                    using (XmlTextWriter writer = new XmlTextWriter(toTempFile ? this.tempListFilePath : this.listFilePath, null))
                    {
                        writer.WriteStartDocument();
                        writer.WriteStartElement((string)RootElementName);
                        WriteAttribute(writer, VersionAttributeName, FormatVersion);

                        // Only Completed videos are written. WriteItem leaves the element open and
                        // returns true only if it wrote one, so the caller closes it exactly once.
                        for (int i = 0; i < this.Videos.Count; i++)
                        {
                            DliItem video = this.Videos[i];
                            if (video.State == DliItem.ItemState.Completed && this.WriteItem(writer, video))
                            {
                                writer.WriteFullEndElement();
                            }
                        }

                        if (!toTempFile)
                        {
                            for (int i = 0; i < this.Playlists.Count; i++)
                            {
                                DliItem playlist = this.Playlists[i];
                                if (playlist.State == DliItem.ItemState.Completed && this.WriteItem(writer, playlist))
                                {
                                    writer.WriteFullEndElement();
                                }
                            }

                            // Walks the shared collection backwards from just before the current
                            // item, or from the end if there is none. With 5 items and the current
                            // item at index 3, indices 2, 1 and 0 are written. A current item not
                            // in the collection gives -1 - 1 = -2, and nothing is written.
                            int index = this.GetCurrentItem() != null
                                ? this.items.IndexOf(this.GetCurrentItem()) - 1
                                : this.items.Count - 1;
                            for (; index >= 0; index--)
                            {
                                DliItem item = this.items[index];
                                // Skips entries that are in Playlists whatever their state, so a
                                // completed playlist is not written twice.
                                if (this.Playlists.Count > 0 && this.Playlists.IndexOf(item) >= 0)
                                {
                                    continue;
                                }
                                // Entries from the collection are written whatever their state.
                                // This is how pending entries reach the file and later come back
                                // as URLs in itemUrls.
                                if (this.WriteItem(writer, item))
                                {
                                    writer.WriteFullEndElement();
                                }
                            }
                        }

                        writer.WriteFullEndElement();
                        writer.Flush();
                        writer.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.Error(StringTable.GetString(74190) + ex.Message);
                }
            }

            if (logger.IsInfoEnabled)
            {
                logger.Info(StringTable.GetString(74250));
            }
        }

        /// <summary>
        /// Writes one child element for each sub item of a multi-item entry that has info and a
        /// SubItems list. Sub items without info are skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteSubItems(XmlTextWriter writer, DliItem playlist)
        {
            DliItemInfo playlistInfo;
            if (!DownloadHelpers.TryGetItemInfo(playlist, out playlistInfo) || !playlist.IsMultiItem || playlistInfo.SubItems == null)
            {
                return;
            }

            foreach (DliItem subItem in playlistInfo.SubItems)
            {
                DliItemInfo info;
                // A sub item still opening is written as Cancelled, so on load its URL is dropped
                // rather than queued. Its Status attribute holds the current time in the
                // string-table format.
                if (subItem.State == DliItem.ItemState.Opening)
                {
                    writer.WriteStartElement((string)VideoElementName);
                    WriteAttribute(writer, KindAttributeName, StringTable.GetString(74270));
                    WriteAttribute(writer, StateAttributeName, DliItem.ItemState.Cancelled.ToString());
                    WriteAttribute(writer, UrlAttributeName, subItem.Url);
                    WriteAttribute(writer, TitleAttributeName, subItem.Title);
                    WriteAttribute(writer, DurationAttributeName, string.Empty);
                    WriteAttribute(writer, SelectedFormatAttributeName, string.Empty);
                    WriteAttribute(writer, ImagePathAttributeName, string.Empty);
                    WriteAttribute(writer, StatusAttributeName, DateTime.Now.ToString(StringTable.GetString(74276)));
                    WriteAttribute(writer, OutputFileNameAttributeName, string.Empty);
                    writer.WriteEndElement();
                }
                else if (DownloadHelpers.TryGetItemInfo(subItem, out info))
                {
                    writer.WriteStartElement((string)VideoElementName);
                    WriteAttribute(writer, StateAttributeName, subItem.State.ToString());
                    WriteAttribute(writer, UrlAttributeName, subItem.Url);
                    WriteAttribute(writer, TitleAttributeName, subItem.Title);
                    WriteAttribute(writer, DurationAttributeName, TimeSpan.FromSeconds(subItem.Duration).ToString());
                    WriteAttribute(writer, SelectedFormatAttributeName, subItem.SelectedFormat);
                    WriteAttribute(writer, EstimatedSizeAttributeName, subItem.EstimatedSize);

                    // Sub items use the playlist's thumbnail and image path. The first one to save
                    // the thumbnail sets playlist.ImagePath, and later sub items take the else
                    // branch and reuse that file.
                    if ((string.IsNullOrEmpty(playlist.ImagePath) || !File.Exists(playlist.ImagePath)) && playlist.Thumbnail != null)
                    {
                        string fileName = string.Format(StringTable.GetString(74304), FileUtils.MakeSafeName(subItem.Title), StringTable.GetString(74320));
                        string imagePath = Path.Combine(this.storageFolder, fileName);
                        if (File.Exists(imagePath))
                        {
                            // When the name is taken, an index is added to the file name rather
                            // than overwriting an image saved for another item.
                            imagePath = FileUtils.AppendIndexToFileName(imagePath);
                        }

                        try
                        {
                            playlist.Thumbnail.Save(imagePath);
                            WriteAttribute(writer, ImagePathAttributeName, imagePath);
                            playlist.ImagePath = imagePath;
                        }
                        catch (Exception ex)
                        {
                            logger.Error(StringTable.GetString(74332) + ex.ToString());
                        }
                    }
                    else
                    {
                        WriteAttribute(writer, ImagePathAttributeName, playlist.ImagePath);
                    }

                    WriteAttribute(writer, CheckedAttributeName, subItem.Checked ? StringTable.GetString(74388) : StringTable.GetString(74382));
                    WriteAttribute(writer, StatusAttributeName, subItem.Status);
                    WriteAttribute(writer, OutputFileNameAttributeName, info.OutputFileNameAfterDownloading);
                    // Error details are written only for failed sub items, and the date and UI
                    // culture only for completed ones. The date is the playlist's, not the sub
                    // item's.
                    if (subItem.State == DliItem.ItemState.Failed)
                    {
                        WriteAttribute(writer, LastErrorAttributeName, info.LastError.ToString());
                        WriteAttribute(writer, LastErrorMessageAttributeName, info.LastErrorMessage);
                    }
                    if (subItem.State == DliItem.ItemState.Completed)
                    {
                        WriteAttribute(writer, DownloadDateAttributeName, playlistInfo.DownloadDate.ToString(DateFormat));
                        WriteAttribute(writer, DownloadCultureAttributeName, Thread.CurrentThread.CurrentUICulture.Name);
                    }
                    // WriteEndElement leaves a self-closing tag when nothing was written inside
                    // the element.
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Opens an element for an item and writes its attributes and children, leaving the element
        /// open for the caller. It returns false without writing anything when the item has no
        /// info, unless the item is still opening.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool WriteItem(XmlTextWriter writer, DliItem item)
        {
            // An opening item needs no info. It is written as a Ready video, so a later
            // LoadFromBackup queues its URL in itemUrls.
            if (item.State == DliItem.ItemState.Opening)
            {
                writer.WriteStartElement((string)VideoElementName);
                WriteAttribute(writer, KindAttributeName, StringTable.GetString(74394));
                WriteAttribute(writer, StateAttributeName, DliItem.ItemState.Ready.ToString());
                WriteAttribute(writer, UrlAttributeName, item.Url);
                WriteAttribute(writer, TitleAttributeName, item.Title);
                WriteAttribute(writer, DurationAttributeName, TimeSpan.FromSeconds(item.Duration).ToString());
                WriteAttribute(writer, SelectedFormatAttributeName, item.SelectedFormat);
                WriteAttribute(writer, ImagePathAttributeName, string.Empty);
                WriteAttribute(writer, StatusAttributeName, string.Empty);
                WriteAttribute(writer, OutputFileNameAttributeName, string.Empty);
                return true;
            }

            DliItemInfo info;
            if (!DownloadHelpers.TryGetItemInfo(item, out info))
            {
                return false;
            }

            // Multi-item entries use the playlist element, and their kind attribute is what
            // ReadItems parses.
            writer.WriteStartElement(item.IsMultiItem ? (string)PlaylistElementName : (string)VideoElementName);
            WriteAttribute(writer, KindAttributeName, item.IsMultiItem ? StringTable.GetString(74406) : StringTable.GetString(74400));
            WriteAttribute(writer, StateAttributeName, item.State.ToString());
            WriteAttribute(writer, UrlAttributeName, item.Url);
            WriteAttribute(writer, TitleAttributeName, item.Title);
            WriteAttribute(writer, EstimatedSizeAttributeName, item.EstimatedSize);

            if (item.IsMultiItem)
            {
                // The video count goes into CheckedCountAttributeName and the checked count into
                // VideoCountAttributeName, as ReadPlaylistInfo expects. The checked count comes
                // from CheckedSubItems when present and from the item otherwise.
                WriteAttribute(writer, CheckedCountAttributeName, item.VideoCount.ToString());
                WriteAttribute(writer, VideoCountAttributeName, info.CheckedSubItems != null
                    ? info.CheckedSubItems.Count.ToString()
                    : item.CheckedVideoCount.ToString());
                WriteAttribute(writer, DurationAttributeName, TimeSpan.FromSeconds(item.Duration).ToString());
                WriteAttribute(writer, DefaultFormatAttributeName, info.DefaultFormatForPlaylist.ToString());
            }
            else
            {
                WriteAttribute(writer, DurationAttributeName, TimeSpan.FromSeconds(item.Duration).ToString());
                WriteAttribute(writer, SelectedFormatAttributeName, item.SelectedFormat);
            }

            // A thumbnail is saved only when no image path is set or its file is gone. The file
            // goes into the storage folder, named from the safe title and a fixed extension.
            if ((string.IsNullOrEmpty(item.ImagePath) || !File.Exists(item.ImagePath)) && item.Thumbnail != null)
            {
                string fileName = string.Format(StringTable.GetString(74412), FileUtils.MakeSafeName(item.Title), StringTable.GetString(74428));
                string imagePath = Path.Combine(this.storageFolder, fileName);
                if (File.Exists(imagePath))
                {
                    imagePath = FileUtils.AppendIndexToFileName(imagePath);
                }

                try
                {
                    item.Thumbnail.Save(imagePath);
                    WriteAttribute(writer, ImagePathAttributeName, imagePath);
                    // Storing the new path means later saves take the else branch and reuse the
                    // file instead of writing another copy.
                    item.ImagePath = imagePath;
                }
                catch (Exception ex)
                {
                    logger.Error(StringTable.GetString(74440) + ex.ToString());
                }
            }
            else
            {
                WriteAttribute(writer, ImagePathAttributeName, item.ImagePath);
            }

            WriteAttribute(writer, StatusAttributeName, item.Status);
            WriteAttribute(writer, OutputFileNameAttributeName, info.OutputFileNameAfterDownloading);
            if (item.State == DliItem.ItemState.Failed)
            {
                WriteAttribute(writer, LastErrorAttributeName, info.LastError.ToString());
                WriteAttribute(writer, LastErrorMessageAttributeName, info.LastErrorMessage);
            }
            if (item.State == DliItem.ItemState.Completed)
            {
                WriteAttribute(writer, DownloadDateAttributeName, info.DownloadDate.ToString(DateFormat));
                WriteAttribute(writer, DownloadCultureAttributeName, Thread.CurrentThread.CurrentUICulture.Name);
            }

            // Children are written inside the still-open element, before the caller closes it.
            this.WriteSubItems(writer, item);
            return true;
        }
        #endregion
    }
}
