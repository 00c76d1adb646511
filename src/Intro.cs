/*
 * A word animation that starts intro music through iTween.Stab at the music volume, and stops its
 * coroutines and tweens while a level loads.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Intro : WordAnimation
{
  public AudioClip IntroMusic;

  protected override void Start()
  {
    base.Start();

    iTween.Stab(gameObject,
                iTween.Hash("audioclip", IntroMusic, "volume", OptionsManager.Instance.VolumeMusic));
  }

  public void OnLevelLoading()
  {
    StopAllCoroutines();
    iTween.Stop(gameObject);
  }
}
