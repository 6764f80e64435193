using UnityEngine;

/// <summary>
/// Looks for a move: a swap of two neighbouring jewels that lines up three of one colour.
/// </summary>
public class Supporter : MonoBehaviour
{
    public static Supporter sp;
    public bool ismoremove;
    /// <summary>
    /// The hint marker put over the jewel to move.
    /// </summary>
    public GameObject Hint;

    void Awake()
    {
        sp = this;
    }

    /// <summary>
    /// Sets ismoremove; with isShow the hint marks the jewel of the first move found.
    /// </summary>
    public void GetSupport(bool isShow)
    {
        GribManager grib = GribManager.manager;
        int[,] types = new int[grib.mapSizeX, grib.mapSizeY];
        for (int x = 0; x < grib.mapSizeX; x++)
            for (int y = 0; y < grib.mapSizeY; y++)
                types[x, y] = (grib.Jewels[x, y] != null && !grib.Jewels[x, y].isDestroy && grib.Jewels[x, y].JewelType < 6) ? grib.Jewels[x, y].JewelType : -1;

        ismoremove = false;
        for (int x = 0; x < grib.mapSizeX && !ismoremove; x++)
            for (int y = 0; y < grib.mapSizeY && !ismoremove; y++)
            {
                if (x + 1 < grib.mapSizeX && TrySwap(types, x, y, x + 1, y))
                    ShowHint(isShow, grib.Jewels[x, y]);
                else if (y + 1 < grib.mapSizeY && TrySwap(types, x, y, x, y + 1))
                    ShowHint(isShow, grib.Jewels[x, y]);
            }
    }

    public void DisableSP()
    {
        Hint.SetActive(false);
    }

    void ShowHint(bool isShow, Jewel jewel)
    {
        ismoremove = true;
        if (isShow)
        {
            Hint.transform.position = jewel.transform.position + new Vector3(0, 0, -0.5f);
            Hint.SetActive(true);
        }
    }

    bool TrySwap(int[,] types, int x1, int y1, int x2, int y2)
    {
        if (types[x1, y1] < 0 || types[x2, y2] < 0 || types[x1, y1] == types[x2, y2])
            return false;
        Swap(types, x1, y1, x2, y2);
        bool line = InLine(types, x1, y1) || InLine(types, x2, y2);
        Swap(types, x1, y1, x2, y2);
        return line;
    }

    void Swap(int[,] types, int x1, int y1, int x2, int y2)
    {
        int t = types[x1, y1];
        types[x1, y1] = types[x2, y2];
        types[x2, y2] = t;
    }

    bool InLine(int[,] types, int x, int y)
    {
        return Run(types, x, y, 1, 0) + Run(types, x, y, -1, 0) >= 2 || Run(types, x, y, 0, 1) + Run(types, x, y, 0, -1) >= 2;
    }

    /// <summary>
    /// How many cells beyond (x,y) in the direction (dx,dy) share its type.
    /// </summary>
    int Run(int[,] types, int x, int y, int dx, int dy)
    {
        int n = 0;
        for (int i = x + dx, j = y + dy; i >= 0 && j >= 0 && i < types.GetLength(0) && j < types.GetLength(1) && types[i, j] == types[x, y]; i += dx, j += dy)
            n++;
        return n;
    }
}
