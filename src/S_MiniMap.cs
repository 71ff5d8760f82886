using UnityEngine;

/// <summary>
/// The minimap of levels wider than 15 columns: an icon per mouse, rat, anima shard and destroy
/// token, one for the cheese, and a highlight over the part the camera shows. Icons are placed
/// along the panel by their column over the level's width; their owners get them back through
/// SetIcon.
/// </summary>
public class S_MiniMap : MonoBehaviour
{
	[SerializeField]
	private Transform p_iconsParent;              //The minimap panel
	[SerializeField]
	private GameObject p_animaIconPrefab;
	[SerializeField]
	private GameObject p_destroyIconPrefab;
	[SerializeField]
	private GameObject p_mouseIconPrefab;
	[SerializeField]
	private GameObject p_ratIconPrefab;
	[SerializeField]
	private GameObject p_cheeseIconPrefab;
	[SerializeField]
	private GameObject p_highlight;               //Already under the panel, moved with the camera

	private const int VISIBLE_COLUMNS = 15;

	private SpriteRoot p_panelSprite;
	private S_GUI_SpriteElement p_cheeseIcon;
	private S_GUI_SpriteElement p_highlightElement;

	private static S_MiniMap Instance;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		else
		{
			Destroy(gameObject);
		}

		S_GUI_SpriteElement panelElement = p_iconsParent.GetComponent<S_GUI_SpriteElement>();
		if (panelElement)
		{
			p_panelSprite = panelElement.sprite;
		}
		p_highlightElement = PrepareIcon(p_highlight);
	}

	public static S_MiniMap instance()
	{
		return Instance;
	}

	#region Icons
	public void AddAnimaIcon(GameObject anima)
	{
		AddIcon(anima, p_animaIconPrefab);
	}

	public void AddDestroyIcon(GameObject destroyCollectible)
	{
		AddIcon(destroyCollectible, p_destroyIconPrefab);
	}

	public void AddMouseIcon(GameObject mouse)
	{
		AddIcon(mouse, p_mouseIconPrefab);
	}

	public void AddRatIcon(GameObject rat)
	{
		AddIcon(rat, p_ratIconPrefab);
	}

	public void SetCheeseIcon(float xIndex)
	{
		if (!IsMiniMapUsed())
			return;

		if (p_cheeseIcon == null)
		{
			p_cheeseIcon = CreateIcon(p_cheeseIconPrefab);
		}
		SetIcon(xIndex, p_cheeseIcon);
	}

	/// <summary>
	/// The owner answers with its SetIcon(S_GUI_SpriteElement), which places the icon at its column.
	/// </summary>
	private void AddIcon(GameObject owner, GameObject iconPrefab)
	{
		if (!IsMiniMapUsed())
			return;

		owner.SendMessage("SetIcon", CreateIcon(iconPrefab), SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// xIndex is the column in the level; the icon's y stays as its prefab has it.
	/// </summary>
	public void SetIcon(float xIndex, S_GUI_SpriteElement icon)
	{
		if (!icon)
			return;

		icon.xPosition = -1.0f + (2.0f * xIndex + 1.0f) / S_Brick_Manager.instance().GetArrayWidth();
		icon.SetPosition();
	}

	/// <summary>
	/// Mirrors the icon to face the walking direction (1 right, -1 left).
	/// </summary>
	public void ChangeMouseIconDirection(S_GUI_SpriteElement icon, int direction)
	{
		if (!icon || direction == 0)
			return;

		Vector3 iconScale = icon.transform.localScale;
		iconScale.x = Mathf.Abs(iconScale.x) * direction;
		icon.transform.localScale = iconScale;
	}

	public void DeleteAnimaIcon(S_GUI_SpriteElement icon)
	{
		DeleteIcon(icon);
	}

	public void DeleteDestroyIcon(S_GUI_SpriteElement icon)
	{
		DeleteIcon(icon);
	}

	public void DeleteMouseIcon(S_GUI_SpriteElement icon)
	{
		DeleteIcon(icon);
	}

	private void DeleteIcon(S_GUI_SpriteElement icon)
	{
		if (icon)
		{
			Destroy(icon.gameObject);
		}
	}

	private S_GUI_SpriteElement CreateIcon(GameObject iconPrefab)
	{
		GameObject iconObject = Instantiate(iconPrefab) as GameObject;
		Vector3 prefabPosition = iconObject.transform.localPosition;
		iconObject.transform.parent = p_iconsParent;
		iconObject.transform.localPosition = prefabPosition;
		return PrepareIcon(iconObject);
	}

	/// <summary>
	/// Icons are positioned inside the panel's sprite; an element given that parent is set up here,
	/// as its own Start then leaves it. A blank icon object gets an element with no sprite to set
	/// up; it is kept disabled and only its position is used.
	/// </summary>
	private S_GUI_SpriteElement PrepareIcon(GameObject iconObject)
	{
		S_GUI_SpriteElement icon = iconObject.GetComponent<S_GUI_SpriteElement>();
		if (icon == null)
		{
			icon = iconObject.AddComponent<S_GUI_SpriteElement>();
			icon.enabled = false;
		}
		icon.elementTransform = iconObject.transform;
		icon.setLocal = true;
		if (icon.parentSprite == null && p_panelSprite != null)
		{
			icon.parentSprite = p_panelSprite;
			if (icon.enabled)
			{
				icon.InitSpriteElement();
			}
		}
		return icon;
	}
	#endregion

	#region Highlight
	/// <summary>
	/// percent: 0 with the camera at the level's left end, 1 at its right end. The highlight spans
	/// the 15 visible columns.
	/// </summary>
	public void SetHighlightPositionFromCameraDrag(float percent)
	{
		float halfHighlight = Mathf.Min((float)VISIBLE_COLUMNS / S_Brick_Manager.instance().GetArrayWidth(), 1.0f);
		p_highlightElement.xPosition = -1.0f + halfHighlight + percent * 2.0f * (1.0f - halfHighlight);
		p_highlightElement.SetPosition();
	}
	#endregion

	private bool IsMiniMapUsed()
	{
		return S_Brick_Manager.instance().GetArrayWidth() > VISIBLE_COLUMNS;
	}
}
