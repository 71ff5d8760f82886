using UnityEngine;
using System.Collections;

/// <summary>
/// A liquid cell (water or acid). It lives in the manager's liquid array, apart from the solid
/// elements, so a brick tile can share its cell. Its type (WATER_ELEMENT or ACID_ELEMENT) is set on
/// the prefab.
/// </summary>
public abstract class S_LiquidElement : S_ArrayElement {

	[SerializeField]
	protected Transform p_liquidTransform;
	[SerializeField]
	protected MeshFilter p_liquidMesh;
	[SerializeField]
	protected Renderer p_liquidRenderer;
	[SerializeField]
	protected GameObject p_liquidParticle;

	protected S_Brick_Manager brickManager;

	//Instance of this cell in the manager's combined liquid mesh
	protected CombineInstance p_combinedLiquidMeshInstance;
	protected bool liquidMeshAdded = false;

	//Highest row of the pool the cell belongs to
	private int p_maxY;

	public void Init(Vector2 _arrayIndex) {
		arrayIndex = _arrayIndex;
		brickManager = S_Brick_Manager.instance();
		brickManager.liquidElements[(int)arrayIndex.x, (int)arrayIndex.y] = this;

		brickManager.SetPositionWithIndex(arrayIndex, p_thisTransform);
	}

	/// <summary>
	/// A mouse came into this cell; the reaction comes after timeToWait, when the mouse gets there.
	/// </summary>
	public abstract IEnumerator OnLiquidTouch(float timeToWait, S_Mouse mouseScript);

	public abstract void InstantiateSplashEffect();

	//Only water carries electricity
	public virtual void ResetIsElectric() {}

	public virtual void SetIsElectric(bool valueToSet) {}

	public virtual bool GetIsElectric() {
		return false;
	}

	public void SetMaxY(int maxY) {
		p_maxY = maxY;
	}

	public int GetMaxY() {
		return p_maxY;
	}

	/// <summary>
	/// Clears the cell in the liquid array (not the solid one, which may hold a brick tile here) and
	/// removes the liquid.
	/// </summary>
	public override void RemoveFromArray() {
		if(brickManager.liquidElements[(int)arrayIndex.x, (int)arrayIndex.y] == this) {
			brickManager.liquidElements[(int)arrayIndex.x, (int)arrayIndex.y] = null;
		}

		Destroy(gameObject);
	}
}
