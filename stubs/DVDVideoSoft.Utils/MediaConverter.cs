// Stand-in for DVDVideoSoft.Utils.MediaConverter: converts downloaded files with the selected preset, one after
// another on a worker thread, by running /usr/bin/ffmpeg with the preset's container, codecs, bitrates and frame
// size. Reports start, progress (percent), completion and errors through its handlers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace DVDVideoSoft.Utils
{
    public class MediaConverter
    {
        public delegate void OnProgressEventHandler(ulong id, double percentage);
        public delegate void OnCompletedEventHandler(ulong id);
        public delegate void OnErrorEventHandler(ulong id, int error);
        public delegate void OnConversionStartEventHandler(ulong id, object userData);
        public delegate void OnOutputNameChangedEventHandler(object userData, string newFileName);

        private const int ErrorConversionFailed = 1;
        private const int ErrorConverterMissing = 2;
        private const int ErrorInputMissing = 3;

        private const string FfmpegPath = "/usr/bin/ffmpeg";

        private class Settings
        {
            public int AudioFormat, AudioBitrate, AudioSampleRate, AudioChannels;
            public string VideoCodec, Container;
            public double VideoFrameRate;
            public int VideoBitrate, VideoWidth, VideoHeight;
            public bool KeepAspect;

            public Settings Clone() => (Settings)MemberwiseClone();
        }

        private class Task
        {
            public ulong Id;
            public string Input, Output;
            public object UserData;
            public bool KeepSourceAudio;
            public Settings Settings;
            public Process Process;
            public bool Removed;
        }

        private static Settings current = new Settings();
        private static ulong lastId;

        // 0 idle, 1 below normal, 2 and above normal priority of the converter process.
        public static int convPriority;
        // Hardware encoding; this machine has none, so it is not used.
        public static int acceleratorActivated;

        private readonly ILogWriter log;
        private readonly object sync = new object();
        private readonly LinkedList<Task> queue = new LinkedList<Task>();
        private Task running;
        private Thread worker;

        public OnErrorEventHandler errorEventHandler;
        public OnCompletedEventHandler completedEventHandler;
        public OnConversionStartEventHandler conversionStartEventHandler;
        public OnProgressEventHandler progressEventHandler;
        public OnOutputNameChangedEventHandler outputNameChanged;
        public bool overrideExistingFiles;

        public MediaConverter(ILogWriter log)
        {
            this.log = log;
        }

        public static void setAudioPreset(int audioFormat, int audioBitrate, int sampleRate, int channels)
        {
            lock (typeof(MediaConverter))
            {
                current = Copy(current);
                current.AudioFormat = audioFormat;
                current.AudioBitrate = audioBitrate;
                current.AudioSampleRate = sampleRate;
                current.AudioChannels = channels;
            }
        }

        public static void setVideoPreset(string videoCodec, string container, double frameRate, int videoBitrate, int width, int height, bool keepAspect)
        {
            lock (typeof(MediaConverter))
            {
                current = Copy(current);
                current.VideoCodec = videoCodec;
                current.Container = container;
                current.VideoFrameRate = frameRate;
                current.VideoBitrate = videoBitrate;
                current.VideoWidth = width;
                current.VideoHeight = height;
                current.KeepAspect = keepAspect;
            }
        }

        public static string GetErrorMessage(uint error)
        {
            switch (error)
            {
                case ErrorConversionFailed: return "The converter could not convert the file.";
                case ErrorConverterMissing: return "The converter (" + FfmpegPath + ") is not installed.";
                case ErrorInputMissing: return "The file to convert does not exist.";
                default: return "";
            }
        }

        // True when no task is waiting or running.
        public bool isFinished
        {
            get { lock (sync) return running == null && queue.Count == 0; }
        }

        public bool isQueuedTasks()
        {
            lock (sync)
                return queue.Count > 0;
        }

        // Queues a conversion of input into output with the preset set last; startNow starts the queue.
        public void addTask(string input, string output, object userData, bool keepSourceAudio, bool startNow)
        {
            lock (sync)
            {
                Settings settings;
                lock (typeof(MediaConverter))
                    settings = current;
                queue.AddLast(new Task { Id = ++lastId, Input = input, Output = output, UserData = userData, KeepSourceAudio = keepSourceAudio, Settings = settings });
            }
            if (startNow)
                start();
        }

        public void start()
        {
            lock (sync)
            {
                if (worker != null || queue.Count == 0)
                    return;
                worker = new Thread(Run) { IsBackground = true, Name = "MediaConverter" };
                worker.Start();
            }
        }

        public void removeTask(object userData)
        {
            removeTasks(new[] { userData });
        }

        public void removeTasks(IList<object> userData)
        {
            lock (sync)
            {
                LinkedListNode<Task> node = queue.First;
                while (node != null)
                {
                    LinkedListNode<Task> next = node.Next;
                    if (userData.Contains(node.Value.UserData))
                        queue.Remove(node);
                    node = next;
                }
                if (running != null && userData.Contains(running.UserData))
                    Stop(running);
            }
        }

        public void removeAllTasks()
        {
            lock (sync)
            {
                queue.Clear();
                if (running != null)
                    Stop(running);
            }
        }

        private void Stop(Task task)
        {
            task.Removed = true;
            try
            {
                if (task.Process != null && !task.Process.HasExited)
                    task.Process.Kill();
            }
            catch (InvalidOperationException)
            {
            }
        }

        private void Run()
        {
            while (true)
            {
                Task task;
                lock (sync)
                {
                    if (queue.Count == 0)
                    {
                        running = null;
                        worker = null;
                        return;
                    }
                    task = queue.First.Value;
                    queue.RemoveFirst();
                    running = task;
                }
                int error = Convert(task);
                lock (sync)
                    running = null;
                if (task.Removed)
                    continue;
                if (error == 0)
                    completedEventHandler?.Invoke(task.Id);
                else
                    errorEventHandler?.Invoke(task.Id, error);
            }
        }

        private int Convert(Task task)
        {
            conversionStartEventHandler?.Invoke(task.Id, task.UserData);
            if (!File.Exists(task.Input))
                return ErrorInputMissing;
            if (File.Exists(task.Output) && !overrideExistingFiles)
            {
                task.Output = FileUtils.AppendIndexToFileName(task.Output);
                outputNameChanged?.Invoke(task.UserData, task.Output);
            }
            string arguments = BuildArguments(task);
            log?.Debug("MediaConverter: ffmpeg " + arguments);
            ProcessStartInfo info = new ProcessStartInfo(FfmpegPath, arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            double duration = 0;
            string lastErrorLine = "";
            try
            {
                lock (sync)
                {
                    if (task.Removed)
                        return 0;
                    task.Process = Process.Start(info);
                }
            }
            catch (Win32Exception e)
            {
                log?.Error("MediaConverter: " + e.Message);
                return ErrorConverterMissing;
            }
            using (Process process = task.Process)
            {
                SetPriority(process);
                process.ErrorDataReceived += (s, e) =>
                {
                    if (e.Data == null)
                        return;
                    Match m = Regex.Match(e.Data, @"Duration: (\d+:\d+:\d+(\.\d+)?)");
                    TimeSpan t;
                    if (m.Success && duration == 0 && TimeSpan.TryParse(m.Groups[1].Value, CultureInfo.InvariantCulture, out t))
                        duration = t.TotalSeconds;
                    if (e.Data.Trim().Length > 0)
                        lastErrorLine = e.Data.Trim();
                };
                process.BeginErrorReadLine();
                string line;
                while ((line = process.StandardOutput.ReadLine()) != null)
                {
                    TimeSpan t;
                    if (line.StartsWith("out_time=") && duration > 0
                        && TimeSpan.TryParse(line.Substring(9).TrimStart('-'), CultureInfo.InvariantCulture, out t))
                        progressEventHandler?.Invoke(task.Id, Math.Min(100, t.TotalSeconds * 100 / duration));
                }
                process.WaitForExit();
                if (process.ExitCode == 0)
                {
                    progressEventHandler?.Invoke(task.Id, 100);
                    return 0;
                }
                if (!task.Removed)
                    log?.Error("MediaConverter: ffmpeg ended with " + process.ExitCode + ": " + lastErrorLine);
                return ErrorConversionFailed;
            }
        }

        private static void SetPriority(Process process)
        {
            try
            {
                process.PriorityClass = convPriority <= 0 ? ProcessPriorityClass.Idle
                    : convPriority == 1 ? ProcessPriorityClass.BelowNormal : ProcessPriorityClass.Normal;
            }
            catch (Win32Exception)
            {
            }
            catch (InvalidOperationException)
            {
            }
        }

        private static string BuildArguments(Task task)
        {
            Settings s = task.Settings;
            string container = (s.Container ?? Path.GetExtension(task.Output) ?? "").TrimStart('.').ToLowerInvariant();
            StringBuilder a = new StringBuilder("-hide_banner -nostdin -nostats -progress pipe:1 -y");
            a.Append(" -i ").Append(Quote(task.Input));
            string videoCodec = VideoEncoder(s.VideoCodec);
            if (videoCodec == null)
                a.Append(" -vn");
            else
            {
                a.Append(" -c:v ").Append(videoCodec);
                if (s.VideoBitrate > 0)
                    a.Append(" -b:v ").Append(s.VideoBitrate).Append('k');
                if (s.VideoFrameRate > 0)
                    a.Append(" -r ").Append(s.VideoFrameRate.ToString(CultureInfo.InvariantCulture));
                if (s.VideoWidth > 0 && s.VideoHeight > 0)
                    a.Append(s.KeepAspect
                        ? string.Format(" -vf scale={0}:{1}:force_original_aspect_ratio=decrease,pad={0}:{1}:(ow-iw)/2:(oh-ih)/2,setsar=1", s.VideoWidth, s.VideoHeight)
                        : string.Format(" -vf scale={0}:{1}", s.VideoWidth, s.VideoHeight));
            }
            if (task.KeepSourceAudio)
                a.Append(" -c:a copy");
            else
            {
                a.Append(" -c:a ").Append(AudioEncoder(container));
                if (s.AudioBitrate > 0)
                    a.Append(" -b:a ").Append(s.AudioBitrate).Append('k');
                if (s.AudioSampleRate > 0)
                    a.Append(" -ar ").Append(s.AudioSampleRate);
                if (s.AudioChannels > 0)
                    a.Append(" -ac ").Append(s.AudioChannels);
            }
            string muxer = Muxer(container);
            if (muxer != null)
                a.Append(" -f ").Append(muxer);
            a.Append(' ').Append(Quote(task.Output));
            return a.ToString();
        }

        // null: no video (an audio preset).
        private static string VideoEncoder(string codec)
        {
            if (string.IsNullOrEmpty(codec))
                return null;
            switch (codec.ToLowerInvariant())
            {
                case "h264": case "avc": case "x264": case "libx264": return "libx264";
                case "h265": case "hevc": case "x265": case "libx265": return "libx265";
                case "vp8": case "libvpx": return "libvpx";
                case "vp9": case "libvpx-vp9": return "libvpx-vp9";
                case "mpeg4": case "xvid": case "divx": return "mpeg4";
                case "mpeg2": case "mpeg2video": return "mpeg2video";
                case "mpeg1": case "mpeg1video": return "mpeg1video";
                case "wmv": case "wmv2": return "wmv2";
                case "flv": case "flv1": case "sorenson": return "flv";
                case "h263": return "h263";
                case "theora": case "libtheora": return "libtheora";
                case "none": return null;
                default: return codec;
            }
        }

        private static string AudioEncoder(string container)
        {
            switch (container)
            {
                case "mp3": case "avi": return "libmp3lame";
                case "ogg": case "oga": case "webm": return "libvorbis";
                case "opus": return "libopus";
                case "wav": return "pcm_s16le";
                case "flac": return "flac";
                case "wma": case "wmv": case "asf": return "wmav2";
                case "mpeg": case "mpg": case "vob": return "mp2";
                case "ac3": return "ac3";
                default: return "aac";
            }
        }

        private static string Muxer(string container)
        {
            switch (container)
            {
                case "mp4": case "mov": case "3gp": case "avi": case "flv": case "webm": case "ogg": case "wav": case "flac": case "mp3": return container;
                case "mkv": return "matroska";
                case "m4a": return "ipod";
                case "wmv": case "wma": case "asf": return "asf";
                default: return null;
            }
        }

        private static string Quote(string path)
        {
            return "\"" + path.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        private static Settings Copy(Settings s)
        {
            return s.Clone();
        }
    }
}
