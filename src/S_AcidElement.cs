using UnityEngine;
using System.Collections;

/// <summary>
/// Acid variant of a liquid element: a mouse touching it dies unless another liquid element lies
/// directly above, and its mesh is merged into the manager's combined acid mesh outside the editor.
/// </summary>
public class S_AcidElement : S_LiquidElement {

	public override IEnumerator OnLiquidTouch(float timeToWait, S_Mouse mouseScript) {
		yield return StartCoroutine(WaitForTime(timeToWait));
		if(mouseScript != null){
			//Is there an acid tile under the mouse?
			if(!brickManager.CheckIfLiquidElementOnIndex(arrayIndex + Vector2.up)){
				//kill the mouse!
				mouseScript.DieAndIncreaseStats(S_Mouse.MouseDeath.BY_ACID,true,true);
				InstantiateSplashEffect();
			}
		}
	}
	
	//Overriding Set mesh of the Lquid element class 
	public override void SetMesh(bool hideRenderer = true){
		base.SetMesh(hideRenderer);
		if(!brickManager.isEditor){
			// On a repeat call the old instance is removed before the new one is added, so the
			// combined acid mesh holds each cell once.
			if(liquidMeshAdded){ //the mesh is combined in the acidmesh array, destroy it from there
				RemoveFromCombinedAcidMesh();
			}
			if(!liquidMeshAdded){ //add mesh to the combined acid mesh array
				liquidMeshAdded = true;
				//Add the mesh to the acid mesh array
				p_combinedLiquidMeshInstance = brickManager.AddAcidMesh(p_liquidMesh.sharedMesh, p_liquidTransform);
				//Hide this elements mesh renderer
				p_liquidRenderer.enabled = !hideRenderer;
			}
		}
	}
	
	private void RemoveFromCombinedAcidMesh(){
		brickManager.RemoveAcidMesh(p_combinedLiquidMeshInstance);
		liquidMeshAdded = false;
	}
	
	//If the element is removed from the array destroy it's combined mesh too
	public override void RemoveFromArray ()
	{
		// The combined mesh instance must go before the element leaves the array, or the merged
		// acid surface would keep showing it.
		if(liquidMeshAdded){
			RemoveFromCombinedAcidMesh();
		}
		
		base.RemoveFromArray();
	}
	
	public override void InstantiateSplashEffect(){
		Instantiate(p_liquidParticle, p_thisTransform.position + new Vector3(0,0.5f,0), Quaternion.identity);
        AudioController.Play("MouseTouchesAcid");
	}
}
