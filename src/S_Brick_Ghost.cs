using UnityEngine;

/// <summary>
/// The Brick Ghost is associated to a single brick and has the responsability
/// to track the real brick position and calculate a floor position to show
/// to the user 
/// </summary>
public class S_Brick_Ghost : S_Mono
{
	//MUST BE ASSIGNED IN INSPECTOR//
	[SerializeField]private Transform 	p_thisTransform = null;
	[SerializeField] private S_Brick 	p_Brick = null;
	
	//PRIVATE VARIABLES//
	private float 						p_timeFromIndexChange = 0;
	private S_Brick_Manager 			p_brickManagerScript;
	private Vector2 					p_ghostIndex = Vector2.zero;
	private Vector2 					p_oldGhostIndex = Vector2.zero;
	private Vector2						p_floorIndex;
	private Vector3						p_floorPosition;
	private float						p_floorLerpTime;
	private float						p_floorLerpStartTime;
	private Vector3						p_ghostLerpStartPosition;
	private bool						p_resetGhost = false;
	private bool						update = false; //Flag to stop avoid Update_Ghost calls

	/// <summary>
	/// Updates the ghost.
	/// </summary>
	protected override void UpdateGhost()
	{
		S_Brick_Manager manager = S_Brick_Manager.instance();
		
		p_ghostIndex = manager.CalculateBrickIndex(p_Brick);
		
		// A change of more than half a cell, or a reset, snaps the ghost to the new index and
		// restarts the fall timer.
		if( ( Mathf.Abs(Vector2.Distance(p_oldGhostIndex,p_ghostIndex)) > 0.5f)
            || p_resetGhost)
		{
			if(p_resetGhost)
			{
				p_resetGhost = false;
			}
			
			p_timeFromIndexChange = 0;
			
			manager.SetPositionWithIndex(p_ghostIndex, p_thisTransform);
			p_thisTransform.position = p_thisTransform.position + Vector3.forward/10;
			p_ghostLerpStartPosition = p_thisTransform.position;
			
			p_oldGhostIndex = p_ghostIndex;
			
			p_floorLerpTime = 0;
			p_floorLerpStartTime = 0;
			
			p_floorIndex = manager.CheckFloorPositionForGhost(p_Brick, p_ghostIndex);
		}
		else if(p_timeFromIndexChange >= S_GlobalVariables.instance().p_ghostTimeToFall)
		{
			// After the wait, the ghost slides to the floor over p_floorLerpStartTime seconds,
			// then the timer starts again.
			if(p_floorLerpTime < p_floorLerpStartTime)
			{
				p_thisTransform.position = Vector3.Lerp(p_ghostLerpStartPosition, p_floorPosition, (p_floorLerpTime/p_floorLerpStartTime));
				p_floorLerpTime += Time.deltaTime;
			}
			else
			{
				p_floorLerpTime = 0;
				p_floorLerpStartTime = 0;
				p_thisTransform.position = p_floorPosition;
				
				p_timeFromIndexChange = 0;
			}
		}
		else
		{
			p_timeFromIndexChange += Time.deltaTime;
			
			if(p_timeFromIndexChange >= S_GlobalVariables.instance().p_ghostTimeToFall)
			{	    
				p_floorPosition = manager.CalculateBrickPosition(p_floorIndex, p_thisTransform) + Vector3.forward/10;
				p_floorLerpTime = 0;
				p_floorLerpStartTime = 0;
				// Fall duration grows with the drop height; a product of zero or less skips the
				// slide and snaps to the floor.
				p_floorLerpStartTime = (p_ghostIndex.y - p_floorPosition.y) * S_GlobalVariables.instance().p_ghostFallSpeed;
			}
		}
	}

	/// <summary>
	/// Activates the update
	/// </summary>
	public void StartIndexUpdate()
	{
		// The flag keeps a second enable from starting a second update.
		if(!update)
		{
			StartNormalUpdate();
			
			update = true;
		}
	}

	/// <summary>
	/// Stops the update
	/// </summary>
	public void StopIndexUpdate()
	{
		StopAllCoroutines();
		update = false;
	}

	protected override void OnEnable()
	{
		if(p_Brick)
		{
			StartIndexUpdate();
		}
	}
	
	protected override void OnDisable()
	{
		StopIndexUpdate();
	}

	/// <summary>
	/// Sets the brick.
	/// </summary>
	/// <param name="brick">Brick.</param>
	public void SetBrick(S_Brick brick)
	{
		p_Brick = brick;
	}

	/// <summary>
	/// Resets the ghost.
	/// </summary>
	public void ResetGhost()
	{
		p_resetGhost = true;
		UpdateGhost();
	}
}
