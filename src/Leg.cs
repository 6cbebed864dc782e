/*
 * Plays a leg's step animation: Start doubles the Animator's speed, and each Move call fires the
 * "moving" trigger, which needs Start to have run first.
 */
using UnityEngine;

public class Leg : MonoBehaviour {

	Vector3 initRotation;
	bool rotating = false;
	int moving = 0;
	Animator animator;

	void Start () {
		initRotation = this.transform.localRotation.eulerAngles;
		animator = GetComponent<Animator>();
		animator.speed = 2f;
	}

	void Update () {
		
	}

	public void Move() {
		animator.SetTrigger("moving");
		
	}

}
