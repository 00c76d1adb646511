using UnityEngine;

public class GameModeAttention : GameMode
{
    private int lastId = 0;

    private float spawnTime;

    protected override void Awake()
    {
        ModeID = ATTENTION_ID;

        base.Awake();
    }

    public override void OnStart()
    {
        base.OnStart();

        if (HasAuthority)
        {
            SpawnNextWord();
        }
    }

    public override void OnWordFinished(int playerId, int wordId, bool perfect)
    {
        if (HasAuthority)
        {
            FlyWordOut(playerId, wordId);
            WordTargetManager.RemoveWord(wordId, false);

            SpawnNextWord();
        }

        // Reaction time is measured from the word appearing, on every peer.
        StatisticsAPIManager.UpdateTwitchSpeed(playerId, Time.time - spawnTime);

        base.OnWordFinished(playerId, wordId, perfect);
    }

    /// <summary>
    /// The id is reserved at once, while the word appears 1 to 5 s later.
    /// </summary>
    private void SpawnNextWord()
    {
        int id = lastId;
        ExecuteWithScheduler(CategoryType.Gameplay, UnityEngine.Random.Range(1.0f, 5.0f), () =>
        {
            GenerateWord(id, GetRandomPosition(), -1, new int[] { 0, 1 }, false);
        });
        lastId++;
    }

    /// <summary>
    /// spawnTime marks the moment the word appears on this peer, for the reaction-time statistic.
    /// </summary>
    public override void OnWordGenerated(WordTarget wordTarget)
    {
        base.OnWordGenerated(wordTarget);
        spawnTime = Time.time;
    }

    protected override string[] GetAdditionalValues()
    {
        return new string[] { StatisticsAPIManager.GetTwitchSpeed().ToString("n2"), string.Empty };
    }
}
