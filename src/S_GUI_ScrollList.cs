using UnityEngine;

public class S_GUI_ScrollList : S_GUI_Element 
{
   public float m_basicViewWidth;
   public float m_basicViewHeight;

   public UIScrollList m_scrollList;

   //остальные методы не переопределяются, проверялись у исходном классе ScrollList.cs
   public override void SetScale(float ratio)
   {
      // The view area is scaled from the reference size, so basic values are in 2880x1800 pixels.
      m_scrollList.viewableArea.x = m_basicViewWidth * ratio;
      m_scrollList.viewableArea.y = m_basicViewHeight * ratio;
   }
}
