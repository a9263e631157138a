/*
 * Unity component with no methods of its own; it only exposes one public integer field, which
 * Unity serializes and shows in the Inspector.
 */
using UnityEngine;

#region typedef

#endregion

public class s_SpiderWeb : MonoBehaviour
{
	public int template;


	#region public functions

	#endregion


	#region system functions
	#endregion


	#region internal functions

	#endregion
}
