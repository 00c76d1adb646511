using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Creates the game's words on every peer and routes typed characters to them. Each player has at
/// most one target word; a character continues it, or else picks the live word whose next
/// character it matches. Words are removed through here so the game mode hears of it.
/// </summary>
public class WordTargetManager : Singleton<WordTargetManager>
{
    /// <summary>
    /// The word prefab: a WordTargetGame with a NetworkView and its three texts.
    /// </summary>
    public WordTargetGame WordTargetPrefab;

    /// <summary>
    /// Sent with the target players' bits when the word is mirrored on the other peer.
    /// </summary>
    private const int mirroredFlag = 1 << 8;

    private class PendingRemoval
    {
        public int Id;
        public WordTarget WordTarget;
        public bool RemoveObject;
    }

    /// <summary>
    /// The live words by id, in creation order. A removed word leaves at once, so it can no longer
    /// be typed or found, while the game mode is told at the end of the frame.
    /// </summary>
    private OrderedDictionary<int, WordTarget> wordTargets = new OrderedDictionary<int, WordTarget>();

    private Dictionary<int, float> creationTimes = new Dictionary<int, float>();

    private List<PendingRemoval> pendingRemovals = new List<PendingRemoval>();

    private WordTarget[] targets = new WordTarget[Globals.MaxPlayers];

    /// <summary>
    /// Per player: when the player last had no target, for the reacting time.
    /// </summary>
    private float[] idleSince = new float[Globals.MaxPlayers];

    /// <summary>
    /// Per player: when the player switched away from a word, -1 if the last change of target was
    /// not a switch.
    /// </summary>
    private float[] switchTimes = new float[] { -1f, -1f };

    // public

    /// <summary>
    /// True while this peer's text input has the focus, so no word shows as highlighted.
    /// </summary>
    public static bool FocusOverridden
    {
        get { return Singleton<GameController>.InstanceIsValid && GameController.LocalInputActive; }
    }

    /// <summary>
    /// Creates a word of the given length (0 or less: a random length in the configured range)
    /// whose first letter is not the first letter of a live word of the target players, so the
    /// first character typed always picks one word. Authority only.
    /// </summary>
    public static WordTarget GenerateWord(int id, Vector3 position, int length, int[] targetPlayerIds, bool mirrored)
    {
        return Instance.generateWord(id, position, Instance.getFreeWord(length, targetPlayerIds), targetPlayerIds, mirrored);
    }

    /// <summary>
    /// Creates the given word. Authority only.
    /// </summary>
    public static WordTarget GenerateWord(int id, Vector3 position, string word, int[] targetPlayerIds, bool mirrored)
    {
        return Instance.generateWord(id, position, word, targetPlayerIds, mirrored);
    }

    public static void Register(WordTarget wordTarget, int[] playerIds)
    {
        Instance.register(wordTarget);
    }

    public static void ProcessString(string chars, int playerId)
    {
        Instance.processString(chars, playerId);
    }

    /// <summary>
    /// Drops the player's target and clears the player's progress on it.
    /// </summary>
    public static void ProcessAbort(int playerId)
    {
        Instance.processAbort(playerId);
    }

    /// <summary>
    /// Leaves the player's target with its progress kept; the player may come back to it later.
    /// </summary>
    public static void ProcessSwitch(int playerId)
    {
        Instance.processSwitch(playerId);
    }

    /// <summary>
    /// The word the player is typing, or null.
    /// </summary>
    public static WordTarget GetTarget(int playerId)
    {
        return Instance.getTarget(playerId);
    }

    /// <summary>
    /// The live words the player may still type, in creation order.
    /// </summary>
    public static IEnumerable<WordTarget> GetWordTargetsForPlayer(int playerId)
    {
        List<WordTarget> result = new List<WordTarget>();

        foreach (WordTarget wordTarget in Instance.wordTargets.Values)
        {
            if (wordTarget != null && wordTarget.IsTargetForPlayer(playerId) && !wordTarget.IsFinished(playerId))
            {
                result.Add(wordTarget);
            }
        }

        return result;
    }

    /// <summary>
    /// The live word of this id; null when there is none or it is being removed.
    /// </summary>
    public static WordTarget GetWordTarget(int id)
    {
        WordTarget wordTarget;
        if (Instance.wordTargets.TryGetValue(id, out wordTarget) && wordTarget != null)
        {
            return wordTarget;
        }

        return null;
    }

    /// <summary>
    /// Takes the word out of the game on every peer. With destroy false it stays on screen (e.g.
    /// while it flies out) until its own Destroy.
    /// </summary>
    public static void RemoveWord(int id, bool destroy)
    {
        Instance.ExecuteSynchronzied<int, bool>(Instance.removeWord, id, destroy);
    }

    public static void DestroyWord(int id)
    {
        RemoveWord(id, true);
    }

    /// <summary>
    /// Removes the word on this peer only (see WordTarget.Destroy).
    /// </summary>
    public static void DestroyWordLocal(WordTarget wordTarget)
    {
        Instance.destroyWordLocal(wordTarget);
    }

    public static void OnWordFinished(int playerId, int wordId, bool perfect)
    {
        GameController.OnWordFinished(playerId, wordId, perfect);
    }

    // lifecycle

    void LateUpdate()
    {
        // A target that was finished, deactivated or removed is dropped, so the highlight and the
        // crosshair leave it.
        for (int playerId = 0; playerId < targets.Length; playerId++)
        {
            getTarget(playerId);
        }

        // Removals reach the game mode here, never while it walks its words.
        if (pendingRemovals.Count > 0)
        {
            List<PendingRemoval> removals = pendingRemovals;
            pendingRemovals = new List<PendingRemoval>();

            foreach (PendingRemoval removal in removals)
            {
                notifyRemoval(removal);
            }
        }
    }

    // creation

    private string getFreeWord(int length, int[] targetPlayerIds)
    {
        List<char> freeChars = new List<char>();
        for (char c = 'a'; c <= 'z'; c++)
        {
            if (isCharFree(c, targetPlayerIds))
            {
                freeChars.Add(c);
            }
        }

        // The dictionary may answer with a word of another letter when it has none for the one
        // asked; such a word is taken only if its letter is free as well.
        while (freeChars.Count > 0)
        {
            char c = freeChars[UnityEngine.Random.Range(0, freeChars.Count)];
            string word = DictionaryManager.GetWord(c, length);

            if (word.Length > 0 && isCharFree(word[0], targetPlayerIds))
            {
                return word;
            }

            freeChars.Remove(c);
        }

        throw new CouldNotFindFreeCharException();
    }

    private bool isCharFree(char c, int[] targetPlayerIds)
    {
        foreach (WordTarget wordTarget in wordTargets.Values)
        {
            if (wordTarget == null || wordTarget.GetWord().Length == 0 || !DictionaryManager.DoCharsMatch(wordTarget.GetWord()[0], c, false))
            {
                continue;
            }

            foreach (int playerId in targetPlayerIds)
            {
                if (wordTarget.IsTargetForPlayer(playerId))
                {
                    return false;
                }
            }
        }

        return true;
    }

    private WordTarget generateWord(int id, Vector3 position, string word, int[] targetPlayerIds, bool mirrored)
    {
        // An RPC cannot carry an int[], so the target players travel as bits of one int, together
        // with the mirrored flag.
        int flags = mirrored ? mirroredFlag : 0;
        foreach (int playerId in targetPlayerIds)
        {
            flags |= 1 << playerId;
        }

        // Sent before the word is made here: making it tells the game mode, whose calls about
        // the new word must reach the other peer after the word itself.
        if (IsNetworkActive)
        {
            GetComponent<NetworkView>().RPC("createWord", RPCMode.Others, id, position, word, flags);
        }

        createWord(id, position, word, flags);

        return GetWordTarget(id);
    }

    /// <summary>
    /// Runs on every peer. The object is named by its id, so its NetworkView has the same path on
    /// both peers. A mirrored word appears upside down on the peer without authority.
    /// </summary>
    [RPC]
    private void createWord(int id, Vector3 position, string word, int flags)
    {
        if ((flags & mirroredFlag) != 0)
        {
            MirrorPositionY(ref position);
        }

        List<int> targetPlayerIds = new List<int>();
        for (int playerId = 0; playerId < Globals.MaxPlayers; playerId++)
        {
            if ((flags & (1 << playerId)) != 0)
            {
                targetPlayerIds.Add(playerId);
            }
        }

        GameObject wordObject = Instantiate(WordTargetPrefab.gameObject, position, Quaternion.identity) as GameObject;
        wordObject.name = "Word" + id;
        wordObject.transform.parent = DynamicObjects.Instance.WordTargetContainer;

        wordObject.GetComponent<WordTarget>().Init(id, word, targetPlayerIds.ToArray());
    }

    private void register(WordTarget wordTarget)
    {
        int id = wordTarget.GetId();

        // A word that reuses the id of one still being removed: the mode hears of the removal
        // first, so it does not take the new word for the old one.
        foreach (PendingRemoval removal in pendingRemovals.ToArray())
        {
            if (removal.Id == id)
            {
                pendingRemovals.Remove(removal);
                notifyRemoval(removal);
            }
        }

        wordTargets[id] = wordTarget;
        creationTimes[id] = Time.realtimeSinceStartup;

        GameController.OnWordCreated(wordTarget);
    }

    // typing

    private void processString(string chars, int playerId)
    {
        foreach (char c in chars)
        {
            // Return, Backspace and the like are keys, not characters of a word.
            if (char.IsControl(c))
            {
                continue;
            }

            WordTarget target = getTarget(playerId);

            if (target == null)
            {
                target = findTarget(c, playerId);

                if (target != null)
                {
                    startTarget(playerId, target);
                }
            }

            if (target != null)
            {
                target.AddChar(c, playerId);
            }
            else
            {
                GameController.OnMiss(playerId);
            }
        }
    }

    /// <summary>
    /// Words the player has not started come first, so a partly typed word that was switched
    /// away from is only taken up again when no fresh word fits.
    /// </summary>
    private WordTarget findTarget(char c, int playerId)
    {
        WordTarget startedTarget = null;

        foreach (WordTarget wordTarget in wordTargets.Values)
        {
            if (wordTarget != null && wordTarget.IsTargetForPlayer(playerId) && !wordTarget.IsFinished(playerId) && DictionaryManager.DoCharsMatch(wordTarget.GetNextChar(playerId), c))
            {
                if (wordTarget.GetPosition(playerId) == 0)
                {
                    return wordTarget;
                }

                if (startedTarget == null)
                {
                    startedTarget = wordTarget;
                }
            }
        }

        return startedTarget;
    }

    /// <summary>
    /// After a switch the time from the switch is recorded; otherwise the reacting time, counted
    /// from when the player became free or the word appeared, whichever is later.
    /// </summary>
    private void startTarget(int playerId, WordTarget target)
    {
        float now = Time.realtimeSinceStartup;

        if (switchTimes[playerId] >= 0f)
        {
            MetricsManager.OnWordSwitched(playerId, now - switchTimes[playerId]);
        }
        else
        {
            float since = idleSince[playerId];
            float created;
            if (creationTimes.TryGetValue(target.GetId(), out created))
            {
                since = Mathf.Max(since, created);
            }

            MetricsManager.OnWordStarted(playerId, now - since);
        }

        switchTimes[playerId] = -1f;

        EffectsManager.PlayWordStartSound(playerId);

        setTarget(playerId, target);
    }

    private void processAbort(int playerId)
    {
        WordTarget target = getTarget(playerId);

        if (target != null)
        {
            target.ResetPlayer(playerId);
            setTarget(playerId, null);
            switchTimes[playerId] = -1f;

            EffectsManager.PlayAbortHitSound(playerId);
        }
        else
        {
            EffectsManager.PlayAbortMissSound(playerId);
        }
    }

    private void processSwitch(int playerId)
    {
        if (getTarget(playerId) != null)
        {
            setTarget(playerId, null);
            switchTimes[playerId] = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// The player's target while it is live and not finished for the player; otherwise the target
    /// is dropped and null returned.
    /// </summary>
    private WordTarget getTarget(int playerId)
    {
        WordTarget target = targets[playerId];

        // A destroyed word compares equal to null, so it is dropped as well.
        if ((object)target != null && (target == null || !isLive(target) || target.IsFinished(playerId)))
        {
            setTarget(playerId, null);
            return null;
        }

        return target;
    }

    /// <summary>
    /// The local player's target is highlighted and gets the crosshair.
    /// </summary>
    private void setTarget(int playerId, WordTarget target)
    {
        WordTarget oldTarget = targets[playerId];

        if ((object)oldTarget == (object)target)
        {
            return;
        }

        targets[playerId] = target;

        if (target == null)
        {
            idleSince[playerId] = Time.realtimeSinceStartup;
        }

        if (IsPlayerIdLocal(playerId))
        {
            if (oldTarget != null)
            {
                oldTarget.SetHighlighted(false);
            }

            if (target != null)
            {
                target.SetHighlighted(true);
            }

            GUIManager.SetTarget(target != null ? target.GetId() : -1, false);
        }
    }

    private bool isLive(WordTarget wordTarget)
    {
        WordTarget liveWordTarget;
        return wordTargets.TryGetValue(wordTarget.GetId(), out liveWordTarget) && (object)liveWordTarget == (object)wordTarget;
    }

    // removal

    [RPC]
    private void removeWord(int id, bool destroy)
    {
        WordTarget wordTarget;
        if (!wordTargets.TryGetValue(id, out wordTarget))
        {
            return;
        }

        wordTargets.Remove(id);
        creationTimes.Remove(id);

        if (wordTarget != null)
        {
            wordTarget.Deactivate();
        }

        PendingRemoval removal = new PendingRemoval();
        removal.Id = id;
        removal.WordTarget = wordTarget;
        removal.RemoveObject = destroy;
        pendingRemovals.Add(removal);
    }

    private void destroyWordLocal(WordTarget wordTarget)
    {
        if (isLive(wordTarget))
        {
            removeWord(wordTarget.GetId(), true);
        }
        else
        {
            // Already out of the game (RemoveWord without destroy): only the object is left.
            Destroy(wordTarget.gameObject);
        }
    }

    private void notifyRemoval(PendingRemoval removal)
    {
        GameController.OnWordRemoved(removal.Id);

        if (removal.RemoveObject && removal.WordTarget != null)
        {
            Destroy(removal.WordTarget.gameObject);
        }
    }
}
