/*
 * Base for editor dropdown menus that caches the level editor at start and offers empty,
 * overridable press handlers.
 */
using UnityEngine;

public class S_EditorDropdownMenu : S_Mono {
	
		protected S_LevelEditor levelEditorScript;
		// Use this for initialization
		private void Start () 
		{
			levelEditorScript = S_LevelEditor.instance();
		} 
	
		public virtual void SelectPressed()
		{
				
		}
	
		public virtual void DestroyLEPressed()
		{
				
		}
	
}
