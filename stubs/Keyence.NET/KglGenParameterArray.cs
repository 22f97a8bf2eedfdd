using System.Xml.Linq;

// Stand-in for Keyence.NET's KglGenParameterArray: the GenICam features of a connected camera, by name.
// Integer features read back as long, as the vendor's wrapper gives them.
namespace Keyence.NET
{
    public class KglGenParameterArray
    {
        private readonly Dictionary<string, object> _values;

        internal KglGenParameterArray(Dictionary<string, object> values)
        {
            _values = values;
        }

        /// <summary>
        /// Reading a feature the camera does not have throws <see cref="KglResultException"/>.
        /// </summary>
        public object this[string name]
        {
            get
            {
                lock (_values)
                {
                    if (!_values.TryGetValue(name, out var value))
                        ThrowIf.NotSuccess(KglResult.KGL_NOT_FOUND);
                    return value;
                }
            }
            set
            {
                lock (_values)
                    _values[name] = value is IConvertible c && c.GetTypeCode() is >= TypeCode.SByte and <= TypeCode.UInt64 ? c.ToInt64(null) : value;
            }
        }

        internal object GetValueOrDefault(string name)
        {
            lock (_values)
                return _values.GetValueOrDefault(name);
        }

        /// <summary>
        /// Sets every feature of a parameter file (<c>&lt;Parameter Name="…" Value="…"/&gt;</c> elements);
        /// numbers and true/false are stored as such.
        /// </summary>
        internal void Import(string path)
        {
            foreach (var element in XDocument.Load(path).Descendants("Parameter"))
            {
                var text = (string)element.Attribute("Value");
                this[(string)element.Attribute("Name")] = long.TryParse(text, out var number) ? number : bool.TryParse(text, out var flag) ? flag : text;
            }
        }
    }
}
