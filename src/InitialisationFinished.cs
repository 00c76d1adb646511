using UnityEngine;

public class InitialisationFinished : MonoBehaviourExtended 
{

	public float delay = 0f;
	public string LevelToLoad;
	public bool skipable = true;

	// Use this for initialization
	void Start () 
	{
        Cursor.visible = false;
		// Either this delay or any key press ends the screen, whichever comes first.
		ExecuteDelayed(delay, finished);
	}

	void Update()
	{
		if(skipable && Input.anyKeyDown)
			finished();
	}

	void finished()
	{
		// Stop the Coroutine called by ExecuteDelayed. Otherwise both the ExecuteDelayed and the skip call loadLevel multiple times.
		StopAllCoroutines();

		// This will stop the skip check in Update.
		enabled = false;
		Loader.LoadLevel(LevelToLoad, false);
	}
}
