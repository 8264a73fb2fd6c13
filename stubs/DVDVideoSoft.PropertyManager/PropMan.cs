// Stand-in for DVDVideoSoft.PropertyManager.PropMan: the fixed properties a program is shipped with (its title,
// slot counts, menu lists), by name; a name it does not have gives null.
using System.Collections.Generic;

namespace DVDVideoSoft.PropertyManager
{
    public class PropMan
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public string this[string name]
        {
            get { return GetObject(name) as string; }
            set { properties[name] = value; }
        }

        public bool ContainsKey(string name)
        {
            return properties.ContainsKey(name);
        }

        public object GetObject(string name)
        {
            object value;
            properties.TryGetValue(name, out value);
            return value;
        }
    }
}
