using UnityEngine;
using System.Collections;

/// <summary>
/// Base of the in-level tutorials: finds the tutorial's projector (on this object or a child) and
/// runs the tutorial's steps, UpdateCoroutine, which move the projector along its path.
/// </summary>
public class S_Tutorial : S_Mono
{
	[SerializeField] protected Vector3 p_playButtonOffset = new Vector3(0f, 2f, 0f);	//Where the projector hovers, from the reel

	protected S_TutorialProjector screenScript;

	private const string p_undoButtonMethod = "UndoFromButton";	//What the level's undo button invokes

	protected virtual IEnumerator Start()
	{
		screenScript = GetComponentInChildren<S_TutorialProjector>();

		yield return StartCoroutine(UpdateCoroutine());
	}

	/// <summary>
	/// The tutorial's steps. Without steps of its own, a tutorial sends its projector to the end
	/// of the path at once.
	/// </summary>
	public virtual IEnumerator UpdateCoroutine()
	{
		screenScript.GoToLastPathPosition();

		yield break;
	}

	/// <summary>
	/// The play button is the reel: the projector hovers above it, in its own depth.
	/// </summary>
	protected Vector3 GetPlayButtonPosition()
	{
		Vector3 position = S_Reel.instance().GetTransform().position + p_playButtonOffset;
		position.z = screenScript.transform.position.z;

		return position;
	}

	/// <summary>
	/// The undo button is a GUI button (the one that invokes UndoFromButton); its place on the
	/// GUI camera's screen is turned into the level's world, in the projector's depth. Without
	/// such a button the projector stays where it is.
	/// </summary>
	protected Vector3 GetUndoButtonPosition()
	{
		Vector3 position = screenScript.transform.position;

		foreach (UIButton button in FindObjectsOfType<UIButton>())
		{
			if (button.methodToInvoke == p_undoButtonMethod)
			{
				Vector3 viewportPosition = S_GUIManager.instance().guiCamera.WorldToViewportPoint(button.transform.position);
				position = S_Brick_Manager.instance().GetBrickCamera().ViewportToWorldPoint(viewportPosition);
				position.z = screenScript.transform.position.z;
				break;
			}
		}

		return position;
	}
}
