// Stand-in for Unity (UnityEngine core): Resources.Load - prefabs the host defines, else files of the Resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            GameObject prefab = Engine.PrefabAt(path);
            if (prefab != null && systemTypeInstance.IsInstanceOfType(prefab))
            {
                return prefab;
            }
            string file = FindFile(path);
            if (file == null)
            {
                return null;
            }
            string key = file + "|" + systemTypeInstance.FullName;
            if (!cache.TryGetValue(key, out Object asset))
            {
                asset = LoadFile(file, systemTypeInstance);
                if (asset != null)
                {
                    asset.name = Path.GetFileNameWithoutExtension(file);
                }
                cache[key] = asset;
            }
            return asset != null && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        private static string FindFile(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            string[] parts = path.Replace('\\', '/').Trim('/').Split('/');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                if (!Directory.Exists(dir))
                {
                    return null;
                }
                dir = Array.Find(Directory.GetDirectories(dir), d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
                if (dir == null)
                {
                    return null;
                }
            }
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string[] files = Directory.GetFiles(dir);
            Array.Sort(files, StringComparer.Ordinal);
            return Array.Find(files, f => !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)
                && string.Equals(Path.GetFileNameWithoutExtension(f), parts[parts.Length - 1], StringComparison.OrdinalIgnoreCase));
        }

        private static Object LoadFile(string file, Type type)
        {
            string extension = Path.GetExtension(file).ToLowerInvariant();
            if (type != typeof(TextAsset) && extension == ".json")
            {
                string json = File.ReadAllText(file);
                // A .json file requested as anything but TextAsset becomes a ScriptableObject
                // filled by JsonUtility, typed by the requested type or by the m_Script entry,
                // while Unity loads a .json file in Resources only as a TextAsset.
                Type assetType = typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject) ? type : ScriptType(json);
                if (assetType != null)
                {
                    ScriptableObject asset = (ScriptableObject)Activator.CreateInstance(assetType, true);
                    JsonUtility.FromJsonOverwrite(json, asset);
                    SetSprites(json, asset);
                    return asset;
                }
            }
            if (type != typeof(TextAsset) && (extension == ".png" || extension == ".jpg"))
            {
                // The image's pixels are never read: the result is a 0x0 texture or a blank
                // sprite, while Unity returns the imported image as a texture or sprite.
                return type == typeof(Sprite) ? new Sprite("") : new Texture2D(0, 0);
            }
            return new TextAsset(File.ReadAllBytes(file));
        }

        // A sprite field given by name in the asset's JSON gets a blank placeholder sprite of that name.
        private static void SetSprites(string json, ScriptableObject asset)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                foreach (JsonProperty member in document.RootElement.EnumerateObject())
                {
                    System.Reflection.FieldInfo field = asset.GetType().GetField(member.Name);
                    if (field != null && field.FieldType == typeof(Sprite) && member.Value.ValueKind == JsonValueKind.String)
                    {
                        field.SetValue(asset, new Sprite(member.Value.GetString()));
                    }
                }
            }
        }

        private static Type ScriptType(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                if (!document.RootElement.TryGetProperty("m_Script", out JsonElement script))
                {
                    return null;
                }
                string name = script.GetString();
                foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type type = assembly.GetType(name);
                    if (type != null && typeof(ScriptableObject).IsAssignableFrom(type))
                    {
                        return type;
                    }
                }
                return null;
            }
        }
    }
}
