// Stand-in for DVDVideoSoft.Utils.PropsProvider: named settings in memory. Keys registered with addStorableValue
// take their stored value from the reader (Regedit) and are written back by WriteStorableValues;
// new PropsProvider(null) is a plain in-memory one.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace DVDVideoSoft.Utils
{
    public class PropsProvider : IPropsSaveToHelper
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly List<string> storableKeys = new List<string>();
        private readonly IPropsReader reader;

        public PropsProvider(IPropsReader reader)
        {
            this.reader = reader;
        }

        public IList<string> StorableKeys
        {
            get { lock (values) return storableKeys.ToArray(); }
        }

        // The stored value wins over the default; a key already set keeps its value.
        public void addStorableValue(string key, object defaultValue)
        {
            lock (values)
            {
                if (!storableKeys.Contains(key))
                    storableKeys.Add(key);
                if (values.ContainsKey(key))
                    return;
                object stored;
                if (reader != null && reader.TryRead(key, out stored))
                {
                    try
                    {
                        values[key] = defaultValue == null ? stored : ConvertTo(stored, defaultValue.GetType());
                        return;
                    }
                    catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
                    {
                    }
                }
                values[key] = defaultValue;
            }
        }

        // Writes every storable key to the open key (int as a number, everything else as text).
        public void WriteStorableValues(Regedit target)
        {
            lock (values)
            {
                foreach (string key in storableKeys)
                {
                    object value;
                    if (values.TryGetValue(key, out value) && value != null)
                        target.SetValue(key, value is int ? value : Convert.ToString(value, CultureInfo.InvariantCulture));
                }
            }
        }

        public bool containsKey(string key)
        {
            lock (values)
                return values.ContainsKey(key);
        }

        public void set(string key, object value)
        {
            lock (values)
                values[key] = value;
        }

        public T get<T>(string key, T defaultValue = default(T))
        {
            object value;
            lock (values)
            {
                if (!values.TryGetValue(key, out value) || value == null)
                    return defaultValue;
            }
            try
            {
                return (T)ConvertTo(value, typeof(T));
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
            {
                return defaultValue;
            }
        }

        public T Get<T>(string key, T defaultValue)
        {
            return get(key, defaultValue);
        }

        public bool getBool(string key) => get(key, false);
        public int getInt(string key) => get(key, 0);
        public string getString(string key) => get(key, "");

        public string getAsString(string key)
        {
            object value;
            lock (values)
                values.TryGetValue(key, out value);
            return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static object ConvertTo(object value, Type type)
        {
            if (type.IsInstanceOfType(value))
                return value;
            if (type == typeof(bool))
                return value is string s ? FormattingFunctions.IsTrueValue(s) : Convert.ToBoolean(value, CultureInfo.InvariantCulture);
            if (type.IsEnum)
                return value is string e ? Enum.Parse(type, e) : Enum.ToObject(type, value);
            if (value is Enum)
                value = Convert.ToInt64(value, CultureInfo.InvariantCulture);
            if (value is bool b && type != typeof(string))
                value = b ? 1 : 0;
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
