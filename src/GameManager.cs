using UnityEngine;

/// <summary>
/// The screen fader: a black full-screen sprite that starts opaque. Made on first use, like
/// AnimationHelper's host object, so no scene has to hold it.
/// </summary>
public class GameManager : MonoBehaviour {

	private static GameManager _shared;
	private SpriteRenderer fader;
	private float fadeSeconds = 0.5f;

	public static GameManager shared {
		get {
			if (!_shared) {
				_shared = new GameObject ().AddComponent<GameManager> ();
				_shared.fader = _shared.gameObject.AddComponent<SpriteRenderer> ();
				_shared.fader.sprite = new Sprite ("fader");
				_shared.fader.color = Color.black;
				_shared.transform.localScale = new Vector3 (1000, 1000, 1);
			}
			return _shared;
		}
	}

	public void FadeOut() {
		AnimationHelper.AnimateAlpha (fader, 0, fadeSeconds);
	}

	public void FadeIn(AnimationHelper.Del callback) {
		AnimationHelper.AnimateAlpha (fader, 1, fadeSeconds, callback);
	}
}
