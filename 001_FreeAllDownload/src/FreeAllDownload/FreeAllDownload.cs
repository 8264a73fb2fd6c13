using System;

namespace FreeAllDownload
{
    /// <summary>
    /// Enum VideoHost
    /// </summary>
    enum VideoHost
    {
        /// <summary>
        /// The unknown
        /// </summary>
        Unknown= -1,
        /// <summary>
        /// The you tube
        /// </summary>
        YouTube=0,
        /// <summary>
        /// The daily motion
        /// </summary>
        DailyMotion=1,
        /// <summary>
        /// The mega video
        /// </summary>
        MegaVideo=2,
        /// <summary>
        /// The vimeo
        /// </summary>
        Vimeo=3,
        /// <summary>
        /// The google video
        /// </summary>
        GoogleVideo=4,
        /// <summary>
        /// The nico video
        /// </summary>
        NicoVideo=5
    }

    /// <summary>
    /// Enum ListItemField
    /// </summary>
    enum ListItemField
    {
        /// <summary>
        /// The cover
        /// </summary>
        Cover = 0,
        /// <summary>
        /// The title
        /// </summary>
        Title = 1,
        /// <summary>
        /// The duration
        /// </summary>
        Duration = 2,
        /// <summary>
        /// The URL type
        /// </summary>
        UrlType = 3,
        /// <summary>
        /// The videos count
        /// </summary>
        VideosCount = 4,
        /// <summary>
        /// The state
        /// </summary>
        State = 5,
        /// <summary>
        /// The status
        /// </summary>
        Status = 6,
        /// <summary>
        /// The estimated size
        /// </summary>
        EstimatedSize = 7,
        /// <summary>
        /// The progress
        /// </summary>
        Progress = 8,
        /// <summary>
        /// The format
        /// </summary>
        Format = 9
    }
}
