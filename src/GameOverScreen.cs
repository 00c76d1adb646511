/*
 * Fills in and reveals the end-of-match results panel, with the local player's figures in one
 * column and the other player's beside them. Awake hooks the panel's colors to OptionsManager's
 * static scheme events and applies the current scheme at once. OnDestroy unhooks them again. The
 * static SetResult and Enable both go through the singleton Instance. SetResult writes the
 * headline, plays the matching end sound and fills every stat text. Enable fades each element to
 * visible and then puts the game menu into its game-over state.
 */
using UnityEngine;

public class GameOverScreen : Singleton<GameOverScreen>
{
    public GUIText Result;
    public GUIText Time;
    /// <summary>
    /// Column heads; like every Own/Other pair they take the local and remote player colors in
    /// SetPlayerColorScheme rather than the UI scheme.
    /// </summary>
    public GUIText HeadOwn;
    public GUIText HeadOther;
    public GUIText ScoreTitle;
    public GUIText ScoreOwn;
    public GUIText ScoreOther;
    public GUIText AccuracyTitle;
    public GUIText AccuracyOwn;
    public GUIText AccuracyOther;
    public GUIText GWPMTitle;
    public GUIText GWPMOwn;
    public GUIText GWPMOther;
    public GUIText NWPMTitle;
    public GUIText NWPMOwn;
    public GUIText NWPMOther;
    public GUIText PerfectWordsTitle;
    public GUIText PerfectWordsOwn;
    public GUIText PerfectWordsOther;
    public GUIText HighestSeriesTitle;
    public GUIText HighestSeriesOwn;
    public GUIText HighestSeriesOther;
    /// <summary>
    /// The mode row: Own and Other hold per-player values, Shared holds one value for both players,
    /// and setResult fills either the pair or Shared and blanks the rest.
    /// </summary>
    public GUIText ModeSpecificTitle;
    public GUIText ModeSpecificOwn;
    public GUIText ModeSpecificOther;
    public GUIText ModeSpecificShared;
    /// <summary>
    /// Its vertical position depends on whether the mode row is shown; see the end of setResult.
    /// </summary>
    public GUIText Info;
    /// <summary>
    /// Tinted with the scheme's background color and, unlike the texts, faded only to partial
    /// opacity in Enable.
    /// </summary>
    public GUITexture Background;

    /// <summary>
    /// Subscribes first and then applies the current colors directly, so the panel is colored
    /// correctly before any scheme change is ever raised.
    /// </summary>
    protected void Awake()
    {
        OptionsManager.OnColorSchemeChanged += SetColorScheme;
        SetColorScheme(OptionsManager.GetActiveColor(), OptionsManager.GetInactiveColor(), OptionsManager.GetShadowColor(), OptionsManager.GetBackgroundColor());

        OptionsManager.OnPlayerColorSchemeChanged += SetPlayerColorScheme;
        SetPlayerColorScheme(OptionsManager.GetPlayerColor(0), OptionsManager.GetPlayerColor(1));
    }

    /// <summary>
    /// Removes both handlers added in Awake; without this the static OptionsManager events would
    /// keep calling into this destroyed component.
    /// </summary>
    protected void OnDestroy()
    {
        OptionsManager.OnColorSchemeChanged -= SetColorScheme;
        OptionsManager.OnPlayerColorSchemeChanged -= SetPlayerColorScheme;
    }

    /// <summary>
    /// Only the headline, time, titles, shared mode value, Info and Background follow the UI
    /// scheme, while the per-player values are handled by SetPlayerColorScheme; the active and
    /// shadow colors are not used here.
    /// </summary>
    public void SetColorScheme(Color active, Color inactive, Color shadow, Color background)
    {
        // Each new color is given the element's current alpha, so a scheme change while the panel
        // is hidden or mid-fade leaves its visibility as it was.
        Result.color = inactive.WithAlpha(Result.color.a);

        Time.color = inactive.WithAlpha(Time.color.a);

        ScoreTitle.color = inactive.WithAlpha(ScoreTitle.color.a);

        AccuracyTitle.color = inactive.WithAlpha(AccuracyTitle.color.a);

        GWPMTitle.color = inactive.WithAlpha(GWPMTitle.color.a);

        NWPMTitle.color = inactive.WithAlpha(NWPMTitle.color.a);

        PerfectWordsTitle.color = inactive.WithAlpha(PerfectWordsTitle.color.a);

        HighestSeriesTitle.color = inactive.WithAlpha(HighestSeriesTitle.color.a);

        ModeSpecificTitle.color = inactive.WithAlpha(ModeSpecificTitle.color.a);
        ModeSpecificShared.color = inactive.WithAlpha(ModeSpecificTitle.color.a);

        Info.color = inactive.WithAlpha(Info.color.a);

        Background.color = background.WithAlpha(Background.color.a);
    }

    /// <summary>
    /// Local goes to every Own text and remote to every Other text; Awake passes player colors 0
    /// and 1 in that order.
    /// </summary>
    public void SetPlayerColorScheme(Color local, Color remote)
    {
        HeadOwn.color = local.WithAlpha(HeadOwn.color.a);
        HeadOther.color = remote.WithAlpha(HeadOther.color.a);

        ScoreOwn.color = local.WithAlpha(ScoreOwn.color.a);
        ScoreOther.color = remote.WithAlpha(ScoreOther.color.a);

        AccuracyOwn.color = local.WithAlpha(AccuracyOwn.color.a);
        AccuracyOther.color = remote.WithAlpha(AccuracyOther.color.a);

        GWPMOwn.color = local.WithAlpha(GWPMOwn.color.a);
        GWPMOther.color = remote.WithAlpha(GWPMOther.color.a);

        NWPMOwn.color = local.WithAlpha(NWPMOwn.color.a);
        NWPMOther.color = remote.WithAlpha(NWPMOther.color.a);

        PerfectWordsOwn.color = local.WithAlpha(PerfectWordsOwn.color.a);
        PerfectWordsOther.color = remote.WithAlpha(PerfectWordsOther.color.a);

        HighestSeriesOwn.color = local.WithAlpha(HighestSeriesOwn.color.a);
        HighestSeriesOther.color = remote.WithAlpha(HighestSeriesOther.color.a);

        ModeSpecificOwn.color = local.WithAlpha(ModeSpecificOwn.color.a);
        ModeSpecificOther.color = remote.WithAlpha(ModeSpecificOther.color.a);
    }

    /// <summary>
    /// Static entry point that forwards everything to the singleton; each per-player array must
    /// have entries at both LocalPlayerId and InvertPlayerId(LocalPlayerId).
    /// </summary>
    public static void SetResult(int mode, int winnerId, float[] scores, float[] accuracy, float[] gwpm, float[] nwpm, int[] perfectWords, float[] highestSeries, float time, string[] additionalValues)
    {
        Instance.setResult(mode, winnerId, scores, accuracy, gwpm, nwpm, perfectWords, highestSeries, time, additionalValues);
    }

    private void setResult(int mode, int winnerId, float[] scores, float[] accuracy, float[] gwpm, float[] nwpm, int[] perfectWords, float[] highestSeries, float time, string[] additionalValues)
    {
        // A winnerId of -1 means a draw; any other id is checked against the local player to
        // choose victory or defeat, each with its own end sound.
        if (winnerId == -1)
        {
            Result.text = "Draw!";
            EffectsManager.PlayEndDrawSound();
        }
        else if (IsPlayerIdLocal(winnerId))
        {
            Result.text = "Victory!";
            EffectsManager.PlayEndWinSound();
        }
        else
        {
            Result.text = "Defeat!";
            EffectsManager.PlayEndLooseSound();
        }

        Time.text = "(after " + GUIManager.FormatTime(time) + " min.)";

        // Own texts always read the local player's slot and Other texts the inverted slot, so the
        // local figures land in the Own column whatever the local id is.
        ScoreOwn.text = scores[LocalPlayerId].ToString();
        ScoreOther.text = scores[InvertPlayerId(LocalPlayerId)].ToString();

        // Accuracy arrives as a fraction and is scaled to a percent with two decimals, e.g. 0.9234
        // becomes 92.34 and shows as 92.34%.
        AccuracyOwn.text = (accuracy[LocalPlayerId] * 100.0f).ToString("n2") + "%";
        AccuracyOther.text = (accuracy[InvertPlayerId(LocalPlayerId)] * 100.0f).ToString("n2") + "%";

        // Words-per-minute values are rounded to whole numbers for display, e.g. 67.6 shows as 68.
        GWPMOwn.text = Mathf.RoundToInt(gwpm[LocalPlayerId]).ToString();
        GWPMOther.text = Mathf.RoundToInt(gwpm[InvertPlayerId(LocalPlayerId)]).ToString();

        NWPMOwn.text = Mathf.RoundToInt(nwpm[LocalPlayerId]).ToString();
        NWPMOther.text = Mathf.RoundToInt(nwpm[InvertPlayerId(LocalPlayerId)]).ToString();

        PerfectWordsOwn.text = perfectWords[LocalPlayerId].ToString();
        PerfectWordsOther.text = perfectWords[InvertPlayerId(LocalPlayerId)].ToString();

        HighestSeriesOwn.text = GUIManager.FormatCombo(highestSeries[LocalPlayerId]);
        HighestSeriesOther.text = GUIManager.FormatCombo(highestSeries[InvertPlayerId(LocalPlayerId)]);

        // The mode row appears only when StatisticsAPIManager reports achievement support and the
        // mode is one of the listed ones; in every other case the final branch clears it.
        if (StatisticsAPIManager.SupportsAchievements() && mode == GameMode.ATTENTION_ID)
        {
            ModeSpecificTitle.text = "Slowest finish:";
            ModeSpecificOwn.text = string.Empty;
            ModeSpecificOther.text = string.Empty;
            // ATTENTION_ID, STREAM_ID and TUG_ID show one shared figure taken from
            // additionalValues[0] and leave both per-player cells blank.
            ModeSpecificShared.text = additionalValues[0];
            // With the mode row shown, Info sits at viewport height 0.225, keeping its x and z.
            Info.transform.position = new Vector3(Info.transform.position.x, 0.225f, Info.transform.position.z);
        }
        else if (StatisticsAPIManager.SupportsAchievements() && mode == GameMode.STREAM_ID)
        {
            ModeSpecificTitle.text = "Words missed:";
            ModeSpecificOwn.text = string.Empty;
            ModeSpecificOther.text = string.Empty;
            ModeSpecificShared.text = additionalValues[0];
            Info.transform.position = new Vector3(Info.transform.position.x, 0.225f, Info.transform.position.z);
        }
        else if (StatisticsAPIManager.SupportsAchievements() && mode == GameMode.CREATIVITY_ID)
        {
            ModeSpecificTitle.text = "Starting characters:";
            // CREATIVITY_ID, REFLECT_ID, PROJECTILES_ID and GUESS_ID show per-player strings
            // indexed like the stat arrays, so additionalValues needs both player slots here.
            ModeSpecificOwn.text = additionalValues[LocalPlayerId];
            ModeSpecificOther.text = additionalValues[InvertPlayerId(LocalPlayerId)];
            ModeSpecificShared.text = string.Empty;
            Info.transform.position = new Vector3(Info.transform.position.x, 0.225f, Info.transform.position.z);
        }
        else if (StatisticsAPIManager.SupportsAchievements() && mode == GameMode.TUG_ID)
        {
            ModeSpecificTitle.text = "Line movement:";
            ModeSpecificOwn.text = string.Empty;
            ModeSpecificOther.text = string.Empty;
            ModeSpecificShared.text = additionalValues[0];
            Info.transform.position = new Vector3(Info.transform.position.x, 0.225f, Info.transform.position.z);
        }
        else if (StatisticsAPIManager.SupportsAchievements() && mode == GameMode.REFLECT_ID)
        {
            ModeSpecificTitle.text = "Min. word length:";
            ModeSpecificOwn.text = additionalValues[LocalPlayerId];
            ModeSpecificOther.text = additionalValues[InvertPlayerId(LocalPlayerId)];
            ModeSpecificShared.text = string.Empty;
            Info.transform.position = new Vector3(Info.transform.position.x, 0.225f, Info.transform.position.z);
        }
        else if (StatisticsAPIManager.SupportsAchievements() && mode == GameMode.PROJECTILES_ID)
        {
            ModeSpecificTitle.text = "Nearest word:";
            ModeSpecificOwn.text = additionalValues[LocalPlayerId];
            ModeSpecificOther.text = additionalValues[InvertPlayerId(LocalPlayerId)];
            ModeSpecificShared.text = string.Empty;
            Info.transform.position = new Vector3(Info.transform.position.x, 0.225f, Info.transform.position.z);
        }
        else if (StatisticsAPIManager.SupportsAchievements() && mode == GameMode.GUESS_ID)
        {
            ModeSpecificTitle.text = "Guess accuracy:";
            ModeSpecificOwn.text = additionalValues[LocalPlayerId];
            ModeSpecificOther.text = additionalValues[InvertPlayerId(LocalPlayerId)];
            ModeSpecificShared.text = string.Empty;
            Info.transform.position = new Vector3(Info.transform.position.x, 0.225f, Info.transform.position.z);
        }
        else
        {
            ModeSpecificTitle.text = string.Empty;
            ModeSpecificOwn.text = string.Empty;
            ModeSpecificOther.text = string.Empty;
            ModeSpecificShared.text = string.Empty;
            // With no mode row, Info moves up to viewport height 0.275.
            Info.transform.position = new Vector3(Info.transform.position.x, 0.275f, Info.transform.position.z);
        }
    }

    /// <summary>
    /// Starts half-second fades on all elements together; iTween runs them over later frames, so
    /// the menu switch at the end happens while the fades are still in progress.
    /// </summary>
    public static void Enable()
    {
        // Background fades only to a partial alpha, while every text fades to fully opaque.
        iTween.FadeTo(Instance.Background.gameObject, 0.43137255f, 0.5f);
        iTween.FadeTo(Instance.Result.gameObject, 1.0f, 0.5f);
        iTween.FadeTo(Instance.Time.gameObject, 1.0f, 0.5f);

        iTween.FadeTo(Instance.HeadOwn.gameObject, 1.0f, 0.5f);
        iTween.FadeTo(Instance.HeadOther.gameObject, 1.0f, 0.5f);

        iTween.FadeTo(Instance.ScoreTitle.gameObject, 1.0f, 0.5f);
        iTween.FadeTo(Instance.ScoreOwn.gameObject, 1.0f, 0.5f);
        iTween.FadeTo(Instance.ScoreOther.gameObject, 1.0f, 0.5f);
        iTween.FadeTo(Instance.AccuracyTitle.gameObject, 1.0f, 0.5f);
        iTween.FadeTo(Instance.AccuracyOwn.gameObject, 1.0f, 0.5f);
        iTween.FadeTo(Instance.AccuracyOther.gameObject, 1.0f, 0.5f);
        iTween.FadeTo(Instance.GWPMTitle.gameObject, 1.0f, 0.5f);
        iTween.FadeTo(Instance.GWPMOwn.gameObject, 1.0f, 0.5f);
        iTween.FadeTo(Instance.GWPMOther.gameObject, 1.0f, 0.5f);
        iTween.FadeTo(Instance.NWPMTitle.gameObject, 1.0f, 0.5f);
        iTween.FadeTo(Instance.NWPMOwn.gameObject, 1.0f, 0.5f);
        iTween.FadeTo(Instance.NWPMOther.gameObject, 1.0f, 0.5f);
        iTween.FadeTo(Instance.PerfectWordsTitle.gameObject, 1.0f, 0.5f);
        iTween.FadeTo(Instance.PerfectWordsOwn.gameObject, 1.0f, 0.5f);
        iTween.FadeTo(Instance.PerfectWordsOther.gameObject, 1.0f, 0.5f);
        iTween.FadeTo(Instance.HighestSeriesTitle.gameObject, 1.0f, 0.5f);
        iTween.FadeTo(Instance.HighestSeriesOwn.gameObject, 1.0f, 0.5f);
        iTween.FadeTo(Instance.HighestSeriesOther.gameObject, 1.0f, 0.5f);
        iTween.FadeTo(Instance.ModeSpecificTitle.gameObject, 1.0f, 0.5f);
        iTween.FadeTo(Instance.ModeSpecificOwn.gameObject, 1.0f, 0.5f);
        iTween.FadeTo(Instance.ModeSpecificOther.gameObject, 1.0f, 0.5f);
        iTween.FadeTo(Instance.ModeSpecificShared.gameObject, 1.0f, 0.5f);

        iTween.FadeTo(Instance.Info.gameObject, 1.0f, 0.5f);

        ((GameMenu)Menu.Instance).enableGameOver();
    }
}
