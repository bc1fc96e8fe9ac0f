// The host's part, as BepInEx and Unity play it: load the mods and the plug-in, register them in
// Chainloader.PluginInfos, add each to a GameObject (Awake), run frames, and destroy them (OnDestroy).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using BepInEx.Bootstrap;
using UnityEngine;

public static class Host
{
    static readonly List<GameObject> loaded = new List<GameObject>();

    public static ScrapDisplayPlugin Plugin { get; private set; }

    // The warnings and errors logged while the host started.
    public static List<string> StartWarnings { get; } = new List<string>();

    // Loads the stand-in mods, then the plug-in, once for the process.
    public static ScrapDisplayPlugin Start(string configFolder = null)
    {
        if (Plugin != null) return Plugin;
        Paths.ConfigPath = configFolder ?? Path.Combine(AppContext.BaseDirectory, "BepInEx", "config");
        EventHandler<BepInEx.Logging.LogEventArgs> record = (sender, args) =>
        {
            if (args.Level <= BepInEx.Logging.LogLevel.Warning) StartWarnings.Add(args.Data.ToString());
        };
        BepInEx.Logging.ManualLogSource.Logged += record;
        Assembly mods = Assembly.Load("Mods");
        foreach (Type type in mods.GetTypes().Where(type => type.IsSubclassOf(typeof(BaseUnityPlugin)) && type.GetCustomAttribute<BepInPlugin>() != null))
            Load(type);
        Plugin = (ScrapDisplayPlugin)Load(typeof(ScrapDisplayPlugin));
        BepInEx.Logging.ManualLogSource.Logged -= record;
        return Plugin;
    }

    static BaseUnityPlugin Load(Type type)
    {
        var holder = new GameObject(type.Name);
        loaded.Add(holder);
        var plugin = (BaseUnityPlugin)holder.AddComponent(type);
        Chainloader.PluginInfos[plugin.Info.Metadata.GUID] = plugin.Info;
        return plugin;
    }

    // One frame of Unity's player loop: the clock moves on and every active behaviour gets Update.
    public static void Frame(float deltaTime = 1f / 60f)
    {
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
            if (behaviour.enabled)
                behaviour.GetType().GetMethod("Update", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(behaviour, null);
    }

    public static void Stop()
    {
        foreach (GameObject holder in loaded) UnityEngine.Object.Destroy(holder);
        loaded.Clear();
        Plugin = null;
    }
}
