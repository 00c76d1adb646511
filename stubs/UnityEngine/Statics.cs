// Stand-in for the Unity engine: Time (one simulated clock), Screen, Application, QualitySettings, Cursor,
// PlayerPrefs (a file in the data folder) and Debug (a log file in the data folder).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    // Engine.Step(dt) advances time and realtimeSinceStartup by dt.
    public static class Time
    {
        internal static double timeValue;
        static float delta;
        static int frames;
        internal static bool inFixedUpdate;

        internal static void Advance(float dt)
        {
            delta = dt;
            timeValue += dt;
            frames++;
        }

        public static float time { get { return (float)timeValue; } }

        // Inside FixedUpdate this is fixedDeltaTime, as in Unity.
        public static float deltaTime { get { return inFixedUpdate ? fixedDeltaTime : delta; } }

        /// <summary>
        /// Fixed at 0.02 s, Unity's default, and read-only here, whereas Unity lets scripts set it.
        /// </summary>
        public static float fixedDeltaTime { get; } = 0.02f;

        /// <summary>
        /// This follows the simulated clock rather than wall time, so unlike Unity it does not keep
        /// running between steps, and a slow frame does not show up in it.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)timeValue; } }

        public static int frameCount { get { return frames; } }
    }

    public static class Screen
    {
        /// <summary>
        /// This list is fixed, unlike Unity, which reports the full-screen modes that the display
        /// supports.
        /// </summary>
        static readonly Resolution[] common =
        {
            R(640, 480), R(800, 600), R(1024, 576), R(1024, 768), R(1152, 648), R(1280, 720), R(1280, 800), R(1280, 1024),
            R(1366, 768), R(1440, 900), R(1600, 900), R(1680, 1050), R(1920, 1080), R(2560, 1080)
        };

        static Resolution R(int w, int h) { return new Resolution { width = w, height = h }; }

        public static int width { get; private set; } = 1024;

        public static int height { get; private set; } = 576;

        public static bool fullScreen { get; set; }

        /// <summary>
        /// Only the numbers are stored, and they change at once; Unity applies the switch at the
        /// end of the current frame and resizes the window.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        public static Resolution[] resolutions { get { return (Resolution[])common.Clone(); } }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class Application
    {
        internal static int loadedLevelValue = -1;
        internal static string loadedLevelNameValue = "";

        public static int loadedLevel { get { return loadedLevelValue; } }

        public static string loadedLevelName { get { return loadedLevelNameValue; } }

        // The switch happens at the end of the current frame (or at the next Engine.Step).
        public static void LoadLevel(int index)
        {
            if (!Engine.HasLevel(index))
            {
                Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Engine.pendingLevel = index;
        }

        public static void LoadLevel(string name)
        {
            int index = Engine.LevelIndex(name);
            if (index < 0)
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Engine.pendingLevel = index;
        }

        public static string persistentDataPath { get { return Engine.DataPath; } }

        public static bool isEditor { get { return false; } }

        public static bool isWebPlayer { get { return false; } }

        // Printed, as there is no browser.
        public static void OpenURL(string url) { Console.WriteLine(url); }

        public static void Quit() { Engine.quitRequested = true; }

        /// <summary>
        /// The file is written at once, as one flat colour: the main camera's background colour, or
        /// black with no camera, at the current Screen size. Unity instead saves the rendered frame
        /// once the frame has finished.
        /// </summary>
        public static void CaptureScreenshot(string filename)
        {
            Camera camera = Camera.main;
            Png.WriteFilled(filename, Screen.width, Screen.height, camera != null ? camera.backgroundColor : Color.black);
        }

        // There is no web page around the game, so calls into its JavaScript go nowhere.
        public static void ExternalEval(string script) { }

        public static void ExternalCall(string functionName, params object[] args) { }
    }

    // Kept in memory, written to PlayerPrefs.txt in the data folder on every change.
    public static class PlayerPrefs
    {
        static readonly object gate = new object();
        static Dictionary<string, string> values;

        static string FilePath { get { return Path.Combine(Engine.DataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                        }
                }
                return values;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
                char n = s[++i];
                b.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
            }
            return b.ToString();
        }

        // Values are stored with a type letter: i (int), s (string).
        static string Get(string key, char type)
        {
            lock (gate)
            {
                string v;
                return Values.TryGetValue(key, out v) && v.Length > 0 && v[0] == type ? v.Substring(1) : null;
            }
        }

        static void Set(string key, char type, string value)
        {
            lock (gate)
            {
                Values[key] = type + value;
                // Unity writes PlayerPrefs to disk only on Save or on quit, not on every Set as
                // here.
                Save();
            }
        }

        public static int GetInt(string key, int defaultValue) { string v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }

        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }

        public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }

        public static void SetString(string key, string value) { Set(key, 's', value); }

        public static void Save()
        {
            lock (gate)
            {
                List<string> lines = new List<string>();
                foreach (KeyValuePair<string, string> kv in Values) lines.Add(Escape(kv.Key) + "\t" + Escape(kv.Value));
                File.WriteAllLines(FilePath, lines);
            }
        }
    }

    // Appends to log.txt in the data folder (any thread); errors also go to standard error.
    public static class Debug
    {
        static readonly object gate = new object();

        public static void Log(object message) { Write("Log", message, false); }

        public static void LogWarning(object message) { Write("Warning", message, false); }

        public static void LogError(object message) { Write("Error", message, true); }

        public static void LogException(Exception exception) { Write("Exception", exception, true); }

        static void Write(string kind, object message, bool toStderr)
        {
            // The frame number in brackets is added by this stub; Unity's own log lines carry no
            // such prefix.
            string line = "[" + Time.frameCount + "] " + kind + ": " + message;
            lock (gate)
            {
                File.AppendAllText(Path.Combine(Engine.DataPath, "log.txt"), line + Environment.NewLine);
                if (toStderr) Console.Error.WriteLine(line);
            }
        }
    }

    // A PNG of one colour (8-bit RGB, zlib-compressed rows, CRC-32 per chunk).
    internal static class Png
    {
        static uint[] crcTable;

        internal static void WriteFilled(string path, int width, int height, Color color)
        {
            byte[] pixel = { ToByte(color.r), ToByte(color.g), ToByte(color.b) };
            byte[] row = new byte[1 + width * 3];
            for (int x = 0; x < width; x++) Array.Copy(pixel, 0, row, 1 + x * 3, 3);
            MemoryStream raw = new MemoryStream();
            using (System.IO.Compression.ZLibStream z = new System.IO.Compression.ZLibStream(raw, System.IO.Compression.CompressionLevel.Optimal, true))
                for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);

            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            BigEndian(header, 0, (uint)width);
            BigEndian(header, 4, (uint)height);
            header[8] = 8;   // bit depth
            header[9] = 2;   // colour type: RGB
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            File.WriteAllBytes(path, png.ToArray());
        }

        static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }

        static void BigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] len = new byte[4];
            BigEndian(len, 0, (uint)data.Length);
            s.Write(len, 0, 4);
            byte[] body = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
            data.CopyTo(body, 4);
            s.Write(body, 0, body.Length);
            byte[] crc = new byte[4];
            BigEndian(crc, 0, Crc32(body));
            s.Write(crc, 0, 4);
        }

        static uint Crc32(byte[] data)
        {
            if (crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                crcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in data) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }
    }
}
