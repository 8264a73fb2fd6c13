/*
 * Runs a queue of download tasks on one background worker thread: each queued item, or each
 * selected child of a multi item, is detected through the dlhpr component and then downloaded, and
 * where needed its audio is converted or a separate audio stream is fetched and joined to the
 * video. AddTask, RemoveTask, PauseItem and ResumeItem edit the shared task list under m_lockTasks
 * and restart the worker through Start. Stop sets m_bForceStop and signals the wait handles that
 * the loops and waits check. Detection passes through a static event and a static properties
 * buffer shared by all instances, and a timer releases that buffer 30 seconds after a detection.
 * Results reach the caller only through the public delegate fields, and most of them are skipped
 * once a stop has been requested.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net;
using System.Threading;
using DVDVideoSoft.Utils;
using DVDVideoSoft.VideoUtils;
using DVDVideoSoft.AppFxApi;
using App.Presets;
using StringTable = StringResources2.StringTable;

namespace FreeAllDownload
{
    /// <summary>
    /// Each instance keeps its own queue, worker thread and stop flag, but the properties buffer,
    /// the URL buffer and both events declared static are shared by every instance.
    /// </summary>
    public class VideoDownloadHelper
    {

        /// <summary>
        /// Request mode stored with each queued entry: Detect and ReDetect stop after detection,
        /// Resume skips detection and continues an existing download id, and ReDownloadOnlyFailed
        /// also runs unchecked children whose state is Failed.
        /// </summary>
        public enum Mode
        {
            Detect,
            Download,
            ReDownloadOnlyFailed,
            ReDetect,
            Resume
        }

        /// <summary>
        /// Outcome of the latest step for the item being processed; the one field is overwritten by
        /// detection, progress monitoring and the RTMP callbacks, and IsFailedState groups the four
        /// failure values.
        /// </summary>
        public enum State
        {
            Initialization,
            DetectionFailed,
            DetectionSucceeded,
            DownloadVideoFailed,
            DownloadVideoSuccessful,
            DownloadAudioFailed,
            DownloadAudioSucceeded,
            ConversionFailed,
            ConversionSucceeded
        }

        /// <summary>
        /// Capacity handed to getMediaUrlInfo_raw for the detection result text, and the initial
        /// size of the shared properties buffer.
        /// </summary>
        private const int PROPERTIES_BUFFER_MAX_SIZE = 16000;
        /// <summary>
        /// Capacity of the static buffer passed to addJob_raw.
        /// </summary>
        private const int URLS_BUFFER_SIZE = 4000;
        private PropsProvider m_PropsProvider;
        /// <summary>
        /// Extension passed to BuildOutputFileName for every download and converted file name.
        /// </summary>
        private string m_sExtention;
        private Thread m_ProcessingThread;
        /// <summary>
        /// Set by Stop and PauseThreadProc and cleared only by Start; the worker, the speed thread
        /// and the monitor loop poll it, and most events are suppressed while it is true.
        /// </summary>
        private bool m_bForceStop = false;
        /// <summary>
        /// Task id passed to every event handler; ProcessTasks sets it to the parent id for a
        /// playlist child and to the item's own id otherwise, and AddJob can replace it.
        /// </summary>
        private ulong m_VideoTaskId;
        /// <summary>
        /// Child id passed to every event handler, normally the job id of the item or child being
        /// processed.
        /// </summary>
        private ulong m_VideoChildId;
        /// <summary>
        /// Entry currently being processed; the worker sets it from GetNextTask and it is cleared
        /// when the queue drains or all tasks are removed. Stop and RemoveTask use it to find the
        /// active download.
        /// </summary>
        private TaskEntry m_Task;
        /// <summary>
        /// Child of a multi item that is being processed, or null for a single item; Stop and the
        /// RTMP option callback use it in place of the queued parent.
        /// </summary>
        private DliItem m_DsData;
        private ILogWriter m_Logger;
        /// <summary>
        /// Static detection buffer; the release timer can empty and drop it, and
        /// GetPropertiesBuilder creates a new one when it is null.
        /// </summary>
        private static StringBuilder m_sbProperties;
        private static StringBuilder m_sbUrls;
        /// <summary>
        /// True when the selected stream is video only, so DownloadItem and ResumeDownload follow
        /// the video download with an audio download and a join.
        /// </summary>
        private bool m_bVideoOnly;
        /// <summary>
        /// True while no worker is running tasks; ProcessTasks clears it when it starts and sets it
        /// when the queue drains.
        /// </summary>
        private bool m_bFinished;
        /// <summary>
        /// Per-instance stop signal: Start resets it, Stop and PauseThreadProc set it, and
        /// DetectItem waits on it together with the detection gate.
        /// </summary>
        private ManualResetEvent m_eventStop;
        /// <summary>
        /// Static detection gate, signaled while no detection runs; because it is static, at most
        /// one detection body runs at a time across all instances.
        /// </summary>
        private static ManualResetEvent m_eventDetectFinished;
        /// <summary>
        /// Static event set by the RTMP complete and failed callbacks and by Stop; DownloadVideo
        /// blocks on it during an RTMP download.
        /// </summary>
        private static ManualResetEvent m_eventAsynDownloadFinished;
        private List<TaskEntry> m_lstTasksToProcess;
        /// <summary>
        /// Guards m_lstTasksToProcess; the add, remove, pause and dequeue paths take it.
        /// </summary>
        private object m_lockTasks;
        /// <summary>
        /// Serializes calls into the dlhpr job API that add, query or remove jobs and stop
        /// downloads.
        /// </summary>
        private object m_lockManager;
        /// <summary>
        /// One-shot timer that calls ReleasePropertiesBuffer; detection disarms it while it works
        /// and re-arms it for 30 seconds afterwards.
        /// </summary>
        private Timer m_propsReadTmr;
        /// <summary>
        /// Created lazily by GetRtmpDownloadMgr; Close uninitializes it and sets it back to null.
        /// </summary>
        private RtmpDownloadDotNet.RtmpDownloadMgr m_RtmpDownloadMgr;
        /// <summary>
        /// Public so the caller can read the outcome; the worker thread and the RTMP callbacks
        /// write it.
        /// </summary>
        public State state;
        /// <summary>
        /// Guards the check-and-create of the worker thread in Start.
        /// </summary>
        private object m_lock;
        /// <summary>
        /// Progress value seen at the previous speed sample, so each sample measures only the
        /// progress made since the last one.
        /// </summary>
        private float m_dPreviousProgressValue;
        /// <summary>
        /// Milliseconds between speed samples; it is also the time divisor in the speed formula.
        /// </summary>
        private int m_dJobsCheckInterval;

        /// <summary>
        /// Queue entry that pairs an item with the mode it was queued in; the item is stored as
        /// object and matched by reference.
        /// </summary>
        private class TaskEntry
        {
            public object Item;
            public Mode RequestMode;

            public TaskEntry(DliItem e, Mode m)
            {
                Item = e;
                RequestMode = m;
            }
        }

    #region Delegate Declarations
        public delegate void OnProgressEventHandler(ulong taskID, ulong childID, object progressData);
        public delegate void OnErrorEventHandler(ulong taskID, ulong childID, int error);
        public delegate void OnCalcDownloadSpeedEventHandler(ulong taskID, ulong childID, double dSpeed);
        public delegate void OnCompletedEventHandler(ulong taskID, ulong childID);
        public delegate void OnDetectCompletedEventHandler(ulong taskID, ulong childID, object data);
        public delegate void OnPlaylistCompletedEventHandler(ulong taskID);
        public delegate void OnFullCompleteEventHandler();
#endregion // Delegate Declarations

    #region Event Declarations
        /// <summary>
        /// Plain delegate fields invoked directly after a null check, so handlers run on the worker
        /// or speed thread or inside the RTMP callbacks rather than on the caller's thread.
        /// </summary>
        public OnErrorEventHandler errorEventHandler;
        public OnProgressEventHandler progressEventHandler;
        public OnCalcDownloadSpeedEventHandler calcDownloadSpeedEventHandler;
        public OnCompletedEventHandler downloadCompletedEventHandler;
        public OnDetectCompletedEventHandler detectCompletedEventHandler;
        public OnPlaylistCompletedEventHandler playlistDownloadCompletedEventHandler;
        public OnPlaylistCompletedEventHandler playlistDetectCompletedEventHandler;
        public OnFullCompleteEventHandler fullCompleteEventHandler;
#endregion // Event Declarations

        /// <summary>
        /// The detection gate starts signaled so the first detection can pass at once; the async
        /// download event starts unsignaled so an RTMP wait blocks until a callback or Stop sets
        /// it.
        /// </summary>
        static VideoDownloadHelper()
        {
            m_sbProperties = new StringBuilder(PROPERTIES_BUFFER_MAX_SIZE);
            m_sbUrls = new StringBuilder(URLS_BUFFER_SIZE);
            m_eventDetectFinished = new ManualResetEvent(true);
            m_eventAsynDownloadFinished = new ManualResetEvent(false);
        }

        /// <summary>
        /// The timer is created disarmed, and m_bFinished starts true because no worker has run
        /// yet.
        /// </summary>
        public VideoDownloadHelper(PropsProvider provider, string sExtention, ILogWriter log)
        {
            m_bFinished = true;
            m_eventStop = new ManualResetEvent(false);
            m_lstTasksToProcess = new List<TaskEntry>();
            m_lockTasks = new object();
            m_lockManager = new object();
            m_lock = new object();
            m_dJobsCheckInterval = 1000;
            m_PropsProvider = provider;
            m_sExtention = sExtention;
            m_bForceStop = false;
            m_Logger = log;
            state = State.Initialization;
            m_propsReadTmr = new Timer(new TimerCallback(ReleasePropertiesBuffer), null, Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        ///	 * Adds new download task
        /// </summary>
        /// <param name="data"> - DLI object that represents task</param>
        /// <param name="mode"> - Mode in which task should be executed</param>
        /// <param name="position"> - Index, place on which task should be added to list</param>
        public void AddTask(DliItem data, Mode mode, int position = -1)
        {
            // Start is called inside the task lock; if the worker is already alive it returns
            // false and the running loop reaches the new entry on a later pass of its while
            // condition.
            lock (m_lockTasks)
            {
                // ResumeItem passes 0 so resumed items run next; any negative position, the
                // default, appends to the end.
                if (position >= 0)
                    m_lstTasksToProcess.Insert(position, new TaskEntry(data, mode));
                else
                    m_lstTasksToProcess.Add(new TaskEntry(data, mode));
                this.Start();
            }
        }

        /// <summary>
        /// Waits until the stopped processing thread is finished and restarts
        /// processing if tasks are left in the list.
        /// </summary>
        /// <param name="e">DLI object that represents removed task</param>
        private void RemoveThreadProc(object e)
        {
            // Runs on its own thread so RemoveTask returns without waiting for the worker to exit.
            m_Logger.Debug(StringTable.GetString(65096));
            DliItem removedItem = e as DliItem;
            if (removedItem != null)
            {
                // Only after a stop was requested, polls every 100 ms until the worker thread
                // ends, so the Start call below does not find it alive and refuse to restart.
                if (m_bForceStop && m_ProcessingThread != null)
                {
                    while (m_ProcessingThread.IsAlive)
                    {
                        Thread.Sleep(100);
                    }
                }

                // With entries left the worker is restarted for them; with none the helper is
                // marked finished.
                if (m_lstTasksToProcess.Count > 0)
                {
                    Start();
                }
                else
                {
                    m_bFinished = true;
                }
            }
            m_Logger.Debug(StringTable.GetString(65216));
        }

        /// <summary>
        /// Gets Task by USER DATA (DliItem and DownloadTask same data)
        /// </summary>
        /// <param name="e">DLI object</param>
        /// <returns></returns>
        private TaskEntry GetTaskByDliItem(DliItem e)
        {
            // Monitor locks are re-entrant, so callers that already hold m_lockTasks, such as
            // RemoveTask and PauseThreadProc, can call this.
            lock (m_lockTasks)
            {
                foreach (TaskEntry item in m_lstTasksToProcess)
                {
                    // Matches by reference, so a different DliItem object for the same URL is not
                    // found.
                    if (item.Item == (object)e)
                    {
                        return item;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Removes child tasks of a multi item from tasks list
        /// </summary>
        /// <param name="e">Task whose children need to be removed</param>
        private void RemoveChildTask(DliItem e)
        {
            // Each child is removed with bRemoveChildItem set, so no restart thread is started per
            // child; a multi item whose SubItems is null has nothing removed.
            if (e.IsMultiItem)
            {
                DliItemInfo dliInfo = e.UserData as DliItemInfo;
                if (dliInfo.SubItems != null)
                {
                    foreach (DliItem item in dliInfo.SubItems)
                    {
                        RemoveTask(item, true);
                    }
                }
            }
        }

        /// <summary>
        /// Removes task from tasks list
        /// </summary>
        /// <param name="it">Task need to remove</param>
        /// <param name="bRemoveChildItem">True when a child item is removed; processing is not restarted then</param>
        public void RemoveTask(DliItem it, bool bRemoveChildItem = false)
        {
            lock (m_lockTasks)
            {
                // When the item is the entry being processed, its downloads are stopped and its
                // dlhpr job removed before the list is touched; Stop also sets the stop flag that
                // ends the worker.
                if (m_Task != null && m_Task.Item == (object)it)
                {
                    Stop();
                    lock (m_lockManager)
                    {
                        dlhpr.dlhpr_removeJob((it.UserData as DliItemInfo).Id);
                    }
                }
                // The entry being processed was already dequeued by GetNextTask, so for it this
                // lookup returns null and a multi item goes on to remove its children instead.
                TaskEntry task = GetTaskByDliItem(it);
                if (task != null && m_lstTasksToProcess.Contains(task))
                {
                    m_lstTasksToProcess.Remove(task);
                }
                else if (it.IsMultiItem)
                {
                    RemoveChildTask(it);
                }
            }
            // Top-level removals hand the item to RemoveThreadProc, which waits for a stopped
            // worker to end and restarts processing if entries remain.
            if (!bRemoveChildItem)
            {
                Thread removeThread = new Thread(RemoveThreadProc);
                removeThread.Start(it);
            }
        }

        /// <summary>
        /// Removes all downloading tasks.
        /// </summary>
        public void RemoveAllTasks()
        {
            // Stops the current item and every RTMP download, removes the dlhpr job of each queued
            // item that has one, then clears the queue and the current entry.
            lock (m_lockTasks)
            {
                Stop();
                if (m_RtmpDownloadMgr != null)
                {
                    m_RtmpDownloadMgr.stopDownloadAll();
                }
                
                foreach (TaskEntry data in m_lstTasksToProcess)
                {
                    DliItem item = (DliItem)data.Item;
                    DliItemInfo dliInfo = item.UserData as DliItemInfo;
                    // Items with Id 0 are the ones DetectItem still sends through AddJob, so there
                    // is no job here to remove for them.
                    if (dliInfo.Id > 0)
                    {
                        lock (m_lockManager)
                        {
                            dlhpr.dlhpr_removeJob(dliInfo.Id);
                        }
                    }
                }
                m_Task = null;
                m_lstTasksToProcess.Clear();
            }
            m_bFinished = true;
        }

        public bool IsFinished
        {
            get
            {
                return m_bFinished;
            }
        }

        /// <summary>
        /// Start downloading
        /// </summary>
        public bool Start()
        {
            // One worker per instance: a live thread makes Start return false without changing
            // anything.
            bool result;
            lock (m_lock)
            {
                if (m_ProcessingThread != null)
                {
                    if (m_ProcessingThread.IsAlive)
                    {
                        return false;
                    }
                }
                // Clearing the stop flag and stop event here is what lets a stopped helper run
                // again; a worker started without it would end at its first check.
                m_bForceStop = false;
                m_eventStop.Reset();
                m_ProcessingThread = new Thread(ProcessTasks);
                m_ProcessingThread.Start();
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Closes downloading and removes RTMP downloading manager
        /// </summary>
        public bool Close()
        {
            // Stops the current item before uninitializing the RTMP manager, and aborts the worker
            // if it is still alive afterwards.
            Stop();
            if (m_RtmpDownloadMgr != null)
            {
                m_RtmpDownloadMgr.uninitialize();
                m_RtmpDownloadMgr = null;
                m_Logger.Debug(StringTable.GetString(65338));
            }
            if (m_ProcessingThread != null && m_ProcessingThread.IsAlive)
            {
                m_ProcessingThread.Abort();
            }
            return true;
        }

        /// <summary>
        /// Stop downloading/converting
        /// </summary>
        public bool Stop()
        {
            if (m_Task != null)
            {
                // A playlist child in m_DsData takes precedence over the queued parent, since the
                // child holds the active download ids.
                DliItem currentDliItem = (DliItem)((object)m_DsData ?? m_Task.Item);
                lock (m_lockManager)
                {
                    // Only nonzero ids are stopped, covering a video download, an audio download
                    // started by UniteStreams, or both.
                    if ((currentDliItem.UserData as DliItemInfo).DownloadVideoId > 0)
                    {
                        dlhpr.stop((currentDliItem.UserData as DliItemInfo).DownloadVideoId);
                    }
                    if ((currentDliItem.UserData as DliItemInfo).DownloadAudioId > 0)
                    {
                        dlhpr.stop((currentDliItem.UserData as DliItemInfo).DownloadAudioId);
                    }
                    // Errors from the RTMP manager are swallowed so the stop flags below are still
                    // set.
                    try
                    {
                        if (m_RtmpDownloadMgr != null)
                        {
                            if (m_RtmpDownloadMgr.existsDownload((ulong)(currentDliItem.UserData as DliItemInfo).DownloadVideoId))
                            {
                                m_RtmpDownloadMgr.stopDownload((ulong)(currentDliItem.UserData as DliItemInfo).DownloadVideoId);
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            // The flag ends the worker's loops, the stop event ends a pending wait at the
            // detection gate, and the async event releases an RTMP wait in DownloadVideo.
            m_bForceStop = true;
            m_eventStop.Set();
            m_eventAsynDownloadFinished.Set();
            m_Logger.Debug(StringTable.GetString(65388) + m_bForceStop);
            return true;
        }

        #region PauseDdlhPrResume
        /// <summary>
        /// Runs on its own thread after a successful pause: it stops the worker, waits for it to
        /// end, drops the paused entry from the queue and restarts the worker for any remaining
        /// entries. Nothing here clears the item's download ids, which ResumeDownload later uses.
        /// </summary>
        private void PauseThreadProc(object e)
        {
            m_Logger.Debug(StringTable.GetString(65468));
            DliItem pausedItem = e as DliItem;
            if (pausedItem != null)
            {
                m_bForceStop = true;
                m_eventStop.Set();
                while (m_ProcessingThread.IsAlive)
                {
                    Thread.Sleep(100);
                }
                lock (m_lockTasks)
                {
                    TaskEntry task = GetTaskByDliItem(pausedItem);
                    if (task != null && m_lstTasksToProcess.Contains(task))
                    {
                        m_lstTasksToProcess.Remove(task);
                    }
                    // The restart happens under the task lock, so an entry added concurrently
                    // waits until the decision is made.
                    if (m_lstTasksToProcess.Count > 0)
                    {
                        Start();
                    }
                }
            }
            m_Logger.Debug(StringTable.GetString(65578));
        }
        #endregion

        /// <summary>
        /// Pause
        /// </summary>
        public int PauseItem(DliItem it)
        {
            int nResult = 0;
            DliItemInfo dliInfo = it.UserData as DliItemInfo;
            // Prefers the audio id, then the video id; when both are 0 the id is 0. Example: audio
            // id 0 and video id 7 pauses download 7.
            uint downloadId = dliInfo.DownloadAudioId > 0 ?
                dliInfo.DownloadAudioId
                : (dliInfo.DownloadVideoId > 0 ? dliInfo.DownloadVideoId : 0);

            // With no download id, -1 is returned without calling pauseDownload.
            if (downloadId > 0)
            {
                nResult = dlhpr.pauseDownload(downloadId);
            }
            else
            {
                nResult = -1;
            }

            // Only a zero result from pauseDownload leads to stopping the worker; any other result
            // is logged and returned unchanged.
            if (nResult == 0)
            {
                Thread pauseThread = new Thread(PauseThreadProc);
                pauseThread.Start(it);
            }
            else
            {
                m_Logger.Debug(StringTable.GetString(65690) + downloadId + StringTable.GetString(65748) + nResult);
            }
            return nResult;
        }

        /// <summary>
        /// Resume task
        /// </summary>
        public int ResumeItem(DliItem it)
        {
            // Queues the item at the front in Resume mode so ProcessItem calls ResumeDownload for
            // it; the return value is always 0, so a resume failure appears only through
            // errorEventHandler.
            int nResult = 0;

            AddTask(it, Mode.Resume, 0);
            return nResult;
        }

        #region Chunked Downloader
        private void ReleasePropertiesBuffer(object e)
        {
            // Every instance's timer releases the one shared buffer: each works on the buffer it found,
            // so a timer that waited on the lock leaves alone a field another one already released.
            StringBuilder properties = m_sbProperties;
            if (properties != null)
            {
                lock (properties)
                {
                    // Emptied and shrunk while locked, so a detection that holds the lock finishes
                    // with the buffer before it is released.
                    properties.Length = 0;
                    properties.Capacity = 1;
                    // Swaps to null only if the field still holds this buffer, so a builder that
                    // GetPropertiesBuilder created in the meantime is kept.
                    Interlocked.CompareExchange(ref m_sbProperties, null, properties);
                    GC.Collect();
                }
            }
        }

        /// <summary>
        /// Gets string builder for media info calls
        /// </summary>
        /// <returns></returns>
        private StringBuilder GetPropertiesBuilder()
        {
            // Only a missing buffer is replaced; an empty one is kept so that the locked buffer
            // stays the one in use.
            if (m_sbProperties == null)
                m_sbProperties = new StringBuilder(PROPERTIES_BUFFER_MAX_SIZE);
            return m_sbProperties;
        }
        #endregion

        /// <summary>
        /// Gets or initializes instance of RTMP downloader
        /// </summary>
        /// <returns></returns>
        private RtmpDownloadDotNet.RtmpDownloadMgr GetRtmpDownloadMgr()
        {
            // Created on first use with its five callbacks attached before initialize is called.
            if (m_RtmpDownloadMgr == null)
            {
                m_RtmpDownloadMgr = new RtmpDownloadDotNet.RtmpDownloadMgr();
                m_Logger.Debug(StringTable.GetString(65772));
                m_RtmpDownloadMgr.DownloadProgressEvent = OnRtmpDownloadProgress;
                m_RtmpDownloadMgr.DownloadStartedEvent = OnRtmpDownloadStarted;
                m_RtmpDownloadMgr.DownloadFailedEvent = OnRtmpDownloadFailed;
                m_RtmpDownloadMgr.DownloadCompleteEvent = OnRtmpDownloadComplete;
                m_RtmpDownloadMgr.DownloadOptionsChangedEvent = OnRtmpDownloadOptionsChanged;
                // The install path is the install directory joined with the display name of the
                // program id stored under AppId.
                string installPath = Path.Combine(FileUtils.InstallDir, Programs.GetHumanName((Programs.ID)m_PropsProvider.getInt(Defs.PN.AppId.ToString())));
                try
                {
                    m_RtmpDownloadMgr.initialize(installPath);
                    m_Logger.Debug(StringTable.GetString(65822) + installPath);
                }
                catch (Exception exception)
                {
                    // A failed initialize is only logged; the manager object is kept, so later
                    // calls reuse it and DownloadVideo checks isInitialized before starting a
                    // download.
                    m_Logger.Error(StringTable.GetString(65870) + exception.ToString());
                }
            }
            return m_RtmpDownloadMgr;
        }

        private void OnRtmpDownloadProgress(ulong downloadId, long downloaded, float progress, float speed, float remaining)
        {
            // Forwards progress, remaining and speed as one DownloadProgressData under the current
            // task ids; the downloadId argument is not used to pick an item.
            if (progressEventHandler != null && !(m_bForceStop))
            {
                progressEventHandler(m_VideoTaskId, m_VideoChildId, new DownloadProgressData(progress, remaining, speed));
            }
        }
        private void OnRtmpDownloadStarted(ulong downloadId)
        {
        }
        private void OnRtmpDownloadComplete(ulong downloadId)
        {
            // Marks the video as downloaded and releases the wait in DownloadVideo.
            state = State.DownloadVideoSuccessful;
            m_eventAsynDownloadFinished.Set();
        }
        private void OnRtmpDownloadFailed(ulong downloadId, int reason, int errorCode)
        {
            // A failure callback arriving while state is already DownloadVideoFailed is ignored,
            // so the error is not reported again.
            if (state == State.DownloadVideoFailed)
            {
                return;
            }
            m_Logger.Debug(StringTable.GetString(65918) + reason + StringTable.GetString(65966) + errorCode);
            if (!m_bForceStop && errorEventHandler != null)
            {
                errorEventHandler(m_VideoTaskId, m_VideoChildId, errorCode);
            }
            state = State.DownloadVideoFailed;
            m_eventAsynDownloadFinished.Set();
        }
        private void OnRtmpDownloadOptionsChanged(ulong downloadId, int option)
        {
            // Option 0 is ignored; any other value makes the output path be read back from the
            // manager.
            if (option == 0)
            {
                return;
            }
            // For a multi item the new path is stored on the child in m_DsData rather than on the
            // queued parent.
            DliItem currentItem = (DliItem)(((DliItem)m_Task.Item).IsMultiItem ? m_DsData : m_Task.Item);
            string outputFile = GetRtmpDownloadMgr().getDownloadOutput(downloadId);
            // An empty path from the manager leaves the planned output name unchanged.
            if (!string.IsNullOrEmpty(outputFile))
            {
                (currentItem.UserData as DliItemInfo).OutputFileNameAfterDownloading = outputFile;
            }
        }
        /// <summary>
        /// Takes the head of the queue under the lock, so entries run in list order and an entry
        /// inserted at position 0 runs next; an empty queue returns null.
        /// </summary>
        private TaskEntry GetNextTask()
        {
            TaskEntry task = null;
            lock (m_lockTasks)
            {
                if (m_lstTasksToProcess.Count > 0)
                {
                    task = m_lstTasksToProcess[0];
                    m_lstTasksToProcess.Remove(task);
                }
            }
            return task;
        }
        /// <summary>
        /// Registers the URL with dlhpr and stores the returned URL type and job id on the item;
        /// the static URL buffer is cleared before the call.
        /// </summary>
        private int AddJob(DliItem e)
        {
            DliItemInfo dliInfo = e.UserData as DliItemInfo;
            int nResult;
            int urlType = 0;
            uint reserved = 0;
            uint jobId = 0;

            if (m_Logger != null)
            {
                m_Logger.Debug(StringTable.GetString(65972) + e.Url);
            }
            m_sbUrls.Length = 0;
            lock (m_lockManager)
            {
                nResult = dlhpr.addJob_raw(e.Url, m_sbUrls, (uint)URLS_BUFFER_SIZE, ref urlType, ref reserved, ref jobId);
            }
            if (nResult == 0)
            {
                dliInfo.UrlType = urlType;
                dliInfo.Id = jobId;
                // A playlist child's job id becomes the child id used in events; otherwise it
                // becomes the task id.
                if (dliInfo.BelongsToPlaylist)
                {
                    m_VideoChildId = jobId;
                }
                else
                {
                    m_VideoTaskId = jobId;
                }
            }
            else
            {
                // On failure the item keeps its previous Id and URL type, and the nonzero code is
                // returned to DetectItem.
                m_Logger.Error(StringTable.GetString(65998) + nResult);
            }
            return nResult;
        }

        /// <summary>
        /// Worker body started by Start: dequeues one entry at a time and processes the single item
        /// or each selected child of a multi item, until the queue is empty, a stop is requested or
        /// no entry is returned.
        /// </summary>
        private void ProcessTasks()
        {
            m_Logger.Debug(StringTable.GetString(66104));
            m_bFinished = false;
            while (m_lstTasksToProcess.Count > 0)
            {
                if (m_bForceStop)
                {
                    m_Logger.Debug(StringTable.GetString(66188));
                    break;
                }
                m_Task = GetNextTask();
                if (m_Task == null)
                {
                    break;
                }
                DliItem taskItem = (DliItem)m_Task.Item;
                DliItemInfo dliInfo = taskItem.UserData as DliItemInfo;
                // A ParentId of 0 marks a top-level item, so its own Id serves as the task id as
                // well. Example: ParentId 5 and Id 9 give task id 5 and child id 9.
                m_VideoTaskId = dliInfo.ParentId > 0 ? dliInfo.ParentId : dliInfo.Id;
                m_VideoChildId = dliInfo.Id;
                // Cleared per entry so Stop and the RTMP option callback fall back to the queued
                // item until a child is being processed.
                m_DsData = null;
                if (taskItem.IsMultiItem)
                {
                    if (dliInfo != null && dliInfo.CheckedSubItems != null)
                    {
                        // Detection-only tasks do not stamp a start time.
                        if (!IsDetectTask())
                        {
                            dliInfo.StartDownloadTime = DateTime.Now;
                        }
                        // Iterates over a copy, so changes to SubItems while children are
                        // processed do not disturb the enumeration.
                        List<DliItem> subItems = new List<DliItem>();
                        subItems.AddRange(dliInfo.SubItems);
                        foreach (DliItem item in subItems)
                        {
                            // A stop in the middle of a playlist returns at once, without the
                            // playlist events, temp file deletion or final steps below.
                            if (m_bForceStop)
                            {
                                m_Logger.Debug(StringTable.GetString(66248));
                                return;
                            }
                            // Unchecked children are skipped, except failed ones when the entry
                            // was queued in ReDownloadOnlyFailed mode. Example: a checked child
                            // always runs, while an unchecked failed child runs only in that mode.
                            if (!item.Checked && !(item.State == DliItem.ItemState.Failed && m_Task.RequestMode == Mode.ReDownloadOnlyFailed))
                            {
                                continue;
                            }
                            DliItemInfo subInfo = item.UserData as DliItemInfo;
                            // A child with no job yet keeps the previous child id; AddJob replaces
                            // it for items that belong to a playlist.
                            if (subInfo.Id > 0)
                            {
                                m_VideoChildId = subInfo.Id;
                            }
                            m_DsData = item;
                            ProcessItem(item);
                        }
                    }
                    // Playlist events fire once after all children, the download one or the detect
                    // one depending on the entry's mode, and neither after a stop.
                    if (!m_bForceStop && !IsDetectTask() && playlistDownloadCompletedEventHandler != null)
                    {
                        playlistDownloadCompletedEventHandler(m_VideoTaskId);
                    }
                    if (!m_bForceStop && IsDetectTask() && playlistDetectCompletedEventHandler != null)
                    {
                        playlistDetectCompletedEventHandler(m_VideoTaskId);
                    }
                }
                else
                {
                    ProcessItem(taskItem);
                }
                // After a non-detection entry, temp files in its output folder are deleted; a
                // nonzero result is only logged.
                if (!IsDetectTask())
                {
                    m_Logger.Debug(StringTable.GetString(66336) + dliInfo.OutputFolder);
                    if (DownloadHelpers.DeleteTempFiles(dliInfo.OutputFolder, true) != 0)
                    {
                        m_Logger.Debug(StringTable.GetString(66412));
                    }
                }
            }
            // The full-complete event depends on the mode of the last entry processed, which
            // m_Task still holds at this point.
            m_bFinished = true;
            if (!m_bForceStop && !IsDetectTask() && fullCompleteEventHandler != null)
            {
                fullCompleteEventHandler();
            }
            m_Task = null;
            m_Logger.Debug(StringTable.GetString(66472));
        }

        private bool IsDetectTask()
        {
            // ReDetect counts as detection too, so both modes skip downloading and the completion
            // events.
            return m_Task != null && (m_Task.RequestMode == Mode.Detect || m_Task.RequestMode == Mode.ReDetect);
        }

        private void ProcessItem(DliItem e)
        {
            // Completed items and a requested stop end processing of the item immediately.
            if (e.State == DliItem.ItemState.Completed || m_bForceStop)
            {
                return;
            }
            m_Logger.Debug(StringTable.GetString(66558));
            // Resume skips detection and continues the existing download id.
            if (m_Task.RequestMode == Mode.Resume)
            {
                ResumeDownload(e);
                return;
            }
            // Every other mode runs detection first; its result is read from the shared state
            // field, and only non-detect modes go on to DownloadItem.
            DetectItem(e);
            if (!IsDetectTask() && state == State.DetectionSucceeded)
            {
                DownloadItem(e);
                return;
            }
            if (state != State.DetectionSucceeded)
            {
                m_Logger.Debug(StringTable.GetString(66592) + e.Url);
            }
        }

        private void OnDetectionError(int e)
        {
            // The error is reported before state changes, and the report is skipped after a stop
            // while state still becomes DetectionFailed.
            if (errorEventHandler != null && !m_bForceStop)
            {
                errorEventHandler(m_VideoTaskId, m_VideoChildId, e);
            }
            state = State.DetectionFailed;
        }

        #region Detection
        private void DetectItem(DliItem e)
        {
            // Index 0 is the stop event, so WaitAny returning 0 means a stop arrived before the
            // gate opened and detection is abandoned.
            WaitHandle[] waitHandles = new WaitHandle[2];
            waitHandles[0] = m_eventStop;
            waitHandles[1] = m_eventDetectFinished;
            // Locking the static gate makes the wait and the Reset one step, so two threads cannot
            // both pass an open gate; every exit path below sets the gate again.
            lock (m_eventDetectFinished)
            {
                if (WaitHandle.WaitAny(waitHandles) == 0)
                {
                    return;
                }
                m_eventDetectFinished.Reset();
            }
            m_Logger.Debug(StringTable.GetString(66686));
            DliItemInfo dliInfo = e.UserData as DliItemInfo;
            int nResult;
            // The shared properties buffer stays locked for the whole detection, which also blocks
            // ReleasePropertiesBuffer from emptying it meanwhile.
            lock (GetPropertiesBuilder())
            {
                // Detects on ReDetect, for a playlist child without a job, or for an item with a
                // job that is outside a playlist and not yet ready to download. Example: an item
                // already marked ready skips the block and goes straight to DetectionSucceeded.
                if (m_Task.RequestMode == Mode.ReDetect || (dliInfo.Id == 0 && dliInfo.BelongsToPlaylist)
                    || (dliInfo.Id != 0 && !dliInfo.BelongsToPlaylist && !dliInfo.ItemsReadyToDownload))
                {
                    if (m_Task.RequestMode == Mode.ReDetect)
                    {
                        // ReDetect always sends mode -10; otherwise FullDetection selects -10,
                        // AudioOnlyOptimizedDetection -2, and neither of them -3.
                        int nDetectionMode = -10;
                        dlhpr.setProperty(StringTable.GetString(66716), nDetectionMode.ToString());
                    }
                    else
                    {
                        int nDetectionMode = m_PropsProvider.getBool(Main.PreferenceKeys.FullDetection.ToString()) ?
                            -10 : m_PropsProvider.getBool(Main.PreferenceKeys.AudioOnlyOptimizedDetection.ToString()) ?
                            -2 : -3;
                        dlhpr.setProperty(StringTable.GetString(66764), nDetectionMode.ToString());
                    }

                    // A job is added only when the item has none or a redetect is requested;
                    // otherwise the existing job id is queried.
                    if ((dliInfo != null && dliInfo.Id == 0) || m_Task.RequestMode == Mode.ReDetect)
                    {
                        nResult = AddJob(e);
                        if (nResult != 0)
                        {
                            m_Logger.Error(StringTable.GetString(66812) + nResult);
                            // Reports the LastError already stored on the item, not the AddJob
                            // result.
                            OnDetectionError((int)dliInfo.LastError);
                            m_eventDetectFinished.Set();
                            return;
                        }
                    }
                    // The release timer is disarmed while the buffer is filled and read.
                    m_propsReadTmr.Change(Timeout.Infinite, Timeout.Infinite);
                    DliItem item = new DliItem(e.Url);
                    string sBeginOutput = StringTable.GetString(66854);
                    try
                    {
                        Main.WriteExtraDebugLogDBG(StringTable.GetString(66880), e);
                        lock (m_lockManager)
                        {
                            m_Logger.Debug(StringTable.GetString(66938) + dliInfo.Id + StringTable.GetString(66976) + m_Task.RequestMode);
                            // The result text is written into the shared properties buffer while
                            // the manager lock is held.
                            nResult = dlhpr.getMediaUrlInfo_raw(dliInfo.Id, GetPropertiesBuilder(), (uint)PROPERTIES_BUFFER_MAX_SIZE);
                        }
                        Main.WriteExtraDebugLogDBG("", e);
                        // The translated code is stored even for a zero result, so LastError also
                        // reflects a success.
                        dliInfo.LastError = VssErrCodes.ComponentErrorToInternalError((uint)nResult);
                        if (nResult != 0)
                        {
                            m_Logger.Error(StringTable.GetString(67002) + nResult);
                            // On failure, text after the marker becomes the error message;
                            // TrimStart and TrimEnd with character arrays strip any leading or
                            // trailing characters found in those strings, and then quotes are
                            // stripped.
                            if (GetPropertiesBuilder().ToString().Contains(sBeginOutput))
                            {
                                string sOutput = GetPropertiesBuilder().ToString().TrimStart(sBeginOutput.ToCharArray()).TrimEnd(StringTable.GetString(67070).ToCharArray());
                                sOutput = sOutput.TrimStart('"').TrimEnd('"');
                                // This failure path converts the text from UTF-8, unlike the path
                                // with a zero result below.
                                dliInfo.LastErrorMessage = Functions.Utf8ToUnicode(sOutput);
                            }
                            OnDetectionError((int)dliInfo.LastError);
                            m_eventDetectFinished.Set();
                            return;
                        }
                    }
                    catch (Exception exception)
                    {
                        m_Logger.Error(StringTable.GetString(67078) + exception.ToString());
                        // Any exception while querying reports code 100 and reopens the gate.
                        OnDetectionError(100);
                        m_eventDetectFinished.Set();
                        return;
                    }
                    uint nMaxUrlsCount = 20480u;
                    StringBuilder sbMediaUrls = new StringBuilder((int)nMaxUrlsCount);
                    // With subtitles enabled, caption URLs are split on the separator characters
                    // into CcUrls and empty entries are dropped; a nonzero result leaves CcUrls as
                    // it was.
                    if (m_PropsProvider.getBool(Main.PreferenceKeys.DownloadSubtitles.ToString()))
                    {
                        int nRet = dlhpr.getCcUrls(dliInfo.Id, sbMediaUrls, nMaxUrlsCount);
                        if (nRet == 0)
                        {
                            dliInfo.CcUrls = sbMediaUrls.ToString().Split(StringTable.GetString(67136).ToCharArray(),
                                StringSplitOptions.RemoveEmptyEntries);
                        }
                    }
                    // Even with a zero return code, the marker in the output means an error
                    // message came back; it is stored and reported with code 101.
                    if (GetPropertiesBuilder().ToString().Contains(sBeginOutput))
                    {
                        string sOutput = GetPropertiesBuilder().ToString().TrimStart(sBeginOutput.ToCharArray()).TrimEnd(StringTable.GetString(67142).ToCharArray());
                        sOutput = sOutput.TrimStart('"').TrimEnd('"');
                        dliInfo.LastErrorMessage = sOutput;
                        OnDetectionError(101);
                        m_eventDetectFinished.Set();
                        return;
                    }

                    string sXmlData = GetPropertiesBuilder().ToString();

                    // parse XML
                    PropsProvider propsProvider = new PropsProvider((IPropsReader)null);
                    VideoInfoDeserializer vid = new VideoInfoDeserializer(propsProvider);
                    uint nErr = vid.parse(sXmlData);
                    // A parse failure is logged with the deserializer's last error and reported as
                    // 103.
                    if (nErr != 0)
                    {
                        m_Logger.Error(StringTable.GetString(67150) + nErr.ToString() + StringTable.GetString(67206) + vid.getLastError());
                        OnDetectionError(103);
                        m_eventDetectFinished.Set();
                        return;
                    }
                    // fill in info
                    int nDur = 0;
                    string sThUrl = "";
                    string sTitle = "";
                    string sUser = "";
                    string sCookies = "";
                    string sUploadDateStr = "";
                    bool bIsVevoVideo = false;

                    // Each key is read only if present, so missing fields keep the empty or zero
                    // defaults set above.
                    if (propsProvider.containsKey(StringTable.GetString(67214)))
                    {
                        nDur = propsProvider.@get<int>(StringTable.GetString(67234), 0);
                    }

                    if (propsProvider.containsKey(StringTable.GetString(67254)))
                    {
                        sThUrl = propsProvider.@get<string>(StringTable.GetString(67268), "");
                    }

                    if (propsProvider.containsKey(StringTable.GetString(67282)))
                    {
                        sTitle = propsProvider.@get<string>(StringTable.GetString(67296), "");
                    }

                    if (propsProvider.containsKey(StringTable.GetString(67310)))
                    {
                        sCookies = propsProvider.@get<string>(StringTable.GetString(67328), "");
                    }

                    if (propsProvider.containsKey(StringTable.GetString(67346)))
                    {
                        sUser = propsProvider.@get<string>(StringTable.GetString(67358), "");
                    }

                    if (propsProvider.containsKey(StringTable.GetString(67370)))
                    {
                        sUploadDateStr = propsProvider.@get<string>(StringTable.GetString(67402), "");
                    }

                    if (propsProvider.containsKey(StringTable.GetString(67434)))
                    {
                        // The flag is set only when the value is exactly 1.
                        bIsVevoVideo = propsProvider.@get<int>(StringTable.GetString(67450), 0) == 1;
                    }

                    // For flagged videos detection also checks the RTMP manager's plugin and the
                    // activation setting: an exception reports 1, an inactive product 4001 and a
                    // missing plugin 4002.
                    if (bIsVevoVideo)
                    {
                        bool bJsengine = false;

                        try
                        {
                            bJsengine = GetRtmpDownloadMgr().is3rdPluginInstalled();
                        }
                        catch (Exception exception)
                        {
                            m_Logger.Error(StringTable.GetString(67466) + exception.ToString());
                            OnDetectionError(1);
                            m_eventDetectFinished.Set();
                            return;
                        }

                        bool bActivated = m_PropsProvider.getBool(Defs.PN.IsActivated.ToString());

                        if (!bActivated || !bJsengine)
                        {
                            string sWarning = !bActivated ?
                                StringTable.GetString(67572) :
                                StringTable.GetString(67528);

                            m_Logger.Error(sWarning);

                            OnDetectionError(!bActivated ? 4001 : 4002);
                            m_eventDetectFinished.Set();
                            return;
                        }
                    }
                    DateTime dtUploadDate;
                    // A parsed date is stored as UploadDate; otherwise the text has characters
                    // stripped or replaced and is kept in UploadDateStr instead.
                    if (DownloadHelpers.TryParseUploadDate(sUploadDateStr, out dtUploadDate))
                    {
                        dliInfo.UploadDate = dtUploadDate;
                    }
                    else
                    {
                        sUploadDateStr = sUploadDateStr.Replace(StringTable.GetString(67688), "");
                        sUploadDateStr = sUploadDateStr.Replace(StringTable.GetString(67694), "");
                        sUploadDateStr = sUploadDateStr.Replace(StringTable.GetString(67700), StringTable.GetString(67706));
                        sUploadDateStr = sUploadDateStr.Replace(StringTable.GetString(67712), StringTable.GetString(67718));
                        dliInfo.UploadDateStr = sUploadDateStr;
                    }
                    dliInfo.Cookies = sCookies;
                    dliInfo.StreamDefs = vid.m_vStreams;
                    // A successful parse with no streams is reported as 103, the same as a parse
                    // failure.
                    if (vid.m_vStreams.Count == 0)
                    {
                        m_Logger.Error(StringTable.GetString(67724));
                        OnDetectionError(103);
                        m_eventDetectFinished.Set();
                        return;
                    }
                    // Set on every successful detection.
                    dliInfo.FullDownloadMode = true;
                    // Stream ids are renumbered from 1 in list order; three streams get 1, 2 and
                    // 3.
                    uint id = 1;
                    foreach (VssHelpers.StreamDef def in dliInfo.StreamDefs)
                    {
                        def.Id = (ulong)id++;
                    }
                    // The results go on a new DliItem for the same URL that shares dliInfo; the
                    // output name is built for that new item and detectCompletedEventHandler
                    // receives it.
                    item.Title = sTitle;
                    item.Duration = nDur;
                    item.User = sUser;
                    item.ThumbnailUrl = sThUrl;
                    item.UserData = dliInfo;
                    dliInfo.ItemsReadyToDownload = true;
                    if (bIsVevoVideo)
                    {
                        // Url type 70 is what DownloadVideo routes through the RTMP manager
                        // instead of dlhpr.download.
                        dliInfo.UrlType = 70;
                    }
                    try
                    {
                        Main.WriteExtraDebugLogDBG(StringTable.GetString(67784), e);
                        m_Logger.Debug(StringTable.GetString(67834) + dliInfo.Id + StringTable.GetString(67862) + m_Task.RequestMode);
                        // The dlhpr job is removed once its info has been read; the Id stays on
                        // dliInfo, and a failure here is only logged.
                        dlhpr.dlhpr_removeJob(dliInfo.Id);
                        Main.WriteExtraDebugLogDBG("", e);
                    }
                    catch (Exception exception)
                    {
                        m_Logger.Error(StringTable.GetString(67890) + exception.ToString());
                    }
                    // A thumbnail is loaded only when the queued item has none.
                    if (!m_bForceStop && e.Thumbnail == null)
                    {
                        DownloadHelpers.LoadThumbnail(item);
                    }
                    // When SkipDownloading applies and the converted file exists, this call
                    // already reports completion for the item.
                    CreateOutputFileName(item);
                    if (detectCompletedEventHandler != null && !m_bForceStop)
                    {
                        detectCompletedEventHandler(m_VideoTaskId, m_VideoChildId, item);
                    }
                }
                // Re-arms the release timer for one shot after 30000 ms; the next detection
                // disarms it again.
                m_propsReadTmr.Change(30000, Timeout.Infinite);
            }
            // Reached after a full detection and also when the condition above skipped it, so an
            // already detected item counts as succeeded.
            state = State.DetectionSucceeded;
            m_eventDetectFinished.Set();
            m_Logger.Debug(StringTable.GetString(67948));
        }
        #endregion

        /// <summary>
        /// Runs beside a download and reports its speed every m_dJobsCheckInterval milliseconds,
        /// estimating bytes from the progress change and the selected format's size.
        /// </summary>
        private void CalcSpeedThreadProc(object e)
        {
            m_Logger.Debug(StringTable.GetString(67978));
            DliItem item = e as DliItem;
            if (item == null)
            {
                m_Logger.Debug(StringTable.GetString(68226));
                return;
            }
            m_dPreviousProgressValue = 0f;
            while (true)
            {
                // A stop ends the thread before the next sample.
                if (m_bForceStop)
                {
                    m_Logger.Debug(StringTable.GetString(68100));
                    return;
                }
                // Progress of 100 or more ends sampling.
                if (item.Progress >= 100f)
                {
                    break;
                }
                // Waits in 300 ms steps while the item is queued or shows no progress yet.
                if (item.State == DliItem.ItemState.Enqueued || item.Progress == 0f)
                {
                    Thread.Sleep(300);
                    continue;
                }
                // Any state other than Downloading, such as paused, ends the thread.
                if (item.State != DliItem.ItemState.Downloading)
                {
                    break;
                }
                float currentProgressValue = item.Progress;
                // Bytes since the last sample are the format size times the progress change in
                // percent. Example: a 10,485,760 byte format moving from 10 to 12 gives 209,715.2
                // bytes.
                double downloaded = (float)(item.UserData as DliItemInfo).GetSelectedFormat().Size * (currentProgressValue - m_dPreviousProgressValue) / 100f;
                // No progress during one interval ends the speed thread.
                if (downloaded <= 0d)
                {
                    return;
                }
                // Converts to KB per second: 209,715.2 bytes over a 1000 ms interval gives
                // 209,715.2 / 1024 / 1000 × 1000 = 204.8.
                double localSpeed = downloaded / 1024d / m_dJobsCheckInterval * 1000d;
                m_dPreviousProgressValue = currentProgressValue;
                if (!m_bForceStop && calcDownloadSpeedEventHandler != null)
                {
                    calcDownloadSpeedEventHandler(m_VideoTaskId, m_VideoChildId, localSpeed);
                }

                Thread.Sleep(m_dJobsCheckInterval);
            }
            m_Logger.Debug(StringTable.GetString(68226));
        }

        #region Downloading
        private void ResumeDownload(DliItem e)
        {
            DliItemInfo dliInfo = e.UserData as DliItemInfo;
            int nResult = 0;
            // Resumes the audio download when its id is set, otherwise the video download.
            uint downloadId = dliInfo.DownloadAudioId > 0 ? dliInfo.DownloadAudioId : dliInfo.DownloadVideoId;
            nResult = dlhpr.resumeDownload(downloadId);
            // A failed resume is logged and reported, and the item gets no start time and no
            // monitoring.
            if (nResult != 0)
            {
                m_Logger.Debug(StringTable.GetString(68350) + downloadId + StringTable.GetString(68416) + nResult);
                if (!m_bForceStop && errorEventHandler != null)
                {
                    errorEventHandler(m_VideoTaskId, m_VideoChildId, nResult);
                }
                return;
            }
            dliInfo.StartDownloadTime = DateTime.Now;
            m_Logger.Debug(StringTable.GetString(68440));
            MonitorProgress(e);
            // With no audio id the video download was resumed, so the steps after a download in
            // DownloadItem are repeated here: audio conversion and, for a video-only stream, the
            // audio download and join.
            if (dliInfo.DownloadAudioId == 0)
            {
                VssHelpers.StreamDef sd = VssHelpers.GetStreamDefById(dliInfo.StreamDefs, dliInfo.SelectedItemFileId);
                bool bConversionNeeded = m_PropsProvider.@get<bool>(Main.PreferenceKeys.ConversionNeeded.ToString());
                // Conversion runs only when ConversionNeeded is off, the video finished and the
                // selected format is audio.
                if (!bConversionNeeded && state == State.DownloadVideoSuccessful
                    && sd.VideoFormat == DVDVideoSoft.dlhpr_extern.WebMediaFormatType.MEDIA_FORMAT_TYPE_AUDIO)
                {
                    nResult = ConvertAudio(e);
                }
                if (m_bForceStop)
                {
                    return;
                }
                if (state == State.DownloadVideoSuccessful && m_bVideoOnly)
                {
                    nResult = UniteStreams(e);
                }
            }
            if (m_bForceStop)
            {
                return;
            }
            // Completion is reported only when state is not a failure and the last step returned
            // 0.
            if (!IsFailedState(state) && downloadCompletedEventHandler != null && nResult == 0)
            {
                downloadCompletedEventHandler(m_VideoTaskId, m_VideoChildId);
            }
        }

        /// <summary>
        /// Saves the thumbnail to a file beside the output and stores its path in YTArtworkPath,
        /// unless the selected format is itself a JPEG or there is no thumbnail URL.
        /// </summary>
        private void DownloadArtwork(DliItem e)
        {
            VssHelpers.StreamDef selectedFormat = (e.UserData as DliItemInfo).GetSelectedFormat();
            if (selectedFormat != null && selectedFormat.VideoFormat == DVDVideoSoft.dlhpr_extern.WebMediaFormatType.MEDIA_FORMAT_TYPE_JPEG)
            {
                return;
            }
            if (string.IsNullOrEmpty(e.ThumbnailUrl))
            {
                return;
            }
            Uri thumbnailUri = new Uri(e.ThumbnailUrl);
            WebClient client = new WebClient();
            string folder = (e.UserData as DliItemInfo).OutputFolder;
            // Without an output folder the system temp path is used.
            if (string.IsNullOrEmpty(folder))
            {
                folder = Path.GetTempPath();
            }
            if (!Directory.Exists(folder))
            {
                // A failure to create the folder is ignored here.
                try
                {
                    Directory.CreateDirectory(folder);
                }
                catch (Exception)
                {
                }
            }
            string artworkPath = FileUtils.GetTempFileName(e.Title, folder, StringTable.GetString(68508) + e.Title) + StringTable.GetString(68532);
            try
            {
                // The path is recorded before the download, so it stays set even when the download
                // throws.
                e.YTArtworkPath = artworkPath;
                client.DownloadFile(thumbnailUri, e.YTArtworkPath);
            }
            catch (Exception exception)
            {
                m_Logger.Debug(StringTable.GetString(68544) + exception.ToString());
            }
        }

        private void DownloadVideo(DliItem e)
        {
            m_Logger.Debug(StringTable.GetString(68596));
            // Artwork is fetched only once per item, when no path has been recorded yet.
            if (string.IsNullOrEmpty(e.YTArtworkPath))
            {
                DownloadArtwork(e);
            }
            DliItemInfo dliInfo = e.UserData as DliItemInfo;
            VssHelpers.StreamDef sd = VssHelpers.GetStreamDefById(dliInfo.StreamDefs, dliInfo.SelectedItemFileId);
            string sUrl = sd.StreamUrl;
            // Url type 70, set during detection for flagged videos, goes through the RTMP manager.
            if (dliInfo.UrlType == 70)
            {
                if (GetRtmpDownloadMgr().isInitialized())
                {
                    dliInfo.DownloadVideoId = (uint)GetRtmpDownloadMgr().startDownload(StringTable.GetString(68634), e.Url, e.Title, dliInfo.OutputFileNameAfterDownloading, sd.FormatId);
                    dliInfo.StartDownloadTime = DateTime.Now;
                    // Blocks until OnRtmpDownloadComplete, OnRtmpDownloadFailed or Stop sets the
                    // event, then resets it so the next RTMP download waits again.
                    m_eventAsynDownloadFinished.WaitOne();
                    m_eventAsynDownloadFinished.Reset();
                }
                else
                {
                    m_Logger.Error(StringTable.GetString(68650));
                    // An uninitialized RTMP manager fails the video download at once and reports
                    // -1.
                    state = State.DownloadVideoFailed;
                    if (!m_bForceStop && errorEventHandler != null)
                    {
                        errorEventHandler(m_VideoTaskId, m_VideoChildId, -1);
                    }
                }
            }
            else
            {
                // The output path is passed as bytes from UnicodeToByteArray, together with the
                // cookies from detection; MonitorProgress then blocks until the download finishes,
                // fails or is stopped.
                dliInfo.DownloadVideoId = dlhpr.download(sUrl, Functions.UnicodeToByteArray(dliInfo.OutputFileNameAfterDownloading), dliInfo.Cookies);
                dliInfo.StartDownloadTime = DateTime.Now;
                m_Logger.Debug(StringTable.GetString(68718));
                MonitorProgress(e);
            }
            m_Logger.Debug(StringTable.GetString(68786));
        }

        private int UniteStreams(DliItem e)
        {
            m_Logger.Debug(StringTable.GetString(68824));
            int nResult = 0;
            DliItemInfo dliInfo = e.UserData as DliItemInfo;
            string audioFile = "";
            try
            {
                // The temp audio name is built from the title in the output folder; if that
                // throws, the error is logged and the name stays empty.
                audioFile = Path.ChangeExtension(FileUtils.GetTempFileName(e.Title, dliInfo.OutputFolder, ""), StringTable.GetString(68862));
                m_Logger.Debug(StringTable.GetString(68874) + audioFile);
            }
            catch (Exception exception)
            {
                m_Logger.Debug(StringTable.GetString(68900) + exception.ToString());
            }
            List<VssHelpers.StreamDef> audioStreams = dliInfo.GetAudioStreams();
            // With no separate audio stream the method returns 0, so DownloadItem still reports
            // completion.
            if (audioStreams.Count <= 0)
            {
                return nResult;
            }
            // Only the first audio stream is downloaded.
            VssHelpers.StreamDef audioStreamDef = audioStreams[0];
            string audioDownloadUrl = audioStreamDef.StreamUrl;
            // continue downloading audio stream
            dliInfo.DownloadAudioId = dlhpr.download(audioDownloadUrl, Functions.UnicodeToByteArray(audioFile), dliInfo.Cookies);
            m_Logger.Debug(StringTable.GetString(68952));
            // State is DownloadVideoSuccessful here, so MonitorProgress follows DownloadAudioId
            // and moves state to an audio result.
            MonitorProgress(e);
            // If the audio download did not succeed, 0 is returned, but DownloadAudioFailed is a
            // failed state, so the caller skips the completion event.
            if (state != State.DownloadAudioSucceeded)
            {
                return nResult;
            }
            // The downloaded video is moved aside to a temp name so the joined file can take the
            // original output name.
            string videoFile = Path.ChangeExtension(FileUtils.GetTempFileName(e.Title, dliInfo.OutputFolder, ""), StringTable.GetString(69004));
            // The move is retried every 300 ms on IOException; after 800 retries, about 240
            // seconds of waiting, the error is logged and the loop ends.
            uint attempts = 0;
            while (true)
            {
                try
                {
                    if (File.Exists(videoFile))
                    {
                        File.Delete(videoFile);
                    }
                    File.Move(dliInfo.OutputFileNameAfterDownloading, videoFile);
                }
                catch (IOException exception)
                {
                    if (m_Logger != null)
                    {
                        m_Logger.Warning(StringTable.GetString(69014) + dliInfo.OutputFileNameAfterDownloading
                            + StringTable.GetString(69106) + exception.Message);
                    }
                    if (++attempts > 800)
                    {
                        if (m_Logger != null)
                        {
                            m_Logger.Error(StringTable.GetString(69124) + dliInfo.OutputFileNameAfterDownloading
                                + StringTable.GetString(69216) + exception.Message);
                        }
                        break;
                    }
                    Thread.Sleep(300);
                    continue;
                }
                break;
            }
            // unite video & audio streams
            nResult = mmconv.uniteStreams(videoFile, audioFile, dliInfo.OutputFileNameAfterDownloading);
            m_Logger.Debug(StringTable.GetString(69234));
            if (nResult != 0 && !m_bForceStop && errorEventHandler != null)
            {
                errorEventHandler(m_VideoTaskId, m_VideoChildId, nResult);
            }
            // delete temp files
            try
            {
                // Both temp files are deleted whatever the join result; an IOException is only
                // logged.
                if (File.Exists(videoFile))
                {
                    File.Delete(videoFile);
                }
                if (File.Exists(audioFile))
                {
                    File.Delete(audioFile);
                }
            }
            catch (IOException exception)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error(StringTable.GetString(69288) + exception.Message);
                }
            }
            return nResult;
        }

        /// <summary>
        /// Moves the downloaded file to a temp name and converts it back into the original output
        /// name, then deletes the temp file; the converter's result is returned and a nonzero one
        /// is reported.
        /// </summary>
        private int ConvertAudio(DliItem e)
        {
            m_Logger.Debug(StringTable.GetString(69342));
            int nResult = 0;
            DliItemInfo dliInfo = e.UserData as DliItemInfo;
            string tempAudioFile = "";
            try
            {
                tempAudioFile = Path.ChangeExtension(FileUtils.GetTempFileName(e.Title, dliInfo.OutputFolder, ""), StringTable.GetString(69390));
            }
            catch (Exception exception)
            {
                m_Logger.Debug(StringTable.GetString(69400) + exception.ToString());
            }
            try
            {
                if (File.Exists(tempAudioFile))
                {
                    File.Delete(tempAudioFile);
                }
                // Move failures are only logged, and the conversion below still runs.
                File.Move(dliInfo.OutputFileNameAfterDownloading, tempAudioFile);
                if (File.Exists(dliInfo.OutputFileNameAfterDownloading))
                {
                    File.Delete(dliInfo.OutputFileNameAfterDownloading);
                }
            }
            catch (IOException exception)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error(StringTable.GetString(69452) + exception.Message);
                }
            }
            // do conversion
            nResult = mmconv.audioConvRaw(tempAudioFile, dliInfo.OutputFileNameAfterDownloading);
            m_Logger.Debug(StringTable.GetString(69528));
            if (nResult != 0)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error(StringTable.GetString(69582) + nResult);
                }
                if (!m_bForceStop && errorEventHandler != null)
                {
                    errorEventHandler(m_VideoTaskId, m_VideoChildId, nResult);
                }
            }
            // delete temp file
            try
            {
                if (File.Exists(tempAudioFile))
                {
                    File.Delete(tempAudioFile);
                }
            }
            catch (IOException exception)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error(StringTable.GetString(69636) + exception.Message);
                }
            }
            return nResult;
        }

        // create output filename
        private int CreateOutputFileName(DliItem e)
        {
            string sDownloadFn = "";
            DliItemInfo ds = e.UserData as DliItemInfo;
            int nIndex = -1;
            // Only playlist children get the parent entry's IndexToAddToFileName; other items pass
            // -1.
            if (ds.BelongsToPlaylist && m_Task != null)
            {
                nIndex = (((DliItem)m_Task.Item).UserData as DliItemInfo).IndexToAddToFileName;
            }
            sDownloadFn = DownloadHelpers.BuildOutputFileName(m_PropsProvider, e, m_sExtention, nIndex, false);
            // An empty output folder falls back to the OutputFolder preference.
            if (string.IsNullOrEmpty(ds.OutputFolder))
            {
                ds.OutputFolder = m_PropsProvider.getString(Defs.PN.OutputFolder.ToString());
            }
            if (!Directory.Exists(ds.OutputFolder))
            {
                try
                {
                    Directory.CreateDirectory(ds.OutputFolder);
                }
                catch (Exception exception)
                {
                    m_Logger.Debug(StringTable.GetString(69690) + ds.OutputFolder + StringTable.GetString(69758) + exception.ToString());
                    // If the folder cannot be created, the preference folder is used instead.
                    ds.OutputFolder = m_PropsProvider.getString(Defs.PN.OutputFolder.ToString());
                }
            }
            sDownloadFn = Path.Combine(ds.OutputFolder, sDownloadFn);
            // The converted name is built with the last argument true and checked below for the
            // skip case.
            string sConvertedFn = DownloadHelpers.BuildOutputFileName(m_PropsProvider, e, m_sExtention, nIndex, true);
            sConvertedFn = Path.Combine(ds.OutputFolder, sConvertedFn);
            // With SkipDownloading on and the converted file present, both names point at that
            // file and completion is reported at once.
            if (m_PropsProvider.getBool(Main.PreferenceKeys.SkipDownloading.ToString()) && File.Exists(sConvertedFn))
            {
                ds.OutputFileNameAfterDownloading = sConvertedFn;
                ds.OutputFileNameAfterConversion = sConvertedFn;
                if (!m_bForceStop && downloadCompletedEventHandler != null)
                {
                    downloadCompletedEventHandler(m_VideoTaskId, m_VideoChildId);
                }
                return -1;
            }
            // Unless overwriting is enabled, an existing download file gets an index appended to
            // its name.
            if (!m_PropsProvider.getBool(Main.PreferenceKeys.OverrideExistingFiles.ToString()) && File.Exists(sDownloadFn))
            {
                sDownloadFn = FileUtils.AppendIndexToFileName(sDownloadFn);
            }
            // The final name passes through MakeCorrectPathLenght before it is stored.
            sDownloadFn = FileUtils.MakeCorrectPathLenght(sDownloadFn);
            ds.OutputFileNameAfterDownloading = sDownloadFn;
            return 0;
        }

        /// <summary>
        /// A proxy counts as used only when its configuration is not the default value and a proxy
        /// address is set.
        /// </summary>
        private bool IsProxyUsed()
        {
            NetUtils.ProxyConfiguration proxyConfig = (NetUtils.ProxyConfiguration)m_PropsProvider.getInt(Defs.CommonPN.UseProxy.ToString());
            return proxyConfig != default(NetUtils.ProxyConfiguration)
                && !string.IsNullOrEmpty(m_PropsProvider.getString(Defs.PN.ProxyAddress.ToString()));
        }

        /// <summary>
        /// Proxy use returns the proxy connection preference; otherwise a stored value above 0 and
        /// below DEFAULT_NR_OF_CONNECTIONS is returned as is, an inactive product gets
        /// DEFAULT_NR_OF_CONNECTIONS, and an activated one gets the stored value with the
        /// acceleration default.
        /// </summary>
        private int GetNumberOfConnections()
        {
            if (IsProxyUsed())
            {
                return m_PropsProvider.@get<int>(Main.PreferenceKeys.NumberOfConnectionsThroughProxy.ToString(), Main.DEFAULT_NR_OF_CONNECTIONS_THROUGH_PROXY);
            }
            int nConnections = m_PropsProvider.@get<int>(Main.PreferenceKeys.NumberOfConnections.ToString(), 0);
            if (nConnections > 0 && nConnections < Main.DEFAULT_NR_OF_CONNECTIONS)
            {
                return nConnections;
            }
            if (!m_PropsProvider.getBool(Defs.PN.IsActivated.ToString()))
            {
                return Main.DEFAULT_NR_OF_CONNECTIONS;
            }
            return m_PropsProvider.@get<int>(Main.PreferenceKeys.NumberOfConnections.ToString(), Main.DEFAULT_NR_OF_CONNECTIONS_WITH_ACCELERATION);
        }

        private void DownloadItem(DliItem e)
        {
            m_Logger.Debug(StringTable.GetString(69764));
            try
            {
                // The thread count is set only for a positive preference, while the speed limit is
                // always set, 0 when the preference is absent.
                int nConnections = m_PropsProvider.getInt(Main.PreferenceKeys.NumberOfConnections.ToString());
                if (nConnections > 0)
                {
                    dlhpr.setProperty(dlhpr.s_pszConfig_downloadThreadCount, nConnections.ToString());
                }
                ulong nMaxSpeed = (ulong)m_PropsProvider.@get<int>(Main.PreferenceKeys.DownloadMaxSpeed.ToString(), 0);
                dlhpr.setProperty(dlhpr.s_pszConfig_maxDownloadSpeed, nMaxSpeed.ToString());
                DliItemInfo dliInfo = e.UserData as DliItemInfo;
                // Items without stream definitions skip the download and report nothing.
                if (dliInfo.StreamDefs != null && dliInfo.StreamDefs.Count > 0)
                {
                    VssHelpers.StreamDef sd = VssHelpers.GetStreamDefById(dliInfo.StreamDefs, dliInfo.SelectedItemFileId);
                    // Recorded before the download so the join step below knows whether an audio
                    // stream must be added.
                    m_bVideoOnly = sd.VideoFormat == DVDVideoSoft.dlhpr_extern.WebMediaFormatType.MEDIA_FORMAT_TYPE_VIDEO_ONLY;
                    int nResult = CreateOutputFileName(e);
                    // A -1 from CreateOutputFileName means completion was already reported for an
                    // existing converted file.
                    if (nResult != 0)
                    {
                        return;
                    }
                    DownloadVideo(e);
                    if (m_bForceStop)
                    {
                        return;
                    }
                    bool bConversionNeeded = m_PropsProvider.@get<bool>(Main.PreferenceKeys.ConversionNeeded.ToString());
                    // Audio conversion runs only when ConversionNeeded is off, the video download
                    // succeeded and the selected format is audio.
                    if (!bConversionNeeded && state == State.DownloadVideoSuccessful
                        && sd.VideoFormat == DVDVideoSoft.dlhpr_extern.WebMediaFormatType.MEDIA_FORMAT_TYPE_AUDIO)
                    {
                        nResult = ConvertAudio(e);
                    }
                    // For video-only streams the audio stream is downloaded and joined; the state
                    // check keeps this from running after a failed video download.
                    if (state == State.DownloadVideoSuccessful && m_bVideoOnly)
                    {
                        nResult = UniteStreams(e);
                    }
                    // Completion requires no stop, no failure state and a zero result from the
                    // last step.
                    if (!m_bForceStop && !IsFailedState(state) && downloadCompletedEventHandler != null && nResult == 0)
                    {
                        downloadCompletedEventHandler(m_VideoTaskId, m_VideoChildId);
                    }
                }
            }
            catch (Exception exception)
            {
                if (m_Logger != null)
                {
                    m_Logger.Error(StringTable.GetString(69800) + exception.ToString());
                }
                if (!m_bForceStop && errorEventHandler != null)
                {
                    errorEventHandler(m_VideoTaskId, m_VideoChildId, -1);
                }
            }
            m_Logger.Debug(StringTable.GetString(69838) + m_bForceStop);
        }

        /// <summary>
        /// DownloadVideoSuccessful, DownloadAudioSucceeded, DetectionSucceeded, ConversionSucceeded
        /// and Initialization all count as not failed.
        /// </summary>
        private bool IsFailedState(State e)
        {
            return e == State.DetectionFailed
                || e == State.DownloadVideoFailed
                || e == State.DownloadAudioFailed
                || e == State.ConversionFailed;
        }

        /// <summary>
        /// Polls dlhpr every 300 ms for one download, sends progress events, and on finish or error
        /// moves state to the matching result; for a video-only stream the video and audio phases
        /// share one progress scale.
        /// </summary>
        private void MonitorProgress(object e)
        {
            DliItem item = e as DliItem;
            DliItemInfo dliInfo = item.UserData as DliItemInfo;
            // Captured once, so state changes during this call do not switch the phase.
            bool bVideoDownloaded = state == State.DownloadVideoSuccessful;
            bool bVideoOnly = VssHelpers.GetStreamDefById(dliInfo.StreamDefs, dliInfo.SelectedItemFileId).VideoFormat
                == DVDVideoSoft.dlhpr_extern.WebMediaFormatType.MEDIA_FORMAT_TYPE_VIDEO_ONLY;
            List<VssHelpers.StreamDef> audioStreams = dliInfo.GetAudioStreams();
            long nAudioSize = 0;
            if (audioStreams != null && audioStreams.Count > 0)
            {
                nAudioSize = (long)audioStreams[0].Size;
            }
            long nVideoSize = (long)VssHelpers.GetStreamDefById(dliInfo.StreamDefs, dliInfo.SelectedItemFileId).Size;
            // Weights for a split download. Example: audio 20 MB and video 80 MB give dAudioPart
            // 0.2 + 0.4 = 0.6 and dVideoPart 0.8 − 0.4 = 0.4, so video progress runs from 0 to 40
            // and audio progress from 40 to 100.
            double dAudioPart = nAudioSize / (double)(nAudioSize + nVideoSize) + 0.4;
            double dVideoPart = nVideoSize / (double)(nAudioSize + nVideoSize) - 0.4;
            // The audio id is followed once the video has finished, otherwise the video id.
            uint downloadId = state == State.DownloadVideoSuccessful ? dliInfo.DownloadAudioId : dliInfo.DownloadVideoId;
            // The speed thread is started except during the audio phase of a video-only download.
            if (!bVideoOnly || !bVideoDownloaded)
            {
                Thread speedThread = new Thread(CalcSpeedThreadProc);
                speedThread.Start(item);
            }
            while (item != null)
            {
                if (m_bForceStop)
                {
                    return;
                }
                // While the item is paused, polling waits in 100 ms steps without querying dlhpr.
                if (item.State == DliItem.ItemState.Paused)
                {
                    Thread.Sleep(100);
                    continue;
                }
                int nError = 0;
                long nDownloaded = 0;
                bool bFinished = false;
                dlhpr.getProgress(downloadId, ref nDownloaded, ref nError, ref bFinished);
                if (nError != 0)
                {
                    if (!m_bForceStop && errorEventHandler != null)
                    {
                        errorEventHandler(m_VideoTaskId, m_VideoChildId, nError);
                    }
                    // An error in the video phase, with state still DetectionSucceeded, becomes
                    // DownloadVideoFailed; any other phase becomes DownloadAudioFailed.
                    state = state == State.DetectionSucceeded ? State.DownloadVideoFailed : State.DownloadAudioFailed;
                    return;
                }
                if (double.IsInfinity(nDownloaded))
                {
                    nDownloaded = bVideoDownloaded ? nAudioSize : nVideoSize;
                }
                // Progress is sent only while fewer bytes than the expected size of the current
                // phase have been reported.
                if (nDownloaded < (bVideoDownloaded ? nAudioSize : nVideoSize))
                {
                    double dProgress;
                    // A stream that is not video only reports plain percent of its size. Example:
                    // 40 MB of 80 MB gives 50.
                    if (!bVideoOnly)
                    {
                        dProgress = nDownloaded / (double)nVideoSize * 100d;
                    }
                    else if (!bVideoDownloaded)
                    {
                        // Video phase of a split download: 40 MB of 80 MB with dVideoPart 0.4
                        // gives 20.
                        dProgress = nDownloaded / (double)nVideoSize * 100d * dVideoPart;
                    }
                    else
                    {
                        // Audio phase: 10 MB of 20 MB with dAudioPart 0.6 gives 30, plus 40 from
                        // the finished video, so 70.
                        dProgress = nDownloaded / (double)nAudioSize * 100d * dAudioPart + dVideoPart * 100d;
                    }
                    if (!m_bForceStop && progressEventHandler != null)
                    {
                        progressEventHandler(m_VideoTaskId, m_VideoChildId, dProgress);
                    }
                }
                if (bFinished)
                {
                    m_Logger.Debug(StringTable.GetString(69914));
                    // 100 is sent only when the whole item is done: after the audio phase, or for
                    // a stream that is not video only.
                    if (!m_bForceStop && (bVideoDownloaded || !bVideoOnly) && progressEventHandler != null)
                    {
                        progressEventHandler(m_VideoTaskId, m_VideoChildId, 100d);
                    }
                    // Finishing the video phase, with state still DetectionSucceeded, gives
                    // DownloadVideoSuccessful; any other phase gives DownloadAudioSucceeded.
                    state = state == State.DetectionSucceeded ? State.DownloadVideoSuccessful : State.DownloadAudioSucceeded;
                    return;
                }
                Thread.Sleep(300);
            }
        }
        #endregion
    }
}
