/*
 * Gives the same one-time hint as the swipe tutorial, but for a tap. After the delay, ShowFinger
 * checks and sets a stored flag keyed by the object's name, then shows every image and plays the
 * animation. OnDisable hides the images again.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelTeachTouch : MonoBehaviour {
	public Image[]        images;
	public float          delay;

	public void Awake () {
		GetComponent<Animator> ().enabled = false;
		foreach ( Image image in images ) {
			image.gameObject.SetActive (false);
		}
	}

	public void ShowFinger () {
		if ( GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool ("TeachFinger_" + gameObject.name, false) ) {
			return;
		}
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool ("TeachFinger_" + gameObject.name, true);
		GameEngineSingleton<GameEngineStorage>.Instance.Save ();
		foreach ( Image image in images ) {
			image.gameObject.SetActive (true);
		}
		GetComponent<Animator> ().enabled = true;
		GetComponent<Animator> ().Play ("TeachFingerAnimation");
	}

	public void Update () {
		if ( delay >= 0.0f ) {
			delay -= Time.deltaTime;
			if ( delay < 0.0f ) {
				ShowFinger ();
			}
		}
		// images must hold at least one element, since the first one stands for the visibility of
		// all.
		if ( !images [0].gameObject.activeSelf ) {
			return;
		}
	}

	public void OnDisable () {
		foreach ( Image image in images ) {
			image.gameObject.SetActive (false);
		}
	}
}
