/*
 * Adds nothing of its own and behaves exactly as S_Settings.
 */
using UnityEngine;

public class S_Settings_MacAppStore : S_Settings 
{
}
