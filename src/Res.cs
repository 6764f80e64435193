using UnityEngine;

/// <summary>
/// The scene's art tables: sprites, prefabs, materials and animator controllers.
/// </summary>
public class Res : MonoBehaviour
{
    public static Res res;

    /// <summary>
    /// Plain jewels by type; 6 is the magic jewel.
    /// </summary>
    public Sprite[] jewelSprites;
    public Sprite[] BoomPowerSprite;
    public Sprite[] LightPowerSprite;
    public Sprite[] FzBoomSprites;
    public Sprite[] BoxSprites;
    public Sprite[] EnergySprites;
    public Sprite[] ItemSprite;
    public Sprite SuperBird;
    public GameObject[] EffectPrefabs;
    public GameObject[] BorderPrefabs;
    public Material[] jewelsMaterial;
    public Material[] featherMaterial;
    public Material[] eggMaterial;
    /// <summary>
    /// 0 to 5 the birds of each colour, 6 a plain jewel, 8 the jewel of type 9.
    /// </summary>
    public RuntimeAnimatorController[] runtimeAnimatorController;

    void Awake()
    {
        res = this;
    }
}
