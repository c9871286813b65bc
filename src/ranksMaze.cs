/*
 * Plain data record pairing an index with monster and captain IDs.
 */
using UnityEngine;
using UnityEngine.UI;
public class ranksMaze
{
    public int index;
    public int monsterID;
    public int captainID;

}
