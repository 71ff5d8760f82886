/*
 * CrumbleStep stores an S_Mouse and its move count at creation. ifDifferent returns true for
 * another S_Mouse, or for the same one once its move count has changed. S_CrumblingBrick keeps
 * per-stage particles and materials indexed by touch count, and counts crumbling bricks in level
 * stats when inserted with updateStats outside the editor.
 */
using UnityEngine;

public struct CrumbleStep
{
	private S_Mouse mouseScript;
	private int mouseMoveTimes;
	
	public CrumbleStep(S_Mouse _mouseScript)
	{
		mouseScript = _mouseScript;
		mouseMoveTimes = mouseScript.GetMovesNumber();
	}
	
	public bool ifDifferent(S_Mouse mouse)
	{
		if(mouseScript.Equals(mouse))
		{
			if(mouse.GetMovesNumber() != mouseMoveTimes)
			{
				return true;
			}
			return false;
		}
		return true;
	}
}


public class S_CrumblingBrick : S_Brick
{
	[SerializeField] protected GameObject[] p_crumbleParticleObjects = new GameObject[3];
	[SerializeField] private Material[] p_crumblingMaterials = new Material[3];

	public void InstantiateCrumbleEffects(int touchCount, Vector3 position)
	{
		// touchCount must be a valid index into the array, which holds three entries by default
		// (0–2).
		Instantiate(p_crumbleParticleObjects[touchCount], position, Quaternion.identity);
	}

	public Material GetCrumblingBrickMaterial(int index)
	{
		return p_crumblingMaterials[index];
	}

    public override void InsertIntoActiveField(BrickStatus newStatus =  BrickStatus.JUST_CREATED, bool updateStats = false)
    {
      // The stat is counted only outside the editor and only when asked; base insertion always
      // runs after.
      if (!S_Brick_Manager.instance().isEditor && updateStats)
      {
        S_StatsInLevel.instance().IncreaseStat(S_StatsManager.StatTypes.BRICKS_CRUMBLING_BUILDED, 1 );
      }

      base.InsertIntoActiveField(newStatus, updateStats);
    }
}
