// Stand-in for DVDVideoSoft.Utils.LogWriter: an ILogWriter that appends lines to a file
// (by default ~/.config/FreeAllDownload/FreeAllDownload.log).
using System;
using System.IO;

namespace DVDVideoSoft.Utils
{
    public class LogWriter : ILogWriter
    {
        private static readonly object sync = new object();
        private readonly string path;
        private readonly string name;

        public LogWriter(string name, string path = null)
        {
            this.name = name;
            this.path = path ?? Path.Combine(FileUtils.GetDvsPath(FileUtils.DvsFolderType.AppData), "FreeAllDownload.log");
        }

        public bool IsTraceEnabled => true;
        public bool IsDebugEnabled => true;
        public bool IsInfoEnabled => true;
        public bool IsWarningEnabled => true;
        public bool IsErrorEnabled => true;

        public void Trace(string message) => Write("TRACE", message);
        public void Debug(string message) => Write("DEBUG", message);
        public void Info(string message) => Write("INFO", message);
        public void Warning(string message) => Write("WARN", message);

        public void Error(string message, params object[] args)
        {
            if (args != null && args.Length > 0)
            {
                try
                {
                    message = string.Format(message, args);
                }
                catch (FormatException)
                {
                    message = message + " " + string.Join(" ", args);
                }
            }
            Write("ERROR", message);
        }

        private void Write(string level, string message)
        {
            try
            {
                lock (sync)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.AppendAllText(path, string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1} [{2}] {3}{4}", DateTime.Now, level, name, message, Environment.NewLine));
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
