/*
 * Turns a broken tile into physics pieces that scatter and shrink away. Call Init first so every
 * piece renderer takes the tile's material. Then BreakToParts or BreakToPartsNoForce makes the
 * bodies non-kinematic, pushes them with an explosion force, and starts Disappear. Disappear
 * scales all listed transforms from 1 to 0 over 3 s and then destroys the object.
 */
using UnityEngine;
using System.Collections;

public class S_BrickTileDestroy : S_Mono 
{
	public Rigidbody[] rigidbodies;
	public Renderer[] renderers;
	public Transform[] transforms;

	public void Init(Material brickTileMaterial) 
	{
		foreach (Renderer eachRenderer in renderers) 
		{
			eachRenderer.material = brickTileMaterial;	
		}
	}

	/// <summary>
	/// x and y give the random force range and z the radius; the blast point is one unit forward of
	/// this object.
	/// </summary>
	public void BreakToParts(Vector3 explodeParams)
	{
		float explodeMinForce 			= explodeParams.x;
		float explodeMaxForce 			= explodeParams.y;
		float explodeRadius 			= explodeParams.z;
		
		foreach(Rigidbody rigidbody in rigidbodies)
		{
			rigidbody.isKinematic = false;
			rigidbody.WakeUp();
		}
		
		foreach(Rigidbody rigidbody in rigidbodies)
		{
			rigidbody.AddExplosionForce(Random.Range(explodeMinForce, explodeMaxForce),transform.position + Vector3.forward, 1.5f, explodeRadius);
		}
		
		StartCoroutine(Disappear());
	}
	
	public void BreakToPartsNoForce()
	{		
		foreach(Rigidbody rigidbody in rigidbodies)
		{
			rigidbody.isKinematic = false;
			rigidbody.WakeUp();
		}
		
		foreach(Rigidbody rigidbody in rigidbodies)
		{
			// A fixed force of 500 from one unit behind the object with a radius of 0, ignoring
			// the explode parameters.
			rigidbody.AddExplosionForce(500,transform.position - Vector3.forward, 1.5f, 0f);
		}

		StartCoroutine(Disappear());
	}

	IEnumerator Disappear()
	{
		float startTime = 0.0f;
		float scale = 1f;
		
		while (startTime < 3f) 
		{
			// Example: after 1.5 s the scale is 0.5; once 3 s have passed the loop ends and the
			// object is destroyed.
			scale = Mathf.Lerp(1F,0F,(startTime/3f));
			
			Vector3 scaleVector = new Vector3(scale, scale, scale);
			
			foreach(Transform trans in transforms)
			{
				trans.localScale = scaleVector;
			}

			yield return StartCoroutine(WaitForFrameEnd());

			startTime += Time.deltaTime;
		}
		
		Destroy(gameObject); 
	}
}
