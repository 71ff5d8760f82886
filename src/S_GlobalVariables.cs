using UnityEngine;

/// <summary>
/// Gameplay tuning values shared by bricks, tiles, ghosts and mice. The first copy survives scene
/// loads; later copies destroy themselves.
/// </summary>
public class S_GlobalVariables : MonoBehaviour
{
	public float	airZ = -1.0f;				//World depth of a carried brick, in front of the grid plane (z = 0)
	public float	fallTime = 0.15f;			//Seconds a brick takes to fall one cell
	public float	mouseFallTime = 0.2f;		//Seconds a mouse takes to fall one cell
	public int		mouseKillHeight = 2;		//A mouse falling more cells than this dies (a rubber brick bounces it instead)
	public float	p_ghostFallSpeed = 0.05f;	//Seconds per unit of height for the ghost's slide to the floor
	public float	p_ghostTimeToFall = 0.3f;	//Seconds the ghost waits at a new index before sliding to the floor
	public float	tileDurability = 3.0f;		//Seconds a tile lasts in acid

	private static S_GlobalVariables Instance;

	void Awake()
	{
		if (Instance)
		{
			Destroy(gameObject);
		}
		else
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	public static S_GlobalVariables instance()
	{
		return Instance;
	}
}
