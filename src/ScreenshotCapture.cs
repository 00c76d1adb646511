/*
 * Saves a timestamped PNG screenshot when the configured key is pressed, except in the web player.
 */
using System;
using UnityEngine;

public class ScreenshotCapture : MonoBehaviour
{
    public KeyCode ScreenshotKey = KeyCode.F12;

    #region Event Handlers

    /// <summary>
    /// Called on every Update.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(this.ScreenshotKey) && !Application.isWebPlayer)
        {
            // The name carries time to the second, so two shots in one second share a file name.
            Application.CaptureScreenshot(FileSystemManager.GetScreenshotFile("Screenshot_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".png"));

            EffectsManager.PlayScreenshotSound();
        }
    }

    #endregion
}
