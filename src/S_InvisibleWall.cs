/*
 * Destroys its GameObject lifeTime seconds after Awake, so lifeTime must be set beforehand.
 */
using UnityEngine;

public class S_InvisibleWall : MonoBehaviour {

	public	float		lifeTime;

	void Awake() {
		Destroy(this.gameObject, lifeTime);
	}
}
