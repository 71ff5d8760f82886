/*
 * Rubber brick that counts jelly-brick stats when built and stops its animation before entering
 * the field.
 */
using UnityEngine;

public class S_RubberBrick : S_Brick {
	
	[SerializeField]
	protected Renderer[] p_brickTileRenderers = new Renderer[4];

	/// <summary>
	/// Runs only these two setup calls, not base.Awake.
	/// </summary>
	public override void Awake() {
		InitBricksList();
		CheckRotationIndex();
	}
	
	public override void InsertIntoActiveField(BrickStatus newStatus = BrickStatus.JUST_CREATED, bool updateStats = false) {
		if (!S_Brick_Manager.instance().isEditor && updateStats) {
			S_StatsInLevel.instance().IncreaseStat(S_StatsManager.StatTypes.BRICKS_JELLY_BUILDED, 1);
		}
		
		//REMOVE ANIMATION, ANIMATION HAS TO BE DONE IN KINEMATIC UPDATE

		animation.Stop();
		// Forces unit scale, whatever scale the stopped animation left.
		p_thisTransform.localScale = new Vector3(1, 1, 1);

		base.InsertIntoActiveField(newStatus, updateStats);
	}
	
}
