/*
 * Holds one switch record: a scene object and its transform, an integer type and ID, three
 * arguments, three status values and a time.
 */
using System.Xml.Serialization;
using UnityEngine;

public class GameSwitchEntry
{
    // Item
    public GameObject Item;
    
    // transform
    public Transform TempTransform;
    
    public int iType;

    public int iSwitchID;

    public int iArg1;
    public int iArg2;
    public int iArg3;

    public int iStatus1;
    public int iStatus2;
    public int iStatus3;

    public float fTime;
}
