/*
 * Runs the level editor screen as a single shared instance. It connects the editor's buttons,
 * panels and modal windows to the brick manager (S_Brick_ManagerEditor) and to S_MouseCraftEditor,
 * which holds the puzzle bricks, arcade types and saved level data. Tool choice goes through
 * SetCurrentEditorStatus, which sets the cursor, the tool toggle buttons and the tile ghost for
 * each status; CursorGhostUpdate gets the remove button's state and erases cells under the cursor.
 * Saving runs as a coroutine that captures and shrinks a screenshot, writes the level and then
 * carries out the action chosen by the window that asked for the save. Awake must run before
 * Start, and Start must run before any method that uses editorScript.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

/// <summary>
/// Holds the editor's UI state: the active tool in currentEditorStatus, the puzzle pairs in
/// bricksPuzzle, and the enabled arcade brick types in brickTypesArcade.
/// </summary>
public class S_LevelEditor : S_Mono
{ 
    /// <summary>
    /// Tells SaveLevelAndCaptureScreen what to do once the level has been written. DISMISS_ALL only
    /// closes the modal windows, and as enum value 0 it is also the starting value of
    /// pendingAction.
    /// </summary>
    public enum ActionToPerformAfterSave
    {
        DISMISS_ALL,
        QUIT_GAME,
        QUIT_TO_MENU,
        PLAY
    }
    /// <summary>
    /// Set to QUIT_TO_MENU or QUIT_GAME by the window that opens that path, and reset to
    /// DISMISS_ALL by any cancel. The save window and the overwrite OK button pass it to the save
    /// coroutine. OnApplicationQuit also uses it as a guard, because a quit request is let through
    /// only while it already holds QUIT_GAME.
    /// </summary>
    private ActionToPerformAfterSave pendingAction;
    // ------------------------------------
    // -- Fields to be assigned in inspector
    // ------------------------------------
    public S_ButtonMapping levelEditorButtonMapping;
    public GameObject tileGhostPrefab;
    /// <summary>
    /// Created from tileGhostPrefab in Start, or again by CursorGhostUpdate if the script reference
    /// is lost. Each cursor update moves it to the position of the grid cell under the cursor.
    /// </summary>
    private Transform tileGhostTransform;
    public Camera workSpaceCamera;
    public Camera backgroundCamera;
    /// <summary>
    /// Each of these is deactivated just before a saved level is loaded for play.
    /// </summary>
    public GameObject[] objectsToHideOnSceneLoad;
    // -----------------------------------
    // -- Exposed Properties
    // -----------------------------------
    [HideInInspector]
    public S_TileGhost tileGhostScript;
	/// <summary>
	/// The cheese or reel being carried. In MOVE status its type decides which toggle button lights
	/// and which obstruction test ControlGhostColor runs. Spawning a new cheese or reel destroys it
	/// first.
	/// </summary>
	public S_MovableObject currentMovableObject;
	public Vector2 currentSelectedArrayIndex;
    // -----------------------------------
    // Editor Brick Manager
    // -----------------------------------
    private S_Brick_ManagerEditor editorScript;
    // -----------------------------------
    // -- Static - singleton
    // -----------------------------------
    private static S_LevelEditor Instance;
    // -----------------------------------
    // -- Unity Events
    // -----------------------------------

    /***************************
     * Awake - editor setup.
     **************************/
    private void Awake()
    {
        // The first editor to wake becomes the shared instance, and a later copy destroys its own
        // GameObject. Unity removes the object only at the end of the frame, so the rest of Awake
        // still runs for that copy.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
		// The puzzle list starts empty on each load. namesArray is taken from the level loader
		// here, and LevelWithNameExists compares names against it.
		this.bricksPuzzle = new List<PUZZLEBRICK_INFO>();
        namesArray = S_LevelLoader.instance().currentCustomLevelsNames;
        // Makes the editor's own button mapping active before any modal window swaps in its own
        // mapping.
        this.levelEditorButtonMapping.SetThisButtonMapping();

        S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.NORMAL);
        S_CursorManager.instance().ShowCursor();

        // Chooses the help text key from the input type: Xbox pads get editorInfo_pad, and every
        // other input type falls to the default branch.
        switch (S_InputManager.instance().CurrentInputType)
        {
            default:
                helpText.localsKey = "editorInfo";
                break;
            case S_InputManager.InputType.Xbox:
                helpText.localsKey = "editorInfo_pad";
                break;
        }
        helpText.useLocals = true;
        helpText.SetLocalizedTextAndResize();
    }

    /***************************
     * Start - editor setup.
     **************************/
    private void Start()
    {
        // Modal windows and the brick type menu start hidden. HideContextTypeMenu also resets
        // lastBrickShapeIndex, so the first brick button press opens its menu.
        HideAllModalWindows();
        this.HideContextTypeMenu();
        // Every later use of editorScript depends on this assignment.
        editorScript = S_Brick_ManagerEditor.instance();
        // If the serialized currentEditorStatus already equals INTERACT, SetCurrentEditorStatus
        // returns without setting the cursor or the buttons. Otherwise it applies the INTERACT
        // setup. Its ControlGhostColor call returns early here, because the ghost is only created
        // on the next line.
        SetCurrentEditorStatus(EditorStatus.INTERACT);
		// The ghost is created here, after the status call. Until this line, ControlGhostColor
		// finds a null tileGhostScript and returns.
		this.tileGhostTransform = (Instantiate(this.tileGhostPrefab) as GameObject).transform;
		tileGhostScript = this.tileGhostTransform.GetComponent<S_TileGhost>();
        // arrayWidthHolder mirrors the grid width. The size buttons step it between 15 and 99.
        arrayWidthHolder = editorScript.GetArrayWidth();

        // An empty name from the loader means a fresh level. The loop below picks the first free
        // name in the order "new level", "new level1", "new level2" and so on. Example: with "new
        // level" and "new level1" already taken, i stops at 2 and the name becomes "new level2".
        levelName = S_LevelLoader.instance().currentLevelName;
        if (levelName.Equals(string.Empty))
        {
            if (LevelWithNameExists("new level"))
            {
                int i = 1;
                while (true)
                {
                    if (LevelWithNameExists("new level" + i.ToString()))
                    {
                        // If names up to "new level1000" are all taken, the editor asks to return to
                        // the menu; while the loader is still busy with this scene the request is
                        // ignored, and the level starts with no name.
                        if (i == 1000)
                        {
                            // something gone wrong
                            if (S_Settings.Instance.graphicEffects)
                            {
                                S_LevelLoader.instance().LoadScene(S_Settings.Instance.menuSceneName, "levelEditor", true);
                            }
                            else
                            {
                                S_LevelLoader.instance().LoadScene(S_Settings.Instance.menuSceneName, "levelEditor_Low", true);

                            }
                            break;
                        }
                        else
                        {
                            i++;
                        }
                    }
                    else
                    {
                        levelName = "new level" + i.ToString();
                        break;
                    }
                }
            }
            else
            {
                levelName = "new level";
            }
        }
        // The starting name is treated as already saved, so the first save under this name does
        // not raise the overwrite window.
        lastLevelSavedName = levelName;
        // Committing the name field runs the same checks as the save button. Focusing the field
        // resets its scale.
        levelNameTextField.SetCommitDelegate(TextFieldCommitDelegate);
        levelNameTextField.SetFocusDelegate(LevelNameFocusDelegate);

        // At the minimum width of 15 the shrink button starts hidden. In the same way, the destroy
        // count's minus button starts hidden when the count is zero.
        if (arrayWidthHolder == 15)
        {
            decreaseLevelSizeButton.SetActive(false);
        }
        if(editorScript.currentDestroyTimes == 0)
        {
            decreaseDestroyQuantityButton.SetActive(false);
        }


        // Whenever the lab panel's forward dismiss transition starts, LabChoosePanelDismissed
        // drops a CHOOSE_BG status back to INTERACT.
        EZTransition trans = labChoosePanel.GetTransition(UIPanelManager.SHOW_MODE.DismissForward);
        trans.AddTransitionStartDelegate(LabChoosePanelDismissed);

        // Each editor camera is registered with the UI manager using its own culling mask. The
        // current length of uiCameras is read again for each call and passed as the last argument.
        UIManager.instance.AddCamera(workSpaceCamera, workSpaceCamera.cullingMask, 5000, UIManager.instance.uiCameras.Length);
        UIManager.instance.AddCamera(backgroundCamera, backgroundCamera.cullingMask, 5000, UIManager.instance.uiCameras.Length);

      
    }

    /// <summary>
    /// Ignores which field fired and always rescales levelNameTextField.
    /// </summary>
    private void LevelNameFocusDelegate(UITextField textField)
    {
        FocusOnTextField();
    }


    /// <summary>
    /// Moves the modal window tree to the GUI layer. The layer check skips the recursive walk when
    /// the root is already on that layer. HideAllModalWindows schedules this call half a second
    /// after moving the tree to Default.
    /// </summary>
    public void MoveModalWindowsToGUILayer()
    {
        int guiLayer = LayerMask.NameToLayer("GUI");
        if (this.modalWindowsRoot.gameObject.layer != guiLayer)
        {
            S_Helper.MoveToLayerRecursively(this.modalWindowsRoot, guiLayer);
        }
    }

    /// <summary>
    /// Mirror of MoveModalWindowsToGUILayer for the Default layer, with the same check that skips
    /// the recursive walk.
    /// </summary>
    public void MoveModalWindowsToDefaultLayer()
    {
        int defaultLayer = LayerMask.NameToLayer("Default");
        if (this.modalWindowsRoot.gameObject.layer != defaultLayer)
        {
            S_Helper.MoveToLayerRecursively(this.modalWindowsRoot, defaultLayer);
        }
    }


    // Editor specific methods

    /******************************
     * Behaviour methods - editor.
     ******************************/
    public void HideAllModalWindows()
    {
        // The windows move to the Default layer at once and return to GUI 0.5 s later through
        // Invoke. Meanwhile the fade panel and every modal panel play DismissBack.
        this.MoveModalWindowsToDefaultLayer();
        //Hide modal window fade panel
        fadePanel.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
        // Hide all modal panels
        foreach (UIPanel p in this.modalPanels)
        {
            p.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
        }
        // Update runtime fields
        currentModalPanelIndex = -1;
        // An index of -1 and a null panel mean that no modal window is showing.
        // ShowCurrentModalWindow reads currentDisplayedPanel to dismiss the previous window.
        currentDisplayedPanel = null;
        labChoosePanel.Dismiss();

        // Restoring the editor mapping and re-enabling every S_EditorButton collider undoes what
        // ShowCurrentModalWindow did when it opened a window.
        levelEditorButtonMapping.SetThisButtonMapping();
        this.Invoke("MoveModalWindowsToGUILayer", 0.5f);
        foreach (S_EditorButton editbut in FindObjectsOfType(typeof(S_EditorButton)))
            editbut.collider.enabled = true;
    }

    /// <summary>
    /// Does the same reset as HideAllModalWindows, but with instant Dismiss calls. It makes no
    /// layer moves and does not dismiss the lab panel.
    /// </summary>
    public void DismissModalWindows()
    {
        fadePanel.Dismiss();
        foreach (UIPanel p in this.modalPanels)
        {
            p.Dismiss();
        }
        // Update runtime fields
        currentModalPanelIndex = -1;
        currentDisplayedPanel = null;

        levelEditorButtonMapping.SetThisButtonMapping();
        foreach (S_EditorButton editbut in FindObjectsOfType(typeof(S_EditorButton)))
            editbut.collider.enabled = true;
    }

    /// <summary>
    /// Opens modalPanels[index]. The previous panel is dismissed, the warning text is replaced only
    /// when one is given, and the fade panel comes in. Every S_EditorButton collider is switched
    /// off, so raycasts cannot reach the editor buttons behind the window.
    /// </summary>
    private void ShowCurrentModalWindow(int newModalPanelIndex, string warningText = "")
    {
        this.currentModalPanelIndex = newModalPanelIndex;

        // The second test uses Unity's object truth check, which is false for a destroyed panel
        // even when the C# reference is not null.
        if (this.currentDisplayedPanel != null && this.currentDisplayedPanel)
        {
            this.currentDisplayedPanel.Dismiss();
        }
        this.currentDisplayedPanel = this.modalPanels[this.currentModalPanelIndex];

        // An empty warningText leaves the previous warning in the text mesh. Of the window
        // openers, only ShowWarningsWindow passes one.
        if (!warningText.Equals(string.Empty))
        {
            warningsTextMesh.text = warningText;
        }

        this.fadePanel.BringIn();
        // The panel's own button mapping is applied through a temporary transition delegate, not
        // directly here.
        this.currentDisplayedPanel.AddTempTransitionDelegate(this.SetCurrentModalWindowButtonMapping);
        foreach (S_EditorButton editbut in FindObjectsOfType(typeof(S_EditorButton)))
            editbut.collider.enabled = false;
        this.currentDisplayedPanel.BringIn();
    }

    /// <summary>
    /// Assumes modalPanelsMappings lines up with modalPanels by index, and that
    /// currentModalPanelIndex still points at the panel whose transition fired.
    /// </summary>
    private void SetCurrentModalWindowButtonMapping(UIPanelBase p, EZTransition t)
    {
        this.modalPanelsMappings[this.currentModalPanelIndex].SetThisButtonMapping();
    }

    // --- Available windows
    public void ShowInfoWindow()
    {
        // The fixed indices 0 to 6 used by these openers must match the order of the modalPanels
        // and modalPanelsMappings arrays: 0 info, 1 quit to menu, 2 quit game with save, 3 save, 4
        // clear all, 5 overwrite, 6 warnings.
        this.ShowCurrentModalWindow(0);
    }

    public void ShowQuitWindow()
    {
        this.ShowCurrentModalWindow(1);
    }

    public void ShowQuitAndSaveWindow()
    {
        this.ShowCurrentModalWindow(2);
    }

    public void ShowSaveWindow()
    {
        this.ShowCurrentModalWindow(3);
    }

    public void ShowClearAllWarning()
    {
        this.ShowCurrentModalWindow(4);
    }

    public void ShowOverWriteWindow()
    {
        this.ShowCurrentModalWindow(5);
    }

    public void ShowWarningsWindow(string warningText)
    {
        this.ShowCurrentModalWindow(6, warningText);
    }


    // --- Available presenting methods
    public void PresentPlayWindow()
    {
        
      
        // Play always saves first. A valid level with a name goes to SaveLevelAndCaptureScreen
        // with PLAY, and that coroutine loads the level for play once it is written. A name held
        // by a different stored level raises the overwrite window instead.
        if (IsLevelValid())
        {
            // The save coroutine reads its name from this field, so filling it from levelName
            // makes play save under the current level name.
            levelNameTextField.text = levelName;
            if (levelNameTextField.text != string.Empty)
            {
                // The overwrite warning appears only when the name belongs to a stored level other
                // than the one last saved here. Example: after saving as "castle", saving "castle"
                // again goes straight through, but entering "forest" when a level of that name
                // exists asks first.
                if (LevelWithNameExists(levelNameTextField.text) && lastLevelSavedName != levelNameTextField.text)
                {
                    this.PresentOverwriteWarningWindow();
                }
                else
                {
                    StartCoroutine(SaveLevelAndCaptureScreen(ActionToPerformAfterSave.PLAY));
                }
            }
            else
            {
                // With this flag set, the warning's OK button reopens the save window instead of
                // closing everything.
                lastWarningWasAboutName = true;
                this.ShowWarningsWindow(S_Locals.instance.GetCurrentLanguageString("levelNameWarning"));
            }
        }
        else
        {
            lastWarningWasAboutName = false;
            // The warnings are joined one per line. IsLevelValid clears the list and adds one
            // entry before each false return, so the list holds exactly one warning here.
            string wholeWarning = string.Empty;
            foreach (string warning in warnings)
            {
                wholeWarning = wholeWarning + warning + "\n";
            }
            this.PresentUniversalWarningWindow(wholeWarning);
        }
    }

    /// <summary>
    /// Hides the listed scene objects and the modal windows, then loads the saved level by name and
    /// lab number in PLAY_EDIT mode.
    /// </summary>
    public void PlayPuzzleButtonPressedFromPlayWindow()
    {
        foreach (GameObject go in this.objectsToHideOnSceneLoad)
        {
            go.SetActive(false);
        }
        this.HideAllModalWindows();
        S_LevelLoader.instance().LoadCustomLevel(levelName, editorScript.LabNumber, S_LevelLoader.LoadType.PLAY_EDIT);
    }

    public void PresentInfoWindow()
    {
        this.ShowInfoWindow();
    }

    public void PresentQuitToMenuWindow()
    {
        // Recording QUIT_TO_MENU makes a save started from this window load the menu afterwards.
        pendingAction = ActionToPerformAfterSave.QUIT_TO_MENU;
        this.ShowQuitWindow();
    }

    public void SaveButtonPressedFromQuitWindow()
    {
        this.PresentSaveWindow();
    }

    /// <summary>
    /// Leaves without saving. The menu load passes a different name depending on the graphicEffects
    /// setting.
    /// </summary>
    public void OkButtonPressedFromQuitToMenuWindow()
    {
        HideAllModalWindows();
        if (S_Settings.Instance.graphicEffects)
        {
            S_LevelLoader.instance().LoadScene(S_Settings.Instance.menuSceneName, "levelEditor", true);
        }
        else
        {
            S_LevelLoader.instance().LoadScene(S_Settings.Instance.menuSceneName, "levelEditor_Low", true);

        }
    }

    public void PresentSaveWindow()
    {
        // A status change to INTERACT destroys any brick held in hand before the window opens. The
        // field is filled with the current name so the user can edit it.
        SetCurrentEditorStatus(EditorStatus.INTERACT);
        levelNameTextField.Text = levelName;
        this.ShowSaveWindow();
    }

    public void SaveButtonPressedFromSaveWindow()
    {
        // An empty name shows the name warning. A name that clashes with a different stored level
        // shows the overwrite window. Any other name saves and then runs pendingAction.
        if (levelNameTextField.text != string.Empty)
        {
            if (LevelWithNameExists(levelNameTextField.text) && lastLevelSavedName != levelNameTextField.text)
            {
                this.PresentOverwriteWarningWindow();
            }
            else
            {
                StartCoroutine(SaveLevelAndCaptureScreen(pendingAction));
            }
        }
        else
        {
            lastWarningWasAboutName = true;
            this.ShowWarningsWindow(S_Locals.instance.GetCurrentLanguageString("levelNameWarning"));
        }
    }

    /// <summary>
    /// The key argument is ignored, so a commit behaves exactly like pressing Save.
    /// </summary>
    public void TextFieldCommitDelegate(IKeyFocusable key)
    {
        SaveButtonPressedFromSaveWindow();
    }

    public void PresentClearAllWindow()
    {
        this.ShowClearAllWarning();
    }

    public void OkButtonPressedFromClearAllWindow()
    {
        this.DismissModalWindows();
        this.ClearAll();
    }

    public void PresentOverwriteWarningWindow()
    {
        this.ShowOverWriteWindow();
    }

    public void OkButtonPressedFromOverwriteWarningWindow()
    {
        // Confirming skips the name checks and saves at once with the pending action.
        StartCoroutine(SaveLevelAndCaptureScreen(pendingAction));
    }

    public void CancelPressedFromOverwriteWarningWindow()
    {
        // Returns to the save window and keeps pendingAction. PresentSaveWindow refills the field
        // from levelName, so the typed name is lost.
        this.PresentSaveWindow();
    }

    public void PresentUniversalWarningWindow(string warningText)
    {
        this.ShowWarningsWindow(warningText);
    }

    public void OkButtonPressedFromUniversalWarningWindow()
    {
        // The flag set by the last warning decides whether OK returns to the save window or closes
        // all windows.
        if (lastWarningWasAboutName)
        {
            this.PresentSaveWindow();
        }
        else
        {
            this.DismissModalWindows();
        }
    }

    public void PresentQuitGameWindow()
    {
        pendingAction = ActionToPerformAfterSave.QUIT_GAME;
        this.ShowQuitAndSaveWindow();
    }

    public void OkButtonPressedFromQuitGameWindow()
    {
        // Quits without saving. Both ways of opening this window set pendingAction to QUIT_GAME,
        // so OnApplicationQuit does not intercept this request.
        Application.Quit();
    }

    public void CancelButtonPressedFromAnyWindow()
    {
        // Any cancel resets pendingAction. After that, a plain save only closes the windows, and
        // the next quit request is intercepted again.
        pendingAction = ActionToPerformAfterSave.DISMISS_ALL;
        this.DismissModalWindows();
    }

    /****************************
     * Uncalled methods - editor.
     ***************************/
    public void OnApplicationQuit()
    {
        // The first quit request is cancelled and replaced by the quit-and-save window with
        // QUIT_GAME recorded. A later request while pendingAction still holds QUIT_GAME is allowed
        // through.
        if (pendingAction != ActionToPerformAfterSave.QUIT_GAME)
        {
            pendingAction = ActionToPerformAfterSave.QUIT_GAME;
            Application.CancelQuit();
            this.ShowQuitAndSaveWindow();
        }
    }

    /*************************
     * Controller methods.
     ************************/
    private bool LevelWithNameExists(string name)
    {
        // Exact, case-sensitive match against the name list taken from the level loader in Awake.
        foreach (string levelName in namesArray)
        {
            if (levelName.Equals(name))
            {
                return true;
            }
        }
        return false;
    }

    private IEnumerator SaveLevelAndCaptureScreen(ActionToPerformAfterSave actionToPerform)
    {
        // The fade panel is switched off and the frame is finished before the capture, so the
        // screenshot is taken without the backdrop. The panel is switched back on once the capture
        // coroutine completes.
        fadePanel.gameObject.SetActive(false);
        yield return new WaitForEndOfFrame();
        yield return StartCoroutine(this.CaptureSmallScreenshot());
        fadePanel.gameObject.SetActive(true);

        // The saved name always comes from the text field, which every save path fills or lets the
        // user edit.
        this.levelName = this.levelNameTextField.text;
        // S_MouseCraftEditor is cleared right before the brick manager sends its data. The level
        // is then saved under the new name together with the captured image.
        S_MouseCraftEditor.instance.ClearAll();
        editorScript.SendDataToXml();
        // Inside the Unity editor the level is written twice, first without and then with the
        // image. Builds write only the call that includes the image.
        if (Application.isEditor)
        {
            S_MouseCraftEditor.instance.SaveLevelToMyDocuments(levelName);
        }
        S_MouseCraftEditor.instance.SaveLevelToMyDocuments(levelName, currentCapturedImage);
        // From here on, saving again under this name does not raise the overwrite window.
        lastLevelSavedName = levelName;

        // PLAY loads the level for play, QUIT_GAME quits the application, and QUIT_TO_MENU closes
        // the windows and loads the menu. DISMISS_ALL only closes the windows.
        switch (actionToPerform)
        {
            case ActionToPerformAfterSave.DISMISS_ALL:
                DismissModalWindows();
                break;
            case ActionToPerformAfterSave.PLAY:
                PlayPuzzleButtonPressedFromPlayWindow();
                break;
            case ActionToPerformAfterSave.QUIT_GAME:
                Application.Quit();
                break;
            case ActionToPerformAfterSave.QUIT_TO_MENU:
                DismissModalWindows();
                if (S_Settings.Instance.graphicEffects)
                {
                    S_LevelLoader.instance().LoadScene(S_Settings.Instance.menuSceneName, "levelEditor", true);
                }
                else
                {
                    S_LevelLoader.instance().LoadScene(S_Settings.Instance.menuSceneName, "levelEditor_Low", true);

                }
                break;
        }

        
    }

    /*******************************
     * Helper methods - editor.
     *******************************/
    private IEnumerator CaptureSmallScreenshot()
    {
        // Hides the windows and resets the editor cameras, then waits for the end of the frame
        // before the screenshot is requested.
        HideAllModalWindows();
        editorScript.ResetCameras();
        yield return new WaitForEndOfFrame();

        // Screen-sized target texture. Point filtering and clamping are set on it before the PNG
        // is loaded into it below.
        Texture2D retVal = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
        retVal.filterMode = FilterMode.Point;
        retVal.wrapMode = TextureWrapMode.Clamp;
        string tmpImageFileName = "tmpImage.png";

        // The screenshot is written to a write path and then looked for at the read path from the
        // same settings object. The loop yields one frame at a time until the file exists, because
        // CaptureScreenshot writes its file after the call returns.
        string tmpImagePath = S_Settings.Instance.GetScreenshotPathForWrite(tmpImageFileName);
        Application.CaptureScreenshot(tmpImagePath);
        S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.LOADING);

        tmpImagePath = S_Settings.Instance.GetScreenshotPathForRead(tmpImageFileName);
        while (!System.IO.File.Exists(tmpImagePath))
        {
            yield return new WaitForEndOfFrame();
        }
        
        WWW www = new WWW("file://" + tmpImagePath);
        yield return www;
        www.LoadImageIntoTexture(retVal);
        www.Dispose();
        Texture2D fullScreen = retVal;
        retVal = this.ResizeTexture(retVal, 550, 350);
        Destroy(fullScreen);
        Destroy(currentCapturedImage);
        currentCapturedImage = retVal;

        // Uploads the pixels that ResizeTexture wrote with SetPixel.
        currentCapturedImage.Apply();

        yield return new WaitForEndOfFrame();
        // The temporary file is deleted a frame later. Then the cameras return to their state
        // before the reset, and the cursor goes back to NORMAL.
        System.IO.File.Delete(tmpImagePath);
        editorScript.ReturnCamerasToPreResetState();
        S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.NORMAL);
    }

    /*******************************
     * Helper method - editor.
     *******************************/
    private Texture2D ResizeTexture(Texture2D source, int newWidth, int newHeight)
    {
        // Samples the source bilinearly at evenly spaced normalised positions. Example for a width
        // of 550: x = 275 gives u = 275 / 550 = 0.5, the horizontal middle of the source, and u
        // runs from 0 up to 549/550 without reaching 1. The aspect ratio is not kept, so a 1920 by
        // 1080 capture is squeezed into 550 by 350. Callers must call Apply on the result.
        float newXUV = 0;
        float newYUV = 0;

        Color sampleColor = Color.black;
        Texture2D resized = new Texture2D(newWidth, newHeight, TextureFormat.RGB24, true);

        float newWidthFloat = newWidth;
        float newHeightFloat = newHeight;

        for (int x = 0; x < newWidth; x++)
        {
            for (int y = 0; y < newHeight; y++)
            {
                newXUV = x / newWidthFloat;
                newYUV = y / newHeightFloat;
                // newWidthFloat and newHeightFLoat represent the size of what the new texture should be

                sampleColor = source.GetPixelBilinear(newXUV, newYUV);
                // newXUV and newYUV represent the normalized position [0,1] where you want to sample the color from 

                resized.SetPixel(x, y, sampleColor);
            }
        }

        return resized;
    }

    private Texture2D GetTextureToSave()
    {
        Texture2D retVal = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
        retVal.filterMode = FilterMode.Point;
        retVal.wrapMode = TextureWrapMode.Clamp;

        HideAllModalWindows();
        editorScript.ResetCameras();

        string path = Path.Combine(S_Settings.Instance.GetLevelEditorPath(), "tmpImage.png");


        Application.CaptureScreenshot(path);
        S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.LOADING);



        while (!System.IO.File.Exists(path))
        {
        }
        S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.NORMAL);

        retVal.LoadImage(System.IO.File.ReadAllBytes(path));

        retVal = this.ResizeTexture(retVal, 550, 350);

        retVal.Apply();
        System.IO.File.Delete(path);
        editorScript.ReturnCamerasToPreResetState();
        return retVal;
    }

    /// <summary>
    /// Waits for the end of the frame, then shows icon frame labNumber - 1 and marks the chosen lab
    /// by alpha: 1 for the chosen button and 0.5 for the other three. Both colours copy
    /// lab1RadioBtn's RGB, so all four buttons take its tint. A number outside 1 to 4 leaves the
    /// buttons unchanged.
    /// </summary>
    public IEnumerator SetLabNumberToggleBtn(int labNumber)
    {
        yield return new WaitForEndOfFrame();
        labBackgroundIcon.PlayAnim(labNumber - 1);


        Color selectedColor = lab1RadioBtn.Color;
        selectedColor.a = 1;
        Color deselectedColor = lab1RadioBtn.Color;
        deselectedColor.a = 0.5f;

        switch (labNumber)
        {
            case 1:
                lab1RadioBtn.SetColor(selectedColor);
                lab2RadioBtn.SetColor(deselectedColor);
                lab3RadioBtn.SetColor(deselectedColor);
                lab4RadioBtn.SetColor(deselectedColor);
                break;
            case 2:
                lab1RadioBtn.SetColor(deselectedColor);
                lab2RadioBtn.SetColor(selectedColor);
                lab3RadioBtn.SetColor(deselectedColor);
                lab4RadioBtn.SetColor(deselectedColor);
                break;
            case 3:
                lab1RadioBtn.SetColor(deselectedColor);
                lab2RadioBtn.SetColor(deselectedColor);
                lab3RadioBtn.SetColor(selectedColor);
                lab4RadioBtn.SetColor(deselectedColor);
                break;
            case 4:
                lab1RadioBtn.SetColor(deselectedColor);
                lab2RadioBtn.SetColor(deselectedColor);
                lab3RadioBtn.SetColor(deselectedColor);
                lab4RadioBtn.SetColor(selectedColor);
                break;
        }




    }

    /*******************************
     * Behaviour methods - editor.
     *******************************/

    public void LabChoosePressed()
    {
        // Works as a toggle. In CHOOSE_BG it closes the panel and returns to INTERACT; otherwise
        // it opens the panel and highlights the current lab after a frame.
        if (currentEditorStatus == EditorStatus.CHOOSE_BG)
        {
            labChoosePanel.Dismiss();
            SetCurrentEditorStatus(EditorStatus.INTERACT);
        }
        else
        {
            labChoosePanel.BringIn();
            SetCurrentEditorStatus(EditorStatus.CHOOSE_BG);

            StartCoroutine(this.SetLabNumberToggleBtn(editorScript.LabNumber));

        }
    }

    /// <summary>
    /// Each lab button stores its number on the brick manager and shows icon frame number - 1. The
    /// panel closes after the next physics step, and its dismiss transition returns the status to
    /// INTERACT.
    /// </summary>
    public void Lab1ButtonPressed()
    {
        editorScript.LabNumber = 1;
        labBackgroundIcon.PlayAnim(0);

        StartCoroutine(DismissLabChoosePanel());

    }

    public void Lab2ButtonPressed()
    {
        editorScript.LabNumber = 2;
        labBackgroundIcon.PlayAnim(1);

        StartCoroutine(DismissLabChoosePanel());
    }

    public void Lab3ButtonPressed()
    {
        editorScript.LabNumber = 3;
        labBackgroundIcon.PlayAnim(2);

        StartCoroutine(DismissLabChoosePanel());
    }

    public void Lab4ButtonPressed()
    {
        editorScript.LabNumber = 4;
        labBackgroundIcon.PlayAnim(3);

        StartCoroutine(DismissLabChoosePanel());
    }
    IEnumerator DismissLabChoosePanel()
    {
        yield return new WaitForFixedUpdate();
        labChoosePanel.Dismiss();
    }
    /// <summary>
    /// Only leaves CHOOSE_BG, so a dismiss that starts while another tool is active keeps that
    /// tool.
    /// </summary>
    private void LabChoosePanelDismissed(EZTransition trans)
    {
        if (currentEditorStatus == EditorStatus.CHOOSE_BG)
            this.SetCurrentEditorStatus(EditorStatus.INTERACT);
    }

    // ------------- Bricks Panel Buttons ----------------------
    public void BrickAButtonPressed()
    {
        // Buttons A to G map to shape indices 0 to 6, which also index brickButtons.
        BrickButtonPressed(0);
    }

    public void BrickBButtonPressed()
    {
        BrickButtonPressed(1);
    }

    public void BrickCButtonPressed()
    {
        BrickButtonPressed(2);
    }

    public void BrickDButtonPressed()
    {
        BrickButtonPressed(3);
    }

    public void BrickEButtonPressed()
    {
        BrickButtonPressed(4);
    }

    public void BrickFButtonPressed()
    {
        BrickButtonPressed(5);
    }

    public void BrickGButtonPressed()
    {
        BrickButtonPressed(6);
    }

    /// <summary>
    /// This is ignored while a brick is held. Pressing the same shape button twice closes its type
    /// menu.
    /// </summary>
    private void BrickButtonPressed(int brickShapeDesiredIndex)
    {
        // brickShapeIndex keeps the shape for the spawn that follows the type choice.
        // lastBrickShapeIndex only drives the open/close toggle and is reset by
        // HideContextTypeMenu.
        if (!editorScript.BrickInHand)
        {
            if (lastBrickShapeIndex != brickShapeDesiredIndex)
            {
                HideContextTypeMenu();

                S_GUI_SpriteElement parent = brickButtons[brickShapeDesiredIndex];
                lastBrickShapeIndex = brickShapeDesiredIndex;
                brickShapeIndex = brickShapeDesiredIndex;
                ShowContextTypeMenu(parent);
            }
            else
            {
                HideContextTypeMenu();
            }
        }
    }

    /// <summary>
    /// No shape button passes 666 (they pass 0 to 6), so this value means that no type menu is open
    /// and the next press of any shape opens one.
    /// </summary>
    private int lastBrickShapeIndex = 666;

    /// <summary>
    /// Reparents the shared type menu under the pressed brick button and places it at x 0, its own
    /// yPosition and local z -1. The parent button's control stays disabled while the menu is open,
    /// and HideContextTypeMenu enables it again.
    /// </summary>
    private void ShowContextTypeMenu(S_GUI_SpriteElement brickButtonParent)
    {
        // Any tool or held brick is dropped before the menu appears.
        SetCurrentEditorStatus(EditorStatus.INTERACT);
        Vector2 v = Vector2.zero;
        v.x = 0;
        v.y = contextTypeMenu.yPosition;

        contextTypeMenu.transform.parent = brickButtonParent.transform;
        contextTypeMenu.parentSprite = brickButtonParent.sprite;
        contextTypeMenu.ResetPosition(v.x, v.y);
        contextTypeMenu.gameObject.SetActive(true);
        Vector3 localPos = contextTypeMenu.transform.localPosition;
        localPos.z = -1;
        contextTypeMenu.transform.localPosition = localPos;

        if (contextTypeMenu.transform.parent)
        {
            UIButton parentButton = contextTypeMenu.transform.parent.GetComponent<UIButton>();
            if (parentButton)
            {
                parentButton.controlIsEnabled = false;
            }
        }
    }

    public Transform GetContextTypeMenuParent()
    {
        return contextTypeMenu.transform.parent;
    }
    public void HideContextTypeMenu()
    {
        // The parent button is re-enabled before the menu is detached, because after detaching the
        // parent reference is gone.
        if (contextTypeMenu.transform.parent)
        {
            UIButton parentButton = contextTypeMenu.transform.parent.GetComponent<UIButton>();
            if (parentButton)
            {
                parentButton.controlIsEnabled = true;
            }
        }
        contextTypeMenu.gameObject.SetActive(false);
        lastBrickShapeIndex = 666;
        contextTypeMenu.transform.parent = null;
        labChoosePanel.Dismiss();
    }

    private void TypeSelected(int brickTypeDesiredIndex)
    {
        // The chosen type and the stored brickShapeIndex are what INSERT_BRICKS uses to create the
        // brick in hand.
        brickTypeIndex = brickTypeDesiredIndex;

        ActionSpawn();
    }

    public void ActionSpawn()
    {
        // If the status is already INSERT_BRICKS, this call goes to INTERACT instead, which
        // destroys the held brick and creates no new one.
        SetCurrentEditorStatus(EditorStatus.INSERT_BRICKS);
        HideContextTypeMenu();
    }

    /// <summary>
    /// Adds one brick of the current shape and type to the puzzle list. A new pair enters with
    /// quantity 1, and an existing pair goes up by one. Each count is passed on to
    /// S_MouseCraftEditor and the visible list is redrawn.
    /// </summary>
    public void ActionAddToPuzzle()
    {
        SetCurrentEditorStatus(EditorStatus.INTERACT);
        // if puzzles brick already given, just incremente quantity
        if (!CheckIfBrickAdded(brickShapeIndex, (S_Brick.BrickType)brickTypeIndex))
        {
            PUZZLEBRICK_INFO pBrickInfo = new PUZZLEBRICK_INFO(brickShapeIndex, (S_Brick.BrickType)brickTypeIndex, 1);
            bricksPuzzle.Add(pBrickInfo);
            S_MouseCraftEditor.instance.SetPuzzleBrick(pBrickInfo.shape, (int)pBrickInfo.type, pBrickInfo.quantity);
            ResetPuzzleBricksList();
        }
        else
        {
            // The index is valid because CheckIfBrickAdded has just found the same pair.
            int index = GetPuzzleBrickIndex(brickShapeIndex, (S_Brick.BrickType)brickTypeIndex);
            // PUZZLEBRICK_INFO is a struct and the indexer returns a copy, so the changed copy is
            // written back.
            PUZZLEBRICK_INFO piece = bricksPuzzle[index];
            piece.quantity = piece.quantity + 1;
            bricksPuzzle[index] = piece;
            S_MouseCraftEditor.instance.SetPuzzleBrick(piece.shape, (int)piece.type, piece.quantity);
            ResetPuzzleBricksList();
        }
    }

    /// <summary>
    /// The redraw is deferred through a coroutine that first waits on WaitForFrame. Passing true
    /// hides all slots before they are refilled.
    /// </summary>
    public void ResetPuzzleBricksList(bool brickRemoved = false)
    {
        StartCoroutine(ResetPuzzleBricksCoroutine(brickRemoved));
    }

    private IEnumerator ResetPuzzleBricksCoroutine(bool brickRemoved = false)
    {
        yield return StartCoroutine(WaitForFrame());
        if (brickRemoved)
        {
            // All slots are hidden first. Otherwise, after a removal, the last slot would keep
            // showing a pair that has moved up.
            for (int i = 0; i < listItems.Length; i++)
            {
                listItems[i].HideAll();
            }
        }
        

        // Fills slots starting from currentPuzzleBricksAnchor. Example: with 3 slots, an anchor of
        // 2 and 6 pairs, the slots show pairs 2, 3 and 4; pair 5 is skipped by the length check,
        // although the loop still runs to the end.
        int absoluteCount = 0;
        for (int i = currentPuzzleBricksAnchor; i < bricksPuzzle.Count; i++, absoluteCount++)
        {
            if (absoluteCount < listItems.Length)
            {
                listItems[absoluteCount].Init(bricksPuzzle[i]);

            }
        }
    }

    /// <summary>
    /// Index of the puzzle pair shown in slot 0. The arrow buttons move it by one.
    /// </summary>
    private int currentPuzzleBricksAnchor = 0;

    /// <summary>
    /// The list item whose plus/minus menu is open. Plus and minus act on the pair shown in its
    /// slot.
    /// </summary>
    private S_PuzzleBrickListItem currentListItemToChangeQuantity;

    /// <summary>
    /// Keeps only one plus/minus menu open by telling every other item to hide its menu.
    /// </summary>
    public void SetCurrentListItemToChangeQuantity(S_PuzzleBrickListItem puzzleListItem)
    {
        currentListItemToChangeQuantity = puzzleListItem;
        foreach (S_PuzzleBrickListItem item in listItems)
        {
            if (item != currentListItemToChangeQuantity)
            {
                item.HidePlusMinusMenu();
            }
        }
    }

    /// <summary>
    /// Maps the chosen list item back to its puzzle pair as slot position plus anchor. Example: the
    /// item in slot 1 with an anchor of 3 refers to bricksPuzzle[4]. If the item is not found, slot
    /// 0 is used.
    /// </summary>
    private int GetIndexOfPuzzleBrickFromCurrentPuzzleListItem()
    {
        int index = 0;
        for (int i = 0; i < listItems.Length; i++)
        {
            if (listItems[i] == currentListItemToChangeQuantity)
            {
                index = i;
            }
        }

        return index + currentPuzzleBricksAnchor;
    }

    public void CurrentPuzzleListItemPlus()
    {
        int index = GetIndexOfPuzzleBrickFromCurrentPuzzleListItem();
        PUZZLEBRICK_INFO puzzleBrick = bricksPuzzle[index];
        // Quantities stop at 99, where a press does nothing.
        if (puzzleBrick.quantity < 99)
        {
            puzzleBrick.quantity = puzzleBrick.quantity + 1;
            bricksPuzzle[index] = puzzleBrick;
            S_MouseCraftEditor.instance.SetPuzzleBrick(puzzleBrick.shape, (int)puzzleBrick.type, puzzleBrick.quantity);
            currentListItemToChangeQuantity.RefreshLabel(puzzleBrick);
        }
    }

    public void CurrentPuzzleListItemMinus()
    {
        int index = GetIndexOfPuzzleBrickFromCurrentPuzzleListItem();
        PUZZLEBRICK_INFO puzzleBrick = bricksPuzzle[index];
        // A count that reaches zero removes the pair from both the list and S_MouseCraftEditor and
        // redraws with hiding. Otherwise the new count is written back, and only this item's label
        // is refreshed.
        puzzleBrick.quantity = puzzleBrick.quantity - 1;
        if (puzzleBrick.quantity == 0)
        {
            bricksPuzzle.RemoveAt(index);
            S_MouseCraftEditor.instance.RemovePuzzleBrick(puzzleBrick.shape, (int)puzzleBrick.type);
            ResetPuzzleBricksList(true);
        }
        else
        {
            bricksPuzzle[index] = puzzleBrick;
            S_MouseCraftEditor.instance.SetPuzzleBrick(puzzleBrick.shape, (int)puzzleBrick.type, puzzleBrick.quantity);
            currentListItemToChangeQuantity.RefreshLabel(puzzleBrick);
        }
    }

    public void PuzzleLeftButtonPressed()
    {
        // Scrolls one pair left and stops at the first pair.
        if (currentPuzzleBricksAnchor > 0)
        {
            currentPuzzleBricksAnchor--;
            ResetPuzzleBricksList();
        }
    }

    public void PuzzleRightButtonPressed()
    {
        // Scrolls right only while pairs remain beyond the last slot. Example: 3 slots and 5 pairs
        // allow anchors 0, 1 and 2.
        if (currentPuzzleBricksAnchor + listItems.Length < bricksPuzzle.Count)
        {
            currentPuzzleBricksAnchor++;
            ResetPuzzleBricksList();
        }
    }

    /// <summary>
    /// Each handler passes a S_Brick.BrickType cast to int; the jelly button maps to RUBBER.
    /// </summary>
    public void NormalBrickTypeSelected()
    {
        TypeSelected((int)S_Brick.BrickType.NORMAL);
    }

    public void JellyBrickTypeSelected()
    {
        TypeSelected((int)S_Brick.BrickType.RUBBER);
    }

    public void CrumblingBrickTypeSelected()
    {
        TypeSelected((int)S_Brick.BrickType.CRUMBLING);
    }

    public void ExplodingBrickTypeSelected()
    {
        TypeSelected((int)S_Brick.BrickType.EXPLODING);
    }

    public void VoltageBrickTypeSelected()
    {
        TypeSelected((int)S_Brick.BrickType.VOLTAGE);
    }

    public void MovingBrickTypeSelected()
    {
        TypeSelected((int)S_Brick.BrickType.MOVING);
    }

    public void IndestructibleBrickTypeSelected()
    {
        TypeSelected((int)S_Brick.BrickType.INDESTRUCTIBLE);
    }

    // Right side buttons

    public void WaterIconPressed()
    {
        // Pressing a tool icon while its tool is active returns to INTERACT, because
        // SetCurrentEditorStatus treats a repeated status as a toggle.
        SetCurrentEditorStatus(EditorStatus.BUILD_WATER);
    }

    public void AcidIconPressed()
    {
        SetCurrentEditorStatus(EditorStatus.BUILD_ACID);
    }

    public void StaticIconPressed()
    {
        SetCurrentEditorStatus(EditorStatus.BUILD_STATIC);
    }

    public void DestroyIconPressed()
    {
        SetCurrentEditorStatus(EditorStatus.INSERT_DESTROYS);
    }

    public void StarIconPressed()
    {
        SetCurrentEditorStatus(EditorStatus.INSERT_STAR);
    }

    public void RatIconPressed()
    {
        SetCurrentEditorStatus(EditorStatus.INSERT_RAT);
    }

    // -- AUTO SPRITE Bar

    public void ClearAll()
    {
        // Returns to INTERACT, removes the cheese and reel through their own Remove calls, and
        // empties the puzzle list. It then resets the arcade flags and toggles before the brick
        // manager clears its grid.
        SetCurrentEditorStatus(EditorStatus.INTERACT);
        if (editorScript.cheeseEditorScript)
        {
            editorScript.cheeseEditorScript.Remove(this);
        }
        if (editorScript.reelEditorScript)
        {
            editorScript.reelEditorScript.Remove(this);
        }
        bricksPuzzle.Clear();
        ResetPuzzleBricksList(true);
        for (int i = 0; i < this.brickTypesArcade.Length; i++)
        {
            // i == 0 is true only for the first entry, so exactly one arcade flag is set after
            // this loop.
            this.brickTypesArcade[i] = i == 0;
        }
        // Brings the toggle buttons and the destroy label in line with the reset flags.
        InitToggles();
        editorScript.ClearAll();
    }

    // ----------------- Destroys panel ------------

    public void PlusPressedDestroyTimes()
    {
        // The destroy count steps within 0 to 99. The plus button hides at 99, and the minus
        // button shows again after any increase. Example: from 98, one press sets 99, updates the
        // label and hides plus.
        int x = S_Brick_ManagerEditor.instance().currentDestroyTimes;
        if (x < 99)
        {
            x++;
            S_Brick_ManagerEditor.instance().currentDestroyTimes = x;
            destroyNumberLabel.text = x + string.Empty;
            if (x == 99)
            {
                increaseDestroyQuantityButton.SetActive(false);
            }
            decreaseDestroyQuantityButton.SetActive(true);
        }
        SetCurrentEditorStatus(EditorStatus.INTERACT);
    }

    public void MinusPressedDestroyTimes()
    {
        // Mirror of the plus button: the count never goes below 0, the minus button hides at 0,
        // and plus shows again after any decrease.
        int x = S_Brick_ManagerEditor.instance().currentDestroyTimes;
        if (x > 0)
        {
            x--;
            S_Brick_ManagerEditor.instance().currentDestroyTimes = x;
            destroyNumberLabel.text = x + string.Empty;
            if (x == 0)
            {
                decreaseDestroyQuantityButton.SetActive(false);
            }
            increaseDestroyQuantityButton.SetActive(true);
        }
        SetCurrentEditorStatus(EditorStatus.INTERACT);
    }

    public void PlusPressedLevelSize()
    {
        // The width steps within 15 to 99. Each step stops the brick manager's coroutines before
        // reinitialising it at the new width, so work those coroutines had in progress is dropped.
        if (arrayWidthHolder < 99)
        {
            arrayWidthHolder++;
            S_Brick_ManagerEditor.instance().StopAllCoroutines();
            S_Brick_ManagerEditor.instance().Init(arrayWidthHolder);
            if (arrayWidthHolder == 99)
            {
                increaseLevelSizeButton.SetActive(false);
            }
            decreaseLevelSizeButton.SetActive(true);
        }
        SetCurrentEditorStatus(EditorStatus.INTERACT);
    }

    public void MinusPressedLevelSize()
    {
        if (arrayWidthHolder > 15)
        {
            arrayWidthHolder--;
            S_Brick_ManagerEditor.instance().StopAllCoroutines();
            S_Brick_ManagerEditor.instance().Init(arrayWidthHolder);
            if (arrayWidthHolder == 15)
            {
                decreaseLevelSizeButton.SetActive(false);
            }
            increaseLevelSizeButton.SetActive(true);
        }
        SetCurrentEditorStatus(EditorStatus.INTERACT);
    }

    // ----- Static Bar
    public void SpawnCheeseAndSnap()
    {
        // A cheese or reel still being carried is destroyed and the ghost reset before a new one
        // is placed at the cursor's current cell.
        if (currentMovableObject)
        {
            Destroy(currentMovableObject.gameObject);
            this.tileGhostScript.SetGhostType(S_TileGhost.GhostType.NORMAL);
        }
        this.editorScript.InstantiateCheese(this.currentMouseIndex, false);
    }

    public void SpawnReelAndSnap()
    {
        if (currentMovableObject)
        {
            Destroy(currentMovableObject.gameObject);
            this.tileGhostScript.SetGhostType(S_TileGhost.GhostType.NORMAL);
        }
        this.editorScript.InstantiateReel(this.currentMouseIndex, false);
    }

    // Toggle Inits
    private void InitNormalToggle()
    {
        // Toggle state 0 shows an enabled arcade type and state 1 a disabled one; each Init method
        // below follows this rule.
        if (brickTypesArcade[(int)S_Brick.BrickType.NORMAL])
        {
            normalToggle.SetToggleState(0);
        }
        else
        {
            normalToggle.SetToggleState(1);
        }
    }

    private void NormalToggle()
    {
        ToggleArcadeTypeWithIndex((int)S_Brick.BrickType.NORMAL);
    }

    private void InitJellyToggle()
    {
        if (brickTypesArcade[(int)S_Brick.BrickType.RUBBER])
        {
            jellyToggle.SetToggleState(0);
        }
        else
        {
            jellyToggle.SetToggleState(1);
        }
    }

    private void JellyToggle()
    {
        ToggleArcadeTypeWithIndex((int)S_Brick.BrickType.RUBBER);
    }

    private void InitCrumblingToggle()
    {
        if (brickTypesArcade[(int)S_Brick.BrickType.CRUMBLING])
        {
            crumblingToggle.SetToggleState(0);
        }
        else
        {
            crumblingToggle.SetToggleState(1);
        }
    }

    private void CrumblingToggle()
    {
        ToggleArcadeTypeWithIndex((int)S_Brick.BrickType.CRUMBLING);
    }

    private void InitExplosiveToggle()
    {
        if (brickTypesArcade[(int)S_Brick.BrickType.EXPLODING])
        {
            explosiveToggle.SetToggleState(0);
        }
        else
        {
            explosiveToggle.SetToggleState(1);
        }
    }

    private void ExplosiveToggle()
    {
        ToggleArcadeTypeWithIndex((int)S_Brick.BrickType.EXPLODING);
    }

    private void InitVoltageToggle()
    {
        if (brickTypesArcade[(int)S_Brick.BrickType.VOLTAGE])
        {
            voltageToggle.SetToggleState(0);
        }
        else
        {
            voltageToggle.SetToggleState(1);
        }
    }

    private void VoltageToggle()
    {
        ToggleArcadeTypeWithIndex((int)S_Brick.BrickType.VOLTAGE);
    }

    private void ToggleArcadeTypeWithIndex(int typeIndex)
    {
        // Flips the flag and passes the new state to S_MouseCraftEditor, so the array and the
        // level data stay in step.
        brickTypesArcade[typeIndex] = !brickTypesArcade[typeIndex];
        if (brickTypesArcade[typeIndex])
        {
            S_MouseCraftEditor.instance.AddArcadeBrickType(typeIndex);
        }
        else
        {
            S_MouseCraftEditor.instance.RemoveArcadeBrickType(typeIndex);
        }
    }

    public void InitToggles()
    {
        InitNormalToggle();
        InitJellyToggle();
        InitCrumblingToggle();
        InitExplosiveToggle();
        InitVoltageToggle();
        // The destroy label is read from the brick manager, not from a local field.
        destroyNumberLabel.text = S_Brick_ManagerEditor.instance().currentDestroyTimes + string.Empty;
    }

    // called from inspector;
    public void ShowArcadePanel(bool show)
    {
        if (show)
        {
            arcadeTypesPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
        }
        else
        {
            arcadeTypesPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
        }
    }

    /// <summary>
    /// Registered in InitPuzzleList. It redraws the list with hiding once the puzzle panel finishes
    /// coming in.
    /// </summary>
    private void TransitionFinishedDelegate(EZTransition transition)
    {
        ResetPuzzleBricksList(true);
    }

    public void ShowPuzzlePanel(bool show)
    {
        // The destroy counter moves with the puzzle panel. Showing them also redraws the list at
        // once, before the transition ends.
        if (show)
        {
            puzzleBricksPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
            destroyCounterPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
            ResetPuzzleBricksList(true);
        }
        else
        {
            puzzleBricksPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
            destroyCounterPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
        }
    }

    public void InitPuzzleList()
    {
        // The list redraws at the end of the bring-in transition only after this method has
        // registered TransitionFinishedDelegate.
        EZTransition trans = puzzleBricksPanel.GetTransition(UIPanelManager.SHOW_MODE.BringInForward);
        trans.AddTransitionEndDelegate(TransitionFinishedDelegate);
    }

    // User defined methods
    public void TogglePanels()
    {
        // Switches between the puzzle panels and the arcade panel depending on whether the puzzle
        // panel is showing. The destroy markers are shown in both cases.
        if (puzzleBricksPanel.IsShowing)
        {
            ShowArcadePanel(true);
            ShowPuzzlePanel(false);
            editorScript.ShowDestroys();
        }
        else
        {
            ShowPuzzlePanel(true);
            ShowArcadePanel(false);
            editorScript.ShowDestroys();
        }
    }
    /// <summary>
    /// Grid cell under the cursor. CursorGhostUpdate sets it, and ControlGhostColor, the
    /// obstruction checks and the cheese and reel spawners read it.
    /// </summary>
    Vector2 currentMouseIndex = Vector2.zero;
    /// <summary>
    /// Cell at the last ghost refresh or drag removal. On release it is set to (-666, -666), so the
    /// comparison at the end of that call differs and the ghost is refreshed.
    /// </summary>
    Vector2 lastMouseIndex = Vector2.zero;
    /// <summary>
    /// Called every frame with the state of the remove button. A press removes whatever sits under
    /// the cursor and merges static tiles. A hold while the cursor moves removes one more cell each
    /// time the index changes. A release refills liquids and rebuilds their meshes. lastMouseIndex keeps
    /// the last index from one frame to the next.
    /// </summary>
    public void CursorGhostUpdate(S_InputManager inputManager, S_InputManager.InputType inputType, bool destroyEditorButtonDown, bool destroyEditorButtonHold, bool destroyEditorButtonUp)
    {

        S_CursorManager cursorInstance = S_CursorManager.instance();
        S_Brick_ManagerEditor editorInstance = S_Brick_ManagerEditor.instance();
        // Nothing happens until the brick manager has cameraLayer2, which is needed to turn the
        // cursor position into a world point.
        if (editorInstance.cameraLayer2 == null)
        {
            return;
        }

        // Creates the ghost again from the prefab if the script reference has been lost.
        if (tileGhostScript == null)
		{
			this.tileGhostTransform = (Instantiate(this.tileGhostPrefab) as GameObject).transform;
			tileGhostScript = this.tileGhostTransform.GetComponent<S_TileGhost>();
        }

        // The cursor's screen position gets airZ as its depth before ScreenToWorldPoint, so the
        // world point lies that far from cameraLayer2. CalculateIndex then maps the point to a
        // grid cell.
        Vector3 cursorScreenPos = cursorInstance.GetCursorScreenPos();
        cursorScreenPos.z = S_GlobalVariables.instance().airZ;
        cursorScreenPos = editorInstance.cameraLayer2.ScreenToWorldPoint(cursorScreenPos);


        currentMouseIndex = editorInstance.CalculateIndex(cursorScreenPos);
        
		this.tileGhostTransform.position = editorInstance.CalculateBrickPosition(currentMouseIndex, this.tileGhostTransform);
        if (destroyEditorButtonDown)
        {
            if (!editorInstance.BrickInHand)
            {
                // A press on an empty cell also leaves the current tool and returns to INTERACT
                // before the removal is attempted.
                if( CheckIfIndexEmpty(currentMouseIndex))
                {
                    this.SetCurrentEditorStatus(EditorStatus.INTERACT);
                }
                editorInstance.RemoveFromArray(cursorScreenPos);
                editorInstance.CombineStaticElements();

            }
            inputManager.ChangeInputType(inputType, false);
        }
        else if (cursorInstance.CursorMoved && destroyEditorButtonHold)
        {
            // During a drag a removal happens only when the cursor enters a new cell. Setting
            // lastMouseIndex here means the refresh below skips this cell.
            if (!editorInstance.CompareIndex(lastMouseIndex, currentMouseIndex) && !editorInstance.BrickInHand)
            {
                editorInstance.RemoveFromArray(cursorScreenPos);
                editorInstance.CombineStaticElements();
                lastMouseIndex = currentMouseIndex;
            }
            inputManager.ChangeInputType(inputType, false);
        }
        else if (destroyEditorButtonUp)
        {
            // Liquids are refilled and their meshes rebuilt only on release, not after each
            // removal during a drag.
            editorInstance.RefillWithLiquid();
            editorInstance.SetLiquidMeshes();
            lastMouseIndex = new Vector2(-666, -666);
            ControlGhostColor();
            inputManager.ChangeInputType(inputType, false);
        }
        // This refreshes the ghost colour when the index differs from lastMouseIndex.
        if (!editorInstance.CompareIndex(lastMouseIndex, currentMouseIndex))
        {
            ControlGhostColor();
            lastMouseIndex = currentMouseIndex;
        }
    }

    /******************************
     * Getters - editor.
     *****************************/
    public static S_LevelEditor instance()
    {
        return Instance;
    }

    public void SetArcadeBrickTypes()
    {
        // Passes every arcade flag to S_MouseCraftEditor, adding the set types and removing the
        // cleared ones.
        for (int i = 0; i < brickTypesArcade.Length; i++)
        {
            if (brickTypesArcade[i])
            {
                S_MouseCraftEditor.instance.AddArcadeBrickType(i);
            }
            else
            {
                S_MouseCraftEditor.instance.RemoveArcadeBrickType(i);
            }
        }
    }

    public EditorStatus GetCurrentEditorStatus()
    {
        return currentEditorStatus;
    }

    /// <summary>
    /// True while the warning window shows the missing-name warning. It decides where that window's
    /// OK button leads.
    /// </summary>
    private bool lastWarningWasAboutName;

    public bool IsLevelValid()
    {
        // Checks in this order and stops at the first failure, leaving one localised warning:
        // cheese present, cheese not in liquid, cheese on tiles, reel present, reel not in liquid,
        // and at least one arcade type enabled. Example: a level with a cheese in water and no
        // reel reports only the cheese liquid warning.
        warnings.Clear();
        if (editorScript.cheeseEditorScript == null)
        {
            warnings.Add(S_Locals.instance.GetCurrentLanguageString("warningCheese"));
            return false;
        }

        if (editorScript.cheeseEditorScript.CheckIfInLiquid())
        {
            warnings.Add(S_Locals.instance.GetCurrentLanguageString("warningCheeseLiquid"));
            return false;
        }

        if (!editorScript.cheeseEditorScript.CheckIfPlacedOnTiles())
        {
            warnings.Add(S_Locals.instance.GetCurrentLanguageString("warningCheesePos"));
            return false;
        }

        if (editorScript.reelEditorScript == null)
        {
            warnings.Add(S_Locals.instance.GetCurrentLanguageString("warningReel"));
            return false;
        }

        if (editorScript.reelEditorScript.CheckIfInLiquid())
        {
            warnings.Add(S_Locals.instance.GetCurrentLanguageString("warningReelLiquid"));
            return false;
        }

        if (!ArcadeBrickTypeExists())
        {
            warnings.Add(S_Locals.instance.GetCurrentLanguageString("warningArcade"));
            return false;
        }
        return true;
    }

    private bool ArcadeBrickTypeExists()
    {
        for (int i = 0; i < brickTypesArcade.Length; i++)
        {
            if (brickTypesArcade[i])
            {
                return true;
            }
        }
        return false;
    }

    public bool IsCursorOnGUI()
    {
        // Casts a ray from the GUI camera through the cursor and reports whether it hits any
        // collider on layer 8.
        Ray ray = S_GUIManager.instance().guiCamera.ScreenPointToRay(S_CursorManager.instance().GetCursorScreenPos());
        if (Physics.Raycast(ray, Mathf.Infinity, 1 << 8))
        {
            return true;
        }
        return false;
    }

    //WARNING: This methods must not be called when IsCursorOnGUI() returns false
    public Collider GetGuiElementColliderFromClick()
    {
        Ray ray = S_GUIManager.instance().guiCamera.ScreenPointToRay(S_CursorManager.instance().GetCursorScreenPos());
        Collider retVal = null;
        RaycastHit hit;
        // Unlike IsCursorOnGUI, the mask here also includes layer 15. The method returns null when
        // nothing is hit.
        LayerMask layerMask = (1 << 8) | (1 << 15);
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask	))
        {
            retVal = hit.collider;
        }
        return retVal;
    }

    public bool CanInteract()
    {
        // Without a ghost, nothing can be interacted with; otherwise the ghost's inputEnabled flag
        // decides.
        if (tileGhostScript == null)
        {
            return false;
        }
        return tileGhostScript.inputEnabled;
    }

    #region UI
    // -----------------------------------
    // -- Exposed Properties
    // -----------------------------------

    public UIStateToggleBtn normalToggle;
    public UIStateToggleBtn jellyToggle;
    public UIStateToggleBtn crumblingToggle;
    public UIStateToggleBtn explosiveToggle;
    public UIStateToggleBtn voltageToggle;
    public UIStateToggleBtn modeToggle;
    /// <summary>
    /// Dark backdrop behind the modal windows. The save coroutine switches its GameObject off
    /// during the capture.
    /// </summary>
    public UIBistateInteractivePanel fadePanel;

    // -- Brick Types combination
    public UIBistateInteractivePanel arcadeTypesPanel;

    // -- Spawn or edit Bricks
    public UIBistateInteractivePanel puzzleBricksPanel;
    public UIPanel destroyCounterPanel;
    public GameObject increaseLevelSizeButton;
    public GameObject decreaseLevelSizeButton;
    public GameObject increaseDestroyQuantityButton;
    public GameObject decreaseDestroyQuantityButton;
    /// <summary>
    /// Visible slots of the puzzle list. Their count sets how far the list can scroll.
    /// </summary>
    public S_PuzzleBrickListItem[] listItems;

    // -- Dynamic help text
    public S_GUI_TextMeshElement helpText;

    // -----------------------------------
    // -- Fields to be assigned in inspector
    // -----------------------------------
    public TextMesh destroyNumberLabel;

    // -----------------------------------
    // -- Runtime Fields
    // -----------------------------------
    public bool[] brickTypesArcade = new bool[5];

    // -- Modal panels
    public UIPanel[] modalPanels;
    /// <summary>
    /// Indexed in step with modalPanels; the entry for the open window becomes the active button
    /// mapping.
    /// </summary>
    public S_ButtonMapping[] modalPanelsMappings;
    [HideInInspector]
    public UIPanel currentDisplayedPanel;

    // -- Present save window
    public UITextField levelNameTextField;

    // -- Present universal warning window
    public TextMesh warningsTextMesh;

    // Left bar and right bar buttons
    public UIStateToggleBtn acidButton;
    public UIStateToggleBtn cheeseButton;
    public UIStateToggleBtn reelButton;
    public UIStateToggleBtn animaButton;
    public UIStateToggleBtn waterButton;
    public UIStateToggleBtn staticButton;
    public UIStateToggleBtn destroyButton;
    public UIStateToggleBtn ratButton;
    /// <summary>
    /// The active tool. SetCurrentEditorStatus is the method that keeps the cursor, the tool
    /// buttons and the ghost in step with it.
    /// </summary>
    public S_LevelEditor.EditorStatus currentEditorStatus;
    // -- Level Dimensions
    public TextMesh levelSizeTexMesh;
    // -- Background Icon
    public UIStateToggleBtn backgroundButton;
    /// <summary>
    /// Its animation index is the lab number minus one.
    /// </summary>
    public PackedSprite labBackgroundIcon;

    public UIRadioBtn lab1RadioBtn;
    public UIRadioBtn lab2RadioBtn;
    public UIRadioBtn lab3RadioBtn;
    public UIRadioBtn lab4RadioBtn;
    public UIBistateInteractivePanel labChoosePanel;

    /************************************
     * Runtime fields and initializers.
     ************************************/

    // -- General
    private int arrayWidthHolder;
    /// <summary>
    /// Names of the stored custom levels, taken from the loader in Awake and searched by
    /// LevelWithNameExists.
    /// </summary>
    private string[] namesArray;

    // -- Present save window
    private string levelName = "Enter level name!";
    /// <summary>
    /// The name last written, or the starting name. A clash with this name does not raise the
    /// overwrite window.
    /// </summary>
    private string lastLevelSavedName = string.Empty;
    /// <summary>
    /// Latest 550 by 350 capture. It is destroyed and replaced at each new capture and saved along
    /// with the level.
    /// </summary>
    private Texture2D currentCapturedImage;

    // -- Present universal warning window
    private List<string> warnings = new List<string>();

    // -- Puzzles Panel
    public List<PUZZLEBRICK_INFO> bricksPuzzle;
    /// <summary>
    /// The type and shape chosen through the brick buttons and type menu. INSERT_BRICKS uses them
    /// to create a brick, and ActionAddToPuzzle uses them to add a pair.
    /// </summary>
    private int brickTypeIndex;
    private int brickShapeIndex;

    // -- Set the panel you want to standby
    public Transform modalWindowsRoot;

    // -- Show the dynamic label
    public S_GUI_SpriteElement contextTypeMenu;

    /// <summary>
    /// Indexed by shape 0 to 6; the type menu is reparented under the pressed button.
    /// </summary>
    public S_GUI_SpriteElement[] brickButtons;

    /// <summary>
    /// Which modal window is open, or -1 for none. It selects the button mapping applied when that
    /// window's transition fires.
    /// </summary>
    private int currentModalPanelIndex = -1;

    /***********************************
     * Property setter methods.
     **********************************/

    private void FocusOnTextField()
    {
        levelNameTextField.transform.localScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// Lights exactly one tool button for each listed status and turns the others off; INTERACT
    /// turns all of them off. In MOVE the cheese or reel button is lit according to the carried
    /// object's type, and both are left as they were when nothing is carried. INSERT_BRICKS and
    /// DESTROY_MODE have no case here and change nothing.
    /// </summary>
    public void ToggleStateButton(EditorStatus status)
    {
        switch (status)
        {
            case EditorStatus.BUILD_ACID:
                staticButton.SetToggleState("Off");
                acidButton.SetToggleState("On");
                waterButton.SetToggleState("Off");
                animaButton.SetToggleState("Off");
                cheeseButton.SetToggleState("Off");
                reelButton.SetToggleState("Off");
                ratButton.SetToggleState("Off");
                destroyButton.SetToggleState("Off");
                backgroundButton.SetToggleState("Off");
                break;
            case EditorStatus.BUILD_STATIC:
                staticButton.SetToggleState("On");
                acidButton.SetToggleState("Off");
                waterButton.SetToggleState("Off");
                animaButton.SetToggleState("Off");
                cheeseButton.SetToggleState("Off");
                reelButton.SetToggleState("Off");
                ratButton.SetToggleState("Off");
                destroyButton.SetToggleState("Off");
                backgroundButton.SetToggleState("Off");
                break;
            case EditorStatus.BUILD_WATER:
                staticButton.SetToggleState("Off");
                acidButton.SetToggleState("Off");
                waterButton.SetToggleState("On");
                animaButton.SetToggleState("Off");
                cheeseButton.SetToggleState("Off");
                reelButton.SetToggleState("Off");
                ratButton.SetToggleState("Off");
                destroyButton.SetToggleState("Off");
                backgroundButton.SetToggleState("Off");
                break;
            case EditorStatus.INSERT_STAR :
                staticButton.SetToggleState("Off");
                acidButton.SetToggleState("Off");
                waterButton.SetToggleState("Off");
                animaButton.SetToggleState("On");
                cheeseButton.SetToggleState("Off");
                reelButton.SetToggleState("Off");
                ratButton.SetToggleState("Off");
                destroyButton.SetToggleState("Off");
                backgroundButton.SetToggleState("Off");
                break;
            case EditorStatus.INSERT_DESTROYS:
                staticButton.SetToggleState("Off");
                acidButton.SetToggleState("Off");
                waterButton.SetToggleState("Off");
                animaButton.SetToggleState("Off");
                cheeseButton.SetToggleState("Off");
                reelButton.SetToggleState("Off");
                ratButton.SetToggleState("Off");
                destroyButton.SetToggleState("On");
                backgroundButton.SetToggleState("Off");
                break;
            case EditorStatus.INSERT_RAT :
				staticButton.SetToggleState("Off");
                acidButton.SetToggleState("Off");
                waterButton.SetToggleState("Off");
                animaButton.SetToggleState("Off");
                cheeseButton.SetToggleState("Off");
                reelButton.SetToggleState("Off");
                ratButton.SetToggleState("On");
                destroyButton.SetToggleState("Off");
                backgroundButton.SetToggleState("Off");
                break;
            case EditorStatus.CHOOSE_BG :
                staticButton.SetToggleState("Off");
                acidButton.SetToggleState("Off");
                waterButton.SetToggleState("Off");
                animaButton.SetToggleState("Off");
                cheeseButton.SetToggleState("Off");
                reelButton.SetToggleState("Off");
                ratButton.SetToggleState("Off");
                destroyButton.SetToggleState("Off");
                backgroundButton.SetToggleState("On");
                break;
            case EditorStatus.MOVE:
                staticButton.SetToggleState("Off");
                acidButton.SetToggleState("Off");
                waterButton.SetToggleState("Off");
                animaButton.SetToggleState("Off");
                ratButton.SetToggleState("Off");
                destroyButton.SetToggleState("Off");
                backgroundButton.SetToggleState("Off");
                if (currentMovableObject)
                {
                    if (currentMovableObject.type == S_MovableObject.ObjectType.CHEESE)
                    {
                        cheeseButton.SetToggleState("On");
                        cheeseButton.SendMessage("SetOverAbsolute", SendMessageOptions.DontRequireReceiver);
                        reelButton.SetToggleState("Off");
                    }
                    else
                    {
                        cheeseButton.SetToggleState("Off");
                        reelButton.SetToggleState("On");
                        reelButton.SendMessage("SetOverAbsolute", SendMessageOptions.DontRequireReceiver);
                    }
                }
                break;
            case EditorStatus.INTERACT:
                staticButton.SetToggleState("Off");
                acidButton.SetToggleState("Off");
                waterButton.SetToggleState("Off");
                animaButton.SetToggleState("Off");
                cheeseButton.SetToggleState("Off");
                reelButton.SetToggleState("Off");
                ratButton.SetToggleState("Off");
                destroyButton.SetToggleState("Off");
                backgroundButton.SetToggleState("Off");
                break;
        }
    }
    public void SetCurrentEditorStatus(EditorStatus status)
    {
        // A different status is stored, then the cursor, buttons and lab panel are set for it and
        // the ghost is updated. Asking for the status that is already active works as a toggle
        // back to INTERACT, and asking for INTERACT while in INTERACT does nothing. Example:
        // pressing the water icon twice goes to BUILD_WATER and then to INTERACT.
        if (currentEditorStatus != status)
        {
            currentEditorStatus = status;
            switch (status)
            {
                case EditorStatus.BUILD_ACID:
                    S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.EDITOR_ACID);
                    ToggleStateButton(EditorStatus.BUILD_ACID);
                    labChoosePanel.Dismiss();
                    break;
                case EditorStatus.BUILD_STATIC:
                    S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.EDITOR_STATIC);
                    ToggleStateButton(EditorStatus.BUILD_STATIC);
                    labChoosePanel.Dismiss();
                    break;
                case EditorStatus.BUILD_WATER:
                    S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.EDITOR_WATER);
                    ToggleStateButton(EditorStatus.BUILD_WATER);
                    labChoosePanel.Dismiss();
                    break;
                // Only the cursor changes; the tool buttons keep their states.
                case EditorStatus.DESTROY_MODE:
                    S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.DESTROY_GAME_IDLE);
                    labChoosePanel.Dismiss();
                    break;
                // The cursor and buttons stay as they are. Entering this status makes the brick
                // manager create the chosen brick in hand.
                case EditorStatus.INSERT_BRICKS:
                    editorScript.InstantiateEditorBrick(brickShapeIndex, brickTypeIndex);
                    labChoosePanel.Dismiss();
                    break;
                case EditorStatus.INSERT_STAR:
                    S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.EDITOR_ANIMA);
                    ToggleStateButton(EditorStatus.INSERT_STAR);
                    labChoosePanel.Dismiss();
                    break;
                case EditorStatus.INSERT_RAT:
                    S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.EDITOR_RAT);
                    ToggleStateButton(EditorStatus.INSERT_RAT);
                    labChoosePanel.Dismiss();
                    break;
                case EditorStatus.INSERT_DESTROYS:
                    S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.DESTROY_GAME_IDLE);
                    ToggleStateButton(EditorStatus.INSERT_DESTROYS);
                    labChoosePanel.Dismiss();
                    break;
                case EditorStatus.CHOOSE_BG:
                    S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.NORMAL);
                    ToggleStateButton(EditorStatus.CHOOSE_BG);
                    break;
                case EditorStatus.INTERACT:
                    S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.NORMAL);
                    // Returning to INTERACT destroys any brick still held in hand.
                    if (editorScript.BrickInHand)
                        Destroy(editorScript.BrickInHand);
                    labChoosePanel.Dismiss();
                    ToggleStateButton(EditorStatus.INTERACT);
                    break;
                case EditorStatus.MOVE:
                    S_CursorManager.instance().ChangeCursor(S_CursorManager.CursorType.EDITOR_MOVE);
                    ToggleStateButton(EditorStatus.MOVE);
                    labChoosePanel.Dismiss();
                    break;
            }
            ControlGhostColor();
        }
        else
        {
            if (status == EditorStatus.INTERACT)
            {
                return;
            }
            else
            {
                // This recursion happens only once. The status here is not INTERACT, so the nested
                // call takes the change branch.
                SetCurrentEditorStatus(EditorStatus.INTERACT);
            }
        }
    }

    /*
     * Brief public methods
     */
    private bool CheckIfBrickAdded(int brickShape, S_Brick.BrickType brickType)
    {
        // A pair matches only when both shape and type are equal. ActionAddToPuzzle increments
        // existing pairs instead of adding new ones, so each pair appears at most once.
        foreach (PUZZLEBRICK_INFO puzzleBrick in bricksPuzzle)
        {
            if (puzzleBrick.shape == brickShape && puzzleBrick.type == brickType)
            {
                return true;
            }
        }
        return false;
    }

    public int GetPuzzleBrickIndex(int brickShape, S_Brick.BrickType brickType)
    {
        // Returns the position of the first match, or -1 when the pair is absent.
        for (int i = 0; i < bricksPuzzle.Count; i++)
        {
            PUZZLEBRICK_INFO puzzleBrick = bricksPuzzle[i];
            if (puzzleBrick.shape == brickShape && puzzleBrick.type == brickType)
            {
                return i;
            }
        }
        return -1;
    }
    #endregion

    #region UniversalControllerMethods
    /// <summary>
    /// Decides whether the ghost shows and accepts input for the active tool at currentMouseIndex,
    /// despite the name. Outside the grid the ghost is hidden and nothing else changes.
    /// INSERT_BRICKS, INSERT_DESTROYS, INSERT_RAT, CHOOSE_BG and DESTROY_MODE have no case below,
    /// so they keep the previous input state.
    /// </summary>
    private void ControlGhostColor()
    {
        if (tileGhostScript == null)
        {
            return;
        }

        if (S_Brick_ManagerEditor.instance().CheckIfIndexOutOfBounds(currentMouseIndex))
        {
            tileGhostScript.Hide(true);
            return;
        }
        else
        {
            tileGhostScript.Hide(false);
        }

        switch (currentEditorStatus)
        {
            // A static tile may not go on any of the cheese's or reel's cells.
            case EditorStatus.BUILD_STATIC:
                if (IsIndexIntersectingReelOrCheese(currentMouseIndex))
                {
                    tileGhostScript.DisableInput();
                }
                else
                {
                    tileGhostScript.EnableInput();
                }
                break;
            case EditorStatus.BUILD_WATER:
            // Water, acid and stars are refused only on a cell that already holds a static
            // element; an empty cell or any other element accepts them.
            case EditorStatus.BUILD_ACID:
            case EditorStatus.INSERT_STAR:
                S_ArrayElement existentElement = S_Brick_ManagerEditor.instance().GetArrayIndex(currentMouseIndex);
                if (existentElement)
                {
                    if (existentElement.elementType == S_ArrayElement.Type.STATIC_ELEMENT)
                    {
                        tileGhostScript.DisableInput();
                    }
                    else
                    {
                        tileGhostScript.EnableInput();
                    }
                }
                else
                {
                    tileGhostScript.EnableInput();
                }
                break;
            // In INTERACT the ghost hides while a brick is held and otherwise shows with input
            // enabled.
            case EditorStatus.INTERACT:
                if (!editorScript.BrickInHand)
                {
                    tileGhostScript.Hide(false);
                    tileGhostScript.EnableInput();
                }
                else
                {
                    tileGhostScript.Hide(true);
                }
                break;
            case EditorStatus.MOVE:
                // In MOVE, input is refused when the carried object is out of bounds, when its
                // cells are occupied, or when the cheese and reel overlap. With nothing carried
                // the state is left unchanged.
                if (currentMovableObject)
                {
                    if (!currentMovableObject.CheckIfOutOfBounds())
                    {
                        tileGhostScript.EnableInput();
                        switch (currentMovableObject.type)
                        {
                            case S_MovableObject.ObjectType.CHEESE:
                                if (IsCheeseObstructed())
                                {
                                    tileGhostScript.DisableInput();
                                }
                                else if (IsCheeseIntersectingReel())
                                {
                                    tileGhostScript.DisableInput();
                                }
                                else
                                {
                                    tileGhostScript.EnableInput();
                                }
                                break;
                            case S_MovableObject.ObjectType.REEL:
                                if (IsReelObstructed())
                                {
                                    tileGhostScript.DisableInput();
                                }
                                else if (IsCheeseIntersectingReel())
                                {
                                    tileGhostScript.DisableInput();
                                }
                                else
                                {
                                    tileGhostScript.EnableInput();
                                }
                                break;
                        }
                    }
                    else
                    {
                        tileGhostScript.DisableInput();
                    }
                }
                break;
        }
    }

    public bool IsCheeseIntersectingReel()
    {
        // Uses the stored positions, not the cursor. The cheese takes its cell and the one to the
        // right; the reel takes a 3 by 2 block around its cell that extends one row up. Example: a
        // cheese at (4,5) and a reel at (6,4) touch, because the reel's upper left cell and the
        // cheese's right cell are both (5,5).
        Vector2[] cheeseIndexes = new Vector2[2];
        cheeseIndexes[0] = editorScript.currentCheesePosition;
        cheeseIndexes[1] = cheeseIndexes[0] + Vector2.right;

        Vector2[] reelIndexes = new Vector2[6];
        reelIndexes[0] = editorScript.currentReelPosition;
        reelIndexes[1] = reelIndexes[0] + Vector2.right;
        reelIndexes[2] = reelIndexes[0] - Vector2.right;
        reelIndexes[3] = reelIndexes[0] + Vector2.up;
        reelIndexes[4] = reelIndexes[3] + Vector2.right;
        reelIndexes[5] = reelIndexes[3] - Vector2.right;

        foreach (Vector2 cheeseIndex in cheeseIndexes)
        {
            foreach (Vector2 reelIndex in reelIndexes)
            {
                if (editorScript.CompareIndex(cheeseIndex, reelIndex))
                {
                    return true;
                }
            }
        }

        return false;
    }

    public bool IsCheeseObstructed()
    {
        // Checks the two cells the cheese would take with its left cell at the cursor. Any array
        // element there blocks it, through Unity's object truth check.
        S_ArrayElement index1 = editorScript.GetArrayIndex(currentMouseIndex);
        S_ArrayElement index2 = editorScript.GetArrayIndex(currentMouseIndex + Vector2.right);

        return index1 || index2;
    }

    public bool IsReelObstructed()
    {
        // The same test over the six cells of the reel's 3 by 2 footprint around the cursor cell.
        S_ArrayElement index1 = editorScript.GetArrayIndex(currentMouseIndex);
        S_ArrayElement index2 = editorScript.GetArrayIndex(currentMouseIndex + Vector2.right);
        S_ArrayElement index3 = editorScript.GetArrayIndex(currentMouseIndex - Vector2.right);
        S_ArrayElement index4 = editorScript.GetArrayIndex(currentMouseIndex + Vector2.up);
        S_ArrayElement index5 = editorScript.GetArrayIndex(currentMouseIndex + Vector2.up + Vector2.right);
        S_ArrayElement index6 = editorScript.GetArrayIndex(currentMouseIndex + Vector2.up - Vector2.right);

        return index1 || index2 || index3 || index4 || index5 || index6;
    }

    public bool IsIndexIntersectingReelOrCheese(Vector2 arrayIndex)
    {
        // Eight cells: the reel's six around its stored position and the cheese's two. A match on
        // any of them blocks a static tile.
        Vector2[] reelIndexes = new Vector2[8];
        reelIndexes[0] = editorScript.currentReelPosition;
        reelIndexes[1] = reelIndexes[0] + Vector2.right;
        reelIndexes[2] = reelIndexes[0] - Vector2.right;
        reelIndexes[3] = reelIndexes[0] + Vector2.up;
        reelIndexes[4] = reelIndexes[3] + Vector2.right;
        reelIndexes[5] = reelIndexes[3] - Vector2.right;

        reelIndexes[6] = editorScript.currentCheesePosition;
        reelIndexes[7] = reelIndexes[6] + Vector2.right;

        foreach (Vector2 reelIndex in reelIndexes)
        {
            if (editorScript.CompareIndex(arrayIndex, reelIndex))
            {
                return true;
            }
        }
        return false;
    }

    public bool CheckIfIndexEmpty(Vector2 arrayIndex)
    {
        // Out-of-bounds cells count as not empty. Inside the grid a cell is empty only when it has
        // no liquid, no star and no destroy marker, and the brick manager reports it free. The
        // bounds check must come first, because liquidElements is indexed directly.
        bool retVal = true;

        if (editorScript.CheckIfIndexOutOfBounds(arrayIndex))
        {
            return false;
        }

        if (editorScript.liquidElements[(int)arrayIndex.x, (int)arrayIndex.y] != null)
        {
            retVal = false;
        }
        if (editorScript.GetStarFromIndex(arrayIndex) != null)
        {
            retVal = false;
        }
        if (editorScript.GetDestroyFromIndex(arrayIndex) != null)
        {
            retVal = false;
        }
        if (!editorScript.CheckIfIndexFree(arrayIndex))
        {
            retVal = false;
        }
        return retVal;
    }
    #endregion

    #region enums
    /// <summary>
    /// The tools that SetCurrentEditorStatus switches between. BUILD_WATER is value 0, the default
    /// for currentEditorStatus until Start requests INTERACT.
    /// </summary>
    public enum EditorStatus
    {
        BUILD_WATER,
        BUILD_ACID,
        BUILD_STATIC,
        INSERT_STAR,
        INSERT_DESTROYS,
        INSERT_BRICKS,
        DESTROY_MODE,
        INTERACT,
        MOVE,
        INSERT_RAT,
        CHOOSE_BG
    }
    #endregion
}
