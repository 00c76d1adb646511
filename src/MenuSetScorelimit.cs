/*
 * Input callback that prefills the current score limit. When the text parses as an integer, it
 * stores the value, sends the options and removes two menu groups; otherwise nothing changes.
 */
using UnityEngine;

public class MenuSetScorelimit : MenuInputCallback
{
    public InputField InputField;

    void OnEnable()
    {
        InputField.UpdateDefaultContent(Singleton<OptionsManager>.Instance.ScoreLimit.ToString());
    }

    public override void Callback(string text)
    {
        int scoreLimit;

        if (int.TryParse(text, out scoreLimit))
        {
            Singleton<OptionsManager>.Instance.ScoreLimit = scoreLimit;
            Singleton<OptionsManager>.Instance.SendOptions();
            Menu.RemoveMenuGroup(true);
            Menu.RemoveMenuGroup();
        }
    }
}
