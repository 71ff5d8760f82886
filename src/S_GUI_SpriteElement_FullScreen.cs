using UnityEngine;

public class S_GUI_SpriteElement_FullScreen : S_GUI_Element 
{
   public SpriteRoot sprite;                             //Ссылка на спрайт, чей размер нуно менять
   public Vector3 ownColliderScale = new Vector3(1, 1,1);//Масштаб коллизии, который еще обязательно подгоняется под отношение экрана
   public BoxCollider ownCollider;                       //Ссылка на собственную коллизию, которая находится в этом же объекте
   public AutoSpriteControlBase buttonBase;              //ссылка на скрипт обработки нажатий (UIButton/UIRadioBtn.cs)
   public Vector3 ownColliderOffset;

   private Vector3? p_basicColliderCenter;

   public void SetColliderScaleWithRatio(float ratio)
   {
      if (ownCollider)
      {
         ownCollider.size = new Vector3(sprite.width * ownColliderScale.x, sprite.height * ownColliderScale.y, 1 * ownColliderScale.z);
         if (p_basicColliderCenter == null)
            p_basicColliderCenter = ownCollider.center;
         ownCollider.center = p_basicColliderCenter.Value + ownColliderOffset * ratio;
      }
   }

   //////////////НЕ ИСПОЛЬЗУЕТСЯ////////////
   public void SetColliderScale()
   {
      SetColliderScaleWithRatio(S_GUIManager.instance().ratio);
   }

   public override void SetScale(float ratio)
   {
      float hRatio = S_GUIManager.instance().heightRatio;
      float wRatio = S_GUIManager.instance().widthRatio;
      S_GUIManager.aspectRatio currentRatio = S_GUIManager.instance().gameRatio;
      switch (currentRatio)
      {
         // Only at 16:9 does the sprite stretch per axis. Other aspects scale both sides by
         // height, which keeps proportions but can be wider or narrower than the screen.
         case (S_GUIManager.aspectRatio.ratio_16_9):
            //Работа происходит на указателе спрайта, в данном случае на классе отрисовки спрайтов SpriteRoot
            sprite.SetSize(S_GUIManager.instance().basicWidth * wRatio, S_GUIManager.instance().basicHeight * hRatio);
            break;

         default:
            sprite.SetSize(S_GUIManager.instance().basicWidth * hRatio, S_GUIManager.instance().basicHeight * hRatio);
            break;
      }

      // The collider offset is applied without scaling, and the size comes from the sprite's new
      // size.
      SetColliderScaleWithRatio(1);

      // The null check comes after SetSize, so a missing sprite throws above before it is logged.
      if (sprite)
      {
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

   //Ставим в соответствие одну камеру нанесения спрайта для скрипта индикации спрайта и самой кнопки
   public override void SetRenderCamera(Camera renderCamera)
   {
      sprite.renderCamera = renderCamera;
   }

   //Обработка нажатия на кнопку
   //После данного события отрабатывается функция MyDelegate(ref POINTER_INFO ptr), которая объявлена после
   public override void SetInputDelegate()
   {
      if (buttonBase)
      {
         buttonBase.AddInputDelegate(MyDelegate);
      }
   }
   private void MyDelegate(ref POINTER_INFO ptr)
   {
      // A tap is rewritten as a release before the button handles it, so buttons that act on
      // release also respond to taps.
      if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
      {
         ptr.evt = POINTER_INFO.INPUT_EVENT.RELEASE;
      }
   }

   //Вот реализации методов включения и выключения видимости нашего спрайта. Все достаточно просто
   public void Hide_SpriteElement()
   {
      sprite.Hide(true);
   }

   public void Show_SpriteElement()
   {
      sprite.Hide(false);;
   }

   public void Hide_SpriteElementRecursively()
   {
      sprite.Hide(true);

      foreach (Transform child in elementTransform)
      {
         child.SendMessage("Hide_SpriteElement", null, SendMessageOptions.DontRequireReceiver);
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
