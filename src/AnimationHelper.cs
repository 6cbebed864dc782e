/*
 * Runs eased, frame-by-frame tweens of a GameObject's local position, rotation or scale, a
 * SpriteRenderer's alpha, or a plain delay, each as a coroutine hosted on one shared hidden
 * GameObject. Each public method only starts its coroutine and returns at once. The coroutine
 * advances a progress value t by Time.deltaTime / seconds each frame, eases it with SmoothStep,
 * writes the result, and calls the optional callback once t passes 1. Because the host is static
 * and made on demand, callers need no component of their own.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AnimationHelper : MonoBehaviour {

	public delegate void Del();
	public static Del DelMethod;

	private static Empty _animationGo;

	/// <summary>
	/// Created lazily; Unity's bool check on the component is also false once the object has been
	/// destroyed, so a fresh host is made in that case too.
	/// </summary>
	private static Empty animationGo {
		get {	
			if (!_animationGo)
				_animationGo = new GameObject ().AddComponent<Empty> ();
			return _animationGo;
		}
	}

	public static void AnimatePosition(GameObject go, Vector3 end, float seconds, Del callback = null) {
		animationGo.StartCoroutine (MoveTo (go, end, seconds, callback));
	}

	static IEnumerator MoveTo(GameObject go, Vector3 end, float seconds, Del callback) {
		Vector3 start = go.transform.localPosition;
		float t = 0f;
		// The loop exits only after t exceeds 1, and SmoothStep clamps, so the last write lands
		// exactly on end. Example: seconds = 0.5 at 60 fps adds about 0.033 per frame, so it takes
		// roughly 30 frames. With seconds = 0, t becomes infinite on the first frame and the tween
		// finishes in one step.
		while (t <= 1.0f) {
			t += Time.deltaTime / seconds;
			go.transform.localPosition = Vector3.Lerp(start, end, Mathf.SmoothStep(0f, 1f, t));
			yield return null;
		}
		if(callback != null)
			callback();
	}

	public static void AnimateRotation(GameObject go, Vector3 end, float seconds, Del callback = null) {
		animationGo.StartCoroutine (RotateTo (go, end, seconds, callback));
	}

	static IEnumerator RotateTo(GameObject go, Vector3 end, float seconds, Del callback) {
		// Euler angles are lerped per component, so going from 350 to 10 degrees sweeps through
		// 180 rather than turning 20 degrees.
		Vector3 start = go.transform.localRotation.eulerAngles;
		float t = 0f;
		while (t <= 1.0f) {
			t += Time.deltaTime / seconds;
			go.transform.localRotation = Quaternion.Euler(Vector3.Lerp(start, end, Mathf.SmoothStep(0f, 1f, t)));
			yield return null;
		}
		if(callback != null)
			callback();
	}

	public static void AnimateScale(GameObject go, Vector3 end, float seconds, Del callback = null) {
		animationGo.StartCoroutine (ScaleTo (go, end, seconds, callback));
	}

	static IEnumerator ScaleTo(GameObject go, Vector3 end, float seconds, Del callback) {
		Vector3 start = go.transform.localScale;
		float t = 0f;
		while (t <= 1.0f) {
			t += Time.deltaTime / seconds;
			go.transform.localScale = Vector3.Lerp(start, end, Mathf.SmoothStep(0f, 1f, t));
			yield return null;
		}
		if(callback != null)
			callback();
	}

	public static void AnimateAlpha(SpriteRenderer spriteRenderer, float end, float seconds, Del callback = null) {
		animationGo.StartCoroutine (AlphaTo (spriteRenderer, end, seconds, callback));
	}

	static IEnumerator AlphaTo(SpriteRenderer spriteRenderer, float end, float seconds, Del callback) {
		float start = spriteRenderer.color.a;
		float t = 0f;
		while (t <= 1.0f) {
			t += Time.deltaTime / seconds;
			Color color = spriteRenderer.color;
			// SmoothStep interpolates straight from start to end alpha here instead of easing t
			// for a Lerp, giving the same curve; RGB is reread every frame, so only alpha changes.
			color.a = Mathf.SmoothStep (start, end, t);
			spriteRenderer.color = color;
			yield return null;
		}
		if(callback != null)
			callback();
	}

	public static void Wait(float seconds, Del callback = null) {
		animationGo.StartCoroutine (WaitFor (seconds, callback));
	}

	/// <summary>
	/// Same timing loop as the tweens, but it writes nothing and only delays the callback.
	/// </summary>
	static IEnumerator WaitFor(float seconds, Del callback) {
		float t = 0f;
		while (t <= 1.0f) {
			t += Time.deltaTime / seconds;
			yield return null;
		}
		if(callback != null)
			callback();
	}
}
