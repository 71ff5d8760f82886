/*
 * Turns its object off on wake when graphic effects are disabled in settings.
 */
using UnityEngine;

public class S_BackgroundMachines : MonoBehaviour
{
	void Awake()
	{
		if (!S_Settings.Instance.graphicEffects)
			gameObject.SetActive(false);
	}
}
