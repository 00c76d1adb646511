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
    /// The id is reserved at once, while the word appears 1 to 5 s later. spawnTime marks the
    /// moment it appears, for the reaction-time statistic.
    /// </summary>
    private void SpawnNextWord()
    {
        ExecuteWithScheduler(CategoryType.Gameplay, UnityEngine.Random.Range(1.0f, 5.0f), () =>
        {
            spawnTime = Time.time;
            GenerateWord(lastId, GetRandomPosition(), -1, new int[] { 0, 1 }, false);
        });
        lastId++;
    }

    protected override string[] GetAdditionalValues()
    {
        return new string[] { StatisticsAPIManager.GetTwitchSpeed().ToString("n2"), string.Empty };
    }
}
