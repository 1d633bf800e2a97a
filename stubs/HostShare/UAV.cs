// Stand-in for the host's UAV list and UObject tables.
using System.Collections.Generic;
using Component.UObject;

namespace HostShare.UAV
{
    public class UAVItem
    {
        public Component.TPLink.TPLink? Link { get; set; }
        public UObjectAdmin Admin { get; } = new();
    }
}

namespace Component.UAV
{
    public class UAVAdmin
    {
        public HostShare.UAV.UAVItem? CurrUAV { get; set; }
        public List<HostShare.UAV.UAVItem> Items { get; } = new();
    }
}

namespace Component.UObject
{
    /// <summary>The UAV's named UObjects, each made on first use.</summary>
    public class UObjectAdmin
    {
        private readonly Dictionary<string, UObject> _objects = new();

        public UObject this[string name]
        {
            get
            {
                lock (_objects)
                {
                    if (!_objects.TryGetValue(name, out var obj)) _objects[name] = obj = new UObject();
                    return obj;
                }
            }
        }
    }

    /// <summary>An object of named field values.</summary>
    public class UObject
    {
        private readonly Dictionary<string, object> _fields = new();

        public object this[string field]
        {
            get { lock (_fields) return _fields[field]; }
            set { lock (_fields) _fields[field] = value; }
        }
    }
}
