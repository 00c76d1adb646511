/*
 * Tints a particle system with the local or remote player color and keeps it in step with player
 * color scheme changes. Awake registers the object among the dynamic objects and subscribes to the
 * event. Init stores the owning player id and applies the current colors.
 */
using UnityEngine;

public class ParticleEffect : MonoBehaviourExtended
{
    /// <summary>
    /// Stays 0 until Init runs, so a scheme change before then colors the particles as player 0.
    /// </summary>
    int playerId;

    void Awake()
    {
        DynamicObjects.AddOtherElements(gameObject);
        OptionsManager.OnPlayerColorSchemeChanged += SetPlayerColorScheme;
    }

    void OnDestroy()
    {
        OptionsManager.OnPlayerColorSchemeChanged -= SetPlayerColorScheme;
    }

    public void SetPlayerColorScheme(Color local, Color remote)
    {
        if (IsPlayerIdLocal(playerId))
        {
            // The start color's existing alpha is kept, and only the hue comes from the scheme.
            GetComponent<ParticleSystem>().startColor = local.WithAlpha(GetComponent<ParticleSystem>().startColor.a);
        }
        else
        {
            GetComponent<ParticleSystem>().startColor = remote.WithAlpha(GetComponent<ParticleSystem>().startColor.a);
        }
    }

    public void Init(int playerId)
    {
        this.playerId = playerId;
        SetPlayerColorScheme(OptionsManager.GetPlayerColor(0), OptionsManager.GetPlayerColor(1));
    }
}
