/*
 * Steps CustomFileList to its next value, or its previous one when Backwards is set.
 */
using UnityEngine;

public class MenuCycleCustomFileList : MenuEntryCallback
{
    public bool Backwards;
    public CustomFileList CustomFileList;

    public override void Callback()
    {
        if(Backwards)
        {
            CustomFileList.LastValue();
        }
        else
        {
            CustomFileList.NextValue();
        }
    }
}
