/*
 * Drives a TextMesh whose text, font and size follow the current language from S_Locals. SetScale
 * localizes the text, then sets the character size from the screen ratio and the per-key and
 * per-language font modifiers, and can fit the parent's box collider to the rendered text.
 * Localization replaces each #Q#...!Q! token with an inline quad tag and appends a matching
 * input-image material to the renderer. Font style overrides swap the font, its materials and the
 * line spacing. Each element registers with S_Locals when it localizes and removes itself when
 * destroyed.
 */
using UnityEngine;

public class S_GUI_TextMeshElement : S_GUI_Element
{
    /// <summary>
    /// Selects which font style override and default font apply to this text.
    /// </summary>
    public S_Locals.TextType textType;
    /// <summary>
    /// Size before any scaling; a value of zero or below makes SetScale skip resizing.
    /// </summary>
    public float basicCharacterSize;

    public TextMesh textMesh;

    public bool useLocals;
    public string localsKey;

    public bool adjustParentCollider;
    /// <summary>
    /// Set once text is loaded; Localize then skips later calls unless checkIfLocalized is false.
    /// </summary>
    private bool localized;

    /// <summary>
    /// Product of the font modifiers last applied to unscaled text, kept so it can be divided out
    /// before a new one is applied.
    /// </summary>
    private float currentModifier = 1;
    /// <summary>
    /// Line spacing modifier last applied by OverrideFontStyle, kept so it can be divided out
    /// again.
    /// </summary>
    private float currentLineSpacingModifier = 1;

    public override void SetScale(float ratio)
    {
        S_Locals localsScript = S_Locals.instance;
        SetLocalizedText(localsScript);
        // Text is localized before this check, so unscaled elements still receive their text.
        if (scaleType == GUIScaleType.NOT_SCALE || basicCharacterSize <= 0)
            return;

        //RESIZE LETTERS
        SetCharacterSize(ratio); 
        //set collider
        if (adjustParentCollider)
        {
            // Expects the parent to carry a BoxCollider. It takes the rendered text's bounds size,
            // and its center is offset from the anchor so it covers the text; for LowerLeft with
            // bounds 4 by 2 the center becomes (2, 1, 0).
            BoxCollider boxCol = transform.parent.collider as BoxCollider;
            boxCol.size = textMesh.renderer.bounds.size;
            Vector3 center = Vector3.zero;
            switch (textMesh.anchor)
            {
                case TextAnchor.LowerCenter:
                    center.y = textMesh.renderer.bounds.size.y / 2;
                    break;
                case TextAnchor.UpperCenter:
                    center.y = -textMesh.renderer.bounds.size.y / 2;
                    break;
                case TextAnchor.MiddleCenter:
                    center = Vector3.zero;
                    break;
                case TextAnchor.UpperLeft:
                    center.x = textMesh.renderer.bounds.size.x / 2;
                    center.y = -textMesh.renderer.bounds.size.y / 2;
                    break;
                case TextAnchor.MiddleLeft:
                    center.x = textMesh.renderer.bounds.size.x / 2;
                    break;
                case TextAnchor.LowerLeft:
                    center.x = textMesh.renderer.bounds.size.x / 2;
                    center.y = textMesh.renderer.bounds.size.y / 2;
                    break;
                case TextAnchor.UpperRight:
                    center.y = -textMesh.renderer.bounds.size.y / 2;
                    center.x = -textMesh.renderer.bounds.size.x / 2;
                    break;
                case TextAnchor.MiddleRight:
                    center.x = -textMesh.renderer.bounds.size.x / 2;
                    break;
                case TextAnchor.LowerRight:
                    center.y = textMesh.renderer.bounds.size.y / 2;
                    center.x = -textMesh.renderer.bounds.size.x / 2;
                    break;
            }
            boxCol.center = center;
        }
    }

    void SetCharacterSize(float ratio)
    {
        if (scaleType != GUIScaleType.NOT_SCALE)
        {
            // Scaled text is rebuilt from basicCharacterSize, so modifiers never stack; 0.1 ×
            // ratio 2 × 1.2 × 1 gives 0.24.
            textMesh.characterSize = basicCharacterSize * ratio * S_Locals.instance.GetFontModificator(localsKey) * S_Locals.instance.GetCurrentLanguageFontModificator();
        }
        else
        {
            // Unscaled text trades the modifiers applied last for the current ones.
            float modifier = S_Locals.instance.GetFontModificator(localsKey) * S_Locals.instance.GetCurrentLanguageFontModificator();
            // With characterSize 0.3 after modifier 1.5, switching to modifier 1 gives 0.3 / 1.5 ×
            // 1 = 0.2.
            textMesh.characterSize = textMesh.characterSize / currentModifier * modifier;
            currentModifier = modifier;
        }
    }

    /// <summary>
    /// Same as the overload above, but reads the ratio from S_GUIManager, for resizing after a
    /// language change outside SetScale.
    /// </summary>
    void SetCharacterSize()
    {
        if (scaleType != GUIScaleType.NOT_SCALE)
        {
            textMesh.characterSize = basicCharacterSize * S_GUIManager.instance().ratio * S_Locals.instance.GetFontModificator(localsKey) * S_Locals.instance.GetCurrentLanguageFontModificator();
        }
        else
        {
            float modifier = S_Locals.instance.GetFontModificator(localsKey) * S_Locals.instance.GetCurrentLanguageFontModificator();
            textMesh.characterSize = textMesh.characterSize / currentModifier * modifier;
            currentModifier = modifier;
        }
    }

    /// <summary>
    /// Unlike SetLocalizedTextAndResize, this leaves the character size as it is.
    /// </summary>
    public void SetLocalizedText(S_Locals localsScript = null, string languageCode = "", bool checkIfLocalized = true)
    {
        if (localsScript == null)
            localsScript = S_Locals.instance;
        Localize(localsScript, languageCode, checkIfLocalized);
        OverrideFontStyle(localsScript);
    }

    public void SetLocalizedTextAndResize()
    {
        // An empty code means the current language, and an already localized element is skipped.
        SetLocalizedTextAndResizeWithLanguage(string.Empty, true);
    }

    public void SetLocalizedTextAndResizeWithLanguage(string languageCode, bool checkIfLocalized)
    {
        S_Locals localsScript = S_Locals.instance;
        Localize(localsScript, languageCode, checkIfLocalized);
        SetCharacterSize();
        OverrideFontStyle(localsScript); 
    }

    /// <summary>
    /// An empty languageKey reads the current language, checkIfLocalized false forces a reload, and
    /// checkIfUseLocals false localizes even when useLocals is off.
    /// </summary>
    public void Localize(S_Locals localsScript, string languageKey = "", bool checkIfLocalized = true, bool checkIfUseLocals = true)
    {
        if (!localized || !checkIfLocalized)
        {
            if (useLocals || !checkIfUseLocals)
            {
                localized = true;
                string localString = string.Empty;
                if (languageKey == string.Empty)
                {
                    localString = localsScript.GetCurrentLanguageString(localsKey);
                }
                else
                {
                    localString = localsScript.GetLocalString(languageKey, localsKey);
                }
                // Each #Q#...!Q! token becomes an inline quad and appends one renderer material.
                // Materials are numbered from 1 because slot 0 is the font material, so the images of
                // an earlier load are dropped first.
                if (localString.Contains("#Q#"))
                    renderer.materials = new[] { renderer.materials[0] };
                int inputImageMaterialIndex = 0;
                // Each pass handles the first token, numbering materials 1, 2, 3 in the order
                // AddInputImageMaterial appends them; identical tokens are all replaced in one
                // pass and share one material.
                while (localString.Contains("#Q#"))
                {
                    inputImageMaterialIndex++;
                    localString = AddInputImageCode(localString, inputImageMaterialIndex);
                }            
                textMesh.text = localString;
            }
        }
        // Registration happens on every call, even when nothing was reloaded.
        localsScript.AddTextMeshElementToList(this);
    }

    void OnDestroy()
    {
        S_Locals.instance.RemoveTextMeshElementFromList(this);
    }

    /// <summary>
    /// Tips are always reloaded and skip the useLocals and localized checks that Localize applies.
    /// </summary>
    public void LocalizeTip(S_Locals localsScript, string languageKey = "")
    {
        if (languageKey == string.Empty)
        {
            textMesh.text = localsScript.GetCurrentLanguageTip();
        }
        else
        {
            textMesh.text = localsScript.GetLocalTip(languageKey);
        }
        string localString = textMesh.text;
        int inputImageMaterialIndex = 0;
        while (localString.Contains("#Q#"))
        {
            inputImageMaterialIndex++;
            localString = AddInputImageCode(localString, inputImageMaterialIndex);
        }
        textMesh.text = localString;
    }

    private string AddInputImageCode(string unprocessedString, int inputImageMaterialIndex)
    {
        int indexStart = 0, indexEnd = 0, inputTypeCodeStart = 0, inputTypeCodeEnd = 0;
        string inputTypeCodeWithHashtags = string.Empty,
               inputType = string.Empty,
               action = string.Empty,
               characterSize = "60",
               yPos = "0",
               height = "1";
        // Token layout is #Q#type|action[|size[|y[|height]]]!Q! with at least two fields. For
        // #Q#A|B|40!Q! the type is A, the action B, the size 40, and y 0 and height 1 stay at
        // their defaults. The first !Q! in the string must follow the first #Q#.
        indexStart = unprocessedString.IndexOf("#Q#");
        indexEnd = unprocessedString.IndexOf("!Q!");
        inputTypeCodeStart = indexStart + 3;
        inputTypeCodeEnd = indexEnd - 1;
        // The span runs from the start of #Q# through the end of !Q!, hence the +3.
        inputTypeCodeWithHashtags = unprocessedString.Substring(indexStart, indexEnd - indexStart + 3);
        string inputTypeCode = unprocessedString.Substring(inputTypeCodeStart, inputTypeCodeEnd - inputTypeCodeStart + 1);
        string[] splittedInputTypeCode = inputTypeCode.Split('|');
        inputType = splittedInputTypeCode[0];
        action = splittedInputTypeCode[1];
        if (splittedInputTypeCode.Length > 2)
        {
            characterSize = splittedInputTypeCode[2];
        }
        if (splittedInputTypeCode.Length > 3)
        {
            yPos = splittedInputTypeCode[3];
        }
        if (splittedInputTypeCode.Length > 4)
        {
            height = splittedInputTypeCode[4];
        }
        // The material is appended before the tag is inserted, so its slot matches
        // inputImageMaterialIndex.
        AddInputImageMaterial(inputType, action);
        unprocessedString = unprocessedString.Replace(inputTypeCodeWithHashtags, S_BaseInputImageManager.instance().GetInputImageCode(inputImageMaterialIndex, characterSize, yPos, height));
        return unprocessedString;
    }

    private void AddInputImageMaterial(string inputTypeCode, string actionTypeCode)
    {
        Renderer renderer = this.renderer;
        // Copies the current materials and appends one; with slot 0 holding the font, the new slot
        // equals the index used in the quad tag.
        Material[] materialsNew = new Material[renderer.materials.Length + 1];
        for (int i = 0; i < renderer.materials.Length; i++)
        {
            materialsNew[i] = renderer.materials[i];
        }
        // The action text must name an InputAction member exactly, or Enum.Parse throws.
        S_InputImagesSet.InputAction actionType = (S_InputImagesSet.InputAction)System.Enum.Parse(typeof(S_InputImagesSet.InputAction), actionTypeCode);
        materialsNew[materialsNew.Length - 1] = S_BaseInputImageManager.instance().GetInputImageMaterial(inputTypeCode, actionType);
        renderer.materials = materialsNew;
    }

    public void OverrideFontStyle(S_Locals localsScript)
    {
        if (localsScript.HasCurrentLanguageDifferentFontStyle())
        {
            FontStyleOverride thisTextStyle = localsScript.GetFontStyleOverride(textType);
            textMesh.font = thisTextStyle.fontStyle;
            // Sticker text that already has more than one material gets the override font material
            // plus the red sticker material, and any other materials are replaced.
            if (renderer.materials.Length > 1 && textType == S_Locals.TextType.STICKER)
            {
                Material[] materialsNew = new Material[2];
                materialsNew[0] = thisTextStyle.fontStyleMaterial;
                materialsNew[1] = localsScript.GetFontStyleOverride(S_Locals.TextType.STICKER_RED).fontStyleMaterial;
                renderer.materials = materialsNew;
            }
            else
            {
                renderer.material = thisTextStyle.fontStyleMaterial;
            }
            // The modifier applied last is traded for this language's.
            textMesh.lineSpacing = textMesh.lineSpacing / currentLineSpacingModifier * thisTextStyle.lineSpacingModifier;
            currentLineSpacingModifier = thisTextStyle.lineSpacingModifier;
        }
        else
        {
            // Without an override, the last modifier is divided out, which restores the base
            // spacing.
            textMesh.lineSpacing /= currentLineSpacingModifier;
            currentLineSpacingModifier = 1;
            // Fonts are compared by name, so the default font and material are set only when the
            // name differs.
            if (textMesh.font.name != localsScript.GetDefaultFont(textType).name)
            {
                textMesh.font = localsScript.GetDefaultFont(textType);
                textMesh.renderer.material = localsScript.GetDefaultMaterial(textType);
            }
        }
        // An attached active control, if any, is told to switch its font back to normal.
        S_ActiveControl activeControl = gameObject.GetComponent<S_ActiveControl>();
        if (activeControl != null)
        {
            activeControl.ChangeFontToNormal();
        }
    }
}
