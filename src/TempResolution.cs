using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The screen size being chosen on the resolution page, shown in the GUIText on its object; it
/// steps through the sizes the screen offers that ScreenManager accepts. MenuSetResolution
/// applies it.
/// </summary>
public class TempResolution : MonoBehaviourExtended
{
    private List<Resolution> resolutions = new List<Resolution>();
    private int index;

    public int Width
    {
        get { return resolutions[index].width; }
    }

    public int Height
    {
        get { return resolutions[index].height; }
    }

    /// <summary>
    /// Starts at the stored size, or at the first size when the stored one is not offered.
    /// </summary>
    void OnEnable()
    {
        resolutions.Clear();
        index = 0;
        foreach (Resolution resolution in Screen.resolutions)
        {
            if (ScreenManager.IsResolutionValid(resolution))
            {
                if (resolution.width == OptionsManager.Instance.ResolutionWidth && resolution.height == OptionsManager.Instance.ResolutionHeight)
                {
                    index = resolutions.Count;
                }
                resolutions.Add(resolution);
            }
        }
        show();
    }

    /// <summary>
    /// Wraps from the last size to the first.
    /// </summary>
    public void NextResolution()
    {
        index = (index + 1) % resolutions.Count;
        show();
    }

    /// <summary>
    /// Wraps from the first size to the last.
    /// </summary>
    public void LastResolution()
    {
        index = (index + resolutions.Count - 1) % resolutions.Count;
        show();
    }

    private void show()
    {
        // The same form as ResolutionDisplay, for example 1920x1080.
        GetComponent<GUIText>().text = Width + "x" + Height;
    }
}
