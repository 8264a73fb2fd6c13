/*
 * Saves a download list to an XML file in a folder under a base folder and reads it back.
 * LoadFromPrimary parses the main file, keeps the URLs of Ready entries, and builds DliItem
 * objects for Completed entries into LoadedItems. It then rewrites those completed entries into a
 * backup file, which LoadFromBackup can later read the same way. WriteToFile writes LoadedItems,
 * Items and part of the view collection, and saves each item's image as a file next to the list.
 * All parsing helpers share one forward-only reader field, so they must run in sequence on one
 * open document.
 */
using DVDVideoSoft.Controls.Dl2View;
using DVDVideoSoft.Utils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Xml;

namespace DownloadPersistence
{
  /// <summary>
  /// Holds the file paths, the parsed results and the reader state for one list folder, so one
  /// instance serves one list.
  /// </summary>
  internal class DownloadListStore
  {
    /// <summary>
    /// Element and attribute names come from the string table as objects and are cast to string
    /// wherever the reader or writer uses them, so reading and writing always agree on the same
    /// names.
    /// </summary>
    public static readonly object RootElementName = Texts.Strings.GetString(54962);
    public static readonly object FormatVersionName = Texts.Strings.GetString(54980);
    public static readonly object ItemElementName = Texts.Strings.GetString(54998);
    public static readonly object PlaylistElementName = Texts.Strings.GetString(55012);
    public static readonly object ItemsElementName = Texts.Strings.GetString(55032);
    public static readonly object SettingsElementName = Texts.Strings.GetString(55058);
    public static readonly object ListElementName = Texts.Strings.GetString(55088);
    public static readonly object ItemInfoElementName = Texts.Strings.GetString(55114);
    public static readonly object ItemNodeName = Texts.Strings.GetString(55130);
    public static readonly object FallbackElementName = Texts.Strings.GetString(55152);
    public static readonly object VideoCountAttribute = Texts.Strings.GetString(55168);
    public static readonly object CheckedSubItemsAttribute = Texts.Strings.GetString(55206);
    public static readonly object EstimatedSizeAttribute = Texts.Strings.GetString(55246);
    public static readonly object DefaultFormatAttribute = Texts.Strings.GetString(55276);
    public static readonly object ItemTypeAttribute = Texts.Strings.GetString(55332);
    public static readonly object StateAttribute = Texts.Strings.GetString(55344);
    public static readonly object StatusAttribute = Texts.Strings.GetString(55358);
    public static readonly object UrlAttribute = Texts.Strings.GetString(55374);
    public static readonly object TitleAttribute = Texts.Strings.GetString(55384);
    public static readonly object DurationAttribute = Texts.Strings.GetString(55398);
    public static readonly object SelectedFormatAttribute = Texts.Strings.GetString(55418);
    public static readonly object ImagePathAttribute = Texts.Strings.GetString(55434);
    public static readonly object OutputFileAttribute = Texts.Strings.GetString(55456);
    public static readonly object CheckedAttribute = Texts.Strings.GetString(55480);
    public static readonly object LastErrorCodeAttribute = Texts.Strings.GetString(55498);
    public static readonly object LastErrorMessageAttribute = Texts.Strings.GetString(55520);
    public static readonly object DownloadDateAttribute = Texts.Strings.GetString(55548);
    public static readonly object CultureAttribute = Texts.Strings.GetString(55576);
    /// <summary>
    /// Items whose Completed entries are written to the primary file after LoadedItems; a non-empty
    /// list also makes HasPendingChanges true.
    /// </summary>
    public List<DliItem> Items = new List<DliItem>();
    /// <summary>
    /// Filled only by parsing, with Completed top-level entries; LoadFromPrimary empties it again
    /// after copying it to the backup.
    /// </summary>
    public List<DliItem> LoadedItems = new List<DliItem>();
    /// <summary>
    /// Set by parsing whenever a Completed entry is read, and cleared by ClearItems and
    /// ClearDownloadFolder.
    /// </summary>
    private bool hasPendingChanges;
    private static ILogWriter logger;
    /// <summary>
    /// Used both as the folder name under the base folder and as the base of the list file names.
    /// </summary>
    private static readonly string ListName = Texts.Strings.GetString(55608);
    private static readonly string FormatVersion = Texts.Strings.GetString(55626);
    /// <summary>
    /// Shared by ParseDate and by the writers, so a date written in this format can be parsed back
    /// exactly.
    /// </summary>
    private static readonly string DateFormat = Texts.Strings.GetString(55636);
    private string downloadFolder;
    private string primaryFilePath;
    private string backupFilePath;
    /// <summary>
    /// Created fresh by each Load method and closed in its finally block; ReadDeclaration,
    /// ReadStartElement, ReadItems and the item readers all advance this one reader.
    /// </summary>
    private XmlTextReader reader;
    /// <summary>
    /// Created only in LoadFromPrimary, so GetItemUrls and JoinItemUrls need that load to have run
    /// first.
    /// </summary>
    private List<string> itemUrls;
    /// <summary>
    /// The collection passed to the constructor; WriteToFile walks it backwards when saving the
    /// primary file.
    /// </summary>
    private DliItemCollection viewItems;
    /// <summary>
    /// Marks where the backward walk over viewItems starts: only entries before it are written.
    /// </summary>
    private DliItem currentItem;

    public DliItem CurrentItem
    {
      get
      {
        return currentItem;
      }
      set
      {
        currentItem = value;
      }
    }

    public bool HasPendingChanges
    {
      // True when the flag is set or Items holds anything, so adding to Items counts as a change
      // even if the flag was never set.
      get
      {
        return hasPendingChanges || Items != null && Items.Count > 0;
      }
      set
      {
        hasPendingChanges = value;
      }
    }

    /// <summary>
    /// Returns true at the first Completed entry in Items; otherwise it falls back to the flag, so
    /// an empty Items list with the flag set still yields true.
    /// </summary>
    public bool HasCompletedItems()
    {
      if (Items != null && Items.Count > 0)
      {
        foreach (DliItem item in Items)
        {
          if (item.State == DliItem.ItemState.Completed)
            return true;
        }
      }
      return hasPendingChanges;
    }

    public void ApplyPendingFlag(bool value)
    {
      hasPendingChanges = value;
    }

    /// <summary>
    /// Builds the folder and file paths from baseFolder. When no primary file exists yet, it looks
    /// for an older list folder under the application data path and moves it into place.
    /// </summary>
    public DownloadListStore(DliItemCollection items, string baseFolder)
    {
      // The logger is static and created once for all instances.
      if (logger == null)
        logger = (ILogWriter) DVDVideoSoft.AppFx.Logger.GetLogger(typeof (DownloadListStore).Name);
      viewItems = items;
      downloadFolder = Path.Combine(baseFolder, ListName);
      // The primary and backup paths differ only by the suffix taken from the string table.
      primaryFilePath = Path.Combine(downloadFolder, ListName + Texts.Strings.GetString(52704));
      backupFilePath = Path.Combine(downloadFolder, ListName + Texts.Strings.GetString(52716));
      // If a primary file already exists, no migration is attempted.
      if (File.Exists(primaryFilePath))
        return;
      try
      {
        string appDataFolder = FileUtils.GetDvsPath(FileUtils.DvsFolderType.AppData, Texts.Strings.GetString(52736)) + Texts.Strings.GetString(52752);
        // Trailing characters are trimmed before taking the last path segment, which names the
        // matching folder in the old location.
        string trimmedBase = baseFolder.EndsWith(Texts.Strings.GetString(52758)) ? baseFolder.TrimEnd(Texts.Strings.GetString(52764).ToCharArray()) : baseFolder;
        string folderName = Path.GetFileName(trimmedBase);
        string oldFolder = Path.Combine(Path.Combine(appDataFolder, folderName), ListName);
        string oldFile = Path.Combine(oldFolder, ListName + Texts.Strings.GetString(52770));
        // The whole old folder is moved only when its list file exists; a failed move is logged
        // and the constructor still completes.
        if (File.Exists(oldFile))
          Directory.Move(oldFolder, downloadFolder);
      }
      catch (Exception ex)
      {
        logger.Error(Texts.Strings.GetString(52782) + ex.Message);
      }
    }

    public IList<string> GetItemUrls()
    {
      // Returns a read-only view, so callers cannot change the stored URLs.
      return itemUrls.AsReadOnly();
    }

    /// <summary>
    /// Puts a separator between URLs, e.g. ["a","b"] gives "a", the separator, then "b". An empty
    /// list returns null. The separator is added only once result is non-empty, so an empty first
    /// URL adds no leading separator.
    /// </summary>
    public string JoinItemUrls()
    {
      string result = null;
      foreach (string url in itemUrls)
      {
        if (!string.IsNullOrEmpty(result))
          result = result + Texts.Strings.GetString(52858);
        result = result + url;
      }
      return result;
    }

    /// <summary>
    /// Resets both item lists, the current item and the flag, but leaves the files on disk
    /// untouched.
    /// </summary>
    public void ClearItems()
    {
      Items.Clear();
      LoadedItems.Clear();
      CurrentItem = null;
      hasPendingChanges = false;
    }

    public void ClearDownloadFolder()
    {
      if (logger.IsInfoEnabled)
        logger.Info(Texts.Strings.GetString(52866));
      // Deletes the folder contents, including the list files and saved images, and then clears
      // the pending flag.
      FileUtils.EmptyDirectory(downloadFolder, (IList<string>) null);
      hasPendingChanges = false;
    }

    /// <summary>
    /// Reads the backup file into LoadedItems without clearing them first. itemUrls is not
    /// recreated here, so it must already exist if the backup contains Ready entries.
    /// </summary>
    public void LoadFromBackup()
    {
      if (logger.IsDebugEnabled)
        logger.Debug(Texts.Strings.GetString(52908));
      try
      {
        reader = new XmlTextReader(backupFilePath) { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
      }
      catch (Exception ex)
      {
        if (logger.IsErrorEnabled)
          logger.Error(string.Format(Texts.Strings.GetString(52960), ex.Message));
      }
      try
      {
        try
        {
          // The document must start with a declaration and then the root element; each helper
          // throws an XmlException otherwise.
          ReadDeclaration();
          ReadStartElement((string) RootElementName);
          ReadItems();
        }
        catch (XmlException ex)
        {
          if (logger.IsErrorEnabled)
            logger.Error(string.Format(Texts.Strings.GetString(53118), ex.Message));
          // On any parse failure the partly filled LoadedItems are discarded, so no half-read list
          // is kept.
          LoadedItems.Clear();
        }
        catch
        {
          if (logger.IsErrorEnabled)
            logger.Error(Texts.Strings.GetString(53276));
          LoadedItems.Clear();
        }
      }
      finally
      {
        reader.Close();
      }
    }

    /// <summary>
    /// Parses the primary file and then copies the completed entries it found into the backup file.
    /// </summary>
    public void LoadFromPrimary()
    {
      if (logger.IsDebugEnabled)
        logger.Debug(Texts.Strings.GetString(53358));
      try
      {
        reader = new XmlTextReader(primaryFilePath) { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
      }
      catch (Exception ex)
      {
        if (logger.IsErrorEnabled)
          logger.Error(string.Format(Texts.Strings.GetString(53410), ex.Message));
      }
      try
      {
        try
        {
          // itemUrls and LoadedItems start empty on each load, so calling this twice does not
          // duplicate entries.
          itemUrls = new List<string>();
          LoadedItems.Clear();
          ReadDeclaration();
          ReadStartElement((string) RootElementName);
          ReadItems();
          // WriteToFile(true) writes only LoadedItems, which after ReadItems hold only Completed
          // entries; LoadedItems are then cleared.
          WriteToFile(true);
          LoadedItems.Clear();
        }
        catch (XmlException ex)
        {
          if (logger.IsErrorEnabled)
            logger.Error(string.Format(Texts.Strings.GetString(53568), ex.Message));
          LoadedItems.Clear();
        }
        catch
        {
          if (logger.IsErrorEnabled)
            logger.Error(Texts.Strings.GetString(53726));
          LoadedItems.Clear();
        }
      }
      finally
      {
        reader.Close();
      }
    }

    private void ReadDeclaration()
    {
      // Reads exactly one node, so nothing, not even whitespace, may come before the XML
      // declaration.
      reader.Read();
      if (reader.NodeType != XmlNodeType.XmlDeclaration)
        throw new XmlException(Texts.Strings.GetString(53808));
    }

    private void ReadStartElement(string name)
    {
      // Reads one node after the declaration and checks its name; whitespace between the two would
      // make this check fail.
      reader.Read();
      if (!reader.IsStartElement(name))
        throw new XmlException(Texts.Strings.GetString(53870) + name);
    }

    /// <summary>
    /// Reads every node after the root start. Each known start element is treated as an item and
    /// dispatched on its type attribute, and comments and whitespace are skipped. End tags of known
    /// elements are accepted. The root end tag sets rootClosed, and anything else throws.
    /// </summary>
    private void ReadItems()
    {
      bool rootClosed = false;
      while (reader.Read())
      {
        XmlNodeType nodeType = reader.NodeType;
        if (nodeType == XmlNodeType.Element)
        {
          if (!IsKnownElement(reader.Name))
            throw new XmlException(Texts.Strings.GetString(53940) + reader.Name);
          int itemType;
          // A missing or non-numeric type attribute gives 0 through int.TryParse, so such an entry
          // is read as a single item.
          ParseInt(reader.GetAttribute((string) ItemTypeAttribute), out itemType);
          ReadItem(itemType);
        }
        else if (nodeType != XmlNodeType.Comment)
        {
          switch (nodeType)
          {
            case XmlNodeType.Whitespace:
              break;
            case XmlNodeType.EndElement:
              if (!IsKnownElement(reader.Name))
              {
                if (!reader.Name.Equals((string) RootElementName))
                  throw new XmlException(Texts.Strings.GetString(53994) + reader.Name);
                rootClosed = true;
              }
              break;
            default:
              throw new XmlException(Texts.Strings.GetString(54044) + nodeType.ToString());
          }
        }
        // Processes pending window messages between nodes so the UI keeps responding while a long
        // list is parsed.
        System.Windows.Forms.Application.DoEvents();
      }
      // Reaching the end of input without the root end tag counts as a truncated file.
      if (!rootClosed)
        throw new XmlException(Texts.Strings.GetString(54090));
    }

    /// <summary>
    /// Sorts an entry by its state. Ready entries only record their URL. Completed entries become
    /// DliItem objects. Failed and Cancelled entries are dropped without reading their children.
    /// </summary>
    private void ReadItem(int itemType)
    {
      DliItem.ItemState state = ParseState(reader.GetAttribute((string) StateAttribute));
      if (state == DliItem.ItemState.Ready)
      {
        itemUrls.Add(reader.GetAttribute((string) UrlAttribute));
        // A Ready playlist's child elements are consumed here so ReadItems does not take them for
        // top-level items.
        if (itemType > 0)
          SkipItemChildren();
        return;
      }
      if (state != DliItem.ItemState.Completed)
        return;
      HasPendingChanges = true;
      DliItem item = new DliItem(reader.GetAttribute((string) UrlAttribute));
      item.State = state;
      // Type 0 reads single-item attributes and type 1 reads a playlist. Any other type still adds
      // an item that carries only its URL and state.
      if (itemType == 0)
        ReadItemAttributes(item, false);
      else if (itemType == 1)
        ReadPlaylist(item);
      LoadedItems.Add(item);
    }

    /// <summary>
    /// Parses with the invariant culture and the shared format. If the text is null or does not
    /// match, it logs at debug level and returns the current time instead.
    /// </summary>
    private DateTime ParseDate(string text)
    {
      DateTime result = DateTime.Now;
      System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.InvariantCulture;
      try
      {
        result = DateTime.ParseExact(text, DateFormat, culture);
      }
      catch (Exception ex)
      {
        logger.Debug(Texts.Strings.GetString(54188) + text + Texts.Strings.GetString(54250) + ex.ToString());
      }
      return result;
    }

    /// <summary>
    /// Copies the attributes of the current element onto item and attaches a new DliItemInfo as
    /// UserData. belongsToPlaylist selects whether the checked flag and the state are also read
    /// from the element.
    /// </summary>
    private void ReadItemAttributes(DliItem item, bool belongsToPlaylist)
    {
      string title = reader.GetAttribute((string) TitleAttribute);
      string duration = reader.GetAttribute((string) DurationAttribute);
      string selectedFormat = reader.GetAttribute((string) SelectedFormatAttribute);
      string downloadDate = reader.GetAttribute((string) DownloadDateAttribute);
      string imagePath = reader.GetAttribute((string) ImagePathAttribute);
      string status = reader.GetAttribute((string) StatusAttribute);
      string outputFile = reader.GetAttribute((string) OutputFileAttribute);
      string lastErrorMessage = reader.GetAttribute((string) LastErrorMessageAttribute);
      string estimatedSize = reader.GetAttribute((string) EstimatedSizeAttribute);
      uint lastError = 0;
      item.Title = title;
      item.Duration = duration;
      item.SelectedFormat = selectedFormat;
      item.EstimatedSize = estimatedSize;
      try
      {
        // The error code is parsed before the image load, so a missing or unreadable image file
        // leaves the code in place and only the image unset.
        uint.TryParse(reader.GetAttribute((string) LastErrorCodeAttribute), out lastError);
        item.Image = Image.FromFile(imagePath);
      }
      catch
      {
      }
      DliItemInfo info = new DliItemInfo();
      info.InfoDetectedSuccessfully = true;
      info.BelongsToPlaylist = belongsToPlaylist;
      info.OutputFullFileName = outputFile;
      info.DownloadDate = ParseDate(downloadDate);
      // Sub-items take their state and checked flag from their own element, and checked is true
      // only for the value 1. Top-level items keep the Completed state that ReadItem set.
      if (belongsToPlaylist)
      {
        int isChecked;
        ParseInt(reader.GetAttribute((string) CheckedAttribute), out isChecked);
        item.Checked = isChecked == 1;
        item.State = ParseState(reader.GetAttribute((string) StateAttribute));
        item.Status = status;
      }
      else
        item.Status = status;
      // A Failed entry with no status text gets the no-video message. That message, or either of
      // the two error messages, then marks the item as failed fatally.
      if (item.State == DliItem.ItemState.Failed && string.IsNullOrEmpty(item.Status))
        item.Status = FreeAllDownload.StringResources.NoVideoToDownload;
      if (item.Status.Equals(FreeAllDownload.StringResources.NoVideoToDownload) || item.Status.Equals(FreeAllDownload.StringResources.DownloadingError) || item.Status.Equals(FreeAllDownload.StringResources.ConversionError))
        item.IsFailedFatally = true;
      info.LastError = lastError;
      info.LastErrorMessage = lastErrorMessage;
      item.UserData = (object) info;
    }

    /// <summary>
    /// Reads the playlist's own attributes and then its sub-item elements, stopping at the playlist
    /// end tag. A self-closing playlist element has no sub-items to read.
    /// </summary>
    private void ReadPlaylist(DliItem playlist)
    {
      DliItemInfo info = ReadPlaylistInfo(playlist);
      if (reader.IsEmptyElement)
        return;
      while (reader.Read())
      {
        XmlNodeType nodeType = reader.NodeType;
        if (nodeType == XmlNodeType.Element)
        {
          if (!IsKnownElement(reader.Name))
            throw new XmlException(Texts.Strings.GetString(54266) + reader.Name);
          // Each known child element becomes a sub-item whose URL comes from an attribute named by
          // the string table, and it is added to the playlist's info.
          DliItem subItem = new DliItem(reader.GetAttribute(Texts.Strings.GetString(54256)));
          ReadItemAttributes(subItem, true);
          info.AddSubItem(subItem);
        }
        else if (nodeType != XmlNodeType.Comment)
        {
          switch (nodeType)
          {
            case XmlNodeType.Whitespace:
              break;
            case XmlNodeType.EndElement:
              // The playlist end tag ends the loop; item end tags are skipped, and any other end
              // tag throws.
              if (reader.Name == (string) PlaylistElementName)
                return;
              if (reader.Name != (string) ItemElementName)
                throw new XmlException(Texts.Strings.GetString(54320) + reader.Name);
              break;
            default:
              throw new XmlException(Texts.Strings.GetString(54370) + nodeType.ToString());
          }
        }
        System.Windows.Forms.Application.DoEvents();
      }
    }

    /// <summary>
    /// Builds the playlist's fields and its DliItemInfo from the current element's attributes, and
    /// returns the info so ReadPlaylist can add sub-items to it.
    /// </summary>
    private DliItemInfo ReadPlaylistInfo(DliItem playlist)
    {
      string title = reader.GetAttribute((string) TitleAttribute);
      string imagePath = reader.GetAttribute((string) ImagePathAttribute);
      string status = reader.GetAttribute((string) StatusAttribute);
      string downloadDate = reader.GetAttribute((string) DownloadDateAttribute);
      string estimatedSize = reader.GetAttribute((string) EstimatedSizeAttribute);
      string duration = reader.GetAttribute((string) DurationAttribute);
      int videoCount = 0;
      int checkedVideoCount = 0;
      int defaultFormat = 0;
      string outputFile = reader.GetAttribute((string) OutputFileAttribute);
      string selectedFormat = reader.GetAttribute((string) SelectedFormatAttribute);
      string lastErrorMessage = reader.GetAttribute((string) LastErrorMessageAttribute);
      uint lastError = 0;
      try
      {
        uint.TryParse(reader.GetAttribute((string) LastErrorCodeAttribute), out lastError);
        int.TryParse(reader.GetAttribute((string) VideoCountAttribute), out videoCount);
        int.TryParse(reader.GetAttribute((string) CheckedSubItemsAttribute), out checkedVideoCount);
        int.TryParse(reader.GetAttribute((string) DefaultFormatAttribute), out defaultFormat);
        // The image load comes last in the try block, so a missing image cannot skip the counts
        // and the default format parsed above; each number stays 0 when its attribute is missing.
        playlist.Image = Image.FromFile(imagePath);
      }
      catch (Exception)
      {
      }
      playlist.Kind = DliItem.ItemKind.Playlist;
      playlist.Title = title;
      playlist.VideoCount = videoCount;
      playlist.CheckedVideoCount = checkedVideoCount;
      playlist.Duration = duration;
      playlist.EstimatedSize = estimatedSize;
      playlist.SelectedFormat = selectedFormat;
      // The state is taken from the element, which replaces the Completed state ReadItem set
      // before this call.
      playlist.State = ParseState(reader.GetAttribute((string) StateAttribute));
      playlist.Status = status;
      if (playlist.State == DliItem.ItemState.Failed && string.IsNullOrEmpty(playlist.Status))
        playlist.Status = FreeAllDownload.StringResources.NoVideoToDownload;
      if (playlist.Status.Equals(FreeAllDownload.StringResources.NoVideoToDownload) || playlist.Status.Equals(FreeAllDownload.StringResources.DownloadingError) || playlist.Status.Equals(FreeAllDownload.StringResources.ConversionError))
        playlist.IsFailedFatally = true;
      DliItemInfo info = new DliItemInfo();
      info.InfoDetectedSuccessfully = true;
      info.BelongsToPlaylist = false;
      info.ItemsReadyToDownload = true;
      // Both the output folder and the full file name are filled from the same output attribute.
      info.OutputFolder = outputFile;
      info.OutputFullFileName = outputFile;
      info.LastErrorMessage = lastErrorMessage;
      info.LastError = lastError;
      info.DefaultFormatForPlaylist = defaultFormat;
      info.DownloadDate = ParseDate(downloadDate);
      playlist.UserData = (object) info;
      return info;
    }

    /// <summary>
    /// Consumes the children of a skipped playlist up to the end tag named by the string table.
    /// Only item elements may appear inside; anything else throws. If input ends first, it returns
    /// without error.
    /// </summary>
    private void SkipItemChildren()
    {
      while (reader.Read())
      {
        XmlNodeType nodeType = reader.NodeType;
        if (nodeType == XmlNodeType.Element)
        {
          if (reader.Name != (string) ItemElementName)
            throw new XmlException(Texts.Strings.GetString(54416) + reader.Name);
        }
        else if (nodeType != XmlNodeType.Comment)
        {
          switch (nodeType)
          {
            case XmlNodeType.Whitespace:
              break;
            case XmlNodeType.EndElement:
              if (reader.Name == (string) ItemElementName)
                break;
              if (reader.Name == Texts.Strings.GetString(54482))
                return;
              throw new XmlException(Texts.Strings.GetString(54502) + reader.Name);
            default:
              throw new XmlException(Texts.Strings.GetString(54568) + nodeType.ToString());
          }
        }
      }
    }

    /// <summary>
    /// Compares exactly against the enum names, so case differences, null or unknown text all fall
    /// back to Ready.
    /// </summary>
    private DliItem.ItemState ParseState(string text)
    {
      if (DliItem.ItemState.Ready.ToString().Equals(text))
        return DliItem.ItemState.Ready;
      if (DliItem.ItemState.Completed.ToString().Equals(text))
        return DliItem.ItemState.Completed;
      if (DliItem.ItemState.Failed.ToString().Equals(text))
        return DliItem.ItemState.Failed;
      if (DliItem.ItemState.Cancelled.ToString().Equals(text))
        return DliItem.ItemState.Cancelled;
      return DliItem.ItemState.Ready;
    }

    /// <summary>
    /// Builds a seven-name list on each call and reports whether name matches one of them exactly.
    /// </summary>
    private bool IsKnownElement(string name)
    {
      string[] names = new string[7];
      names[0] = (string) PlaylistElementName;
      names[1] = (string) ItemsElementName;
      names[2] = (string) SettingsElementName;
      names[3] = (string) ListElementName;
      names[4] = (string) ItemInfoElementName;
      names[5] = (string) ItemNodeName;
      names[6] = (string) ItemElementName;
      List<string> knownNames = new List<string>((IEnumerable<string>) names);
      return knownNames.IndexOf(name) != -1;
    }

    private void ParseInt(string text, out int value)
    {
      // int.TryParse overwrites the -1 with 0 on failure, so a missing or bad value gives 0.
      value = -1;
      try
      {
        int.TryParse(text, out value);
      }
      catch (Exception)
      {
        throw new XmlException(Texts.Strings.GetString(54614) + text);
      }
    }

    /// <summary>
    /// Saves the full list to the primary file.
    /// </summary>
    public void Save2()
    {
      WriteToFile(false);
    }

    /// <summary>
    /// A failed delete is logged with the path and does not throw.
    /// </summary>
    public void DeleteBackupFile()
    {
      try
      {
        File.Delete(backupFilePath);
      }
      catch (Exception)
      {
        if (logger.IsErrorEnabled)
          logger.Error(Texts.Strings.GetString(54652) + backupFilePath);
      }
    }

    /// <summary>
    /// Writes the list to the primary file or, with toBackup, to the backup file. A failure to
    /// create the folder is logged and nothing is written. Errors during writing are logged, and
    /// the file may then be left partly written.
    /// </summary>
    public void WriteToFile(bool toBackup = false)
    {
      if (logger.IsInfoEnabled)
        logger.Info(Texts.Strings.GetString(54704));
      if (!Directory.Exists(downloadFolder))
      {
        try
        {
          Directory.CreateDirectory(downloadFolder);
        }
        catch (Exception)
        {
          if (logger.IsErrorEnabled)
            logger.Error(Texts.Strings.GetString(54724) + downloadFolder);
          return;
        }
      }
      try
      {
        using (XmlTextWriter writer = new XmlTextWriter(toBackup ? backupFilePath : primaryFilePath, null))
        {
          writer.WriteStartDocument();
          writer.WriteStartElement((string) RootElementName);
          writer.WriteAttributeString((string) FormatVersionName, FormatVersion);
          // Only Completed loaded entries are written. Each WriteItem that returns true leaves an
          // element open, which this loop closes after its sub-items.
          for (int i = 0; i < LoadedItems.Count; ++i)
          {
            DliItem item = LoadedItems[i];
            if (item.State == DliItem.ItemState.Completed && WriteItem(writer, item))
            {
              WriteSubItems(writer, item);
              writer.WriteFullEndElement();
            }
          }
          // The primary file also gets Completed entries from Items, followed by part of the view
          // collection.
          if (!toBackup)
          {
            for (int i = 0; i < Items.Count; ++i)
            {
              DliItem item = Items[i];
              if (item.State == DliItem.ItemState.Completed && WriteItem(writer, item))
              {
                WriteSubItems(writer, item);
                writer.WriteFullEndElement();
              }
            }
            // Starts just before CurrentItem and walks back to index 0. For example, with five
            // view entries and CurrentItem at index 3, it writes 2, 1, 0; with no CurrentItem it
            // writes 4 down to 0. A CurrentItem not found in viewItems gives a start of -2, so
            // nothing is written.
            int index = CurrentItem != null ? viewItems.IndexOf(CurrentItem) - 1 : viewItems.Count - 1;
            for (; index >= 0; --index)
            {
              DliItem item = viewItems[index];
              // Entries already in Items are skipped because the loop above wrote them. View
              // entries are written whatever their state.
              if (Items.Count > 0 && Items.IndexOf(item) >= 0)
                continue;
              if (WriteItem(writer, item))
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
        if (logger.IsErrorEnabled)
          logger.Error(Texts.Strings.GetString(54756) + ex.Message);
      }
      if (logger.IsInfoEnabled)
        logger.Info(Texts.Strings.GetString(54816));
    }

    /// <summary>
    /// Writes one child element per sub-item, for multi-items that have info with a sub-item list.
    /// Sub-items that are not Opening and have no info are left out.
    /// </summary>
    private void WriteSubItems(XmlTextWriter writer, DliItem item)
    {
      DliItemInfo info;
      if (!Utils.TryGetItemInfo(item, out info))
        return;
      if (!item.IsMultiItem || info.SubItems == null)
        return;
      foreach (DliItem subItem in info.SubItems)
      {
        DliItemInfo subInfo;
        // A sub-item still opening is saved as Cancelled with the current time, formatted, as its
        // status, and with empty detail fields.
        if (subItem.State == DliItem.ItemState.Opening)
        {
          writer.WriteStartElement((string) ItemElementName);
          writer.WriteAttributeString((string) ItemTypeAttribute, Texts.Strings.GetString(54836));
          writer.WriteAttributeString((string) StateAttribute, DliItem.ItemState.Cancelled.ToString());
          writer.WriteAttributeString((string) UrlAttribute, subItem.Url);
          writer.WriteAttributeString((string) TitleAttribute, subItem.Title);
          writer.WriteAttributeString((string) DurationAttribute, string.Empty);
          writer.WriteAttributeString((string) SelectedFormatAttribute, string.Empty);
          writer.WriteAttributeString((string) ImagePathAttribute, string.Empty);
          writer.WriteAttributeString((string) StatusAttribute, DateTime.Now.ToString(Texts.Strings.GetString(54842)));
          writer.WriteAttributeString((string) OutputFileAttribute, string.Empty);
          writer.WriteEndElement();
        }
        else if (Utils.TryGetItemInfo(subItem, out subInfo))
        {
          writer.WriteStartElement((string) ItemElementName);
          writer.WriteAttributeString((string) StateAttribute, subItem.State.ToString());
          writer.WriteAttributeString((string) UrlAttribute, subItem.Url);
          writer.WriteAttributeString((string) TitleAttribute, subItem.Title);
          writer.WriteAttributeString((string) DurationAttribute, subItem.Duration);
          writer.WriteAttributeString((string) SelectedFormatAttribute, subItem.SelectedFormat);
          writer.WriteAttributeString((string) EstimatedSizeAttribute, subItem.EstimatedSize);
          // The image file name comes from the sub-item's title made safe. Items whose titles give
          // the same name share one image file, and the last one saved wins.
          string imageFileName = string.Format(Texts.Strings.GetString(54870), FileUtils.MakeSafeName(subItem.Title), Texts.Strings.GetString(54886));
          string imagePath = Path.Combine(downloadFolder, imageFileName);
          // An old image file is deleted first; a failed delete is ignored and the save below is
          // still attempted.
          if (File.Exists(imagePath))
          {
            try
            {
              File.Delete(imagePath);
            }
            catch
            {
            }
          }
          try
          {
            subItem.Image.Save(imagePath);
            writer.WriteAttributeString((string) ImagePathAttribute, imagePath);
          }
          catch (Exception)
          {
            if (File.Exists(imagePath))
              writer.WriteAttributeString((string) ImagePathAttribute, imagePath);
            else
              writer.WriteAttributeString((string) ImagePathAttribute, string.Empty);
          }
          writer.WriteAttributeString((string) CheckedAttribute, subItem.Checked ? Texts.Strings.GetString(54904) : Texts.Strings.GetString(54898));
          writer.WriteAttributeString((string) StatusAttribute, subItem.Status);
          writer.WriteAttributeString((string) OutputFileAttribute, subInfo.OutputFullFileName);
          if (subItem.State == DliItem.ItemState.Failed)
          {
            writer.WriteAttributeString((string) LastErrorCodeAttribute, subInfo.LastError.ToString());
            writer.WriteAttributeString((string) LastErrorMessageAttribute, subInfo.LastErrorMessage);
          }
          if (subItem.State == DliItem.ItemState.Completed)
          {
            // The download date written for a sub-item comes from the parent playlist's info, not
            // from the sub-item's own info.
            writer.WriteAttributeString((string) DownloadDateAttribute, info.DownloadDate.ToString(DateFormat));
            writer.WriteAttributeString((string) CultureAttribute, Thread.CurrentThread.CurrentUICulture.Name);
          }
          writer.WriteEndElement();
        }
      }
    }

    /// <summary>
    /// Opens an element for item and writes its attributes, returning true when an element was
    /// opened and must be closed by the caller. It returns false, writing nothing, when the item
    /// has no info.
    /// </summary>
    private bool WriteItem(XmlTextWriter writer, DliItem item)
    {
      // An item still opening is saved as a Ready single item with empty image, status and output,
      // so the next load keeps only its URL.
      if (item.State == DliItem.ItemState.Opening)
      {
        writer.WriteStartElement((string) ItemElementName);
        writer.WriteAttributeString((string) ItemTypeAttribute, Texts.Strings.GetString(54910));
        writer.WriteAttributeString((string) StateAttribute, DliItem.ItemState.Ready.ToString());
        writer.WriteAttributeString((string) UrlAttribute, item.Url);
        writer.WriteAttributeString((string) TitleAttribute, item.Title);
        writer.WriteAttributeString((string) DurationAttribute, item.Duration);
        writer.WriteAttributeString((string) SelectedFormatAttribute, item.SelectedFormat);
        writer.WriteAttributeString((string) ImagePathAttribute, string.Empty);
        writer.WriteAttributeString((string) StatusAttribute, string.Empty);
        writer.WriteAttributeString((string) OutputFileAttribute, string.Empty);
        return true;
      }
      DliItemInfo info;
      if (!Utils.TryGetItemInfo(item, out info))
        return false;
      // Multi-items are written as playlist elements with type 1 data, so ReadPlaylist reads them
      // back with their counts and default format.
      writer.WriteStartElement((string) (item.IsMultiItem ? PlaylistElementName : ItemElementName));
      writer.WriteAttributeString((string) ItemTypeAttribute, item.IsMultiItem ? Texts.Strings.GetString(54922) : Texts.Strings.GetString(54916));
      writer.WriteAttributeString((string) StateAttribute, item.State.ToString());
      writer.WriteAttributeString((string) UrlAttribute, item.Url);
      writer.WriteAttributeString((string) TitleAttribute, item.Title);
      writer.WriteAttributeString((string) EstimatedSizeAttribute, item.EstimatedSize);
      if (item.IsMultiItem)
      {
        writer.WriteAttributeString((string) VideoCountAttribute, item.VideoCount.ToString());
        // When no checked sub-item list exists, a fixed value from the string table is written in
        // place of the count.
        writer.WriteAttributeString((string) CheckedSubItemsAttribute, info.CheckedSubItems != null ? info.CheckedSubItems.Count.ToString() : Texts.Strings.GetString(54928));
        writer.WriteAttributeString((string) DurationAttribute, item.Duration);
        writer.WriteAttributeString((string) DefaultFormatAttribute, info.DefaultFormatForPlaylist.ToString());
      }
      else
      {
        writer.WriteAttributeString((string) DurationAttribute, item.Duration);
        writer.WriteAttributeString((string) SelectedFormatAttribute, item.SelectedFormat);
      }
      string imageFileName = string.Format(Texts.Strings.GetString(54934), FileUtils.MakeSafeName(item.Title), Texts.Strings.GetString(54950));
      string imagePath = Path.Combine(downloadFolder, imageFileName);
      if (File.Exists(imagePath))
      {
        try
        {
          File.Delete(imagePath);
        }
        catch
        {
        }
      }
      // If item.Image is null or cannot be saved, the path is recorded only when a file already
      // exists there.
      try
      {
        item.Image.Save(imagePath);
        writer.WriteAttributeString((string) ImagePathAttribute, imagePath);
      }
      catch (Exception)
      {
        if (File.Exists(imagePath))
          writer.WriteAttributeString((string) ImagePathAttribute, imagePath);
        else
          writer.WriteAttributeString((string) ImagePathAttribute, string.Empty);
      }
      writer.WriteAttributeString((string) StatusAttribute, item.Status);
      writer.WriteAttributeString((string) OutputFileAttribute, info.OutputFullFileName);
      // The error code and message are written only for Failed items, and the download date and UI
      // culture name only for Completed items.
      if (item.State == DliItem.ItemState.Failed)
      {
        writer.WriteAttributeString((string) LastErrorCodeAttribute, info.LastError.ToString());
        writer.WriteAttributeString((string) LastErrorMessageAttribute, info.LastErrorMessage);
      }
      if (item.State == DliItem.ItemState.Completed)
      {
        writer.WriteAttributeString((string) DownloadDateAttribute, info.DownloadDate.ToString(DateFormat));
        writer.WriteAttributeString((string) CultureAttribute, Thread.CurrentThread.CurrentUICulture.Name);
      }
      return true;
    }
  }
}
