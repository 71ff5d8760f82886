/*
 * Holds a lookup key, a language code and a float multiplier that defaults to 1, with a copy
 * constructor that duplicates all three values from another instance.
 */
using UnityEngine;
using System;

[System.Serializable]
public class FontModificator
{
	public string key = string.Empty;
	public string languageCode = string.Empty;
	public float modificator = 1;
	
	public FontModificator(string _key, string _languageCode, float _modificator)
	{
		key = _key;
		languageCode = _languageCode;
		modificator = _modificator;
	}
	
	public FontModificator(FontModificator otherFontMod)
	{
		key = otherFontMod.key;
		languageCode = otherFontMod.languageCode;
		modificator = otherFontMod.modificator;
	}
}
