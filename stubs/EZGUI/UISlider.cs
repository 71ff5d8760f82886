// Stand-in for the EZ GUI user-interface library (modified copy): the slider and its knob.
using UnityEngine;

public class UISlider : AutoSpriteControlBase
{
	public float defaultValue;
	public Vector2 knobSize;
	public float stopKnobFromEdge;
	protected float m_value;
	protected bool valueSet;
	protected UIScrollKnob knob;

	// 0..1; a change fires the value-changed delegates (but invokes no method)
	public float Value
	{
		get { return valueSet ? m_value : Mathf.Clamp01(defaultValue); }
		set
		{
			float old = Value;
			m_value = Mathf.Clamp01(value);
			valueSet = true;
			PlaceKnob();
			if (m_value != old)
				ValueChanged();
		}
	}

	public UIScrollKnob GetKnob()
	{
		if (knob == null)
		{
			knob = GetComponentInChildren<UIScrollKnob>();
			if (knob == null)
			{
				GameObject go = new GameObject("Knob");
				go.transform.parent = transform;
				go.transform.localPosition = Vector3.zero;
				knob = go.AddComponent<UIScrollKnob>();
			}
			PlaceKnob();
		}
		return knob;
	}

	// the knob sits along the slider's width at the value
	void PlaceKnob()
	{
		if (knob == null)
			return;
		Vector3 pos = knob.transform.localPosition;
		pos.x = (Value - 0.5f) * width;
		knob.transform.localPosition = pos;
	}

	protected override void OnControlInput(ref POINTER_INFO ptr)
	{
		Collider hitCollider = ptr.hitInfo.collider;
		if ((ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS || ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG) && hitCollider != null && hitCollider.gameObject == gameObject)
		{
			Bounds b = hitCollider.bounds;
			if (b.size.x > 0)
				Value = (ptr.hitInfo.point.x - b.min.x) / b.size.x;
		}
		GetKnob().SetStateFor(ptr.evt);
		if (ptr.evt == whenToInvoke)
			InvokeMethod();
	}
}

public class UIScrollKnob : UIButton
{
}
