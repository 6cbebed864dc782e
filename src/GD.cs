/*
 * Holds a round's shared state in static fields that other components read and write directly: the
 * spider and power-up lists, the chosen spider and player choices, per-slot scores, an
 * eight-colour palette, and the active and end-state flags. Reset clears a round's lists and flags
 * but keeps scores, while FullReset also zeroes scores. GetTarget chooses what a spider heads for.
 * SpawnPowerUp and DestroyPowerUp keep the powerUps list in step with the scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GD : MonoBehaviour {

	public static int[] scores = new int[8];

	public static List<Spider> spiders = new List<Spider>();
	public static List<PowerUp> powerUps = new List<PowerUp>();
	public static Spider chosenSpider;

	public static int playerBody = 0;
	public static int playerColor = 0;

	public static bool active = false;
	public static bool endState = false;

	public static Color[] colors = {
		new Color(0, 1, 1, 1),
		new Color(1, 0, 0, 1),
		new Color(1, 0, 1, 1),
		new Color(1, 0.5f, 0, 1),
		new Color(1, 1, 0, 1),
		new Color(0, 0.98f, 0, 1),
		new Color(0.54f, 0.28f, 0.97f, 1),
		new Color(0, 0, 1, 1)
	};

	public static void Reset() {
		// New lists are assigned rather than cleared, so code still holding the old list keeps its
		// contents.
		spiders = new List<Spider>();
		powerUps = new List<PowerUp>();
		endState = false;
		active = false;
	}

	public static void FullReset() {
		GD.Reset ();
		for (int i = 0; i < scores.Length; i++) {
			scores [i] = 0;
		}
	}

	/// <summary>
	/// Counts spiders whose alive flag is set; the temporary list exists only to be counted.
	/// </summary>
	public static int aliveSpiderCount
	{
		get {
			List<Spider> aliveSpiders = new List<Spider>();
			foreach (Spider spider in spiders) {
				if (spider.alive)
					aliveSpiders.Add (spider);
			}
			return aliveSpiders.Count;
		}
	}

	// Returns the game object of a random target: a power-up or another living spider.
	public static GameObject GetTarget(Spider spider) {
		// Int Random.Range excludes its maximum, so 0..99 < 50 gives a 50% chance of picking a
		// power-up when any exist. Otherwise it picks a random living spider other than the
		// caller, or returns null if there is none.
		int powerUpRange = 50;
		if (powerUps.Count > 0 && UnityEngine.Random.Range(0, 100) < powerUpRange)
			return powerUps[UnityEngine.Random.Range(0, powerUps.Count)].gameObject;
		List<Spider> targetSpiders = new List<Spider>();
		foreach (Spider s in spiders) {
			if (s != spider && s.alive)
				targetSpiders.Add(s);
		}
		if (targetSpiders.Count > 0)
			return targetSpiders[UnityEngine.Random.Range(0, targetSpiders.Count)].gameObject;
		else
			return null;
	}

	public static void SpawnPowerUp(Vector3 pos) {
		// Loads the "PowerUp" prefab from Resources and gives it a random spin about the Z axis.
		GameObject powerUpGo = (GameObject)Instantiate(Resources.Load("PowerUp"), pos, Quaternion.AngleAxis(UnityEngine.Random.Range(0f, 360f), Vector3.forward));
		PowerUp powerUp = powerUpGo.GetComponent<PowerUp> ();
		powerUps.Add (powerUp);
	}

	public static void DestroyPowerUp(PowerUp powerUp) {
		// Removed from the list first so GetTarget stops offering it; Destroy itself only takes
		// effect at the end of the frame.
		powerUps.Remove(powerUp);
		Destroy (powerUp.gameObject);
	}

	/// <summary>
	/// Turns on the active flag; Reset turns it off again.
	/// </summary>
	public static void Start() {
		active = true;
	}
}
