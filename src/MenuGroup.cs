/*
 * Shows and hides a set of MenuEntries, plus an optional InputEntry, as one unit. Enable activates
 * the group, focuses it and fades in over 0.5 s, resetting the entries once the fade starts.
 * SetFocus decides from ActivateFor and the network state which entries are shown. Disable
 * unfocuses the group and fades it out before deactivating it. OnEntryFinished passes finished
 * entries on to Menu.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuGroup : MonoBehaviourExtended {
	
	public InputEntry InputEntry;
	
	public Menu Menu;
	
	public List<MenuEntry> MenuEntries = new List<MenuEntry>();
	
	public bool ForceInputEntry = true;
	
	public void Enable() {
		gameObject.SetActive(true);
		SetFocus(true);
		// iTween calls enableAfterFade by name on this object, so renaming that method breaks the
		// fade-in.
		iTween.FadeFrom(gameObject, iTween.Hash("alpha", 0.0f, "time", 0.001f, "oncomplete", "enableAfterFade" , "oncompletetarget", this.gameObject));
	}
	
	private void enableAfterFade() {
		iTween.FadeTo(gameObject, 1.0f, 0.5f);
		foreach (MenuEntry entry in MenuEntries) {
			entry.Reset();
		}
	}
	
	public void SetFocus(bool focus) {
		foreach (MenuEntry entry in MenuEntries) {
			bool active = false;
			switch (entry.ActivateFor) {
			case ActivateFor.All:
				active = true;
				break;
			case ActivateFor.ServerOnly:
				active = HasAuthority;
				break;
			case ActivateFor.ClientOnly:
				active = !HasAuthority;
				break;
			case ActivateFor.Singleplayer:
				active = !IsNetworkActive;
				break;
			case ActivateFor.Multiplayer:
				active = IsNetworkActive;
				break;
			case ActivateFor.None:
				active = false;
				break;
			case ActivateFor.Free:
				active = !StatisticsAPIManager.IsPaid();
				break;
			}
			// Entries meant for another role are deactivated; Focussed is set only on shown
			// entries, so hidden ones keep their old value.
			entry.gameObject.SetActive(active);
			if (active) {
				entry.Focussed = focus;
			}
			entry.Reset();
		}
		if (InputEntry != null) {
			if (focus) {
				InputEntry.gameObject.SetActive(true);
			}
			InputEntry.InputField.Freeze(!focus);
			// Input is forced and selected only while the group has focus and ForceInputEntry is
			// set.
			InputEntry.InputField.Forced = focus && ForceInputEntry;
			InputEntry.InputField.Selected = focus && ForceInputEntry;
			InputEntry.InputField.Target = Singleton<Menu>.Instance;
			
			// A forced input stays visible but frozen when focus is lost; an unforced one is
			// hidden.
			if (!focus && !ForceInputEntry) {
				InputEntry.gameObject.SetActive(false);
			}
		}
	}
	
	public void Disable(bool instant) {
		SetFocus(false);
		// The fade's completion calls disable by name; with instant set, the object is deactivated
		// right away as well.
		iTween.FadeTo(gameObject, iTween.Hash("alpha", 0.0f, "time", 0.5f, "oncomplete", "disable", "oncompletetarget", gameObject));
		if (instant) {
			disable();
		}
	}
	
	private void disable() {
		gameObject.SetActive(false);
	}
	
	public void OnEntryFinished(MenuEntry menuEntry) {
		Menu.OnEntryFinished(menuEntry);
	}
}
