using UnityEngine;

/// <summary>
/// One colour's round wins as tally marks: the SpriteRenderers among its children.
/// </summary>
public class Slash : MonoBehaviour {

	public Color color;

	/// <summary>
	/// Shows the first count marks in this slash's color and hides the others.
	/// </summary>
	public void SetCount(int count) {
		SpriteRenderer[] marks = GetComponentsInChildren<SpriteRenderer> ();
		for (int i = 0; i < marks.Length; i++) {
			marks [i].color = color;
			marks [i].enabled = i < count;
		}
	}
}
