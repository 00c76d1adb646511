using UnityEngine;

/// <summary>
/// This manager handles user input
/// </summary>
public class InputManager : Singleton<InputManager>
{
	public static string GetInputString()
	{
		return Input.inputString;
	}

	/// <summary>
	/// Applies one frame's typed characters in order, so a backspace in the same frame can remove a
	/// character typed just before it.
	/// </summary>
	public static string ApplyTextInput(string originalText, string inputString)
	{
		string newText = originalText;
		
		foreach(char c in inputString)
		{
			// Return/enter characters are ignored
			if (c == "\n"[0] || c == "\r"[0])
			{
			}
			else if (c == "\b"[0])
			{
				// backspace
				if(newText.Length != 0)
				{
					newText = newText.Substring(0, newText.Length - 1);
                    EffectsManager.PlayCommandDeleteSound(LocalPlayerId);
				}
			}
			else
			{
				// insert at the end
				newText += c;
                EffectsManager.PlayCommandTypeSound(LocalPlayerId);
            }
		}
		
		return newText;
	}
	
	public static bool GetCommandKey()
	{
		return Input.GetKeyDown(KeyCode.Return);
	}
	
	public static bool GetSwitchKey()
	{
		return Input.GetKeyDown(KeyCode.Tab);
	}

	/// <summary>
	/// Returns how far the abort key has been held beyond the threshold.
	/// Useful for gradually filling a progress bar that is dependent on button hold.
	/// </summary>
	/// <returns></returns>
	public static float GetMenuProgress()
	{
		// Past the 0.3 s threshold progress grows at twice real time, so 0.8 s of holding gives
		// 1.0.
		return Mathf.Max((Singleton<InputManager>.Instance.abortTime - _abortThreshold) * 2, 0f);
	}

	/// <summary>
	/// Hold time in seconds up to which releasing the abort key counts as an abort.
	/// </summary>
	private static float _abortThreshold = 0.3f;
	
	public static bool GetAbortKey()
	{
		return Singleton<InputManager>.Instance.abortKey;
	}

	public static bool GetPauseKey()
	{
		return Input.GetKeyDown(KeyCode.Pause);
	}

	private float abortTime;
	private bool abortKey;

	void Update()
	{
		// abortKey stays true for one frame only, the frame after release.
		if(abortKey)
		{
			abortKey = false;
		}

		if (Input.GetKey(KeyCode.Escape))
		{
			abortTime += Time.deltaTime;
		}

		if(Input.GetKeyUp(KeyCode.Escape))
		{
			// A short tap on Escape is an abort; a longer hold only fills the menu progress.
			if(abortTime <= _abortThreshold)
			{
				abortKey = true;
			}
			
			abortTime = 0;
		}
	}
}
