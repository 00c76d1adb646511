/*
 * Loads word lists into a 26 by Globals.MaxWordLength grid indexed by first letter and word length
 * minus one, then serves random words and validity checks from it. Setup or received text goes
 * through doSetupDatabase, which captures the current length range and hands parseString to
 * MonoBehaviourExtended.ExecuteAsync. Parsing fills the grid plus per-letter lists holding only
 * words in the option range. Volatile flags let other threads follow progress, and a length change
 * during parsing waits until the parse ends. resetDatabase must run before a fresh load, because
 * parsing only appends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class DictionaryManager : Singleton<DictionaryManager>, ILoadingInBackground
{
    /// <summary>
    /// Ready once a dictionary has been finalized; custom dictionaries also need no pending
    /// per-letter rebuild, while default ones ignore that flag.
    /// </summary>
    public bool Initialized
    {
        get
        {
            return (loadedDictionary != null && (loadedDictionary.Type == DictionaryType.Default || !TempListUpdateRequired));
        }
    }

    /// <summary>
    /// True while nothing is loaded, or when a custom dictionary's in-range words start with fewer
    /// than 26 distinct letters; a loaded default dictionary is never sparse.
    /// </summary>
    public bool DictionaryIsSparse
    {
        get
        {
            return (loadedDictionary == null ||
                    (loadedDictionary.Type != DictionaryType.Default &&
                     TempListCharCount < 26));
        }
    }

    /// <summary>
    /// These fields are volatile so the parsing thread and the main thread see each other's latest
    /// writes. LoadingDictionary is the instance whose WordCount the parser increments.
    /// </summary>
    public volatile DictionaryId LoadingDictionary;
    public volatile bool Processing;
    public volatile bool TempListUpdateRequired;
    public volatile bool TempListProcessing;
    public volatile bool TempListValid;
    public volatile int TempListCharCount;

    public TextAsset[] defaultFiles;
    public TextAsset exampleFile;
    /// <summary>
    /// Set only when a parse with finalize completes; it is null before that, after a reset, or
    /// after a remote disconnect.
    /// </summary>
    private volatile DictionaryId loadedDictionary;

    /// <summary>
    /// Indexed [letter 0–25, word length - 1]; each cell keeps words in file order.
    /// </summary>
    private IList<string>[,] database;
    /// <summary>
    /// Per-letter lists of words whose length lies in the option range; for example, min 4 and max
    /// 6 keep lengths 4, 5 and 6.
    /// </summary>
    private IList<string>[] tempDatabaseByChar;
    /// <summary>
    /// Counts how often each letter was picked as a fallback. Fallbacks prefer the lowest count,
    /// which spreads substitutes across letters. Only resetDatabase clears it.
    /// </summary>
    private int[] tempDatabaseCount;

    /// <summary>
    /// The last dictionary split by getDictionaryPartString and its parts; they are reused while
    /// the same id and part count are requested.
    /// </summary>
    private DictionaryId cachedDictId;
    private string[] cachedDictParts = new string[0];

    #region Init

    private void Awake()
    {
        OptionsManager.OnWordLengthChange += OnWordLengthChange;
    }

    private void Start()
    {
        Singleton<Loader>.Instance.LoadingInBackgroundObjects.Add(this);
    }

    private void OnDestroy()
    {
        OptionsManager.OnWordLengthChange -= OnWordLengthChange;
    }

    public bool IsFinished()
    {
        // Finished means Initialized, so a custom dictionary with a pending rebuild still counts
        // as unfinished.
        return Initialized;
    }

    public bool IsRequiredForLevel(int level)
    {
        // Only level 3 depends on the dictionary.
        return (level == 3);
    }
    #endregion

    #region Manage Database

    private static int NextWordLength
    {
        get
        {
            // Integer Random.Range excludes the upper bound, hence +1: min 3 and max 5 yield 3, 4
            // or 5.
            return UnityEngine.Random.Range(Singleton<OptionsManager>.Instance.WordLenghtMinReal, Singleton<OptionsManager>.Instance.WordLenghtMaxReal + 1);
        }
    }
    #endregion

    #region Request Words
    public static string GetRandomWord(int length)
    {
        return Singleton<DictionaryManager>.Instance.getRandomWord(length);
    }

    private string getRandomWord(int length)
    {
        var startingChar = UnityEngine.Random.Range(0, database.GetLength(0));

        // Lengths past the last column are clamped to it, so over-long requests use the longest
        // cell.
        var lengthIndex = Mathf.Min(length - 1, database.GetLength(1) - 1);

        // First fallback: same length, another letter. Letters are scanned from startingChar
        // onward with wrap-around, and the strict < keeps the earliest letter with the lowest
        // fallback count. For example, starting at 'x' with all counts 0, 'y' wins if it has
        // words.
        if (database[startingChar, lengthIndex].Count == 0)
        {
            var minDatasetFirstChar = 0;
            var minDatasetFirstCharWord = string.Empty;
            var minDatasetFirstChardDatasetCount = int.MaxValue;

            var loopChar = 0;
            for (int charOffset = 0; charOffset < database.GetLength(0); charOffset++)
            {
                loopChar = (startingChar + charOffset) % database.GetLength(0);
                if (database[loopChar, lengthIndex].Count > 0 && tempDatabaseCount[loopChar] < minDatasetFirstChardDatasetCount)
                {
                    minDatasetFirstChar = loopChar;
                    minDatasetFirstCharWord = GetRandomWordFromList(database[loopChar, lengthIndex]);
                    minDatasetFirstChardDatasetCount = tempDatabaseCount[loopChar];
                }
            }

            // An empty word means no candidate. The chosen letter's count rises so it is less
            // likely next time.
            if (minDatasetFirstCharWord != string.Empty)
            {
                tempDatabaseCount[minDatasetFirstChar]++;
                return minDatasetFirstCharWord;
            }

            // Second fallback: any in-range word from the per-letter lists, whatever the requested
            // length. The minimum is still int.MaxValue here, since a match above would have
            // returned.
            for (int charOffset = 0; charOffset < database.GetLength(0); charOffset++)
            {
                loopChar = (startingChar + charOffset) % database.GetLength(0);
                if (tempDatabaseByChar[loopChar].Count > 0 && tempDatabaseCount[loopChar] < minDatasetFirstChardDatasetCount)
                {
                    minDatasetFirstChar = loopChar;
                    minDatasetFirstCharWord = GetRandomWordFromList(tempDatabaseByChar[loopChar]);
                    minDatasetFirstChardDatasetCount = tempDatabaseCount[loopChar];
                }
            }

            if (minDatasetFirstCharWord != string.Empty)
            {
                tempDatabaseCount[minDatasetFirstChar]++;
                return minDatasetFirstCharWord;
            }

            // Last resort for default dictionaries: a repeated-letter word. Custom dictionaries
            // get the literal text "No word found".
            if (loadedDictionary.Type == DictionaryType.Default)
            {
                return generateWord(startingChar, lengthIndex);
            }

            return "No word found";
        }

        return GetRandomWordFromList(database[startingChar, lengthIndex]);
    }

    public static string GetWord(char firstChar, int requestedLength)
    {
        return Singleton<DictionaryManager>.Instance.getWord(firstChar, requestedLength);
    }

    /// <summary>
    /// Uses the same fallback chain as getRandomWord, but starts from the given letter. firstChar
    /// must be a–z in either case, since its offset from 'a' indexes the grid directly.
    /// </summary>
    private string getWord(char firstChar, int requestedLength)
    {
        // A length of zero or less asks for a random length within the option range.
        var length = (requestedLength > 0) ? requestedLength : NextWordLength;
        var charIndex = char.ToLower(firstChar) - 'a';
        var lengthIndex = Mathf.Min(length - 1, database.GetLength(1) - 1);

        if (database[charIndex, lengthIndex].Count == 0)
        {
            var minDatasetFirstChar = 0;
            var minDatasetFirstCharWord = string.Empty;
            var minDatasetFirstChardDatasetCount = int.MaxValue;

            var loopChar = 0;

            // The same-length, other-letter search runs only for custom dictionaries with an
            // explicit length; other requests go straight to the per-letter lists.
            if (loadedDictionary.Type != DictionaryType.Default && requestedLength > 0)
            {
                for (int charOffset = 0; charOffset < database.GetLength(0); charOffset++)
                {
                    loopChar = (charIndex + charOffset) % database.GetLength(0);
                    if (database[loopChar, lengthIndex].Count > 0 && tempDatabaseCount[loopChar] < minDatasetFirstChardDatasetCount)
                    {
                        minDatasetFirstChar = loopChar;
                        minDatasetFirstCharWord = GetRandomWordFromList(database[loopChar, lengthIndex]);
                        minDatasetFirstChardDatasetCount = tempDatabaseCount[loopChar];
                    }
                }
            }

            if (minDatasetFirstCharWord != string.Empty)
            {
                tempDatabaseCount[minDatasetFirstChar]++;
                return minDatasetFirstCharWord;
            }

            for (int charOffset = 0; charOffset < database.GetLength(0); charOffset++)
            {
                loopChar = (charIndex + charOffset) % database.GetLength(0);
                if (tempDatabaseByChar[loopChar].Count > 0 && tempDatabaseCount[loopChar] < minDatasetFirstChardDatasetCount)
                {
                    minDatasetFirstChar = loopChar;
                    minDatasetFirstCharWord = GetRandomWordFromList(tempDatabaseByChar[loopChar]);
                    minDatasetFirstChardDatasetCount = tempDatabaseCount[loopChar];
                }
            }

            if (minDatasetFirstCharWord != string.Empty)
            {
                tempDatabaseCount[minDatasetFirstChar]++;
                return minDatasetFirstCharWord;
            }

            if (loadedDictionary.Type == DictionaryType.Default)
            {
                return generateWord(charIndex, lengthIndex);
            }

            return "No word found";
        }

        return GetRandomWordFromList(database[charIndex, lengthIndex]);
    }     

    /// <summary>
    /// Random.Range excludes Count, so the index is always valid; every caller passes a list it has
    /// checked is non-empty.
    /// </summary>
    private string GetRandomWordFromList(IList<string> list)
    {
        return list[UnityEngine.Random.Range(0, list.Count)];
    }
    #endregion

    #region Verify Words
    public static bool IsWordValid(string word)
    {
        return Singleton<DictionaryManager>.Instance.isWordValid(word);
    }

    private bool isWordValid(string word)
    {
        // Words outside the option range fail before any lookup, even if the dictionary holds
        // them.
        if (word.Length < Singleton<OptionsManager>.Instance.WordLenghtMinReal || word.Length > Singleton<OptionsManager>.Instance.WordLenghtMaxReal)
        {
            return false;
        }

        // The offset is stored as char, so a non-letter's negative offset wraps to a large value
        // and fails the >= check. For example, '1' gives -48, which becomes 65488.
        char firstLetterIndex = (char)((char.ToLower(word[0])) - 'a');
        int wordLengthIndex = word.Length - 1;

        if (firstLetterIndex >= database.GetLength(0) || firstLetterIndex < 0 || wordLengthIndex >= database.GetLength(1) || wordLengthIndex < 0)
        {
            return false;
        }

        // For default dictionaries, an empty cell accepts exactly the word generateWord produces,
        // which matches what the getters hand out; this == comparison is case-sensitive.
        if (database[firstLetterIndex, wordLengthIndex].Count == 0 && loadedDictionary.Type == DictionaryType.Default)
        {
            return (word == generateWord(firstLetterIndex, wordLengthIndex));
        }

        foreach (var check in database[firstLetterIndex, wordLengthIndex])
        {
            // CheckCase selects case-sensitive ordinal matching, otherwise case is ignored; the
            // scan is linear over one cell.
            if (check.Equals(word, Singleton<OptionsManager>.Instance.CheckCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Follows the CheckCase option; the overload below takes the flag explicitly.
    /// </summary>
    public static bool DoCharsMatch(char c1, char c2)
    {
        if (!Singleton<OptionsManager>.Instance.CheckCase)
        {
            c1 = char.ToLower(c1);
            c2 = char.ToLower(c2);
        }

        return c1 == c2;
    }

    public static bool DoCharsMatch(char c1, char c2, bool checkCase)
    {
        if (!checkCase)
        {
            c1 = char.ToLower(c1);
            c2 = char.ToLower(c2);
        }

        return c1 == c2;
    }
    #endregion

    #region Other

    /// <summary>
    /// Ids 0–2 have names; any other id gives an empty string.
    /// </summary>
    public static string GetDictionaryName(int id)
    {
        switch (id)
        {
            case 0: return "British English";
            case 1: return "American English";
            case 2: return "German";
            default: return string.Empty;
        }
    }
    #endregion

    #region Parse and Set Database
    public static void OnDisconnectFromServer()
    {
        Singleton<DictionaryManager>.Instance.onDisconnectFromServer();
    }

    private void onDisconnectFromServer()
    {
        // Only remote dictionaries are dropped. Clearing loadedDictionary makes Initialized false,
        // so the next setup reloads, while the grid itself stays as it is.
        if (loadedDictionary != null && loadedDictionary.Type == DictionaryType.CustomRemote)
        {
            loadedDictionary = null;
        }
    }

    public static void SetupDatabase(DictionaryId dictionary)
    {
        Singleton<DictionaryManager>.Instance.setupDatabase(dictionary);
    }

    private void setupDatabase(DictionaryId dictionary)
    {
        // Reloads only when another dictionary is requested or the current one is not ready. The
        // reset comes first because parsing appends to existing lists.
        if (!dictionary.Equals(loadedDictionary) || !Initialized)
        {
            resetDatabase();
            doSetupDatabase(dictionary, GetDictionaryString(dictionary), true);
        }
    }

    public static string GetDictionaryString(DictionaryId dictionary)
    {
        switch (dictionary.Type)
        {
            // Default ids are decimal indices into defaultFiles, so "1" selects defaultFiles[1].
            // Types other than Default and CustomLocal yield an empty string.
            case DictionaryType.Default: return Singleton<DictionaryManager>.Instance.defaultFiles[int.Parse(dictionary.Id)].text;
            case DictionaryType.CustomLocal: return FileSystemManager.GetDictionaryFileContent(dictionary.Id);
            default: return string.Empty;
        }
    }

    private string getDictionaryPartString(DictionaryId dictionary, int part, int count)
    {
        // The text is split again only when the id or the part count changes, so fetching parts 0
        // to count-1 in turn splits it once.
        if (!dictionary.Equals(cachedDictId) || cachedDictParts.Length != count)
        {
            cachedDictParts = CompressionManager.SplitString(GetDictionaryString(dictionary), count);
            cachedDictId = dictionary;
        }

        return cachedDictParts[part];
    }

    public static string GetDictionaryPartString(DictionaryId dictionary, int part, int count)
    {
        return Singleton<DictionaryManager>.Instance.getDictionaryPartString(dictionary, part, count);
    }
    
    private void doSetupDatabase(DictionaryId inputId, string inputString, bool finalize)
    {
        // Text for the dictionary that is already loaded is ignored.
        if (!inputId.Equals(loadedDictionary))
        {
            // The existing instance is kept for repeated parts of the same dictionary, so
            // WordCount keeps adding up across parts rather than restarting.
            if (!inputId.Equals(LoadingDictionary))
            {
                LoadingDictionary = inputId;
            }
            // Default dictionaries clear this flag; custom ones stay marked until their final part
            // is parsed.
            TempListProcessing = inputId.Type != DictionaryType.Default;
            Processing = true;

            // The range is captured now; a change that arrives while Processing is true is
            // deferred through TempListUpdateRequired.
            var currentMinLength = Singleton<OptionsManager>.Instance.WordLenghtMinReal;
            var currentMaxLength = Singleton<OptionsManager>.Instance.WordLenghtMaxReal;
            MonoBehaviourExtended.ExecuteAsync(() => parseString(inputId, inputString, currentMinLength, currentMaxLength, finalize));
        }
    }

    public static bool ReceiveDatabase(DictionaryId dictionary, string input, bool reset, bool finalize)
    {
        return Singleton<DictionaryManager>._instance.receiveDatabase(dictionary, input, reset, finalize);
    }

    private bool receiveDatabase(DictionaryId dictionary, string input, bool reset, bool finalize)
    {
        // Returns true when data for a dictionary that is not yet ready is accepted. reset clears
        // existing data first, a null input only resets, and finalize marks the last part.
        if (!dictionary.Equals(loadedDictionary) || !Initialized)
        {
            if (reset)
            {
                resetDatabase();
            }
            if (input != null)
            {
                doSetupDatabase(dictionary, input, finalize);
            }
            return true;
        }

        return false;
    }

    private void resetDatabase()
    {
        loadedDictionary = null;
        LoadingDictionary = null;
        TempListValid = false;
        TempListCharCount = 0;
        TempListUpdateRequired = false;
        TempListProcessing = true;
        // Builds a fresh grid of empty lists and clears LoadingDictionary and all temp-list state,
        // so the next parse starts from nothing; TempListProcessing stays true until a parse or
        // rebuild finishes.
        database = new IList<string>[26, Globals.MaxWordLength];
        tempDatabaseByChar = new IList<string>[26];
        tempDatabaseCount = new int[26];
        for (int char1 = 0; char1 < database.GetLength(0); ++char1)
        {
            tempDatabaseByChar[char1] = new List<string>();
            tempDatabaseCount[char1] = 0;

            for (int length = 0; length < database.GetLength(1); ++length)
            {
                database[char1, length] = new List<string>();
            }
        }
    }

    private void parseString(DictionaryId dictionaryId, string input, int currentMinSize, int currentMaxSize, bool finalize)
    {
        // Splits on LF and strips CR, so LF and CRLF files parse alike.
        var lines = input.Split('\n');

        foreach (var rawLine in lines)
        {
            var sanitizedLine = rawLine.Replace("\r", string.Empty);
            if (sanitizedLine.Length < 1)
            {
                continue;
            }

            // Lines starting outside a–z, or longer than the grid, are skipped; stored words keep
            // their original case.
            int char1 = char.ToLower(sanitizedLine[0]) - 'a';
            int length = sanitizedLine.Length - 1;

            if (char1 < 0 || length < 0 || char1 >= database.GetLength(0) || length >= database.GetLength(1))
            {
                continue;
            }

            database[char1, length].Add(sanitizedLine);

            // length is zero-based, so this keeps word lengths currentMinSize to currentMaxSize;
            // min 4 and max 6 accept indices 3, 4 and 5.
            if (length >= currentMinSize - 1 && length < currentMaxSize)
            {
                // A letter is counted once, when its list receives its first word.
                if (tempDatabaseByChar[char1].Count == 0)
                {
                    TempListCharCount++;
                }
                tempDatabaseByChar[char1].Add(sanitizedLine);
                TempListValid = true;
            }
            // Counts each stored word on LoadingDictionary; doSetupDatabase sets it before parsing
            // starts.
            LoadingDictionary.WordCount++;
        }

        // Only the final part marks the dictionary loaded, which lets Initialized become true.
        if (finalize)
        {
            loadedDictionary = dictionaryId;
            TempListProcessing = false;
        }

        // Processing is cleared before the flag is checked, so a length change arriving after this
        // point starts its own rebuild instead of setting the flag.
        Processing = false;

        // Rebuilds the per-letter lists with the new range if a length change came in while
        // parsing.
        if (TempListUpdateRequired)
        {
            UpdateTempList(Singleton<OptionsManager>.Instance.WordLenghtMinReal, Singleton<OptionsManager>.Instance.WordLenghtMaxReal);
        }
    }
    #endregion

    #region Droplist

    /// <summary>
    /// During a parse the rebuild waits for the end of parseString; otherwise it runs at once with
    /// the range read now.
    /// </summary>
    private void OnWordLengthChange()
    {
        if (!Processing)
        {
            var currentMinLength = Singleton<OptionsManager>.Instance.WordLenghtMinReal;
            var currentMaxLength = Singleton<OptionsManager>.Instance.WordLenghtMaxReal;

            MonoBehaviourExtended.ExecuteAsync(() => UpdateTempList(currentMinLength, currentMaxLength));
        }
        else
        {
            TempListUpdateRequired = true;
        }
    }

    /// <summary>
    /// Rebuilds the per-letter lists from the full grid for lengths currentMinSize to
    /// currentMaxSize and leaves the grid untouched. TempListUpdateRequired is cleared at the
    /// start, and TempListProcessing stays true until the end.
    /// </summary>
    private void UpdateTempList(int currentMinSize, int currentMaxSize)
    {
        TempListValid = false;
        TempListUpdateRequired = false;
        TempListProcessing = true;
        TempListCharCount = 0;
        // A new array replaces the old one instead of being cleared in place.
        tempDatabaseByChar = new IList<string>[26];
        for (int char1 = 0; char1 < database.GetLength(0); char1++)
        {
            tempDatabaseByChar[char1] = new List<string>();
            for (int length = currentMinSize - 1; length < currentMaxSize; length++)
            {
                foreach (var word in database[char1, length])
                {
                    if (tempDatabaseByChar[char1].Count == 0)
                    {
                        TempListCharCount++;
                    }
                    tempDatabaseByChar[char1].Add(word);
                    TempListValid = true;
                }
            }
        }
        TempListProcessing = false;
    }
    #endregion

    public static void DebugWordCount()
    {
    }

    /// <summary>
    /// Writes every word of length min to max, one per line, to temp.txt through FileSystemManager.
    /// </summary>
    public void DebugDump(int min, int max)
    {
        var result = string.Empty;
        for (int char1 = 0; char1 < database.GetLength(0); char1++)
        {
            for (int length = 0; length < database.GetLength(1); length++)
            {
                if (length >= min - 1 && length <= max - 1)
                {
                    foreach (var word in database[char1, length])
                    {
                        result += word + "\n";
                    }
                }
            }
        }

        FileSystemManager.SetDictionaryFileContent("temp.txt", result);
    }

    /// <summary>
    /// Serves empty cells of default dictionaries for both getters, and isWordValid accepts exactly
    /// this output.
    /// </summary>
    private string generateWord(int charIndex, int lengthIndex)
    {
        // Fills the length with the first letter; e.g. charIndex 0 and lengthIndex 4 give "aaaaa".
        char firstChar = (char)('a' + charIndex);
        return firstChar.ToString().PadRight(lengthIndex + 1, firstChar);
    }
}
