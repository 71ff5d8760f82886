/*
 * Base for grid elements: each holds a grid index and a type, wraps its own transform for
 * parenting and position, and supplies default mouse-contact responses that subclasses override.
 * Removal writes null into its slot in the manager's array.
 */
using UnityEngine;

public abstract class S_ArrayElement : S_Mono {

	public Vector2 arrayIndex;
	//All types of array elements
	public Type elementType;
	
	//Mouse touch event
	public enum MouseTouch{
		TOUCH_SIDE,TOUCH_LEFT,TOUCH_RIGHT,TOUCH_UP,NEAR_UP,NEAR_LEFT,NEAR_RIGHT
	}
	
	[SerializeField]	protected Transform p_thisTransform;
	
	public void Unparent(){
		p_thisTransform.parent = null;
	}
	
	public void SetParent(Transform parentTransform){
		//Only set if not already this parent
		if(!parentTransform.Equals(p_thisTransform)){
			
			p_thisTransform.parent = parentTransform;
		}
	}
	
	public virtual void SetMesh(bool hideRenderer = true){}
	
	public virtual void OnMouseNear(MouseTouch nearType,S_Mouse mouseScript){}
	
	/// <summary>
	/// Falling wins over jumping: a touch from above lands down if the fall count is above zero,
	/// lands up mid-jump, else returns EMPTY.
	/// </summary>
	public virtual S_Mouse.MouseState OnMouseTouch(MouseTouch touchType,S_Mouse mouseScript){
		switch(touchType){
            case MouseTouch.TOUCH_SIDE:
            return S_Mouse.MouseState.TURN;
			case MouseTouch.TOUCH_UP:
                if (mouseScript.GetFallCount() > 0) return S_Mouse.MouseState.LAND_DOWN;
                if (mouseScript.GetCurrentState() == S_Mouse.MouseState.JUMP_UP)  return S_Mouse.MouseState.LAND_UP;
                return S_Mouse.MouseState.EMPTY;
			default:
				return S_Mouse.MouseState.TURN;
		}
	}
	
	public Vector3 GetWorldPosition () {
		return p_thisTransform.position;
	}
	
	public virtual void RemoveFromArray(){
		S_Brick_Manager.instance().SetArrayElement(arrayIndex,null);
	}
	
	/// <summary>
	/// RemoveFromArray is virtual, so subclass cleanup runs before the game object is destroyed.
	/// </summary>
	public virtual void DestroyObject(){
		RemoveFromArray();
		Destroy(gameObject);
	}
	
	public enum Type{
		BRICK_TILE, STATIC_ELEMENT, WATER_ELEMENT, ACID_ELEMENT
	}
	
	public Transform GetTransform () {
		return p_thisTransform;
	}
}
