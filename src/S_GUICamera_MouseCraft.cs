using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//Класс, который описывает при перегрузке сцены появление/исчезание меню
public class S_GUICamera_MouseCraft : S_GUI_Camera 
{
   [SerializeField]
   private Transform p_thisTransform;           //Трансформ, на котором будет создаваться меню
   public GameObject menuGUIObject = null;      //Указатель на основной префаб меню, с которым работает этот класс


   //СИНГЛТОН////
   private static S_GUICamera_MouseCraft Instance = null;

	/// <summary>
	/// Runs the base Awake first so the camera's orthographic size and persistence are set up even
	/// on a duplicate that is then destroyed.
	/// </summary>
	override protected void Awake()
	{
      base.Awake();
      if (Instance == null)
      {
         Instance = this;
      }
      else
      {
         // Only the first instance survives; a later copy, for example from reloading the scene
         // that holds this camera, removes its whole game object.
         Destroy(gameObject);
      }
   }

   //Внешняя функция, которая будет вызываться для отрисовки меню.
   public void LoadMainMenu()
   {
      //Если уже было создано меню при прошлом запуске игры, то надо его просто включить
      if (menuGUIObject != null)
      {
         // A menu kept from an earlier load is only re-enabled, so it is not instantiated a second
         // time.
         if (!menuGUIObject.activeSelf)
         {
            menuGUIObject.SetActive(true);
         }
      }
      //Если не было того определим что включать
      else
      {
         // The prefab is created at the origin and then parented, so its final place comes from
         // the local position set below.
         menuGUIObject = GameObject.Instantiate(S_Settings.Instance.menuGUIPrefab, Vector3.zero, Quaternion.identity) as GameObject;
         Transform menuTransform = menuGUIObject.transform;
         menuTransform.parent = p_thisTransform;
         // Puts the menu 5 units in front of this transform in local z, so it stays within the GUI
         // camera's view.
         menuTransform.localPosition = new Vector3(0, 0, 5);
         // Moving to the GUI layer waits until every element has finished its own setup, which
         // happens in their Start.
         StartCoroutine(WaitForInitialization());
      }
   }

   private IEnumerator WaitForInitialization()
   {
      bool waitForMenuInitialization = true;
      // The element list is taken once, so elements created later under this object are never
      // waited on. An empty list ends the wait after a single pass.
      S_GUI_Element[] guiElements = GetComponentsInChildren<S_GUI_Element>();
      while (waitForMenuInitialization)
      {
         waitForMenuInitialization = false;
         foreach (S_GUI_Element guiElement in guiElements)
         {
            if (!guiElement.IsInititated())
            {
               waitForMenuInitialization = true;
               break;
            }
         }
         // The wait still runs after the check that finds everything ready, so the layer change
         // always comes at least 0.1 s later.
         yield return new WaitForSeconds(0.1f);
      }

      // Elements temporarily switch layers while they initialise, so the GUI layer is applied only
      // after all of them have finished.
      S_Helper.MoveToLayerRecursively(menuGUIObject.transform, LayerMask.NameToLayer("GUI"));
   }

   //Внешняя функция для расгрузки основного префаба меню
   public void DestroyMainMenuGUI()
   {
      // Unity's overloaded bool check also catches an object that was already destroyed. The field
      // keeps its reference, so a later LoadMainMenu sees it as not null.
      if (menuGUIObject)
      {
         GameObject.Destroy(menuGUIObject);
      }
   }

   //Метод, который работает дополнительно к основному меню при запуске уровней. 
   //Он вызывается когда сцена уже загружена, но до того как она отображена на экране
   public void OnSceneLoadEnd(string sceneName)
   {
      switch (sceneName)
      {
         case "logo":
         case "videoPlayer":
         case "videoPlayer_ffmpeg":
            break;
         default:
            // Outside the menu scene, only depth is cleared, so the GUI is drawn on top of the
            // scene camera's image.
            if (sceneName != S_Settings.Instance.menuSceneName)
            {
               orthoCamera.clearFlags = CameraClearFlags.Depth; 
            }
            break;
      }
   }

   //Метод, работает дополнительно к внешнему меню, вызывается когда начинается загрузка новой сцены
   public void OnSceneLoadStart(string sceneLoadingTo)
   {
      // Level, editor, logo and video scenes leave the clear flags as they are. Only a load into
      // the menu scene restores the solid black background.
      switch (sceneLoadingTo)
      {
         case "universalLevel":
         case "levelEditor":
         case "levelEditor_Low":
         case "logo":
         case "videoPlayer":
         case "videoPlayer_ffmpeg":
            break;

         default:
            //Если сцена в которую загружаемся не является сценой уровня, то надо задать очищение буфера цвета камеры
            if (sceneLoadingTo == S_Settings.Instance.menuSceneName)
            {
               orthoCamera.clearFlags = CameraClearFlags.SolidColor;
               orthoCamera.backgroundColor = Color.black;
            }
            break;
      }
   }

   #region he;perMethods
   /// <summary>
   /// Returns null until some instance has run Awake.
   /// </summary>
   public static S_GUICamera_MouseCraft instance()
   {
      return Instance ;
   }

   public Camera GetCameraObject()
   {
      return orthoCamera;
   }

   public Transform GetTransform()
   {
      return p_thisTransform;
   }
   #endregion
}
