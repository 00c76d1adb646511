using UnityEngine;

/// <summary>
/// The text input of a menu page: its MenuGroup opens and freezes the InputField with the page's
/// focus, and Menu hands the submitted text to Callback.
/// </summary>
public class InputEntry : MonoBehaviourExtended
{
    public InputField InputField;

    public MenuInputCallback Callback;
}
