using UnityEngine;
using Holoville.HOTween;
using System.Collections;

/// <summary>
/// The Brick Tile class
/// </summary>
public class S_BrickTile : S_ArrayElement 
{
	/// <summary>
	/// Destruction types.
	/// </summary>
	public enum TileDestroyType
	{
		REMOVE = 0,
		DESTROY,	//when the tiles is completely destroyed in the game
		DESTROY_BY_ACID,
		EXPLODE,
		CRUMBLED
	}
	
	/// <summary>
	/// In liquid status
	/// </summary>
	public enum InLiquid
	{
		NONE = 0,
		IN_WATER,
		IN_ACID
	}

  public GameObject OutlineObject
  {
    get { return outlineObject; }
  }

	[SerializeField] protected S_Brick p_Brick;
	/// <summary>
	/// One offset per rotation index, so p_rotationIndex must stay within 0..3.
	/// </summary>
	[SerializeField] protected Vector2[] p_TileOffsetArray = new Vector2[4];
	protected Vector2 p_TileOffset;
	[SerializeField] protected GameObject p_brickDestroyObject;
  public InLiquid p_liquidStatus;
	private Renderer p_tileRenderer;
	private float p_tileDurability;

	private GameObject outlineObject;
	private MeshRenderer outlineRenderer;
	private	MeshFilter outlineMeshFilter;
		
	/// <summary>
	/// Awake this instance.
	/// </summary>
	public virtual void Awake()
	{
		p_tileDurability = S_GlobalVariables.instance().tileDurability;
		elementType = Type.BRICK_TILE;
		SetTileOffsetFromRotationIndex(p_Brick.p_rotationIndex);
		
		p_tileRenderer = renderer;
	}
	
	/// <summary>
	/// Sets a value indicating whether tile is pausable.
	/// </summary>
	/// <value><c>true</c> if is pausable; otherwise, <c>false</c>.</value>
	public void SetActivePause(bool ifEnabled, bool changeLayer = true)
	{
		p_pause = ifEnabled;
	}
	
	
	/// <summary>
	/// Adds the second material to tile using a parent object
	/// This allows to width a bigger method to all tile
	/// </summary>
	/// <param name="secondMaterialColor">Second material color.</param>
	public virtual void AddSecondMaterial(Color secondMaterialColor)
	{
		// The outline object is created once and reused; later calls only change its color.
		if (outlineObject == null)
		{
			outlineObject = new GameObject("outline" + (gameObject.name));

			Transform outlineTransform = outlineObject.transform;
			outlineTransform.parent = p_thisTransform;
			outlineTransform.localPosition = Vector3.zero;
			outlineTransform.localRotation = Quaternion.identity;
			// Scaled 1.1 times around the same mesh so it shows as a rim around the tile.
			outlineTransform.localScale = new Vector3(1.1f, 1.1f, 1.1f);

			outlineRenderer = outlineObject.AddComponent<MeshRenderer>();
			outlineMeshFilter = outlineObject.AddComponent<MeshFilter>();
			outlineMeshFilter.mesh = p_tileRenderer.GetComponent<MeshFilter>().mesh;
			
			outlineRenderer.material = p_Brick.secondMaterial;

			//Fix when pause to draw outlines
			if (S_Brick_Manager.instance().isActivePause && p_liquidStatus != InLiquid.IN_ACID)
			{
				S_Helper.MoveToLayerRecursively(p_Brick.GetBrickTransform(), LayerMask.NameToLayer("Layer_0"));
			}
			else
			{
				S_Helper.MoveToLayerRecursively(outlineTransform, gameObject.layer);
			}
		}
	
		SetSecondMaterialColor(secondMaterialColor);
	}

	/// <summary>
	/// Removes the second material from tile
	/// </summary>
	public void RemoveSecondMaterial(bool overrideAcid = false)
	{
		// An acid outline survives ordinary removal; only overrideAcid (used when the tile is
		// destroyed) removes it.
		if (p_liquidStatus != InLiquid.IN_ACID || overrideAcid)
		{
			if (outlineRenderer != null)
			{
				HOTween.Kill(outlineRenderer.material);
				Destroy(outlineRenderer.material);
			}
			Destroy(outlineObject);
			outlineObject = null;
			outlineRenderer = null;
			outlineMeshFilter = null;
		
			if (S_Brick_Manager.instance().isActivePause)
			{
				if (p_Brick.GetStatus() == S_Brick.BrickStatus.JUST_CREATED)
				{
					S_Helper.MoveToLayerRecursively(p_Brick.GetBrickTransform(), LayerMask.NameToLayer("Layer_0"));
				}
				else
				{
					S_Helper.MoveToLayerRecursively(p_Brick.GetBrickTransform(), LayerMask.NameToLayer("Layer_1_Bricks"));
				}
			}
		}
	}
	
	/// <summary>
	/// Sets the color of the second material.
	/// </summary>
	/// <param name="secondMaterialColor">Second material color.</param>
	public virtual void SetSecondMaterialColor(Color secondMaterialColor)
	{
		if(outlineObject != null)
		{
			outlineRenderer.material.color = secondMaterialColor;
		}
	}
	
	/// <summary>
	/// Does nothing once the tile is already in acid, so the pulse tween is never stacked.
	/// </summary>
	public virtual void AddAcidColor()
	{
		if (p_liquidStatus == InLiquid.IN_ACID)
			return;

		AddSecondMaterial(p_Brick.redColor2);

    Color redColor = new Color(1f, 0f, 0f, 0f);

    // Pulses between the outline color and transparent red forever until the outline object is
    // destroyed.
    HOTween.To(outlineRenderer.material, 0.75f, 	new TweenParms()
                                          	.Prop("color", redColor)
                                          	.Ease(EaseType.EaseInOutSine)
                                          	.Loops(-1, LoopType.Yoyo));
	}

	/// <summary>
	/// Destroys the tile
	/// </summary>
	public virtual void DestroyMode_BrickFocus()
	{
		p_Brick.SetBrickToDestroy(1);
	}

  	public virtual void DestroyMode_BrickFocusRight()
	{
		p_Brick.SetBrickToDestroy(2);
	}

	void DeleteFromArray(TileDestroyType howDestroyed)
	{
		p_Brick.DestroyBrick(howDestroyed);
	}
	
	public Vector2 GetTileOffset()
	{
    // The offset is refreshed from the current rotation on every read, since the brick may have
    // rotated.
    SetTileOffsetFromRotationIndex(p_Brick.p_rotationIndex);
		return p_TileOffset;
	}

	public Vector2 GetArrayIndex()
	{
		// Unlike GetTileOffset this uses the cached offset, which may be from an earlier rotation.
		return (p_Brick.GetMainTileIndex() + p_TileOffset);
	}
	
	/// <summary>
	/// Sets the tile offset from rotation index.
	/// </summary>
	/// <param name="offsetIndex">Offset index.</param>
	public void SetTileOffsetFromRotationIndex(int offsetIndex)
	{
		p_TileOffset = p_TileOffsetArray[offsetIndex];
	}

	/// <summary>
	/// Sets translate from rotation
	/// </summary>
	/// <param name="mainBrickTransform">Main brick transform.</param>
	public void SetTranslateFromRotation(Transform mainBrickTransform)
	{
		// The main tile is not reset to the brick position before its offset is added.
		if(this != p_Brick.GetMainTile())
		{
			p_thisTransform.position = mainBrickTransform.position;
		}
		
		Vector2 tileOffset = GetTileOffset();
	
		p_thisTransform.position += new Vector3(tileOffset.x, tileOffset.y, 0); //Offset tile field position
		p_thisTransform.localRotation = p_Brick.GetRotation();
	}
	
	public S_Brick GetBrick()
	{
		return p_Brick;
	}

	/// <summary>
	/// Actions on insert the tile to field
	/// </summary>
	public virtual void OnInsertToActiveField()
	{

	}

	/// <summary>
	/// Action on tile destroy 
	/// </summary>
	public virtual void OnTileDestroy(TileDestroyType howDestroyed)
	{
		GameObject newBrickTileDestroy = Instantiate(p_brickDestroyObject, p_thisTransform.position, p_thisTransform.rotation) as GameObject;
		S_BrickTileDestroy brickTileScript = newBrickTileDestroy.GetComponent<S_BrickTileDestroy>();
		brickTileScript.Init(p_tileRenderer.sharedMaterial);
    p_Brick.InstantiateDestroySound(howDestroyed);
    p_Brick.InstantiateDestroyParticle(p_thisTransform.position - Vector3.forward, howDestroyed);

    if (p_liquidStatus == InLiquid.NONE)
      brickTileScript.BreakToParts(p_Brick.p_explodeForce);
    else
      brickTileScript.BreakToPartsNoForce();
	}

	public virtual bool DestroyTile(TileDestroyType howDestroyed)
	{
		// The outline is removed with acid override before effects, so no pulse is left behind on
		// a destroyed tile.
		RemoveSecondMaterial(true);
    OnTileDestroy(howDestroyed);
		DestroyTileNoEffects();

		return true;
	}

	public virtual void DestroyTileNoEffects()
	{
		StopAllCoroutines();

		Vector2 mainTileIndex = p_Brick.GetMainTileIndex();

		int xIndex = (int)(mainTileIndex.x + p_TileOffset.x);
		int yIndex = (int)(mainTileIndex.y + p_TileOffset.y);
		
		// A just-created brick has not been written into the grid, so there is nothing to clear.
		if (p_Brick.GetStatus() != S_Brick.BrickStatus.JUST_CREATED)
		{
			S_ArrayElement elementInsideArray = S_Brick_Manager.instance().GetArrayIndex(xIndex, yIndex);

			// Only clears the cell if it still holds a brick tile, so another element in that cell
			// is left alone.
			if(elementInsideArray != null && elementInsideArray.elementType == S_ArrayElement.Type.BRICK_TILE)
			{
				S_Brick_Manager.instance().InsertIntoArray(xIndex, yIndex, null);
			}
		}
		
		renderer.enabled = false;
		
		p_Brick.p_brickTileList.Remove(this);
		
		// The last tile removes the whole brick; otherwise only this component and collider go,
		// leaving the hidden renderer object.
		if (p_Brick.p_brickTileList.Count == 0)
		{
			p_Brick.DestroyBrick(TileDestroyType.REMOVE);
		}
		else
		{
			Destroy(collider);
			Destroy(this);
		}
	}

	/// <summary>
	/// Acid_s the update.
	/// </summary>
	/// <returns>The update.</returns>
	public virtual IEnumerator AcidUpdate()
	{
		if (p_liquidStatus != InLiquid.IN_ACID)
		{
			AddAcidColor();
			p_liquidStatus = InLiquid.IN_ACID;

			// Durability drains by real seconds while in acid; leaving acid earlier ends the loop
			// and just removes the outline.
			while(p_tileDurability > 0 && p_liquidStatus == InLiquid.IN_ACID)
			{
				yield return StartCoroutine(WaitForFrameEnd());
		
				p_tileDurability -= Time.deltaTime;
			}
			
			if (p_liquidStatus == InLiquid.IN_ACID)
			{
				DestroyTile(TileDestroyType.DESTROY_BY_ACID);
			}
			else
			{
				RemoveSecondMaterial();
			}
		}
		else
		{
			yield return StartCoroutine(WaitForFrameEnd());
		}
	}

	public Renderer GetTileRenderer()
	{
		return p_tileRenderer;
	}

	/// <summary>
	/// Gets the tile durability.
	/// </summary>
	/// <returns>The tile durability.</returns>
	public float GetTileDurability()
	{
		return p_tileDurability;
	}
	
	/// <summary>
	/// Sets the tile durability.
	/// </summary>
	/// <param name="valueToSet">Value to set.</param>
	public void SetTileDurability(float valueToSet)
	{
		p_tileDurability = valueToSet;
	}
	
	/// <summary>
	/// Sets the liquid status.
	/// </summary>
	/// <param name="statusToSet">Status to set.</param>
	public void SetLiquidStatus(InLiquid statusToSet)
	{
		p_liquidStatus = statusToSet;
	}

	/// <summary>
	/// Gets the liquid status.
	/// </summary>
	/// <returns>The liquid status.</returns>
	public InLiquid GetLiquidStatus()
	{
		return p_liquidStatus;
	}
}
