/*
 * Snapshot of a running level. The constructor reads each brick, mouse, rat, star, destroy
 * collectible and brick button from the given lists into plain structs. It also reads the held
 * moving brick and the reel, cheese and in-level stats singletons. Each array follows the order of
 * its source list, and numeric fields are copied once, at construction. Button entries also keep
 * the live S_BrickButton reference, which GetButtonInfoFromReference matches on. Absent objects
 * are recorded with sentinel values such as -999, -1 or -5.
 */
using UnityEngine;
using System.Collections.Generic;

public class S_LevelState
{
  public struct MovingBrickInHandInfo
  {
    public int   brickScriptID;
    public int   prefabIndex;
    public int   rotation;

    /// <summary>
    /// With no brick in hand (null), all three fields are -999, which marks the empty hand.
    /// </summary>
    public MovingBrickInHandInfo(S_MovingBrick movingBrickScript)
    {
      if (movingBrickScript != null)
      {
        brickScriptID = movingBrickScript.BrickID;
        prefabIndex   = movingBrickScript.GetPrefabIndex();
        rotation      = movingBrickScript.p_rotationIndex;
      }
      else
      {
        brickScriptID = -999;
        prefabIndex   = -999;
        rotation      = -999;
      }
    }
  }

  /// <summary>
  /// Per-brick record with four tile slots; for each slot, tiles holds -1 for no tile, 1 for an
  /// ordinary tile, or a crumbling tile's touch count.
  /// </summary>
  public struct BrickInfo
  {
    public int   brickScriptID;

    public int   prefabIndex;
    public int   rotation;
    public Vector2 index;

    public int[] tiles;

    public Vector2 explosiveBrickCountDown;

    /// <summary>
    /// Filled only for crumbling bricks; other slots stay null, and their timeToCrumble stays 0.
    /// </summary>
    public List<CrumbleStep>[] tileCrumbleSteps;
    public float[]             timeToCrumble;
    public float[]             tilesDurability;

    public BrickInfo(S_Brick brickScript)
    {
      brickScriptID = brickScript.BrickID;

      // Special bricks
      explosiveBrickCountDown = Vector2.zero;

      index = brickScript.p_mainTileIndex;
      prefabIndex = brickScript.GetPrefabIndex();
      rotation = brickScript.p_rotationIndex;

      // The countdown is zero for non-exploding bricks, (-5, -5) for an unarmed exploding one, and
      // (step, elapsed time) when armed. The as-cast expects every EXPLODING brick to be an
      // S_ExplodingBrick.
      if (brickScript.p_type == S_Brick.BrickType.EXPLODING)
      {
        var explosiveBrickScript = brickScript as S_ExplodingBrick;
        if (explosiveBrickScript.GetIsArmed())
        {
          explosiveBrickCountDown = new Vector2(explosiveBrickScript.p_explodeStep, explosiveBrickScript.elapsedTime);
        }
        else
        {
          explosiveBrickCountDown = new Vector2(-5.0f, -5.0f);
        }
      }

      // Always four slots, so p_brickTileArray must have at least four entries.
      tiles = new int[4];
      timeToCrumble = new float[4];
      tilesDurability = new float[4];
      tileCrumbleSteps = new List<CrumbleStep>[4];

      for (int i = 0; i < tiles.Length; i++)
      {
        // Unity's object truth test is false for null and for destroyed tiles, so both count as
        // missing.
        if (brickScript.p_brickTileArray[i])
        {
          tilesDurability[i] = brickScript.p_brickTileArray[i].GetTileDurability();
          if (brickScript.p_type == S_Brick.BrickType.CRUMBLING)
          {
            // The same cast rule applies here: tiles of CRUMBLING bricks must be
            // S_CrumblingBrickTile.
            var crumbledBrickTileScript  = brickScript.p_brickTileArray[i] as S_CrumblingBrickTile;
            tiles[i]                     = crumbledBrickTileScript.currentTouchCount;
            timeToCrumble[i]             = crumbledBrickTileScript.timeToCrumble;
            // Copies the list, so steps added to or removed from the tile later don't change the
            // snapshot.
            tileCrumbleSteps[i]          = new List<CrumbleStep>(crumbledBrickTileScript.crumbleSteps);
          }
          else
          {
            tiles[i] = 1;
          }
        }
        else
        {
          tiles[i] = -1;
          tilesDurability[i] = 0.0f;
        }
      }
    }
  }

  public struct CheeseInfo
  {
    public bool    cheeseOut;
    public int     cheeseMousePosition;
    public int     cheeseState;

    public CheeseInfo(S_Cheese cheeseScript)
    {
      // Stores whether the cheese is out, the mouse position index it reports and its state code.
      cheeseOut = cheeseScript.p_cheeseOut; 
      cheeseMousePosition = cheeseScript.GetMousePositionIndex();
      cheeseState = cheeseScript.GetCheeseState();
    }
  }

  public struct ReelInfo
  {
    public float  dumpingDuration;

    public ReelInfo(S_Reel reelScript)
    {
      dumpingDuration = reelScript.GetDumpingDuration();
    }
  }

  /// <summary>
  /// A mouse is stored as its cell index and direction from before the current tween, plus the
  /// tween completion. A mouse mid-move is therefore recorded at its start cell with its progress,
  /// and its absolute transform values are kept alongside.
  /// </summary>
  public struct MouseInfo
  {
    public Vector2                index;
    public Vector2                direction;
    public S_Mouse.MouseState     state;
    public Vector3                absolutePosition;
    public Vector3                absoluteEulerAngles;
    public float                  currentTweenTime;

    public float                  timeUntilJumpFromReel;
    public bool                   gameStarted;
    public bool                   isUnderWater;
    public float                  elapsedTimeUnderWater;
    public int                    fallCount;
    public int                    cheesePositionIndex;
    public bool                   loaded; // This is to determine which index loaded the mouse

    public MouseInfo(S_Mouse mouseScript)
    {
      index               = mouseScript.GetIndexBeforeTween();
      direction           = mouseScript.GetDirectionBeforeTween();
      state               = mouseScript.GetCurrentState();
      absolutePosition    = mouseScript.p_mouseTransform.position;
      absoluteEulerAngles = mouseScript.p_mouseTransform.eulerAngles;
      currentTweenTime    = mouseScript.GetTweenCompletion();
      timeUntilJumpFromReel = mouseScript.GetTimeToJumpOffReel();
      // Mirrors the cheese's out flag, read through this mouse's cheese script.
      gameStarted           = mouseScript.GetCheeseScript().p_cheeseOut;
      isUnderWater          = mouseScript.GetIsUnderWater();
      elapsedTimeUnderWater = mouseScript.GetTimeElapsedUnderWater();
      fallCount             = mouseScript.GetFallCount();
      cheesePositionIndex   = mouseScript.GetCheesePositionIndex();
      loaded                = false;
    }

    /// <summary>
    /// The rat overload fills the same layout; cheesePositionIndex is -1 because no cheese position
    /// is read from a rat.
    /// </summary>
    public MouseInfo(S_Rat ratScript)
    {
      index                 = ratScript.GetIndexBeforeTween();
      direction             = ratScript.GetDirectionBeforeTween();
      state                 = ratScript.GetCurrentState();
      absolutePosition      = ratScript.p_mouseTransform.position;
      absoluteEulerAngles   = ratScript.p_mouseTransform.eulerAngles;
      currentTweenTime      = ratScript.GetTweenCompletion();
      timeUntilJumpFromReel = ratScript.GetTimeToJumpOffReel();
      gameStarted           = ratScript.GetCheeseScript().p_cheeseOut;
      isUnderWater          = ratScript.GetIsUnderWater();
      elapsedTimeUnderWater = ratScript.GetTimeElapsedUnderWater();
      fallCount             = ratScript.GetFallCount();
      cheesePositionIndex   = -1;
      loaded                = false;
    }

    /// <summary>
    /// Explicit-value overload; loaded is still forced to false.
    /// </summary>
    public MouseInfo(Vector2 _index, Vector2 _direction, S_Mouse.MouseState _state, Vector3 _absolutePosition, Vector3 _absoluteEulerAngles,
                     float _currentTweenTime, float _timeUntilJump, bool _gameStarted, bool _isUnderWater, float _elapsedTimeUnderWater,
                     int _fallCount, int _cheesePositionIndex)
    {
      index                 = _index;
      direction             = _direction;
      state                 = _state;
      absolutePosition      = _absolutePosition;
      absoluteEulerAngles   = _absoluteEulerAngles;
      currentTweenTime      = _currentTweenTime;
      timeUntilJumpFromReel = _timeUntilJump;
      gameStarted           = _gameStarted;
      isUnderWater          = _isUnderWater;
      elapsedTimeUnderWater = _elapsedTimeUnderWater;
      fallCount             = _fallCount;
      cheesePositionIndex   = _cheesePositionIndex;
      loaded                = false;
    }

    /// <summary>
    /// Short text made of index, direction and state, separated by spaces.
    /// </summary>
    public override string ToString()
    {
      return index.ToString() + " " + direction.ToString() + " " + state.ToString();
    }
  }

  /// <summary>
  /// Same fields as MouseInfo minus gameStarted and cheesePositionIndex; the rats array below is
  /// built from MouseInfo's S_Rat constructor, not from this struct.
  /// </summary>
  public struct RatInfo
  {
    public Vector2                index;
    public Vector2                direction;
    public S_Mouse.MouseState     state;
    public Vector3                absolutePosition;
    public Vector3                absoluteEulerAngles;
    public float                  currentTweenTime;
    public float                  timeUntilJumpFromReel;
    public bool                   isUnderWater;
    public float                  elapsedTimeUnderWater;
    public int                    fallCount;
    public bool                   loaded;               // This is to determine which index loaded the rat

    public RatInfo(S_Rat mouseScript)
    {
      index                 = mouseScript.GetIndexBeforeTween();
      direction             = mouseScript.GetDirectionBeforeTween();
      state                 = mouseScript.GetCurrentState();
      absolutePosition      = mouseScript.p_mouseTransform.position;
      absoluteEulerAngles   = mouseScript.p_mouseTransform.eulerAngles;
      currentTweenTime      = mouseScript.GetTweenCompletion();
      timeUntilJumpFromReel = mouseScript.GetTimeToJumpOffReel();
      isUnderWater          = mouseScript.GetIsUnderWater();
      elapsedTimeUnderWater = mouseScript.GetTimeElapsedUnderWater();
      fallCount             = mouseScript.GetFallCount();
      loaded                = false;
    }

    public RatInfo(Vector2 _index, Vector2 _direction, S_Mouse.MouseState _state, Vector3 _absolutePosition,
                   Vector3 _absoluteEulerAngles, float _currentTweenTime, float _timeUntilJump,
                   bool _isUnderWater, float _elapsedTimeUnderWater, int _fallCount)
    {
      index                 = _index;
      direction             = _direction;
      state                 = _state;
      absolutePosition      = _absolutePosition;
      absoluteEulerAngles   = _absoluteEulerAngles;
      currentTweenTime      = _currentTweenTime;
      timeUntilJumpFromReel = _timeUntilJump;
      isUnderWater          = _isUnderWater;
      elapsedTimeUnderWater = _elapsedTimeUnderWater;
      fallCount             = _fallCount;
      loaded                = false;
    }
  }

  public struct StarInfo
  {
    public Vector2 index;
    public StarInfo(S_Star starScript)
    {
      index = starScript.GetArrayIndex();
    }
  }

  public struct DestroyInfo
  {
    public Vector2 index;
    public DestroyInfo(S_DestroyCollectible destroy)
    {
      index = destroy.GetArrayIndex();
    }
  }

  /// <summary>
  /// Keeps the live button reference for lookup, alongside copies of its quantity, shape and type.
  /// </summary>
  public struct BrickButtonInfo
  {
    public S_BrickButton    button;
    public int              quantity;
    public S_Brick.BrickType type;
    public int              shape;

    public BrickButtonInfo(S_BrickButton brickButton)
    {
      button = brickButton;
      quantity = brickButton.brickQuantity;
      shape = brickButton.brickShape;
      type = brickButton.brickType;
    }

    /// <summary>
    /// The int argument is ignored; this builds the not-found value: null button, -1 quantity and
    /// shape, NORMAL type.
    /// </summary>
    public BrickButtonInfo(int dummy)
    {
      button = null;
      quantity = -1;
      shape = -1;
      type = S_Brick.BrickType.NORMAL;
    }
  }



  // State data
  public bool                 brickInHand;
  public BrickInfo[]          activeBricks;
  public MovingBrickInHandInfo movingBrickInHand;
  public MouseInfo[]          mice;
  public MouseInfo[]          rats;               // This is a separate entity
  public StarInfo[]           stars;
  public DestroyInfo[]        destroys;
  public BrickButtonInfo[]    buttons;
  public CheeseInfo           cheese;
  public ReelInfo             reel;
  public int                  destroyTimes;
  public Dictionary<S_StatsManager.StatTypes, int> statsInLevel;

  public S_LevelState(List<S_Brick> bricksInLevel, List<S_Star> starsInLevel, List<S_DestroyCollectible> destroysInLevel,
                      List<S_Mouse> miceInLevel, List<S_BrickButton> buttonsInLevel, int _destroyTimes, List<S_Rat> ratsInLevel,
                      S_MovingBrick _movingBrickInHand)
  {
    // All lists must be non-null and the reel, cheese and stats singletons must exist; a null held
    // brick is allowed.
    movingBrickInHand   = new S_LevelState.MovingBrickInHandInfo(_movingBrickInHand);

    activeBricks      = new BrickInfo[bricksInLevel.Count];
    for (int i = 0; i < activeBricks.Length; i++)
    {
      activeBricks[i] = new BrickInfo(bricksInLevel[i]);
    }

    mice = new MouseInfo[miceInLevel.Count];
    for (int i = 0; i < mice.Length; i++)
    {
      mice[i] = new MouseInfo(miceInLevel[i]);
    }

    // Rats go into MouseInfo entries, each with cheesePositionIndex -1.
    rats = new MouseInfo[ratsInLevel.Count];
    for (int i = 0; i < rats.Length; i++)
    {
      rats[i] = new MouseInfo(ratsInLevel[i]);
    }

    stars             = new StarInfo[starsInLevel.Count];
    for (int i = 0; i < stars.Length; i++)
    {
      stars[i]        = new StarInfo(starsInLevel[i]);
    }

    destroys          = new DestroyInfo[destroysInLevel.Count];
    for (int i = 0; i < destroys.Length; i++)
    {
      destroys[i]     = new DestroyInfo(destroysInLevel[i]);
    }

    buttons       = new BrickButtonInfo[buttonsInLevel.Count];
    for (int i = 0; i < buttons.Length; i++)
    {
      buttons[i]  = new BrickButtonInfo(buttonsInLevel[i]);
    }

    reel          = new ReelInfo(S_Reel.instance());
    cheese        = new CheeseInfo(S_Cheese.instance());
    destroyTimes  = _destroyTimes;
    // Copies the dictionary, so later stat changes don't alter the snapshot.
    statsInLevel  = new Dictionary<S_StatsManager.StatTypes, int>(S_StatsInLevel.instance().statsDictionaryInLevel);
  }

  // If nothing has been found, 0
  public BrickButtonInfo GetButtonInfoFromReference(S_BrickButton button)
  {
    // Linear scan by reference in which the first matching entry wins. With no match, the caller
    // gets the sentinel, recognisable by its null button and -1 quantity.
    var result = new BrickButtonInfo(0);
    foreach (BrickButtonInfo i in buttons)
    {
      if (i.button == button)
      {
        result = i;
        break;
      }
    }

    return result;
  }
}
