// Stand-in for DVDVideoSoft.Utils.ILogWriter: the log the program writes to, by level.
namespace DVDVideoSoft.Utils
{
    public interface ILogWriter
    {
        bool IsTraceEnabled { get; }
        bool IsDebugEnabled { get; }
        bool IsInfoEnabled { get; }
        bool IsWarningEnabled { get; }
        bool IsErrorEnabled { get; }
        void Trace(string message);
        void Debug(string message);
        void Info(string message);
        void Warning(string message);
        void Error(string message, params object[] args);
    }
}
