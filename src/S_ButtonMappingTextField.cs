/*
 * Button mapping for screens of text fields. The highlighted field is scaled to full size, the
 * others to 0.8, and the highlighted one is kept in currentTextField. With touch input, a pressed
 * field takes UI focus, and focus is cleared when this object is destroyed.
 */
using UnityEngine;

[System.Serializable]
public class S_ButtonMappingTextField : S_ButtonMapping
{
    public UITextField[] textFields;
    public UITextField currentTextField;

    void Awake()
    {
        // Each field reports its pointer events to InputDelegate, so textFields must be filled
        // before Awake.
        foreach (UITextField txtField in textFields)
        {
            txtField.AddInputDelegate(InputDelegate);
        }
    }

    public override void SetThisButtonMapping()
    {
        if (S_InputManager.instance().CurrentInputType != S_InputManager.InputType.TOUCH)
        {
            S_InputManager.instance().SetAndInitMapping(this, goToStartPositionOnStart);
        }
        else
        {
            S_InputManager.instance().SetAndInitMapping(this, false);
            // On touch the first field takes focus at once, so textFields needs at least one
            // entry.
            UIManager.instance.FocusObject = textFields[0];
        }
    }

    public override void PositionChangedCallback()
    {
        // Stays null when the current element is not one of the text fields.
        currentTextField = null;
        foreach (UITextField txtField in textFields)
        {
            if (txtField.gameObject == uiElements[currentUiElementIndex].gameObject)
            {
                currentTextField = txtField;
                txtField.transform.localScale = new Vector3(1, 1, 1);
            }
            else
            {
                txtField.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            }
        }
    }

    void InputDelegate(ref POINTER_INFO pointer)
    {
        if (S_InputManager.instance().CurrentInputType == S_InputManager.InputType.TOUCH && pointer.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            currentTextField = pointer.targetObj as UITextField;
            (pointer.targetObj as UITextField).transform.localScale = new Vector3(1, 1, 1);
            UIManager.instance.FocusObject = pointer.targetObj;
        }        
    }

    void OnDestroy()
    {
        if (UIManager.instance)
        {
            UIManager.instance.FocusObject = null;
        }
    }
}
