using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A square board of fields, each holding a word that either player may type to take the field.
/// Taking every field of a row, column or diagonal completes a line; it scores, and after a pause
/// the next board starts. A full board without a line starts the next board as well.
/// </summary>
public class GameModeLines : GameMode
{
    public FieldIndicator FieldIndicatorPrefab;
    public LineIndicator LineIndicatorPrefab;

    /// <summary>
    /// Seconds of gameplay time between a finished board and the next.
    /// </summary>
    public float BetweenGamesDelay = 3.0f;

    /// <summary>
    /// The board is never wider than this, whatever fits on the screen. Every field needs a word
    /// of its own first letter, so 3 (9 fields) leaves plenty of letters free.
    /// </summary>
    public int MaxBoardSize = 3;

    private const float fieldAlpha = 0.5f;
    private const float fadeDuration = 0.5f;

    /// <summary>
    /// Fields per row and per column. The field id is also the id of the field's word.
    /// </summary>
    private int size;
    private int[] owners;
    private Dictionary<int, FieldIndicator> fieldIndicators = new Dictionary<int, FieldIndicator>();

    /// <summary>
    /// True on the authority from a finished board until the next one starts.
    /// </summary>
    public bool BetweenGames { get; private set; }

    /// <summary>
    /// The lines of the board as field ids: rows, then columns, then both diagonals.
    /// </summary>
    public List<int[]> AI_LineRelations { get; private set; }

    protected override void Awake()
    {
        ModeID = LINES_ID;
        AI_LineRelations = new List<int[]>();

        base.Awake();
    }

    public override void Reset()
    {
        base.Reset();
        BetweenGames = false;
        AI_LineRelations.Clear();
        fieldIndicators.Clear();
    }

    public override void OnStart()
    {
        base.OnStart();

        if (HasAuthority)
        {
            CreateBoard();
            StartBoard();
        }
    }

    /// <summary>
    /// The board is as wide as fields of the longest word fit on the screen, up to MaxBoardSize.
    /// Indicators are created on every peer; the authority keeps its own, the other peers register
    /// theirs once their id arrives.
    /// </summary>
    private void CreateBoard()
    {
        size = Mathf.Min(MaxBoardSize, FieldIndicator.GetMaxCountForWordLength(Singleton<OptionsManager>.Instance.WordLenghtMaxReal));
        owners = new int[size * size];

        for (int id = 0; id < size * size; id++)
        {
            Vector3 position = GetFieldPosition(id);
            position.z = FieldIndicatorPrefab.transform.position.z;
            FieldIndicator fieldIndicator = (Extensions.InstantiateObject(FieldIndicatorPrefab.gameObject, position, Quaternion.identity) as GameObject).GetComponent<FieldIndicator>();
            fieldIndicator.Init(id);
            fieldIndicators[id] = fieldIndicator;
        }

        int[] diagonal = new int[size];
        int[] antiDiagonal = new int[size];
        for (int i = 0; i < size; i++)
        {
            int[] row = new int[size];
            int[] column = new int[size];
            for (int j = 0; j < size; j++)
            {
                row[j] = i * size + j;
                column[j] = j * size + i;
            }
            AI_LineRelations.Add(row);
            AI_LineRelations.Add(column);
            diagonal[i] = i * size + i;
            antiDiagonal[i] = i * size + (size - 1 - i);
        }
        AI_LineRelations.Add(diagonal);
        AI_LineRelations.Add(antiDiagonal);

        // One line indicator joins each pair of neighbouring fields on a line.
        foreach (int[] line in AI_LineRelations)
        {
            for (int i = 0; i < line.Length - 1; i++)
            {
                LineIndicator lineIndicator = (Extensions.InstantiateObject(LineIndicatorPrefab.gameObject, LineIndicatorPrefab.transform.position, Quaternion.identity) as GameObject).GetComponent<LineIndicator>();
                lineIndicator.Init(line[i], line[i + 1]);
            }
        }
    }

    /// <summary>
    /// Fields fill the screen width and the middle 60 % of its height, row 0 at the bottom.
    /// </summary>
    private Vector3 GetFieldPosition(int id)
    {
        return new Vector3((id % size + 0.5f) / size, 0.2f + 0.6f * (id / size + 0.5f) / size, 0.0f);
    }

    /// <summary>
    /// Every field is freed and gets a new word for both players.
    /// </summary>
    private void StartBoard()
    {
        if (!running)
        {
            return;
        }

        BetweenGames = false;
        for (int id = 0; id < size * size; id++)
        {
            owners[id] = -1;
            fieldIndicators[id].FadeColorAndAlpha(-1, fieldAlpha, fadeDuration);
            GenerateWord(id, GetFieldPosition(id), -1, new int[] { 0, 1 }, false);
        }
    }

    /// <summary>
    /// The remaining words go, the fields off the completed lines fade out, and the next board
    /// starts after BetweenGamesDelay.
    /// </summary>
    private void EndBoard(List<int[]> completedLines)
    {
        BetweenGames = true;

        foreach (int wordId in wordTargetsAllById.Keys)
        {
            WordTargetManager.DestroyWord(wordId);
        }

        for (int id = 0; id < size * size; id++)
        {
            if (!completedLines.Any(line => line.Contains(id)))
            {
                fieldIndicators[id].FadeAlpha(0.0f, fadeDuration);
            }
        }

        ExecuteWithScheduler(CategoryType.Gameplay, BetweenGamesDelay, StartBoard);
    }

    /// <summary>
    /// A finished word takes its field. Each line it completes scores one point per field; a field
    /// that completes more than one line at once earns Overkill.
    /// </summary>
    public override void OnWordFinished(int playerId, int wordId, bool perfect)
    {
        if (HasAuthority)
        {
            owners[wordId] = playerId;
            fieldIndicators[wordId].FadeColor(playerId, fadeDuration);
            WordTargetManager.DestroyWord(wordId);

            List<int[]> completedLines = AI_LineRelations.Where(line => line.Contains(wordId) && line.All(id => owners[id] == playerId)).ToList();
            if (completedLines.Count > 0)
            {
                IncPlayerScore(playerId, completedLines.Count * size);
                if (completedLines.Count > 1)
                {
                    StatisticsAPIManager.UnlockOverkill(playerId);
                }
                EndBoard(completedLines);
            }
            else if (!owners.Contains(-1))
            {
                EndBoard(completedLines);
            }
        }

        base.OnWordFinished(playerId, wordId, perfect);
    }

    /// <summary>
    /// A field without a word (not yet initialised, taken, or between boards) gives null rather than
    /// an exception.
    /// </summary>
    public override WordTarget GetWordTarget(int wordId)
    {
        WordTarget wordTarget;
        wordTargetsAllById.TryGetValue(wordId, out wordTarget);
        return wordTarget;
    }

    public int AI_GetOwner(int id)
    {
        return owners[id];
    }

    /// <summary>
    /// Called by the indicators of the peers without authority until their id has arrived.
    /// </summary>
    public override bool RegisterFieldIndicator(int id, FieldIndicator fieldIndicator)
    {
        if (id < 0)
        {
            return false;
        }
        fieldIndicators[id] = fieldIndicator;
        return true;
    }

    public override FieldIndicator GetFieldIndicator(int fieldIndicatorId)
    {
        FieldIndicator fieldIndicator;
        fieldIndicators.TryGetValue(fieldIndicatorId, out fieldIndicator);
        return fieldIndicator;
    }
}
