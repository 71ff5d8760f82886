/*
 * Empty marker whose attributes make Unity attach S_GUI_SpriteElement_Simple and SimpleSprite.
 */
using UnityEngine;

[RequireComponent(typeof(S_GUI_SpriteElement_Simple))]
[RequireComponent(typeof(SimpleSprite))]
	
public class S_Simple : MonoBehaviour 
{	
}
