using UnityEngine;
using System.Collections;

/// <summary>
/// A board piece: a jewel of one of six colours, possibly with a power or a bird inside, or the
/// virus. Its place in GribManager.Jewels always follows JewelPosition at once; the screen follows
/// by moving.
/// </summary>
public class Jewel : MonoBehaviour
{
    private const float MOVE_SPEED = 10f;
    private const int FZBOOM_COUNTDOWN = 5;

    public Vector2 JewelPosition;
    public int JewelType;
    public Valuables.JewelPower JewelPower;
    public SpriteRenderer Render;
    public Animator RenderAnimator;
    public bool isDestroy;
    public bool isMove;
    public int birdType;
    /// <summary>
    /// Lives left; only the virus uses them.
    /// </summary>
    public int VirusLife = 3;
    /// <summary>
    /// Moves left before a freeze-boom jewel goes off.
    /// </summary>
    public int FzBoomCd;

    public void SetSprite(int type)
    {
        JewelType = type;
        Render.sprite = Res.res.jewelSprites[type];
    }

    /// <summary>
    /// Falls through the cells' drop trends to the lowest free cell below.
    /// </summary>
    public void JewelDrop()
    {
        int x = (int)JewelPosition.x;
        int y = (int)JewelPosition.y;
        int next = GribManager.manager.Cells[x + y * 8].DropTrend;
        while (next >= 0 && GribManager.manager.CheckJewelNull(x, next))
        {
            y = next;
            next = GribManager.manager.Cells[x + y * 8].DropTrend;
        }
        SetGridPosition(new Vector2(x, y));
        MoveOnScreen();
    }

    /// <summary>
    /// Crashes the jewel, or with onlyScore just scores it, frees a bird inside, and puts the jewel
    /// back in JewelsBox.
    /// </summary>
    public void JewelDestroy(int score, bool isItemUsing, bool onlyScore)
    {
        if (isDestroy)
            return;
        isDestroy = true;
        int x = (int)JewelPosition.x;
        int y = (int)JewelPosition.y;
        if (birdType > 0)
            BirdUp(true);
        if (onlyScore)
        {
            EffectManager.manager.Score(score, JewelPosition);
        }
        else
        {
            EffectManager.manager.E_JewelCrash(this, JewelType, score);
            GribManager.manager.BirdBonus(x, y, isItemUsing);
        }
        if (GribManager.manager.Jewels[x, y] == this)
            GribManager.manager.Jewels[x, y] = null;
        gameObject.SetActive(false);
        GribManager.manager.JewelsBox.Add(this);
    }

    public void birdTransfigure()
    {
        birdType = Valuables.BirdType.BIRD;
        GribManager.manager.BirdList[(int)(JewelPosition.x + JewelPosition.y * 8)] = this;
        RenderAnimator.runtimeAnimatorController = Res.res.runtimeAnimatorController[JewelType];
        EffectManager.manager.EggCrash(this);
    }

    /// <summary>
    /// The bird climbs one row by swapping with the jewel above, if that is a plain jewel.
    /// </summary>
    public void BirdMove()
    {
        int x = (int)JewelPosition.x;
        int y = (int)JewelPosition.y + 1;
        if (y >= GribManager.manager.mapSizeY)
            return;
        Jewel above = GribManager.manager.Jewels[x, y];
        if (above != null && !above.isDestroy && above.birdType == Valuables.BirdType.NULL && above != GameController.action.Virus)
            SwapWith(above);
    }

    /// <summary>
    /// The bird flies out of the jewel, which stays as a plain jewel. A freed bird counts toward
    /// the target.
    /// </summary>
    public void BirdUp(bool isFree)
    {
        int n = (int)(JewelPosition.x + JewelPosition.y * 8);
        if (GribManager.manager.BirdList[n] == this)
            GribManager.manager.BirdList[n] = null;
        if (isFree)
        {
            GameController.action.Target++;
            EffectManager.manager.Settaget();
        }
        EffectManager.manager.BirdFlying(this, !isFree);
        EffectManager.manager.BirdEscapeEffect(this);
        birdType = Valuables.BirdType.NULL;
        RenderAnimator.runtimeAnimatorController = Res.res.runtimeAnimatorController[6];
    }

    /// <summary>
    /// The virus swaps places with a random live neighbour.
    /// </summary>
    public void VirusJump()
    {
        int[] dx = { 1, -1, 0, 0 };
        int[] dy = { 0, 0, 1, -1 };
        Jewel[] neighbours = new Jewel[4];
        int count = 0;
        for (int i = 0; i < 4; i++)
        {
            int x = (int)JewelPosition.x + dx[i];
            int y = (int)JewelPosition.y + dy[i];
            if (x >= 0 && x < GribManager.manager.mapSizeX && y >= 0 && y < GribManager.manager.mapSizeY
                && GribManager.manager.Jewels[x, y] != null && !GribManager.manager.Jewels[x, y].isDestroy)
                neighbours[count++] = GribManager.manager.Jewels[x, y];
        }
        if (count > 0)
            SwapWith(neighbours[Random.Range(0, count)]);
    }

    /// <summary>
    /// Takes a life; true while the virus still lives. At its last life it leaves the board.
    /// </summary>
    public bool VirusLifeDecrease()
    {
        VirusLife--;
        if (VirusLife > 0)
            return true;
        GribManager.manager.Jewels[(int)JewelPosition.x, (int)JewelPosition.y] = null;
        Destroy(gameObject);
        return false;
    }

    public void SetFzBoomCd()
    {
        FzBoomCd = FZBOOM_COUNTDOWN;
    }

    void SwapWith(Jewel other)
    {
        Vector2 pos = JewelPosition;
        SetGridPosition(other.JewelPosition);
        other.SetGridPosition(pos);
        MoveOnScreen();
        other.MoveOnScreen();
    }

    /// <summary>
    /// Moves the jewel in Jewels, and a bird in BirdList, from JewelPosition to pos.
    /// </summary>
    void SetGridPosition(Vector2 pos)
    {
        GribManager grib = GribManager.manager;
        int from = (int)(JewelPosition.x + JewelPosition.y * 8);
        if (grib.Jewels[(int)JewelPosition.x, (int)JewelPosition.y] == this)
            grib.Jewels[(int)JewelPosition.x, (int)JewelPosition.y] = null;
        if (grib.BirdList[from] == this)
            grib.BirdList[from] = null;
        JewelPosition = pos;
        grib.Jewels[(int)pos.x, (int)pos.y] = this;
        if (birdType > 0)
            grib.BirdList[(int)(pos.x + pos.y * 8)] = this;
    }

    void MoveOnScreen()
    {
        StopAllCoroutines();
        StartCoroutine(IEMove(JewelPosition * 0.59f));
    }

    IEnumerator IEMove(Vector3 target)
    {
        isMove = true;
        yield return Common.moveFromLocal(this, target, MOVE_SPEED);
        isMove = false;
    }
}
