/// <summary>
/// The player's place on the map. MapPlayer.Level is the level in play.
/// </summary>
public class PLayerInfo
{
    public static PLayerInfo MapPlayer = new PLayerInfo();
    public int Level = 1;
}
