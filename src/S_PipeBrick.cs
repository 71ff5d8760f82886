/*
 * A brick type whose rotation hook does nothing beyond the base.
 */
using UnityEngine;

public class S_PipeBrick : S_Brick {
	
	protected override void OnBrickRotation() {
	}
	
}
