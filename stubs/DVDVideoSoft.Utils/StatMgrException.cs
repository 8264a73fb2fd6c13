// Stand-in for DVDVideoSoft.Utils.StatMgrException: an error of the usage statistics.
using System;

namespace DVDVideoSoft.Utils
{
    public class StatMgrException : Exception
    {
        public int SystemError { get; }
        public int CustomError { get; }
    }
}
