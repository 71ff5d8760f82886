using UnityEngine;

//Главный класс для спрайтов, описывает каждый графический элемент интерфейса
[System.Serializable]
public class S_GUI_SpriteElement : S_GUI_Element 
{
   //Ширина и высота в пискселях в полноразмерном варианте для разрешения 2880х1800
   //Большие размеры из-за того, что это разрешение является одним из самых больших - задача при расчетов масштаба только понижать качество
   public float basicWidth;
   public float basicHeight;
   
   public bool fullScreenWidth;             //Охватывает всю ширину экрана (несмотря на соотношение)
   public float additionalWidth;
   public bool fullScreenHeight;            //Охватывает всю высоту экрана (несмотря на соотношение)
   public float additionalHeight;

   public Vector3 ownColliderScale = new Vector3(1, 1, 1);  //Масштаб коллизии, который еще обязательно подгоняется под отношение экранаЫ
   public SpriteRoot sprite;                                //Ссылка на спрайт, чей размер нуно менять
   public bool createColliderAfterStart;                    //Обязательно ли нужно создавать каплизию после запуска (разрешается в AddComponentMethod)
   public BoxCollider ownCollider;                          //Ссылка на собственную коллизию, которая находится в этом же объекте
   public Vector3 ownColliderOffset;

   public AutoSpriteControlBase buttonBase;                 //ссылка на скрипт обработки нажатий (UIButton/UIRadioBtn.cs)
   public string invokeSoundId;

   private POINTER_INFO.INPUT_EVENT p_whenToInvoke;         //Определяет, когда объект кнопки должен обработать нажатие

   public BoxCollider colliderToScale;                      //Другой объект, размер с которого надо брать, 
   public Transform transformToScale;                       //А также на какой объект зеркалировать размер этого объекта

   private Vector3? p_basicColliderCenter;
   private Vector2? p_basicBleedCompensation;

   public void SetColliderScaleWithRatio(float ratio)
   {
      if (ownCollider)
      {
         // The collider's size follows the sprite's current size, so this must run after SetSize.
         ownCollider.size = new Vector3(sprite.width * ownColliderScale.x, sprite.height * ownColliderScale.y, 1 * ownColliderScale.z);
         // The offset is added to the centre the collider had before the first call.
         if (p_basicColliderCenter == null)
            p_basicColliderCenter = ownCollider.center;
         ownCollider.center = p_basicColliderCenter.Value + ownColliderOffset * ratio;
      }
   }

   public void SetColliderScale()
   {
      SetColliderScaleWithRatio(S_GUIManager.instance().ratio);
   }

   //////////////НЕ ИСПОЛЬЗУЕТСЯ////////////
   public override void RescaleCollider()
   {
      base.RescaleCollider();
      SetColliderScale();
   }


   public override void SetScale()
   {
      if (sprite)
      {
         S_GUIManager GUIManager = S_GUIManager.instance();
         if (fullScreenHeight)
         {
            // This overwrites basicHeight, so the full-screen size replaces the value set in the
            // Inspector from the first call on.
            basicHeight = GUIManager.basicHeight + additionalHeight;
         }
         if (fullScreenWidth)
         {
            basicWidth = GUIManager.basicWidth + additionalWidth;
         }
        

         // The axes scale independently, so the sprite stretches when the screen aspect differs
         // from 16:10.
         sprite.SetSize(basicWidth * GUIManager.widthRatio, basicHeight * GUIManager.heightRatio);

         // The ratio scales the bleed compensation the sprite had before the first call.
         if (p_basicBleedCompensation == null)
            p_basicBleedCompensation = sprite.bleedCompensation;
         sprite.bleedCompensation = p_basicBleedCompensation.Value * (GUIManager.widthRatio + GUIManager.heightRatio) / 2f;
         SetColliderScaleWithRatio((GUIManager.widthRatio + GUIManager.heightRatio) / 2f);
      


         if (colliderToScale)
         {
            
            ////Здесь все достаточно непонятно. Короче говоря колайдер нам нужен не "вдогонку" к спрайту, 
            //а на него. Для чего он нужен? К нему обычно приписывался скрипт, для обработки нажатий, вот только
            //когда перед ним находился другой сайдер (например у кнопки в меню паузы) мы ничего не могли сделать
            //Поэтому колайдер обычный увели, а его коллайдер стал основным.
            Vector3 desiredScale;
            // This placeholder is replaced or destroyed. Only a collider added by the next branch
            // is actually a component.
            BoxCollider colliderToDestroy = new BoxCollider();
            if (!ownCollider)
            {
               colliderToDestroy = gameObject.AddComponent("BoxCollider") as BoxCollider;
               // The collider's x and y become the x and z of the scale, with 50 as the y depth.
               // The target is assumed to be rotated so that y faces the camera.
               desiredScale = new Vector3(colliderToDestroy.size.x, 50, colliderToDestroy.size.y);
            }
            else
            {
               desiredScale = new Vector3(ownCollider.size.x, 50, ownCollider.size.y);
            }
           

            if (transformToScale)
            {
               // Children are detached before the scale changes, so they do not inherit the new
               // scale. The sprite is then re-parented under the scaled transform.
               transformToScale.DetachChildren();
               transformToScale.localScale = desiredScale;
               sprite.transform.parent = transformToScale;
               // The target's collider stays unit-sized, so the transform's scale alone sets its
               // final extent.
               colliderToScale.size = new Vector3(1, 1, 1);
            }
            else
            {
               colliderToScale.size = desiredScale;
            }

            // The temporary collider only serves to measure the default size. Destroying it leaves
            // colliderToScale as the one that takes input.
            Destroy(colliderToDestroy);
         }
         else if (createColliderAfterStart)
         {
            // A collider is added here only when colliderToScale is not set, and it is added with
            // default size.
            gameObject.AddComponent<BoxCollider>();
         }


         //Дело в том, что если спрайт неветдимым не был, то выставленный в префабе флаг для этого не срабатывает, поэтому
         //не сработает
         if (hideAtStart)
         {
            Hide_SpriteElement();
         }
      }
      else
      {
         Debug.LogError("Sprite root not specified, game object name : " + elementTransform.name);
      }
	}

   public override void SetScale(float ratio)
   {
      if (sprite)
      {
         //Все почти также как и выше, но ширина и высота спрайта рассчитывается по-другому
         //А все потому, что так нужно :D
         S_GUIManager GUIManager = S_GUIManager.instance();
         if (fullScreenHeight)
         {
            basicHeight = GUIManager.basicHeight + additionalHeight;
         }
         if (fullScreenWidth)
         {
            basicWidth = GUIManager.basicWidth + additionalWidth;
         }

         // The uniform ratio here keeps the aspect of the basic size, unlike the per-axis version
         // above.
         sprite.SetSize(basicWidth * ratio, basicHeight * ratio);

         if (p_basicBleedCompensation == null)
            p_basicBleedCompensation = sprite.bleedCompensation;
         sprite.bleedCompensation = p_basicBleedCompensation.Value * ratio;
         SetColliderScaleWithRatio(ratio);
         


         if (colliderToScale)
         {
            Vector3 desiredScale;
            BoxCollider colliderToDestroy = new BoxCollider();
            if (!ownCollider)
            {
               colliderToDestroy = gameObject.AddComponent("BoxCollider") as BoxCollider;
               desiredScale = new Vector3(colliderToDestroy.size.x, 50, colliderToDestroy.size.y);
            }
            else
            {
               desiredScale = new Vector3(ownCollider.size.x, 50, ownCollider.size.y);
            }
           
            

            if (transformToScale)
            {
               transformToScale.DetachChildren();
               transformToScale.localScale = desiredScale;
               sprite.transform.parent = transformToScale;
               colliderToScale.size = new Vector3(1, 1, 1);
            }
            else
            {
               colliderToScale.size = desiredScale;
            }

            Destroy(colliderToDestroy);

         }



         if (hideAtStart)
         {
            Hide_SpriteElement();
         }
      }
      else
      {
         Debug.LogWarning("Sprite root not specified, game object name : " + elementTransform.name);
      }
   }
   
   public override void SetRenderCamera(Camera renderCamera)
   {
      sprite.renderCamera = renderCamera;
   }

   //Обработка нажатия на кнопку
   //После данного события отрабатывается функция InputDelegate(ref POINTER_INFO ptr), которая объявлена после
   public override void SetInputDelegate()
   {
      // No input delegate is added without a sound id. A null sound id still passes this check.
      if (buttonBase && invokeSoundId != string.Empty)
      {
         buttonBase.AddInputDelegate(InputDelegate);
         // Button types are checked in order: UIButton, then UIStateToggleBtn, then UIRadioBtn,
         // then UITextField. Text fields play sound on commit, and p_whenToInvoke keeps its
         // default value.
         AutoSpriteControlBase btn = buttonBase.gameObject.GetComponent<UIButton>();
         if (btn == null)
         {
            btn = buttonBase.gameObject.GetComponent<UIStateToggleBtn>();
            if (btn == null)
            {
               btn = buttonBase.gameObject.GetComponent<UIRadioBtn>();
               if (btn == null)
               {
                  btn = buttonBase.gameObject.GetComponent<UITextField>();
                  if (btn == null)
                  {
                     return;
                  }
                  else
                  {
                     (btn as UITextField).AddCommitDelegate(CommitDelegate);
                  }
               }
               else
               {
                  p_whenToInvoke = (btn as UIRadioBtn).whenToInvoke;
               }
            }
            else
            {
               p_whenToInvoke = (btn as UIStateToggleBtn).whenToInvoke;
            }
         }
         else
         {
            p_whenToInvoke = (btn as UIButton).whenToInvoke;
         }
      }
   }
   protected virtual void InputDelegate(ref POINTER_INFO ptr)
   {
      // The sound plays only for the same event type that triggers the button's own action.
      if (ptr.evt == p_whenToInvoke)
      {
         PlayInvokeSound();
      }
   }
   private void CommitDelegate(IKeyFocusable key)
   {
      PlayInvokeSound();
   }

   private void PlayInvokeSound()
   {
      AudioController.Play(invokeSoundId);
   }

   //Вот реализации методов включения и выключения видимости нашего спрайта. Все достаточно просто
   public void Hide_SpriteElement()
   {
      sprite.Hide(true);
   }

   public void Show_SpriteElement()
   {
      sprite.Hide(false);
   }

   public void Hide_SpriteElementRecursively()
   {
      sprite.Hide(true);

      foreach (Transform child in elementTransform)
      {
         // This reaches only direct children. Deeper levels are covered only if each child
         // forwards the message itself.
         child.SendMessage("Hide_SpriteElement",null,SendMessageOptions.DontRequireReceiver);
      }
   }

   public void Show_SpriteElementRecursively()
   {
      sprite.Hide(false);

      foreach (Transform child in elementTransform)
      {
         child.SendMessage("Show_SpriteElement", null, SendMessageOptions.DontRequireReceiver);
      }
   }
}
