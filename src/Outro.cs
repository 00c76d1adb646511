/*
 * A word animation that, after OverallDelay, schedules three Init calls with the same 2.5 delay,
 * each filling one word target with fixed text, an id from GetNextId and player list {1}.
 */
using UnityEngine;

public class Outro : WordAnimation
{
    public WordTarget WordTargetURL;
    public WordTarget WordTargetRelease;
    public WordTarget WordTargetMusic;

    protected override void Start()
    {
      base.Start();

      ExecuteWithScheduler(CategoryType.Effects, OverallDelay, StartAnimation);
    }

  private void StartAnimation()
  {
    ExecuteWithScheduler(CategoryType.Effects, 2.5F, delegate {
      WordTargetURL.Init(GetNextId(), "www.game.example", new int[] { 1 });
    });

    ExecuteWithScheduler(CategoryType.Effects, 2.5F, delegate {
      WordTargetRelease.Init(GetNextId(), "Get it now on Steam!", new int[] { 1 });
    });

    ExecuteWithScheduler(CategoryType.Effects, 2.5F, delegate {
      WordTargetMusic.Init(GetNextId(), "Music used with permission from Sample Composer", new int[] { 1 });
    });

}
}
