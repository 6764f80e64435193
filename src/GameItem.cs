/*
 * Holds an item type and its amount, zero by default.
 */
using UnityEngine;

public class GameItem : MonoBehaviour {
    public Valuables.Item Type;
    public int Amount = 0;

}
