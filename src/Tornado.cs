/// <summary>
/// A tornado read from the map: its size and the grid cell it sits on.
/// </summary>
public class Tornado
{
    public int Size;
    public int x;
    public int y;
}
