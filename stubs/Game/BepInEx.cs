// Stand-in for BepInEx: the plug-in base class with its logger and config file, the two
// attributes, and the chainloader's table of loaded plug-ins that a host fills in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BepInPlugin : Attribute
    {
        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }
        public BepInPlugin(string GUID, string Name, string Version) { this.GUID = GUID; this.Name = Name; this.Version = Version; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class BepInDependency : Attribute
    {
        [Flags]
        public enum DependencyFlags { HardDependency = 1, SoftDependency = 2 }
        public string DependencyGUID { get; }
        public DependencyFlags Flags { get; }
        public BepInDependency(string DependencyGUID, DependencyFlags Flags = DependencyFlags.HardDependency) { this.DependencyGUID = DependencyGUID; this.Flags = Flags; }
    }

    public sealed class PluginInfo
    {
        public BepInPlugin Metadata { get; internal set; }
        public BaseUnityPlugin Instance { get; internal set; }
        public PluginInfo(BepInPlugin metadata, BaseUnityPlugin instance) { Metadata = metadata; Instance = instance; }
    }

    public static class Paths
    {
        public static string ConfigPath = Path.Combine("BepInEx", "config");
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            // A class without BepInPlugin gets its type name as log source and config file name
            // here, whereas BepInEx throws when such a plug-in is created.
            BepInPlugin metadata = (BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin));
            Info = new PluginInfo(metadata, this);
            Logger = new ManualLogSource(metadata?.Name ?? GetType().Name);
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath, (metadata?.GUID ?? GetType().Name) + ".cfg"));
        }

        public PluginInfo Info { get; }
        protected ManualLogSource Logger { get; }
        public ConfigFile Config { get; }
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        public static Dictionary<string, PluginInfo> PluginInfos { get; } = new Dictionary<string, PluginInfo>();
    }
}

namespace BepInEx.Logging
{
    /// <summary>
    /// Only three levels exist here; BepInEx's LogLevel also has None, Fatal, Message, Debug and
    /// All.
    /// </summary>
    public enum LogLevel { Error = 2, Warning = 4, Info = 16 }

    public sealed class LogEventArgs : EventArgs
    {
        public LogLevel Level { get; }
        public object Data { get; }
        public ManualLogSource Source { get; }
        public LogEventArgs(object data, LogLevel level, ManualLogSource source) { Data = data; Level = level; Source = source; }
        public override string ToString() => $"[{Level,-7}:{Source.SourceName,10}] {Data}";
    }

    public sealed class ManualLogSource
    {
        public static event EventHandler<LogEventArgs> Logged;
        public string SourceName { get; }
        public event EventHandler<LogEventArgs> LogEvent;
        public ManualLogSource(string sourceName) { SourceName = sourceName; }

        public void Log(LogLevel level, object data)
        {
            var args = new LogEventArgs(data, level, this);
            LogEvent?.Invoke(this, args);
            Logged?.Invoke(this, args);
            // Every message also goes to standard error here, whereas BepInEx writes output only
            // through its registered log listeners.
            Console.Error.WriteLine(args);
        }
        public void LogInfo(object data) => Log(LogLevel.Info, data);
        public void LogWarning(object data) => Log(LogLevel.Warning, data);
        public void LogError(object data) => Log(LogLevel.Error, data);
    }
}

namespace BepInEx.Configuration
{
    interface IConfigEntry
    {
        string Section { get; }
        string Key { get; }
        string Description { get; }
        string Text { get; }
    }

    public sealed class ConfigEntry<T> : IConfigEntry
    {
        readonly ConfigFile file;
        T value;
        internal ConfigEntry(ConfigFile file, string section, string key, T value, string description)
        {
            this.file = file; Section = section; Key = key; this.value = value; Description = description;
        }
        public string Section { get; }
        public string Key { get; }
        public string Description { get; }
        public T Value
        {
            get => value;
            // Each set rewrites the file even when the value is unchanged, and no SettingChanged
            // event is raised, unlike BepInEx's ConfigEntry.
            set { this.value = value; file.Save(); }
        }
        string IConfigEntry.Text => value is bool flag ? (flag ? "true" : "false") : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
    }

    // Keeps the settings in a .cfg file in BepInEx's format: [Section], "## description", Key = value.
    public sealed class ConfigFile
    {
        readonly List<IConfigEntry> entries = new List<IConfigEntry>();
        readonly Dictionary<string, string> stored = new Dictionary<string, string>();
        public string ConfigFilePath { get; }

        public ConfigFile(string path)
        {
            ConfigFilePath = path;
            if (!File.Exists(path)) return;
            string section = "";
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]")) section = line.Substring(1, line.Length - 2);
                else if (line.Length > 0 && !line.StartsWith("#") && line.Contains("="))
                {
                    int equals = line.IndexOf('=');
                    stored[section + "." + line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
                }
            }
        }

        /// <summary>
        /// Binding the same section and key twice adds a second entry here, so the key is written
        /// twice; BepInEx returns the entry already bound.
        /// </summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            T value = stored.TryGetValue(section + "." + key, out string text)
                ? (T)Convert.ChangeType(text, typeof(T), System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
            var entry = new ConfigEntry<T>(this, section, key, value, description);
            entries.Add(entry);
            Save();
            return entry;
        }

        internal void Save()
        {
            var lines = new List<string>();
            foreach (IGrouping<string, IConfigEntry> group in entries.GroupBy(entry => entry.Section))
            {
                lines.Add("[" + group.Key + "]");
                lines.Add("");
                foreach (IConfigEntry entry in group)
                {
                    lines.Add("## " + entry.Description);
                    lines.Add(entry.Key + " = " + entry.Text);
                    lines.Add("");
                }
            }
            string folder = Path.GetDirectoryName(ConfigFilePath);
            if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
            File.WriteAllLines(ConfigFilePath, lines);
        }
    }
}
