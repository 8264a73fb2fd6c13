// Stand-in for DVDVideoSoft.AppFxApi.Defs: the names of the stored preferences and of the extender actions.
namespace DVDVideoSoft.AppFxApi
{
    public static class Defs
    {
        public enum PN
        {
            ShowPrerequisiteForm,
            AccelerateEncoding,
            AddArtwork,
            AppId,
            AppTitle,
            AppTitleWithVersion,
            AutoCompleteTags,
            AutoNumberTracks,
            AutoPasteUrl,
            AutoStart,
            Cancel,
            CheckForUpdatesIndex,
            CheckUpdateResult,
            CreateITunesPlaylist,
            CreateM3UPlaylist,
            DefaultComment,
            DesiredVideoQuality,
            DontShowSubscriptionExpiredMsg,
            EnableM3UOption,
            EnableSounds,
            ForbidAccelerateEncodingOption,
            ForbidITunesOption,
            FormSize,
            IncludeDownloadDate,
            IncludeOriginalFileName,
            IncludeUploadDate,
            IsActivated,
            LastCategoryIndex,
            LastPresetIndex,
            LogLevel,
            Logger,
            NamePostfix,
            NamePrefix,
            OutputFolder,
            ProgramTerminatedUnexpectedly,
            ProxyAddress,
            ProxyPassword,
            ProxyPort,
            ProxyUserName,
            RecentlyActivated,
            SaveOriginalFiles,
            SeparatorIndex,
            ShutDown,
            SystemProxyAddress,
            SystemProxyPassword,
            SystemProxyPort,
            SystemProxyUserName,
            TagsEditingEnabled,
            TranscoderAvailability,
            TranscoderAvailableType,
            WriteCurrentYearToTags
        }

        public enum CommonPN
        {
            CookiePolicy,
            UseCookies,
            UseProxy
        }

        public enum ACT
        {
            OnAllItemsComplete,
            OnMainAction,
            OnPresetChanged,
            OnShown,
            UpdateSize
        }
    }
}
