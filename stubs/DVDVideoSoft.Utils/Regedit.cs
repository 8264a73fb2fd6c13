// Stand-in for DVDVideoSoft.Utils.Regedit: values under a key of the registry (Mono keeps it in files).
using Microsoft.Win32;

namespace DVDVideoSoft.Utils
{
    public class Regedit
    {
        private static RegistryKey Root(bool localMachine)
        {
            return localMachine ? Registry.LocalMachine : Registry.CurrentUser;
        }

        public static void WriteValue(bool localMachine, string key, string name, object value)
        {
            using (RegistryKey k = Root(localMachine).CreateSubKey(key))
                k.SetValue(name, value);
        }
    }
}
