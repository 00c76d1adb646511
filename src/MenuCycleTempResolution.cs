/*
 * Steps TempResolution to its next resolution, or its previous one when Backwards is set.
 */
using UnityEngine;

public class MenuCycleTempResolution : MenuEntryCallback
{
    public bool Backwards;
    public TempResolution TempResolution;

    public override void Callback()
    {
        if(Backwards)
        {
            TempResolution.LastResolution();
        }
        else
        {
            TempResolution.NextResolution();
        }
    }
}
