/*
 * Input callback that prefills the maximum word length. Text that parses as an integer is stored
 * and sent, and two menu groups are removed; text that does not parse changes nothing.
 */
using UnityEngine;

public class MenuSetWordLengthMax : MenuInputCallback
{
    public InputField InputField;

    void OnEnable()
    {
        InputField.UpdateDefaultContent(Singleton<OptionsManager>.Instance.WordLengthMax.ToString());
    }

    public override void Callback(string text)
    {
        int wordLengthMax;

        if (int.TryParse(text, out wordLengthMax))
        {
            Singleton<OptionsManager>.Instance.WordLengthMax = wordLengthMax;
            Singleton<OptionsManager>.Instance.SendOptions();
            Menu.RemoveMenuGroup(true);
            Menu.RemoveMenuGroup();
        }
    }
}
