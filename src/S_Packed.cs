/*
 * Empty marker whose attributes make Unity attach PackedSprite and S_GUI_SpriteElement.
 */
using UnityEngine;

[RequireComponent(typeof(PackedSprite))]
[RequireComponent(typeof(S_GUI_SpriteElement))]
	
public class S_Packed : MonoBehaviour 
{	
}
