/*
 * Handles two things for the main window: switching the output-menu language, and filling a
 * converted file's tags from a lookup. For a tag lookup, ShowTagsDialog starts a worker thread and
 * then blocks on a modal waiting dialog. The worker runs FetchTagsForItem, which analyzes the
 * output file into a DictHelper and hands the result to HandleTagLookupError on the UI thread.
 * That handler fills the tags through PrepareTagsInfo and FillTagsFromEntries, then the worker
 * closes the dialog. The gettingTagsForm and TagsForm_c fields are shared by both threads.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Drawing;

using DVDVideoSoft;
using DVDVideoSoft.DialogForms;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Presets;
using DVDVideoSoft.Utils;
using DVDVideoSoft.VideoUtils;
using DVDVideoSoft.SlibPinv;
using DVDVideoSoft.Controls;
using DVDVideoSoft.RockIdHelper;

namespace FreeAllDownload
{
  public partial class Main : DvsMain
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void RefreshMenuForFile(String locale)
    {
      if (Log.IsTraceEnabled)
        Log.Trace(String.Concat("", locale));

      // If the requested locale equals the current UI culture name, the method returns early, so
      // nothing is re-checked, re-applied or written again.
      string currentLocale = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;

      if (String.Equals(locale, currentLocale))
        return;

      int oldIndex = -1;
      int newIndex = -1;

      // A single pass finds both indices by the string Tag of each item, and a later match
      // overwrites an earlier one. For example, with tags "en", "de", "fr", a current culture of
      // "en" and a locale of "de", oldIndex becomes 0 and newIndex becomes 1.
      for (int i = 0; i < outputMenu.DropDownItems.Count; i++)
      {
        var tag = outputMenu.DropDownItems[i].Tag as String;

        if (String.Equals(tag, currentLocale))
          oldIndex = i;

        if (String.Equals(tag, locale))
          newIndex = i;
      }

      (outputMenu.DropDownItems[oldIndex] as ToolStripMenuItem).Checked = false;
      (outputMenu.DropDownItems[newIndex] as ToolStripMenuItem).Checked = true;

      // The culture is applied to the menus first, and only then is it saved through locMgr.
      ApplyCultureToMenuItems(locale);

      locMgr.WriteCurrentCulture();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ApplyCultureToMenuItems(String locale)
    {
      locMgr.ApplyCultureForAll(locale);

      // Items whose Tag is not a PopularListItem keep their current text.
      foreach (var item in popularMenu.DropDownItems)
      {
        if (!(item is ToolStripItem))
          continue;

        var f = (item as ToolStripItem).Tag as DVDVideoSoft.Utils.MediaFormatHelper.PopularListItem;

        // The prefix depends on the category: LatestFunny gets "[*] ", Latest gets "[!] " and any
        // other category gets none. For example, a Latest item titled "X" becomes "[!] X".
        if (f != null)
          (item as ToolStripItem).Text = (f.Category == DVDVideoSoft.Utils.MediaFormatHelper.PopularListCategory.LatestFunny ? "[*] " : (f.Category == DVDVideoSoft.Utils.MediaFormatHelper.PopularListCategory.Latest ? "[!] " : "")) + f.Title;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void RunTagFetch(Object Arg)
    {
      Log.Debug("ConversionComplete_handler reached");
      // This is the entry point for ParameterizedThreadStart, which passes its argument as an
      // object, so it is cast back here.
      FetchTagsForItem(Arg as ConversionItem);
      Log.Debug("ConversionComplete_handler finished");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ShowTagsDialog(ConversionItem convItem)
    {
      // If the output file is missing, neither the worker thread nor the dialog is started.
      if (!System.IO.File.Exists(convItem.OutFilePath))
        return;

      // A thread created this way is a foreground thread by default, so it keeps the process alive
      // until the lookup returns.
      var oThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(RunTagFetch));
      oThread.Start(convItem);

      // The dialog below is modal, so the worker thread is started first; it closes the dialog
      // through gettingTagsForm once the lookup ends.
      System.IO.FileInfo finfo = new System.IO.FileInfo(convItem.OutFilePath);

      // gettingTagsForm is assigned here, after the thread has started; if the lookup finishes before
      // this line, the worker sees the previous value and this dialog can stay open.
      gettingTagsForm = new GettingTagsForm(TagsForm_c);

      // ShowModal blocks this UI thread but keeps pumping messages, which lets the worker's Invoke
      // into HandleTagLookupError run while the dialog is open.
      gettingTagsForm.ShowModal(finfo.Name);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void FetchTagsForItem(ConversionItem convItem)
    {
      int result;

      DVDVideoSoft.RockIdHelper.RockIdHelper rockIdHelper;

      if (!System.IO.File.Exists(convItem.OutFilePath))
        return;

      DictHelper dict = new DictHelper();

      rockIdHelper = new DVDVideoSoft.RockIdHelper.RockIdHelper();

      // Analyze fills dict and returns an int code, which is passed on as fileType.
      result = rockIdHelper.Analyze(convItem.OutFilePath, dict);

      // Exceptions from filling the tags are swallowed so that the waiting dialog below is still
      // closed.
      try
      {
        HandleTagLookupError(convItem.Info as TagsInfo, result, dict, false);
      }
      catch (Exception)
      {
      }

      if (gettingTagsForm != null)
        gettingTagsForm.CloseForm();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void HandleTagLookupError(TagsInfo tagsInfo, int fileType, DictHelper dict, bool silent)
    {
      // Invoke runs the call synchronously on the UI thread, so the worker waits until the tags
      // are filled before it closes the waiting dialog.
      if (InvokeRequired)
      {
        Invoke(new Action<TagsInfo, int, DictHelper, bool>(HandleTagLookupError), new Object[] { tagsInfo, fileType, dict, silent });
        return;
      }

      // The tags are filled before the code is checked, so whatever dict holds is applied even
      // when the code is non-zero.
      PrepareTagsInfo(tagsInfo, dict);

      // A code of 0, or silent mode, returns with no message box and no log entry.
      if (fileType == 0 || silent)
        return;

      // Code 1287 shows one message, 1288 and 1289 show none, and every other non-zero code shows
      // a second message.
      switch (fileType)
      {
        case 1287:
          MessageBox.Show(TagsForm_c, GetProvider().getString("04552"), Application.ProductName);
          break;

        case 1288:
        case 1289:
          break;

        default:
          MessageBox.Show(TagsForm_c, GetProvider().getString("04553"), Application.ProductName);
          break;
      }

      // This entry is logged for every non-zero code that was not silenced, including the ones
      // that show no box.
      Log.Error("Error : " + tagsInfo.Title + "04553" + fileType);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void PrepareTagsInfo(TagsInfo tagsInfo, DictHelper dict)
    {
      if (dict == null || tagsInfo == null)
        return;

      // While TagsForm_c is visible, the values are written to a new TagsInfo built from the
      // original, and that object is what gets passed to TagsForm_c.Update below.
      if (TagsForm_c.Visible)
        tagsInfo = new TagsInfo(tagsInfo);

      FillTagsFromEntries(dict, tagsInfo);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void FillTagsFromEntries(DictHelper dict, TagsInfo newTagsInfo)
    {
      if (dict == null)
        return;

      // Each field is overwritten only when the lookup gives a non-empty value; otherwise the
      // existing value stays.
      string textartist = dict.FindEntry(DVDVideoSoft.RockId_EXTERN.RockIdEntryIds.Artist.ToString()).GetValue();

      if (!FileUtils.IsStringNullOrEmpty(textartist))
        newTagsInfo.Artist = textartist;

      string texttitle = dict.FindEntry(DVDVideoSoft.RockId_EXTERN.RockIdEntryIds.Track.ToString()).GetValue();

      if (!FileUtils.IsStringNullOrEmpty(texttitle))
        newTagsInfo.Title = texttitle;

      string textalbum = dict.FindEntry(DVDVideoSoft.RockId_EXTERN.RockIdEntryIds.Release.ToString()).GetValue();

      if (!FileUtils.IsStringNullOrEmpty(textalbum))
        newTagsInfo.Album = textalbum;

      string texttags = dict.FindEntry(DVDVideoSoft.RockId_EXTERN.RockIdEntryIds.ReleaseGenre.ToString()).GetValue();

      if (!FileUtils.IsStringNullOrEmpty(texttags))
        newTagsInfo.Genre = texttags;

      string textdate = dict.FindEntry(DVDVideoSoft.RockId_EXTERN.RockIdEntryIds.ReleaseDate.ToString()).GetValue();

      if (!FileUtils.IsStringNullOrEmpty(textdate))
      {
        // A full date follows the current culture, a bare year is read as one; other text leaves
        // the year as it was, and the track number and artwork after it are still read.
        DateTime dateTime;

        if (DateTime.TryParse(textdate, out dateTime) || DateTime.TryParseExact(textdate, "yyyy", null, System.Globalization.DateTimeStyles.None, out dateTime))
          newTagsInfo.Year = dateTime.Year.ToString();
      }

      string texttrack = dict.FindEntry(DVDVideoSoft.RockId_EXTERN.RockIdEntryIds.TrackNumber.ToString()).GetValue();
      int trackNumber;

      // The track number is set only for a positive integer, so values such as "0", "-3" or "7/12"
      // leave Track unchanged.
      if (int.TryParse(texttrack, out trackNumber))
      {
        if (trackNumber > 0)
          newTagsInfo.Track = trackNumber;
      }

      string textart = dict.FindEntry(DVDVideoSoft.RockId_EXTERN.RockIdEntryIds.ReleaseArtworkUrl.ToString()).GetValue();

      if (!FileUtils.IsStringNullOrEmpty(textart))
      {
        PictureBox pbart = new PictureBox();

        // Load with a string reads synchronously from that location, and a failure throws out of
        // this method before the form update below runs.
        pbart.Load(textart);

        string textartfilename = SaveArtworkToFile(pbart.Image);

        // SaveArtworkToFile returns null on any failure, and File.Exists(null) is false, so the
        // artwork fields are then left untouched.
        if (System.IO.File.Exists(textartfilename))
        {
          newTagsInfo.Artworks.Add(ArtworkType.Original, textartfilename);

          newTagsInfo.Artworks.UsableArtwork = ArtworkType.Original;

          newTagsInfo.ArtworkFileName = textartfilename;
        }
      }

      // The form is refreshed only when it is visible, which matches the separate object created
      // in PrepareTagsInfo.
      if (TagsForm_c.Visible)
        TagsForm_c.Update(newTagsInfo);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private TagsInfo FindTagsByOutputPath(String fileName)
    {
      // Multi-items are searched through their sub-items and single items directly. The first
      // exact, case-sensitive match on the output path wins, and null is returned when nothing
      // matches.
      foreach (DliItem item in downloadView.Items)
      {
        var cursubitem = item.UserData as DliItemInfo;
        if (item.IsMultiItem)
        {
          foreach (var subitem in cursubitem.SubItems)
          {
            var subdliinfo = subitem.UserData as DliItemInfo;
            if (subdliinfo.ConvItem != null)
            {
              if (String.Equals(subdliinfo.ConvItem.OutFilePath, fileName))
              {
                return subdliinfo.ConvItem.Info as TagsInfo;
              }
            }
          }
        }
        else if (cursubitem.ConvItem != null)
        {
          if (String.Equals(cursubitem.ConvItem.OutFilePath, fileName))
          {
            return cursubitem.ConvItem.Info as TagsInfo;
          }
        }
      }

      return null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private String SaveArtworkToFile(Image img)
    {
      if (img == null)
        return null;

      string tempFolder = GetProvider().getString(Defs.PN.OutputFolder.ToString());

      try
      {
        // If checking or creating the folder throws, the My Video folder is used instead.
        if (!FileUtils.DirectoryExists(tempFolder))
          System.IO.Directory.CreateDirectory(tempFolder);
      }
      catch
      {
        tempFolder = FileUtils.GetMyVideoFolderPath();
      }

      // Null is returned when no usable folder remains, so the caller adds no artwork.
      if (FileUtils.IsStringNullOrEmpty(tempFolder) || !FileUtils.DirectoryExists(tempFolder))
        return null;

      string tempImageFileName;

      tempImageFileName = System.IO.Path.Combine(tempFolder, "img") + ".jpg";

      // The path that is saved and returned is the one produced by AppendIndexToFileName, not the
      // plain "img.jpg" path.
      tempImageFileName = FileUtils.AppendIndexToFileName(tempImageFileName);
      try
      {
        img.Save(tempImageFileName);
        return tempImageFileName;
      }
      catch
      {
        return null;
      }
    }
  }

}
