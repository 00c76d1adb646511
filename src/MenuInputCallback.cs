/*
 * Base for actions that take the text typed into a menu input field.
 */
using UnityEngine;

public abstract class MenuInputCallback : MonoBehaviourExtended {

	public abstract void Callback(string text);
}
