using UnityEngine;

/// <summary>
/// Nothing of its own: an object for AnimationHelper to run its coroutines on.
/// </summary>
public class Empty : MonoBehaviour {
}
