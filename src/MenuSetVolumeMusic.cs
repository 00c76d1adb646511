/*
 * Edits the music volume, which is stored as a fraction but typed as a percent: 0.75 pre-fills
 * "75", and typing 40 stores 0.4. Unparsable text is ignored.
 */
using UnityEngine;

public class MenuSetVolumeMusic : MenuInputCallback {
	
	public InputField InputField;
	
	void OnEnable() {
		InputField.UpdateDefaultContent(Mathf.Round(Singleton<OptionsManager>.Instance.VolumeMusic * 100).ToString());
	}
	
	public override void Callback(string text) {
		float newValue;
		if (float.TryParse(text, out newValue)) {
			Singleton<OptionsManager>.Instance.VolumeMusic = newValue / 100;
			Menu.RemoveMenuGroup(false);
		}
	}
}
