/*
 * Input callback that prefills the minimum word length. Text that parses as an integer is stored
 * and sent, and two menu groups are removed; text that does not parse changes nothing.
 */
using UnityEngine;

public class MenuSetWordLengthMin : MenuInputCallback
{
    public InputField InputField;

    void OnEnable()
    {
        InputField.UpdateDefaultContent(Singleton<OptionsManager>.Instance.WordLengthMin.ToString());
    }

    public override void Callback(string text)
    {
        int wordLengthMin;

        if (int.TryParse(text, out wordLengthMin))
        {
            Singleton<OptionsManager>.Instance.WordLengthMin = wordLengthMin;
            Singleton<OptionsManager>.Instance.SendOptions();
            Menu.RemoveMenuGroup(true);
            Menu.RemoveMenuGroup();
        }
    }
}
