/*
 * Saves the download list to an XML file inside a store folder under a base folder, with one
 * thumbnail image file per entry beside it, and reads that file back. The constructor fixes the
 * folder and file paths and, when no store file exists yet, tries to move a store folder from an
 * older AppData location. LoadFromFile runs ReadStore, which calls ReadDeclaration,
 * ReadRootElement and ReadElements, all sharing the reader field. ReadItem puts the URLs of Ready
 * entries into urls and rebuilds Completed, Cancelled and Failed entries into Items, reading
 * playlists and their sub items through ReadPlaylist. SaveToFile empties the store folder, then
 * writes Items and after them the view collection's entries in reverse order, using WriteItem and
 * WriteSubItems.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using AlnoZa.Utils;
using AlnoZa.AppFx;
using AlnoZa.Controls;

namespace DownloadStorage
{
    internal partial class DownloadListStore
    {
        /// <summary>
        /// XML element and attribute names, set once by the static constructor. Reading and writing
        /// both compare against these same values, so changing one renames it on disk, and files
        /// written earlier no longer match.
        /// </summary>
        public static readonly object RootElement;
        public static readonly object VersionAttribute;
        public static readonly object ItemElement;
        public static readonly object PlaylistElement;
        public static readonly object GroupElement;
        public static readonly object SettingsElement;
        public static readonly object InfoElement;
        public static readonly object ResultElement;
        public static readonly object ErrorElement;
        public static readonly object ItemsElement;
        public static readonly object VideoCountAttribute;
        public static readonly object CheckedVideoCountAttribute;
        public static readonly object EstimatedSizeAttribute;
        public static readonly object DefaultFormatAttribute;
        public static readonly object KindAttribute;
        public static readonly object StateAttribute;
        public static readonly object StatusAttribute;
        public static readonly object UrlAttribute;
        public static readonly object TitleAttribute;
        public static readonly object DurationAttribute;
        public static readonly object SelectedFormatAttribute;
        public static readonly object OutputFileNameAttribute;
        public static readonly object OutputFolderAttribute;
        public static readonly object CheckedAttribute;
        public static readonly object LastErrorAttribute;
        public static readonly object LastErrorMessageAttribute;

        /// <summary>
        /// Finished entries rebuilt by ReadStore. SaveToFile writes these first and then skips them
        /// in the view collection, so no entry is written twice.
        /// </summary>
        public System.Collections.Generic.List<DliItem> Items;
        /// <summary>
        /// Logger shared by all instances; the first constructor call creates it and later
        /// instances reuse it.
        /// </summary>
        static object log;
        static readonly object StoreName;
        static readonly object FormatVersion;
        /// <summary>
        /// Store folder and XML file path, both fixed in the constructor and used by every load and
        /// save.
        /// </summary>
        object storeFolder;
        object storeFilePath;
        /// <summary>
        /// Reader for the current load, shared by all the Read methods below; they only work while
        /// ReadStore has it open.
        /// </summary>
        object reader;
        /// <summary>
        /// URLs of Ready entries from the last load; null until ReadStore has run.
        /// </summary>
        System.Collections.Generic.List<string> urls;
        /// <summary>
        /// View collection passed to the constructor, kept as object and cast back in SaveToFile.
        /// </summary>
        object dliItems;
        /// <summary>
        /// When set, SaveToFile writes only the view entries that come before this one. ClearItems
        /// resets it.
        /// </summary>
        DliItem startItem;

        public DliItem StartItem
        {
            get { return startItem; }
            set { startItem = value; }
        }

        /// <summary>
        /// Items is created first so it exists before anything else uses it. An error while moving
        /// an older store is only logged, so that step never throws out of the constructor.
        /// </summary>
        public DownloadListStore(AlnoZa.Controls.DliView.DliItemCollection dliItems, string baseFolder)
        {
            Items = new System.Collections.Generic.List<DliItem>();
            aLLtLcXmFD2cUAhXBwZ(this);
            // Only the first instance creates the logger, named after the class.
            if (log == null)
                log = (object)Logger.GetLogger((string)GetTypeName(GetTypeOf(typeof(DownloadListStore).TypeHandle)));
            this.dliItems = dliItems;
            storeFolder = CombinePath(baseFolder, StoreName);
            storeFilePath = CombinePath(storeFolder, ConcatStrings(StoreName, cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(36784)));
            // An existing store file takes priority, and the older location is not checked.
            if (FileExists(storeFilePath))
                return;
            try
            {
                string oldRoot = (string)ConcatStrings(FileUtils.GetBrareniaPath(FileUtils.BrareniaFolderType.AppData,
                    cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(36796)), cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(36812));
                // baseFolder is trimmed first when it ends with the given text. GetFileNameOf
                // keeps only the text after the last directory separator, so the trimmed form
                // decides which folder name is looked up under oldRoot.
                object trimmedFolder = baseFolder;
                if (EndsWithText(baseFolder, cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(36818)))
                    trimmedFolder = TrimEndChars(baseFolder, ToCharArray2(cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(36824)));
                string folderName = (string)GetFileNameOf((string)trimmedFolder);
                // Old layout is oldRoot, then the last folder name of baseFolder, then StoreName.
                // For example, a baseFolder whose last part is Data gives oldRoot/Data/StoreName.
                string oldFolder = (string)CombinePath(CombinePath(oldRoot, folderName), StoreName);
                string oldFile = (string)CombinePath(oldFolder, ConcatStrings(StoreName, cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(36830)));
                // The whole old folder moves only when its store file exists. Directory.Move
                // throws if storeFolder already exists; that case reaches the catch and is logged.
                if (FileExists(oldFile))
                {
                    MoveDirectory(oldFolder, storeFolder);
                }
            }
            catch (System.Exception ex)
            {
                ((ILogWriter)log).Error((string)ConcatStrings(cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(36842), GetMessage(ex)));
            }
        }

        /// <summary>
        /// Read-only wrapper over the same list, not a copy. ReadStore assigns a new list on each
        /// load, so a wrapper taken earlier keeps showing the previous load. Call LoadFromFile
        /// first, since urls is null before that.
        /// </summary>
        public System.Collections.Generic.IList<string> GetUrls() { return urls.AsReadOnly(); }

        /// <summary>
        /// Puts the separator from vkRNxAxaE6(38918) between URLs. result starts as null and
        /// ConcatStrings treats null as empty, so there is no leading separator, and an empty list
        /// returns null. Trace: a and b give a, separator, b. The check is on result, so an empty
        /// first URL leaves result empty, and the next URL gets no separator either.
        /// </summary>
        public string JoinUrls()
        {
            string result = null;
            foreach (var url in urls)
            {
                if (!IsNullOrEmptyText(result))
                    result = (string)ConcatStrings(result, cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(36918));
                result = (string)ConcatStrings(result, url);
            }
            return result;
        }

        /// <summary>
        /// Resetting StartItem makes the next SaveToFile write the whole view collection again.
        /// </summary>
        public void ClearItems()
        {
            ClearList(Items);
            StartItem = null;
        }

        /// <summary>
        /// Passes the store folder to FileUtils.EmptyDirectory; Items and urls are left unchanged.
        /// </summary>
        public void ClearOutputFolder()
        {
            if (((ILogWriter)log).IsInfoEnabled)
                ((ILogWriter)log).Info(cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(36926));
            FileUtils.EmptyDirectory((string)storeFolder, null);
        }

        /// <summary>
        /// Read failures are logged at debug level and leave Items empty rather than partly filled.
        /// </summary>
        public void LoadFromFile()
        {
            if (((ILogWriter)log).IsDebugEnabled)
                ((ILogWriter)log).Debug(cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(36968));
            ReadStore();
            if (((ILogWriter)log).IsDebugEnabled)
                ((ILogWriter)log).Debug(cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(36986));
        }

        void ReadStore()
        {
            try
            {
                // DTDs are prohibited, so a DTD in the file raises XmlException, and with no
                // resolver no external resource is fetched. If creating the reader fails, only a
                // debug message is logged, and reading continues with the reader field unchanged.
                reader = new XmlTextReader((string)storeFilePath) { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            }
            catch (System.Exception ex)
            {
                if (((ILogWriter)log).IsDebugEnabled)
                {
                    ((ILogWriter)log).Debug(
                        (string)FormatText(cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(37004), GetMessage(ex)));
                }
            }
            try
            {
                // urls gets a new list on every load, but only Items is cleared again on failure,
                // so URLs of Ready entries read before an error are kept.
                urls = new System.Collections.Generic.List<string>();
                ClearList(Items);
                // The order matters: declaration, then root start tag, then the body, each step
                // moving the shared reader forward.
                ReadDeclaration();
                ReadRootElement((string)RootElement);
                ReadElements();
            }
            catch (XmlException ex)
            {
                if (((ILogWriter)log).IsDebugEnabled)
                {
                    ((ILogWriter)log).Debug(
                        (string)FormatText(cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(37162), GetMessage(ex)));
                }
                // Both catches clear Items, so a file that breaks partway through leaves no
                // half-built list.
                ClearList(Items);
            }
            catch
            {
                if (((ILogWriter)log).IsDebugEnabled)
                {
                    ((ILogWriter)log).Debug(
                        cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(37320));
                }
                ClearList(Items);
            }
            finally
            {
                // Runs after success and after either catch.
                CloseReader(reader);
            }
        }

        /// <summary>
        /// The first node must be the XML declaration. XmlTextReader reports it as its own node, so
        /// a file without one is rejected with XmlException.
        /// </summary>
        void ReadDeclaration()
        {
            ReadNode(reader);
            if (GetNodeType(reader) != XmlNodeType.XmlDeclaration)
            {
                throw new XmlException(
                    cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(37402));
            }
        }

        /// <summary>
        /// IsStartElementNamed skips whitespace and comments first, then requires the root to be
        /// named exactly RootElement. The root's version attribute is not checked.
        /// </summary>
        void ReadRootElement(string name)
        {
            ReadNode(reader);
            if (!IsStartElementNamed(reader, name))
            {
                throw new XmlException((string)ConcatStrings(cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(37464), name));
            }
        }

        /// <summary>
        /// Walks every remaining node of the file. A start element with a known name is an entry,
        /// and its kind attribute decides how ReadItem reads it; unknown names throw. End tags of
        /// known names are skipped, the root's end tag sets rootClosed, and any other end tag
        /// throws. Comments and whitespace are allowed; text, CDATA or any other node type throws.
        /// A file that ends before the root closes throws after the loop.
        /// </summary>
        void ReadElements()
        {
            bool rootClosed = false;
            while (ReadNode(reader))
            {
                XmlNodeType nodeType = GetNodeType(reader);
                if (nodeType == XmlNodeType.Element)
                {
                    if (!IsKnownElement((string)GetElementName(reader)))
                        throw new XmlException((string)ConcatStrings(cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(37534), GetElementName(reader)));
                    int kind;
                    // A missing or non-numeric kind parses to 0, so the element is read as a
                    // single item.
                    ParseInt((string)GetAttributeValue(reader, KindAttribute), out kind);
                    ReadItem(kind);
                }
                else if (nodeType == XmlNodeType.EndElement)
                {
                    if (!IsKnownElement((string)GetElementName(reader)))
                    {
                        if (!EqualsText(GetElementName(reader), RootElement))
                            throw new XmlException((string)ConcatStrings(cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(37588), GetElementName(reader)));
                        rootClosed = true;
                    }
                }
                else if (nodeType != XmlNodeType.Comment && nodeType != XmlNodeType.Whitespace)
                {
                    throw new XmlException((string)ConcatStrings(cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(37638), ((object)GetNodeType(reader)).ToString()));
                }
                // Lets the window handle messages between nodes, so a long file does not freeze
                // the UI; event handlers can run at this point.
                ProcessMessages();
            }
            if (!rootClosed)
            {
                throw new XmlException(
                    cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(37684));
            }
        }

        /// <summary>
        /// A Ready entry only adds its URL to urls and creates no item. For a Ready entry with kind
        /// above 0, SkipToItemEnd consumes its children so ReadElements does not read them as
        /// entries. Completed, Cancelled and Failed entries become a DliItem: kind 0 reads
        /// single-item attributes, kind 1 reads the playlist and its sub items, and any other kind
        /// keeps only URL and state before the item is added.
        /// </summary>
        void ReadItem(int kind)
        {
            DliItem.ItemState state = ParseState((string)GetAttributeValue(reader, StateAttribute));
            if (state == DliItem.ItemState.Ready)
            {
                urls.Add((string)GetAttributeValue(reader, UrlAttribute));
                if (kind > 0)
                    SkipToItemEnd();
                return;
            }
            if (state != DliItem.ItemState.Completed && state != DliItem.ItemState.Cancelled && state != DliItem.ItemState.Failed)
                return;

            string url = (string)GetAttributeValue(reader, UrlAttribute);
            DliItem item = new DliItem(url);
            item.State = state;
            if (kind == 0)
                ReadItemAttributes(item, false);
            else if (kind == 1)
                ReadPlaylist(item);
            Items.Add(item);
        }

        /// <summary>
        /// Fills one DliItem from the current element's attributes; a missing attribute reads as
        /// null. The attribute pairs match WriteItem: OutputFileNameAttribute holds the saved image
        /// path, and OutputFolderAttribute holds the output file name.
        /// </summary>
        void ReadItemAttributes(DliItem item, bool belongsToPlaylist)
        {
            string title = (string)GetAttributeValue(reader, TitleAttribute);
            string duration = (string)GetAttributeValue(reader, DurationAttribute);
            string selectedFormat = (string)GetAttributeValue(reader, SelectedFormatAttribute);
            string imageFile = (string)GetAttributeValue(reader, OutputFileNameAttribute);
            string status = (string)GetAttributeValue(reader, StatusAttribute);
            string outputFile = (string)GetAttributeValue(reader, OutputFolderAttribute);
            string lastErrorMessage = (string)GetAttributeValue(reader, LastErrorMessageAttribute);
            string estimatedSize = (string)GetAttributeValue(reader, EstimatedSizeAttribute);
            uint lastError = 0;

            item.Title = title;
            item.Duration = duration;
            item.SelectedFormat = selectedFormat;
            item.EstimatedSize = estimatedSize;
            // A last error that cannot be parsed stays 0. A missing or unreadable image is
            // ignored, and the item keeps no image.
            try
            {
                uint.TryParse((string)GetAttributeValue(reader, LastErrorAttribute), out lastError);
                item.Image = (System.Drawing.Image)LoadImageFile(imageFile);
            }
            catch (System.Exception)
            {
            }

            DliItemInfo info = new DliItemInfo();
            info.InfoDetectedSuccessfully = true;
            info.BelongsToPlaylist = belongsToPlaylist;
            info.OutputFullFileName = outputFile;
            // Sub items carry their own checked flag and state. Checked is true only for the value
            // 1, so a missing value or 2 gives false.
            if (belongsToPlaylist)
            {
                int isChecked;
                ParseInt((string)GetAttributeValue(reader, CheckedAttribute), out isChecked);
                item.Checked = isChecked == 1;
                item.State = ParseState((string)GetAttributeValue(reader, StateAttribute));
            }
            item.Status = status;

            // Failed with no status gets DetectionError. A status equal to any of the three error
            // texts marks the item as failed fatally.
            if (item.State == DliItem.ItemState.Failed && IsNullOrEmptyText(item.Status))
                item.Status = FreeAllDownload.StringResources.DetectionError;

            if (EqualsText(item.Status, FreeAllDownload.StringResources.DetectionError)
                || EqualsText(item.Status, FreeAllDownload.StringResources.DownloadingError)
                || EqualsText(item.Status, FreeAllDownload.StringResources.ConversionError))
            {
                item.IsFailedFatally = true;
            }

            info.LastError = lastError;
            info.LastErrorMessage = lastErrorMessage;
            item.UserData = (object)info;
        }

        /// <summary>
        /// Reads the playlist header, then its children up to the playlist's own end tag. An empty
        /// element has no children, so the loop is skipped. Each known child start element becomes
        /// a sub item, read with belongsToPlaylist true. Item end tags are passed over; any other
        /// end tag, or any node other than comment or whitespace, throws. Reaching end of file
        /// without the playlist end tag returns normally, and ReadElements then throws because the
        /// root never closed.
        /// </summary>
        void ReadPlaylist(DliItem playlist)
        {
            DliItemInfo info = ReadPlaylistInfo(playlist);
            if (IsEmptyElement(reader))
                return;

            while (ReadNode(reader))
            {
                XmlNodeType nodeType = GetNodeType(reader);
                if (nodeType == XmlNodeType.Element)
                {
                    if (!IsKnownElement((string)GetElementName(reader)))
                    {
                        throw new XmlException(
                            (string)ConcatStrings(cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(37792), GetElementName(reader)));
                    }
                    DliItem subItem = new DliItem((string)GetAttributeValue(reader, cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(37782)));
                    ReadItemAttributes(subItem, true);
                    info.AddSubItem(subItem);
                }
                else if (nodeType == XmlNodeType.EndElement)
                {
                    if (NamesEqual(GetElementName(reader), PlaylistElement))
                        return;
                    if (NamesNotEqual(GetElementName(reader), ItemElement))
                    {
                        throw new XmlException((string)ConcatStrings(cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(37846),
                            GetElementName(reader)));
                    }
                }
                else if (nodeType != XmlNodeType.Comment && nodeType != XmlNodeType.Whitespace)
                {
                    throw new XmlException((string)ConcatStrings(cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(37896),
                        ((object)GetNodeType(reader)).ToString()));
                }
                ProcessMessages();
            }
        }

        /// <summary>
        /// Reads the playlist attributes. Counts and default format that are missing or non-numeric
        /// stay 0. SelectedFormat reads as null for files from WriteItem, which writes it only for
        /// single items. OutputFolder and OutputFullFileName both get the folder attribute.
        /// </summary>
        DliItemInfo ReadPlaylistInfo(DliItem playlist)
        {
            string title = (string)GetAttributeValue(reader, TitleAttribute);
            string imageFile = (string)GetAttributeValue(reader, OutputFileNameAttribute);
            string status = (string)GetAttributeValue(reader, StatusAttribute);
            string estimatedSize = (string)GetAttributeValue(reader, EstimatedSizeAttribute);
            string duration = (string)GetAttributeValue(reader, DurationAttribute);
            int videoCount = 0, checkedVideoCount = 0, defaultFormat = 0;
            string outputFolder = (string)GetAttributeValue(reader, OutputFolderAttribute);
            string selectedFormat = (string)GetAttributeValue(reader, SelectedFormatAttribute);
            string lastErrorMessage = (string)GetAttributeValue(reader, LastErrorMessageAttribute);
            uint lastError = 0;

            try
            {
                uint.TryParse((string)GetAttributeValue(reader, LastErrorAttribute), out lastError);
                int.TryParse((string)GetAttributeValue(reader, VideoCountAttribute), out videoCount);
                int.TryParse((string)GetAttributeValue(reader, CheckedVideoCountAttribute), out checkedVideoCount);
                int.TryParse((string)GetAttributeValue(reader, DefaultFormatAttribute), out defaultFormat);
                playlist.Image = (System.Drawing.Image)LoadImageFile(imageFile);
            }
            catch (System.Exception)
            {
            }

            playlist.Kind = DliItem.ItemKind.Playlist;
            playlist.Title = title;
            playlist.VideoCount = videoCount;
            playlist.CheckedVideoCount = checkedVideoCount;
            playlist.Duration = duration;
            playlist.EstimatedSize = estimatedSize;
            playlist.SelectedFormat = selectedFormat;
            playlist.State = ParseState((string)GetAttributeValue(reader, StateAttribute));
            playlist.Status = status;

            if (playlist.State == DliItem.ItemState.Failed && IsNullOrEmptyText(playlist.Status))
                playlist.Status = FreeAllDownload.StringResources.DetectionError;

            if (EqualsText(playlist.Status, FreeAllDownload.StringResources.DetectionError)
                || EqualsText(playlist.Status, FreeAllDownload.StringResources.DownloadingError)
                || EqualsText(playlist.Status, FreeAllDownload.StringResources.ConversionError))
            {
                playlist.IsFailedFatally = true;
            }

            DliItemInfo info = new DliItemInfo();
            info.InfoDetectedSuccessfully = true;
            info.BelongsToPlaylist = false;
            info.ItemsReadyToDownload = true;
            info.OutputFolder = outputFolder;
            info.OutputFullFileName = outputFolder;
            info.LastErrorMessage = lastErrorMessage;
            info.LastError = lastError;
            info.DefaultFormatForPlaylist = defaultFormat;
            playlist.UserData = (object)info;
            return info;
        }

        /// <summary>
        /// Consumes the children of a Ready playlist element. Child start elements must be items,
        /// and item end tags are passed over. The first other end tag must carry the name from
        /// vkRNxAxaE6(38008), otherwise XmlException is thrown; it ends the skip.
        /// </summary>
        void SkipToItemEnd()
        {
            while (ReadNode(reader))
            {
                XmlNodeType nodeType = GetNodeType(reader);
                if (nodeType == XmlNodeType.Element)
                {
                    if (NamesNotEqual(GetElementName(reader), ItemElement))
                    {
                        throw new XmlException((string)ConcatStrings(cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(37942),
                            GetElementName(reader)));
                    }
                }
                else if (nodeType == XmlNodeType.EndElement)
                {
                    if (!NamesEqual(GetElementName(reader), ItemElement))
                    {
                        if (!NamesEqual(GetElementName(reader),
                            cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38008)))
                        {
                            throw new
                                XmlException((string)ConcatStrings(cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38028), GetElementName(reader)));
                        }
                        return;
                    }
                }
                else if (nodeType != XmlNodeType.Comment && nodeType != XmlNodeType.Whitespace)
                {
                    throw new XmlException((string)ConcatStrings(cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38094),
                        ((object)GetNodeType(reader)).ToString()));
                }
            }
        }

        /// <summary>
        /// Ordinal, case-sensitive match against enum names. Null, unknown or differently cased
        /// text, and Opening as well, all come back as Ready, so such entries only add their URL.
        /// For example, "completed" yields Ready.
        /// </summary>
        DliItem.ItemState ParseState(string text)
        {
            if (EqualsText(((object)DliItem.ItemState.Ready).ToString(), text))
                return DliItem.ItemState.Ready;
            if (EqualsText(((object)DliItem.ItemState.Completed).ToString(), text))
                return DliItem.ItemState.Completed;
            if (EqualsText(((object)DliItem.ItemState.Failed).ToString(), text))
                return DliItem.ItemState.Failed;
            if (EqualsText(((object)DliItem.ItemState.Cancelled).ToString(), text))
                return DliItem.ItemState.Cancelled;

            return DliItem.ItemState.Ready;
        }

        /// <summary>
        /// Seven names count as known. RootElement and ItemsElement are not among them, which is
        /// how ReadElements tells the root's end tag apart from item end tags. Matching is ordinal,
        /// and a null name is unknown.
        /// </summary>
        bool IsKnownElement(string name)
        {
            string[] knownNames = new string[]
            {
                (string)PlaylistElement,
                (string)GroupElement,
                (string)SettingsElement,
                (string)InfoElement,
                (string)ResultElement,
                (string)ErrorElement,
                (string)ItemElement
            };
            System.Collections.Generic.List<string> names =
                new System.Collections.Generic.List<string>((System.Collections.Generic.IEnumerable<string>)knownNames);
            return names.IndexOf(name) != -1;
        }

        /// <summary>
        /// TryParse always overwrites the starting -1, setting 0 when parsing fails, so "abc" or
        /// null give 0 and "2" gives 2.
        /// </summary>
        void ParseInt(string text, out int value)
        {
            value = -1;
            try
            {
                System.Int32.TryParse(text, out value);
            }
            catch (System.Exception)
            {
                throw new XmlException((string)ConcatStrings(cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38140), text));
            }
        }

        /// <summary>
        /// Empties the store folder first, so the old file and images are gone before new ones are
        /// written; if the folder cannot be created, the save stops after logging. Writes Items,
        /// then view entries not already in Items, all inside one root element. An error while
        /// writing is logged and leaves whatever part of the file was already written; the using
        /// block closes the file either way.
        /// </summary>
        public void SaveToFile()
        {
            DliItem item;
            if (((ILogWriter)log).IsInfoEnabled)
                ((ILogWriter)log).Info(cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38178));

            FileUtils.EmptyDirectory((string)storeFolder, null);

            try
            {
                CreateDirectory(storeFolder);
            }
            catch (System.Exception)
            {
                if (((ILogWriter)log).IsErrorEnabled)
                    ((ILogWriter)log).Error(
                        (string)ConcatStrings(cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38228), storeFolder));
                return;
            }
            try
            {
                // A null encoding writes UTF-8 and leaves the encoding out of the XML declaration.
                XmlTextWriter writer = new XmlTextWriter((string)storeFilePath, null);
                using (writer)
                {
                    WriteStartDocument2(writer);
                    WriteStartElement2(writer, RootElement);
                    WriteAttribute(writer, VersionAttribute, FormatVersion);
                    using (System.Collections.Generic.List<DliItem>.Enumerator enumerator = Items.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            item = enumerator.Current;
                            // When WriteItem returns true it leaves the element open, so the sub
                            // items go inside it and WriteFullEndElement2 closes it. When it
                            // returns false nothing was started, so nothing is closed.
                            if (WriteItem(writer, item))
                            {
                                WriteSubItems(writer, item);
                                WriteFullEndElement2(writer);
                            }
                        }
                    }
                    AlnoZa.Controls.DliView.DliItemCollection collection = (AlnoZa.Controls.DliView.DliItemCollection)dliItems;
                    // Last view index to write. Example: with 5 entries and StartItem at index 3
                    // this gives 2, so indexes 2, 1 and 0 are written; without StartItem it is 4.
                    // A StartItem not in the collection gives -2, and the loop writes nothing.
                    int lastIndex = StartItem != null ? collection.IndexOf(StartItem) - 1 : collection.Count - 1;

                    int index;
                    DliItem listItem;
                    // The loop runs backwards, so the file holds these entries in reverse view
                    // order, and loading adds them in that order.
                    for (index = lastIndex; index >= 0; index--)
                    {
                        listItem = collection[index];
                        // Entries already written from Items are skipped; the count check only
                        // avoids the search when Items is empty.
                        if (GetCount(Items) > 0 && Items.IndexOf(listItem) >= 0) continue;
                        if (WriteItem(writer, listItem))
                        {
                            WriteSubItems(writer, listItem);
                            WriteFullEndElement2(writer);
                        }
                    }
                    // Closes the root with an explicit end tag even when no entry was written.
                    WriteFullEndElement2(writer);
                    FlushWriter(writer);
                }
            }
            catch (System.Exception ex)
            {
                if (((ILogWriter)log).IsErrorEnabled)
                    ((ILogWriter)log).Error(
                        (string)ConcatStrings(
                            cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38260), GetMessage(ex)));
            }

            if (((ILogWriter)log).IsInfoEnabled)
                ((ILogWriter)log).Info(
                    cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38320));
        }

        /// <summary>
        /// Writes the sub items of a multi item inside its open element. Nothing is written when
        /// mtHqopHCCf returns false, for single items, or when SubItems is null. A sub item that is
        /// not Opening and for which mtHqopHCCf returns false is left out.
        /// </summary>
        void WriteSubItems(XmlTextWriter writer, DliItem item)
        {
            DliItemInfo info;
            if (!ItemInfoConverter.mtHqopHCCf(item, out info))
                return;
            if (!item.IsMultiItem || info.SubItems == null)
                return;

            using (System.Collections.Generic.List<DliItem>.Enumerator enumerator = info.SubItems.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    DliItem subItem = enumerator.Current;
                    DliItemInfo subInfo;

                    // A sub item still Opening is saved as Cancelled with empty details and a
                    // status made from the current local time, so it loads back as a Cancelled sub
                    // item.
                    if (subItem.State == DliItem.ItemState.Opening)
                    {
                        WriteStartElement2(writer, ItemElement);
                        WriteAttribute(writer, KindAttribute,
                            cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38370));
                        WriteAttribute(writer, StateAttribute,
                            ((object)DliItem.ItemState.Cancelled).ToString());
                        WriteAttribute(writer, UrlAttribute, subItem.Url);
                        WriteAttribute(writer, TitleAttribute, subItem.Title);
                        WriteAttribute(writer, DurationAttribute, string.Empty);
                        WriteAttribute(writer, SelectedFormatAttribute, string.Empty);
                        WriteAttribute(writer, OutputFileNameAttribute, string.Empty);
                        WriteAttribute(writer, StatusAttribute,
                            GetNow().ToString(cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38376)));
                        WriteAttribute(writer, OutputFolderAttribute, string.Empty);
                        WriteEndElement2(writer);
                    }
                    else if (ItemInfoConverter.mtHqopHCCf(subItem, out subInfo))
                    {
                        WriteStartElement2(writer, ItemElement);
                        WriteAttribute(writer, StateAttribute, ((object)subItem.State).ToString());
                        WriteAttribute(writer, UrlAttribute, subItem.Url);
                        WriteAttribute(writer, TitleAttribute, subItem.Title);
                        WriteAttribute(writer, DurationAttribute, subItem.Duration);
                        WriteAttribute(writer, SelectedFormatAttribute, subItem.SelectedFormat);
                        WriteAttribute(writer, EstimatedSizeAttribute, subItem.EstimatedSize);

                        // The image name is the safe title placed between the format parts, inside
                        // storeFolder, and the path goes through AppendIndexToFileName before
                        // saving. If saving throws, for example for a null image, the attribute is
                        // written empty.
                        string fileName = (string)FormatThreeArgs(
                            cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38404),
                            FileUtils.MakeSafeName(subItem.Title),
                            cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38420));
                        string filePath = (string)CombinePath(storeFolder, fileName);
                        string imagePath = FileUtils.AppendIndexToFileName(filePath);

                        try
                        {
                            SaveImage(subItem.Image, imagePath);
                            WriteAttribute(writer, OutputFileNameAttribute, imagePath);
                        }
                        catch (System.Exception)
                        {
                            WriteAttribute(writer, OutputFileNameAttribute, string.Empty);
                        }

                        // Checked is written as one of two fixed texts; ReadItemAttributes treats
                        // only 1 as checked.
                        WriteAttribute(writer, CheckedAttribute, subItem.Checked ?
                            cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38438)
                            : cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38432));
                        WriteAttribute(writer, StatusAttribute, subItem.Status);
                        WriteAttribute(writer, OutputFolderAttribute, subInfo.OutputFullFileName);

                        // The error code and message are written only for Failed items.
                        if (subItem.State == DliItem.ItemState.Failed)
                        {
                            WriteAttribute(writer, LastErrorAttribute, subInfo.LastError.ToString());
                            WriteAttribute(writer, LastErrorMessageAttribute, subInfo.LastErrorMessage);
                        }
                        WriteEndElement2(writer);
                    }
                }
            }
        }

        /// <summary>
        /// Starts one top-level element and returns true with it still open, or returns false with
        /// nothing written. An Opening item is written as Ready, so a later load puts its URL into
        /// urls instead of creating an item. Otherwise mtHqopHCCf must supply the item's info:
        /// multi items get PlaylistElement plus counts and default format, and single items get
        /// duration and selected format. Then come the image, status, output name and, for Failed
        /// items, the error.
        /// </summary>
        bool WriteItem(XmlTextWriter writer, DliItem item)
        {
            DliItemInfo info;
            string imagePath;

            if (item.State == DliItem.ItemState.Opening)
            {
                WriteStartElement2(writer, ItemElement);
                WriteAttribute(writer, KindAttribute, cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38444));
                WriteAttribute(writer, StateAttribute, ((object)DliItem.ItemState.Ready).ToString());
                WriteAttribute(writer, UrlAttribute, item.Url);
                WriteAttribute(writer, TitleAttribute, item.Title);
                WriteAttribute(writer, DurationAttribute, item.Duration);
                WriteAttribute(writer, SelectedFormatAttribute, item.SelectedFormat);
                WriteAttribute(writer, OutputFileNameAttribute, string.Empty);
                WriteAttribute(writer, StatusAttribute, string.Empty);
                WriteAttribute(writer, OutputFolderAttribute, string.Empty);
                return true;
            }

            if (!ItemInfoConverter.mtHqopHCCf(item, out info))
                return false;

            WriteStartElement2(writer, item.IsMultiItem ? PlaylistElement : ItemElement);
            WriteAttribute(writer, KindAttribute,
                item.IsMultiItem ?
                cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38456)
                : cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38450));
            WriteAttribute(writer, StateAttribute, ((object)item.State).ToString());
            WriteAttribute(writer, UrlAttribute, item.Url);
            WriteAttribute(writer, TitleAttribute, item.Title);
            WriteAttribute(writer, EstimatedSizeAttribute, item.EstimatedSize);

            if (item.IsMultiItem)
            {
                WriteAttribute(writer, VideoCountAttribute, item.VideoCount.ToString());
                // Writes the fixed text from vkRNxAxaE6(38462) when there is no checked list,
                // otherwise the list's count.
                WriteAttribute(writer, CheckedVideoCountAttribute,
                    info.CheckedSubItems == null
                    ? cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38462)
                    : GetCount(info.CheckedSubItems).ToString());
                WriteAttribute(writer, DurationAttribute, item.Duration);
                WriteAttribute(writer, DefaultFormatAttribute, info.DefaultFormatForPlaylist.ToString());
            }
            else
            {
                WriteAttribute(writer, DurationAttribute, item.Duration);
                WriteAttribute(writer, SelectedFormatAttribute, item.SelectedFormat);
            }

            try
            {
                // The image is saved beside the XML under a name built from the safe title. Any
                // failure, including a null image, writes an empty image attribute, and the entry
                // is still saved.
                string fileName = (string)FormatThreeArgs(cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38468), FileUtils.MakeSafeName(item.Title),
                    cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38484));
                imagePath = (string)CombinePath(storeFolder, fileName);
                imagePath = FileUtils.AppendIndexToFileName(imagePath);
                SaveImage(item.Image, imagePath);
                WriteAttribute(writer, OutputFileNameAttribute, imagePath);
            }
            catch (System.Exception)
            {
                WriteAttribute(writer, OutputFileNameAttribute, string.Empty);
            }

            WriteAttribute(writer, StatusAttribute, item.Status);
            WriteAttribute(writer, OutputFolderAttribute, info.OutputFullFileName);

            if (item.State == DliItem.ItemState.Failed)
            {
                WriteAttribute(writer, LastErrorAttribute, info.LastError.ToString());
                WriteAttribute(writer, LastErrorMessageAttribute, info.LastErrorMessage);
            }
            return true;
        }

        /// <summary>
        /// Runs once before the type is first used and sets every name, StoreName and FormatVersion
        /// from vkRNxAxaE6. The instance constructor and all reading and writing depend on these
        /// being set.
        /// </summary>
        static DownloadListStore()
        {
            RootElement = cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38496);
            VersionAttribute = cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38514);
            ItemElement = cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38532);
            PlaylistElement = cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38546);
            GroupElement = cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38566);
            SettingsElement = cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38592);
            InfoElement = cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38622);
            ResultElement = cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38648);
            ErrorElement = cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38664);
            ItemsElement = cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38686);
            VideoCountAttribute = cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38702);
            CheckedVideoCountAttribute = cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38740);
            EstimatedSizeAttribute = cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38780);
            DefaultFormatAttribute = cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38810);
            KindAttribute = cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38866);
            StateAttribute = cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38878);
            StatusAttribute = cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38892);
            UrlAttribute = cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38908);
            TitleAttribute = cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38918);
            DurationAttribute = cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38932);
            SelectedFormatAttribute = cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38952);
            OutputFileNameAttribute = cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38968);
            OutputFolderAttribute = cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(38990);
            CheckedAttribute = cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(39014);
            LastErrorAttribute = cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(39032);
            LastErrorMessageAttribute = cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(39054);
            StoreName = cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(39082);
            FormatVersion = cReWDs9rBSrC1qGiSe.WM9FAXWwl2KEBBKkbS.vkRNxAxaE6(39100);
        }
    }
}
