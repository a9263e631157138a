/*
 * Declares an empty MonoBehaviour component with no behaviour of its own.
 */
using UnityEngine;

public class s_Character : MonoBehaviour 
{
}
