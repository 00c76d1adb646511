/*
 * Input callback that prefills its field with the current AI speed to one decimal and stores a new
 * value typed by the player.
 */
using UnityEngine;
using System.Globalization;

public class MenuSetAISpeed : MenuInputCallback
{
    public InputField InputField;

    void OnEnable()
    {
        InputField.UpdateDefaultContent(Singleton<OptionsManager>.Instance.AISpeed.ToString("F1"));
    }
    
    public override void Callback(string text)
    {
        float aiSpeed;

        // Commas become dots, so "1,5" parses as 1.5 under the invariant culture; text that fails
        // to parse leaves the menu open and the option unchanged.
        if (float.TryParse(text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out aiSpeed))
        {
            Singleton<OptionsManager>.Instance.AISpeed = aiSpeed;
            Menu.RemoveMenuGroup();
        }
    }
}
