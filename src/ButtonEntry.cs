/*
 * Holds one level button's transforms, its three state icons, its index, its score and one boolean
 * per icon.
 */
using UnityEngine;

public struct ButtonEntry{

	public Transform ButtonObj;
	public Transform LevelButton;

	public Transform StateIcon1;
	public Transform StateIcon2;
	public Transform StateIcon3;
	
	public int iLevelButtonIndex;
	public int iScore;
	
	public bool bShoeStateIcon1;
	public bool bShoeStateIcon2;
	public bool bShoeStateIcon3;

}
