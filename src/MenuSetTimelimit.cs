/*
 * Input callback that prefills the current time limit. Text that parses as an integer is stored
 * and sent, then two menu groups are removed; any other text is ignored.
 */
using UnityEngine;

public class MenuSetTimelimit : MenuInputCallback
{
    public InputField InputField;

    void OnEnable()
    {
        InputField.UpdateDefaultContent(Singleton<OptionsManager>.Instance.TimeLimit.ToString());
    }

    public override void Callback(string text)
    {
        int timeLimit;

        if (int.TryParse(text, out timeLimit))
        {
            Singleton<OptionsManager>.Instance.TimeLimit = timeLimit;
            Singleton<OptionsManager>.Instance.SendOptions();
            Menu.RemoveMenuGroup(true);
            Menu.RemoveMenuGroup();
        }
    }
}
