using UnityEngine;

/// <summary>
/// One board cell. Cells are laid out row by row with a stride of 8, and only active cells hold
/// jewels.
/// </summary>
public class Cell : MonoBehaviour
{
    public Vector2 CellPosition;
    /// <summary>
    /// The map value: above 0 for an active cell, 13 where the virus starts.
    /// </summary>
    public int CellInfo;
    /// <summary>
    /// Row of the next active cell below in the same column, or -1 at the bottom.
    /// </summary>
    public int DropTrend = -1;
    public SpriteRenderer Render;
    public Sprite WinSprite;

    public void SetCellInfo(int info)
    {
        CellInfo = info;
    }

    public void SetDropTrend()
    {
        DropTrend = -1;
        for (int y = (int)CellPosition.y - 1; y >= 0 && DropTrend < 0; y--)
        {
            if (GribManager.manager.Cells[(int)CellPosition.x + y * 8].isActiveAndEnabled)
                DropTrend = y;
        }
    }

    public void SetWinSprite()
    {
        Render.sprite = WinSprite;
    }
}
