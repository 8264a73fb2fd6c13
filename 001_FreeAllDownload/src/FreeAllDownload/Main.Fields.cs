/*
 * Holds the shared state of the Main form: the preference key names, the delegate signatures for
 * marshalled calls, the default limits and labels, and the fields that the download, detection and
 * conversion code work through. The helper objects start as null, and their getters build them on
 * first use. The item lists, counters and flags are read and changed by the completion and
 * progress handlers. The separate lock objects let unrelated sections be serialized independently.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.Presets;
using DVDVideoSoft.SubscriptionMgr2;
using DVDVideoSoft.Utils;
using DownloadListPersistence;
using StreamDefComparers;

namespace FreeAllDownload
{
	public partial class Main : DvsMain
	{
		/// <summary>
		/// Each member's ToString() text is the key passed to the preference provider, so renaming
		/// a member changes the stored key, and values saved under the old name are no longer read.
		/// </summary>
		public enum PreferenceKeys
		{
			AddArtWork, AddToFFCtxMenu, AddToIECtxMenu, AskAboutItunesUnsupportedFiles, AskToPasteAddedUrls,
			AskToPastePlaylist, AudioOnlyOptimizedDetection, AutoDownload, AutoRedownloadFailedVideos, ClearHistoryIndex,
			CollectStatistics, CollectStatisticsExtMethod, ConversionAfterDownload, ConversionNeeded, ConversionPriority,
			CreateFolderForPlaylist, DateFormat, DontShow3rdPartyWarning, DownloadMaxSpeed, DownloadSubtitles,
			EnableAcceleratedDownload, EnableExtraDebugLogs, EnableTestLogs, EnumerateOutputFileNames, FIFOProcessing,
			FullDetection, HistoryFormHeight, HistoryFormLocation, IncludeAuthorName, IncludeResolutionStandard,
			LastClearHistoryTme, LimitDownloadTo3threads, LimitTitleSize, MaxTitleLength, MaxVideoCountForPlaylist,
			MinimizeToSystemTray, MoreYTPrograms, NameFormatOrder, NeedAccount, NicoVideoLogin,
			NicoVideoPasswd, NonVisualAccessSupport, NotifyAboutRunningAvg, NumberOfConnections, NumberOfConnectionsThroughProxy,
			OverrideExistingFiles, ParseDMPlaylists, PasteAddedUrls, PasteVideoAsPlaylist, PreferMP4,
			ReplaceUmlauts, ReverseEnumeration, SaveCover, SaveDownloadList, SaveHistory,
			SeparateEnumeration, Show3DFormats, ShowPopularMenu, SimplifiedPlaylist, SkipDownloading,
			SlotsForContentDownload, SlotsForConversion, SlotsForInfoDownload, StartViewMode, UseYTTitle
		}

		private delegate void UpdateButtonStatesHandler();
		private delegate void ScanQueueHandler();
		private delegate void UpdateEmptyStateHandler();
		private delegate void MarkItemFailedHandler(DliItem item, string error);
		private delegate void ShowBannerHandler(CommonAdsUrl lnk, int delayInMs);
		private delegate bool AskAboutProxyLoginDelegate(ref bool bRememberPasswd, ref string userName, ref string passwd, string proxyServer);
		private delegate ActivationResult ActivationHandler(ActivationData activationData);

		/// <summary>
		/// The connection counts are defaults only. The two acceleration values give a default of 8
		/// and a ceiling of 16 connections when acceleration is on.
		/// </summary>
		public const int DEFAULT_NR_OF_CONNECTIONS = 4;
		public const int DEFAULT_NR_OF_CONNECTIONS_THROUGH_PROXY = 2;
		public const int DEFAULT_NR_OF_CONNECTIONS_WITH_ACCELERATION = 8;
		public const int MAX_NR_OF_CONNECTIONS_WITH_ACCELERATION = 16;
		public const string DEFAULT_DATE_FORMAT = "yyyy-MM-dd";
		private const int NR_OF_CONNECTIONS_IF_AVG_RUNNING = 3;
		private const int DEFAULT_MAX_VIDEO_COUNT_FOR_PLAYLIST = 100;
		private const int DEFAULT_MAX_TITLE_SIZE = 100;
		/// <summary>
		/// Compared with an item's Duration when a download completes. A Duration of 601 is
		/// reported as long, but exactly 600 is not, because the test is strictly greater than.
		/// </summary>
		private const int LongDurationThreshold = 600;
		/// <summary>
		/// Evaluates to 86,400,000. The L suffix makes the whole product a long.
		/// </summary>
		private const long OneDayMilliseconds = 24L * 60 * 60 * 1000;
		private const string SUBSCRIPTION_PRICE = "";
		private const string ItemCountFormat = "presetMenuItem{0}";
		private const string DownloadListFileName = "DownloadList.txt";
		private const string DnlDlgErrors_ReadStreamRecord = "Navigate to: ";
		private const string DnlDlgErrors_WhatToDnl = "Navigate to: done";
		private const string dailymotionLabel = "Dailymotion";
		private const string nicoVideoLabel = "Niconico";
		private const string instagramLabel = "Instagram";
		private const string coubLabel = "Coub";
		private const string defaultLabel = "YouTube";
		private const int maxContentSlots = 3;

		public string m_sUrlFromTheCommandLine;
		private Splash splash;

		private DownloadListStore downloadQueue;
		private PresetCollection presetCollection;
		private PresetCollection actionPresets;
		private Programs.ID legacyDvsProgId;
		private string defaultOutputFolder;

		/// <summary>
		/// The list fields are readonly, so the references never change, though their contents do.
		/// An unchecked item still counts toward the progress totals while it is in pendingItems.
		/// </summary>
		private readonly List<DliItem> downloadItems = new List<DliItem>();
		private readonly List<DliItem> completedItems = new List<DliItem>();
		private readonly List<DliItem> finishedItems = new List<DliItem>();
		private readonly List<DliItem> pendingItems = new List<DliItem>();

		/// <summary>
		/// The download helper and the detect helper are separate instances with different handler
		/// sets. Both stay null until their getters first build them.
		/// </summary>
		private VideoDownloadHelper downloadHelper;
		private VideoDownloadHelper detectHelper;
		private PlaylistParser playlistParser;
		/// <summary>
		/// Stays null until GetMediaConverter creates it. That first call also wires the
		/// completion, error, progress and rename handlers.
		/// </summary>
		private MediaConverter mediaConverter;
		private IMediaTagsWriter mediaTagsWriter;
		private string tagsInitKey;
		private M3U playlist;
		/// <summary>
		/// GetWebProxy sets this to null and rebuilds it on every call. It holds only the result of
		/// the latest call, which is null when no address is set or when building fails.
		/// </summary>
		private WebProxy proxy;
		private readonly StreamDefComparer streamDefComparer = new StreamDefComparer();
		private readonly Dictionary<ulong, int> segmentCounts = new Dictionary<ulong, int>();
		private SessionInfo sessionInfo;
		private BrowserType browserType;
		private Font m_FontComboCombo;

		private AVGDialogForm avgDialog;
		private OptionsForm optionsForm;
		private TagsFormAdvanced tagsFormAdvanced;
		private HistoryForm historyForm;
		private PlaylistForm playlistForm;
		private PleaseWaitForm pleaseWaitForm;
		private ConfigurePopularListForm popularListForm;
		private GettingTagsForm gettingTagsForm;

		private Thread backgroundThread;
		private readonly ManualResetEvent OW2PFoEwif = new ManualResetEvent(false);
		private readonly object syncRoot = new object();
		private readonly object syncLock = new object();
		private readonly object syncLock2 = new object();
		private readonly object pendingState = new object();
		private readonly object playlistLock = new object();
		private readonly object setSystemProxyLocker = new object();
		private readonly object fileIndexLock = new object();
		private readonly object clipboardLock = new object();
		private readonly object tagFetchLock = new object();

		private int defaultThreadCount;
		private int defaultConnections;
		private int slotsForInfoDownload;
		private int slotsForConversion;
		/// <summary>
		/// Raised once for each finished single item or playlist sub-item, including those skipped
		/// because their converted output already exists.
		/// </summary>
		private int downloadedCount;
		private int nextFileIndex;
		private int retryCount = 3;
		private int retryCount2;
		private string expectedPageUrl;
		private string lastClipboardText;
		private DateTime lastClipboardCheck;
		// The downloaded updater keeps the name it has on the update server.
		private string updateFileName = System.IO.Path.GetFileName(StringResources2.StringTable.GetString(18466));

		private bool downloadsActive;
		private bool isBatchMode;
		private bool isLoaded;
		private bool isRefreshing;
		private bool isRunning;
		private bool isPaused;
		private bool startupPending;
		private bool minimizeToTray;
		private bool m_bProxyIsChanged;
		/// <summary>
		/// Set to true whenever an item or sub-item completes or is skipped as already converted.
		/// </summary>
		private bool m_bShowOfferScreen;
		private bool resourcesReleased;
	}
}
