using UnityEngine;

public class S_GUI_Element : MonoBehaviour 
{
   public enum GUIScaleType
   {
      SCALE_BY_WIDTH,
      SCALE_BY_HEIGHT,
      SCALE_BY_BOTH,
      NOT_SCALE,
   }

   public Transform elementTransform;                //Трансфорам того объекта, к которому данный скрипт крепится

   public float xPosition;                           //Координаты объекта в пикселях
   public float yPosition;

   public bool dontSetPosition;                      //Флаг то того может ли задаваться позицяи объекту

   public GUIScaleType scaleType;                    //Тип масштабирования

   public bool setLocal;                             //Флаг расчета мирового или локального положения объекта

   public bool hideAtStart;                          //Флаг - можно ли объект делать изначально невидимым

   public SpriteRoot parentSprite;                   //Указатель на компонент спрайта

   public bool sendAdditionalSetup;                  //Флаг - надо ли посылать сообщение "выше" после установки всех спрайт-параметров
   public string additionalSetup;                    //По умолчанию - "InitSpriteElement"

   private int layer;
   private Transform curChild;
   private bool p_initiated;

   public void Start()
   {
      //Задача блока - учесть то, что некоторые элементы четко позиционируются относительно друг-друга, а 
      //вычисление этого положения происходит уже в скрипте SpritrRoot он пытается смотреть на renderCamera, которая
      //видна лишь через Update
      layer = gameObject.layer;
      // The object sits on layer 15 while it initialises, and its own layer is put back
      // afterwards.
      gameObject.layer = 15;
      // An element with a parentSprite is not set up here. It waits to receive InitSpriteElement
      // from its parent.
      if (parentSprite == null)
      {
         // This throws if no S_GUIManager instance exists, unless scaleType is NOT_SCALE.
         InitSpriteElement();
      }
      gameObject.layer = layer;
   }

   public void InitSpriteElement()
   {
      if (scaleType != GUIScaleType.NOT_SCALE)
      {
         switch (scaleType)
         {
            case (GUIScaleType.SCALE_BY_WIDTH): SetScale(S_GUIManager.instance().widthRatio); break;
            case (GUIScaleType.SCALE_BY_HEIGHT):SetScale(S_GUIManager.instance().heightRatio); break;
            // Scaling by both axes uses the subclass's parameterless overload, which reads width
            // and height ratios separately.
            case (GUIScaleType.SCALE_BY_BOTH):  SetScale(); break;
         }
      }
      else
      {
         SetScale(1);
      }
      SetPosition();
      SetInputDelegate();
      if (S_GUIManager.instance() != null)
      {
         // Each direct child receives the uniform ratio, which selects the SetScale(float) path.
         // Children with a parentSprite are initialised only through this call.
         foreach (Transform child in elementTransform)
         {
            child.SendMessage("InitSpriteElement", S_GUIManager.instance().ratio, SendMessageOptions.DontRequireReceiver);
         }
      }
      if (sendAdditionalSetup)
      {
         // additionalSetup must name a method. An empty string sends a message that nobody can
         // receive.
         gameObject.SendMessageUpwards(additionalSetup, SendMessageOptions.DontRequireReceiver);
      }
      
      // This flag is set only after the children have been messaged. The menu camera waits on it
      // before moving the menu to the GUI layer.
      p_initiated = true;
   }

   #region spriteMethods
   //О методах этого блока нет смысла говорить, т.к. они совершенно не обощенные и делаются под определенные нужды :D.
   //По умолчанию они ничего не делают и должны использоваться только в ручных классах - наследниках
   public virtual void SetScale(float ratio){}
   public virtual void SetScale(){}
   public virtual void SetInputDelegate(){}
   public virtual void SetRenderCamera(Camera renderCamera){}
   #endregion


   public void SetPosition()
   {
      if (!dontSetPosition)
      {
         if (setLocal)
         {
            SetLocalPosition();
         }
         else
         {
            SetAbsolutePosition();
         }
      }
   }

   //Методы - сеттеры для положения
   public void ResetPosition(float new_xPosition, float new_yPosition)
   {
      xPosition = new_xPosition;
      yPosition = new_yPosition;
      SetPosition();
   }

   private void SetAbsolutePosition()
   {
      // xPosition and yPosition are fractions of half the screen, with -1 to 1 spanning edge to
      // edge. For example, 0.5 on a 1920-wide screen gives x = 480.
      Vector3 absolutePosition = new Vector3(Screen.width / 2f * xPosition,
                                             Screen.height / 2f * yPosition,
                                             elementTransform.position.z);
      elementTransform.position = absolutePosition;
   }

   private void SetLocalPosition()
   {
      if (parentSprite)
      {
         // Local coordinates are measured against half the parent sprite's size instead of the
         // screen.
         Vector3 absolutePosition = new Vector3(parentSprite.width / 2f * xPosition,
                                                parentSprite.height / 2f * yPosition,
                                                elementTransform.localPosition.z);
         elementTransform.localPosition = absolutePosition;
      }
      else
      {
         Vector3 absolutePosition = new Vector3(Screen.width / 2f * xPosition,
                                                Screen.height / 2f * yPosition,
                                                elementTransform.localPosition.z);
         elementTransform.localPosition = absolutePosition;
      }
   }

   //Методы для масштабирования коллизии
   #region colliderMethods
   public virtual void RescaleCollider()
   {
      // The old collider is removed and a fresh one is added. Destroy is deferred until the end of
      // the frame, so both exist for the rest of this frame.
      if (gameObject.collider)
      {
         Destroy(gameObject.collider);
         gameObject.AddComponent<BoxCollider>();
      }
      else
      {
         gameObject.AddComponent<BoxCollider>();
      }
   }
   #endregion

   #region getters/setters
   public void ResetPosition_Vec(Vector2 positionVector)
   {
      xPosition = positionVector.x;
      yPosition = positionVector.y;
      SetPosition();
   }

   public bool IsInititated()
   {
      return p_initiated;
   }
   #endregion
}
