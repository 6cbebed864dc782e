using UnityEngine;

/// <summary>
/// The web: it shrinks while the round is active, spiders and power-ups beyond its radius fall, and
/// every few seconds it drops a power-up onto it.
/// </summary>
public class WebCreator : MonoBehaviour {

	public static WebCreator shared;
	public LineRenderer spiralLr;
	// Larger than the spawn ring of 40, so every spider starts on the web.
	public float startRadius = 45;
	public float minRadius = 2;
	public float shrinkSpeed = 1;
	public float powerUpSeconds = 5;
	public int turns = 5;
	float radius;
	float powerUpTime;

	void Awake () {
		shared = this;
		radius = startRadius;
		DrawSpiral ();
	}

	void Update () {
		if (GD.active) {
			radius = Mathf.Max (radius - shrinkSpeed * Time.deltaTime, minRadius);
			powerUpTime += Time.deltaTime;
			if (powerUpTime >= powerUpSeconds) {
				powerUpTime = 0;
				// Dropped a little in front of the web, so it falls onto it.
				Vector3 pos = Quaternion.Euler (0, 0, Random.Range (0f, 360f)) * new Vector3 (0, Random.Range (0f, radius), -5);
				GD.SpawnPowerUp (pos);
			}
			DrawSpiral ();
		}
	}

	/// <summary>
	/// A spiral of a few turns from the current radius in to the centre, so it is about twice the
	/// radius high.
	/// </summary>
	void DrawSpiral () {
		int points = turns * 36 + 1;
		spiralLr.positionCount = points;
		for (int i = 0; i < points; i++) {
			float t = (float)i / (points - 1);
			spiralLr.SetPosition (i, Quaternion.Euler (0, 0, t * turns * 360) * new Vector3 (0, radius * (1 - t), 0));
		}
	}

	public float DeathDistance() {
		return radius;
	}
}
