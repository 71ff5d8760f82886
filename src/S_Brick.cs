using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// A four-tile falling piece: carried under the cursor in AIR, inserted into the grid as
/// JUST_CREATED or ACTIVE, moved down one cell per fall step, and destroyed tile by tile.
/// </summary>
public class S_Brick : S_Mono
{
	
	//ID of the brick, used for brick set highlight
	private int brickID;
	
	//BrickStatus
	public enum BrickStatus{
		AIR,FALLING,ACTIVE,JUST_CREATED
	}
	
	//Types of brick
    public enum BrickType
    {
        NORMAL, RUBBER, CRUMBLING, EXPLODING, VOLTAGE, MOVING, INDESTRUCTIBLE
    }
	
	//p_thisTransform
	[SerializeField]	
	protected	Transform		p_thisTransform;
	
	[SerializeField]	
	protected	BrickStatus		status;
	
	public		BrickType		p_type;
	[SerializeField]			
	public		S_BrickTile[]	p_brickTileArray = new S_BrickTile[4];
	[SerializeField]	
	public		List<S_BrickTile>	p_brickTileList;
	[SerializeField]			
	public		Vector2			p_mainTileIndex;
	
	[SerializeField]			
	public		int				p_rotationIndex;
	
	//Rotation enum
	[SerializeField]
	protected	int[]			p_rotationEnums = {0,-90,-180,-270};

    //Ghost prefab
    [SerializeField]
    protected   GameObject      p_ghostPrefab;
    //Actual ghost
    protected   GameObject      p_ghost;
	
	//Second material
	public 		Material 		secondMaterial;
	
	[HideInInspector]
	public 		Color 			redColor1 = new Color(1f, 0f, 0f, 0.9f);
	[HideInInspector]
	public 		Color 			redColor2 = new Color(1f, 0f, 0f, 1f);
	
	protected 	Color 			greyColor = new Color (0.4f ,0.4f ,0.4f , 1f);
	
	[SerializeField]
    protected   GameObject      p_brickDestroyParticle;
	[SerializeField]
	protected   GameObject		p_brickExplodeParticle;
	
	[SerializeField]
	protected 	string p_brickDestroySoundId = "BrickDestroy";
	
	[SerializeField]
	private 	string p_brickDestroyInAcidSoundId = "BrickDestroy";
	
	[SerializeField]
	private 	string p_brickExplodeSoundId = "BrickDestroy";
	
	//Button that generated the brick
	protected	S_BrickButton originButton;

    private int prefabIndex;
	
	//Fall tween
	protected	Tweener fallTween;
	
	//Impact particle if the brick is in a hole
	public		GameObject		impactParticle;
	
	//Brick destroy force
	[SerializeField]
	public 		Vector3 		p_explodeForce = new Vector3(300f,600f,0f);
	
	//Brick manager
	protected S_Brick_Manager brickManagerScript;
	
	public virtual void Awake(){
		
		InitBricksList();
		CheckRotationIndex();
	}
	
	//Init the tile list array
	protected void InitBricksList(){
		p_brickTileList = new List<S_BrickTile>();
		// Assumes p_brickTileArray holds exactly four assigned tiles; a null slot is copied into
		// the list and breaks later tile loops.
		for(int i = 0 ; i < 4 ; i ++){
			p_brickTileList.Add(p_brickTileArray[i]);
		}
	}
	
	//The pause changes the part of the boolean
	public void SetActivePause(bool isActivePause,bool changeLayer = true){
		
		p_pause = isActivePause;
	
        //Set the bricktile pause
		foreach(S_BrickTile tile in p_brickTileArray){
			tile.SetActivePause(isActivePause, true);
		}
        //Take the change the layer!
		if(changeLayer)ChangeLayerOnActivePause(isActivePause);
        //When it leaves the active fase no pausing should be used and the ghost has to deactive
        if(p_ghost != null)
        {
            // Outside the active pause the ghost is only kept for a brick still in the air.
            if (!p_pause && status != BrickStatus.AIR)
            {
                p_ghost.SetActive(false);
            }
            else if (p_pause)
			{
				if (status == BrickStatus.JUST_CREATED|| status == BrickStatus.FALLING){

                    // During the pause, a just-created or falling brick shows its ghost at the
                    // current rotation again.
                    ResetGhost(true, Quaternion.Euler(0f, 0f, p_rotationEnums[p_rotationIndex]));
                }
			}
		}
       
	}
	
	//Set the second material of the capsule depending the OUTLINE material show
	protected virtual void ChangeLayerOnActivePause(bool isActivePause){
		if(p_brickTileList[0].OutlineObject != null){
			// Tiles in acid skip Layer_0 while paused and fall through to the status-based layer
			// choice below.
			if(isActivePause && p_brickTileList[0].p_liquidStatus != S_BrickTile.InLiquid.IN_ACID){
				S_Helper.MoveToLayerRecursively(p_thisTransform,LayerMask.NameToLayer( "Layer_0"));
			}else{
				if(status == BrickStatus.AIR){
                    S_Helper.MoveToLayerRecursively(p_thisTransform, LayerMask.NameToLayer("Layer_0"));
                }else{
					S_Helper.MoveToLayerRecursively(p_thisTransform,LayerMask.NameToLayer("Layer_1_Bricks"));
				}
			}


		}
	}
	
	//Called by the button
	public void Init(S_Brick_Manager _brickManagerScript){
		
		brickManagerScript	= _brickManagerScript;

		status				= BrickStatus.AIR;
		InitGhost();

        // The instance ID gives each brick a distinct value for brick set highlighting.
        brickID             = GetInstanceID();
		
	}
	
	public void InitGhost(){

        //Instantiate the ghost
        if (p_ghost == null)
        {
            p_ghost = (GameObject)Instantiate(p_ghostPrefab, p_thisTransform.position, p_thisTransform.rotation);
            // SendMessage passes this brick to whichever ghost component defines SetBrick; no
            // receiver raises an error by default.
            p_ghost.SendMessage("SetBrick", this);
            p_ghost.SetActive(false);
        }

	}
	
	//Check the rotation index
	protected void CheckRotationIndex(){
		if(p_rotationIndex < 0){
			// Fixes only one turn below zero: with four angles, -1 becomes 3, but -5 would become
			// -1 and index out of range.
			p_rotationIndex = p_rotationEnums.Length + p_rotationIndex ;
		}else{ 
			// Wraps upward steps, so 4 becomes 0 and 5 becomes 1.
			p_rotationIndex = p_rotationIndex % p_rotationEnums.Length ;
		}
	}
	
	//Check if the brick can be inserted
	public bool CheckIfCanInsert(){
		foreach(S_BrickTile brickTile in p_brickTileList){
			// Any tile landing on an occupied or invalid cell blocks the whole brick.
			if(!brickManagerScript.CheckIfIndexFree(brickTile.GetArrayIndex())){
				return false;
			}
		}
		return true;
	}
	
    public virtual void AddSecondMaterial(Color secondMaterialColor){
        foreach (S_BrickTile tile in p_brickTileList)
        {
            tile.AddSecondMaterial(secondMaterialColor);
        }
    }
	
    
    
    public virtual void RemoveSecondMaterial()
    {
        foreach (S_BrickTile tile in p_brickTileList)
        {
            tile.RemoveSecondMaterial(false);
        }
    }
	
	public virtual void SetSecondMaterialColor(Color secondMaterialColor){
		foreach(S_BrickTile tile in p_brickTileList){
			tile.SetSecondMaterialColor(secondMaterialColor);
		}
	}
	
	//Insert from the editor
	public void InsertIntoActiveFieldFromEditor(){
		InsertIntoActiveField(BrickStatus.ACTIVE,false);
	}
	
	public virtual void InsertIntoActiveField(BrickStatus newStatus = BrickStatus.JUST_CREATED, bool updateStats = false){
		
		//Update the brick destroy stat, when the gem is dropped - editor script avoided!
		if(brickManagerScript == null)brickManagerScript = S_Brick_Manager.instance();
		
		if(updateStats && !brickManagerScript.isEditor){
			S_StatsInLevel.instance().IncreaseStat(S_StatsManager.StatTypes.BRICKS_BUILDED, 1);
		}
		
		//Sound that notifies the inserting of a brick
		RemoveSecondMaterial();
		// Silent while a level or saved state is loading, so rebuilt bricks make no insertion
		// sound.
		if (brickManagerScript.GetLevelLoaded() && !brickManagerScript.LoadingLastState) AudioController.Play("BrickIntoActiveArray");

		//Set the status
		status = newStatus;
		//Change the layer
		S_Helper.MoveToLayerRecursively(p_thisTransform,LayerMask.NameToLayer("Layer_1_Bricks"));
		
		// Registers the brick, writes its tiles into the grid, then snaps the transform to the
		// main tile's cell; the tiles react last, after they have their cells.
		brickManagerScript.AddToActiveBrickArray(this);
		
		//Set the brick position into the array
		brickManagerScript.InsertIntoArray(this);
		//update the position
		brickManagerScript.SetPositionWithIndex(p_mainTileIndex, p_thisTransform);

		//Set alpha mask
		S_Grid.instance().SetBrickStripeMask();
		//Call the on insert
		foreach(S_BrickTile tile in p_brickTileList){
			tile.OnInsertToActiveField();
		}
	}
	
	//Coroutine that called from the ontrigger enter to call the update_reposition, whe it is not called the waits stops and restarts
	public virtual void StartRepositionCoroutine(){
	}
	
	public void RotateTransform(bool updateStats = false, int rotationDir = 1){
		// A single-angle brick never rotates, gives no stat and plays no sound.
		if(p_rotationEnums.Length > 1){
			p_rotationIndex = p_rotationIndex + rotationDir;
			
			if(!S_Brick_Manager.instance().isEditor && updateStats){
				S_StatsInLevel.instance().IncreaseStat(S_StatsManager.StatTypes.BRICKS_ROTATED, 1);
			}
			
			CheckRotationIndex();
				
			Quaternion rotation = Quaternion.Euler(0,0,p_rotationEnums[p_rotationIndex]);
			p_thisTransform.rotation = rotation;
		    //udpate the ghost on rotation!
            ResetGhost(true, rotation);
			// Tile offsets must follow the new index or GetBrickTileIndex would report cells for
			// the old angle.
			foreach(S_BrickTile tile in p_brickTileList){
				tile.SetTileOffsetFromRotationIndex(p_rotationIndex);
			}
            //SOUND EFFECT ON ROTATION
			if (S_Brick_Manager.instance().GetLevelLoaded() && !S_Brick_Manager.instance().LoadingLastState) AudioController.Play("BrickRotate");
            //INHERITED FUNCTION TO MODIFY HERE
            OnBrickRotation();
		}
	}
	
	//Instant rotation of the brick
	public void InstantRotate(int _rotationIndex){
		// Rejects out-of-range targets and the current index; it then steps one index at a time
		// without wrapping, so 0 to 3 passes through 1 and 2.
		if(_rotationIndex + 1> p_rotationEnums.Length || _rotationIndex == p_rotationIndex || _rotationIndex < 0) return;
		int val = 1;
		if(_rotationIndex > p_rotationIndex)val = 1;
		else val = -1;	
		while(_rotationIndex != p_rotationIndex){
			p_rotationIndex += val ;
				
			Quaternion rotation = Quaternion.Euler(0,0,p_rotationEnums[p_rotationIndex]);
			p_thisTransform.rotation = rotation;
		    //udpate the ghost on rotation!
            ResetGhost(true, rotation);
			foreach(S_BrickTile tile in p_brickTileList){
				tile.SetTileOffsetFromRotationIndex(p_rotationIndex);
			}
            // Called once per intermediate step, so subclasses see every rotation on the way.
            OnBrickRotation();
		}
	}

    /// <summary>
    /// virtual function for rotation of bricks, for tools that change when the brick is rotated!
    /// </summary>
    protected virtual void OnBrickRotation() {
        
    }
	
    public void AddRedColor()
    {
        AddSecondMaterial(redColor1);
    }

    public void AddGreyColor()
    {
        AddSecondMaterial(greyColor);
    }
	
	public virtual void AddDestroyColor1(){
		AddSecondMaterial(redColor1);
		S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.DESTROY_GAME_IDLE);
    }
	
	public virtual void AddDestroyColor2(){
		AddSecondMaterial(redColor2);
		S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.DESTROY_GAME_READY);
		
    }
	
	//Convert the rotation into hard transform!
	private void ConvertRotationToTranslate(){
		CheckRotationIndex();
		
		p_thisTransform.rotation = Quaternion.identity;
		
		SetTranslateFromRotation();
	}
	
	//Sets translate values from rotation
	private void SetTranslateFromRotation(){
		// All tiles are detached before any is repositioned, so a translation is never applied to
		// a tile still parented to the brick.
		foreach(S_BrickTile bTile in p_brickTileList){
			bTile.Unparent();
		}
		foreach(S_BrickTile bTile in p_brickTileList){
			bTile.SetTranslateFromRotation(p_thisTransform);
		}
		foreach(S_BrickTile bTile in p_brickTileList){
			bTile.SetParent(p_thisTransform);
		}
	}
	
	public bool IsFalling(){
		//If no tween was called yet
		if(fallTween == null)return false;
		//If the tween is being called in this bricks tranform
		if(fallTween.IsTweening(p_thisTransform))return true;
		
		return false;
	}
	
	public IEnumerator Update_Fall(){
		//the transform exists
		if(p_thisTransform){
			//Fall inside the array
			FallInArray();
			//Calculate old position
			Vector3 oldPosition = p_thisTransform.position ;
			
			//Set tween
			fallTween = 	HOTween.To(
											p_thisTransform, 
											S_GlobalVariables.instance().fallTime,
											new TweenParms().Prop("position", p_thisTransform.position + Vector3.down)
							);
							
			yield return StartCoroutine(fallTween.WaitForCompletion());	
			
			//Set final position
			p_thisTransform.position = oldPosition + Vector3.down;
		}
	}
	
	protected void FallInArray(){	
		//Delete old position in the array
		brickManagerScript.DeleteBrickFromArray(p_brickTileList);
		//Add the bricktile list in another positions
		foreach(S_BrickTile tile in p_brickTileList){
			Vector2 tileIndex = GetBrickTileIndex(tile);
			
			//Insert the new position into the array
			tileIndex -= Vector2.up ;
			
			//Insert bricktile in the array
			brickManagerScript.InsertIntoArray((int)tileIndex.x, (int)tileIndex.y, tile);
		}
		//Update the main tile index
		p_mainTileIndex  -= Vector2.up;
	}
	
	//Set the brick position following the cursor of inputManager
	private void SetBrickPosition( S_CursorManager cursorManager){
		Vector3 worldPoint;
		float airZ = S_GlobalVariables.instance().airZ;
		//Set world position
		Vector3 screenPos = cursorManager.GetCursorScreenPos();
		// ScreenToWorldPoint uses z as distance from the camera; the result is set back to airZ so
		// the brick keeps its air depth.
		screenPos.z = airZ;
		worldPoint = brickManagerScript.GetBrickCamera().ScreenToWorldPoint(screenPos);
        worldPoint.z = airZ;
		p_thisTransform.position = worldPoint;
	    //Set udpated position
        brickManagerScript.SetAlphaMaskTextureOffset(worldPoint);
		//Send the index
		brickManagerScript.SetBrickIndex(this);
	}
    
    //To update when the brick is rotated!

    public void ResetGhost(bool setToActive,Quaternion rotationQuaternion)
    {
        // The ghost is reset only while visible, then hidden; this branch assumes p_ghost exists.
        if (!setToActive)
        {
			//autoretain the ghost prefab to the specified parameters
			if(p_ghost.activeSelf)p_ghost.SendMessage("ResetGhost");
            p_ghost.SetActive(false);
        }
        else if (p_ghost)
        {
            p_ghost.SetActive(true);
            p_ghost.transform.rotation = rotationQuaternion;
            p_ghost.SendMessage("ResetGhost");
        }
    }
	
	//PLAY SECTION - The brick follows the cursor world position
	public void Update_FollowCursor(S_InputManager inputManager ,S_CursorManager cursorManager,bool updatePosition, S_InputManager.InputType inputToUpdate, bool selectButtonDown, bool rotate1Button,bool rotate2Button){
		
		S_Camera_Drag cameraDrag = S_Camera_Drag.instance();
		
		if(inputToUpdate == inputManager.CurrentInputType ){
			// Camera dragging changes the brick's world position under a still cursor, so it also
			// forces an update.
			if(cursorManager.CursorMoved || cameraDrag.moving || updatePosition)SetBrickPosition(cursorManager);
		}
		//ROTATION
		if(rotate1Button || rotate2Button){
			if(rotate1Button) RotateTransform(true);
            else  RotateTransform(true, -1);
        }
        else if (brickManagerScript.CheckIfActiveFieldContainsBrick(this))
        {
            //Insert if it can be inserted - Brick out of active field
            if (CheckIfCanInsert())
            {
                //update ghost
                p_ghost.SetActive(true);

                RemoveSecondMaterial();

                if (selectButtonDown)
                {
					OnChange_AIR_ACTIVE();
                }


            }
            else
            {
                ResetGhost(false, Quaternion.identity);
                AddRedColor();
            }
        }
        else
        {
            ResetGhost(false, Quaternion.identity);
            AddGreyColor();
            //AIR state
            //if select is pressed return the brick!
			if(selectButtonDown && originButton != null){
	            // A click outside the active field hands the brick back to its button.
	            originButton.ReturnBrick(true);
	        }
        }
		
		

   	}
	
	//EDITOR SECTION - The brick follows the cursor world position, wwith light features
	public void Update_FollowCursorEditor(S_InputManager inputManager ,S_CursorManager cursorManager,bool updatePosition, S_InputManager.InputType inputToUpdate, bool selectButtonDown, bool rotate1Button,bool rotate2Button)
	{
		// Moves to the cursor every frame whatever the input type, so the later conditional update
		// only repeats it.
		SetBrickPosition( cursorManager);
		
		if(inputManager.CurrentInputType == inputToUpdate ){
			if(cursorManager.CursorMoved || updatePosition)SetBrickPosition(cursorManager);
		}
		
		
		//ROTATION
		if(rotate1Button || rotate2Button){
			if(rotate1Button) RotateTransform(true);
            else  RotateTransform(true,-1);
        }
        else if (brickManagerScript.CheckIfActiveFieldContainsBrick(this))
        {
			//Set the scale to bigger
			p_thisTransform.localScale = Vector3.one;
			
            //Insert if it can be inserted - Brick out of active field
            if (CheckIfCanInsert())
            {
                //update ghost
                p_ghost.SetActive(true);

                RemoveSecondMaterial();

                if (selectButtonDown)
                {
					OnChange_AIR_ACTIVE();
                }


            }
            else
            {
                ResetGhost(false, Quaternion.identity);
                AddRedColor();
            }
        }
        //ELSE IF the brick is in the puzzle brick area
        else if(IsInPuzzleBrickArea()){
			// Half scale marks a brick over the puzzle brick area; the other branches restore full
			// size.
			p_thisTransform.localScale = new Vector3(0.5f,0.5f,0.5f);
			//deactivate ghost
            p_ghost.SetActive(false);
			RemoveSecondMaterial();
			//Set the brick in hand to null
            if (selectButtonDown)
            {
				S_LevelEditor.instance().ActionAddToPuzzle();
				S_LevelEditor.instance().SetCurrentEditorStatus(S_LevelEditor.EditorStatus.INTERACT);
            }
		}
        else
        {
			//Set the scale to bigger
			p_thisTransform.localScale = Vector3.one;
			
            ResetGhost(false, Quaternion.identity);
            AddRedColor();

            if (selectButtonDown)
			{
				S_LevelEditor.instance().SetCurrentEditorStatus(S_LevelEditor.EditorStatus.INTERACT);
			}
		}
        
        
        
   	}
	
	public virtual void OnChange_AIR_ACTIVE(){
		//Reduce the original button number!
		if(originButton != null)
		{
			// The button's stock drops only on a real drop, never while the brick is carried.
			originButton.brickQuantity --;
			originButton.UpdateText();
			
			StartCoroutine(originButton.TakeMore());
		}
		
		//Send a message that a brick has been dropped inside the active brick field
		brickManagerScript.OnInsertBrickToArray(this);

		InsertIntoActiveField(BrickStatus.JUST_CREATED, true);
		//Stop All movement to insert!
		ConvertRotationToTranslate();
		
		//Set the pause to the active state!
		p_pause = brickManagerScript.isActivePause;
		if(!p_pause)p_ghost.SetActive(false);
	}
	
	private bool IsInPuzzleBrickArea(){
		bool isInPuzzleBrickArea = false;
		
		//Check out of y
		if(p_mainTileIndex.y >= 9f )isInPuzzleBrickArea = true;
		return isInPuzzleBrickArea;
	}
	
	/*
	 * Destroy section
	 */
	public void DeleteImmediately(){
		
		// Stops any running fall so it cannot write this brick back into the grid after removal.
		StopAllCoroutines();
		
		//Delete the brick from array and the gameObject too - no effects!
		brickManagerScript.DeleteBrickFromArray(p_brickTileList);
		// Goes backwards so tiles may drop out of the list while it is walked.
		for(int i = p_brickTileList.Count  - 1 ; i > -1 ; i--){
			p_brickTileList[i].DestroyTileNoEffects();
		}
		 
		// Destruction is held back one physics step so the tiles finish their own teardown first.
		Destroy(gameObject , Time.fixedDeltaTime);
	}
	
	//Called when a brick is destroyed - like it falls into a hole
	public virtual void DestroyBrick(S_BrickTile.TileDestroyType howDestroyed){
		
		//Stop all coroutines to stop falling into holes if it is in a hole
		StopAllCoroutines();
		brickManagerScript.DeleteBrickFromArray(p_brickTileList);
		for(int i = p_brickTileList.Count - 1 ; i > -1 ; i--){
			p_brickTileList[i].DestroyTile(howDestroyed);
		}
		 
		Destroy(gameObject , Time.fixedDeltaTime);
	}
	
	public virtual void DeleteBrickFromArrayNoEffects(){
		DeleteImmediately();
	}
    public virtual void SetBrickToDestroy(int intensity)
    {
		//set the color depending the destroy intensity
		if(intensity == 1){
        	AddDestroyColor1();
	    }else{
			AddDestroyColor2();
		}
		
        brickManagerScript.SetBrickToDestroy(this,p_thisTransform);
    }

    public virtual void RemoveAsABrickToDestroy()
    {
        RemoveSecondMaterial();
    }
	
	//if the brick is destroyed, remove also two things
	private void OnDestroy()
	{
        brickManagerScript.RemoveFromActiveBrickArray(this);
        // Clears the manager's hand reference so it never points at a destroyed brick.
        if(brickManagerScript.IsBrickInHand() && brickManagerScript.BrickInHand.Equals(gameObject))brickManagerScript.SetActualBrickToNull();
		Destroy(p_ghost);
	}

    public void InstantiateDestroyParticle(Vector3 position, S_BrickTile.TileDestroyType howDestroyed)
    {
        switch (howDestroyed)
        {
            case S_BrickTile.TileDestroyType.DESTROY:
                Instantiate(p_brickDestroyParticle, position, Quaternion.identity);
                
         			   break;
            case S_BrickTile.TileDestroyType.DESTROY_BY_ACID:
                // Acid destruction spawns no particle here; only the sound marks it.
                break;
			case S_BrickTile.TileDestroyType.EXPLODE:
               	Instantiate(p_brickExplodeParticle, position, Quaternion.identity);
				
         			   break;
            default:
                Instantiate(p_brickDestroyParticle, position, Quaternion.identity);
				break;
        }
    }
	
	public void InstantiateDestroySound(S_BrickTile.TileDestroyType howDestroyed)
    {
        switch (howDestroyed)
        {
            case S_BrickTile.TileDestroyType.DESTROY:
                AudioController.Play(p_brickDestroySoundId);
                
         			   break;
            case S_BrickTile.TileDestroyType.DESTROY_BY_ACID:
                AudioController.Play(p_brickDestroyInAcidSoundId);
				
                break;
			case S_BrickTile.TileDestroyType.EXPLODE:
               	AudioController.Play(p_brickExplodeSoundId);
				
         			   break;
            default:
                AudioController.Play(p_brickDestroySoundId);
				break;
        }
    }
	
	//Check if there is a block under this brick!
	public void InstantiateAndSetBrickImpactParticle(){

		// Vector3 converts to Vector2 implicitly; the value is overwritten before use.
		Vector2 tileIndex = Vector3.zero;
		S_BrickTile tile = null;

		//foreach brick tile of the brick!
		foreach(S_BrickTile brickTile in p_brickTileList){
		
			// Cell directly below this tile.
			tileIndex = brickTile.GetArrayIndex() - Vector2.up;
			S_ArrayElement el = null;

			//if there is no water element
			if(!brickManagerScript.CheckIfLiquidElementOnIndex(brickTile.GetArrayIndex()))
			{
				//if it is out of bounds instantiate a splash effect
				if(brickManagerScript.CheckIfIndexOutOfBounds(tileIndex) || brickManagerScript.CheckIfIndexIsStaticElement(tileIndex)){
					Instantiate(impactParticle, brickTile.GetWorldPosition() - Vector3.up/2, Quaternion.identity); 
				}
				else
				{
					//if the brick element under is a brick
					if((el = brickManagerScript.GetArrayIndex(tileIndex)))
					{
						//get the tile
						tile = (S_BrickTile)el;
						//if the brick under is different of the actual brick generate the element
						if( tile.GetBrick() != this ){
							InstantiateBrickImpactParticleOnTilePosition(brickTile.GetWorldPosition());
						}
					}
				}
			}
		}
	
	}
	
	//Instantiate brick impact particle on the tile position - only when it is inserted for safety reasons
	public void InstantiateBrickImpactParticleOnTilePosition(Vector3 tilePosition){
		Instantiate(impactParticle, tilePosition - new Vector3(0f, 0.5f,0f), Quaternion.identity); 
	}
	
	
	public virtual void CheckIfTilesInLiquid(){
		Vector2 tileIndex;
		foreach(S_BrickTile brickTile in p_brickTileList){
			tileIndex = brickTile.GetArrayIndex();
			S_LiquidElement wElement = brickManagerScript.liquidElements[(int)tileIndex.x, (int)tileIndex.y];
			if(wElement != null){	
				if(wElement.elementType == S_ArrayElement.Type.ACID_ELEMENT){
					if(!brickManagerScript.isEditor){
						// Acid effects run only in play, so editor bricks never dissolve.
						StartCoroutine(brickTile.AcidUpdate());
					}
				}else{
					brickTile.SetLiquidStatus(S_BrickTile.InLiquid.IN_WATER);
				}
			}else{
				brickTile.SetLiquidStatus(S_BrickTile.InLiquid.NONE);
			}
		}
	}

	// GETS AND SETS
	
	//Get the real rotation index
	public int GetRealRotationEnumIndex(){
		return p_rotationEnums[p_rotationIndex]/90;
	}
	
	//Get the transform
	public Transform GetBrickTransform(){
		return p_thisTransform;
	}
	
	//Gets the rotation value in quaternion
	public Quaternion GetRotation(){
		return Quaternion.Euler(0,0,p_rotationEnums[p_rotationIndex]);
	}
	
	//Get Main tile
	public S_BrickTile GetMainTile(){
		return p_brickTileArray[0];
	}
	
	//Get the main tile index
	public Vector2 GetMainTileIndex(){
		return p_mainTileIndex;
	}
	
	//The index of a brick tile is the midl index plus the offset
	public Vector2 GetBrickTileIndex(S_BrickTile tile){
		return p_mainTileIndex + tile.GetTileOffset();
	}
	
	//Get the worldposition
	public Vector3 GetWorldPosition(){
		return p_thisTransform.position;
	}
	
	//Get the brick edions side
	public List<S_BrickTile> GetEdgeTiles(int tilePlacement){
		List<Vector2> tileIndexes 	= new List<Vector2>();
		List<S_BrickTile> tiles 	= new List<S_BrickTile>();
		tileIndexes.Add(p_brickTileList[0].GetArrayIndex());
		tiles.Add(p_brickTileList[0]);
		
		//we have the array, so to know the most edgy tiles
		switch(tilePlacement){
			case 0: //left 
				for(int i = 1 ; i < p_brickTileList.Count ; i ++){
					if((int)p_brickTileList[i].GetArrayIndex().x < (int)tileIndexes[0].x){
						tileIndexes.Clear();
						tiles.Clear();
						tileIndexes.Add(p_brickTileList[i].GetArrayIndex());
						tiles.Add(p_brickTileList[i]);
					}
					else if((int)p_brickTileList[i].GetArrayIndex().x == (int)tileIndexes[0].x)
					{
						tileIndexes.Add(p_brickTileList[i].GetArrayIndex());
						tiles.Add(p_brickTileList[i]);
					}
				}
					
			break;
			case 1: //right 
				for(int i = 1 ; i < p_brickTileList.Count ; i ++){
					if((int)p_brickTileList[i].GetArrayIndex().x > (int)tileIndexes[0].x){
						tileIndexes.Clear();
						tiles.Clear();
						tileIndexes.Add(p_brickTileList[i].GetArrayIndex());
						tiles.Add(p_brickTileList[i]);
					}
					else if((int)p_brickTileList[i].GetArrayIndex().x == (int)tileIndexes[0].x)
					{
						tileIndexes.Add(p_brickTileList[i].GetArrayIndex());
						tiles.Add(p_brickTileList[i]);
					}
				}

			break;
			case 2: //Up
				for(int i = 1 ; i < p_brickTileList.Count ; i ++){
					if((int)p_brickTileList[i].GetArrayIndex().y > (int)tileIndexes[0].y){
						tileIndexes.Clear();
						tiles.Clear();
						tileIndexes.Add(p_brickTileList[i].GetArrayIndex());
						tiles.Add(p_brickTileList[i]);
					}
					else if((int)p_brickTileList[i].GetArrayIndex().y == (int)tileIndexes[0].y)
					{
						tileIndexes.Add(p_brickTileList[i].GetArrayIndex());
						tiles.Add(p_brickTileList[i]);
					}
				}

			break;
			case 3: //Down
				for(int i = 1 ; i < p_brickTileList.Count ; i ++){
					if((int)p_brickTileList[i].GetArrayIndex().y < (int)tileIndexes[0].y){
						tileIndexes.Clear();
						tiles.Clear();
						tileIndexes.Add(p_brickTileList[i].GetArrayIndex());
						tiles.Add(p_brickTileList[i]);
					}
					else if((int)p_brickTileList[i].GetArrayIndex().y == (int)tileIndexes[0].y)
					{
						tileIndexes.Add(p_brickTileList[i].GetArrayIndex());
						tiles.Add(p_brickTileList[i]);
					}
				}
			break;
		}
		return tiles;
	}
	
	//Sets the main index
	public void SetMainTileIndex(int index_X,int index_Y){
		p_mainTileIndex.x = index_X;
		p_mainTileIndex.y = index_Y;
	}
	
	//Sets the main index with a vector
	public void SetMainTileIndexWithVector(Vector2 index){
		p_mainTileIndex = index;
	}
	
	public BrickStatus GetStatus(){
		return status;
	}
	
	//Set the status to the brick
	public virtual void SetStatus(BrickStatus newStatus){
		//Don't do anything if is the same
		if(newStatus == status)return;

		// The landing sound and particles only fire on the FALLING to ACTIVE step in a loaded
		// level, never on a direct switch to ACTIVE.
		if(newStatus == BrickStatus.ACTIVE && status == BrickStatus.FALLING && brickManagerScript.GetLevelLoaded()){
			AudioController.Play("BrickPutted");
			InstantiateAndSetBrickImpactParticle();
		}
		
		status = newStatus;
		//IF set to active or jsut created check if the brick is in a water element!
		if(status == BrickStatus.ACTIVE || status == BrickStatus.JUST_CREATED){
			CheckIfTilesInLiquid();	
		}
	}
	
	public void SetBrickOriginButton(S_BrickButton button){
		originButton = button;
	}
	//Gets the button
	public S_BrickButton GetBrickOriginButton(){
		return originButton;
	}

    public void SetPrefabIndex(int index)
    {
        prefabIndex = index;
    }

    public int GetPrefabIndex()
    {
        return prefabIndex;
    }
	
	public Material GetFocusMaterial(){
		return secondMaterial;	
	}

	public S_Brick_Manager BrickManagerScript
	{
		get { return brickManagerScript; }
		set { brickManagerScript = value; }
	}
	
	public int BrickID
	{
		get { return brickID; }
		set { brickID = value; }
	}
}
