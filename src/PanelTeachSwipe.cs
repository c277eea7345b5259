/*
 * Plays a one-time finger animation that teaches a horizontal swipe. Update counts delay down and
 * calls ShowFinger once delay drops below zero. ShowFinger stores a flag keyed by the object's
 * name, so the hint appears once per name, and then starts the animator. While the finger is
 * visible, Update places it at animatedPosition across the width, mirrored for right-to-left.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelTeachSwipe : MonoBehaviour {
	public enum Direction {
		LeftToRight,
		RightToLeft
	}
	public Direction      direction;
	public Image          imageFinger;
	public float          animatedPosition;
	public float          delay;

	public void Awake () {
		GetComponent<Animator> ().enabled = false;
		imageFinger.gameObject.SetActive (false);
	}

	public void ShowFinger () {
		// The flag is saved before the Android TV check, so on that device the hint is marked as
		// shown without ever appearing.
		if ( GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool ("TeachFinger_" + gameObject.name, false) ) {
			return;
		}
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool ("TeachFinger_" + gameObject.name, true);
		GameEngineSingleton<GameEngineStorage>.Instance.Save ();
		if ( GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV() ) {
			return;
		}
		imageFinger.gameObject.SetActive (true);
		GetComponent<Animator> ().enabled = true;
		GetComponent<Animator> ().Play ("TeachFingerAnimation");
	}

	public void Update () {
		// Once delay is negative this block is skipped, so ShowFinger runs once per countdown; for
		// example, 1.5 with 0.5-second frames reaches 0.0 and then -0.5 on the fourth frame.
		if ( delay >= 0.0f ) {
			delay -= Time.deltaTime;
			if ( delay < 0.0f ) {
				ShowFinger ();
			}
		}
		if ( !imageFinger.gameObject.activeSelf ) {
			return;
		}
		if ( direction == Direction.LeftToRight ) {
			imageFinger.rectTransform.anchorMin = new Vector2 (animatedPosition, 0.5f);
			imageFinger.rectTransform.anchorMax = new Vector2 (animatedPosition, 0.5f);
		} else {
			// Mirrors the position, so 0.2 becomes 0.8.
			imageFinger.rectTransform.anchorMin = new Vector2 (1.0f - animatedPosition, 0.5f);
			imageFinger.rectTransform.anchorMax = new Vector2 (1.0f - animatedPosition, 0.5f);
		}
	}

	public void OnDisable () {
		imageFinger.gameObject.SetActive (false);
	}
}
