/*
 * Scales the text field like other sprite elements, then waits for its caret sprite and sizes and
 * offsets it by the same ratio.
 */
using UnityEngine;
using System.Collections;

public class S_GUI_TextField : S_GUI_SpriteElement 
{
   public float carretWidth;
   public float carretHeight;

   public Vector3 caretOffset;

   public UITextField textField;
   public override void SetScale(float ratio)
   {
      base.SetScale(ratio);
      StartCoroutine(SetupCaret(ratio));
   }

   private IEnumerator SetupCaret(float ratio)
   {
      AutoSprite caret = null;
      // Checks once per frame until an AutoSprite exists on this object or its children, and keeps
      // polling while none does.
      do
      {
         caret = GetComponentInChildren<AutoSprite>();
         yield return null;
      }
      while (caret == null);
      caret.SetSize(carretWidth * ratio, carretHeight * ratio);
      Vector3 offsetToSet = caretOffset * ratio;
      offsetToSet.z = -0.1f;
      caret.SetOffset(offsetToSet);
   }
}
