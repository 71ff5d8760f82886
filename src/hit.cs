/*
 * Plain data declarations: two audio enums with fixed numeric values, and a GameStatus struct that
 * groups level state such as the brick count, mice and active bricks.
 */
using UnityEngine;
using System;


public enum AudioPickSubItemMode
{
	Disabled = 0,
	Random = 1,
	RandomNotSameTwice = 2,
	Sequence = 3,
	SequenceWithRandomStart = 4,
	AllSimultaneously = 5,
	TwoSimultaneously = 6,
	StartLoopSequenceWithFirst = 7
}

public enum AudioSubItemType
{
	Clip = 0,
	Item = 1
}

public struct GameStatus
{
    /// <summary>
    /// In a default GameStatus this is false and the arrays are null.
    /// </summary>
    public bool inited;

    public int p_brickNum;

    public GameObject[] miceArray;

    // all the bricks in the level
    public S_Brick[] p_activeBrickArray;
    public S_BrickButton brickButton;
};
