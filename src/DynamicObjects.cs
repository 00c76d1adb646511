using UnityEngine;

/// <summary>
/// The root of everything that appears during play: words, labels and effects are put under it,
/// so the screen shake moves them all by moving this one object while the static parts of the
/// scene stay put. One per level; its children go with the level.
/// </summary>
public class DynamicObjects : Singleton<DynamicObjects>
{
    private Transform wordTargetContainer;
    private Transform guiElements;
    private Transform otherElements;

    /// <summary>
    /// The words live under this child, so a level can move all of its words at once.
    /// </summary>
    public Transform WordTargetContainer
    {
        get { return getContainer(ref wordTargetContainer, "WordTargets"); }
    }

    /// <summary>
    /// For labels and texts: score displays, rising texts, word animations.
    /// </summary>
    public static void AddGUI(GameObject gameObject)
    {
        gameObject.SetParent(Instance.getContainer(ref Instance.guiElements, "GUI").gameObject);
    }

    /// <summary>
    /// For effects and game objects: projectiles, particles, input fields, field indicators.
    /// </summary>
    public static void AddOtherElements(GameObject gameObject)
    {
        gameObject.SetParent(Instance.getContainer(ref Instance.otherElements, "OtherElements").gameObject);
    }

    /// <summary>
    /// Each container is a child made on first use, at the root's own position.
    /// </summary>
    private Transform getContainer(ref Transform container, string name)
    {
        if (container == null)
        {
            GameObject child = new GameObject(name);
            child.transform.position = transform.position;
            child.SetParent(gameObject);
            container = child.transform;
        }
        return container;
    }
}
