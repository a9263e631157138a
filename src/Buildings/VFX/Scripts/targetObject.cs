/*
 * Defines an empty Unity component that adds no fields or behaviour.
 */
using UnityEngine;

public class targetObject : MonoBehaviour {

}
