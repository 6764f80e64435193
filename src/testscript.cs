/*
 * Debug helper over GribManager.manager.Jewels. getArray copies the grid into eight column arrays,
 * SetPosition and DebugPos write or log the cell at X, Y, and Restart reloads the first scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class testscript : MonoBehaviour {
    public Jewel[] collumn0;
    public Jewel[] collumn1;
    public Jewel[] collumn2;
    public Jewel[] collumn3;
    public Jewel[] collumn4;
    public Jewel[] collumn5;
    public Jewel[] collumn6;
    public Jewel[] collumn7;
    public int X;
    public int Y;
    public void getArray()
    {
        collumn0 = new Jewel[8];
        collumn1 = new Jewel[8];
        collumn2 = new Jewel[8];
        collumn3 = new Jewel[8];
        collumn4 = new Jewel[8];
        collumn5 = new Jewel[8];
        collumn6 = new Jewel[8];
        collumn7 = new Jewel[8];
        // Jewels is read with the column as its first index and rows 0 to 7 as its second, so the
        // grid must be at least 8 by 8; null cells stay null in the fresh arrays.
        for (int i = 0; i < 8; i++)
        {

            if (GribManager.manager.Jewels[0, i] != null)
            {
                collumn0[i] = GribManager.manager.Jewels[0, i];
            }
            if (GribManager.manager.Jewels[1, i] != null)
            {
                collumn1[i] = GribManager.manager.Jewels[1, i];
            }
            if (GribManager.manager.Jewels[2, i] != null)
            {
                collumn2[i] = GribManager.manager.Jewels[2, i];
            }
            if (GribManager.manager.Jewels[3, i] != null)
            {
                collumn3[i] = GribManager.manager.Jewels[3, i];
            }
            if (GribManager.manager.Jewels[4, i] != null)
            {
                collumn4[i] = GribManager.manager.Jewels[4, i];
            }
            if (GribManager.manager.Jewels[5, i] != null)
            {
                collumn5[i] = GribManager.manager.Jewels[5, i];
            }
            if (GribManager.manager.Jewels[6, i] != null)
            {
                collumn6[i] = GribManager.manager.Jewels[6, i];
            }
            if (GribManager.manager.Jewels[7, i] != null)
            {
                collumn7[i] = GribManager.manager.Jewels[7, i];
            }
        }
    
    }
    /// <summary>
    /// Only the grid cell is replaced; X and Y must lie inside the grid or the array access throws.
    /// </summary>
    public void SetPosition(Jewel obj)
    {
        GribManager.manager.Jewels[X, Y] = obj;
    }
    public void DebugPos()
    {
        Debug.Log(GribManager.manager.Jewels[X,Y]);
    }
    public void Restart()
    {
        // Scene index 0 is the first scene in the build list.
        Application.LoadLevel(0);
    }
}
