/*
 * Input callback that prefills the current speed modifier to one decimal. A parsed value is stored
 * and sent, and the group is closed.
 */
using UnityEngine;
using System.Globalization;

public class MenuSetSpeedModifier : MenuInputCallback
{
    public InputField InputField;

    void OnEnable()
    {
        InputField.UpdateDefaultContent(Singleton<OptionsManager>.Instance.SpeedModifier.ToString("F1"));
    }

    public override void Callback(string text)
    {
        float speedModifier;

        // Replacing commas lets "0,8" parse as 0.8 under the invariant culture; text that fails to
        // parse keeps the menu open.
        if (float.TryParse(text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out speedModifier))
        {
            Singleton<OptionsManager>.Instance.SpeedModifier = speedModifier;
            Singleton<OptionsManager>.Instance.SendOptions();
            Menu.RemoveMenuGroup();
        }
    }
}
