/*
 * Stores a download list as an XML file in a temp folder and reads it back. The constructor sets
 * the folder and data-file paths, and may move a data folder found under an AppData root into
 * place. Loading requires an XML declaration and the root element, then walks the entry elements.
 * Completed entries become DliItem objects in Items, ready ones only add their URL to m_urls, and
 * the rest are dropped. Save2 empties the temp folder and writes the completed Items, then entries
 * of the item collection that lie before the current item (all of them when there is none), saving
 * each image beside the data file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using DVDVideoSoft.Utils;

namespace DownloadQueue
{
    internal partial class DownloadListStore
    {
        /// <summary>
        /// Element and attribute names are typed as object, filled once from the string table in
        /// the static constructor, and cast to string at each use. Reader and writer must use the
        /// same fields so a saved file loads again.
        /// </summary>
        public static readonly object RootElementName;
        public static readonly object VersionAttributeName;
        public static readonly object ItemElementName;
        public static readonly object PlaylistElementName;
        public static readonly object KnownNameSecond;
        public static readonly object KnownNameThird;
        public static readonly object KnownNameFourth;
        public static readonly object KnownNameFifth;
        public static readonly object KnownNameSixth;
        public static readonly object ReservedName;
        public static readonly object VideoCountAttributeName;
        public static readonly object CheckedCountAttributeName;
        public static readonly object EstimatedSizeAttributeName;
        public static readonly object DefaultFormatAttributeName;
        public static readonly object KindAttributeName;
        public static readonly object StateAttributeName;
        public static readonly object StatusAttributeName;
        public static readonly object UrlAttributeName;
        public static readonly object TitleAttributeName;
        public static readonly object DurationAttributeName;
        public static readonly object SelectedFormatAttributeName;
        public static readonly object ImageFileAttributeName;
        public static readonly object OutputFileAttributeName;
        public static readonly object CheckedAttributeName;
        public static readonly object LastErrorAttributeName;
        public static readonly object LastErrorMessageAttributeName;
        public static readonly object DownloadDateAttributeName;

        /// <summary>
        /// Holds only Completed entries after a load, because ReadItem adds nothing else. Save2
        /// writes Completed members first and uses the list to skip those items when it walks the
        /// collection.
        /// </summary>
        public List<DliItem> Items = new List<DliItem>();

        /// <summary>
        /// Shared by every instance; the first constructed instance creates it, and later instances
        /// reuse it.
        /// </summary>
        private static ILogWriter s_logger;
        private static readonly string TempFolderName;
        private static readonly string FileVersion;

        /// <summary>
        /// Holds both the data file and the image files Save2 writes. Save2 and ClearOutputFolder
        /// empty it completely, which also removes the data file.
        /// </summary>
        private string m_tempFolder;
        private string m_dataFilePath;
        /// <summary>
        /// Created anew by each LoadFromFile call and closed in its finally block. The Read*
        /// helpers all advance this one reader, so they only work while a load is running.
        /// </summary>
        private XmlTextReader m_reader;
        /// <summary>
        /// Created at the start of each load. It stays null until the first load, so GetUrls and
        /// JoinUrls need LoadWithDebugLog to have run first.
        /// </summary>
        private List<string> m_urls;
        /// <summary>
        /// Supplies the list Save2 walks by index for entries that are not in Items.
        /// </summary>
        private DVDVideoSoft.Controls.Dl2View.DliItemCollection m_itemCollection;
        /// <summary>
        /// Save2's boundary in m_itemCollection. Only items at lower indexes than this one are
        /// written from the collection.
        /// </summary>
        private DliItem m_currentItem;

        /// <summary>
        /// Every name string comes from the string table here, before any instance exists, so the
        /// constructors and load/save code always see them set.
        /// </summary>
        static DownloadListStore()
        {
            RootElementName = StringTable.qqnPNjXqTysZuHOxIR.GetString(44714);
            VersionAttributeName = StringTable.qqnPNjXqTysZuHOxIR.GetString(44732);
            ItemElementName = StringTable.qqnPNjXqTysZuHOxIR.GetString(44750);
            PlaylistElementName = StringTable.qqnPNjXqTysZuHOxIR.GetString(44764);
            KnownNameSecond = StringTable.qqnPNjXqTysZuHOxIR.GetString(44784);
            KnownNameThird = StringTable.qqnPNjXqTysZuHOxIR.GetString(44810);
            KnownNameFourth = StringTable.qqnPNjXqTysZuHOxIR.GetString(44840);
            KnownNameFifth = StringTable.qqnPNjXqTysZuHOxIR.GetString(44866);
            KnownNameSixth = StringTable.qqnPNjXqTysZuHOxIR.GetString(44882);
            ReservedName = StringTable.qqnPNjXqTysZuHOxIR.GetString(44904);
            VideoCountAttributeName = StringTable.qqnPNjXqTysZuHOxIR.GetString(44920);
            CheckedCountAttributeName = StringTable.qqnPNjXqTysZuHOxIR.GetString(44958);
            EstimatedSizeAttributeName = StringTable.qqnPNjXqTysZuHOxIR.GetString(44998);
            DefaultFormatAttributeName = StringTable.qqnPNjXqTysZuHOxIR.GetString(45028);
            KindAttributeName = StringTable.qqnPNjXqTysZuHOxIR.GetString(45084);
            StateAttributeName = StringTable.qqnPNjXqTysZuHOxIR.GetString(45096);
            StatusAttributeName = StringTable.qqnPNjXqTysZuHOxIR.GetString(45110);
            UrlAttributeName = StringTable.qqnPNjXqTysZuHOxIR.GetString(45126);
            TitleAttributeName = StringTable.qqnPNjXqTysZuHOxIR.GetString(45136);
            DurationAttributeName = StringTable.qqnPNjXqTysZuHOxIR.GetString(45150);
            SelectedFormatAttributeName = StringTable.qqnPNjXqTysZuHOxIR.GetString(45170);
            ImageFileAttributeName = StringTable.qqnPNjXqTysZuHOxIR.GetString(45186);
            OutputFileAttributeName = StringTable.qqnPNjXqTysZuHOxIR.GetString(45208);
            CheckedAttributeName = StringTable.qqnPNjXqTysZuHOxIR.GetString(45232);
            LastErrorAttributeName = StringTable.qqnPNjXqTysZuHOxIR.GetString(45250);
            LastErrorMessageAttributeName = StringTable.qqnPNjXqTysZuHOxIR.GetString(45272);
            DownloadDateAttributeName = StringTable.qqnPNjXqTysZuHOxIR.GetString(45300);
            TempFolderName = StringTable.qqnPNjXqTysZuHOxIR.GetString(45328);
            FileVersion = StringTable.qqnPNjXqTysZuHOxIR.GetString(45346);
        }

        /// <summary>
        /// A data file already at the computed path ends construction. Otherwise a matching folder
        /// under the AppData root is moved into place, and any failure during that move is only
        /// logged.
        /// </summary>
        public DownloadListStore(DVDVideoSoft.Controls.Dl2View.DliItemCollection itemCollection, string baseFolder)
        {
            DgV8ysSh1rF2KjZWkXR(this);

            // A race between two first constructions would at most create the logger twice; both
            // results are loggers for this type's name.
            if (s_logger == null)
            {
                s_logger = (ILogWriter)DVDVideoSoft.AppFx.Logger.GetLogger(typeof(DownloadListStore).Name);
            }

            m_itemCollection = itemCollection;
            // The folder and the file stem both use TempFolderName: the data file is
            // baseFolder/TempFolderName/TempFolderName plus a suffix.
            m_tempFolder = Path.Combine(baseFolder, TempFolderName);
            m_dataFilePath = Path.Combine(m_tempFolder, TempFolderName + StringTable.qqnPNjXqTysZuHOxIR.GetString(43066));

            // Without this early return, an existing file could be replaced by the folder move
            // below.
            if (File.Exists(m_dataFilePath))
            {
                return;
            }

            try
            {
                string oldRoot = FileUtils.GetDvsPath(FileUtils.DvsFolderType.AppData, StringTable.qqnPNjXqTysZuHOxIR.GetString(43078)) + StringTable.qqnPNjXqTysZuHOxIR.GetString(43094);
                // The last segment of baseFolder, after the checked trailing text is trimmed,
                // names the subfolder searched under the AppData root.
                string folder = baseFolder.EndsWith(StringTable.qqnPNjXqTysZuHOxIR.GetString(43100))
                    ? baseFolder.TrimEnd(StringTable.qqnPNjXqTysZuHOxIR.GetString(43106).ToCharArray())
                    : baseFolder;
                string folderName = Path.GetFileName(folder);
                string oldTempFolder = Path.Combine(Path.Combine(oldRoot, folderName), TempFolderName);
                string oldDataFile = Path.Combine(oldTempFolder, TempFolderName + StringTable.qqnPNjXqTysZuHOxIR.GetString(43112));
                // The whole folder, including any saved images, moves only when its data file is
                // there. Directory.Move throws if m_tempFolder already exists, and the catch below
                // then only logs the error.
                if (File.Exists(oldDataFile))
                {
                    Directory.Move(oldTempFolder, m_tempFolder);
                }
            }
            catch (Exception ex)
            {
                s_logger.Error(StringTable.qqnPNjXqTysZuHOxIR.GetString(43124) + ex.Message);
            }
        }

        /// <summary>
        /// Save2 reads this value as the boundary for writing collection items.
        /// </summary>
        public DliItem GetCurrentItem()
        {
            return m_currentItem;
        }

        public void SetCurrentItem(DliItem item)
        {
            m_currentItem = item;
        }

        /// <summary>
        /// Returns a read-only view over the live list, so a later load changes what callers see.
        /// </summary>
        public IList<string> GetUrls()
        {
            return m_urls.AsReadOnly();
        }

        /// <summary>
        /// Puts the table's separator between URLs. For ["a", "b"] the first pass sets "a" and the
        /// second appends separator and "b". An empty list returns null. Because the check is on
        /// the text built so far, a leading empty URL adds no separator before the next one.
        /// </summary>
        public string JoinUrls()
        {
            string result = null;
            foreach (string url in m_urls)
            {
                if (!string.IsNullOrEmpty(result))
                {
                    result = result + StringTable.qqnPNjXqTysZuHOxIR.GetString(43200);
                }
                result = result + url;
            }
            return result;
        }

        /// <summary>
        /// With no current item left, the next Save2 walks the whole item collection from its last
        /// index.
        /// </summary>
        public void ClearItems()
        {
            Items.Clear();
            SetCurrentItem(null);
        }

        /// <summary>
        /// The data file lives inside this folder, so this also deletes the saved list.
        /// </summary>
        public void ClearOutputFolder()
        {
            if (s_logger.IsInfoEnabled)
            {
                s_logger.Info(StringTable.qqnPNjXqTysZuHOxIR.GetString(43208));
            }
            FileUtils.EmptyDirectory(m_tempFolder, (IList<string>)null);
        }

        /// <summary>
        /// The public entry to loading; LoadFromFile does the work and this method only adds debug
        /// log lines around it.
        /// </summary>
        public void LoadWithDebugLog()
        {
            if (s_logger.IsDebugEnabled)
            {
                s_logger.Debug(StringTable.qqnPNjXqTysZuHOxIR.GetString(43250));
            }
            LoadFromFile();
            if (s_logger.IsDebugEnabled)
            {
                s_logger.Debug(StringTable.qqnPNjXqTysZuHOxIR.GetString(43268));
            }
        }

        /// <summary>
        /// Any XmlException or other failure during parsing empties Items but leaves the URLs
        /// gathered so far in m_urls. The reader is closed whether parsing succeeds or fails.
        /// </summary>
        private void LoadFromFile()
        {
            try
            {
                m_reader = new XmlTextReader(m_dataFilePath);
                // Ignoring the DTD and clearing the resolver keep the reader from fetching
                // anything outside the data file.
                m_reader.DtdProcessing = DtdProcessing.Ignore;
                m_reader.XmlResolver = null;
            }
            catch (Exception e)
            {
                if (s_logger.IsErrorEnabled)
                {
                    s_logger.Error(string.Format(StringTable.qqnPNjXqTysZuHOxIR.GetString(43286), e.Message));
                }
            }
            try
            {
                // URLs and items are reset before parsing so a reload does not add to an earlier
                // load's results.
                m_urls = new List<string>();
                Items.Clear();
                // The three steps must run in this order, because each one advances the same
                // reader past the nodes it checks.
                ReadXmlDeclaration();
                ReadRootElement((string)RootElementName);
                ReadItems();
            }
            catch (XmlException m)
            {
                if (s_logger.IsErrorEnabled)
                {
                    s_logger.Error(string.Format(StringTable.qqnPNjXqTysZuHOxIR.GetString(43444), m.Message));
                }
                Items.Clear();
            }
            catch
            {
                if (s_logger.IsErrorEnabled)
                {
                    s_logger.Error(StringTable.qqnPNjXqTysZuHOxIR.GetString(43602));
                }
                Items.Clear();
            }
            finally
            {
                m_reader.Close();
            }
        }

        /// <summary>
        /// Matches the declaration Save2 writes with WriteStartDocument; a file starting with
        /// anything else is rejected as an XmlException.
        /// </summary>
        private void ReadXmlDeclaration()
        {
            m_reader.Read();
            if (m_reader.NodeType != XmlNodeType.XmlDeclaration)
            {
                throw new XmlException(StringTable.qqnPNjXqTysZuHOxIR.GetString(43684));
            }
        }

        /// <summary>
        /// The root must be the very next node after the declaration. Whitespace between them fails
        /// IsStartElement here, and the load then throws.
        /// </summary>
        private void ReadRootElement(string name)
        {
            m_reader.Read();
            if (!m_reader.IsStartElement(name))
            {
                throw new XmlException(StringTable.qqnPNjXqTysZuHOxIR.GetString(43746) + name);
            }
        }

        /// <summary>
        /// Reads every node after the root start tag. Entry elements go to ReadItem, whitespace and
        /// comments pass, end tags of known names are ignored, and only the root end tag sets
        /// rootClosed. Any other node or name throws.
        /// </summary>
        private void ReadItems()
        {
            bool rootClosed = false;
            while (m_reader.Read())
            {
                XmlNodeType nodeType = m_reader.NodeType;
                if (nodeType == XmlNodeType.Element)
                {
                    if (!IsKnownElement(m_reader.Name))
                    {
                        throw new XmlException(StringTable.qqnPNjXqTysZuHOxIR.GetString(43816) + m_reader.Name);
                    }
                    int kind;
                    // int.TryParse writes 0 when the attribute is missing or not a number, so such
                    // an element is read as kind 0, a single item.
                    ParseInt(m_reader.GetAttribute((string)KindAttributeName), out kind);
                    ReadItem(kind);
                }
                else if (nodeType != XmlNodeType.Comment)
                {
                    switch (nodeType)
                    {
                        case XmlNodeType.Whitespace:
                            break;
                        case XmlNodeType.EndElement:
                            if (!IsKnownElement(m_reader.Name))
                            {
                                if (!m_reader.Name.Equals((string)RootElementName))
                                {
                                    throw new XmlException(StringTable.qqnPNjXqTysZuHOxIR.GetString(43870) + m_reader.Name);
                                }
                                rootClosed = true;
                            }
                            break;
                        default:
                            throw new XmlException(StringTable.qqnPNjXqTysZuHOxIR.GetString(43920) + nodeType.ToString());
                    }
                }
                // Pending window messages are handled between nodes, so UI handlers can run while
                // the load is still in progress.
                System.Windows.Forms.Application.DoEvents();
            }

            // Reaching the end of input without the root end tag means the file was cut short, and
            // the caller's catch then empties Items.
            if (!rootClosed)
            {
                throw new XmlException(StringTable.qqnPNjXqTysZuHOxIR.GetString(43966));
            }
        }

        /// <summary>
        /// Sorts an entry by its state attribute. Ready entries contribute only their URL,
        /// Completed ones become items, and Failed or Cancelled ones are dropped. An unrecognised
        /// state counts as Ready through ParseState.
        /// </summary>
        private void ReadItem(int kind)
        {
            DliItem.ItemState state = ParseState(m_reader.GetAttribute((string)StateAttributeName));
            if (state == DliItem.ItemState.Ready)
            {
                m_urls.Add(m_reader.GetAttribute((string)UrlAttributeName));
                // Playlists (kind above 0) have child elements that must be consumed here, or
                // ReadItems would meet them as top-level entries.
                if (kind > 0)
                {
                    SkipSubItems();
                }
                return;
            }
            if (state != DliItem.ItemState.Completed)
            {
                // A dropped playlist's sub-elements are read past too, so they are not taken
                // for top-level entries.
                if (kind > 0)
                {
                    SkipSubItems();
                }
                return;
            }

            // Kind 0 reads single-item details and kind 1 reads a playlist with its children. Any
            // other kind still adds an item, set only with its URL and state.
            DliItem item = new DliItem(m_reader.GetAttribute((string)UrlAttributeName));
            item.State = state;
            if (kind == 0)
            {
                ReadItemDetails(item, false);
            }
            else if (kind == 1)
            {
                ReadPlaylist(item);
            }
            Items.Add(item);
        }

        /// <summary>
        /// Copies the current element's attributes onto item and attaches a new DliItemInfo as
        /// UserData. isSubItem is true for playlist children, which also carry their own checked
        /// flag and state.
        /// </summary>
        private void ReadItemDetails(DliItem item, bool isSubItem)
        {
            string title = m_reader.GetAttribute((string)TitleAttributeName);
            string duration = m_reader.GetAttribute((string)DurationAttributeName);
            string selectedFormat = m_reader.GetAttribute((string)SelectedFormatAttributeName);
            string downloadDate = m_reader.GetAttribute((string)DownloadDateAttributeName);
            string imageFile = m_reader.GetAttribute((string)ImageFileAttributeName);
            string status = m_reader.GetAttribute((string)StatusAttributeName);
            string outputFile = m_reader.GetAttribute((string)OutputFileAttributeName);
            string lastErrorMessage = m_reader.GetAttribute((string)LastErrorMessageAttributeName);
            string estimatedSize = m_reader.GetAttribute((string)EstimatedSizeAttributeName);
            uint lastError = 0u;

            item.Title = title;
            item.Duration = duration;
            item.SelectedFormat = selectedFormat;
            item.EstimatedSize = estimatedSize;

            // uint.TryParse does not throw, so only the image load can reach the catch. A missing
            // or unreadable image file leaves Image unset while the error code parsed before it is
            // kept.
            try
            {
                uint.TryParse(m_reader.GetAttribute((string)LastErrorAttributeName), out lastError);
                item.Image = System.Drawing.Image.FromFile(imageFile);
            }
            catch
            {
            }

            DliItemInfo info = new DliItemInfo();
            info.InfoDetectedSuccessfully = true;
            info.BelongsToPlaylist = isSubItem;
            info.OutputFullFileName = outputFile;
            DateTime date;
            // A missing or unparsable date leaves DownloadDate at whatever DliItemInfo starts
            // with.
            if (DateTime.TryParse(downloadDate, out date))
            {
                info.DownloadDate = date;
            }

            if (isSubItem)
            {
                int isChecked;
                ParseInt(m_reader.GetAttribute((string)CheckedAttributeName), out isChecked);
                // Only the value 1 marks a sub-item as checked; a missing attribute parses to 0,
                // so the sub-item is unchecked.
                item.Checked = isChecked == 1;
                // Top-level items already have their state from ReadItem; sub-items take theirs
                // here, so a Cancelled child stays Cancelled.
                item.State = ParseState(m_reader.GetAttribute((string)StateAttributeName));
            }
            item.Status = status;

            // The default is applied before the check below. A Failed item with no status
            // therefore gets DetectionError and is also marked fatally failed.
            if (item.State == DliItem.ItemState.Failed && string.IsNullOrEmpty(item.Status))
            {
                item.Status = FreeAllDownload.StringResources.DetectionError;
            }
            if (item.Status.Equals(FreeAllDownload.StringResources.DetectionError)
                || item.Status.Equals(FreeAllDownload.StringResources.DownloadingError)
                || item.Status.Equals(FreeAllDownload.StringResources.ConversionError))
            {
                item.IsFailedFatally = true;
            }

            info.LastError = lastError;
            info.LastErrorMessage = lastErrorMessage;
            item.UserData = (object)info;
        }

        /// <summary>
        /// ReadPlaylistInfo fills the playlist and returns the info that collects its children. The
        /// loop then turns each child element into a sub-item until the playlist's end tag.
        /// </summary>
        private void ReadPlaylist(DliItem playlist)
        {
            DliItemInfo info = ReadPlaylistInfo(playlist);
            // A self-closing playlist element has no end tag to wait for. Save2 writes playlists
            // with WriteFullEndElement, so the files it writes always take the loop path.
            if (m_reader.IsEmptyElement)
            {
                return;
            }

            while (m_reader.Read())
            {
                XmlNodeType nodeType = m_reader.NodeType;
                if (nodeType == XmlNodeType.Element)
                {
                    if (!IsKnownElement(m_reader.Name))
                    {
                        throw new XmlException(StringTable.qqnPNjXqTysZuHOxIR.GetString(44074) + m_reader.Name);
                    }
                    // The URL here is read by an attribute name fetched from the string table on
                    // the spot, not by UrlAttributeName.
                    DliItem subItem = new DliItem(m_reader.GetAttribute(StringTable.qqnPNjXqTysZuHOxIR.GetString(44064)));
                    ReadItemDetails(subItem, true);
                    info.AddSubItem(subItem);
                }
                else if (nodeType != XmlNodeType.Comment)
                {
                    switch (nodeType)
                    {
                        case XmlNodeType.Whitespace:
                            break;
                        case XmlNodeType.EndElement:
                            // Sub-items Save2 writes carry only attributes and close themselves,
                            // so item end tags appear only for children written with content.
                            // Those are passed over, and the playlist end tag ends the loop.
                            if (m_reader.Name == (string)PlaylistElementName)
                            {
                                return;
                            }
                            if (m_reader.Name != (string)ItemElementName)
                            {
                                throw new XmlException(StringTable.qqnPNjXqTysZuHOxIR.GetString(44128) + m_reader.Name);
                            }
                            break;
                        default:
                            throw new XmlException(StringTable.qqnPNjXqTysZuHOxIR.GetString(44178) + nodeType.ToString());
                    }
                }
                System.Windows.Forms.Application.DoEvents();
            }
        }

        /// <summary>
        /// Reads a playlist element's attributes into the playlist and builds the DliItemInfo it
        /// returns. The output attribute fills both OutputFolder and OutputFullFileName.
        /// </summary>
        private DliItemInfo ReadPlaylistInfo(DliItem playlist)
        {
            string title = m_reader.GetAttribute((string)TitleAttributeName);
            string imageFile = m_reader.GetAttribute((string)ImageFileAttributeName);
            string status = m_reader.GetAttribute((string)StatusAttributeName);
            string downloadDate = m_reader.GetAttribute((string)DownloadDateAttributeName);
            string estimatedSize = m_reader.GetAttribute((string)EstimatedSizeAttributeName);
            string duration = m_reader.GetAttribute((string)DurationAttributeName);
            int videoCount = 0;
            int checkedCount = 0;
            int defaultFormat = 0;
            string outputFolder = m_reader.GetAttribute((string)OutputFileAttributeName);
            string selectedFormat = m_reader.GetAttribute((string)SelectedFormatAttributeName);
            string lastErrorMessage = m_reader.GetAttribute((string)LastErrorMessageAttributeName);
            uint lastError = 0u;

            // The TryParse calls cannot throw, and the image load comes last, so the counts and
            // format are kept even when the image file is missing.
            try
            {
                uint.TryParse(m_reader.GetAttribute((string)LastErrorAttributeName), out lastError);
                int.TryParse(m_reader.GetAttribute((string)VideoCountAttributeName), out videoCount);
                int.TryParse(m_reader.GetAttribute((string)CheckedCountAttributeName), out checkedCount);
                int.TryParse(m_reader.GetAttribute((string)DefaultFormatAttributeName), out defaultFormat);
                playlist.Image = System.Drawing.Image.FromFile(imageFile);
            }
            catch (Exception)
            {
            }

            playlist.Kind = DliItem.ItemKind.Playlist;
            playlist.Title = title;
            playlist.VideoCount = videoCount;
            playlist.CheckedVideoCount = checkedCount;
            playlist.Duration = duration;
            playlist.EstimatedSize = estimatedSize;
            playlist.SelectedFormat = selectedFormat;
            // Unlike single items, a playlist's state is read again here from its own attribute.
            playlist.State = ParseState(m_reader.GetAttribute((string)StateAttributeName));
            playlist.Status = status;

            if (playlist.State == DliItem.ItemState.Failed && string.IsNullOrEmpty(playlist.Status))
            {
                playlist.Status = FreeAllDownload.StringResources.DetectionError;
            }
            if (playlist.Status.Equals(FreeAllDownload.StringResources.DetectionError)
                || playlist.Status.Equals(FreeAllDownload.StringResources.DownloadingError)
                || playlist.Status.Equals(FreeAllDownload.StringResources.ConversionError))
            {
                playlist.IsFailedFatally = true;
            }

            DliItemInfo info = new DliItemInfo();
            info.InfoDetectedSuccessfully = true;
            info.BelongsToPlaylist = false;
            // Loaded playlists are marked as detected and ready to download without any new
            // detection step.
            info.ItemsReadyToDownload = true;
            info.OutputFolder = outputFolder;
            info.OutputFullFileName = outputFolder;
            info.LastErrorMessage = lastErrorMessage;
            info.LastError = lastError;
            info.DefaultFormatForPlaylist = defaultFormat;
            DateTime date;
            if (DateTime.TryParse(downloadDate, out date))
            {
                info.DownloadDate = date;
            }
            playlist.UserData = (object)info;
            return info;
        }

        /// <summary>
        /// Reads past a dropped playlist's children. Every child element must be an item element,
        /// item end tags are passed over, and the method returns at the first other end tag if its
        /// name matches the table string, throwing otherwise.
        /// </summary>
        private void SkipSubItems()
        {
            while (m_reader.Read())
            {
                XmlNodeType nodeType = m_reader.NodeType;
                if (nodeType == XmlNodeType.Element)
                {
                    if (m_reader.Name != (string)ItemElementName)
                    {
                        throw new XmlException(StringTable.qqnPNjXqTysZuHOxIR.GetString(44224) + m_reader.Name);
                    }
                }
                else if (nodeType != XmlNodeType.Comment)
                {
                    switch (nodeType)
                    {
                        case XmlNodeType.Whitespace:
                            break;
                        case XmlNodeType.EndElement:
                            if (m_reader.Name != (string)ItemElementName)
                            {
                                if (m_reader.Name != StringTable.qqnPNjXqTysZuHOxIR.GetString(44290))
                                {
                                    throw new XmlException(StringTable.qqnPNjXqTysZuHOxIR.GetString(44310) + m_reader.Name);
                                }
                                return;
                            }
                            break;
                        default:
                            throw new XmlException(StringTable.qqnPNjXqTysZuHOxIR.GetString(44376) + nodeType.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Compares against the enum names that the writers store with ToString. Null, empty or any
        /// other text gives Ready, so such an entry's URL is queued on load.
        /// </summary>
        private DliItem.ItemState ParseState(string value)
        {
            if (DliItem.ItemState.Ready.ToString().Equals(value))
            {
                return DliItem.ItemState.Ready;
            }
            if (DliItem.ItemState.Completed.ToString().Equals(value))
            {
                return DliItem.ItemState.Completed;
            }
            if (DliItem.ItemState.Failed.ToString().Equals(value))
            {
                return DliItem.ItemState.Failed;
            }
            if (DliItem.ItemState.Cancelled.ToString().Equals(value))
            {
                return DliItem.ItemState.Cancelled;
            }
            return DliItem.ItemState.Ready;
        }

        /// <summary>
        /// Seven names are accepted: the playlist and item element names plus five more from the
        /// string table. The array and list are rebuilt on every call.
        /// </summary>
        private bool IsKnownElement(string name)
        {
            string[] names = new string[7];
            names[0] = (string)PlaylistElementName;
            names[1] = (string)KnownNameSecond;
            names[2] = (string)KnownNameThird;
            names[3] = (string)KnownNameFourth;
            names[4] = (string)KnownNameFifth;
            names[5] = (string)KnownNameSixth;
            names[6] = (string)ItemElementName;
            List<string> list = new List<string>(names);
            return list.IndexOf(name) != -1;
        }

        /// <summary>
        /// The out value ends up as int.TryParse's result: the parsed number, or 0 when the text
        /// does not parse.
        /// </summary>
        private void ParseInt(string text, out int value)
        {
            value = -1;
            try
            {
                int.TryParse(text, out value);
            }
            catch (Exception)
            {
                throw new XmlException(StringTable.qqnPNjXqTysZuHOxIR.GetString(44422) + text);
            }
        }

        /// <summary>
        /// Writes the data file from scratch. The temp folder is emptied first, so images from the
        /// last save are deleted and saved again. If the folder cannot be created the method logs
        /// and returns without writing. A failure while writing is logged, and the partly written
        /// file is left in place.
        /// </summary>
        public void Save2()
        {
            if (s_logger.IsInfoEnabled)
            {
                s_logger.Info(StringTable.qqnPNjXqTysZuHOxIR.GetString(44460));
            }
            FileUtils.EmptyDirectory(m_tempFolder, (IList<string>)null);

            try
            {
                Directory.CreateDirectory(m_tempFolder);
            }
            catch (Exception)
            {
                if (s_logger.IsErrorEnabled)
                {
                    s_logger.Error(StringTable.qqnPNjXqTysZuHOxIR.GetString(44478) + m_tempFolder);
                }
                return;
            }

            try
            {
                using (XmlTextWriter writer = new XmlTextWriter(m_dataFilePath, (System.Text.Encoding)null))
                {
                    // The declaration and this root element are exactly what ReadXmlDeclaration
                    // and ReadRootElement check for on load.
                    writer.WriteStartDocument();
                    writer.WriteStartElement((string)RootElementName);
                    writer.WriteAttributeString((string)VersionAttributeName, FileVersion);

                    foreach (DliItem item in Items)
                    {
                        // WriteItemStart returns false when it wrote nothing. The end tag is
                        // written only on true, which keeps start and end tags paired.
                        if (item.State == DliItem.ItemState.Completed && WriteItemStart(writer, item))
                        {
                            WriteSubItems(writer, item);
                            // WriteFullEndElement never writes a self-closing tag, so a playlist
                            // without sub-items still gets an end tag for ReadPlaylist to stop on.
                            writer.WriteFullEndElement();
                        }
                    }

                    DliItem current = GetCurrentItem();
                    // Example: with five collection items and the current one at index 3, start is
                    // 2 and indexes 2, 1 and 0 are written in that order. With no current item,
                    // start is 4 and all five are written, last to first.
                    int start = current != null ? m_itemCollection.IndexOf(current) - 1 : m_itemCollection.Count - 1;
                    for (int index = start; index >= 0; index--)
                    {
                        DliItem item = m_itemCollection[index];
                        // Items already written by the loop above are skipped so no entry appears
                        // twice.
                        if (Items.Count <= 0 || Items.IndexOf(item) < 0)
                        {
                            if (WriteItemStart(writer, item))
                            {
                                WriteSubItems(writer, item);
                                writer.WriteFullEndElement();
                            }
                        }
                    }

                    writer.WriteFullEndElement();
                    writer.Flush();
                }
            }
            catch (Exception ex)
            {
                if (s_logger.IsErrorEnabled)
                {
                    s_logger.Error(StringTable.qqnPNjXqTysZuHOxIR.GetString(44510) + ex.Message);
                }
            }

            if (s_logger.IsInfoEnabled)
            {
                s_logger.Info(StringTable.qqnPNjXqTysZuHOxIR.GetString(44570));
            }
        }

        /// <summary>
        /// Writes self-closing item elements for a multi-item's sub-items. It writes nothing when
        /// the info lookup fails, the item is not a multi-item, or it has no sub-item list.
        /// </summary>
        private void WriteSubItems(XmlTextWriter writer, DliItem item)
        {
            DliItemInfo info;
            if (!ItemInfoHelpers.ItemInfoLookup.d6DMDDpUTY(item, out info))
            {
                return;
            }
            if (!item.IsMultiItem || info.SubItems == null)
            {
                return;
            }

            foreach (DliItem subItem in info.SubItems)
            {
                DliItemInfo subInfo;
                // A sub-item still opening has no info to write. It is stored as Cancelled with
                // empty details and the current time, in a table format, as its status, and
                // ReadPlaylist reads it back as a Cancelled sub-item.
                if (subItem.State == DliItem.ItemState.Opening)
                {
                    writer.WriteStartElement((string)ItemElementName);
                    writer.WriteAttributeString((string)KindAttributeName, StringTable.qqnPNjXqTysZuHOxIR.GetString(44588));
                    writer.WriteAttributeString((string)StateAttributeName, DliItem.ItemState.Cancelled.ToString());
                    writer.WriteAttributeString((string)UrlAttributeName, subItem.Url);
                    writer.WriteAttributeString((string)TitleAttributeName, subItem.Title);
                    writer.WriteAttributeString((string)DurationAttributeName, string.Empty);
                    writer.WriteAttributeString((string)SelectedFormatAttributeName, string.Empty);
                    writer.WriteAttributeString((string)ImageFileAttributeName, string.Empty);
                    writer.WriteAttributeString((string)StatusAttributeName, DateTime.Now.ToString(StringTable.qqnPNjXqTysZuHOxIR.GetString(44594)));
                    writer.WriteAttributeString((string)OutputFileAttributeName, string.Empty);
                    writer.WriteEndElement();
                }
                else if (ItemInfoHelpers.ItemInfoLookup.d6DMDDpUTY(subItem, out subInfo))
                {
                    writer.WriteStartElement((string)ItemElementName);
                    writer.WriteAttributeString((string)StateAttributeName, subItem.State.ToString());
                    writer.WriteAttributeString((string)UrlAttributeName, subItem.Url);
                    writer.WriteAttributeString((string)TitleAttributeName, subItem.Title);
                    writer.WriteAttributeString((string)DurationAttributeName, subItem.Duration);
                    writer.WriteAttributeString((string)SelectedFormatAttributeName, subItem.SelectedFormat);
                    writer.WriteAttributeString((string)EstimatedSizeAttributeName, subItem.EstimatedSize);

                    string fileName = string.Format(StringTable.qqnPNjXqTysZuHOxIR.GetString(44622), FileUtils.MakeSafeName(subItem.Title), StringTable.qqnPNjXqTysZuHOxIR.GetString(44638));
                    string path = Path.Combine(m_tempFolder, fileName);
                    string uniquePath = FileUtils.AppendIndexToFileName(path);
                    // A null Image or a failed save lands in the catch and writes an empty image
                    // path; on load, Image.FromFile then fails and the sub-item has no image.
                    try
                    {
                        subItem.Image.Save(uniquePath);
                        writer.WriteAttributeString((string)ImageFileAttributeName, uniquePath);
                    }
                    catch (Exception)
                    {
                        writer.WriteAttributeString((string)ImageFileAttributeName, string.Empty);
                    }

                    // The checked flag is written as one of two table strings. ReadItemDetails
                    // treats only the text 1 as checked.
                    writer.WriteAttributeString((string)CheckedAttributeName, subItem.Checked ? StringTable.qqnPNjXqTysZuHOxIR.GetString(44656) : StringTable.qqnPNjXqTysZuHOxIR.GetString(44650));
                    writer.WriteAttributeString((string)StatusAttributeName, subItem.Status);
                    writer.WriteAttributeString((string)OutputFileAttributeName, subInfo.OutputFullFileName);
                    if (subItem.State == DliItem.ItemState.Failed)
                    {
                        writer.WriteAttributeString((string)LastErrorAttributeName, subInfo.LastError.ToString());
                        writer.WriteAttributeString((string)LastErrorMessageAttributeName, subInfo.LastErrorMessage);
                    }
                    if (subItem.State == DliItem.ItemState.Completed)
                    {
                        // DateTime.ToString uses the current culture's default format, which
                        // DateTime.TryParse on load reads under the same culture.
                        writer.WriteAttributeString((string)DownloadDateAttributeName, subInfo.DownloadDate.ToString());
                    }
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Writes the start tag and attributes of a top-level entry, but not its children or end
        /// tag. It returns true only when a start tag was written, and the caller writes the
        /// sub-items and end tag then.
        /// </summary>
        private bool WriteItemStart(XmlTextWriter writer, DliItem item)
        {
            // An item still opening is written as Ready with no info lookup and empty image,
            // status and output, so the next load queues only its URL.
            if (item.State == DliItem.ItemState.Opening)
            {
                writer.WriteStartElement((string)ItemElementName);
                writer.WriteAttributeString((string)KindAttributeName, StringTable.qqnPNjXqTysZuHOxIR.GetString(44662));
                writer.WriteAttributeString((string)StateAttributeName, DliItem.ItemState.Ready.ToString());
                writer.WriteAttributeString((string)UrlAttributeName, item.Url);
                writer.WriteAttributeString((string)TitleAttributeName, item.Title);
                writer.WriteAttributeString((string)DurationAttributeName, item.Duration);
                writer.WriteAttributeString((string)SelectedFormatAttributeName, item.SelectedFormat);
                writer.WriteAttributeString((string)ImageFileAttributeName, string.Empty);
                writer.WriteAttributeString((string)StatusAttributeName, string.Empty);
                writer.WriteAttributeString((string)OutputFileAttributeName, string.Empty);
                return true;
            }

            DliItemInfo info;
            // No info means nothing is written, and the false return keeps the caller from writing
            // an end tag.
            if (!ItemInfoHelpers.ItemInfoLookup.d6DMDDpUTY(item, out info))
            {
                return false;
            }

            // Multi-items become playlist elements and others item elements. The kind attribute
            // written next is what ReadItem later compares against 0 and 1.
            writer.WriteStartElement(item.IsMultiItem ? (string)PlaylistElementName : (string)ItemElementName);
            writer.WriteAttributeString((string)KindAttributeName, item.IsMultiItem ? StringTable.qqnPNjXqTysZuHOxIR.GetString(44674) : StringTable.qqnPNjXqTysZuHOxIR.GetString(44668));
            writer.WriteAttributeString((string)StateAttributeName, item.State.ToString());
            writer.WriteAttributeString((string)UrlAttributeName, item.Url);
            writer.WriteAttributeString((string)TitleAttributeName, item.Title);
            writer.WriteAttributeString((string)EstimatedSizeAttributeName, item.EstimatedSize);

            if (item.IsMultiItem)
            {
                writer.WriteAttributeString((string)VideoCountAttributeName, item.VideoCount.ToString());
                // When the info has no checked sub-item list, a fixed table string is written
                // instead of a count.
                string checkedCount = info.CheckedSubItems != null
                    ? info.CheckedSubItems.Count.ToString()
                    : StringTable.qqnPNjXqTysZuHOxIR.GetString(44680);
                writer.WriteAttributeString((string)CheckedCountAttributeName, checkedCount);
                writer.WriteAttributeString((string)DurationAttributeName, item.Duration);
                writer.WriteAttributeString((string)DefaultFormatAttributeName, info.DefaultFormatForPlaylist.ToString());
            }
            else
            {
                writer.WriteAttributeString((string)DurationAttributeName, item.Duration);
                writer.WriteAttributeString((string)SelectedFormatAttributeName, item.SelectedFormat);
            }

            try
            {
                // The image file name comes from the title made safe for file names, placed in a
                // table format string. The path then goes through FileUtils.AppendIndexToFileName
                // before the save.
                string fileName = string.Format(StringTable.qqnPNjXqTysZuHOxIR.GetString(44686), FileUtils.MakeSafeName(item.Title), StringTable.qqnPNjXqTysZuHOxIR.GetString(44702));
                string path = Path.Combine(m_tempFolder, fileName);
                string uniquePath = FileUtils.AppendIndexToFileName(path);
                item.Image.Save(uniquePath);
                writer.WriteAttributeString((string)ImageFileAttributeName, uniquePath);
            }
            catch (Exception)
            {
                writer.WriteAttributeString((string)ImageFileAttributeName, string.Empty);
            }

            writer.WriteAttributeString((string)StatusAttributeName, item.Status);
            writer.WriteAttributeString((string)OutputFileAttributeName, info.OutputFullFileName);
            // Error details are written only for Failed entries and the download date only for
            // Completed ones. On load, top-level Failed entries are dropped anyway, while the two
            // error attributes are still read for playlist sub-items.
            if (item.State == DliItem.ItemState.Failed)
            {
                writer.WriteAttributeString((string)LastErrorAttributeName, info.LastError.ToString());
                writer.WriteAttributeString((string)LastErrorMessageAttributeName, info.LastErrorMessage);
            }
            if (item.State == DliItem.ItemState.Completed)
            {
                writer.WriteAttributeString((string)DownloadDateAttributeName, info.DownloadDate.ToString());
            }
            return true;
        }
    }
}
