using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

/// <summary>
/// Everything the game keeps in files, all under the data folder (Application.persistentDataPath):
/// the options file, the players' custom dictionaries and colour schemes, screenshots and the
/// achievements saved per user.
///
/// The options file holds one "key=value" line per option, numbers in the invariant culture.
/// Colour scheme files hold "RGBA(r, g, b, a)" lines, as Color.ToString() writes them.
/// </summary>
public class FileSystemManager : Singleton<FileSystemManager>
{
    private const string OptionsFileName = "options.txt";
    private const string GeneralColorsFolder = "ColorSchemes";
    private const string PlayerColorsFolder = "PlayerColorSchemes";
    private const string ScreenshotsFolder = "Screenshots";
    private const string AchievementsFilePrefix = "Achievements_";

    /// <summary>
    /// The options file's contents, read on first use (other managers ask for options in their
    /// Awake, which may come before this one's).
    /// </summary>
    private SortedDictionary<string, string> options;

    void Awake()
    {
        // The custom file folders are made up front, so players find where to put their files.
        Directory.CreateDirectory(getFolder(Globals.DictionaryFolder));
        Directory.CreateDirectory(getFolder(GeneralColorsFolder));
        Directory.CreateDirectory(getFolder(PlayerColorsFolder));
    }

    #region Options

    public int GetIntOption(string key, int defaultValue)
    {
        int value;
        if (int.TryParse(getOption(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            return value;
        recordDefault(key, defaultValue.ToString(CultureInfo.InvariantCulture));
        return defaultValue;
    }

    public bool GetBoolOption(string key, bool defaultValue)
    {
        bool value;
        if (bool.TryParse(getOption(key), out value))
            return value;
        recordDefault(key, defaultValue.ToString());
        return defaultValue;
    }

    public float GetFloatOption(string key, float defaultValue)
    {
        float value;
        if (float.TryParse(getOption(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            return value;
        recordDefault(key, defaultValue.ToString("R", CultureInfo.InvariantCulture));
        return defaultValue;
    }

    public string GetStringOption(string key, string defaultValue)
    {
        string value = getOption(key);
        if (value != null)
            return value;
        recordDefault(key, defaultValue);
        return defaultValue;
    }

    public void SetIntOption(string key, int value)
    {
        setOption(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public void SetBoolOption(string key, bool value)
    {
        setOption(key, value.ToString());
    }

    public void SetFloatOption(string key, float value)
    {
        setOption(key, value.ToString("R", CultureInfo.InvariantCulture));
    }

    public void SetStringOption(string key, string value)
    {
        setOption(key, value);
    }

    /// <summary>
    /// Writes every option, the defaults recorded by the getters included.
    /// </summary>
    public void SaveOptionsFile()
    {
        loadOptions();
        Directory.CreateDirectory(DataPathName);
        List<string> lines = new List<string>();
        foreach (KeyValuePair<string, string> option in options)
        {
            lines.Add(option.Key + "=" + option.Value);
        }
        File.WriteAllLines(Path.Combine(DataPathName, OptionsFileName), lines.ToArray());
    }

    /// <summary>
    /// The stored text of an option, or null when the file has none.
    /// </summary>
    private string getOption(string key)
    {
        loadOptions();
        string value;
        return options.TryGetValue(key, out value) ? value : null;
    }

    /// <summary>
    /// A missing (or unreadable) option is recorded with its default, so the next save writes it.
    /// </summary>
    private void recordDefault(string key, string value)
    {
        options[key] = value;
    }

    /// <summary>
    /// Each change is written at once, so the file always holds the current settings.
    /// </summary>
    private void setOption(string key, string value)
    {
        loadOptions();
        options[key] = value;
        SaveOptionsFile();
    }

    private void loadOptions()
    {
        if (options != null)
            return;

        options = new SortedDictionary<string, string>(System.StringComparer.Ordinal);
        string path = Path.Combine(DataPathName, OptionsFileName);
        if (!File.Exists(path))
            return;

        foreach (string rawLine in File.ReadAllLines(path))
        {
            // The value is everything after the first '='; lines without one are ignored.
            int separator = rawLine.IndexOf('=');
            if (separator > 0)
                options[rawLine.Substring(0, separator)] = rawLine.Substring(separator + 1);
        }
    }

    #endregion

    #region Data Folder

    /// <summary>
    /// The data folder, where players put their custom files.
    /// </summary>
    public static string DataPathName
    {
        get { return Application.persistentDataPath; }
    }

    public static string GetFileNameWithoutExtension(string fileName)
    {
        return Path.GetFileNameWithoutExtension(fileName);
    }

    /// <summary>
    /// The full path for a new screenshot; the folder is made if needed.
    /// </summary>
    public static string GetScreenshotFile(string fileName)
    {
        string folder = getFolder(ScreenshotsFolder);
        Directory.CreateDirectory(folder);
        return Path.Combine(folder, fileName);
    }

    private static string getFolder(string folderName)
    {
        return Path.Combine(DataPathName, folderName);
    }

    /// <summary>
    /// The file of that name in the folder. The name may leave out the extension (the lists
    /// below give names without one); only the folder itself is searched.
    /// </summary>
    private static string findFile(string folderName, string name)
    {
        if (string.IsNullOrEmpty(name))
            return null;
        string folder = getFolder(folderName);
        if (!Directory.Exists(folder))
            return null;

        string exactPath = Path.Combine(folder, name);
        if (File.Exists(exactPath))
            return exactPath;

        foreach (string path in getSortedFiles(folder))
        {
            if (Path.GetFileNameWithoutExtension(path) == name)
                return path;
        }
        return null;
    }

    private static string[] getSortedFiles(string folder)
    {
        string[] files = Directory.GetFiles(folder);
        System.Array.Sort(files, System.StringComparer.OrdinalIgnoreCase);
        return files;
    }

    /// <summary>
    /// The names (without extension) of the files in a folder, sorted; the folder is made if
    /// needed.
    /// </summary>
    private static string[] listFiles(string folderName)
    {
        string folder = getFolder(folderName);
        Directory.CreateDirectory(folder);

        List<string> names = new List<string>();
        foreach (string path in getSortedFiles(folder))
        {
            string name = Path.GetFileNameWithoutExtension(path);
            if (!names.Contains(name))
                names.Add(name);
        }
        return names.ToArray();
    }

    #endregion

    #region Dictionaries

    public static string[] GetDictionaryFiles()
    {
        return listFiles(Globals.DictionaryFolder);
    }

    public static bool ExistsDictionaryFile(string name)
    {
        return findFile(Globals.DictionaryFolder, name) != null;
    }

    /// <summary>
    /// The whole file, one word per line.
    /// </summary>
    public static string GetDictionaryFileContent(string name)
    {
        return File.ReadAllText(findFile(Globals.DictionaryFolder, name));
    }

    /// <summary>
    /// The file's size in bytes.
    /// </summary>
    public static long GetDictionaryFileSize(string name)
    {
        return new FileInfo(findFile(Globals.DictionaryFolder, name)).Length;
    }

    public static void SetDictionaryFileContent(string name, string content)
    {
        string folder = getFolder(Globals.DictionaryFolder);
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, name), content);
    }

    #endregion

    #region Colour Schemes

    /// <summary>
    /// General schemes: four colours (active, inactive, shadow, background).
    /// </summary>
    public static string[] GetGeneralColorsFiles()
    {
        return listFiles(GeneralColorsFolder);
    }

    public static bool ExistsGeneralColorsFile(string name)
    {
        return findFile(GeneralColorsFolder, name) != null;
    }

    public static string GetGeneralColorsFileContent(string name)
    {
        return File.ReadAllText(findFile(GeneralColorsFolder, name));
    }

    /// <summary>
    /// Player schemes: two colours (local player, remote player).
    /// </summary>
    public static string[] GetPlayerColorsFiles()
    {
        return listFiles(PlayerColorsFolder);
    }

    public static bool ExistsPlayerColorsFile(string name)
    {
        return findFile(PlayerColorsFolder, name) != null;
    }

    public static string GetPlayerColorsFileContent(string name)
    {
        return File.ReadAllText(findFile(PlayerColorsFolder, name));
    }

    #endregion

    #region Achievements

    /// <summary>
    /// The achievements saved for a user, indexed by Achievement; always one entry per value.
    /// The file holds "Name=True" lines, so it stays readable if the enum grows.
    /// </summary>
    public static bool[] LoadAchievements(ulong userId)
    {
        bool[] achieved = new bool[System.Enum.GetValues(typeof(Achievement)).Length];
        string path = getAchievementsFile(userId);
        if (!File.Exists(path))
            return achieved;

        foreach (string line in File.ReadAllLines(path))
        {
            string[] parts = line.Split('=');
            Achievement achievement;
            bool value;
            if (parts.Length == 2 && System.Enum.TryParse<Achievement>(parts[0], out achievement)
                && System.Enum.IsDefined(typeof(Achievement), achievement) && bool.TryParse(parts[1], out value))
            {
                achieved[(int)achievement] = value;
            }
        }
        return achieved;
    }

    public static void SaveAchievements(bool[] achieved, ulong userId)
    {
        List<string> lines = new List<string>();
        foreach (Achievement achievement in System.Enum.GetValues(typeof(Achievement)))
        {
            int index = (int)achievement;
            lines.Add(achievement + "=" + (index < achieved.Length && achieved[index]));
        }
        Directory.CreateDirectory(DataPathName);
        File.WriteAllLines(getAchievementsFile(userId), lines.ToArray());
    }

    private static string getAchievementsFile(ulong userId)
    {
        return Path.Combine(DataPathName, AchievementsFilePrefix + userId.ToString(CultureInfo.InvariantCulture) + ".txt");
    }

    #endregion
}
