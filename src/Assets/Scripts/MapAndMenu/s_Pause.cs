/*
 * Pause menu singleton, set in Awake, holding panel references. IGM opens the in-game menu.
 */
using UnityEngine;

public class s_Pause : MonoBehaviour
{
	public static s_Pause instance; 
	public s_IGM sIgm;
	public s_Options sOptions;
	public s_BacksPanel sBacksPanel;
	
	/*==============================*/
	
	void Awake()
	{
		instance = this;
	}
	
	public void IGM()
	{
		sIgm.Open();
	}
	
	public void Options()
	{
	}
}
