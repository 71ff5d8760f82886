/*
 * Turns mouse, keyboard and gamepad input into cursor movement, UI navigation and game or level
 * editor actions, through one component that keeps itself as a singleton. Awake picks the input
 * type, Start builds the S_InputEx reader and hands it to UIManager, and Update advances its
 * tracked axes every frame. Whenever SetAndInitMapping installs a new button mapping, or
 * CurrentInputType changes, RestartUpdate stops all running coroutines and starts one button loop
 * for the screen. It also starts a mouse loop for most screens when the input is Mouse or
 * Keyboard. Button loops build axis names from a device prefix plus a suffix, and use the WaitUnil
 * helpers so that a held stick or key gives one step per interval.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class S_InputManager : S_Mono {


	/// <summary>
	/// Reader behind every axis and button query below. It is null until Start assigns it, and
	/// Start's first synchronous part runs before the first Update.
	/// </summary>
	private S_InputEx inputEx;
	/// <summary>
	/// Device in use. Its enum name feeds GetInputString, so it decides which axis names the loops
	/// read. ChangeInputType only ever moves it between Mouse and Keyboard.
	/// </summary>
	private InputType currentInputType;
	/// <summary>
	/// Singleton slot, read through instance(). The first instance to wake claims it, and later
	/// ones destroy their own GameObject.
	/// </summary>
	private static S_InputManager Instance;

	[SerializeField]
	private UIManager uiManagerScript;
	[SerializeField]
	private S_CursorManager cursorManager;
	/// <summary>
	/// Filled from cursorManager in Start. The mouse loops set cursorTransform to the mouse
	/// position converted through cursorCamera.
	/// </summary>
	private Transform cursorTransform;
	private Camera cursorCamera;
	/// <summary>
	/// When true, Awake copies the input type from S_Settings and applies it. When false,
	/// currentInputType keeps its default of Mouse, the enum's 0.
	/// </summary>
	public bool readInputFromSettings = true;
	/// <summary>
	/// The MainMenu, MenuNoEscape, Loader and BrickPresenter loops set this after a Back or Select
	/// press and skip their input while it is true. EnableInput clears it through Invoke. Invoke
	/// timers are not coroutines, so RestartUpdate does not cancel a pending clear.
	/// </summary>
	public bool inputBlocked;
	/// <summary>
	/// Mapping that gives neighbour positions to GoToNextUiElement. It is replaced only through
	/// SetAndInitMapping, which also copies its type into currentMappingType.
	/// </summary>
	public S_ButtonMapping currentMapping;
	/// <summary>
	/// Chooses which loops RestartUpdate starts. UpdateButtonsInVideoPlayback also keeps running
	/// only while this stays VIDEO_PLAYBACK.
	/// </summary>
	public S_ButtonMapping.MappingType currentMappingType;
	/// <summary>
	/// When false, the surviving singleton is kept across scene loads by DontDestroyOnLoad.
	/// </summary>
	public bool destroyOnSceneLoad = false;
	/// <summary>
	/// While this is non-null, the two options loops feed the horizontal axis into this slider
	/// instead of stepping between elements.
	/// </summary>
	private UISlider inputOverridingSlider;
	private UISlider inputOverridingSliderType;
	[SerializeField]
	public float interval = 0.25f;
	/// <summary>
	/// Every input loop except video playback runs only while this is false.
	/// </summary>
	bool resetUpdate = false;
	/// <summary>
	/// An axis must be strictly above this magnitude to count as a step or as still held. For
	/// example, 0.95 steps, while exactly 0.9 does not.
	/// </summary>
	float buttonDeadZone = 0.90f;

	//================================================================================
	// Main methods
	//--------------------------------------------------------------------------------

	void Awake()
	{
		// The first instance becomes the singleton. A duplicate calls Destroy on its GameObject,
		// which takes effect later in the frame, so the settings branch below still runs on it.
		if (Instance == null)
        {
			Instance = this;
            if(!destroyOnSceneLoad)
                DontDestroyOnLoad(gameObject);
		}
        else
		{
			Destroy(gameObject);
        }

		if(readInputFromSettings)
		{
			// Applies the stored type through ChangeInputType so that UIManager.actionAxis and
			// cursor visibility match it from the start. An Xbox setting, for example, sets
			// actionAxis to "XboxWindows_Select". This reads S_Settings.Instance,
			// UIManager.instance and cursorManager during Awake, so all three must already be set.
			currentInputType = S_Settings.Instance.inputType;
			ChangeInputType(currentInputType);
		}
	}
	
	/// <summary>
	/// Runs once before the first Update, and a subclass can override it. The order matters:
	/// inputEx must exist before UIManager receives it and before RestartUpdate starts loops that
	/// read it. The cursor transform and camera must be cached before any mouse loop touches
	/// cursorTransform.
	/// </summary>
	protected virtual IEnumerator Start()
	{
		inputEx = CreateInputEx();

		UIManager.instance.SetInputEx(inputEx);

		cursorTransform = cursorManager.CursorTransform;
		cursorCamera = cursorManager.CursorCamera;
		
		RestartUpdate();
        yield return null;
	}

	/// <summary>
	/// Advances inputEx's tracked axis state once per frame. Every loop below reads its axes
	/// through this same inputEx.
	/// </summary>
	void Update()
	{
		inputEx.UpdateTrackedAxesValues();
	}

	//================================================================================
	// Input methods
	//--------------------------------------------------------------------------------

	public static S_InputManager instance()
	{
		return Instance;
	}

	/// <summary>
	/// Factory hook called from Start. A subclass can return a derived S_InputEx, and every loop
	/// will then use it.
	/// </summary>
	protected virtual S_InputEx CreateInputEx()
	{
		return new S_InputEx();
	}

	/// <summary>
	/// Public entry for callers that want the loops restarted one WaitForFrame later rather than at
	/// once. If this coroutine was started on this component, RestartUpdate's StopAllCoroutines
	/// ends it too, after it has finished its work.
	/// </summary>
	public IEnumerator StartRestartUpdate()
	{
		yield return StartCoroutine(WaitForFrame());
		RestartUpdate();
	}

	/// <summary>
	/// Rebuilds the set of running loops for currentMappingType. StopAllCoroutines first ends every
	/// coroutine of this component, including any WaitUnil wait in progress, so loops from the
	/// previous mapping do not keep running beside the new ones. Most cases add a mouse loop only
	/// for Mouse or Keyboard input. LOADER starts UpdateMouse for any device, and VIDEO_PLAYBACK
	/// never starts one. A mapping type with no case leaves no loops running.
	/// </summary>
	void RestartUpdate()
	{
		StopAllCoroutines();

		switch(currentMappingType)
		{
		case S_ButtonMapping.MappingType.BLUE_PRINT:
		case S_ButtonMapping.MappingType.GAMEOVER_EDITOR_PANEL:
		case S_ButtonMapping.MappingType.GAMEOVER_PANEL:
		case S_ButtonMapping.MappingType.WIN_PANEL:
			if(currentInputType == InputType.Mouse || currentInputType == InputType.Keyboard)
			{
				StartCoroutine(UpdateMouse());
			}
			StartCoroutine(UpdateButtonsInIngameGUI());
			break;
		case S_ButtonMapping.MappingType.BRICK_PRESENTER:
			if(currentInputType == InputType.Mouse || currentInputType == InputType.Keyboard)
			{
				StartCoroutine(UpdateMouse());
			}
			StartCoroutine(UpdateButtonsBrickPresenter());
			break;
		case S_ButtonMapping.MappingType.VIDEO_PLAYBACK:
			StartCoroutine(UpdateButtonsInVideoPlayback());
			break;
		case S_ButtonMapping.MappingType.LEVEL_EDITOR:

			// Turning Screen.lockCursor on and off re-centres the system pointer. The custom
			// cursor is moved to the screen centre in integer pixels: a 1365x768 screen, for
			// example, gives (682, 384).
			Screen.lockCursor = true;
			cursorManager.MoveCursorToScreenPos(new Vector2(Screen.width / 2, Screen.height / 2));
			Screen.lockCursor = false;

			if(currentInputType == InputType.Mouse || currentInputType == InputType.Keyboard)
			{
				StartCoroutine(UpdateMouseInLevelEditor());
			}
			StartCoroutine(UpdateButtonsInLevelEditor());
			break;
		case S_ButtonMapping.MappingType.LE_WINDOW_INFO:
		case S_ButtonMapping.MappingType.LE_WINDOW_QUIT:
		case S_ButtonMapping.MappingType.LE_WINDOW_QUITSAVE:
		case S_ButtonMapping.MappingType.LE_WINDOW_CLEAR:
		case S_ButtonMapping.MappingType.LE_WINDOW_OVERWRITE:
		case S_ButtonMapping.MappingType.LE_WINDOW_UNIVERSAL:
			if(currentInputType == InputType.Mouse || currentInputType == InputType.Keyboard)
			{
				StartCoroutine(UpdateMouse());
			}
			StartCoroutine(UpdateButtonsInLevelEditorModalWindows());
			break;
		case S_ButtonMapping.MappingType.LE_WINDOW_SAVE:
			if(currentInputType == InputType.Mouse || currentInputType == InputType.Keyboard)
			{
				StartCoroutine(UpdateMouse());
			}
			StartCoroutine(UpdateButtonsInLevelEditorSaveWindow());
			break;
		case S_ButtonMapping.MappingType.MAIN_MENU:
		case S_ButtonMapping.MappingType.REWARDS:
		case S_ButtonMapping.MappingType.VIDEOS:
		case S_ButtonMapping.MappingType.ACHIEVEMENTS:
		case S_ButtonMapping.MappingType.STATS:
		case S_ButtonMapping.MappingType.CREDITS:
		case S_ButtonMapping.MappingType.LEADERBOARDS:
		case S_ButtonMapping.MappingType.LEVEL_EDITOR_MENU:
			if(currentInputType == InputType.Mouse || currentInputType == InputType.Keyboard)
			{
				StartCoroutine(UpdateMouse());
			}
			StartCoroutine(UpdateButtonsInMainMenu());
			break;
		case S_ButtonMapping.MappingType.LEVEL_EDITOR_MENU_DELETE:
			if(currentInputType == InputType.Mouse || currentInputType == InputType.Keyboard)
			{
				StartCoroutine(UpdateMouse());
			}
			StartCoroutine(UpdateButtonsInMenuNoEscape());
			break;
		case S_ButtonMapping.MappingType.LOADER:
			StartCoroutine(UpdateMouse());
			StartCoroutine(UpdateButtonsInLoader());
			break;
		case S_ButtonMapping.MappingType.MAP:
			if(currentInputType == InputType.Mouse || currentInputType == InputType.Keyboard)
			{
				StartCoroutine(UpdateMouse());
			}
			StartCoroutine(UpdateButtonsOnMap());
			break;
		case S_ButtonMapping.MappingType.OPTIONS_MENU:
			if(currentInputType == InputType.Mouse || currentInputType == InputType.Keyboard)
			{
				StartCoroutine(UpdateMouse());
			}
			StartCoroutine(UpdateButtonsInOptions());
			break;
		case S_ButtonMapping.MappingType.GAME:
			if(currentInputType == InputType.Mouse || currentInputType == InputType.Keyboard)
			{
				StartCoroutine(UpdateMouseInGame());
			}
			StartCoroutine(UpdateButtonsInGame());
			break;
		case S_ButtonMapping.MappingType.GAME_PAUSE:
			if(currentInputType == InputType.Mouse || currentInputType == InputType.Keyboard)
			{
				StartCoroutine(UpdateMouse());
			}
			StartCoroutine(UpdateButtonsInGamePause());
			break;
		case S_ButtonMapping.MappingType.GAME_PAUSE_OPTIONS:
			if(currentInputType == InputType.Mouse || currentInputType == InputType.Keyboard)
			{
				StartCoroutine(UpdateMouse());
			}
			StartCoroutine(UpdateButtonsInGameOptions());
			break;
		}
	}

	/// <summary>
	/// Switches only between Mouse and Keyboard. From Mouse or Keyboard, a Mouse argument selects
	/// Mouse, and any other value, Xbox included, selects Keyboard. From Xbox or TOUCH the type
	/// stays as it is and only actionAxis is rebuilt. The cursor is shown for Mouse and hidden
	/// otherwise, unless controlCursorVisibility is false. The field is written directly, so
	/// RestartUpdate does not run; loops keep their cached prefix, which is "Keyboard" for both
	/// Mouse and Keyboard.
	/// </summary>
	public virtual void ChangeInputType(InputType newInputType, bool controlCursorVisibility = true)
	{
		if(currentInputType == InputType.Keyboard || currentInputType == InputType.Mouse)
		{
			if(newInputType == InputType.Mouse)
			{
				currentInputType = InputType.Mouse;

				UIManager.instance.actionAxis = "Mouse_Select";

				if(controlCursorVisibility)
				{
					cursorManager.ShowCursor();
				}
			}
			else
			{
				currentInputType = InputType.Keyboard;

				UIManager.instance.actionAxis = "Keyboard_Select";

				if(controlCursorVisibility)
				{
					cursorManager.HideCursor();
				}
			}
		}
		else
		{
			// GetInputString still sees the gamepad type here, so actionAxis becomes, for example,
			// "XboxWindows_Select".
			UIManager.instance.actionAxis = GetInputString() + "_Select";
			if(controlCursorVisibility)
			{
				cursorManager.HideCursor();
			}
		}

	}


	/// <summary>
	/// Target of the delayed Invoke calls that clear inputBlocked. Those calls refer to it by its
	/// string name, so renaming it stops them from finding it.
	/// </summary>
	void EnableInput()
	{
		inputBlocked = false;
	}
	
	/// <summary>
	/// Mouse loop for ordinary screens. A frame counts as movement when |Mouse X| + |Mouse Y| is
	/// above 0.1. For example, 0.06 and -0.05 sum to 0.11 and move the cursor, while 0.05 and 0.04
	/// do not. Movement puts the cursor one unit along +z from the mouse's world point, sets
	/// CursorMoved for this frame and calls ChangeInputType(Mouse). On the LOADER screen with a
	/// gamepad type, that call only resets actionAxis and hides the cursor.
	/// </summary>
	protected virtual IEnumerator UpdateMouse()
	{
		while(resetUpdate == false)
		{
			if(Mathf.Abs(inputEx.GetAxis("Mouse X")) + Mathf.Abs(inputEx.GetAxis("Mouse Y")) > 0.1f)
			{
				cursorTransform.position = cursorCamera.ScreenToWorldPoint(Input.mousePosition) + Vector3.forward;

				cursorManager.CursorMoved = true;

				ChangeInputType(InputType.Mouse);
			}
			else
			{
				cursorManager.CursorMoved = false;
			}

			yield return StartCoroutine(WaitForFrame());
		}
	}

	/// <summary>
	/// Mouse loop for the GAME mapping. Any non-zero mouse delta, tested with Mathf.Approximately
	/// rather than a threshold, moves the cursor and switches to Mouse. Only while the type is
	/// Mouse does the loop act on the game: a held brick follows the cursor, destroy mode takes
	/// clicks, or the brick holder is dragged. It fetches the singletons once at the start, so they
	/// must exist when the GAME mapping is installed.
	/// </summary>
	IEnumerator UpdateMouseInGame()
	{
		S_Brick_Manager brickManagerScript = S_Brick_Manager.instance();
		// This local hides the serialized cursorManager field for the whole loop and uses the
		// S_CursorManager singleton instead.
		S_CursorManager cursorManager = S_CursorManager.instance();
		S_BrickHolder brickHolder = S_BrickHolder.instance();
		bool isBrickInHand = false;
		bool oldIsBrickInHand = false;
		bool selectButtonDown = false;
		bool selectButtonHold = false;
		bool selectButtonUp = false;
		bool rotate1ButtonDown = false;
		bool rotate1ButtonHold = false;
		bool rotate1ButtonUp = false;
		bool rotate2ButtonDown = false;

		while(resetUpdate == false)
		{
			// Down, held and up states are sampled once at the top of each pass, so every branch
			// below sees the same frame's input.
			selectButtonDown = inputEx.GetButtonDown("Mouse_Select");
			selectButtonHold = inputEx.GetButton("Mouse_Select");
			selectButtonUp = inputEx.GetButtonUp("Mouse_Select");
			rotate1ButtonDown = inputEx.GetButtonDown("Mouse_Rotate");
			rotate1ButtonHold = inputEx.GetButton("Mouse_Rotate");
			rotate1ButtonUp = inputEx.GetButtonUp("Mouse_Rotate");
			rotate2ButtonDown = inputEx.GetButtonDown("Mouse_Rotate2");

			if(!Mathf.Approximately(inputEx.GetAxis("Mouse X"), 0) || !Mathf.Approximately(inputEx.GetAxis("Mouse Y"), 0))
			{
				cursorTransform.position = cursorCamera.ScreenToWorldPoint(Input.mousePosition) + Vector3.forward;

				cursorManager.CursorMoved = true;

				ChangeInputType(InputType.Mouse);
			}
			else
			{
				cursorManager.CursorMoved = false;
			}

			if(currentInputType == InputType.Mouse)
            {
				if(brickManagerScript.IsBrickInHand())
				{
					isBrickInHand = true;

					// updatePosition is true only on the first frame a brick is held. When a brick
					// is picked up, isBrickInHand is true and oldIsBrickInHand false, giving true;
					// on the next frame both are true, giving false.
					bool updatePosition = false;
					if(isBrickInHand != oldIsBrickInHand)
					{
						updatePosition = true;
					}

					brickManagerScript.BrickInHandScript.Update_FollowCursor(this, cursorManager, updatePosition, currentInputType, selectButtonDown, rotate1ButtonDown, rotate2ButtonDown);

					
					oldIsBrickInHand = true;
				}
				else if(brickManagerScript.GetDestroyMode())
				{
					isBrickInHand = false;
					oldIsBrickInHand = false;

					// While the rotate button is held or has just been released, the right-button
					// handler runs and receives the release flag. Otherwise the select button's
					// down, held and up states drive the normal destroy handling.
					if(rotate1ButtonHold || rotate1ButtonUp)
					{	
						brickManagerScript.Update_DestroyModeRightButton(cursorManager, this, rotate1ButtonUp);
					}
					else
					{
						brickManagerScript.Update_DestroyMode(cursorManager, this, selectButtonDown, selectButtonHold, selectButtonUp);
					}
				}
				else
				{
					if(rotate1ButtonDown)
					{
						brickManagerScript.ChangeDestroyMode(false);
					}

					isBrickInHand = false;
					oldIsBrickInHand = false;

					// The holder is dragged only while it reports UpdatingRail, and the drag
					// receives this frame's select release flag.
					if(brickHolder.UpdatingRail)
					{
						brickHolder.DragBrickHolder(cursorManager, selectButtonUp);
					}
				}

			}

			// Editor-only shortcut: a middle mouse click maximises the score and starts
			// GameOver(true) as a coroutine on this component. A later RestartUpdate would stop
			// that coroutine as well.
			if(Application.isEditor)
			{
				if(Input.GetMouseButtonDown(2))
				{
					S_Brick_Manager.instance().MaximizeScore();
					StartCoroutine(S_Brick_Manager.instance().GameOver(true));
				}
			}

			yield return StartCoroutine(WaitForFrame());
		}
	}

	/// <summary>
	/// Builds the prefix for every axis and button name. Mouse and Keyboard both give "Keyboard",
	/// so they share the same axes. Other types append "Windows" to the enum name: Xbox gives
	/// "XboxWindows" and axes such as "XboxWindows_MenuMove_Horizontal". The result follows the
	/// enum member names, so renaming an InputType member changes which axes are read.
	/// </summary>
	public virtual string GetInputString()
	{
		string returnString = string.Empty;

		if(currentInputType == InputType.Mouse || currentInputType == InputType.Keyboard)
		{
			returnString += InputType.Keyboard.ToString();
		}
		else
		{
			returnString += currentInputType.ToString();
			returnString += "Windows";
		}

		return returnString;
	}

	/// <summary>
	/// Main menu navigation loop. The prefix is captured once, so a change to or from a gamepad
	/// takes effect only after RestartUpdate. MenuBack calls GoBack and blocks input for 0.75 s.
	/// Each pass can step once horizontally and once vertically. After a step the loop waits until
	/// that axis falls back into the dead zone or interval passes.
	/// </summary>
	IEnumerator UpdateButtonsInMainMenu()
	{
		float horizontalAxisValue = 0;
		float verticalAxisValue = 0;
		float horizontalAxisValue2 = 0;
		float verticalAxisValue2 = 0;
		string inputString = GetInputString();
		string horizontalAxisString = string.Empty;
		string verticalAxisString = string.Empty;

		while(resetUpdate == false)
		{
			if(inputBlocked == false)
			{
				if(inputEx.GetButtonDown(inputString + "_MenuBack"))
				{
					S_MainMenu.instance().GoBack();

					inputBlocked = true;
					Invoke("EnableInput", 0.75f);
				}
			
				// Names are rebuilt on every pass because, on the previous pass, the gamepad
				// branch below may have swapped them for the BrickSelect axes.
				horizontalAxisString = inputString + "_MenuMove_Horizontal";
				verticalAxisString = inputString + "_MenuMove_Vertical";

				horizontalAxisValue = inputEx.GetAxis(horizontalAxisString);
				verticalAxisValue = inputEx.GetAxis(verticalAxisString);

				// With a gamepad, the BrickSelect axes compete with MenuMove, and the one with the
				// larger magnitude wins. Its name is kept so the wait watches the axis that
				// triggered the step. For example, MenuMove 0.3 and BrickSelect -1 step LEFT and
				// wait on BrickSelect_Horizontal.
				if(currentInputType != InputType.Mouse && currentInputType != InputType.Keyboard)
				{
					horizontalAxisValue2 = inputEx.GetAxis(inputString + "_BrickSelect_Horizontal");
					verticalAxisValue2 = inputEx.GetAxis(inputString + "_BrickSelect_Vertical");
					if(Mathf.Abs(horizontalAxisValue2) > Mathf.Abs(horizontalAxisValue))
					{
						horizontalAxisValue = horizontalAxisValue2;
						horizontalAxisString = inputString + "_BrickSelect_Horizontal";
					}
					if(Mathf.Abs(verticalAxisValue2) > Mathf.Abs(verticalAxisValue))
					{
						verticalAxisValue = verticalAxisValue2;
						verticalAxisString = inputString + "_BrickSelect_Vertical";
					}
				}

				// Positive horizontal is RIGHT and positive vertical is UP. Each step calls
				// ChangeInputType(Keyboard), which moves a Mouse user to Keyboard and hides the
				// cursor.
				if(horizontalAxisValue > buttonDeadZone)
				{
					ChangeInputType(InputType.Keyboard);
					GoToNextUiElement(S_ButtonMapping.MappingMovement.RIGHT);
					yield return StartCoroutine(WaitUnilAxisUpOrInterval(horizontalAxisString));
				}
				else if(horizontalAxisValue < -buttonDeadZone)
				{
					ChangeInputType(InputType.Keyboard);
					GoToNextUiElement(S_ButtonMapping.MappingMovement.LEFT);
					yield return StartCoroutine(WaitUnilAxisUpOrInterval(horizontalAxisString));
				}

				if(verticalAxisValue > buttonDeadZone)
				{
					ChangeInputType(InputType.Keyboard);
					GoToNextUiElement(S_ButtonMapping.MappingMovement.UP);
					yield return StartCoroutine(WaitUnilAxisUpOrInterval(verticalAxisString));
				}
				else if(verticalAxisValue < -buttonDeadZone)
				{
					ChangeInputType(InputType.Keyboard);
					GoToNextUiElement(S_ButtonMapping.MappingMovement.DOWN);
					yield return StartCoroutine(WaitUnilAxisUpOrInterval(verticalAxisString));
				}
			}

			yield return StartCoroutine(WaitForFrame());
		}
	}

	/// <summary>
	/// Same navigation as UpdateButtonsInMainMenu but with no MenuBack handling, so Back does
	/// nothing on this screen. The names set before the loop are overwritten on every pass.
	/// </summary>
	IEnumerator UpdateButtonsInMenuNoEscape()
	{
		float horizontalAxisValue = 0;
		float verticalAxisValue = 0;
		float horizontalAxisValue2 = 0;
		float verticalAxisValue2 = 0;
		string inputString = GetInputString();
		string horizontalAxisString = inputString + "_MenuMove_Horizontal";
		string verticalAxisString = inputString + "_MenuMove_Vertical";


		while(resetUpdate == false)
		{
			if(inputBlocked == false)
			{
				horizontalAxisString = inputString + "_MenuMove_Horizontal";
				verticalAxisString = inputString + "_MenuMove_Vertical";

				horizontalAxisValue = inputEx.GetAxis(horizontalAxisString);
				verticalAxisValue = inputEx.GetAxis(verticalAxisString);

				if(currentInputType != InputType.Mouse && currentInputType != InputType.Keyboard)
				{
					horizontalAxisValue2 = inputEx.GetAxis(inputString + "_BrickSelect_Horizontal");
					verticalAxisValue2 = inputEx.GetAxis(inputString + "_BrickSelect_Vertical");
					if(Mathf.Abs(horizontalAxisValue2) > Mathf.Abs(horizontalAxisValue))
					{
						horizontalAxisValue = horizontalAxisValue2;
						horizontalAxisString = inputString + "_BrickSelect_Horizontal";
					}
					if(Mathf.Abs(verticalAxisValue2) > Mathf.Abs(verticalAxisValue))
					{
						verticalAxisValue = verticalAxisValue2;
						verticalAxisString = inputString + "_BrickSelect_Vertical";
					}
				}

				if(horizontalAxisValue > buttonDeadZone)
				{
					ChangeInputType(InputType.Keyboard);
					GoToNextUiElement(S_ButtonMapping.MappingMovement.RIGHT);
					yield return StartCoroutine(WaitUnilAxisUpOrInterval(horizontalAxisString));
				}
				else if(horizontalAxisValue < -buttonDeadZone)
				{
					ChangeInputType(InputType.Keyboard);
					GoToNextUiElement(S_ButtonMapping.MappingMovement.LEFT);
					yield return StartCoroutine(WaitUnilAxisUpOrInterval(horizontalAxisString));
				}

				if(verticalAxisValue > buttonDeadZone)
				{
					ChangeInputType(InputType.Keyboard);
					GoToNextUiElement(S_ButtonMapping.MappingMovement.UP);
					yield return StartCoroutine(WaitUnilAxisUpOrInterval(verticalAxisString));
				}
				else if(verticalAxisValue < -buttonDeadZone)
				{
					ChangeInputType(InputType.Keyboard);
					GoToNextUiElement(S_ButtonMapping.MappingMovement.DOWN);
					yield return StartCoroutine(WaitUnilAxisUpOrInterval(verticalAxisString));
				}
			}

			yield return StartCoroutine(WaitForFrame());
		}
	}
	
	/// <summary>
	/// Loader loop that listens to the keyboard and the XboxWindows gamepad together, whatever
	/// currentInputType is. Key and stick steps call ChangeInputType(Keyboard, false), which leaves
	/// cursor visibility alone. The gamepad's BrickSelect axes, held in the joypadDpad_ variables,
	/// step without changing the type. A select press on any device makes that device's select axis
	/// UIManager's actionAxis.
	/// </summary>
	protected virtual IEnumerator UpdateButtonsInLoader()
	{
		string joypadString = string.Empty;
		joypadString += InputType.Xbox.ToString();
		joypadString += "Windows";
		string[] inputTypeStrings = {InputType.Mouse.ToString(), InputType.Keyboard.ToString(), 
			joypadString};
		// inputTypeStrings has three entries, so this is 2 slots: index 0 reads the Keyboard axes and
		// index 1 the XboxWindows axes, because the axis loops read inputTypeStrings at
		// axisTypeIndex + 1.
		float[] horizontalAxisValues = new float[inputTypeStrings.Length - 1];
		float[] verticalAxisValues = new float[horizontalAxisValues.Length];
		// Three select flags: the first loop sets index 0 from Mouse_Select and index 1 from
		// Keyboard_Select, and the line after it sets index 2 from XboxWindows_Select.
		bool[] selectButtonsValues = new bool[horizontalAxisValues.Length + 1];

		float joypadDpad_HorizontalAxisValue = 0;
		float joypadDpad_VerticalAxisValue = 0;

		while(resetUpdate == false)
		{
			if(inputBlocked == false)
			{
				int axisTypeIndex = 0;


				for(axisTypeIndex = 0; axisTypeIndex < horizontalAxisValues.Length; axisTypeIndex++)
				{
					horizontalAxisValues[axisTypeIndex] = inputEx.GetAxis(inputTypeStrings[axisTypeIndex + 1] + "_MenuMove_Horizontal");
					verticalAxisValues[axisTypeIndex] = inputEx.GetAxis(inputTypeStrings[axisTypeIndex + 1] + "_MenuMove_Vertical");
					selectButtonsValues[axisTypeIndex] = inputEx.GetButtonDown(inputTypeStrings[axisTypeIndex] + "_Select");
				}
				joypadDpad_HorizontalAxisValue = inputEx.GetAxis(joypadString + "_BrickSelect_Horizontal");
				joypadDpad_VerticalAxisValue = inputEx.GetAxis(joypadString + "_BrickSelect_Vertical");
				selectButtonsValues[horizontalAxisValues.Length] = inputEx.GetButtonDown(inputTypeStrings[inputTypeStrings.Length - 1] + "_Select");


				// Devices are checked in order. A step on one device waits before the next device
				// is checked, so two devices pushed at once give two steps in one pass.
				for(axisTypeIndex = 0; axisTypeIndex < horizontalAxisValues.Length; axisTypeIndex++)
				{
					if(horizontalAxisValues[axisTypeIndex] > buttonDeadZone)
					{
						ChangeInputType(InputType.Keyboard, false);
						GoToNextUiElement(S_ButtonMapping.MappingMovement.RIGHT);
						yield return StartCoroutine(WaitUnilAxisUpOrInterval(inputTypeStrings[axisTypeIndex + 1] + "_MenuMove_Horizontal"));
					}
					else if(horizontalAxisValues[axisTypeIndex] < -buttonDeadZone)
					{
						ChangeInputType(InputType.Keyboard, false);
						GoToNextUiElement(S_ButtonMapping.MappingMovement.LEFT);
						yield return StartCoroutine(WaitUnilAxisUpOrInterval(inputTypeStrings[axisTypeIndex + 1] + "_MenuMove_Horizontal"));
					}
				}

				for(axisTypeIndex = 0; axisTypeIndex < horizontalAxisValues.Length; axisTypeIndex++)
				{
					if(verticalAxisValues[axisTypeIndex] > buttonDeadZone)
					{
						ChangeInputType(InputType.Keyboard, false);
						GoToNextUiElement(S_ButtonMapping.MappingMovement.UP);
						yield return StartCoroutine(WaitUnilAxisUpOrInterval(inputTypeStrings[axisTypeIndex + 1] + "_MenuMove_Vertical"));
					}
					else if(verticalAxisValues[axisTypeIndex] < -buttonDeadZone)
					{
						ChangeInputType(InputType.Keyboard, false);
						GoToNextUiElement(S_ButtonMapping.MappingMovement.DOWN);
						yield return StartCoroutine(WaitUnilAxisUpOrInterval(inputTypeStrings[axisTypeIndex + 1] + "_MenuMove_Vertical"));
					}
				}

				if(joypadDpad_HorizontalAxisValue > buttonDeadZone)
				{
					GoToNextUiElement(S_ButtonMapping.MappingMovement.RIGHT);
					yield return StartCoroutine(WaitUnilAxisUpOrInterval(joypadString + "_BrickSelect_Horizontal"));
				}
				else if(joypadDpad_HorizontalAxisValue < -buttonDeadZone)
				{
					GoToNextUiElement(S_ButtonMapping.MappingMovement.LEFT);
					yield return StartCoroutine(WaitUnilAxisUpOrInterval(joypadString + "_BrickSelect_Horizontal"));
				}

				if(joypadDpad_VerticalAxisValue > buttonDeadZone)
				{
					GoToNextUiElement(S_ButtonMapping.MappingMovement.UP);
					yield return StartCoroutine(WaitUnilAxisUpOrInterval(joypadString + "_BrickSelect_Vertical"));
				}
				else if(joypadDpad_VerticalAxisValue < -buttonDeadZone)
				{
					GoToNextUiElement(S_ButtonMapping.MappingMovement.DOWN);
					yield return StartCoroutine(WaitUnilAxisUpOrInterval(joypadString + "_BrickSelect_Vertical"));
				}


				// A pressed select sets actionAxis and waits for release. A later flag set in the
				// same pass then overwrites it, so when several devices press together, the
				// highest index wins.
				for(axisTypeIndex = 0; axisTypeIndex < selectButtonsValues.Length; axisTypeIndex++)
				{	
					if(selectButtonsValues[axisTypeIndex])
					{
						UIManager.instance.actionAxis = inputTypeStrings[axisTypeIndex] + "_Select";
						yield return StartCoroutine(WaitUnilAxisUpOrInterval(inputTypeStrings[axisTypeIndex] + "_Select"));
					}
				}
			}

			yield return StartCoroutine(WaitForFrame());
		}
	}

	/// <summary>
	/// Skips the video on MenuBack or Select. Unlike the other loops, it ends once
	/// currentMappingType leaves VIDEO_PLAYBACK. Its prefix is fixed at start like the others.
	/// </summary>
	IEnumerator UpdateButtonsInVideoPlayback()
	{
		string inputString = GetInputString();

		while(currentMappingType == S_ButtonMapping.MappingType.VIDEO_PLAYBACK)
		{
			if(inputEx.GetButtonDown(inputString + "_MenuBack")
				|| inputEx.GetButtonDown(inputString + "_Select"))
			{
				S_VideoManager.instance().SkipVideo();
			}

			yield return StartCoroutine(WaitForFrame());
		}
	}

	/// <summary>
	/// Gameplay loop for GAME. Inputs are sampled at the top of each pass. Actions happen only once
	/// a level is loaded, and brick handling only while the level has not ended; Repeat and Escape
	/// still work after it ends. There are three brick branches: a held brick; gamepad or keyboard
	/// with no brick (destroy, move or pick mode); and Mouse with no brick. In that last case the
	/// mouse loop does the pointing, and this loop only picks up, undoes and leaves move mode.
	/// </summary>
	IEnumerator UpdateButtonsInGame()
	{
		float brickMoveAxis_X = 0;
		float brickMoveAxis_Y = 0;
		float brickSelectAxis_X = 0;
		float brickSelectAxis_Y = 0;
		float mapAxis = 0;
		S_CursorManager cursorManager = S_CursorManager.instance();

		string inputString = GetInputString();
		S_Brick_Manager brickManagerScript = S_Brick_Manager.instance();
		bool isBrickInHand = false;
		bool oldIsBrickInHand = false;
		// Cursor speed per pass scales with the screen size relative to S_GUIManager's basic size.
		// On a screen twice basicWidth wide, a full stick moves 7 horizontally per pass. The
		// speeds are computed once, so a resolution change applies only after the loop restarts.
		float cursorXSpeed =  3.5f * Screen.width / S_GUIManager.instance().basicWidth;
		float cursorYSpeed = 3.5f * Screen.height / S_GUIManager.instance().basicHeight;
		bool selectButtonDown = false;
		bool selectButtonHold = false;
		bool selectButtonUp = false;
		bool rotate1ButtonDown = false;
		bool rotate2ButtonDown = false;

		while(resetUpdate == false)
		{
			brickMoveAxis_X = inputEx.GetAxis(inputString + "_BrickMove_Horizontal");
			brickMoveAxis_Y = inputEx.GetAxis(inputString + "_BrickMove_Vertical");
			brickSelectAxis_X = inputEx.GetAxis(inputString + "_BrickSelect_Horizontal");
			brickSelectAxis_Y = inputEx.GetAxis(inputString + "_BrickSelect_Vertical");
			mapAxis = inputEx.GetAxis(inputString + "_MapMove_Horizontal");
			selectButtonDown = inputEx.GetButtonDown(inputString + "_Select");
			selectButtonHold = inputEx.GetButton(inputString + "_Select");
			selectButtonUp = inputEx.GetButtonUp(inputString + "_Select");
			rotate1ButtonDown = inputEx.GetButtonDown(inputString + "_Rotate");
			rotate2ButtonDown = inputEx.GetButtonDown(inputString + "_Rotate2");
			

			// Active pause is checked before the level-loaded test, so it toggles even before a
			// level has loaded.
			if(inputEx.GetButtonDown(inputString + "_ActivePause"))
			{
				brickManagerScript.ToggleActivePause();
			}

			if(brickManagerScript.GetLevelLoaded())
			{
				if(brickManagerScript.GetLevelEnded() == false)
				{
					if(brickManagerScript.IsBrickInHand())
					{
						isBrickInHand = true;

						// Stick movement above 0.2 takes over from the mouse and moves the cursor
						// by axis times speed. For example, an axis of 0.5 at speed 7 moves 3.5.
						if(Mathf.Abs(brickMoveAxis_X) > 0.2f || Mathf.Abs(brickMoveAxis_Y) > 0.2f)
						{
							ChangeInputType(InputType.Keyboard);
							cursorManager.CursorMoved = true;
							cursorManager.MoveCursor(cursorXSpeed * (brickMoveAxis_X),
								cursorYSpeed * (brickMoveAxis_Y));
						}

						// Undo first tries to return the brick to its button. Only when that fails
						// and the held brick is MOVING does the code cancel building, undo the
						// last action and reveal the tools and minimap panels again.
						if(inputEx.GetButtonDown(inputString + "_Undo"))
						{
							if(!brickManagerScript.ReturnBrickFromActiveButton(true))
							{
								if(brickManagerScript.BrickInHandScript.p_type == S_Brick.BrickType.MOVING)
								{
									brickManagerScript.CancelBrickBuilding();
									brickManagerScript.UndoFromButton();
									brickManagerScript.RevealToolsPanel();
									brickManagerScript.RevealMiniMapPanel();
								}
							}
						}
						else if(brickManagerScript.BrickInHandScript != null)
						{
							bool updatePosition = false;
							if(isBrickInHand != oldIsBrickInHand)
							{
								updatePosition = true;
							}

							// Mouse is reported as Keyboard here, so the brick is driven as stick
							// input. In Mouse mode, UpdateMouseInGame also calls
							// Update_FollowCursor for the same brick, passing Mouse.
							InputType inputToUpdate = currentInputType;
							if(currentInputType == InputType.Mouse)
							{
								inputToUpdate = InputType.Keyboard;
							}

							brickManagerScript.BrickInHandScript.Update_FollowCursor(this, cursorManager, updatePosition, inputToUpdate, selectButtonDown, rotate1ButtonDown, rotate2ButtonDown);
							oldIsBrickInHand = true;
						}
					}
					else if(currentInputType != InputType.Mouse)
					{
						isBrickInHand = false;
						oldIsBrickInHand = false;

						// Destroy mode by direction. With no target yet,
						// FindBrickToDestroyPosition(0) picks one. After that, left gives 0, right
						// 1, up 2 and down 3, each followed by a wait on the axis that was pushed.
						if(brickManagerScript.GetDestroyMode())
						{
							if(brickManagerScript.GetBrickToDestroyScript() == null)
							{
								brickManagerScript.FindBrickToDestroyPosition(0);
							}
							else
							{
								if(brickSelectAxis_X < -buttonDeadZone)
								{
									brickManagerScript.FindBrickToDestroyPosition(0);
									yield return StartCoroutine(WaitUnilAxisUpOrInterval(inputString + "_BrickSelect_Horizontal"));
								}
								else if(brickSelectAxis_X > buttonDeadZone)
								{
									brickManagerScript.FindBrickToDestroyPosition(1);
									yield return StartCoroutine(WaitUnilAxisUpOrInterval(inputString + "_BrickSelect_Horizontal"));
								}

								if(brickSelectAxis_Y > buttonDeadZone)
								{
									brickManagerScript.FindBrickToDestroyPosition(2);
									yield return StartCoroutine(WaitUnilAxisUpOrInterval(inputString + "_BrickSelect_Vertical"));
								}
								else if(brickSelectAxis_Y < -buttonDeadZone)
								{
									brickManagerScript.FindBrickToDestroyPosition(3);
									yield return StartCoroutine(WaitUnilAxisUpOrInterval(inputString + "_BrickSelect_Vertical"));
								}
							}
							if(inputEx.GetButtonDown(inputString + "_Undo"))
							{
								brickManagerScript.UndoFromButton();
							}

							brickManagerScript.Update_DestroyMode(cursorManager, this, selectButtonDown, selectButtonHold, selectButtonUp);
						}
						else if(brickManagerScript.GetMoveMode())
						{
							// Move mode uses the same direction codes. Select centres the cursor,
							// waits for the brick's OnBrickClicked coroutine, leaves move mode,
							// then waits for Select to be released or interval to pass.
							if(brickManagerScript.GetBrickToMoveScript() == null)
							{
								brickManagerScript.FindBrickToMovePosition(0);
							}
							else
							{
								if(selectButtonDown)
								{
									cursorManager.MoveCursorToScreenPos(new Vector2(Screen.width / 2, Screen.height / 2));
									yield return StartCoroutine(brickManagerScript.GetBrickToMoveScript().OnBrickClicked());
									brickManagerScript.DisableMoveMode();

									yield return StartCoroutine(WaitUnilButtonUpOrInterval(inputString + "_Select"));
								}
								else
								{
									if(brickSelectAxis_X < -buttonDeadZone)
									{
										brickManagerScript.FindBrickToMovePosition(0);
										yield return StartCoroutine(WaitUnilAxisUpOrInterval(inputString + "_BrickSelect_Horizontal"));
									}
									else if(brickSelectAxis_X > buttonDeadZone)
									{
										brickManagerScript.FindBrickToMovePosition(1);
										yield return StartCoroutine(WaitUnilAxisUpOrInterval(inputString + "_BrickSelect_Horizontal"));
									}

									if(brickSelectAxis_Y > buttonDeadZone)
									{
										brickManagerScript.FindBrickToMovePosition(2);
										yield return StartCoroutine(WaitUnilAxisUpOrInterval(inputString + "_BrickSelect_Vertical"));
									}
									else if(brickSelectAxis_Y < -buttonDeadZone)
									{
										brickManagerScript.FindBrickToMovePosition(3);
										yield return StartCoroutine(WaitUnilAxisUpOrInterval(inputString + "_BrickSelect_Vertical"));
									}
								}
							}
							if(inputEx.GetButtonDown(inputString + "_Undo"))
							{
								brickManagerScript.UndoFromButton();
							}
						}
						else
						{
							// Pick mode: the BrickSelect stick moves the highlighted brick button
							// by +1 or -1. Undo is ignored while the brick holder reports moving
							// bricks.
							if(brickSelectAxis_X > buttonDeadZone)
							{
								ChangeInputType(InputType.Keyboard);
								brickManagerScript.HighlightNextBrick(1);
								yield return StartCoroutine(WaitUnilAxisUpOrInterval(inputString + "_BrickSelect_Horizontal"));
							}
							else if(brickSelectAxis_X < -buttonDeadZone)
							{
								ChangeInputType(InputType.Keyboard);
								brickManagerScript.HighlightNextBrick(-1);
								yield return StartCoroutine(WaitUnilAxisUpOrInterval(inputString + "_BrickSelect_Horizontal"));
							}
							if(inputEx.GetButtonDown(inputString + "_Undo"))
							{
								if(!S_BrickHolder.instance().AreBricksMoving())
								{
									brickManagerScript.UndoFromButton();
								}
							}
							// Select picks up the highlighted button's brick, or the first
							// button's when none is highlighted. It centres the cursor and waits a
							// frame first, and does nothing when there are no buttons.
							if(selectButtonDown)
							{
								if(brickManagerScript.brickButtons.Count > 0
									&& !brickManagerScript.IsBrickInHand())
								{
									ChangeInputType(InputType.Keyboard);
									cursorManager.MoveCursorToScreenPos(new Vector2(Screen.width / 2f, Screen.height / 2f));
									yield return StartCoroutine(WaitForFrame());
									if(brickManagerScript.p_highlightedBrickBtn)
									{
										brickManagerScript.p_highlightedBrickBtn.PickUpBrick();
									}
									else
									{
										brickManagerScript.brickButtons[0].PickUpBrick();
									}
									yield return StartCoroutine(WaitUnilButtonUpOrInterval(inputString + "_Select"));
								}
							}
						}
					}
					else
					{
						isBrickInHand = false;
						oldIsBrickInHand = false;

						// In Mouse mode with no brick, move mode is left through ChangeMoveMode. A
						// BrickSelect X or BrickMove Y push beyond the dead zone switches the type
						// to Keyboard.
						if(brickManagerScript.GetMoveMode())
						{
							brickManagerScript.ChangeMoveMode();
						}

						if(Mathf.Abs(brickSelectAxis_X) > buttonDeadZone || Mathf.Abs(brickMoveAxis_Y) > buttonDeadZone)
						{
							ChangeInputType(InputType.Keyboard);
						}

						if(inputEx.GetButtonDown(inputString + "_Undo"))
						{
							brickManagerScript.UndoFromButton();
						}

						// Select here switches to Keyboard even when there is nothing to pick up.
						// The pick-up itself matches the keyboard branch above.
						if(selectButtonDown)
						{
							ChangeInputType(InputType.Keyboard);

							if(brickManagerScript.brickButtons.Count > 0)
							{
								if(!brickManagerScript.IsBrickInHand())
								{
									cursorManager.MoveCursorToScreenPos(new Vector2(Screen.width / 2f, Screen.height / 2f));

									yield return StartCoroutine(WaitForFrame());
									if(brickManagerScript.p_highlightedBrickBtn)
									{
										brickManagerScript.p_highlightedBrickBtn.PickUpBrick();
									}
									else
									{
										brickManagerScript.brickButtons[0].PickUpBrick();
									}

									yield return StartCoroutine(WaitUnilButtonUpOrInterval(inputString + "_Select"));
								}
							}
						}
					}

					if(inputEx.GetButtonDown(inputString + "_Release"))
					{
						brickManagerScript.PlayOrSpeedButtonPressed();
						brickManagerScript.ManageSpeedToggleState();
					}

					// ModeChange cycles the modes. Destroy goes to move, and move goes to none.
					// From none, it goes to destroy while GetDestroyTimes() is above 0, and to
					// move otherwise. With destroy uses left, the cycle is none, destroy, move,
					// none.
					if(inputEx.GetButtonDown(inputString + "_ModeChange"))
					{
						ChangeInputType(InputType.Keyboard);

						if(brickManagerScript.GetDestroyMode())
						{
							brickManagerScript.DisableDestroyMode();
							brickManagerScript.ChangeMoveMode();
						}
						else if(brickManagerScript.GetMoveMode())
						{
							brickManagerScript.DisableMoveMode();
						}
						else if(brickManagerScript.GetDestroyTimes() > 0)
						{
							brickManagerScript.ChangeDestroyMode(true);
						}
						else
						{
							
							brickManagerScript.ChangeMoveMode();
						}
					}
					
					// Button camera scrolling applies only when GetArrayWidth() is above 15. A map
					// axis beyond 0.1 moves the camera, with a negative value passing true. In
					// every other case movingWithButtons is cleared.
					S_Camera_Drag dragCameraScript = S_Camera_Drag.instance();
					if(brickManagerScript.GetArrayWidth() > 15)
					{
						if(Mathf.Abs(mapAxis) > 0.1f)
						{
							if(mapAxis < 0)
							{
								dragCameraScript.MoveCameraWithButtons(true);
							}
							else
							{
								dragCameraScript.MoveCameraWithButtons(false);
							}
						}
						else
						{
							dragCameraScript.movingWithButtons = false;
						}
					}
					else
					{
						dragCameraScript.movingWithButtons = false;
					}
				}

				// For Repeat and Escape, inputEx.ResetInputAxes runs and a frame passes before the
				// action. Afterwards the loop waits for that button's release or for interval.
				if(inputEx.GetButtonDown(inputString + "_Repeat"))
				{
					inputEx.ResetInputAxes();

					yield return StartCoroutine(WaitForFrame());

					brickManagerScript.RepeatLevelFromButton();

					yield return StartCoroutine(WaitUnilAxisUpOrInterval(inputString + "_Repeat"));
				}
				if(inputEx.GetButtonDown(inputString + "_Escape"))
				{
					inputEx.ResetInputAxes();

					yield return StartCoroutine(WaitForFrame());

					brickManagerScript.ShowPauseMenu();

					yield return StartCoroutine(WaitUnilAxisUpOrInterval(inputString + "_Escape"));
				} 
			}
			yield return StartCoroutine(WaitForFrame());
		}
	}

	/// <summary>
	/// Select triggers StartPickUpCoroutine on p_newFeaturePresenter through SendMessage, if a
	/// brick manager exists. It then blocks input for 0.5 s, and the block applies even when there
	/// is no manager.
	/// </summary>
	IEnumerator UpdateButtonsBrickPresenter()
	{
		string inputString = GetInputString();

		while(resetUpdate == false)
		{
			if(inputBlocked == false)
			{
				if(inputEx.GetButtonDown(inputString + "_Select"))
				{
					if(S_Brick_Manager.instance() != null)
					{
						S_Brick_Manager.instance().p_newFeaturePresenter.SendMessage("StartPickUpCoroutine");
					}

					inputBlocked = true;
					Invoke("EnableInput", 0.5f);
				}
			}

			yield return StartCoroutine(WaitForFrame());
		}
	}

	/// <summary>
	/// Level editor loop for stick and keyboard. It waits one fixed frame before fetching the
	/// editor singletons. A stick push above 0.2 moves the cursor. A held brick follows the cursor
	/// while the type is not Mouse. Each pass also feeds element insertion, the camera and dropdown
	/// menus. inputToUpdate and the prefix are fixed when the loop starts.
	/// </summary>
	IEnumerator UpdateButtonsInLevelEditor()
	{
		float brickMoveAxis_X = 0;
		float brickMoveAxis_Y = 0;
		float mapAxisX = 0;
		float mapAxisY = 0;

		yield return StartCoroutine(WaitForFixedFrame());

		S_LevelEditor levelEditorScript = S_LevelEditor.instance();
		S_Brick_ManagerEditor brickManagerEditor = S_Brick_ManagerEditor.instance();

		cursorManager.ShowCursor();

		string inputString = GetInputString();

		InputType inputToUpdate = currentInputType;
		if(currentInputType == InputType.Mouse)
		{
			inputToUpdate = InputType.Keyboard;
		}

		bool brickInHand = false;
		bool oldBrickInHand = false;
		float cursorXSpeed =  3.5f * Screen.width / S_GUIManager.instance().basicWidth;
		float cursorYSpeed = 3.5f * Screen.height / S_GUIManager.instance().basicHeight;
		bool selectButtonDown = false;
		bool selectButtonHold = false;
		bool selectButtonUp = false;
		bool rotate1ButtonDown = false;
		bool rotate2ButtonDown = false;
		bool destroyButtonDown = false;
		bool destroyButtonHold = false;
		bool destroyButtonUp = false;
		string selectString = inputString + "_Select";
		string destroyEditorString = inputString + "_DestroyLE";

		while(resetUpdate == false)
		{
			brickMoveAxis_X = inputEx.GetAxis(inputString + "_BrickMove_Horizontal");
			brickMoveAxis_Y = inputEx.GetAxis(inputString + "_BrickMove_Vertical");
			mapAxisX = inputEx.GetAxis(inputString + "_MapMove_Horizontal");
			mapAxisY = inputEx.GetAxis(inputString + "_MapMove_Vertical");
			
			selectButtonDown = inputEx.GetButtonDown(selectString);
			selectButtonHold = inputEx.GetButton(selectString);
			selectButtonUp = inputEx.GetButtonUp(selectString);
			rotate1ButtonDown = inputEx.GetButtonDown(inputString + "_Rotate");
			rotate2ButtonDown = inputEx.GetButtonDown(inputString + "_Rotate2");
			
			destroyButtonDown = inputEx.GetButtonDown(destroyEditorString);
			destroyButtonHold = inputEx.GetButton(destroyEditorString);
			destroyButtonUp = inputEx.GetButtonUp(destroyEditorString);

			if(Mathf.Abs(brickMoveAxis_X) > 0.2f || Mathf.Abs(brickMoveAxis_Y) > 0.2f)
			{
				ChangeInputType(InputType.Keyboard, false);
				cursorManager.CursorMoved = true;
				cursorManager.MoveCursor(cursorXSpeed * (brickMoveAxis_X),
					cursorYSpeed * (brickMoveAxis_Y));
			}

			// The first frame with a brick passes true and later frames pass false, the same edge
			// detection as in the game loop.
			if(brickManagerEditor.IsBrickInHand() == true && currentInputType != InputType.Mouse)
            {
				brickInHand = true;

				if(brickInHand != oldBrickInHand)
				{
					brickManagerEditor.BrickInHandScript.Update_FollowCursorEditor(this, cursorManager, true, inputToUpdate, selectButtonDown, rotate1ButtonDown, rotate2ButtonDown);
				}
				else
				{
					brickManagerEditor.BrickInHandScript.Update_FollowCursorEditor(this, cursorManager, false, inputToUpdate, selectButtonDown, rotate1ButtonDown, rotate2ButtonDown);
				}

				
				oldBrickInHand = true;
            }
			else
			{
				brickInHand = false;
				oldBrickInHand = false;
			}

			// MenuBack clears the input axes before the quit-to-menu window is presented.
			if(inputEx.GetButtonDown(inputString + "_MenuBack"))
			{
				inputEx.ResetInputAxes();

				levelEditorScript.PresentQuitToMenuWindow();
			}

			if(selectButtonDown)
			{
				ChangeInputType(InputType.Keyboard, false);
			}

			// CursorGhostUpdate runs on every pass, whether or not a brick is held, with the
			// editor destroy button's state.
			levelEditorScript.CursorGhostUpdate(this, inputToUpdate, destroyButtonDown, destroyButtonHold, destroyButtonUp);

			if(levelEditorScript.currentMovableObject == null)
			{
				if(levelEditorScript.CanInteract())
				{
					// Insertion always passes Keyboard here. UpdateMouseInLevelEditor makes the
					// Mouse call, so in Mouse or Keyboard mode both calls happen each frame.
					brickManagerEditor.InsertNewElements(S_InputManager.InputType.Keyboard, selectButtonDown, selectButtonHold, selectButtonUp);
				}
			} 
			else
			{
				if(currentInputType != InputType.Mouse)
				{
					levelEditorScript.currentMovableObject.FollowCursor(inputToUpdate, levelEditorScript, selectButtonDown, destroyButtonDown);
				}
			}

			// The camera updates only when a map axis is non-zero or FocusLE is pressed. The call
			// reads the axes again by name through GetInputString().
			if(Mathf.Abs(mapAxisX) > 0 || Mathf.Abs(mapAxisY) > 0 || inputEx.GetButtonDown(GetInputString() + "_FocusLE"))
			{
				brickManagerEditor.CameraUpdate(cursorManager, inputEx.GetAxis(GetInputString() + "_MapMove_Horizontal"),
					inputEx.GetAxis(GetInputString() + "_MapMove_Vertical"), inputEx.GetButtonDown(GetInputString() + "_FocusLE")
					);
			}

			if(selectButtonDown)
			{
				// Every S_EditorDropdownMenu is searched for on each press, so menus created at
				// any time receive it. FindObjectsOfType returns only active objects.
				S_EditorDropdownMenu[] dropDownMenus = FindObjectsOfType(typeof(S_EditorDropdownMenu)) as S_EditorDropdownMenu[];
				foreach(var menu in dropDownMenus)
				{
					menu.SelectPressed();
				}
			}

			if(destroyButtonDown)
			{
				S_EditorDropdownMenu[] dropDownMenus = FindObjectsOfType(typeof(S_EditorDropdownMenu)) as S_EditorDropdownMenu[];
				foreach(var menu in dropDownMenus)
				{
					menu.DestroyLEPressed();
				}
			}

			yield return StartCoroutine(WaitForFrame());
		}
	}

	/// <summary>
	/// Mouse counterpart of the editor loop. After the fixed-frame wait, it re-applies Mouse if
	/// Mouse is current, which refreshes actionAxis and shows the cursor. Mouse movement places the
	/// cursor and switches to Mouse. Brick following and movable objects are handled only in Mouse
	/// mode. Ghost updates, insertion and CameraUpdate_Mouse run on every pass with Mouse passed.
	/// </summary>
	IEnumerator UpdateMouseInLevelEditor()
	{
		yield return StartCoroutine(WaitForFixedFrame());

		S_LevelEditor levelEditorScript = S_LevelEditor.instance();
		S_Brick_ManagerEditor brickManagerEditor = S_Brick_ManagerEditor.instance();

		if(currentInputType == InputType.Mouse)
		{
			ChangeInputType(InputType.Mouse);
		}

		bool brickInHand = false;
		bool oldBrickInHand = false;
		bool selectButtonDown = false;
		bool selectButtonHold = false;
		bool selectButtonUp = false;
		bool rotate1ButtonDown = false;
		bool rotate2ButtonDown = false;
		bool destroyButtonDown = false;
		bool destroyButtonHold = false;
		bool destroyButtonUp = false;

		while(resetUpdate == false)
		{
			selectButtonDown = inputEx.GetButtonDown("Mouse_Select");
			selectButtonHold = inputEx.GetButton("Mouse_Select");
			selectButtonUp = inputEx.GetButtonUp("Mouse_Select");
			rotate1ButtonDown = inputEx.GetButtonDown("Mouse_Rotate");
			rotate2ButtonDown = inputEx.GetButtonDown("Mouse_Rotate2");
			
			destroyButtonDown = inputEx.GetButtonDown("Mouse_DestroyLE");
			destroyButtonHold = inputEx.GetButton("Mouse_DestroyLE");
			destroyButtonUp = inputEx.GetButtonUp("Mouse_DestroyLE");

			if(!Mathf.Approximately(inputEx.GetAxis("Mouse X"), 0) || !Mathf.Approximately(inputEx.GetAxis("Mouse Y"), 0))
			{
				cursorTransform.position = cursorCamera.ScreenToWorldPoint(Input.mousePosition) + Vector3.forward;

				cursorManager.CursorMoved = true;

				ChangeInputType(InputType.Mouse);
			}
			else
			{
				cursorManager.CursorMoved = false;
			}

			if(brickManagerEditor.IsBrickInHand() == true && currentInputType == InputType.Mouse)
            {
				brickInHand = true;

				if(brickInHand != oldBrickInHand)
				{
					brickManagerEditor.BrickInHandScript.Update_FollowCursorEditor(this, cursorManager, true, InputType.Mouse, selectButtonDown, rotate1ButtonDown, rotate2ButtonDown);
				}
				else
				{
					brickManagerEditor.BrickInHandScript.Update_FollowCursorEditor(this, cursorManager, false, InputType.Mouse, selectButtonDown, rotate1ButtonDown, rotate2ButtonDown);
				}

				
				oldBrickInHand = true;
            }
			else
			{
				brickInHand = false;
				oldBrickInHand = false;
			}

			levelEditorScript.CursorGhostUpdate(this, InputType.Mouse, destroyButtonDown, destroyButtonHold, destroyButtonUp);
			
			if(levelEditorScript.currentMovableObject == null)
			{
				if(levelEditorScript.CanInteract())
				{
					brickManagerEditor.InsertNewElements(S_InputManager.InputType.Mouse, selectButtonDown, selectButtonHold, selectButtonUp);
				}
			} 
			else
			{
				if(currentInputType == InputType.Mouse)
				{
					levelEditorScript.currentMovableObject.FollowCursor(InputType.Mouse, levelEditorScript, selectButtonDown, destroyButtonDown);
				}
			}

			// The camera receives the move-camera button's down and held state and the scroll
			// wheel value on every pass.
			brickManagerEditor.CameraUpdate_Mouse(cursorManager, inputEx.GetButtonDown("Mouse_MoveCameraLE"),
				inputEx.GetButton("Mouse_MoveCameraLE"), inputEx.GetAxis("Mouse ScrollWheel"));


			if(selectButtonDown)
			{
				S_EditorDropdownMenu[] dropDownMenus = FindObjectsOfType(typeof(S_EditorDropdownMenu)) as S_EditorDropdownMenu[];
				foreach(var menu in dropDownMenus)
				{
					menu.SelectPressed();
				}
			}

			if(destroyButtonDown)
			{
				S_EditorDropdownMenu[] dropDownMenus = FindObjectsOfType(typeof(S_EditorDropdownMenu)) as S_EditorDropdownMenu[];
				foreach(var menu in dropDownMenus)
				{
					menu.DestroyLEPressed();
				}
			}

			yield return StartCoroutine(WaitForFrame());
		}
	}

	/// <summary>
	/// Navigation inside editor modal windows, with the same dead-zone stepping and gamepad axis
	/// choice as the menu loop but no inputBlocked check. The cursor is hidden at the start unless
	/// the type is Mouse. MenuBack clears the axes and dismisses the windows.
	/// </summary>
	IEnumerator UpdateButtonsInLevelEditorModalWindows()
	{
		float horizontalAxisValue = 0;
		float verticalAxisValue = 0;
		float horizontalAxisValue2 = 0;
		float verticalAxisValue2 = 0;

		if(currentInputType != InputType.Mouse)
		{
			cursorManager.HideCursor();
		}

		string inputString = GetInputString();
		string horizontalAxisString = string.Empty;
		string verticalAxisString = string.Empty;

		while(resetUpdate == false)
		{
			horizontalAxisString = inputString + "_MenuMove_Horizontal";
			verticalAxisString = inputString + "_MenuMove_Vertical";

			horizontalAxisValue = inputEx.GetAxis(horizontalAxisString);
			verticalAxisValue = inputEx.GetAxis(verticalAxisString);

			if(currentInputType != InputType.Mouse && currentInputType != InputType.Keyboard)
			{
				horizontalAxisValue2 = inputEx.GetAxis(inputString + "_BrickSelect_Horizontal");
				verticalAxisValue2 = inputEx.GetAxis(inputString + "_BrickSelect_Vertical");
				if(Mathf.Abs(horizontalAxisValue2) > Mathf.Abs(horizontalAxisValue))
				{
					horizontalAxisValue = horizontalAxisValue2;
					horizontalAxisString = inputString + "_BrickSelect_Horizontal";
				}
				if(Mathf.Abs(verticalAxisValue2) > Mathf.Abs(verticalAxisValue))
				{
					verticalAxisValue = verticalAxisValue2;
					verticalAxisString = inputString + "_BrickSelect_Vertical";
				}
			}

			if(horizontalAxisValue > buttonDeadZone)
			{
				ChangeInputType(InputType.Keyboard);
				GoToNextUiElement(S_ButtonMapping.MappingMovement.RIGHT);
				yield return StartCoroutine(WaitUnilAxisUpOrInterval(horizontalAxisString));
			}
			else if(horizontalAxisValue < -buttonDeadZone)
			{
				ChangeInputType(InputType.Keyboard);
				GoToNextUiElement(S_ButtonMapping.MappingMovement.LEFT);
				yield return StartCoroutine(WaitUnilAxisUpOrInterval(horizontalAxisString));
			}
			
			if(verticalAxisValue > buttonDeadZone)
			{
				ChangeInputType(InputType.Keyboard);
				GoToNextUiElement(S_ButtonMapping.MappingMovement.UP);
				yield return StartCoroutine(WaitUnilAxisUpOrInterval(verticalAxisString));
			}
			else if(verticalAxisValue < -buttonDeadZone)
			{
				ChangeInputType(InputType.Keyboard);
				GoToNextUiElement(S_ButtonMapping.MappingMovement.DOWN);
				yield return StartCoroutine(WaitUnilAxisUpOrInterval(verticalAxisString));
			}

			if(inputEx.GetButtonDown(inputString + "_MenuBack"))
			{
				inputEx.ResetInputAxes();

				S_LevelEditor.instance().DismissModalWindows();
			}

			yield return StartCoroutine(WaitForFrame());
		}
	}

	/// <summary>
	/// Save window navigation. It needs currentMapping to be an S_ButtonMappingTextField: the
	/// as-cast runs once, and the text field is read on every pass. Before navigation, each pass
	/// gives the mapping's current text field to UIManager as FocusObject, or clears FocusObject
	/// when there is none.
	/// </summary>
	IEnumerator UpdateButtonsInLevelEditorSaveWindow()
	{
		float horizontalAxisValue = 0;
		float verticalAxisValue = 0;
		float horizontalAxisValue2 = 0;
		float verticalAxisValue2 = 0;

		// Re-applies Keyboard when Keyboard is current, which hides the cursor. Mouse is left
		// unchanged.
		if(currentInputType == InputType.Keyboard)
		{
			ChangeInputType(InputType.Keyboard);
		}

		string inputString = GetInputString();
		var textFieldMapping = currentMapping as S_ButtonMappingTextField;
		string horizontalAxisString = string.Empty;
		string verticalAxisString = string.Empty;

		while(resetUpdate == false)
		{
			horizontalAxisString = inputString + "_MenuMove_Horizontal";
			verticalAxisString = inputString + "_MenuMove_Vertical";

			horizontalAxisValue = inputEx.GetAxis(horizontalAxisString);
			verticalAxisValue = inputEx.GetAxis(verticalAxisString);

			if(currentInputType != InputType.Mouse && currentInputType != InputType.Keyboard)
			{
				horizontalAxisValue2 = inputEx.GetAxis(inputString + "_BrickSelect_Horizontal");
				verticalAxisValue2 = inputEx.GetAxis(inputString + "_BrickSelect_Vertical");
				if(Mathf.Abs(horizontalAxisValue2) > Mathf.Abs(horizontalAxisValue))
				{
					horizontalAxisValue = horizontalAxisValue2;
					horizontalAxisString = inputString + "_BrickSelect_Horizontal";
				}
				if(Mathf.Abs(verticalAxisValue2) > Mathf.Abs(verticalAxisValue))
				{
					verticalAxisValue = verticalAxisValue2;
					verticalAxisString = inputString + "_BrickSelect_Vertical";
				}
			}
			
			if(textFieldMapping.currentTextField != null)
			{
				UIManager.instance.FocusObject = textFieldMapping.currentTextField;
			}
			else
			{
				UIManager.instance.FocusObject = null;
			}

			if(horizontalAxisValue > buttonDeadZone)
			{
				ChangeInputType(InputType.Keyboard);
				GoToNextUiElement(S_ButtonMapping.MappingMovement.RIGHT);
				yield return StartCoroutine(WaitUnilAxisUpOrInterval(horizontalAxisString));
			}
			else if(horizontalAxisValue < -buttonDeadZone)
			{
				ChangeInputType(InputType.Keyboard);
				GoToNextUiElement(S_ButtonMapping.MappingMovement.LEFT);
				yield return StartCoroutine(WaitUnilAxisUpOrInterval(horizontalAxisString));
			}

			if(verticalAxisValue > buttonDeadZone)
			{
				ChangeInputType(InputType.Keyboard);
				GoToNextUiElement(S_ButtonMapping.MappingMovement.UP);
				yield return StartCoroutine(WaitUnilAxisUpOrInterval(verticalAxisString));
			}
			else if(verticalAxisValue < -buttonDeadZone)
			{
				ChangeInputType(InputType.Keyboard);
				GoToNextUiElement(S_ButtonMapping.MappingMovement.DOWN);
				yield return StartCoroutine(WaitUnilAxisUpOrInterval(verticalAxisString));
			}
			
			if(inputEx.GetButtonDown(inputString + "_MenuBack"))
			{
				inputEx.ResetInputAxes();

				S_LevelEditor.instance().DismissModalWindows();
			}

			yield return StartCoroutine(WaitForFrame());
		}
	}

	/// <summary>
	/// Horizontal-only navigation for in-game panels and the blueprint screen. After the dead-zone
	/// test, the sign of the winning axis picks RIGHT or LEFT.
	/// </summary>
	IEnumerator UpdateButtonsInIngameGUI()
	{
		float horizontalAxis1 = 0;
		float horizontalAxis2 = 0;
		string inputString = GetInputString();
		string horizontalAxisString = string.Empty;

		while(resetUpdate == false)
		{
			horizontalAxisString = inputString + "_MenuMove_Horizontal";
			horizontalAxis2 = inputEx.GetAxis(horizontalAxisString);

			if(currentInputType != InputType.Mouse && currentInputType != InputType.Keyboard)
			{
				horizontalAxis1 = inputEx.GetAxis(inputString + "_BrickSelect_Horizontal");
				if(Mathf.Abs(horizontalAxis1) > Mathf.Abs(horizontalAxis2))
				{
					horizontalAxis2 = horizontalAxis1;
					horizontalAxisString = inputString + "_BrickSelect_Horizontal";
				}
			}
			
			if(Mathf.Abs(horizontalAxis2) > buttonDeadZone)
			{
				if(horizontalAxis2 > buttonDeadZone)
				{
					ChangeInputType(InputType.Keyboard);
					GoToNextUiElement(S_ButtonMapping.MappingMovement.RIGHT);
					yield return StartCoroutine(WaitUnilAxisUpOrInterval(horizontalAxisString));
				}
				else
				{
					ChangeInputType(InputType.Keyboard);
					GoToNextUiElement(S_ButtonMapping.MappingMovement.LEFT);
					yield return StartCoroutine(WaitUnilAxisUpOrInterval(horizontalAxisString));
				}
			}

			yield return StartCoroutine(WaitForFrame());
		}
	}

	/// <summary>
	/// Pause menu navigation with raw axes and raw waits, resuming with yield return null rather
	/// than WaitForFrame. Raw keyboard axes give -1, 0 or 1 with no smoothing, so a key press steps
	/// on its first frame.
	/// </summary>
	IEnumerator UpdateButtonsInGamePause()
	{
		float horizontalAxis2 = 0;
		float verticalAxis2 = 0;
		float horizontalAxis1 = 0;
		float verticalAxis1 = 0;
		string inputString = GetInputString();
		string horizontalAxisString = string.Empty;
		string verticalAxisString = string.Empty;

		while(resetUpdate == false)
		{
			horizontalAxisString = inputString + "_MenuMove_Horizontal";
			verticalAxisString = inputString + "_MenuMove_Vertical";

			horizontalAxis2 = inputEx.GetAxisRaw(horizontalAxisString);
			verticalAxis2 = inputEx.GetAxisRaw(verticalAxisString);

			if(currentInputType != InputType.Mouse && currentInputType != InputType.Keyboard)
			{
				horizontalAxis1 = inputEx.GetAxisRaw(inputString + "_BrickSelect_Horizontal");
				verticalAxis1 = inputEx.GetAxisRaw(inputString + "_BrickSelect_Vertical");

				if(Mathf.Abs(horizontalAxis1) > Mathf.Abs(horizontalAxis2))
				{
					horizontalAxis2 = horizontalAxis1;
					horizontalAxisString = inputString + "_BrickSelect_Horizontal";
				}

				if(Mathf.Abs(verticalAxis1) > Mathf.Abs(verticalAxis2))
				{
					verticalAxis2 = verticalAxis1;
					verticalAxisString = inputString + "_BrickSelect_Vertical";
				}

				
			}





			if(horizontalAxis2 > buttonDeadZone)
			{
				ChangeInputType(InputType.Keyboard);
				GoToNextUiElement(S_ButtonMapping.MappingMovement.RIGHT);
				yield return StartCoroutine(WaitUnilAxisUpOrInterval(horizontalAxisString, true));
			}
			else if(horizontalAxis2 < -buttonDeadZone)
			{
				ChangeInputType(InputType.Keyboard);
				GoToNextUiElement(S_ButtonMapping.MappingMovement.LEFT);
				yield return StartCoroutine(WaitUnilAxisUpOrInterval(horizontalAxisString, true));
			}

			if(verticalAxis2 > buttonDeadZone)
			{
				ChangeInputType(InputType.Keyboard);
				GoToNextUiElement(S_ButtonMapping.MappingMovement.UP);
				yield return StartCoroutine(WaitUnilAxisUpOrInterval(verticalAxisString, true));
			}
			else if(verticalAxis2 < -buttonDeadZone)
			{
				ChangeInputType(InputType.Keyboard);
				GoToNextUiElement(S_ButtonMapping.MappingMovement.DOWN);
				yield return StartCoroutine(WaitUnilAxisUpOrInterval(verticalAxisString, true));
			}

			// Escape clears the axes and waits one frame before hiding the pause menu.
			if(inputEx.GetButtonDown(inputString + "_Escape"))
			{
                inputEx.ResetInputAxes();
                yield return null;
				S_Brick_Manager.instance().HidePauseMenu();
			}

			yield return null;
		}
	}

	/// <summary>
	/// Pause options loop: raw axes as in the pause loop, plus slider control. While
	/// InputOverridingSlider is set, horizontal input changes the slider by 0.02 times the axis on
	/// each pass. For example, a full push of 1.0 moves it from 0 to 1 in 50 passes. The cursor
	/// stays on the current element, and vertical input still navigates. Back fires on GetButtonUp,
	/// that is on release.
	/// </summary>
	IEnumerator UpdateButtonsInGameOptions()
	{
		float horizontalAxis2 = 0;
		float verticalAxis2 = 0;
		float horizontalAxis1 = 0;
		float verticalAxis1 = 0;
		string inputString = GetInputString();
		string horizontalAxisString = string.Empty;
		string verticalAxisString = string.Empty;

		while(resetUpdate == false)
		{
			horizontalAxisString = inputString + "_MenuMove_Horizontal";
			verticalAxisString = inputString + "_MenuMove_Vertical";

			horizontalAxis2 = inputEx.GetAxisRaw(horizontalAxisString);
			verticalAxis2 = inputEx.GetAxisRaw(verticalAxisString);
			
			if(currentInputType != InputType.Mouse && currentInputType != InputType.Keyboard)
			{
				horizontalAxis1 = inputEx.GetAxisRaw(inputString + "_BrickSelect_Horizontal");
				verticalAxis1 = inputEx.GetAxisRaw(inputString + "_BrickSelect_Vertical");
				
				if(Mathf.Abs(horizontalAxis1) > Mathf.Abs(horizontalAxis2))
				{
					horizontalAxis2 = horizontalAxis1;
					horizontalAxisString = inputString + "_BrickSelect_Horizontal";
				}
				
				if(Mathf.Abs(verticalAxis1) > Mathf.Abs(verticalAxis2))
				{
					verticalAxis2 = verticalAxis1;
					verticalAxisString = inputString + "_BrickSelect_Vertical";
				}
			}
			




			if(inputOverridingSlider != null)
			{
				ChangeInputType(InputType.Keyboard);
				inputOverridingSlider.Value = inputOverridingSlider.Value + (0.02f * horizontalAxis2);
				cursorManager.GoToPosition(currentMapping.GetCurrentUiElementPosition(), false);
			}
			else if(horizontalAxis2 > buttonDeadZone)
			{
				ChangeInputType(InputType.Keyboard);
				GoToNextUiElement(S_ButtonMapping.MappingMovement.RIGHT);
				yield return StartCoroutine(WaitUnilAxisUpOrInterval(horizontalAxisString, true));
			}
			else if(horizontalAxis2 < -buttonDeadZone)
			{
				ChangeInputType(InputType.Keyboard);
				GoToNextUiElement(S_ButtonMapping.MappingMovement.LEFT);
				yield return StartCoroutine(WaitUnilAxisUpOrInterval(horizontalAxisString, true));
			}

			if(verticalAxis2 > buttonDeadZone)
			{
				ChangeInputType(InputType.Keyboard);
				GoToNextUiElement(S_ButtonMapping.MappingMovement.UP);
				yield return StartCoroutine(WaitUnilAxisUpOrInterval(verticalAxisString, true));
			}
			else if(verticalAxis2 < -buttonDeadZone)
			{
				ChangeInputType(InputType.Keyboard);
				GoToNextUiElement(S_ButtonMapping.MappingMovement.DOWN);
				yield return StartCoroutine(WaitUnilAxisUpOrInterval(verticalAxisString, true));
			}
			
			if(inputEx.GetButtonUp(inputString + "_MenuBack"))
			{
				inputEx.ResetInputAxes();

				S_Brick_Manager.instance().HideOptionsFromButton();
			}

			yield return null;
		}
	}

	/// <summary>
	/// Main options loop with smoothed axes and the same slider override. Its steps do not call
	/// ChangeInputType, so navigating leaves the type and cursor visibility unchanged. MenuBack
	/// returns to the main menu.
	/// </summary>
	IEnumerator UpdateButtonsInOptions()
	{
		float horizontalAxis2 = 0;
		float verticalAxis2 = 0;
		float horizontalAxis1 = 0;
		float verticalAxis1 = 0;
		string inputString = GetInputString();
		string horizontalAxisString = string.Empty;
		string verticalAxisString = string.Empty;

		while(resetUpdate == false)
		{
			horizontalAxisString = inputString + "_MenuMove_Horizontal";
			verticalAxisString = inputString + "_MenuMove_Vertical";

			horizontalAxis2 = inputEx.GetAxis(horizontalAxisString);
			verticalAxis2 = inputEx.GetAxis(verticalAxisString);
			
			if(currentInputType != InputType.Mouse && currentInputType != InputType.Keyboard)
			{
				horizontalAxis1 = inputEx.GetAxis(inputString + "_BrickSelect_Horizontal");
				verticalAxis1 = inputEx.GetAxis(inputString + "_BrickSelect_Vertical");
				
				if(Mathf.Abs(horizontalAxis1) > Mathf.Abs(horizontalAxis2))
				{
					horizontalAxis2 = horizontalAxis1;
					horizontalAxisString = inputString + "_BrickSelect_Horizontal";
				}
				
				if(Mathf.Abs(verticalAxis1) > Mathf.Abs(verticalAxis2))
				{
					verticalAxis2 = verticalAxis1;
					verticalAxisString = inputString + "_BrickSelect_Vertical";
				}
			}

			if(inputOverridingSlider != null)
			{
				ChangeInputType(InputType.Keyboard);
				inputOverridingSlider.Value = inputOverridingSlider.Value + (0.02f * horizontalAxis2);
				cursorManager.GoToPosition(currentMapping.GetCurrentUiElementPosition(), false);
			}
			else if(horizontalAxis2 > buttonDeadZone)
			{
				GoToNextUiElement(S_ButtonMapping.MappingMovement.RIGHT);
				yield return StartCoroutine(WaitUnilAxisUpOrInterval(horizontalAxisString));
			}
			else if(horizontalAxis2 < -buttonDeadZone)
			{
				GoToNextUiElement(S_ButtonMapping.MappingMovement.LEFT);
				yield return StartCoroutine(WaitUnilAxisUpOrInterval(horizontalAxisString));
			}

			if(verticalAxis2 > buttonDeadZone)
			{
				GoToNextUiElement(S_ButtonMapping.MappingMovement.UP);
				yield return StartCoroutine(WaitUnilAxisUpOrInterval(verticalAxisString));
			}
			else if(verticalAxis2 < -buttonDeadZone)
			{
				GoToNextUiElement(S_ButtonMapping.MappingMovement.DOWN);
				yield return StartCoroutine(WaitUnilAxisUpOrInterval(verticalAxisString));
			}
			
			if(inputEx.GetButtonDown(inputString + "_MenuBack"))
			{
				S_MainMenu.instance().GoToMainMenuFromOptions();
			}

			yield return StartCoroutine(WaitForFrame());
		}
	}

	/// <summary>
	/// World map loop. Horizontal steps act only when the current world has spawned cogs. A step
	/// with no neighbour changes world. Right moves on only when exactly 20 levels of the world are
	/// finished in Puzzle mode, first clearing pointerOver on the cog at index 19. Left always goes
	/// back, first clearing it on cog 0. MapRight and MapLeft change world directly.
	/// </summary>
	IEnumerator UpdateButtonsOnMap()
	{
		float horizontalAxisValue = 0;
		float horizontalAxisValue2 = 0;
		S_MapManager mapManager = S_MapManager.instance();

		string inputString = GetInputString();
		string horizontalAxisString = string.Empty;

		while(resetUpdate == false)
		{
			horizontalAxisString = inputString + "_MenuMove_Horizontal";

			horizontalAxisValue = inputEx.GetAxis(horizontalAxisString);

			if(currentInputType != InputType.Mouse && currentInputType != InputType.Keyboard)
			{
				horizontalAxisValue2 = inputEx.GetAxis(inputString + "_BrickSelect_Horizontal");
				if(Mathf.Abs(horizontalAxisValue2) > Mathf.Abs(horizontalAxisValue))
				{
					horizontalAxisValue = horizontalAxisValue2;
					horizontalAxisString = inputString + "_BrickSelect_Horizontal";
				}
			}

			if(mapManager.worldMaps[mapManager.currentWorldIndex].spawnedCogs.Count > 0)
            {
				if(horizontalAxisValue > buttonDeadZone)
				{
					ChangeInputType(InputType.Keyboard);
					if(!GoToNextUiElement(S_ButtonMapping.MappingMovement.RIGHT, true))
                    {
						if(S_SaveManager.instance.GetFinishedLevelsInWorldNumber(mapManager.currentWorldIndex, S_Brick_Manager.GameMode.Puzzle) == 20)
						{
							mapManager.worldMaps[mapManager.currentWorldIndex].spawnedCogs[19].pointerOver = false;
							mapManager.NextWorld(true,false);
						}
					}
						
					yield return StartCoroutine(WaitUnilAxisUpOrInterval(horizontalAxisString));
				}
				else if(horizontalAxisValue < -buttonDeadZone)
				{
					ChangeInputType(InputType.Keyboard);
					if(!GoToNextUiElement(S_ButtonMapping.MappingMovement.LEFT, true))
					{
						mapManager.worldMaps[mapManager.currentWorldIndex].spawnedCogs[0].pointerOver = false;
						mapManager.PreviousWorld();
					}
					yield return StartCoroutine(WaitUnilAxisUpOrInterval(horizontalAxisString));
				}
			}
			
			if(inputEx.GetButtonDown(inputString + "_MapRight"))
			{
				ChangeInputType(InputType.Keyboard);
				mapManager.NextWorld(true, true);
				yield return StartCoroutine(WaitUnilAxisUpOrInterval(inputString + "_MapRight"));
			}
			else if(inputEx.GetButtonDown(inputString + "_MapLeft"))
			{
				ChangeInputType(InputType.Keyboard);
				mapManager.PreviousWorld();
				yield return StartCoroutine(WaitUnilAxisUpOrInterval(inputString + "_MapLeft"));
			}
			
			
			if(inputEx.GetButtonDown(inputString + "_MenuBack"))
			{
				// MenuBack calls ReturnToMainMenu. The loop itself continues until RestartUpdate
				// replaces it.
				mapManager.ReturnToMainMenu();
			}
			
			// Editor-only: holding L and Space spawns every level of the current world, on each
			// pass while both are held.
			if(Application.isEditor)
			{ 
				if(Input.GetKey(KeyCode.L) && Input.GetKey(KeyCode.Space))
				{
					mapManager.worldMaps[mapManager.currentWorldIndex].SpawnAllLevels();
				}
			}

			yield return StartCoroutine(WaitForFrame());
		}
    }

	/// <summary>
	/// Holds the caller after a step until the axis drops into the dead zone or interval seconds
	/// pass. Elapsed time grows by deltaTime divided by max(timeScale, 1). At timeScale 2, a real
	/// 0.033 s frame has deltaTime 0.066 and adds 0.033, so the limit stays 0.25 s of real time. At
	/// 0.5 it adds 0.0165, which doubles the real wait. At 0, nothing is added and only a release
	/// ends the wait. At least one frame always passes.
	/// </summary>
	IEnumerator WaitUnilAxisUpOrInterval(string axisName, bool getRawAxis = false)
	{
		float elapsedTime = 0.0f;
		float axisValue = 0;
		bool ifAxisStillPressed = true;

		while(elapsedTime < interval && ifAxisStillPressed)
		{
			elapsedTime += Time.deltaTime / Mathf.Max(Time.timeScale, 1.0f);
			if(getRawAxis)
			{
				axisValue = inputEx.GetAxisRaw(axisName);
			}
			else
			{
				axisValue = inputEx.GetAxis(axisName);
			}

			// Values at or below buttonDeadZone count as released.
			if(Mathf.Abs(axisValue) > buttonDeadZone)
			{
				ifAxisStillPressed = true;
			}
			else
			{
				ifAxisStillPressed = false;
			}
			yield return StartCoroutine(WaitForFrame());
		}
	}

	/// <summary>
	/// Button version of the wait above, with the same timing. It ends on the first frame
	/// inputEx.GetButton reports the button up, or once interval has passed.
	/// </summary>
	IEnumerator WaitUnilButtonUpOrInterval(string buttonName)
	{
		float elapsedTime = 0.0f;
		bool ifAxisStillPressed = true;

		while(elapsedTime < interval && ifAxisStillPressed)
		{
			elapsedTime += Time.deltaTime / Mathf.Max(Time.timeScale, 1.0f);

			if(inputEx.GetButton(buttonName))
			{
				ifAxisStillPressed = true;
			}
			else
			{
				ifAxisStillPressed = false;
			}
			yield return StartCoroutine(WaitForFrame());
		}
	}

	/// <summary>
	/// Installs a new button mapping. A mapping equal to the current one is ignored and the loops
	/// are not restarted; a null argument throws on the Equals call. Otherwise the old mapping is
	/// reset and the type copied. If goToStartPosition is true, the cursor jumps to the start
	/// element and the mapping is notified. RestartUpdate then starts the loops for the new type.
	/// </summary>
	public void SetAndInitMapping(S_ButtonMapping newMapping, bool goToStartPosition = true)
	{
		if(newMapping.Equals(currentMapping))
		{
			return;
		}

		if(currentMapping != null)
		{
			currentMapping.ResetThisButtonMapping();
		}

		currentMapping = newMapping;
		currentMappingType = newMapping.thisMapping;

		if(goToStartPosition)
		{
			cursorManager.GoToPosition(currentMapping.GetStartElementPosition(), false);
			currentMapping.PositionChangedCallback();
		}

		RestartUpdate();
	}

	/// <summary>
	/// Moves the cursor to the neighbour in movementDirection and notifies the mapping. It returns
	/// false and moves nothing when there is no mapping or CheckIfNextUiElementExists returns NO.
	/// The map loop uses that false result to change world.
	/// </summary>
	public bool GoToNextUiElement(S_ButtonMapping.MappingMovement movementDirection, bool projectWorldPos = false)
	{
		if(currentMapping == null)
		{
			return false;
		}

		var neighbourExists = currentMapping.CheckIfNextUiElementExists(movementDirection);

		if(neighbourExists == S_ButtonMapping.NeighbourExists.NO)
		{
			return false;
		}

		cursorManager.GoToPosition(currentMapping.GetNextUiElementPosition(movementDirection, neighbourExists), projectWorldPos);
		currentMapping.PositionChangedCallback();
		return true;
	}
	
	/// <summary>
	/// Unlike ChangeInputType, setting this restarts the loops when the value changes, so they
	/// rebuild their prefix. Setting the same value does nothing.
	/// </summary>
	public InputType CurrentInputType
	{
		get
		{
			return currentInputType;
		}
		set
		{
			InputType _oldInputType = currentInputType;
			currentInputType = value;
			if(currentInputType != _oldInputType)
			{
				RestartUpdate();
			}
		}
	}

	/// <summary>
	/// The options loops read the field on every pass, so a new slider or a null takes effect on
	/// the next pass without a restart.
	/// </summary>
	public UISlider InputOverridingSlider
	{
		get
		{
			return inputOverridingSlider;
		}
		set
		{
			inputOverridingSlider = value;
		}
	}

	/// <summary>
	/// Values are explicit, and Mouse, as 0, is the field default. GetInputString turns the member
	/// names into axis prefixes.
	/// </summary>
	public enum InputType
	{
		Mouse = 0,
		Keyboard = 1,
		Xbox = 2,
		TOUCH = 3,
	}
	
	//================================================================================
}
