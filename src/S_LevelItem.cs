/*
 * Drives one entry in a custom-level list: it shows the level's name and a preview image read from
 * its saved file, and switches between a large "snapped" layout and a small "unsnapped" one. Init
 * must run first, because it stores the name and menu that the other methods use. ItemSnapped and
 * ItemUnsnapped resize the background and preview sprites, then swap which name label, overlay and
 * preview shader are visible.
 */
using UnityEngine;

public class S_LevelItem : MonoBehaviour 
{
	public TextMesh					levelNameTextMeshUnsnapped;
	public S_GUI_TextMeshElement	textMeshScriptUnsnapped;
	public TextMesh					levelNameTextMeshSnapped;
	public S_GUI_TextMeshElement	textMeshScriptSnapped;
	public Shader					snappedShader;
	public Shader					unsnappedShader;

	public S_GUI_SpriteElement		bgElement;
	public S_GUI_SpriteElement		overlayElement;

	public Renderer					previewRenderer;
	public S_GUI_SpriteElement_Simple		previewSprite_simple;

	public S_GUI_SpriteElement		previewSprite_packed;

    protected S_CustomLevelsMenu 	menuScript;
	protected string 				levelName;
	protected bool					snapped;

	
	/// <summary>
	/// The preview texture comes from S_MclFileCreator. It opens "level_&lt;name&gt;.mcl" in the
	/// level editor folder, skips the 8-byte length header and the XML bytes, and loads the
	/// remaining bytes as an image.
	/// </summary>
	public void Init(string levelName, S_CustomLevelsMenu menuScript)
	{
		this.levelName = levelName;
		this.menuScript = menuScript;
	
		levelNameTextMeshSnapped.text	 = levelName;
		levelNameTextMeshUnsnapped.text  = levelName;
	
		previewRenderer.material.mainTexture = S_MclFileCreator.GetImageFromLevelName(levelName);
	}
	
	public void LevelButtonPressed()
	{
		menuScript.LevelButtonPressed(this);
	}
	
	public string GetFileName()
	{
		// The "level_" prefix matches the file names S_MclFileCreator builds for the same level.
		return "level_" + levelName;
	}
	
	public string GetLevelName()
	{
		return levelName;
	}
	
	/// <summary>
	/// Example: with w = 870 and h = 550 the background becomes 887.4 by 569.25. The packed preview
	/// sprite is used when its reference is set, otherwise the simple one, and text positions are
	/// recomputed once the sizes have changed.
	/// </summary>
	public void ItemSnapped()
	{		
		int w = 870;
		int h = 550;
		
		bgElement.basicWidth  = w * 1.02f;
		bgElement.basicHeight = h * 1.035f;
				
		
		if(previewSprite_packed)
		{
			previewSprite_packed.basicWidth = w;
			previewSprite_packed.basicHeight = h;
			previewSprite_packed.xPosition = -0.2f;
			
			previewSprite_packed.SetPosition();
			previewSprite_packed.SetScale();

		}
		else
		{
		
			previewSprite_simple.basicWidth  = w;
			previewSprite_simple.basicHeight = h;
			previewSprite_simple.xPosition = -0.2f;		
		
			previewSprite_simple.SetPosition();
			previewSprite_simple.SetScale();
		}
		
		textMeshScriptSnapped.SetPosition 	();
		textMeshScriptUnsnapped.SetPosition ();
		
		levelNameTextMeshUnsnapped.renderer.enabled	= false;
		levelNameTextMeshSnapped.renderer.enabled	= true;
		
		bgElement.SetScale();
		
		// The overlay is hidden here, so its size is left as it was until ItemUnsnapped.
		overlayElement.renderer.enabled = false;
		
		previewRenderer.material.shader = snappedShader;
		
		snapped = true;
	}
	
	public void ItemUnsnapped()
	{
		// Example: 300 by 220 gives a background of 306 by 227.7 and an overlay exactly the size
		// of the preview.
		int w = 300;
		int h = 220;
		
		overlayElement.basicWidth 	=  w;
		overlayElement.basicHeight 	=  h;	
		
		bgElement.basicWidth  		=  w * 1.02f;
		bgElement.basicHeight 		=  h * 1.035f;
		
		if(previewSprite_packed)
		{
			previewSprite_packed.basicWidth 	=  w;
			previewSprite_packed.basicHeight 	=  h;
			previewSprite_packed.xPosition      =  0;
			
			previewSprite_packed.SetPosition();
			previewSprite_packed.SetScale();
		}
		else
		{
		
			previewSprite_simple.basicWidth  	=  w;
			previewSprite_simple.basicHeight 	=  h;
			previewSprite_simple.xPosition      =  0;
			
			previewSprite_simple.SetPosition();
			previewSprite_simple.SetScale();
		}
		
		textMeshScriptSnapped.SetPosition 		();
		textMeshScriptUnsnapped.SetPosition 	();
		
		levelNameTextMeshUnsnapped.renderer.enabled	= true;
		levelNameTextMeshSnapped.renderer.enabled	= false;
		
		bgElement.SetScale();
		
		overlayElement.renderer.enabled = true;
		
		overlayElement.SetScale();
		
		previewRenderer.material.shader = unsnappedShader;
		
		snapped = false;
	}
}
