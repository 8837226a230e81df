// Stand-in for the Unity engine's platform services (not Unity): an Android Application whose
// persistentDataPath comes from the NINJA_DATA_PATH setting, PlayerPrefs kept in a file there,
// Debug, WWW for http(s) and file:// URLs, and Texture2D, whose PNG decoding and encoding are
// handed on to StbImageSharp and StbImageWriteSharp.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        Android,
        IPhonePlayer
    }

    public static class Application
    {
        public static int targetFrameRate;

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("NINJA_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ninjabattle", "data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Data"); } }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
        }

        /// <summary>Saves PlayerPrefs and asks the host to end the program.</summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            Debug.Log("Quit");
            EngineLoop.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>Ints and strings kept by key in playerprefs.json under persistentDataPath, written on Save.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                return values;
            }
        }

        internal static void Unload()
        {
            values = null;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out string v) && v.StartsWith("i:") ? int.Parse(v.Substring(2)) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = "i:" + value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out string v) && v.StartsWith("s:") ? v.Substring(2) : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = "s:" + value;
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    /// <summary>
    /// A download; a coroutine that yields it resumes on a later frame once it is done. A file:// URL is
    /// read at once, so that the same commands give the same run; http(s) runs beside the frames.
    /// </summary>
    public sealed class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<byte[]> download;

        public WWW(string url)
        {
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile)
                download = File.Exists(uri.LocalPath) ? Task.FromResult(File.ReadAllBytes(uri.LocalPath)) : Task.FromException<byte[]>(new FileNotFoundException(url));
            else
                download = client.GetByteArrayAsync(url);
        }

        public bool isDone { get { return download.IsCompleted; } }

        /// <summary>Why the download failed, null while it runs or when it succeeded.</summary>
        public string error { get { return download.IsFaulted ? download.Exception.InnerException.Message : null; } }

        public byte[] bytes { get { return download.IsCompletedSuccessfully ? download.Result : new byte[0]; } }

        /// <summary>The downloaded text, "" on an error.</summary>
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        /// <summary>The downloaded image; what can't be decoded gives a blank 8×8 texture, as in the engine.</summary>
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(8, 8);
                t.LoadImage(bytes);
                return t;
            }
        }

        public void Dispose()
        {
        }
    }

    public sealed class Texture2D : Object
    {
        byte[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 4];
        }

        public int width { get; private set; }
        public int height { get; private set; }

        /// <summary>Decodes a PNG or JPG and takes its size; false leaves the texture as it was.</summary>
        public bool LoadImage(byte[] data)
        {
            try
            {
                StbImageSharp.ImageResult image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                width = image.Width;
                height = image.Height;
                pixels = image.Data;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public byte[] EncodeToPNG()
        {
            MemoryStream png = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, png);
            return png.ToArray();
        }
    }
}
