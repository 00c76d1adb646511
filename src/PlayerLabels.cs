/*
 * Holds one player's score panel texts and keeps them in the player color. It subscribes to player
 * color scheme changes in Awake and applies the current scheme at once. Setters write formatted
 * values into the individual labels, and Reset blanks all of them. Update repositions the
 * score-limit label next to the score each frame, mirrored by side.
 */
using UnityEngine;

public class PlayerLabels : MonoBehaviourExtended
{
    /// <summary>
    /// 0 places the score-limit label to the right of the score and 1 to the left; other values
    /// leave its position alone.
    /// </summary>
    public int id;
    public GUIText Score;
    public GUIText Hits;
    public GUIText Combo;
    public GUIText Misses;
    public GUIText GWPM;
    public GUIText NWPM;
    public GUIText ScoreLimit;

    protected void Awake()
    {
        OptionsManager.OnPlayerColorSchemeChanged += SetColorScheme;
        SetColorScheme(OptionsManager.GetPlayerColor(0), OptionsManager.GetPlayerColor(1));
    }

    protected void OnDestroy()
    {
        OptionsManager.OnPlayerColorSchemeChanged -= SetColorScheme;
    }

    public void SetColorScheme(Color local, Color remote)
    {
        // Id 0 takes the local color and any other id takes the remote color; each label keeps its
        // own alpha.
        Color color = id == 0 ? local : remote;
        Score.color = color.WithAlpha(Score.color.a);
        Hits.color = color.WithAlpha(Hits.color.a);
        Combo.color = color.WithAlpha(Combo.color.a);
        Misses.color = color.WithAlpha(Misses.color.a);
        GWPM.color = color.WithAlpha(GWPM.color.a);
        NWPM.color = color.WithAlpha(NWPM.color.a);
        ScoreLimit.color = color.WithAlpha(ScoreLimit.color.a);
    }

    public void Reset()
    {
        Score.text = string.Empty;
        Hits.text = string.Empty;
        Combo.text = string.Empty;
        Misses.text = string.Empty;
        GWPM.text = string.Empty;
        NWPM.text = string.Empty;
        ScoreLimit.text = string.Empty;
    }

    public void SetScore(int value)
    {
        Score.text = value.ToString();
    }

    public void SetCombo(string value)
    {
        Combo.text = value;
    }

    public void SetHits(int value)
    {
        Hits.text = value.ToString();
    }

    public void SetMisses(int value)
    {
        Misses.text = value.ToString();
    }

    public void SetGWPM(float value)
    {
        // A negative value means there is no figure yet and shows "-". Otherwise the value is
        // rounded, e.g. 42.6 becomes "43".
        if (value >= 0f)
        {
            GWPM.text = Mathf.RoundToInt(value).ToString();
        }
        else
        {
            GWPM.text = "-";
        }
    }

    public void SetNWPM(float value)
    {
        if (value >= 0f)
        {
            NWPM.text = Mathf.RoundToInt(value).ToString();
        }
        else
        {
            NWPM.text = "-";
        }
    }

    public void SetScoreLimit(string text)
    {
        ScoreLimit.text = text;
    }

    protected void Update()
    {
        if (id == 0)
        {
            // Pixel sizes are divided by the screen size to get position offsets. For example, an
            // 80 px wide score on an 800 px screen shifts the label 0.1 to the right. The label is
            // also lowered by the height difference between the two texts.
            ScoreLimit.transform.position = Score.transform.position + new Vector3(+1f * Score.GetScreenRect().width / Screen.width, -1f * (Score.GetScreenRect().height - ScoreLimit.GetScreenRect().height) / Screen.height, 0.0f);
        }
        else if (id == 1)
        {
            // Same offset as for id 0 but to the left, so the label sits on the score's inner side
            // for the second panel.
            ScoreLimit.transform.position = Score.transform.position + new Vector3(-1f * Score.GetScreenRect().width / Screen.width, -1f * (Score.GetScreenRect().height - ScoreLimit.GetScreenRect().height) / Screen.height, 0.0f);
        }
    }
}
