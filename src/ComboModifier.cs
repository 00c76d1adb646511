/// <summary>
/// Strength of the combo bonus (0, 0.5, 1 and 2 in OptionsManager.ComboModifierValue). The int
/// value is stored in the options file and sent to the other peer.
/// </summary>
public enum ComboModifier
{
    None,
    Weak,
    Medium,
    Strong
}
