// Stand-in for the Unity engine (not Unity's code): assets, saves and downloads. Resources read from
// the Resources folder beside the program, PlayerPrefs kept in a file, textures that know their size
// and encode a blank PNG, WWW fetching file:// and http:// for real, and asset bundles that are zips.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// The format and mipmap arguments are ignored and no pixels are stored; a Unity texture
        /// keeps its format and holds pixel data.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Nothing is rendered, so the pixels stay blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        /// <summary>A valid PNG of the texture's size with blank (black) pixels.</summary>
        public byte[] EncodeToPNG()
        {
            MemoryStream idat = new MemoryStream();
            using (ZLibStream z = new ZLibStream(idat, CompressionLevel.Fastest, true))
                z.Write(new byte[(width * 3 + 1) * height]);
            byte[] header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8;
            header[9] = 2;
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", idat.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] body = new byte[4 + data.Length], word = new byte[4];
            Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
            data.CopyTo(body, 4);
            BinaryPrimitives.WriteInt32BigEndian(word, data.Length);
            png.Write(word);
            png.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            BinaryPrimitives.WriteUInt32BigEndian(word, ~crc);
            png.Write(word);
        }

        /// <summary>Reads the size from a PNG's header.</summary>
        internal static Texture2D FromPng(byte[] png)
        {
            return new Texture2D(BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)), TextureFormat.RGB24, false);
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        /// <summary>
        /// The depth argument is ignored here; in Unity it sets the bits of the depth buffer.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public static class Resources
    {
        /// <summary>Loads "path.png" as a Texture2D or "path.txt"/"path.json" as a TextAsset.</summary>
        public static Object Load(string path, Type type)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
            {
                Object asset = FromFile(Path.GetFileName(file), File.ReadAllBytes(file));
                if (type.IsInstanceOfType(asset)) return asset;
            }
            return null;
        }

        internal static Object FromFile(string fileName, byte[] data)
        {
            string ext = Path.GetExtension(fileName);
            Object asset = ext == ".png" ? Texture2D.FromPng(data) : ext == ".txt" || ext == ".json" ? new TextAsset { text = Encoding.UTF8.GetString(data) } : null;
            if (asset != null) asset.name = Path.GetFileNameWithoutExtension(fileName);
            return asset;
        }
    }

    /// <summary>The stand-in's bundle format is a zip whose entries load by name.</summary>
    public class AssetBundle : Object
    {
        readonly byte[] m_Zip;

        internal AssetBundle(byte[] zip) { m_Zip = zip; }

        public static AssetBundle CreateFromFile(string path)
        {
            return File.Exists(path) ? new AssetBundle(File.ReadAllBytes(path)) : null;
        }

        public Object Load(string name, Type type)
        {
            using (ZipArchive zip = new ZipArchive(new MemoryStream(m_Zip)))
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    if (Path.GetFileNameWithoutExtension(entry.Name) != name) continue;
                    MemoryStream data = new MemoryStream();
                    using (Stream s = entry.Open()) s.CopyTo(data);
                    Object asset = Resources.FromFile(entry.Name, data.ToArray());
                    if (type.IsInstanceOfType(asset)) return asset;
                }
            return null;
        }

        /// <summary>
        /// Does nothing here; in Unity it frees the bundle, and with true also the objects loaded
        /// from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    /// <summary>Fetches file:// and http:// addresses for real; a coroutine that yields it waits until it is done.</summary>
    public class WWW
    {
        readonly Task<byte[]> m_Fetch;

        public WWW(string url)
        {
            m_Fetch = url.StartsWith("file://") ? ReadFile(new Uri(url).LocalPath) : new HttpClient().GetByteArrayAsync(url);
        }

        /// <summary>A file on this machine is read at once.</summary>
        static Task<byte[]> ReadFile(string path)
        {
            try
            {
                return Task.FromResult(File.ReadAllBytes(path));
            }
            catch (Exception e)
            {
                return Task.FromException<byte[]>(e);
            }
        }

        public bool isDone { get { return m_Fetch.IsCompleted; } }

        /// <summary>A frame that waits on a download lasts up to its time for real.</summary>
        internal bool WaitFor(float seconds)
        {
            return ((IAsyncResult)m_Fetch).AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(seconds));
        }
        /// <summary>
        /// Only 0 or 1 here; in Unity the value rises between them as the data arrives.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { return isDone && !m_Fetch.IsCompletedSuccessfully ? m_Fetch.Exception.GetBaseException().Message : null; } }
        public byte[] bytes { get { return isDone && m_Fetch.IsCompletedSuccessfully ? m_Fetch.Result : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public AssetBundle assetBundle { get { return new AssetBundle(bytes); } }
    }

    /// <summary>Kept in a file under Application.persistentDataPath, so progress survives a restart.</summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store s_Store;
        static string s_File;

        static Store Prefs
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (file != s_File)
                {
                    s_File = file;
                    s_Store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
                }
                return s_Store;
            }
        }

        static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(s_File, JsonSerializer.Serialize(s_Store));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return Prefs.ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Prefs.strings.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static bool HasKey(string key) { return Prefs.ints.ContainsKey(key) || Prefs.strings.ContainsKey(key); }

        /// <summary>
        /// Each set writes the whole file at once; Unity keeps changes in memory until
        /// PlayerPrefs.Save or the game quits.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Prefs.ints[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            Prefs.strings[key] = value;
            Save();
        }
    }
}
