/*
 * Wii U input manager: it keeps the base input object, mouse polling yields once and ends, input
 * type changes are ignored, it reports "WiiU", and the loader button update throws.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class S_InputManager_WiiU : S_InputManager
{
	protected override S_InputEx CreateInputEx()
    {
        return base.CreateInputEx();
    }

    protected override IEnumerator UpdateMouse()
    {
        yield return null;
    }

    public override void ChangeInputType(InputType newInputType, bool controlCursorVisibility = true)
    {
        // Does nothing
    }

    public override string GetInputString()
    {
        return "WiiU";
    }

    protected override IEnumerator UpdateButtonsInLoader()
    {
        throw new InvalidOperationException("This method should never be called when running on Wii U");
    }
}
