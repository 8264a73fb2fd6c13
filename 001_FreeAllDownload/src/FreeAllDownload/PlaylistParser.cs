using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using DVDVideoSoft.Utils;

namespace FreeAllDownload
{
    public class PlaylistParser
    {
        /// <summary>
        /// Optional; while it is null, the worker thread writes no debug messages.
        /// </summary>
        private ILogWriter logger;
        /// <summary>
        /// The single worker thread. Start refuses to create a second one while this one is alive,
        /// and the worker sets it back to null under the lock when it exits.
        /// </summary>
        private Thread workThread;

        private static readonly uint PARSER_DATA_SIZE = 84000000;
        /// <summary>
        /// Receives the parsed URL text. Start recreates it each time because the exiting worker
        /// shrinks it and sets it to null.
        /// </summary>
        private StringBuilder sbPlaylistUrls = new StringBuilder((int)PARSER_DATA_SIZE);

        private static readonly uint GET_INFO_SIZE = 5000;
        private StringBuilder sbInfo = new StringBuilder((int)GET_INFO_SIZE);
        /// <summary>
        /// A first-in, first-out queue: AddTask appends and GetNextTask takes index 0. For example,
        /// if tasks 5 and 7 are added in that order, 5 is parsed first.
        /// </summary>
        private List<PlaylistTask> taskArray;
        private object syncRoot = new object();
        /// <summary>
        /// The task being parsed. It has already been taken out of the queue, so Stop and
        /// RemoveTask reach it only through its url.
        /// </summary>
        private PlaylistTask curTask;
        /// <summary>
        /// Set by Stop and reset when each worker starts. The worker checks it before each task and
        /// before it restarts itself.
        /// </summary>
        private bool stopping;
        public delegate void OnCompletedEventHandler(uint taskID, int nErrCode, string sInfo, string sPlaylistUrls);
        /// <summary>
        /// Called on the worker thread once per parsed task, with the task id, the parse result
        /// code, the info text and the URL text.
        /// </summary>
        public OnCompletedEventHandler completedEventHandler;
        public PlaylistParser(ILogWriter log = null)
        {
            if(log != null)
                SetLogger(log);

            taskArray = new List<PlaylistTask>();
        }

        /// <summary>
        /// A linear search that returns null when no task has the id. Passing that null to
        /// List.Remove removes nothing.
        /// </summary>
        private PlaylistTask GetTaskInfo(uint taskID)
        {
            if (taskArray != null)
            {
                foreach (PlaylistTask taskInfo in taskArray)
                {
                    if (taskInfo.taskId == taskID)
                        return taskInfo;
                }
            }

            return null;
        }

        public void AddTask(uint taskId, string sUrl, int nOriginalUrlType, int nSubType)
        {
            lock (syncRoot)
            {
                taskArray.Add(new PlaylistTask(taskId, sUrl, nOriginalUrlType, nSubType));
                // If a worker is already alive, Start returns false, and the running worker takes
                // the new task from the queue.
                this.Start();
            }
        }

        public void RemoveTask(uint taskId)
        {
            lock (syncRoot)
            {
                // The current task is no longer in the queue, so it is stopped through its url
                // rather than removed.
                if (curTask != null && curTask.taskId == taskId)
                {
                    dlhpr.stopParsingPlaylist(curTask.url);
                    curTask = null;
                }
                else
                {
                    taskArray.Remove(GetTaskInfo(taskId));
                }

                if (taskArray.Count > 0)
                {
                    this.Start();
                }
            }
        }

        public void RemoveAllTasks()
        {
            lock (syncRoot)
            {
                // Stop is called first, so a parse in progress is asked to end before the queue is
                // emptied.
                Stop();

                curTask = null;

                taskArray.Clear();
            }
        }

        private PlaylistTask GetNextTask()
        {
            PlaylistTask nextTask = null;

            lock (syncRoot)
            {
                if (taskArray.Count > 0)
                {
                    nextTask = taskArray[0];
                    taskArray.Remove(nextTask);
                }
            }

            return nextTask;
        }

        public void SetLogger(ILogWriter log)
        {
            logger = log;
        }

        public bool Start()
        {
            if (workThread != null && workThread.IsAlive)
                return false;

            sbPlaylistUrls = new StringBuilder((int)PARSER_DATA_SIZE);
            sbInfo = new StringBuilder((int)GET_INFO_SIZE);

            workThread = new Thread(ParserThreadProc);
            workThread.Start();

            return true;
        }

        public bool StopImmediatly()
        {
            bool succeeded = true;

            // Stop runs first, then any live worker is aborted. The method returns true in every
            // case.
            Stop();

            if (workThread != null && workThread.IsAlive)
                workThread.Abort();

            return succeeded;
        }

        public bool Stop()
        {
            stopping = true;
            if (curTask != null)
                dlhpr.stopParsingPlaylist(curTask.url);
            return true;
        }

        private void ParserThreadProc()
        {
            int nRes = 0;
            if (logger != null)
                logger.Debug("Entered parser thread");

            // Each new worker starts in the not-stopping state, and a later call to Stop sets the
            // flag again.
            stopping = false;

            while (taskArray.Count > 0)
            {
                PlaylistTask task = GetNextTask();
                curTask = task;

                // The flag is checked after the task is dequeued, so a stop ends the loop before
                // that task is parsed.
                if (stopping)
                    break;

                // Both builders are emptied so that text from the previous task does not reach the
                // next handler call.
                sbPlaylistUrls.Length = 0;

                sbInfo.Length = 0;

                // Both builders are passed with their size limits. The result code is passed on to
                // the handler as nErrCode.
                nRes = dlhpr.parsePlaylist(task.url, task.originalUrlType, task.subType, sbInfo, GET_INFO_SIZE, sbPlaylistUrls, PARSER_DATA_SIZE);

                // Runs after every parse, whatever its result code.
                dlhpr.dlhpr_removeJob(task.taskId);

                //Notify
                if (completedEventHandler != null)
                    completedEventHandler(task.taskId, nRes, Functions.Utf8ToUnicode(sbInfo.ToString()).ToString() , Functions.Utf8ToUnicode(sbPlaylistUrls.ToString()));
            }

            sbPlaylistUrls.Length = 0;
            sbInfo.Length = 0;
            // Shrinking the capacity, dropping the references and collecting release the
            // 84,000,000-character buffer between worker runs.
            sbPlaylistUrls.Capacity = 1;
            sbInfo.Capacity = 1;

            sbPlaylistUrls = null;
            sbInfo = null;

            GC.Collect();

            // A task added after the last check, while this worker was still alive, is
            // picked up by a new worker.
            lock (syncRoot)
            {
                workThread = null;
                if (taskArray.Count > 0 && !stopping)
                {
                    Start();
                }
            }

            if (logger != null)
                logger.Debug("No tasks left. Exiting thread...");
        }

        /// <summary>
        /// Holds the arguments given to AddTask until the worker dequeues them.
        /// </summary>
        private class PlaylistTask
        {
            public uint taskId;
            public string url;
            public int originalUrlType;
            public int subType;

            public PlaylistTask(uint taskId, string sUrl, int nOriginalUrlType, int nSubType)
            {
                this.taskId = taskId;
                url = sUrl;
                originalUrlType = nOriginalUrlType;
                subType = nSubType;
            }
        }
    }
}
