using UnityEngine;

/// <summary>
/// Steps through the custom files of one data folder and shows the chosen name in the GUIText on
/// its object. The list is read again each time its page opens, so newly added files show up.
/// </summary>
public class CustomFileList : MonoBehaviourExtended
{
    public enum FileFolder
    {
        Dictionaries,
        GeneralColors,
        PlayerColors
    }

    public FileFolder Folder;

    private string[] files = new string[0];
    private int index;

    /// <summary>
    /// The chosen file's name without extension; empty while the folder has no files.
    /// </summary>
    public string Value
    {
        get { return files.Length > 0 ? files[index] : string.Empty; }
    }

    void OnEnable()
    {
        switch (Folder)
        {
            case FileFolder.Dictionaries:
                files = FileSystemManager.GetDictionaryFiles();
                break;
            case FileFolder.GeneralColors:
                files = FileSystemManager.GetGeneralColorsFiles();
                break;
            case FileFolder.PlayerColors:
                files = FileSystemManager.GetPlayerColorsFiles();
                break;
        }
        index = 0;
        show();
    }

    /// <summary>
    /// Wraps from the last file to the first.
    /// </summary>
    public void NextValue()
    {
        if (files.Length > 0)
        {
            index = (index + 1) % files.Length;
        }
        show();
    }

    /// <summary>
    /// Wraps from the first file to the last.
    /// </summary>
    public void LastValue()
    {
        if (files.Length > 0)
        {
            index = (index + files.Length - 1) % files.Length;
        }
        show();
    }

    private void show()
    {
        GetComponent<GUIText>().text = files.Length > 0 ? Value : "No files";
    }
}
