/*
 * A marker component carrying a single public Transition flag, false by default.
 */
using UnityEngine;

public class FloorItem : MonoBehaviour 
{

	public bool Transition = false;
}
