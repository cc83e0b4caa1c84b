// Stand-in for the connector's configuration (be.ehealth.technicalconnector.config): a Java properties file named
// by setConfigLocation, values set in memory on top of it, ${key} expanded from other keys when read.
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace be.ehealth.technicalconnector.config
{
    public static class ConfigFactory
    {
        private static string _location;
        private static ConfigValidator _config;

        public static void setConfigLocation(string aLocation)
        {
            _location = aLocation;
            _config = null;
        }

        public static string getConfigLocation() => _location;

        public static ConfigValidator getConfigValidator(java.util.List aExpectedProps) => getConfigValidator();

        public static ConfigValidator getConfigValidator() => _config ?? (_config = new ConfigValidator(_location));
    }

    /// <summary>The configuration in force; it is its own getConfig().</summary>
    public class ConfigValidator : Configuration
    {
        public ConfigValidator(string aLocation) : base(aLocation) { }
        public Configuration getConfig() => this;
    }

    public class Configuration
    {
        private readonly string _location;
        private readonly Dictionary<string, string> _file = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _set = new Dictionary<string, string>();

        public Configuration(string aLocation)
        {
            _location = aLocation;
            reload();
        }

        public void setProperty(string aKey, string aValue) => _set[aKey] = aValue;

        public string getProperty(string aKey) => getProperty(aKey, null);

        public string getProperty(string aKey, string aDefault)
        {
            if (!_set.TryGetValue(aKey, out var value) && !_file.TryGetValue(aKey, out value))
                return aDefault;
            return Regex.Replace(value, @"\$\{([^}]+)\}", m => getProperty(m.Groups[1].Value, m.Value));
        }

        /// <summary>Reads the properties file again; values set in memory stay on top of it.</summary>
        public void reload()
        {
            _file.Clear();
            if (_location == null || !File.Exists(_location))
                return;
            foreach (var raw in File.ReadAllLines(_location))
            {
                var line = raw.Trim();
                var split = line.IndexOfAny(new[] { '=', ':' });
                if (line.Length == 0 || line[0] == '#' || line[0] == '!' || split < 0)
                    continue;
                _file[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
            }
        }
    }
}
