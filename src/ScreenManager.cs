/*
 * Applies display settings from OptionsManager. Outside the editor, Start sets the stored
 * resolution, fullscreen mode and vsync. While the object is enabled, it follows the options'
 * change events. Each resolution it sets is sent to game objects as OnResolutionChanged with a
 * two-element width/height array.
 */
using UnityEngine;

public class ScreenManager : Singleton<ScreenManager>
{
    #region Constructors

    public ScreenManager()
    {
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Called before the first Update.
    /// </summary>
    private void Start()
    {
        // Editor is not supported for setting the resolution.
        if (!Application.isEditor)
        {
            this.setResolution(OptionsManager.Instance.ResolutionWidth, OptionsManager.Instance.ResolutionHeight, OptionsManager.Instance.Fullscreen);
            this.SetVSync(OptionsManager.Instance.VSync);
        }
    }

    /// <summary>
    /// Called when the object becomes enabled.
    /// </summary>
    private void OnEnable()
    {
        // These handlers are removed in OnDisable, so a disabled manager ignores option changes.
        OptionsManager.OnResolutionChanged += this.SetResolution;
        OptionsManager.OnFullscreenChanged += this.SetFullscreen;
        OptionsManager.OnVSyncChanged += this.SetVSync;
    }

    /// <summary>
    /// Called when the object becomes disabled.
    /// </summary>
    private void OnDisable()
    {
        OptionsManager.OnVSyncChanged -= this.SetVSync;
        OptionsManager.OnFullscreenChanged -= this.SetFullscreen;
        OptionsManager.OnResolutionChanged -= this.SetResolution;
    }

    #endregion

    #region Instance Methods

    public void SetResolution(int width, int height)
    {
        // Keeps whatever fullscreen mode is current.
        this.setResolution(width, height, Screen.fullScreen);
    }

    private void setResolution(int width, int height, bool fullscreen)
    {
        Screen.SetResolution(width, height, fullscreen);

        this.SendMessageToAllGameObjects("OnResolutionChanged", new int[] { width, height });
    }

    public void SetFullscreen(bool fullscreen)
    {
        Screen.fullScreen = fullscreen;
    }

    public void SetVSync(bool vSync)
    {
        // A count of 1 waits for every vertical blank; 0 turns syncing off.
        QualitySettings.vSyncCount = vSync ? 1 : 0;
    }

    #endregion

    #region Static Methods

    public static bool IsResolutionValid(Resolution res)
    {
        // 1920x1080 gives 1.78 and passes; 2560x1080 gives 2.37 and fails. A height of zero yields
        // infinity or NaN, and both fail the range test.
        float ratio = (1f * res.width) / res.height;
        return ratio >= 1.2f && ratio <= 1.8f;
    }

    #endregion
}
