/*
 * Word target used as a menu entry. It is neither synchronized nor registered with
 * WordTargetManager, and it plays sounds on hits and misses. On completion it notifies its Menu
 * with the word. A left click on its texts, or a click on its collider, also completes it for the
 * local player.
 */
using System;
using UnityEngine;

public class WordTargetMenu : WordTarget
{
    public bool Active;

    public Action Callback;

    bool fired = false;

    Menu menu;

    // public

    public void SetMenu(Menu menu)
    {
        this.menu = menu;
    }

    // overrides

    protected override bool Synchronize
    {
        get { return false; }
    }

    protected override bool FocusOverridden
    {
        get { return false; }
    }

    public override void Reactivate(int[] playerIds)
    {
        // Rearms the entry so it can fire again after reactivation.
        fired = false;

        base.Reactivate(playerIds);
    }

    protected override void Register(int[] playerIds)
    {
        // noop
    }

    protected override void OnHit(int playerId)
    {
        EffectsManager.PlayCharHitSound(playerId);
    }

    protected override void OnMiss(int playerId)
    {
        EffectsManager.PlayCharMissSound(playerId);
    }

    protected override void OnFinished(int playerId, bool perfect)
    {
        // fired limits each activation to one completion, even when typing and clicking both
        // finish it.
        if (!fired && IsTargetForPlayer(playerId))
        {
            fired = true;

            EffectsManager.PlayWordFinishSound(playerId);

            EffectsManager.ShakeScreen(playerId);

            if (menu != null)
                menu.OnWordFinished(targetWord);
        }
    }

    protected override void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (TargetText.HitTest(Input.mousePosition) || PlayerTexts[LocalPlayerId].HitTest(Input.mousePosition))
                OnFinished(LocalPlayerId, false);
        }

        base.Update();
    }

    void OnMouseDown()
    {
        OnFinished(LocalPlayerId, false);
    }
}
