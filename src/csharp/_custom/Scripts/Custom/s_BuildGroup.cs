/*
 * Summarizes a set of build buttons by their completed flags, skipping null entries.
 */
using UnityEngine;

public class s_BuildGroup : MonoBehaviour {

	public s_BuildButton[] buttons;

	public void SaveGroup() {
	}
	
	public int GetLowestBuildingPrice() {
		// Lowest price among incomplete buttons, or 99999 if none remain: prices 5, 3 and 8 with
		// the 3 completed give 5.
		int prevPrice = 99999;
		for(int i = 0, size = buttons.Length; i < size; i++) {
			if ((buttons[i] != null) && (!buttons[i].completed)) {
				int newPrice = buttons[i].price;
				if (newPrice < prevPrice) {
					prevPrice = newPrice;
				}
			}

		}
		
		return prevPrice;
	}
	
	public bool IsCompleted() {
		bool value = true;
		for(int i = 0, size = buttons.Length; i < size; i++) {
			if ((buttons[i] != null) && (!buttons[i].completed)) {
				value = false;
				break;
			}
		}
		
		return value;
	}
	
	public int GetActualIndex() {
		int size = buttons.Length;
		// Index of the first incomplete button, or buttons.Length when all are done.
		int value = size;
		for(int i = 0; i < size; i++) {
			if ((buttons[i] != null) && (!buttons[i].completed)) {
				value = i;
				break;
			}
		}

		return value;
	}
}
