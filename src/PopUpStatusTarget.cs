/*
 * Marks which mech part a popup belongs over.
 */
using UnityEngine;

public class PopUpStatusTarget : MonoBehaviour
{
	public PopUpStatusManager.PopUpStatusTargetID TargetID;
}
