/*
 * Holds one font replacement for a language key and text type: the font, material and line-spacing
 * value, all set by the constructor. S_Locals looks these up by language key and type.
 */
using UnityEngine;

[System.Serializable]
public class FontStyleOverride
{

	public string languageKey = string.Empty;
	public S_Locals.TextType textTypeToOverride;
	
	public float lineSpacingModifier;

	public Font fontStyle;
	
	public Material fontStyleMaterial;

	public FontStyleOverride(string _languageKey, S_Locals.TextType _textTypeToOverride, float _lineSpacingModifier, Font _fontStyle, Material _fontStyleMaterial)
	{
		languageKey				= _languageKey;
		textTypeToOverride	= _textTypeToOverride;
		lineSpacingModifier		= _lineSpacingModifier;
		fontStyle				= _fontStyle;
		fontStyleMaterial		= _fontStyleMaterial;
	}
}
