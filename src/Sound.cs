/*
 * Plays, stops and checks sound effects through static calls. Each eSND value's number is used as
 * an index into the AudioSource components found on this object, so their order must match the
 * enum's order, and Awake must run before any call.
 */
using UnityEngine;

public class Sound : MonoBehaviour
{
	public enum eSND {
		BUTTON,
		ENEMY_DIE1,
		ENEMY_DIE2,
		ENEMY_DIE3,
		FIGHT,
		FOOT,
		HERO_DIE1,
		HERO_DIE2,
		MISS,
		NEW_RECORD,
		SHIELD,
		SWORD1,
		SWORD2,
	};
	
	private static AudioSource[] arrSnd = null;
	void Awake() {
		arrSnd = this.GetComponents<AudioSource>();
	}
	
	public static void Play(eSND _idx) {
		Play(_idx, 1.0f);
	}
	
	/// <summary>
	/// Starts the clip and then sets its volume.
	/// </summary>
	public static void Play(eSND _idx, float volume) {
		int idx = (int)(_idx);
		arrSnd[idx].Play();
		arrSnd[idx].volume = volume;
	}
	
	public static void StopAll() {
		// Walks every collected source, casting each index back to eSND.
		for (int i = 0; i < arrSnd.Length; i++) {
			Stop((eSND)(i));
		}
	}
	
	public static void Stop(eSND _idx) {
		int idx = (int)(_idx);
		arrSnd[idx].Stop();
	}
	
	public static bool IsPlaying(eSND _idx) {
		int idx = (int)(_idx);
		return arrSnd[idx].isPlaying;
	}
}
