using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

/// <summary>
/// Play-scene state shared by the board, the effects and the popups. Start begins the level.
/// </summary>
public class GameController : MonoBehaviour
{
    public static GameController action;

    public Valuables.GameState gameState;
    public Jewel Virus;
    public List<Tornado> Tornados = new List<Tornado>();
    public int StepCount;
    public int Score;
    /// <summary>
    /// Birds rescued so far.
    /// </summary>
    public int Target;
    public Physics2DRaycaster Raycaster;
    /// <summary>
    /// Item buttons: 0 super bird, 1 hammer, 2 boom, 3 spiral, 4 rocket.
    /// </summary>
    public Collider2D[] ItemColliders;
    /// <summary>
    /// Items in the order of ItemColliders; Items[0] is the super bird.
    /// </summary>
    public GameItem[] Items;
    public Jewel lastJewel;

    void Awake()
    {
        action = this;
    }

    void Start()
    {
        GribManager.manager.MapReader(PLayerInfo.MapPlayer.Level);
        GetPlayerItem();
        GribManager.manager.JewelGribCreate();
    }

    /// <summary>
    /// Rereads the stored counts; KEYITEM[i] belongs to Items[i + 1].
    /// </summary>
    public void GetPlayerItem()
    {
        for (int i = 0; i < Valuables.KEYITEM.Length; i++)
        {
            Items[i + 1].Amount = PlayerPrefs.GetInt(Valuables.KEYITEM[i], 0);
        }
    }

    public void UnLockNextLevel()
    {
        if (PlayerPrefs.GetInt(Valuables.KEY_LEVEL, 1) <= PLayerInfo.MapPlayer.Level)
        {
            PlayerPrefs.SetInt(Valuables.KEY_LEVEL, PLayerInfo.MapPlayer.Level + 1);
        }
    }
}
