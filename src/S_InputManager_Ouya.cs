/*
 * OUYA input manager: Start throws once it runs, mouse polling yields once and ends, input type
 * changes are ignored, it reports "Ouya", and the loader button update throws.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class S_InputManager_Ouya : S_InputManager
{
    protected override IEnumerator Start()
    {
        throw new NotSupportedException("Must be execute on OUYA");
        // yield break makes Start an iterator, so the exception is raised when the coroutine is
        // first advanced.
        yield break;
    }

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
        // Can't change input on OUYA
    }

    public override string GetInputString()
    {
        return "Ouya";
    }

    protected override IEnumerator UpdateButtonsInLoader()
    {
        throw new InvalidOperationException("This method should never be called when running on OUYA");
    }
}
