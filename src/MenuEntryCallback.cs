/*
 * Base for actions that a menu entry runs when its callback is executed.
 */
using UnityEngine;

public abstract class MenuEntryCallback : MonoBehaviourExtended {

	public abstract void Callback();
}
