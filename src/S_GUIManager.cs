using UnityEngine;

//Задача этого класса - рассчитать параметры для масштабирования графических спрайтов интерфейса, что бы они
//правильно отображались на любом мониторе без потери качества.
[System.Serializable]
public class S_GUIManager : MonoBehaviour 
{
   //Соотношения для размеров графических спритов
   public enum aspectRatio
   {
      ratio_16_9,
      ratio_16_10,
      ratio_5_3,
      ratio_4_3,
      ratio_3_2,
   }

   public float basicWidth;      //Пикселей на ширину экрана
   public float basicHeight;     //Пикселей на высоту экрана

   [HideInInspector]
   public float ratio;           //Соотношение размера окна отображения к базовому (1 / (basicWidth / window.width))      
   [HideInInspector]
   public float widthRatio;      //Соотношение ширины окна отображения к базовому (1 / (basicHeidth / window.height))
   [HideInInspector]
   public float heightRatio;     //Соотношение высоты окна отображения к базовому 
   [HideInInspector]
   public float screenAspectRatio;//Соотношение ширины к высоте текущего разрешения экрана
   [HideInInspector]
   public aspectRatio gameRatio; //Ближайшее из возможных соотношений к текущему

   public Camera guiCamera;      //Камера, которая отрисовывает спиртйы интерфейса

   //РЕАЛИЗАЦИЯ СИНГЛТОНА////
   private static S_GUIManager Instance = null;
   /// <summary>
   /// The object is marked as persistent before the duplicate check, so a destroyed duplicate was
   /// also flagged. Only the first instance is kept as the singleton.
   /// </summary>
   private void Awake()
   {
      DontDestroyOnLoad(gameObject);
      if (Instance)
      {
         Destroy(gameObject);
      }
      else
      {
         Instance = this;
      }
      // 2880x1800 is the reference resolution for all sprite sizes. Assigning it here overrides
      // any value set in the Inspector.
      basicWidth = 2880;
      basicHeight = 1800;
      // Init also runs on a duplicate that is about to be destroyed, so guiCamera must be assigned
      // on every copy.
      Init();
   }

   //Метод для расчета всех необходимых данных
   public void Init()
   {
      // This is stored for other code but is not used in the matching below, which reads the
      // camera's aspect.
      screenAspectRatio = (float)Screen.width / (float)Screen.height;

      float cameraAspect = guiCamera.aspect;


      //Метод по определению ближайшего соотношения
      if (Mathf.Approximately(cameraAspect, 16f/9f))
      {
         gameRatio = aspectRatio.ratio_16_9;
      }
      else if(Mathf.Approximately(cameraAspect, 16f / 10f))
      {
         gameRatio = aspectRatio.ratio_16_10;
      }
      else if(Mathf.Approximately(cameraAspect, 5f / 3f))
      {
         gameRatio = aspectRatio.ratio_5_3;
      }
      else if(Mathf.Approximately(cameraAspect, 4f / 3f))
      {
         gameRatio = aspectRatio.ratio_4_3;
      }
      else if(Mathf.Approximately(cameraAspect, 3f / 2f))
      {
         gameRatio = aspectRatio.ratio_3_2;
      }
      else
      {
         gameRatio = aspectRatio.ratio_16_9;
      }

      // For example, at 1440x900 both widthRatio and heightRatio are 0.5. At 1920x1080, widthRatio
      // is about 0.667 and heightRatio is 0.6.
      widthRatio = Screen.width / basicWidth;
      heightRatio = Screen.height / basicHeight;
      // The uniform ratio always follows width, so at wide aspects height-bound elements can grow
      // taller than the screen.
      ratio = widthRatio;
   }

   #region outerMethods
   public static S_GUIManager instance()
   {
      if (Instance)
      {
         return Instance ;
      }
      return null;
   }
   #endregion
}
