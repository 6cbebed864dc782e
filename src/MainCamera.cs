/*
 * Moves the camera every frame according to the game phase. In the end state it drifts toward (0,
 * 0, -50). When the negated spiral height is above the starting z, it pulls back along z and runs
 * an audio fade-and-swap to clip2. If the followed spider is missing or dead, it recentres on the
 * origin in x and y. Otherwise it follows the spider in x and y on a leash. OrthographicBounds
 * reports the visible rectangle.
 */
using UnityEngine;

public class MainCamera : MonoBehaviour
{

	public GameObject spider;
	float initialZ;
	private float maxDistance = 8f;
	private Vector2 maxDistances = new Vector2(10, 5);

	public AudioClip clip2;
	int phase;
	AudioSource audioSource;
	
	void Start () {
		initialZ = this.transform.position.z;
		audioSource = GetComponent<AudioSource>();
		spider = GD.chosenSpider.gameObject;
	}
	
	void Update () {
		if (GD.endState) {
			// Each frame it moves a deltaTime fraction of the remaining gap, so it slows near the
			// target and only approaches it.
			transform.Translate((new Vector3(0, 0, -50) - transform.position) * Time.deltaTime);
			return;
		}
		if (-WebCreator.shared.spiralLr.bounds.size.y > initialZ) {
			// Phase 0 steps straight to 1. Phase 1 lowers volume by 1 per second, so full volume
			// fades in about a second. Phase 2 swaps in clip2 at full volume, and phase 3 leaves
			// audio alone.
			if (phase == 0) {
				phase++;
			} else if (phase == 1) {
				audioSource.volume -= Time.deltaTime;
				if (audioSource.volume <= 0)
					phase++;
			} else if (phase == 2) {
				audioSource.clip = clip2;
				audioSource.volume = 1;
				audioSource.Play();
				phase++;
			}
			// Target z is the smaller of the negated spiral height and -50, so the camera sits at
			// least 50 units back.
			transform.Translate((new Vector3(0, 0, Mathf.Min(-WebCreator.shared.spiralLr.bounds.size.y, -50)) - transform.position) * Time.deltaTime);
		} else if (!spider || !spider.GetComponent<Spider>().alive) {
			// Keeps the current z and eases x and y toward 0.
			transform.Translate((new Vector3(0, 0, transform.position.z) - transform.position) * Time.deltaTime);
		} else {
			Vector2 spiderXY = new Vector2(spider.transform.position.x, spider.transform.position.y);
			Vector2 camXY = new Vector2(transform.position.x, transform.position.y);

			float distance = Vector2.Distance(camXY, spiderXY);
			// Moves exactly the excess, leaving the spider at maxDistance. Example: distance 10
			// with max 8 moves the camera 2 units toward the spider.
			if (distance > maxDistance) {
				float diff = distance - maxDistance;
				Vector2 newV = (spiderXY - camXY).normalized * (diff);
				transform.position += new Vector3(newV.x, newV.y, 0);
			}

		}
	}

	public Bounds OrthographicBounds() {
		Camera camera = GetComponent<Camera>();
		// Width over height, so the bounds span the full visible rectangle.
		float aspectRatio = (float)Screen.width / Screen.height;
		// orthographicSize is half the view height; the bounds have zero depth.
		float camHeight = camera.orthographicSize * 2;
		Bounds bounds = new Bounds(
			camera.transform.position,
			new Vector3(camHeight * aspectRatio, camHeight, 0));
		return bounds;
	}
}
