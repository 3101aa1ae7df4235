// Stand-in for Easy Save 2's ES2 static save API (plugin not available here).
// Each save file is a JSON object under Application.persistentDataPath: "&tag=X" entries are its keys,
// a save without a tag replaces the whole file with a single entry under the key "".
// Query settings (encrypt, password, ...) in the identifier are ignored.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using ES2Types;

public static class ES2
{
    public static void Save<T>(T param, string identifier) => Put(identifier, JsonSerializer.SerializeToNode(param, ValueWriter.Options));
    public static void Save<T>(T[] param, string identifier) => Put(identifier, JsonSerializer.SerializeToNode(param, ValueWriter.Options));
    public static void Save<TKey, TValue>(Dictionary<TKey, TValue> param, string identifier) => Put(identifier, JsonSerializer.SerializeToNode(param, ValueWriter.Options));

    public static T Load<T>(string identifier) => Get(identifier).Deserialize<T>(ValueWriter.Options);
    public static T[] LoadArray<T>(string identifier) => Get(identifier).Deserialize<T[]>(ValueWriter.Options);
    public static Dictionary<TKey, TValue> LoadDictionary<TKey, TValue>(string identifier) => Get(identifier).Deserialize<Dictionary<TKey, TValue>>(ValueWriter.Options);

    /// <summary>With a tag: that entry exists. Without: the file exists.</summary>
    public static bool Exists(string identifier)
    {
        var (path, tag) = Parse(identifier);
        if (!File.Exists(path)) return false;
        return tag == null || Read(path).ContainsKey(tag);
    }

    /// <summary>With a tag: removes that entry. Without: removes the file.</summary>
    public static void Delete(string identifier)
    {
        var (path, tag) = Parse(identifier);
        if (!File.Exists(path)) return;
        if (tag == null) { File.Delete(path); return; }
        var map = Read(path);
        if (map.Remove(tag)) Write(path, map);
    }

    /// <summary>The whole file's bytes.</summary>
    public static byte[] LoadRaw(string identifier) => File.ReadAllBytes(Parse(identifier).path);

    public static void SaveRaw(byte[] bytes, string identifier)
    {
        string path = Parse(identifier).path;
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, bytes);
    }

    static void Put(string identifier, JsonNode value)
    {
        var (path, tag) = Parse(identifier);
        var map = tag != null && File.Exists(path) ? Read(path) : new JsonObject();
        map[tag ?? ""] = value;
        Write(path, map);
    }

    static JsonNode Get(string identifier)
    {
        var (path, tag) = Parse(identifier);
        if (!File.Exists(path)) throw new FileNotFoundException("ES2: no save file for " + identifier, path);
        if (!Read(path).TryGetPropertyValue(tag ?? "", out JsonNode node))
            throw new KeyNotFoundException("ES2: no entry \"" + tag + "\" in " + Path.GetFileName(path));
        return node;
    }

    static JsonObject Read(string path) => (JsonObject)JsonNode.Parse(File.ReadAllBytes(path));

    static void Write(string path, JsonObject map)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, map.ToJsonString(), new UTF8Encoding(false));
    }

    /// <summary>"file?setting=..&amp;tag=name" → full file path and tag (null when none).</summary>
    static (string path, string tag) Parse(string identifier)
    {
        int cut = identifier.IndexOfAny(new[] { '?', '&' });
        string file = cut < 0 ? identifier : identifier.Substring(0, cut);
        string tag = null;
        if (cut >= 0)
            foreach (string part in identifier.Substring(cut + 1).Split('&'))
                if (part.StartsWith("tag=", StringComparison.Ordinal)) tag = part.Substring(4);
        return (Path.Combine(UnityEngine.Application.persistentDataPath, file), tag);
    }
}
