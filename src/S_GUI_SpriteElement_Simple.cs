using UnityEngine;

//сглажена версия элемента спрайта интерфейса
[System.Serializable]
public class S_GUI_SpriteElement_Simple : S_GUI_Element
{
   //Ширина и высота в пискселях в полноразмерном варианте для разрешения 2880х1800
   //Большие размеры из-за того, что это разрешение является одним из самых больших - задача при расчетов масштаба только понижать качество
   public float basicWidth;
   public float basicHeight;

   public bool fullScreenWidth;              //Охватывает всю ширину экрана (несмотря на соотношение)
   public bool fullScreenHeight;             //Охватывает всю высоту экрана (несмотря на соотношение)
   public bool scaleByFullHeight;      
   public bool scaleByFullWidth;

   public Vector2 additionalPixels = Vector2.zero;

   public SimpleSprite sprite;                               //Ссылка на спрайт, чей размер нуно менять

   private Vector2? p_basicBleedCompensation;

   public override void SetScale()
   {
      if(sprite)
      {
         S_GUIManager GUIManager = S_GUIManager.instance();

         //Если имеются флаги о масштабировании по всему окну просмотра - то рассчитываем координаты с учетом текущего разрешения
         //ХАК, если скть
         if (scaleByFullWidth || scaleByFullHeight)
         {
            if (scaleByFullHeight)
            {
               // Float division, so basicHeight must not be zero. For example, if Screen.height is
               // 900, basicWidth is 2000 and basicHeight is 1000, the ratio is 0.9 and the size is
               // 1800x900.
               float ratio = Screen.height / basicHeight;
               float width = ratio * basicWidth;
               // Height wins when both flags are set, and the width then follows the texture's
               // aspect.
               sprite.SetSize(width, Screen.height);
            }
            else
            {
               float ratio = Screen.width / basicWidth;
               float height = ratio * basicHeight;
               sprite.SetSize(Screen.width, height);
            }
         }
         else
         {
            //Если есть флаг о том, что спрайт на весь экран, не зависимо от масштаба то надо масштабировать ширину
            if (fullScreenWidth)
            {
               // This overwrites basicWidth, so extra pixels are added to the reference width once
               // and not again on later calls.
               basicWidth = GUIManager.basicWidth + additionalPixels.x;
            }
            //Так же и для высоты
            if (fullScreenHeight)
            {
               basicHeight = GUIManager.basicHeight + additionalPixels.y;
            }

            

            //Расчетные формулы для размера спрайта
            sprite.SetSize(basicWidth * GUIManager.widthRatio, basicHeight * GUIManager.heightRatio);
         }

         //Компенсация выступа для масштабных спрайтов большого размера для тонкой отрисовки
         if (p_basicBleedCompensation == null)
            p_basicBleedCompensation = sprite.bleedCompensation;
         sprite.bleedCompensation = p_basicBleedCompensation.Value * (GUIManager.widthRatio + GUIManager.heightRatio) / 2f;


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

   //Метод масштабирования спрайта с учетом масштабного коэффицента ratio
   public override void SetScale(float ratio)
   {
      if(sprite)
      {
         S_GUIManager GUIManager = S_GUIManager.instance();

         if (scaleByFullWidth || scaleByFullHeight)
         {
            if (scaleByFullHeight)
            {
               float newRatio = Screen.height / basicHeight;
               float width = newRatio * basicWidth;
               sprite.SetSize(width, Screen.height);
            }
            else
            {
               float newRatio = Screen.width / basicWidth;
               float height = newRatio * basicHeight;
               sprite.SetSize(Screen.width, height);
            }
         }
         else
         {
            //Если есть флаг о том, что спрайт на весь экран, не зависимо от масштаба то надо масштабировать ширину
            if (fullScreenHeight)
            {
               // Unlike the parameterless path, additionalPixels is not added here.
               basicHeight = GUIManager.basicHeight;
            }
            if (fullScreenWidth)
            {
               basicWidth = GUIManager.basicWidth;
            }
            

            //Расчетные формулы для размера спрайта
            sprite.SetSize(basicWidth * ratio, basicHeight * ratio);
         }

         //Компенсация выступа для масштабных спрайтов большого размера для тонкой отрисовки
         if (p_basicBleedCompensation == null)
            p_basicBleedCompensation = sprite.bleedCompensation;
         sprite.bleedCompensation = p_basicBleedCompensation.Value * ratio;


         //Дело в том, что если спрайт неветдимым не был, то выставленный в префабе флаг для этого не срабатывает, поэтому
         //не сработает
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


   //Ставим в соответствие одну камеру нанесения спрайта для скрипта индикации спрайта и самой кнопки
   public override void SetRenderCamera(Camera renderCamera)
   {
      sprite.renderCamera = renderCamera;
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
