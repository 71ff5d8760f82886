using UnityEngine;

public class S_VoltageBrickTile : S_BrickTile {
	
	[SerializeField]
	private S_VoltageBrick p_voltageBrickScript;
	[SerializeField]
	private GameObject p_voltageParticleLoop;
	
	[SerializeField]
	private bool p_linkedToPlate = false;
	
	public override S_Mouse.MouseState OnMouseTouch(S_ArrayElement.MouseTouch touchType, S_Mouse mouseScript) {
		Vector3 pos = Vector3.zero;
		
		//SPAWN HITTING PARTICLE
		switch (touchType) {
		case S_ArrayElement.MouseTouch.TOUCH_SIDE:
			// The particle appears half a tile back, against the mouse's direction, where the side
			// contact happened.
			pos = p_thisTransform.position + new Vector3(mouseScript.GetDirection().x * 0.5f, 0, 0) * -1;
			
			Instantiate(p_voltageBrickScript.GetTouchParticle(), pos, Quaternion.identity);
			
			return S_Mouse.MouseState.ELECTROCUTE_TOUCH;
		default:
			pos = p_thisTransform.position + Vector3.up;
			
			Instantiate(p_voltageBrickScript.GetTouchParticle(), pos, Quaternion.identity);
			
			return S_Mouse.MouseState.ELECTROCUTE_FALL;
		}
	}
	
	void OnDestroy() {
		Destroy(p_voltageParticleLoop);
	}
	
	
	public override void DestroyTileNoEffects() {
		//IF WE HAVE A BRICK THAT SHOOTS TO BUILD WITHOUT USING A BUTTON, REPOSITION IT SO THE PARTICLE IS CENTERED
		if (p_linkedToPlate) {
			p_voltageBrickScript.StartRepositionCoroutine();
		}
		
		//UPDATE IF NEIGBOUR TILES ALSO HAS TO BE DELETED
		if (p_liquidStatus == InLiquid.IN_WATER 
		    && S_Brick_Manager.instance().liquidElements[(int)arrayIndex.x, (int)arrayIndex.y] != null)
		{
			
			//SET ISELECTRIC TO FALSE
			S_Brick_Manager.instance().liquidElements[(int)arrayIndex.x, (int)arrayIndex.y].SetIsElectric(false);
			
			//CHECK IF NEIGHBOUR TILES NEEDS TO BE DELETED
			p_voltageBrickScript.StartTileDeletedCoroutine(this);
		}
		
		base.DestroyTileNoEffects();
	}
	
	public void SetLinkedToPlate(bool isLinked) {
		p_linkedToPlate = isLinked;
	}
}
