using UnityEngine;


/// <summary>
/// Fades this label to half opacity while any word target's screen rect overlaps it, and back to
/// full when none do.
/// </summary>
[RequireComponent (typeof(GUIText))]
public class FadeOnDemand : MonoBehaviour 
{
	bool faded;

	void OnGUI ()
	{
		Rect rect = GetComponent<GUIText>().GetScreenRect();
		bool fade = false;

		foreach (WordTarget target in GameController.AllWordTargets)
		{
			if (rect.Overlaps(target.GetScreenRect()))
			{
				fade = true;
				break;
			}
		}

		//Only fade if it hasn't already been faded (That would be a waste)
		if (fade != faded)
		{
			iTween.FadeTo(gameObject, fade ? 0.5f : 1f, 0.5f);
			faded = fade;
		}
	}

}
