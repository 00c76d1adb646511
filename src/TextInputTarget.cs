/// <summary>
/// Receives the text an InputField submits; inputMask tells which field or purpose it came from.
/// </summary>
public interface TextInputTarget
{
    void OnTextInput(string commandString, string inputMask);
}
