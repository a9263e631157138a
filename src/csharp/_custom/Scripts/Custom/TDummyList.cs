/*
 * Serializable holder for a Transform array sized by its constructor.
 */
using UnityEngine;

[System.Serializable]
public struct TDummyList {
	public Transform[] list;
	
	public TDummyList(int iCount) {
		list = new Transform[iCount];
	}
}
