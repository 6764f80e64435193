using UnityEngine;

/// <summary>
/// Game-wide enums, constants and PlayerPrefs keys shared by the home and play scenes.
/// </summary>
public class Valuables
{
    public enum GameState { PREPARE, PLAYING, DELAY, PAUSE, WIN, LOSE, RATE, INVITE, SHOPPING, WARNING, GETFREECOIN };
    public enum Item { SUPERBIRD, HAMMER, BOOM, SPIRAL, ROCKET };
    public enum JewelPower { NOMAL, BOOM, LIGHTING, MAGIC, FREEZEBOOM };

    /// <summary>
    /// Jewel.birdType values: a jewel either holds no bird or a bird.
    /// </summary>
    public class BirdType
    {
        public const int NULL = 0;
        public const int BIRD = 1;
    }

    /// <summary>
    /// Item count keys: 0 hammer, 1 boom, 2 spiral, 3 rocket.
    /// </summary>
    public static readonly string[] KEYITEM = { "HAMMER", "BOOM", "SPIRAL", "ROCKET" };
    public const string KEY_COIN = "gold";
    public const string KEY_RATE = "RATE";
    /// <summary>
    /// The highest level the player has unlocked.
    /// </summary>
    public const string KEY_LEVEL = "LEVEL";

    public const int COST_HAMMER = 30;
    public const int COST_BOOM = 40;
    public const int COST_MAGIC = 50;
    public const int COST_ROCKET = 40;

    public const float POPUP_DELAY_TIME = 0.5f;
    public const string POPUP_HIDE_ANIMATION = "HidePopup";
    public const string SCENE_PLAY = "PlayScene";
    public const string SCENE_SELECTMAP = "SelectMapScene";

    /// <summary>
    /// Crash animation states for jewel types 0 to 5.
    /// </summary>
    public static readonly string[] CrashTrigger = { "Red", "Orange", "Yellow", "Green", "Blue", "Purple" };

    public static Vector3 JewelCrashPos = new Vector3(0, 0, -0.2f);
    public static Vector3 ScorePos = new Vector3(0, 0.3f, -0.4f);
    public static Vector3 EffectInsideObjPos = new Vector3(0, 0, -0.01f);

    /// <summary>
    /// Birds to rescue in the level in play, read from its map.
    /// </summary>
    public static int GAMETARGET;
}
