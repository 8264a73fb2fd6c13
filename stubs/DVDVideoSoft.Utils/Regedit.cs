// Stand-in for DVDVideoSoft.Utils.Regedit: values under a key of the registry (Mono keeps it in files under
// ~/.mono/registry). An open key also reads stored settings for PropsProvider.
using System;
using Microsoft.Win32;

namespace DVDVideoSoft.Utils
{
    public class Regedit : IPropsReader
    {
        public enum HKEY
        {
            HKEY_CURRENT_USER,
            HKEY_LOCAL_MACHINE
        }

        private readonly HKEY hkey;
        private readonly string keyName;
        private RegistryKey key;

        public Regedit(string keyName) : this(HKEY.HKEY_CURRENT_USER, keyName, false)
        {
        }

        public Regedit(HKEY hkey, string keyName, bool writable)
        {
            this.hkey = hkey;
            this.keyName = keyName;
            if (writable)
                Open(true);
        }

        private static RegistryKey Root(bool localMachine)
        {
            return localMachine ? Registry.LocalMachine : Registry.CurrentUser;
        }

        // Opens the key, creating it when writable; false when it is missing.
        public bool Open(bool writable)
        {
            key?.Close();
            RegistryKey root = Root(hkey == HKEY.HKEY_LOCAL_MACHINE);
            key = writable ? root.CreateSubKey(keyName) : root.OpenSubKey(keyName, false);
            return key != null;
        }

        public bool IsValueExists(string name)
        {
            return key != null && key.GetValue(name) != null;
        }

        public void SetValue(string name, object value)
        {
            if (key == null)
                Open(true);
            key.SetValue(name, value);
            key.Flush();
        }

        public void DeleteValue(string name, bool throwOnMissingValue)
        {
            if (key == null)
                Open(true);
            key.DeleteValue(name, throwOnMissingValue);
            key.Flush();
        }

        public bool TryRead(string name, out object value)
        {
            if (key == null)
                Open(false);
            value = key?.GetValue(name);
            return value != null;
        }

        public static void WriteValue(bool localMachine, string key, string name, object value)
        {
            using (RegistryKey k = Root(localMachine).CreateSubKey(key))
                k.SetValue(name, value);
        }

        public static string ReadString(bool localMachine, string key, string name, string defaultValue)
        {
            using (RegistryKey k = Root(localMachine).OpenSubKey(key, false))
            {
                object value = k?.GetValue(name);
                return value == null ? defaultValue : Convert.ToString(value);
            }
        }

        public static int ReadInt(bool localMachine, string key, string name, int defaultValue)
        {
            int result;
            return int.TryParse(ReadString(localMachine, key, name, null), out result) ? result : defaultValue;
        }
    }
}
