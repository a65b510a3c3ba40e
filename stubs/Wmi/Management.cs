// Stands in for WMI (System.Management) and the machine's network adapters, which Mono does not implement.
// The adapters are read from adapters.json beside the exe at each query; each method does its work on
// that file, so a change shows in the next query and survives a restart. Each adapter carries the
// properties of both Win32_NetworkAdapterConfiguration and Win32_NetworkAdapter.
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementBaseObject
    {
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase)
        {
            { "GatewayCostMetric", typeof(ushort[]) },
            { "IPConnectionMetric", typeof(uint) },
            { "NetConnectionStatus", typeof(ushort) },
        };

        internal readonly JObject Properties;

        internal ManagementBaseObject(JObject properties)
        {
            Properties = properties;
        }

        /// <summary>A property by its name, without regard to case, as in WMI.</summary>
        public object this[string propertyName]
        {
            get
            {
                // A property the adapter lacks gives null here, where WMI throws a
                // ManagementException for an unknown property name.
                JToken value = Properties.GetValue(propertyName, StringComparison.OrdinalIgnoreCase);
                if (value == null || value.Type == JTokenType.Null)
                {
                    return null;
                }
                Type type;
                if (types.TryGetValue(propertyName, out type))
                {
                    return value.ToObject(type);
                }
                return value is JArray ? value.ToObject<string[]>() : ((JValue)value).Value;
            }
            set
            {
                Properties[propertyName] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
            }
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        private readonly int index;

        internal ManagementObject(JObject properties, int index) : base(properties)
        {
            this.index = index;
        }

        public ManagementBaseObject GetMethodParameters(string methodName)
        {
            // Gives an empty parameter object for any method name, where WMI returns the input
            // parameters declared for that method.
            return new ManagementBaseObject(new JObject());
        }

        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, InvokeMethodOptions options)
        {
            JArray adapters = Adapters.Read();
            var adapter = (JObject)adapters[index];
            JObject parameters = inParameters == null ? new JObject() : inParameters.Properties;
            switch (methodName)
            {
                case "EnableStatic":
                    adapter["IPAddress"] = parameters["IPAddress"];
                    adapter["IPSubnet"] = parameters["SubnetMask"];
                    adapter["DHCPEnabled"] = false;
                    break;
                case "SetGateways":
                    adapter["DefaultIPGateway"] = parameters["DefaultIPGateway"];
                    adapter["GatewayCostMetric"] = parameters["GatewayCostMetric"];
                    break;
                case "SetDNSServerSearchOrder":
                    adapter["DNSServerSearchOrder"] = parameters["DNSServerSearchOrder"];
                    break;
                case "EnableDHCP":
                    adapter["DHCPEnabled"] = true;
                    break;
                case "Enable":
                case "Disable":
                    bool enable = methodName == "Enable";
                    adapter["NetEnabled"] = enable;
                    adapter["IPEnabled"] = enable;
                    adapter["NetConnectionStatus"] = enable ? 2 : 0;
                    break;
            }
            Adapters.Write(adapters);
            // Every call reports ReturnValue 0, even for a method name the switch does not handle,
            // and nothing on the machine changes; only adapters.json is rewritten.
            return new ManagementBaseObject(new JObject { { "ReturnValue", 0 } });
        }

        public object InvokeMethod(string methodName, object[] args)
        {
            // args is ignored here, unlike WMI, which passes them to the method.
            return InvokeMethod(methodName, null, null)["ReturnValue"];
        }
    }

    public class InvokeMethodOptions { }

    public class ManagementObjectCollection : IEnumerable<ManagementBaseObject>
    {
        private readonly List<ManagementBaseObject> objects;

        internal ManagementObjectCollection(IEnumerable<ManagementBaseObject> objects)
        {
            this.objects = objects.ToList();
        }

        public IEnumerator<ManagementBaseObject> GetEnumerator()
        {
            return objects.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ManagementClass
    {
        /// <summary>
        /// The path is ignored: every class yields the adapters from adapters.json.
        /// </summary>
        public ManagementClass(string path) { }

        public ManagementObjectCollection GetInstances()
        {
            return Adapters.Select(adapter => true);
        }
    }

    public class ManagementObjectSearcher
    {
        private readonly string query;

        public ManagementObjectSearcher(string queryString)
        {
            query = queryString;
        }

        /// <summary>Runs "SELECT * FROM class", with an optional "WHERE property = value" or "!=".</summary>
        public ManagementObjectCollection Get()
        {
            // Only this subset of WQL is understood: the class name is not checked, and only a
            // bare word literal is accepted, with no quotes, AND or OR.
            Match match = Regex.Match(query, @"^\s*select\s+\*\s+from\s+\w+(?:\s+where\s+(\w+)\s*(!?=)\s*(\w+))?\s*$", RegexOptions.IgnoreCase);
            if (!match.Success)
            {
                throw new ArgumentException("Invalid query: " + query);
            }
            if (!match.Groups[1].Success)
            {
                return Adapters.Select(adapter => true);
            }
            object value = Literal(match.Groups[3].Value);
            bool equal = match.Groups[2].Value == "=";
            return Adapters.Select(adapter => Equals(adapter[match.Groups[1].Value], value) == equal);
        }

        private static object Literal(string value)
        {
            switch (value.ToLowerInvariant())
            {
                case "null": return null;
                case "1": case "true": return true;
                case "0": case "false": return false;
                default: return value;
            }
        }
    }

    internal static class Adapters
    {
        private static string FilePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "adapters.json"); }
        }

        public static JArray Read()
        {
            return JArray.Parse(File.ReadAllText(FilePath));
        }

        public static void Write(JArray adapters)
        {
            File.WriteAllText(FilePath, adapters.ToString());
        }

        public static ManagementObjectCollection Select(Func<ManagementBaseObject, bool> where)
        {
            return new ManagementObjectCollection(Read().Select((adapter, i) => new ManagementObject((JObject)adapter, i)).Where(where));
        }
    }
}
