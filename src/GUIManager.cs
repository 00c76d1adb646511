/*
 * Drives the in-game HUD and offers measuring and formatting helpers. Update pushes gross and net
 * WPM for players 0 and 1 to their labels once per WPMUpdateInterval seconds. OnGUI rewrites time,
 * score, combo, hits, misses and score limit on every GUI pass, and spawns a rising popup when a
 * player's rounded score or combo climbs above the last value seen. Reset, which level loading
 * triggers, clears those last values and the WPM timer. Text sizes are measured by writing into
 * scratch GUI texts and reading back their screen rects.
 */
using UnityEngine;

public class GUIManager : Singleton<GUIManager>
{
	public RisingText ScorePrefab;
	public RisingText ComboPrefab;

	public MovingCrosshair MovingCrosshair;
	public MovingCrosshairMenu MovingCrosshairMenu;
	public ZeroingCrosshair ZeroingCrosshair;
	public ZeroingCrosshairMenu ZeroingCrosshairMenu;

	public WordTargetGame WordTargetGame;

	private float wpmUpdateTimeLeft;
	public float WPMUpdateInterval = 10f;

	/// <summary>
	/// Last score and combo seen per player; a popup appears only when the current value exceeds
	/// these.
	/// </summary>
	private int[] lastScore = new int[Globals.MaxPlayers];
	private float[] lastCombo = new float[Globals.MaxPlayers];

	/// <summary>
	/// Null when no valid GUIContainer exists, so every label write below is skipped then.
	/// </summary>
	private static GUIContainer guiContainer
	{
		get { return Singleton<GUIContainer>.InstanceIsValid ? Singleton<GUIContainer>.Instance : null; }
	}

	public void OnLevelLoading ()
	{
		Reset();
	}

	public static void Reset ()
	{
		Instance.lastScore = new int[Globals.MaxPlayers];
		Instance.lastCombo = new float[Globals.MaxPlayers];

		if (guiContainer != null)
		{
			for (int i = 0; i < guiContainer.PlayerLabels.Length; i++)
			{
				guiContainer.PlayerLabels[i].Reset();
			}
		}

		Instance.wpmUpdateTimeLeft = Instance.WPMUpdateInterval;
	}

	void Update()
	{
		Instance.wpmUpdateTimeLeft -= Time.deltaTime;
		if (Instance.wpmUpdateTimeLeft <= 0f)
		{
			if (guiContainer != null)
			{
				// Players 0 and 1 only; i indexes the stats and LocalizePlayerId(i) picks the
				// label slot.
				for (int i = 0; i <= 1; i++)
				{
					guiContainer.PlayerLabels[MonoBehaviourExtended.LocalizePlayerId(i)].SetGWPM(GameController.GetPlayerStats(i).GWPM);
					guiContainer.PlayerLabels[MonoBehaviourExtended.LocalizePlayerId(i)].SetNWPM(GameController.GetPlayerStats(i).NWPM);
				}
			}

			Instance.wpmUpdateTimeLeft = Instance.WPMUpdateInterval;
		}
	}

	void OnGUI()
	{
		if (guiContainer != null)
		{
			guiContainer.TimeLabel.text = FormatTime(GameController.GetDisplayTime());

			for (int i = 0; i <= 1; i++)
			{
				TextAlignment align = (MonoBehaviourExtended.LocalizePlayerId(i) == 0) ? TextAlignment.Left : TextAlignment.Right;
				int currentScore = Mathf.CeilToInt(GameController.GetPlayerStats(i).Score);

				if (currentScore > lastScore[i])
				{
					Rect scoreRect = guiContainer.PlayerLabels[MonoBehaviourExtended.LocalizePlayerId(i)].Score.GetScreenRect();
					// Puts the popup 15 px outside the label: for slot 0, x = xMax + 15; for slot
					// 1, x = xMax - width + 15 - 30 = xMin - 15.
					Vector3 position = new Vector3(scoreRect.xMax - scoreRect.width * MonoBehaviourExtended.LocalizePlayerId(i) + 15f - (30 * MonoBehaviourExtended.LocalizePlayerId(i)), scoreRect.yMin, 0f);

					RisingText rising = (Extensions.InstantiateObjectLocal(ScorePrefab, Camera.main.ScreenToViewportPoint(position)) as GameObject).GetComponent<RisingText>();
					rising.GetComponent<GUIText>().alignment = align;
					rising.Init("+" + (currentScore - lastScore[i]), i);

					lastScore[i] = currentScore;
				}

				// Compared after rounding to one decimal, so a move from 1.21 to 1.24 (both 1.2)
				// spawns no popup.
				float currentCombo = RoundCombo(GameController.GetPlayerStats(i).ComboValue);

				if (currentCombo > lastCombo[i])
				{
					Rect comboRect = guiContainer.PlayerLabels[MonoBehaviourExtended.LocalizePlayerId(i)].Combo.GetScreenRect();
					Vector3 position = new Vector3(comboRect.xMax - comboRect.width * MonoBehaviourExtended.LocalizePlayerId(i) + 15f - (30 * MonoBehaviourExtended.LocalizePlayerId(i)), comboRect.yMin, 0f);

					float dif = currentCombo - lastCombo[i];

					RisingText rising = (Extensions.InstantiateObjectLocal(ComboPrefab, Camera.main.ScreenToViewportPoint(position)) as GameObject).GetComponent<RisingText>();
					rising.GetComponent<GUIText>().alignment = align;
					rising.Init((dif >= 0 ? "+" : string.Empty) + dif.ToString("F1"), i);
				}
				// Kept after a drop too, so the next rise shows its popup.
				lastCombo[i] = currentCombo;

				guiContainer.PlayerLabels[MonoBehaviourExtended.LocalizePlayerId(i)].SetScore(currentScore);
				guiContainer.PlayerLabels[MonoBehaviourExtended.LocalizePlayerId(i)].SetCombo(FormatCombo(currentCombo));
				guiContainer.PlayerLabels[MonoBehaviourExtended.LocalizePlayerId(i)].SetHits(GameController.GetPlayerStats(i).Hits);
				guiContainer.PlayerLabels[MonoBehaviourExtended.LocalizePlayerId(i)].SetMisses(GameController.GetPlayerStats(i).Misses);
				// With the score-limit victory condition and a limit of 500, slot 1 gets "500 / "
				// and slot 0 " / 500", with non-breaking spaces; otherwise the text is empty.
				guiContainer.PlayerLabels[MonoBehaviourExtended.LocalizePlayerId(i)].SetScoreLimit((OptionsManager.Instance.VictoryCondition == VictoryCondition.Scorelimit) ? (MonoBehaviourExtended.LocalizePlayerId(i) == 1) ? string.Empty + OptionsManager.Instance.ScoreLimit + '\u00A0' + "/" + '\u00A0' : '\u00A0' + "/" + '\u00A0' + OptionsManager.Instance.ScoreLimit : string.Empty);
			}
		}
	}


	public static Rect GetScreenRect (GUIText guiText, string text)
	{
		return GetScreenRect(guiText.font, guiText.fontSize, guiText.fontStyle, text);
	}

	public static Rect GetScreenRect (Font font, int fontSize, FontStyle fontStyle, string text)
	{
		return Instance.getScreenRect(font, fontSize, fontStyle, text);
	}

	/// <summary>
	/// Uses this object's own GUIText as a scratch measure: switched on, given the font settings
	/// and text, measured, then switched off; the settings and text stay set.
	/// </summary>
	Rect getScreenRect (Font font, int fontSize, FontStyle fontStyle, string text)
	{
		GetComponent<GUIText>().enabled = true;

		GetComponent<GUIText>().font = font;
		GetComponent<GUIText>().fontSize = fontSize;
		GetComponent<GUIText>().fontStyle = fontStyle;
		GetComponent<GUIText>().text = text;

		Rect rect = GetComponent<GUIText>().GetScreenRect();

		GetComponent<GUIText>().enabled = false;

		return rect;
	}


	public static Rect GetWordTargetBoundingBox (string word)
	{
		return Instance.getWordTargetBoundingBox(word);
	}

	/// <summary>
	/// Overwrites the target text and both player texts of WordTargetGame with the word, then
	/// returns that game's combined box; the word remains in those texts.
	/// </summary>
	Rect getWordTargetBoundingBox (string word)
	{
		WordTargetGame.TargetText.text = word;
		WordTargetGame.PlayerTexts[0].text = word;
		WordTargetGame.PlayerTexts[1].text = word;

		return WordTargetGame.GetBoundingBox();
	}


	/// <summary>
	/// Rounds to one decimal place, e.g. 1.26 -&gt; 12.6 -&gt; 13 -&gt; 1.3.
	/// </summary>
	public static float RoundCombo(float value)
	{
		return (Mathf.Round(value * 10f) / 10f);
	}

	public static string FormatCombo(float value)
	{
		// "n1" formats per the current culture, then "x" is appended, e.g. 1.3 gives "1.3x".
		return RoundCombo(value).ToString("n1") + "x";
	}

	public static string FormatTime(float secs)
	{
		// Drops the fraction, then writes minutes unpadded and seconds padded to two digits, e.g.
		// 125.7 gives 125 and "2:05".
		int iSecs = Mathf.FloorToInt(secs);
		return (iSecs / 60) + ":" + (iSecs % 60).ToString("D2");
	}

	public static string DisplayBool(bool value)
	{
		return (value) ? "Yes" : "No";
	}


	/// <summary>
	/// Union of all element rects; with an empty array the rect is built from the infinite starting
	/// values.
	/// </summary>
	public static Rect GetScreenBounds (GUIElement[] elements)
	{
		float xMin = float.PositiveInfinity;
		float xMax = -float.PositiveInfinity;
		float yMin = float.PositiveInfinity;
		float yMax = -float.PositiveInfinity;

		for (int i = 0; i < elements.Length; i++)
		{
			Rect rect = elements[i].GetScreenRect();
			xMin = Mathf.Min(xMin, rect.xMin);
			xMax = Mathf.Max(xMax, rect.xMax);
			yMin = Mathf.Min(yMin, rect.yMin);
			yMax = Mathf.Max(yMax, rect.yMax);
		}

		return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
	}

	public static Rect GetScreenBounds (Rect[] elements)
	{
		float xMin = float.PositiveInfinity;
		float xMax = -float.PositiveInfinity;
		float yMin = float.PositiveInfinity;
		float yMax = -float.PositiveInfinity;

		for (int i = 0; i < elements.Length; i++)
		{
			Rect rect = elements[i];
			xMin = Mathf.Min(xMin, rect.xMin);
			xMax = Mathf.Max(xMax, rect.xMax);
			yMin = Mathf.Min(yMin, rect.yMin);
			yMax = Mathf.Max(yMax, rect.yMax);
		}

		return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
	}

	public static void SetTarget (int wordId, bool menu)
	{
		Instance.setTarget(wordId, menu);
	}

	public void setTarget (int wordId, bool menu)
	{
		// The menu flag picks the menu crosshair pair over the in-game pair; both crosshairs of a
		// pair get the same word id.
		if (menu)
		{
			MovingCrosshairMenu.SetTarget(wordId);
			ZeroingCrosshairMenu.SetTarget(wordId);
		}
		else
		{
			MovingCrosshair.SetTarget(wordId);
			ZeroingCrosshair.SetTarget(wordId);
		}
	}

}
