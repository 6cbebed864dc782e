/*
 * Lives after spawning: Start tints its particles with fillColor, and Update lets it fall until z
 * reaches 0, then stops it and pins it there. Once it is farther from the origin in x and y than
 * the web's death distance, it falls again and is marked dead. Activate is empty here for
 * subclasses to override.
 */
using UnityEngine;

public class PowerUp : MonoBehaviour {

	bool falling = true;
	public bool alive = true;
	public Gradient fillColor;

    void Start()
    {
		ParticleSystem ps = GetComponent<ParticleSystem>();
		var col = ps.colorOverLifetime;
		col.color = fillColor;
    }

    void Update () {
        if (falling)
        {
            if (transform.position.z >= 0)
            {
                falling = false;
                GetComponent<Rigidbody>().useGravity = false;
                GetComponent<Rigidbody>().velocity = Vector3.zero;
                Vector3 pos = transform.position;
                pos.z = 0;
                transform.position = pos;
            }
        }
        // Converting to Vector2 drops z, so only the x-y distance counts.
        if (Vector2.Distance(transform.position, Vector3.zero) > WebCreator.shared.DeathDistance())
        {
            GetComponent<Rigidbody>().useGravity = true;
            alive = false;
        }
	}

    public virtual void Activate(Spider spider) {
        
    }
}
