// Stand-in for the Unity engine's Resources and TextAsset (headless, for running the game's scripts off-engine).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal TextAsset(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public byte[] bytes { get; }
        public string text => new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true).ReadToEnd();
        public override string ToString() => text;
    }

    // Reads text assets from RootPath (the project's src/Resources unless the host sets another
    // folder); a path loads the same asset every time until Engine.Reset.
    public static class Resources
    {
        private static readonly string[] Extensions = { ".txt", ".json", ".bytes", ".csv", ".xml" };
        private static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
        private static string s_RootPath;

        static Resources()
        {
            Engine.Resetting += s_Loaded.Clear;
        }

        public static string RootPath
        {
            get
            {
                for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); s_RootPath == null && dir != null; dir = dir.Parent)
                {
                    string candidate = Path.Combine(dir.FullName, "src", "Resources");
                    if (Directory.Exists(candidate))
                    {
                        s_RootPath = candidate;
                    }
                }
                return s_RootPath;
            }
            set
            {
                s_RootPath = value;
                s_Loaded.Clear();
            }
        }

        public static Object Load(string path) => Load<Object>(path);

        /// <summary>
        /// Only text files load, always as TextAsset, so any other T gives null here, unlike Unity,
        /// whose Resources also load textures, prefabs and other assets.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (!s_Loaded.TryGetValue(path, out Object asset))
            {
                foreach (string ext in Extensions)
                {
                    string file = Path.Combine(RootPath ?? "", path + ext);
                    if (asset == null && File.Exists(file))
                    {
                        asset = new TextAsset(File.ReadAllBytes(file));
                        asset.name = Path.GetFileName(path);
                        s_Loaded[path] = asset;
                    }
                }
            }
            return asset as T;
        }
    }
}
