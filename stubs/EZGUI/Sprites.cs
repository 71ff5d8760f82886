// Stand-in for the EZ GUI user-interface library (modified copy): sprites and sprite texts, which keep their values and draw nothing.
using UnityEngine;

public class SpriteRoot : MonoBehaviour
{
	public float width;
	public float height;
	public Vector2 bleedCompensation;
	// a property, so that no blank camera is made for each sprite
	public Camera renderCamera { get; set; }
	public Color color = Color.white;
	protected Vector3 offset;
	protected bool hidden;

	public Color Color
	{
		get { return color; }
		set { SetColor(value); }
	}

	public virtual void SetSize(float w, float h)
	{
		width = w;
		height = h;
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	public void SetOffset(Vector3 o)
	{
		offset = o;
	}

	public virtual void Hide(bool tf)
	{
		hidden = tf;
	}

	public void UpdateCamera()
	{
	}
}

public class SimpleSprite : SpriteRoot
{
}

public class AutoSpriteBase : SpriteRoot
{
	// sprites draw nothing, so there is no animation to run
	public void PlayAnim(int index)
	{
	}

	public void PlayAnim(string name)
	{
	}
}

public class PackedSprite : AutoSpriteBase
{
}

public class AutoSprite : AutoSpriteBase
{
}

public class SpriteText : MonoBehaviour
{
	public string text = "";
	public float characterSize = 1;
	public float maxWidth;
	public Camera renderCamera { get; set; }
	bool hidden;

	public string Text
	{
		get { return text; }
		set { text = value; }
	}

	public void SetCharacterSize(float size)
	{
		characterSize = size;
	}

	public void Hide(bool tf)
	{
		hidden = tf;
	}

	public bool IsHidden()
	{
		return hidden;
	}
}
