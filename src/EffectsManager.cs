/*
 * Plays game sounds and spawns visual effects: background chars, char and word projectiles, word
 * shrinks and screen shakes. Static entry points look up the single scene instance through
 * Singleton<EffectsManager>.Instance, so an EffectsManager must exist before any of them is
 * called. Effects that other machines should also see go through ExecuteSynchronzied to a private
 * [RPC] method, which clones a prefab field and calls Init on the copy. Sounds play only on the
 * machine of the player they belong to, each on a temporary dummy object that an iTween completion
 * callback destroys. Update runs a jittered countdown that spawns background chars while the
 * option is on.
 */
using UnityEngine;


public class EffectsManager : Singleton<EffectsManager> {

	#region Properties

	/// <summary>
	/// Cloned once per played sound to carry the clip; PlaySound creates it and DestroyDummy
	/// removes it once iTween finishes.
	/// </summary>
	public GameObject dummyPrefab;

	// Sounds
	public AudioClip abortHitSound;
	public AudioClip abortMissSound;
	public AudioClip charHitSound;
	public AudioClip charMissSound;
	public AudioClip wordStartSound;
	public AudioClip wordFinishSound;
	public AudioClip wordLostSound;
	public AudioClip commandTypeSound;
	public AudioClip commandDeleteSound;
	public AudioClip commandHitSound;
	public AudioClip commandMissSound;
	public AudioClip screenshotSound;
	// Timer
	public AudioClip leftSeconds10Sound;
	public AudioClip leftSeconds30Sound;
	public AudioClip leftSeconds60Sound;
	// Aimer
	public AudioClip leftPoints01Sound;
	public AudioClip leftPoints03Sound;
	public AudioClip leftPoints10Sound;
	// Game ended
	public AudioClip endOverSound;
	public AudioClip endWinSound;
	public AudioClip endDrawSound;
	public AudioClip endLooseSound;

	/// <summary>
	/// Prefab templates; the RPC methods below clone their gameObjects and call Init on the
	/// component of the copy.
	/// </summary>
	public CharProjectileToWord CharProjectileToWord;
	public CharProjectileToPosition CharProjectileToPosition;
	public WordProjectile WordProjectile;
	public WordShrink WordShrink;
	public BackgroundAnimationChar BackgroundAnimationChar;
	/// <summary>
	/// Mean seconds between background chars; each actual wait is this value scaled by a random
	/// factor from 0.75 to 1.25.
	/// </summary>
	public float BackgroundAnimationInterval = 1.0f;
	/// <summary>
	/// Update lowers this every frame even while the option is off, so re-enabling the option after
	/// a long pause spawns a char on the next frame.
	/// </summary>
	private float backgroundAnimationLeft;
	/// <summary>
	/// Set by a local shake and cleared only by its iTween completion callback.
	/// </summary>
	private bool isScreenShaking;

	#endregion Properties

	#region Init

	/// <summary>
	/// Seeds the countdown so the first background char waits a full jittered interval instead of
	/// appearing on the first frame.
	/// </summary>
	void Start() {
		resetAnimationInterval();
	}

	void Update() {
		// x and y are drawn from 0.01 to 0.99 and z is copied from the prefab, so every char
		// spawns in the prefab's depth plane.
		if (Singleton<OptionsManager>.Instance.AnimatedBackground && backgroundAnimationLeft<=0) {
			Instantiate(BackgroundAnimationChar.gameObject, new Vector3(UnityEngine.Random.Range(0.01f,0.99f), UnityEngine.Random.Range(0.01f,0.99f), BackgroundAnimationChar.transform.position.z), Quaternion.identity);
			resetAnimationInterval();
		}
		backgroundAnimationLeft -= Time.deltaTime;
	}

	/// <summary>
	/// With the default interval of 1.0, the wait falls between 0.75 and 1.25 seconds.
	/// </summary>
	void resetAnimationInterval() {
		backgroundAnimationLeft = BackgroundAnimationInterval * UnityEngine.Random.Range(0.75f, 1.25f);
	}

	#endregion Init

	#region Sound

	/// <summary>
	/// Game-event wrappers pass the acting player, so PlaySound drops the sound on machines where
	/// that player is not local.
	/// </summary>
	public static void PlayAbortHitSound(int player) {
		PlaySound(player, Singleton<EffectsManager>.Instance.abortHitSound, Singleton<OptionsManager>.Instance.VolumeEffects);
	}

	public static void PlayAbortMissSound(int player) {
		PlaySound(player, Singleton<EffectsManager>.Instance.abortMissSound, Singleton<OptionsManager>.Instance.VolumeEffects);
	}

	public static void PlayCharHitSound(int player) {
		PlaySound(player, Singleton<EffectsManager>.Instance.charHitSound, Singleton<OptionsManager>.Instance.VolumeEffects);
	}

	public static void PlayCharMissSound(int player) {
		PlaySound(player, Singleton<EffectsManager>.Instance.charMissSound, Singleton<OptionsManager>.Instance.VolumeEffects);
	}

	public static void PlayWordStartSound(int player) {
		PlaySound(player, Singleton<EffectsManager>.Instance.wordStartSound, Singleton<OptionsManager>.Instance.VolumeEffects);
	}

	public static void PlayWordFinishSound(int player) {
		PlaySound(player, Singleton<EffectsManager>.Instance.wordFinishSound, Singleton<OptionsManager>.Instance.VolumeEffects);
	}

	public static void PlayWordLostSound(int player) {
		PlaySound(player, Singleton<EffectsManager>.Instance.wordLostSound, Singleton<OptionsManager>.Instance.VolumeEffects);
	}

	public static void PlayCommandTypeSound(int player) {
		PlaySound(player, Singleton<EffectsManager>.Instance.commandTypeSound, Singleton<OptionsManager>.Instance.VolumeEffects);
	}

	public static void PlayCommandDeleteSound(int player) {
		PlaySound(player, Singleton<EffectsManager>.Instance.commandDeleteSound, Singleton<OptionsManager>.Instance.VolumeEffects);
	}

	public static void PlayCommandHitSound(int player) {
		PlaySound(player, Singleton<EffectsManager>.Instance.commandHitSound, Singleton<OptionsManager>.Instance.VolumeEffects);
	}

	public static void PlayCommandMissSound(int player) {
		PlaySound(player, Singleton<EffectsManager>.Instance.commandMissSound, Singleton<OptionsManager>.Instance.VolumeEffects);
	}

	/// <summary>
	/// This wrapper and all that follow pass LocalPlayerId, so they always play on the calling
	/// machine.
	/// </summary>
	public static void PlayScreenshotSound() {
		PlaySound(MonoBehaviourExtended.LocalPlayerId, Singleton<EffectsManager>.Instance.screenshotSound, Singleton<OptionsManager>.Instance.VolumeEffects);
	}

	public static void PlayLeftSeconds10Sound() {
		PlaySound(MonoBehaviourExtended.LocalPlayerId, Singleton<EffectsManager>.Instance.leftSeconds10Sound, Singleton<OptionsManager>.Instance.VolumeSpeech);
	}

	public static void PlayLeftSeconds30Sound() {
		PlaySound(MonoBehaviourExtended.LocalPlayerId, Singleton<EffectsManager>.Instance.leftSeconds30Sound, Singleton<OptionsManager>.Instance.VolumeSpeech);
	}

	public static void PlayLeftSeconds60Sound() {
		PlaySound(MonoBehaviourExtended.LocalPlayerId, Singleton<EffectsManager>.Instance.leftSeconds60Sound, Singleton<OptionsManager>.Instance.VolumeSpeech);
	}

	public static void PlayLeftPoints01Sound() {
		PlaySound(MonoBehaviourExtended.LocalPlayerId, Singleton<EffectsManager>.Instance.leftPoints01Sound, Singleton<OptionsManager>.Instance.VolumeSpeech);
	}

	public static void PlayLeftPoints03Sound() {
		PlaySound(MonoBehaviourExtended.LocalPlayerId, Singleton<EffectsManager>.Instance.leftPoints03Sound, Singleton<OptionsManager>.Instance.VolumeSpeech);
	}

	public static void PlayLeftPoints10Sound() {
		PlaySound(MonoBehaviourExtended.LocalPlayerId, Singleton<EffectsManager>.Instance.leftPoints10Sound, Singleton<OptionsManager>.Instance.VolumeSpeech);
	}

	public static void PlayEndOverSound() {
		PlaySound(MonoBehaviourExtended.LocalPlayerId, Singleton<EffectsManager>.Instance.endOverSound, Singleton<OptionsManager>.Instance.VolumeSpeech);
	}

	public static void PlayEndWinSound() {
		PlaySound(MonoBehaviourExtended.LocalPlayerId, Singleton<EffectsManager>.Instance.endWinSound, Singleton<OptionsManager>.Instance.VolumeSpeech);
	}

	public static void PlayEndDrawSound() {
		PlaySound(MonoBehaviourExtended.LocalPlayerId, Singleton<EffectsManager>.Instance.endDrawSound, Singleton<OptionsManager>.Instance.VolumeSpeech);
	}

	public static void PlayEndLooseSound() {
		PlaySound(MonoBehaviourExtended.LocalPlayerId, Singleton<EffectsManager>.Instance.endLooseSound, Singleton<OptionsManager>.Instance.VolumeSpeech);
	}

	/// <summary>
	/// The volume is randomised downward by up to 25% but never below 0.5, and at or below 0.5 it
	/// is kept exactly: 1.0 gives 0.75–1.0, 0.6 gives 0.5–0.6, and 0.4 gives 0.4. The pitch is
	/// always between 0.9 and 1.0.
	/// </summary>
	private static void PlaySound(int player, AudioClip sound, float volume) {
		if(player == MonoBehaviourExtended.LocalPlayerId) {
			// A fresh dummy is made for every sound, so overlapping sounds each get their own
			// carrier object.
			var dummy = Extensions.InstantiateObjectLocal(Singleton<EffectsManager>.Instance.dummyPrefab, Vector3.zero) as GameObject;
			// The dummy is passed as oncompleteparams so that DestroyDummy, called on this
			// manager's gameObject, knows which object to remove.
			iTween.Stab(dummy, iTween.Hash(
				"audioclip", sound,
				"pitch", UnityEngine.Random.Range(0.9f, 1.0f),
				"volume", UnityEngine.Random.Range(UnityEngine.Mathf.Max(volume * 0.75f, UnityEngine.Mathf.Min(0.5f, volume)), volume),
				"oncomplete", "DestroyDummy",
				"oncompletetarget", Singleton<EffectsManager>.Instance.gameObject,
				"oncompleteparams", dummy));
		}
	}

	/// <summary>
	/// iTween calls this by name through its oncomplete message, so renaming it stops the dummies
	/// from being destroyed.
	/// </summary>
	private void DestroyDummy(GameObject dummy) {
		dummy.DestroyObjectLocal();
	}

	#endregion Sound

	#region Create Char Projectiles

	/// <summary>
	/// With synchronzied false, the projectile is created only on this machine.
	/// </summary>
	public static void CreateCharProjectileToPosition(int playerId, string word, Vector3 targetPosition, bool synchronzied) {
		if(synchronzied)
			Singleton<EffectsManager>.Instance.ExecuteSynchronzied<int, string, Vector3>(
				Singleton<EffectsManager>.Instance.createCharProjectileToPosition, playerId, word, targetPosition);
		else
			Singleton<EffectsManager>.Instance.createCharProjectileToPosition(playerId, word, targetPosition);
	}

	/// <summary>
	/// The legacy Unity networking RPC attribute marks this method as callable as a remote
	/// procedure.
	/// </summary>
	[RPC]
	private void createCharProjectileToPosition(int playerId, string word, Vector3 targetPosition) {
		var projectile = Instantiate(CharProjectileToPosition.gameObject, CharProjectileToPosition.transform.position, Quaternion.identity) as GameObject;
		projectile.GetComponent<CharProjectileToPosition>().Init(word, playerId, targetPosition);
	}

	/// <summary>
	/// Calls the RPC method directly and skips ExecuteSynchronzied, unlike
	/// CreateCharProjectileToWord.
	/// </summary>
	public static void CreateCharProjectileToWordLocal(string word, int charId, int playerId, int wordId) {
		Singleton<EffectsManager>.Instance.createCharProjectileToWord(word, charId, playerId, wordId);
	}

	public static void CreateCharProjectileToWord(string word, int charId, int playerId, int wordId) {
		Singleton<EffectsManager>.Instance.ExecuteSynchronzied<string, int, int, int>(
			Singleton<EffectsManager>.Instance.createCharProjectileToWord, word, charId, playerId, wordId);
	}

	[RPC]
	private void createCharProjectileToWord(string word, int charId, int playerId, int wordId) {
		// The projectile spawns at the prefab's own position; Init receives the word, char, player
		// and word ids.
		var projectile = Instantiate(CharProjectileToWord.gameObject, CharProjectileToWord.transform.position, Quaternion.identity) as GameObject;
		projectile.GetComponent<CharProjectileToWord>().Init(word, charId, playerId, wordId);
	}

	#endregion Create Char Projectiles

	#region Create Word Projectiles

	public static void CreateWordProjectileToPlayer(Vector3 position, string word, int targetPlayerId) {
		Singleton<EffectsManager>.Instance.ExecuteSynchronzied<Vector3, string, int>(
			Singleton<EffectsManager>.Instance.createWordProjectileToPlayer, position, word, targetPlayerId);
	}

	[RPC]
	private void createWordProjectileToPlayer(Vector3 position, string word, int targetPlayerId) {
		var projectile = Instantiate(WordProjectile.gameObject, position, Quaternion.identity) as GameObject;
		projectile.GetComponent<WordProjectile>().InitToPlayer(word, position, targetPlayerId);
	}

	public static void CreateWordProjectileFromPlayer(int playerId, string word, Vector3 targetPosition) {
		Singleton<EffectsManager>.Instance.ExecuteSynchronzied<int, string, Vector3>(
			Singleton<EffectsManager>.Instance.createWordProjectileFromPlayer, playerId, word, targetPosition);
	}

	[RPC]
	private void createWordProjectileFromPlayer(int playerId, string word, Vector3 targetPosition) {
		// The projectile starts at the player's base, mirrored on y by MirrorPositionY, and is
		// then sent toward targetPosition.
		var position = MonoBehaviourExtended.GetPlayerBase(playerId);
		MonoBehaviourExtended.MirrorPositionY(ref position);
		var projectile = Instantiate(WordProjectile.gameObject, position, Quaternion.identity) as GameObject;
		projectile.GetComponent<WordProjectile>().InitFromPlayer(word, playerId, targetPosition);
	}

	#endregion Create Word Projectiles

	#region Screenshake

	public static bool IsScreenShaking {
		get { return Singleton<EffectsManager>.Instance.isScreenShaking; }
	}

	/// <summary>
	/// Every machine receives the call, but only the machine where playerId is local shakes, and
	/// only when ShakeEffects is enabled.
	/// </summary>
	public static void ShakeScreen(int playerId) {
		Singleton<EffectsManager>.Instance.ExecuteSynchronzied<int>(
				Singleton<EffectsManager>.Instance.shakeScreen, playerId);
	}

	[RPC]
	private void shakeScreen(int playerId) {
		if(MonoBehaviourExtended.IsPlayerIdLocal(playerId) && Singleton<OptionsManager>.Instance.ShakeEffects) {
			isScreenShaking = true;
			// Shakes the DynamicObjects root by 0.0025 on x and y for 0.5 seconds and then calls
			// decShakeCount on this manager.
			iTween.ShakePosition (Singleton<DynamicObjects>.Instance.gameObject, iTween.Hash (
				"amount", new Vector3(0.0025f, 0.0025f, 0f),
				"time", 0.5f,
				"oncomplete", "decShakeCount",
				"oncompletetarget", gameObject));
		}
	}

	/// <summary>
	/// Named as the iTween oncomplete target, so it must keep this name.
	/// </summary>
	private void decShakeCount() {
		isScreenShaking = false;
	}

	#endregion Screenshake

	#region Wordshrink

	public static void CreateWordShrink(Vector3 position, string word, int playerColor) {
		Singleton<EffectsManager>.Instance.ExecuteSynchronzied<Vector3, string, int>(
				Singleton<EffectsManager>.Instance.CreateWordshrink, position, word, playerColor);
	}

	[RPC]
	private void CreateWordshrink(Vector3 position, string word, int playerColor) {
		var obj = Instantiate (WordShrink.gameObject, position, Quaternion.identity) as GameObject;
		var wordshrink = obj.GetComponent<WordShrink> ();
		wordshrink.Init (word, playerColor);
	}

	public static void CreateWordShrinkMirrored(Vector3 position, string word, int playerColor, bool respectClock) {
		Singleton<EffectsManager>.Instance.ExecuteSynchronzied<Vector3, string, int, bool>(
				Singleton<EffectsManager>.Instance.CreateWordshrinkMirrored, position, word, playerColor, respectClock);
	}

	[RPC]
	private void CreateWordshrinkMirrored(Vector3 position, string word, int playerColor, bool respectClock) {
		var mirrorPos = GetMirrorPosition(position);
		// The cap applies after mirroring: y 0.05 on a machine without authority becomes 0.95 and
		// is then lowered to 0.91.
		if (respectClock && mirrorPos.y > 0.91f)
			mirrorPos.y = 0.91f;
		var obj = Instantiate (WordShrink.gameObject, mirrorPos, Quaternion.identity) as GameObject;
		var wordshrink = obj.GetComponent<WordShrink> ();
		wordshrink.Init (word, playerColor);
	}

	/// <summary>
	/// The machine with authority keeps the position as it is, and every other machine flips y as 1
	/// - y, so 0.2 becomes 0.8.
	/// </summary>
	private Vector3 GetMirrorPosition(Vector3 position) {
		if (MonoBehaviourExtended.HasAuthority)
			return position;
		else
			return new Vector3 (position.x, 1 - position.y, position.z);
	}

	#endregion Wordshrink
}
