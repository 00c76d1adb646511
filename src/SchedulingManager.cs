/*
 * Runs delayed callbacks in named categories, each with its own pause flag and time scale. Awake
 * makes one Category per CategoryType value, and the static methods forward to the singleton
 * instance, so any call before Awake fails on the dictionary lookup. Each Update copies the
 * gameplay speed from the options, then, for every unpaused category, counts each queued delay
 * down by scaled frame time and runs the actions that reach zero. DeltaTime hands other code the
 * same scaled frame time, or zero while the category is paused.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Manages game time and scheduling.
/// </summary>
public class SchedulingManager : Singleton<SchedulingManager>
{
    #region Fields

    private IDictionary<CategoryType, Category> categories = new Dictionary<CategoryType, Category>();

    #endregion

    #region Constructors

    public SchedulingManager()
    {
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Called on first Awake.
    /// </summary>
    private void Awake()
    {
        foreach (CategoryType category in Enum.GetValues(typeof(CategoryType)))
        {
            categories.Add(category, new Category());
        }
    }

    /// <summary>
    /// Called on every Update.
    /// </summary>
    private void Update()
    {
        // The Gameplay scale is overwritten every frame, so a value set for it elsewhere lasts at
        // most one frame.
        this.categories[CategoryType.Gameplay].TimeScale = OptionsManager.Instance.SpeedModifier;

        foreach (Category category in categories.Values)
        {
            if (!category.Paused)
            {
                IList<QueuedAction> executedActions = new List<QueuedAction>();

                // Iterating a copy lets an action queue or clear actions in its own category
                // during the loop; anything it queues is first counted down next frame.
                IList<QueuedAction> queuedActions = new List<QueuedAction>(category.QueuedActions);
                foreach (QueuedAction action in queuedActions)
                {
                    // With delay 1.0, a frame time of 0.02 and a scale of 2, the delay drops by
                    // 0.04 per frame and the action runs on the 25th frame.
                    action.Delay -= Time.deltaTime * category.TimeScale;

                    if (action.Delay <= 0F)
                    {
                        // Unity's equality treats a destroyed GameObject as null, so actions whose
                        // owner is gone are dropped without running but are still removed.
                        if (action.GameObject != null)
                            action.Action();

                        executedActions.Add(action);
                    }
                }

                // Removal waits until the loop ends; if an action cleared the list, Remove simply
                // finds nothing.
                foreach (QueuedAction action in executedActions)
                {
                    category.QueuedActions.Remove(action);
                }
            }
        }
    }

    #endregion

    #region Instance Methods

    private void pause(CategoryType category, bool paused)
    {
        this.categories[category].Paused = paused;
    }

    private void clear(CategoryType category)
    {
        this.categories[category].QueuedActions.Clear();
    }

    private void queueAction(CategoryType category, float delay, Action action, GameObject gameObject)
    {
        this.categories[category].QueuedActions.Add(new QueuedAction(delay, action, gameObject));
    }

    public float deltaTime(CategoryType category)
    {
        // With scale 0.5 and a frame time of 0.02 this returns 0.01; a paused category gives 0
        // whatever its scale.
        return !this.categories[category].Paused ? Time.deltaTime * this.categories[category].TimeScale : 0F;
    }

    #endregion

    #region Static Methods

    public static void Pause(CategoryType category, bool paused)
    {
        SchedulingManager.Instance.pause(category, paused);
    }

    public static void Clear(CategoryType category)
    {
        SchedulingManager.Instance.clear(category);
    }

    public static void QueueAction(CategoryType category, float delay, Action action, GameObject gameObject)
    {
        SchedulingManager.Instance.queueAction(category, delay, action, gameObject);
    }

    public static float DeltaTime(CategoryType category)
    {
        return SchedulingManager.Instance.deltaTime(category);
    }

    #endregion

    /// <summary>
    /// Per-category state; TimeScale starts at 1 so unscaled categories run in real frame time.
    /// </summary>
    private class Category
    {
        public bool Paused;
        public float TimeScale = 1F;
        public IList<QueuedAction> QueuedActions = new List<QueuedAction>();
    }

    private class QueuedAction
    {
        public float Delay;
        public GameObject GameObject;
        public Action Action;

        public QueuedAction(float delay, Action action, GameObject gameObject)
        {
            this.Delay = delay;
            this.Action = action;
            this.GameObject = gameObject;
        }
    }
}
