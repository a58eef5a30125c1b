// Stand-in for UnityEngine's Resources and TextAsset: what the host registered for a path, else a
// TextAsset read from a file shipped under <app folder>/Resources/ (.xml, .txt, .json or .bytes).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }

        internal TextAsset(byte[] bytes, string name) { data = bytes; objectName = name; }

        // Decoded as UTF-8 unless a byte order mark says otherwise; the mark itself is not part of the text.
        public string text
        {
            get { using (StreamReader r = new StreamReader(new MemoryStream(data), Encoding.UTF8, true)) return r.ReadToEnd(); }
        }
        public byte[] bytes { get { return data; } }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static readonly string[] extensions = { ".xml", ".txt", ".json", ".bytes" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (registered.TryGetValue(path, out asset) && asset && systemTypeInstance.IsInstanceOfType(asset)) return asset;
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            foreach (string ext in extensions)
                if (File.Exists(basePath + ext)) return new TextAsset(File.ReadAllBytes(basePath + ext), Path.GetFileName(path));
            return null;
        }
    }
}
