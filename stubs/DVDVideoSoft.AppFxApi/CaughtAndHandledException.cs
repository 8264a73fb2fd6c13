// Stand-in for DVDVideoSoft.AppFxApi.CaughtAndHandledException: an error that was already shown to the user.
using System;

namespace DVDVideoSoft.AppFxApi
{
    public class CaughtAndHandledException : Exception
    {
    }
}
