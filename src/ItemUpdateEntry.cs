/*
 * Pairs a spring-trap object with its stage: 0 grow, 1 shrink, 2 finished.
 */
using UnityEngine;

public class ItemUpdateEntry
{    
    public GameObject Item;     
    public int iStatus;    
}
