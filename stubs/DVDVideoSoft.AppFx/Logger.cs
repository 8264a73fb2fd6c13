// Stand-in for DVDVideoSoft.AppFx.Logger: hands out the program's logs by name and writes to the default one.
using DVDVideoSoft.Utils;

namespace DVDVideoSoft.AppFx
{
    public static class Logger
    {
        private static readonly ILogWriter log = new LogWriter("App");

        public static ILogWriter GetLogger(string name)
        {
            return new LogWriter(name);
        }

        public static void Debug(string message)
        {
            log.Debug(message);
        }

        public static void Error(string message)
        {
            log.Error(message);
        }
    }
}
