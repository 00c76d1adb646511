using UnityEngine;

/// <summary>
/// Plays scripted word animations. Start initializes each AnimationSpec target, blank when
/// StartInvisible, and schedules AnimateWord at OverallDelay plus its Start. It also schedules each
/// AppearSpec target's Init and can optionally drift the word container. AnimateWord re-inits the
/// target, queues AddChar letter by letter for players 0 and 1 at jittered times, and at the
/// shorter duration deactivates the target, plays the finish sound and shakes the screen. Ids come
/// from a static counter shared by every instance.
/// </summary>
public class WordAnimation : MonoBehaviourExtended
{
  private static int lastId = 0;
  public float OverallDelay = 0F;

  [System.Serializable]
  public class AnimationSpec
  {
    public string Word = null;
    public float Start = 0F;
    public float DurationLocal = 0F;
    public float DurationRemote = 0F;
    public bool StartInvisible = false;
    public WordTarget WordTarget = null;
  } 

  [System.Serializable]
  public class AppearSpec
  {
    public string Word = null;
    public float Start = 0F;
    public WordTarget WordTarget = null;
  } 

  public bool Movement = false;

  public AnimationSpec[] AnimationSpecs = null;
  public AppearSpec[] AppearSpecs = null;

  protected int GetNextId()
  {
    // Returns 0, -1, -2, and so on, across all instances.
    return -lastId++;
  }

  protected virtual void Start()
  {
    DynamicObjects.AddGUI(gameObject);

    foreach (AnimationSpec AnimationSpec in AnimationSpecs) {
      AnimationSpec.WordTarget.Init(GetNextId(), 
                                    AnimationSpec.StartInvisible ? " " : AnimationSpec.Word, new int[] { 0, 1 });
      // Copied into a local so that each delegate captures its own spec.
      AnimationSpec AnimationSpecSaved = AnimationSpec;
      ExecuteWithScheduler(CategoryType.Effects, OverallDelay + AnimationSpec.Start, delegate {
        AnimateWord(AnimationSpecSaved);
      });
    }

    foreach (AppearSpec AppearSpec in AppearSpecs) {
      AppearSpec AppearSpecSaved = AppearSpec;
      ExecuteWithScheduler(CategoryType.Effects, OverallDelay + AppearSpecSaved.Start, delegate {
        AppearSpecSaved.WordTarget.Init(GetNextId(), AppearSpecSaved.Word, new int[] { });
      });
    }

    if (Movement) {
      var amountV = new Vector3(-0.1F, 0.12F, 0F);
      int moveTime = 10;

      ExecuteWithScheduler(CategoryType.Effects, OverallDelay, delegate {
        // The container is first shifted back by half the amount and then moved by the full amount
        // over 10, so it ends half the amount past its start: x goes from +0.05 to -0.05.
        DynamicObjects.Instance.WordTargetContainer.gameObject.transform.Translate(-amountV/2F);
      });

      iTween.MoveBy(DynamicObjects.Instance.WordTargetContainer.gameObject,
                    iTween.Hash("amount", amountV, "time", moveTime, "delay", OverallDelay, "easetype", iTween.EaseType.linear));
    }
  }

  protected void AnimateWord(AnimationSpec AnimationSpec)
  {
    // Letters timed after dur are skipped: a 4-letter word with local 2 and remote 4 gives dur 2
    // and slots of 0.5 and 1, so remote letter i=2 at 2+random is dropped.
    float dur = Mathf.Min(AnimationSpec.DurationLocal, AnimationSpec.DurationRemote);
    float letterDurLocal = AnimationSpec.DurationLocal / AnimationSpec.Word.Length;
    float letterDurRemote = AnimationSpec.DurationRemote / AnimationSpec.Word.Length;

    AnimationSpec.WordTarget.Init(GetNextId(), AnimationSpec.Word, new int[] { 0, 1 });

    // The loop stops before the last character, so that character is never queued through AddChar.
    for (int i = 0; i < AnimationSpec.Word.Length - 1; i++) {
      char c = AnimationSpec.Word[i];

      // Each letter lands at a random point inside its own slot, i to i+1 letter durations.
      float deltatLocal = (i + Random.value) * letterDurLocal;
      if (deltatLocal < dur) { // we have to check this here because we cannot StopAllCoroutines
        SchedulingManager.QueueAction(CategoryType.Effects, deltatLocal, delegate {
          AnimationSpec.WordTarget.AddChar(c, 0);
        }, AnimationSpec.WordTarget.gameObject);
      }

      float deltatRemote = (i + Random.value) * letterDurRemote;
      if (deltatRemote < dur) {
        SchedulingManager.QueueAction(CategoryType.Effects, deltatRemote, delegate {
          AnimationSpec.WordTarget.AddChar(c, 1);
        }, AnimationSpec.WordTarget.gameObject);
      }
    }

    SchedulingManager.QueueAction(CategoryType.Effects, dur, delegate {
      AnimationSpec.WordTarget.Deactivate();
    }, AnimationSpec.WordTarget.gameObject);

    SchedulingManager.QueueAction(CategoryType.Effects, dur, delegate {
      EffectsManager.PlayWordFinishSound(0);
    }, EffectsManager.Instance.gameObject);

    SchedulingManager.QueueAction(CategoryType.Effects, dur, delegate
      {
        EffectsManager.ShakeScreen(0);
      }, EffectsManager.Instance.gameObject);
  }
}
