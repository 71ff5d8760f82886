// Stand-in for the EZ GUI user-interface library (modified copy): the scroll list and its item container.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places child items itemSpacing apart downward, shifted so the scroll position's item sits
/// centred.
/// </summary>
public class UIScrollList : ControlBase
{
	public Vector2 viewableArea;
	// distance between item centres along the list (downwards)
	public float itemSpacing = 1;
	protected List<IUIListObject> items = new List<IUIListObject>();
	protected float scrollPos;

	// 0 shows the first item at the list's centre, 1 the last
	public float ScrollPosition
	{
		get { return scrollPos; }
		set
		{
			scrollPos = Mathf.Clamp01(value);
			RepositionItems();
		}
	}

	public void AddItem(GameObject itemGO)
	{
		IUIListObject item = itemGO.GetComponent<UIListItemContainer>();
		if (item == null)
		{
			Debug.LogError("UIScrollList.AddItem: " + itemGO.name + " has no UIListItemContainer");
			return;
		}
		itemGO.transform.parent = transform;
		items.Add(item);
		RepositionItems();
	}

	public IUIListObject GetItem(int index)
	{
		return index >= 0 && index < items.Count ? items[index] : null;
	}

	public void RemoveItem(IUIListObject item, bool destroy)
	{
		if (!items.Remove(item))
			return;
		if (destroy)
			Destroy(item.gameObject);
		RepositionItems();
	}

	public void ClearList(bool destroy)
	{
		foreach (IUIListObject item in items)
		{
			if (destroy && (item as Object) != null)
				Destroy(item.gameObject);
		}
		items.Clear();
		scrollPos = 0;
	}

	public void RepositionItems()
	{
		float centre = scrollPos * Mathf.Max(items.Count - 1, 0);
		for (int i = 0; i < items.Count; i++)
		{
			items[i].Index = i;
			if ((items[i] as Object) != null)
				items[i].transform.localPosition = new Vector3(0, (centre - i) * itemSpacing, 0);
		}
	}

	/// <summary>
	/// scrollTime is ignored: it jumps at once, unlike EZ GUI, which scrolls over that time.
	/// </summary>
	public void ScrollToItem(int index, float scrollTime)
	{
		ScrollPosition = items.Count > 1 ? (float)index / (items.Count - 1) : 0;
	}

	public void ScrollListTo(float pos)
	{
		ScrollPosition = pos;
	}
}

public class UIListItemContainer : ControlBase, IUIListObject
{
	public int Index { get; set; }
}
