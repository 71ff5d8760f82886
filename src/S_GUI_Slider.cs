using UnityEngine;

public class S_GUI_Slider : S_GUI_SpriteElement 
{
   public float knobWidth;
   public float knobHeight;

   //Ссылка на слайдер
   public UISlider slider;

   public float stopKnobFromEdge;

   public override void SetScale(float ratio)
   {
      // The base call resizes the track sprite. The slider's own knob fields are then scaled by
      // the same ratio.
      base.SetScale(ratio);
      //Зачем дальше описан этот код? Дело в том, что слайдер работает полнотсью на своих скриптах, поэтому без нескольких дополнительных
      //вмешательств в его скрипт ничего не получится. Ниже описаные как меняются параметры у самого слайдера
      slider.knobSize.x = knobWidth * ratio;          //Размер ползунка в пикселях
      slider.knobSize.y = knobHeight * ratio;
      slider.stopKnobFromEdge = stopKnobFromEdge * ratio; //Отступ

      //Что бы не происходили погрешности вычислений из-за дробных пикселей, каждый скрипт ползунка трансформ устанавливает Math.CelLToInt(knobSize.x/y)
      //Но так как в скрипте слайдера второстепенные объекты не обрабатываются, то каждый компонент фона и ползунка на слайдере оно и бустактирует
      if (slider.GetKnob())
      {
         // The knob sprite is resized directly, since the slider does not resize it from knobSize.
         slider.GetKnob().SetSize(knobWidth*ratio, knobHeight*ratio);
      }
   }

   public override void SetInputDelegate()
   {
      // This replaces the base version, so no invokeSoundId check or whenToInvoke lookup happens
      // for sliders.
      if (buttonBase != null)
      {
         buttonBase.AddInputDelegate(InputDelegate);
      }
   }

   //Простая функция обработки нажатий на слайдер
   protected override void InputDelegate(ref POINTER_INFO ptr)
   {
      // Release, release-off and tap play the off sound. Press plays the on sound, and other
      // events are ignored.
      if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF || ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
      {
         AudioController.Play("ToggleOff");
      }
      else if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
      {
         AudioController.Play("ToggleOn");
      }
   }
}
