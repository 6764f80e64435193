/*
 * Loads a level's grid from a text resource split on tabs and newlines, turns on the matching
 * slots of a fixed Cells array, draws border pieces around the active region, and fills the board
 * with pooled jewels taken from JewelsBox. MapReader must run first, because it sets the map size,
 * positions the parent transforms and allocates the Jewels array that every later method reads.
 * JewelsCreate fills the board in a zigzag order, ReCreate gathers and reshuffles the jewels while
 * the shuffle is animated, and SpawnNewJewel refills the top row. Cells and BirdList share one
 * layout, in which the slot for column x and row y is x + y * 8.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;


public class GribManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it is only usable after this component has awoken.
    /// </summary>
    public static GribManager manager;

    /// <summary>
    /// SetRootParent positions indices 0 to 3. Border places every border piece under index 0.
    /// Index 4 must have TextMesh children at positions 0 and 2.
    /// </summary>
    public Transform[] Parent;

    /// <summary>
    /// Read from the first two tokens of the map file. Cells and BirdList use a row stride of 8, so
    /// a width above 8 would run into the slots of the next row.
    /// </summary>
    public int mapSizeX;
    public int mapSizeY;

    /// <summary>
    /// Pool of inactive jewels. Both JewelsIns overloads take element 0 and remove it, so an empty
    /// pool makes them throw.
    /// </summary>
    public List<Jewel> JewelsBox;
    /// <summary>
    /// Bottom-row jewels that can still become birds. AddBird rebuilds this list on every call.
    /// </summary>
    List<Jewel> PreBirdList;
    /// <summary>
    /// Allocated with 72 slots in Awake and indexed as x + y * 8 by BirdBonus. Null slots are
    /// skipped.
    /// </summary>
    public Jewel[] BirdList;
    public Cell[] Cells;

    /// <summary>
    /// Indexed [x, y], where y = 0 is the lowest row in local space. Each jewel sits at (x * 0.59,
    /// y * 0.59).
    /// </summary>
    public Jewel[,] Jewels;

    /// <summary>
    /// Scratch reference used by the first JewelsIns overload, which returns it.
    /// </summary>
    private Jewel jewelTmp;

    public SpriteRenderer boxSpriteRenderer;

    private bool recreating = false;
    /// <summary>
    /// Set to true once the first fill in JewelsCreate has been laid out. Until then, levels below
    /// 5 take their jewel types from StaticMap.
    /// </summary>
    private bool firstCreate = false;
    private int staticMapIndex = 0;

    /// <summary>
    /// Allocates the bird containers and publishes the static instance before any other method can
    /// use them.
    /// </summary>
    void Awake()
    {
        manager = this;
        PreBirdList = new List<Jewel>();
        BirdList = new Jewel[72];
    }

    /// <summary>
    /// Token layout: width, height, then width * height cell codes row by row from y = 0, then the
    /// target, then a tornado flag, then the tornado data. For a 3 x 2 map, the cells are tokens 2
    /// to 7, the target is token 8, the flag is token 9 and the tornado count is token 10.
    /// </summary>
    public void MapReader(int level)
    {
        string line;
        int nTmp;

        #region Map Reader
        TextAsset txtMap = (TextAsset)Resources.Load("Maps/" + level, typeof(TextAsset));
        line = txtMap.ToString();
        string[] ResultString = line.Split('\t', '\n');
        mapSizeX = int.Parse(ResultString[0]);
        mapSizeY = int.Parse(ResultString[1]);

        bool isViruscreate = false;

        for (int y = 0; y < mapSizeY; y++)
        {
            for (int x = 0; x < mapSizeX; x++)
            {
                // The + 2 skips the two size tokens. On a map 3 wide, x = 1 and y = 1 give token 1
                // * 3 + 1 + 2 = 6.
                nTmp = int.Parse(ResultString[y * mapSizeX + x + 2]);
                // A code of 0 or less leaves the cell slot untouched, so it stays out of the
                // board.
                if (nTmp > 0)
                {
                    Cells[y * 8 + x].gameObject.SetActive(true);
                    Cells[y * 8 + x].SetCellInfo(nTmp);
                    Cells[y * 8 + x].CellPosition = new Vector2(x, y);
                    // Code 13 also places the virus on that cell; JewelsIns later reuses the virus
                    // at this position.
                    if (nTmp == 13)
                    {
                        isViruscreate = true;
                        GameController.action.Virus.JewelPosition = new Vector2(x, y);
                    }
                }
            }
        }
        // With no code 13 on the map, the virus object is destroyed, and the later Virus != null
        // checks skip it.
        if (!isViruscreate)
        {
            Destroy(GameController.action.Virus.gameObject);
        }
        Valuables.GAMETARGET = int.Parse(ResultString[mapSizeX * mapSizeY + 2]);


        if (bool.Parse(ResultString[mapSizeX * mapSizeY + 3]))
        {
            SetTornado(ResultString, mapSizeX * mapSizeY + 4);
        }

        #endregion
        EffectManager.manager.UIText[2].text = level.ToString();

        // Must follow the target parse above, because SetRootParent writes GAMETARGET into the UI
        // text.
        SetRootParent();
        // Must follow the cell loop, because the border tests read which cells are active.
        Border();

        // Allocated only here, so JewelGribCreate must not run before MapReader.
        Jewels = new Jewel[mapSizeX, mapSizeY];
    }

    /// <summary>
    /// The token at start holds the count, and each tornado then takes 5 tokens: size, world x,
    /// world y, grid x, grid y. With n = 0 these are start+1 to start+5, and with n = 1 they are
    /// start+6 to start+10.
    /// </summary>
    private void SetTornado(string[] stringresult, int start)
    {
        int tmp = int.Parse(stringresult[start]);
        int n = 0;
        Tornado tor;
        Vector3 tpos;

        while (tmp > 0)
        {
            tor = new Tornado();
            tor.Size = int.Parse(stringresult[start + n * 5 + 1]);
            tor.x = int.Parse(stringresult[start + n * 5 + 4]);
            tor.y = int.Parse(stringresult[start + n * 5 + 5]);
            GameController.action.Tornados.Add(tor);

            // The two floats are a scene position for the effect, at z -0.05. The grid x and y
            // above go into the tornado record.
            tpos = new Vector3(float.Parse(stringresult[start + n * 5 + 2]), float.Parse(stringresult[start + n * 5 + 3]), -0.05f);

            EffectManager.manager.InsTornado(tpos, tor.Size);

            n++;
            tmp--;
        }
    }

    /// <summary>
    /// Centres the board using the 0.59 cell pitch. For an 8 x 8 map, ah = -7 * 0.295 + 0.2 =
    /// -1.865 and the x offset is -2.065. Parents 1 to 3 share that origin and are layered at z 0,
    /// -0.1 and -0.2.
    /// </summary>
    private void SetRootParent()
    {
        float ah = (-mapSizeY + 1) * 0.59f / 2 + 0.2f;
        Parent[0].transform.localPosition = new Vector3(-7f, ah);
        Parent[1].transform.localPosition = new Vector3(-(mapSizeX - 1) * 0.59f / 2, ah);
        Parent[2].transform.localPosition = new Vector3(-(mapSizeX - 1) * 0.59f / 2, ah, -0.1f);
        Parent[3].transform.localPosition = new Vector3(-(mapSizeX - 1) * 0.59f / 2, ah, -0.2f);

        Parent[4].GetChild(0).GetComponent<TextMesh>().text = Valuables.GAMETARGET + "";
        Parent[4].GetChild(2).GetComponent<TextMesh>().text = "Rescue " + Valuables.GAMETARGET + " birds to win";

        EffectManager.manager.Settaget();
        EffectManager.manager.SetTrapPosition(mapSizeY, Parent[0].transform.localPosition);
    }

    /// <summary>
    /// Stopping by name before starting by name means a repeated call restarts the fill instead of
    /// running two fills at once.
    /// </summary>
    public void JewelGribCreate()
    {
        StopCoroutine("JewelsCreate");
        StartCoroutine("JewelsCreate");
    }
    public void ReLoad()
    {
        StopCoroutine("ReCreate");
        StartCoroutine(ReCreate());
    }

    /// <summary>
    /// The loop counter tmp is the row and y is the column direction, +1 or -1. Row 0 runs left to
    /// right, row 1 right to left, and so on. Passing y as hs lets randomjewel check the two
    /// neighbours already placed on the side the row came from.
    /// </summary>
    IEnumerator JewelsCreate()
    {
        GameController.action.gameState = Valuables.GameState.PREPARE;

        int x = 0, y = 1;
        int tmp = 0;

        for (tmp = 0; tmp < mapSizeY; tmp++)
        {
            for (; x >= 0 && x < mapSizeX; x += y)
            {
                // Inactive cells get no jewel but still take the 0.015 second step, so each row
                // takes the same time.
                if (Cells[x + tmp * 8].isActiveAndEnabled)
                {
                    // JewelsIns registers the jewel in Jewels at once and parks it at height 4.8.
                    // moveFromLocal then brings it down to its cell.
                    StartCoroutine(Common.moveFromLocal(JewelsIns(x, tmp, true, y), new Vector3(x * 0.59f, tmp * 0.59f), 10f));
                    Cells[x + tmp * 8].SetDropTrend();
                }
                yield return new WaitForSeconds(0.015f);
            }
            // After a row ends, x has stepped one past an edge. Flipping the direction and
            // resetting x starts the next row from that same side.
            y = -y;
            if (y > 0)
                x = 0;
            else
                x = mapSizeX - 1;
            yield return new WaitForSeconds(0.035f);
        }
        // Set before the delays below, so jewels created from here on no longer read StaticMap.
        firstCreate = true;
        yield return new WaitForSeconds(0.5f);
        EffectManager.manager.Trap.animation.Play();
        yield return new WaitForSeconds(0.8f);
        SoundController.Sound.StartTrap();
        yield return new WaitForSeconds(1f);
        StartCoroutine(EffectManager.manager.HeartStart());
    }

    public void TestNomoremove()
    {
        StartCoroutine(ReCreate());
    }
    IEnumerator ReCreate()
    {
        // The recreating flag keeps overlapping shuffles from running at the same time. A second
        // call skips the animation and goes straight to the move check below.
        if (!recreating)
        {
            recreating = true;

            GameController.action.gameState = Valuables.GameState.PREPARE;
            EffectManager.manager.Nomoremove();
            yield return new WaitForSeconds(2f);
            boxSpriteRenderer.gameObject.SetActive(true);
            boxSpriteRenderer.sprite = Res.res.BoxSprites[0];
            boxSpriteRenderer.transform.GetChild(0).transform.localPosition = new Vector3(0, 0.13f, -0.01f);
            boxSpriteRenderer.transform.GetChild(0).transform.localEulerAngles = new Vector3(0, 0, 358.9999f);
            yield return new WaitForSeconds(0.3f);

            // Centre of the board in grid space. For 8 x 8 this is (3.5 * 0.59, 3.5 * 0.59) =
            // (2.065, 2.065), at z -0.5.
            Vector3 zeroPos = new Vector3(((mapSizeX - 1) / 2f) * 0.59f, ((mapSizeY - 1) / 2f) * 0.59f, -0.5f);

            boxSpriteRenderer.transform.localPosition = new Vector3(boxSpriteRenderer.transform.localPosition.x, boxSpriteRenderer.transform.localPosition.y, -0.4f);

            // Stops every coroutine running on Common.common before the gathering moves below are
            // started on it.
            Common.common.StopAllCoroutines();

            int gathered = 0;
            int sp = 0;
            boxSpriteRenderer.transform.GetChild(0).animation.Play("box2");

            yield return new WaitForSeconds(1f);

            for (int x = 0; x < mapSizeX; x++)
                for (int y = 0; y < mapSizeY; y++)
                    if (Jewels[x, y] != null && !Jewels[x, y].isDestroy)
                    {
                        // A jewel's z goes from 0 to -0.5 for the flight. HideJewel, handed to
                        // moveTolocal with the move, adds 0.2 to it.
                        Jewels[x, y].gameObject.transform.localPosition += new Vector3(0f, 0f, -0.5f);
                        Common.common.moveTolocal(Jewels[x, y].gameObject, zeroPos, 0.5f, HideJewel(
                            Jewels[x, y].gameObject));
                        gathered++;
                        yield return new WaitForSeconds(0.05f);
                        // Integer thresholds advance the box sprite. For 64 jewels, the 17th
                        // switches to sprite 1 (64/4 = 16), the 22nd to sprite 2 (64/3 = 21) and
                        // the 33rd to sprite 3 (64/2 = 32). Sprite 4 would need more than 64
                        // jewels, and gathered never exceeds width * height, so sp stays at or
                        // below 3.
                        if (gathered > mapSizeX * mapSizeY / (4 - sp))
                        {
                            sp++;
                            boxSpriteRenderer.sprite = Res.res.BoxSprites[sp];
                        }
                    }

            yield return new WaitForSeconds(0.5f);
            boxSpriteRenderer.transform.GetChild(0).animation.Play("box1");
            yield return new WaitForSeconds(1f);
            boxSpriteRenderer.animation.Play("lac");
            yield return new WaitForSeconds(1f);

            boxSpriteRenderer.transform.GetChild(0).animation.Play("box2");
            yield return new WaitForSeconds(1f);
            // Jewels return to their own cells with new types while the box is still shown. The
            // box is hidden only afterwards.
            ReJewelGribCreate();

            boxSpriteRenderer.gameObject.SetActive(false);
            // Puts the box back at z -0.15 after it was brought forward to -0.4 for the gathering.
            boxSpriteRenderer.transform.localPosition = new Vector3(boxSpriteRenderer.transform.localPosition.x, boxSpriteRenderer.transform.localPosition.y, -0.15f);
            yield return new WaitForSeconds(0.5f);
            recreating = false;
        }

        // Runs Supporter's check before its ismoremove flag is read.
        Supporter.sp.GetSupport(false);

        // If the reshuffled board still has no move, the whole shuffle runs again; a second call
        // leaves that to the shuffle still running. Only when a move exists does play resume and
        // input get re-enabled.
        if (!Supporter.sp.ismoremove)
        {
            if (!recreating)
                StartCoroutine(ReCreate());
            yield break;
        }

        GameController.action.gameState = Valuables.GameState.PLAYING;
        GameController.action.Raycaster.enabled = true;

    }

    /// <summary>
    /// Moves every live jewel back to JewelPosition * 0.59 and re-rolls its type with hs = 1. Type
    /// 9 keeps its type. Columns run left to right and rows bottom to top, so the left and lower
    /// neighbours that randomjewel compares against already hold their new types.
    /// </summary>
    void ReJewelGribCreate()
    {
        for (int x = 0; x < mapSizeX; x++)
            for (int y = 0; y < mapSizeY; y++)
                if (Jewels[x, y] != null && !Jewels[x, y].isDestroy)
                {
                    Common.common.moveTolocal(Jewels[x, y].gameObject, Jewels[x, y].JewelPosition * 0.59f, 0.5f, null);
                    if (Jewels[x, y].JewelType != 9)
                    {
                        Jewels[x, y].SetSprite(randomjewel(x, y, 1));
                    }
                }

    }

    /// <summary>
    /// Hands out the virus when its position matches, and otherwise takes a jewel from the pool and
    /// gives it a type. It then resets movement, power, bird and render state, parks the jewel at
    /// (x * 0.59, 4.8) and stores it in Jewels[x, y]. The caller moves it into place.
    /// </summary>
    Jewel JewelsIns(int x, int y, bool rd, int hs)
    {
        if (GameController.action.Virus != null && GameController.action.Virus.JewelPosition == new Vector2(x, y))
        {
            jewelTmp = GameController.action.Virus;
        }
        else
        {

            jewelTmp = JewelsBox[0];
            JewelsBox.RemoveAt(0);
            #region JewelTyping
            int nTemp;


            // Levels below 5 take their first board from StaticMap in creation order.
            // staticMapIndex is the running index into that list, and it is never reset here.
            if (PLayerInfo.MapPlayer.Level < 5 && !firstCreate)
            {
                // Levels 1 to 4 use rows 0 to 3 of mStatic. One entry is used for each active cell
                // in the zigzag order of JewelsCreate, so each list must match that order.
                nTemp = StaticMap.mStatic[PLayerInfo.MapPlayer.Level - 1][staticMapIndex];
                staticMapIndex++;
            }
            else
            {
                // Random.Range(0, 6) gives 0 to 5. randomjewel draws from the same range but
                // avoids making three in a row.
                if (rd)
                    nTemp = randomjewel(x, y, hs);
                else
                    nTemp = UnityEngine.Random.Range(0, 6);
            }

            jewelTmp.JewelType = nTemp;
            jewelTmp.Render.sprite = Res.res.jewelSprites[nTemp];

            #endregion
        }
        // The animator is cleared before activation. It is set again below, once the final type is
        // known.
        jewelTmp.RenderAnimator.runtimeAnimatorController = null;
        jewelTmp.gameObject.SetActive(true);
        jewelTmp.JewelPosition = new Vector2(x, y);
        jewelTmp.transform.localPosition = new Vector3(x * 0.59f, 4.8f);
        jewelTmp.JewelPower = Valuables.JewelPower.NOMAL;
        jewelTmp.collider2D.enabled = true;
        jewelTmp.Render.gameObject.SetActive(true);
        jewelTmp.Render.transform.localPosition = Vector3.zero;
        jewelTmp.Render.transform.localScale = new Vector3(1f, 1f, 1f);
        jewelTmp.Render.transform.localEulerAngles = Vector3.zero;
        jewelTmp.isDestroy = false;
        jewelTmp.birdType = Valuables.BirdType.NULL;
        jewelTmp.isMove = false;

        Jewels[x, y] = jewelTmp;
        // Type 9 gets animator controller 8, and every other type gets controller 6.
        if (jewelTmp.JewelType != 9)
            jewelTmp.RenderAnimator.runtimeAnimatorController = Res.res.runtimeAnimatorController[6];
        else
            jewelTmp.RenderAnimator.runtimeAnimatorController = Res.res.runtimeAnimatorController[8];

        return jewelTmp;
    }

    /// <summary>
    /// Places a jewel of a given type and power directly at its cell. Any live jewel already there
    /// is first destroyed through JewelDestroy. The sprite comes from the table for the chosen
    /// power, except MAGIC, which uses jewelSprites[6] for every type. FREEZEBOOM also starts its
    /// countdown through SetFzBoomCd.
    /// </summary>
    public Jewel JewelsIns(int x, int y, int type, Valuables.JewelPower power)
    {
        if (Jewels[x, y] != null && !Jewels[x, y].isDestroy)
            Jewels[x, y].JewelDestroy(10, false, true);

        Jewel jewel = JewelsBox[0];
        JewelsBox.RemoveAt(0);
        jewel.gameObject.SetActive(true);
        jewel.JewelPosition = new Vector2(x, y);
        jewel.transform.localPosition = new Vector3(x * 0.59f, y * 0.59f);
        jewel.JewelType = type;
        jewel.Render.transform.localPosition = Vector3.zero;
        jewel.Render.transform.localScale = new Vector3(1f, 1f, 1f);
        jewel.Render.transform.localEulerAngles = Vector3.zero;
        jewel.JewelPower = power;
        jewel.collider2D.enabled = true;
        jewel.Render.gameObject.SetActive(true);
        jewel.isDestroy = false;
        jewel.birdType = Valuables.BirdType.NULL;
        jewel.isMove = false;
        jewel.RenderAnimator.runtimeAnimatorController = Res.res.runtimeAnimatorController[6];
        Jewels[x, y] = jewel;

        switch (power)
        {
            case Valuables.JewelPower.BOOM:
                EffectManager.manager.JewelBoom(jewel.Render.transform);
                jewel.Render.sprite = Res.res.BoomPowerSprite[type];
                break;
            case Valuables.JewelPower.LIGHTING:
                EffectManager.manager.JewelLighting(jewel.Render.transform);
                jewel.Render.sprite = Res.res.LightPowerSprite[type];
                break;
            case Valuables.JewelPower.MAGIC:
                EffectManager.manager.JewelMagic(jewel.Render.transform);
                jewel.Render.sprite = Res.res.jewelSprites[6];
                break;
            case Valuables.JewelPower.FREEZEBOOM:
                jewel.Render.sprite = Res.res.FzBoomSprites[type];
                jewel.SetFzBoomCd();
                break;
            default:
                jewel.Render.sprite = Res.res.jewelSprites[type];
                break;
        }

        return jewel;
    }

    /// <summary>
    /// Walks row by row from y = 0 upward, so lower jewels get JewelDrop before the ones above
    /// them.
    /// </summary>
    public void DropAllJewel()
    {
        for (int y = 0; y < mapSizeY; y++)
            for (int x = 0; x < mapSizeX; x++)
                if (Jewels[x, y] != null && !Jewels[x, y].isDestroy)
                {
                    Jewels[x, y].JewelDrop();
                }
    }

    /// <summary>
    /// Candidates are the live jewels in row 0 that are not yet birds. The count is stepCount / 7 +
    /// 1, so 0 to 6 steps give 1 bird, 7 give 2 and 20 give 3.
    /// </summary>
    public void AddBird(int stepCount)
    {
        PreBirdList.Clear();
        for (int x = 0; x < mapSizeX; x++)
        {
            if (Jewels[x, 0] != null && !Jewels[x, 0].isDestroy && Jewels[x, 0].birdType == Valuables.BirdType.NULL)
                PreBirdList.Add(Jewels[x, 0]);
        }
        int BirdAddCount = stepCount / 7 + 1;

        BirdSpawn(BirdAddCount);
    }

    /// <summary>
    /// Each pass picks a random candidate and removes it, whether or not it turns into a bird. A
    /// jewel of type 9 or above is removed without converting, so fewer birds than requested can
    /// appear. The loop stops early once the list is empty.
    /// </summary>
    void BirdSpawn(int loop)
    {
        while (loop > 0)
        {
            if (PreBirdList.Count > 0)
            {
                Jewel bird = PreBirdList[UnityEngine.Random.Range(0, PreBirdList.Count)];
                if (bird != null && !bird.isDestroy && bird.birdType == Valuables.BirdType.NULL && bird.JewelType < 9)
                    bird.birdTransfigure();
                PreBirdList.Remove(bird);
            }
            else
            {
                break;
            }

            loop--;
        }
    }

    /// <summary>
    /// Repeats passes over the top row as long as a pass finds an active top cell with no jewel.
    /// Each pass k parks its jewels at 4.8 + 0.59 * k, so jewels added in later passes start higher
    /// and stack in their column. The loop ends only when a pass creates nothing.
    /// </summary>
    public void SpawnNewJewel()
    {

        bool isLoop = true;
        Jewel jewel;
        int cnt = 0;
        int k = 0;
        while (isLoop)
        {
            isLoop = false;
            for (int x = 0; x < mapSizeX; x++)
                if (Cells[(mapSizeY - 1) * 8 + x].isActiveAndEnabled && Jewels[x, mapSizeY - 1] == null)
                {
                    isLoop = true;
                    jewel = JewelsIns(x, mapSizeY - 1, false, 1);
                    jewel.transform.localPosition = new Vector2(x * 0.59f, 4.8f + 0.59f * k); // topPos
                    jewel.JewelDrop();
                    // Keeps the most recently spawned jewel on GameController.
                    GameController.action.lastJewel = jewel;
                }
            k++;
            if (cnt >= 100)
                Debug.LogError("lap vo cmn han");
        }

    }

    /// <summary>
    /// Moves every live bird that is not already moving. The virus, when present, jumps on every
    /// call.
    /// </summary>
    public void BirdMove()
    {
        for (int n = 0; n < BirdList.Length; n++)
        {
            if (BirdList[n] != null && !BirdList[n].isDestroy && !BirdList[n].isMove)
                BirdList[n].BirdMove();
        }
        if (GameController.action.Virus != null)
            GameController.action.Virus.VirusJump();
    }

    /// <summary>
    /// Draws types from 0 to 5 until one would not make three in a row with the two cells below it,
    /// or with the two cells on the side given by hs: the left for hs &gt; 0, the right otherwise.
    /// For example, if the two left cells are both type 3, a draw of 3 is rejected. After 101
    /// rejected draws it logs an error and returns 0.
    /// </summary>
    private int randomjewel(int x, int y, int hs)
    {
        int result = -1;
        int n = 0;
        while (true)
        {
            result = UnityEngine.Random.Range(0, 6);
            // The vertical test is skipped for rows 0 and 1 or when either cell below is empty. A
            // draw is rejected only when both cells below already have that type.
            if (y < 2 || (Jewels[x, y - 1] == null || Jewels[x, y - 2] == null || Jewels[x, y - 1].JewelType != result || Jewels[x, y - 2].JewelType != result))
            {
                if (hs > 0)
                {
                    if (x < 2 || Jewels[x - 1, y] == null || Jewels[x - 2, y] == null || result != Jewels[x - 1, y].JewelType || result != Jewels[x - 2, y].JewelType)
                        return result;
                }
                else if (x >= mapSizeX - 2 || Jewels[x + 1, y] == null || Jewels[x + 2, y] == null || result != Jewels[x + 1, y].JewelType || result != Jewels[x + 2, y].JewelType)
                    return result;
            }
            n++;
            if (n > 100)
            {
                Debug.LogError("random false");
                return 0;
            }
        }
    }


    /// <summary>
    /// All the work happens on the first step, because the coroutine ends at once. With isShow
    /// false it adds 0.2 to z, and with isShow true it sets z to 0.
    /// </summary>
    IEnumerator HideJewel(GameObject obj, bool isShow = false)
    {
        if (!isShow)
            obj.transform.localPosition += new Vector3(0f, 0f, 0.2f);
        else
            obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, 0f);
        yield break;
    }

    /// <summary>
    /// Returns true only for an in-bounds, active cell that has no live jewel. Out-of-bounds
    /// positions and inactive cells both return false.
    /// </summary>
    public bool CheckJewelNull(int x, int y)
    {
        if (x >= 0 && x < mapSizeX && y >= 0 && y < mapSizeY)
        {
            if (Cells[x + y * 8].isActiveAndEnabled)
            {
                if (Jewels[x, y] == null || Jewels[x, y].isDestroy)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// For each in-bounds orthogonal neighbour of (x, y), lifts a live bird in that BirdList slot
    /// and damages the virus if it stands there. Nothing happens when isitemusing is true.
    /// </summary>
    public void BirdBonus(int x, int y, bool isitemusing)
    {
        if (!isitemusing)
        {
            if (x - 1 >= 0)
            {
                if (BirdList[(x - 1) + y * 8] != null && !BirdList[(x - 1) + y * 8].isDestroy)
                    BirdList[(x - 1) + y * 8].BirdUp(true);
                CheckVirusPos(x - 1, y);
            }

            if (x + 1 < mapSizeX)
            {
                if (BirdList[(x + 1) + y * 8] != null && !BirdList[(x + 1) + y * 8].isDestroy)
                    BirdList[(x + 1) + y * 8].BirdUp(true);
                CheckVirusPos(x + 1, y);
            }
            if (y - 1 >= 0)
            {
                if (BirdList[x + (y - 1) * 8] != null && !BirdList[x + (y - 1) * 8].isDestroy)
                    BirdList[x + (y - 1) * 8].BirdUp(true);
                CheckVirusPos(x, y - 1);
            }
            if (y + 1 < mapSizeY)
            {
                if (BirdList[x + (y + 1) * 8] != null && !BirdList[x + (y + 1) * 8].isDestroy)
                    BirdList[x + (y + 1) * 8].BirdUp(true);
                CheckVirusPos(x, y + 1);
            }
        }
    }

    void CheckVirusPos(int x, int y)
    {
        if (GameController.action.Virus != null && GameController.action.Virus.JewelPosition == new Vector2(x, y))
        {
            // The virus jumps only when VirusLifeDecrease returns true.
            if (GameController.action.Virus.VirusLifeDecrease())
                GameController.action.Virus.VirusJump();
        }
    }

    public void SetGribSprite()
    {
        // The bound is the slot of the last column in the top row. For a 6 x 5 map it is 6 + 4 * 8
        // = 38, so slots 0 to 37 are visited, including the slots for columns 6 and 7 in the lower
        // rows.
        for (int n = 0; n < (mapSizeX + (mapSizeY - 1) * 8); n++)
        {
            Cells[n].SetWinSprite();
        }
    }

    /// <summary>
    /// Active cells get outer corner and edge pieces. Inactive cells get inner corner pieces where
    /// two active neighbours meet. Every piece goes under Parent[0].
    /// </summary>
    void Border()
    {
        for (int x = 0; x < mapSizeX; x++)
        {
            for (int y = 0; y < mapSizeY; y++)
            {
                if (Cells[x + y * 8].isActiveAndEnabled)
                {
                    CornerOutChecker(Parent[0], topleft(x, y), topright(x, y), botleft(x, y), botright(x, y), x, y);
                    borderOutChecker(Parent[0], left(x, y), right(x, y), top(x, y), bot(x, y), x, y);
                }

                else
                {
                    borderInChecker(Parent[0], x, y);
                }
            }
        }
    }

    /// <summary>
    /// A corner piece is placed when both adjacent sides are open and the diagonal cell is off the
    /// board or inactive. An isolated single cell therefore gets all four corners. Prefabs 0 to 3
    /// are top-left, top-right, bottom-left and bottom-right, each offset 0.3018 from the cell
    /// centre and placed 0.001 in front.
    /// </summary>
    void CornerOutChecker(Transform parent, bool topleft, bool topright, bool botleft, bool botright, int x, int y)
    {
        GameObject instObj;
        bool top = this.top(x, y);
        bool bot = this.bot(x, y);
        bool left = this.left(x, y);
        bool right = this.right(x, y);
        float a = 0.3018f;
        if (topleft && top && left)
        {
            instObj = (GameObject)Instantiate(Res.res.BorderPrefabs[0]);
            instObj.transform.SetParent(parent, false);
            instObj.transform.localPosition = Cells[x + y * 8].transform.localPosition + new Vector3(-a, a, -0.001f);
        }

        if (topright && top && right)
        {
            instObj = (GameObject)Instantiate(Res.res.BorderPrefabs[1]);
            instObj.transform.SetParent(parent, false);
            instObj.transform.localPosition = Cells[x + y * 8].transform.localPosition + new Vector3(a, a, -0.001f);
        }
        if (botleft && bot && left)
        {
            instObj = (GameObject)Instantiate(Res.res.BorderPrefabs[2]);
            instObj.transform.SetParent(parent, false);
            instObj.transform.localPosition = Cells[x + y * 8].transform.localPosition + new Vector3(-a, -a, -0.001f);
        }
        if (botright && bot && right)
        {
            instObj = (GameObject)Instantiate(Res.res.BorderPrefabs[3]);
            instObj.transform.SetParent(parent, false);
            instObj.transform.localPosition = Cells[x + y * 8].transform.localPosition + new Vector3(a, -a, -0.001f);
        }
    }

    /// <summary>
    /// An inactive cell whose left or right neighbour and whose lower or upper neighbour are both
    /// active gets an inner piece at that shared corner. It is offset 0.2419 from the grid position
    /// x * 0.59, y * 0.59.
    /// </summary>
    void borderInChecker(Transform parent, int x, int y)
    {
        GameObject instObj;
        float a = 0.2419f;
        if (x - 1 >= 0 && y - 1 >= 0 && Cells[(x - 1) + y * 8].isActiveAndEnabled && Cells[x + (y - 1) * 8].isActiveAndEnabled)
        {
            instObj = (GameObject)Instantiate(Res.res.BorderPrefabs[6]);
            instObj.transform.SetParent(parent);
            instObj.transform.localPosition = new Vector3(x * 0.59f - a, y * 0.59f - a, -0.001f);
        }
        if (x - 1 >= 0 && y + 1 < mapSizeY && Cells[(x - 1) + y * 8].isActiveAndEnabled && Cells[x + (y + 1) * 8].isActiveAndEnabled)
        {
            instObj = (GameObject)Instantiate(Res.res.BorderPrefabs[4]);
            instObj.transform.SetParent(parent);
            instObj.transform.localPosition = new Vector3(x * 0.59f - a, y * 0.59f + a, -0.001f);
        }
        if (x + 1 < mapSizeX && y - 1 >= 0 && Cells[(1 + x) + y * 8].isActiveAndEnabled && Cells[x + (y - 1) * 8].isActiveAndEnabled)
        {
            instObj = (GameObject)Instantiate(Res.res.BorderPrefabs[7]);
            instObj.transform.SetParent(parent);
            instObj.transform.localPosition = new Vector3(x * 0.59f + a, y * 0.59f - a, -0.001f);
        }
        if (x + 1 < mapSizeX && y + 1 < mapSizeY && Cells[(1 + x) + y * 8].isActiveAndEnabled && Cells[x + (y + 1) * 8].isActiveAndEnabled)
        {
            instObj = (GameObject)Instantiate(Res.res.BorderPrefabs[5]);
            instObj.transform.SetParent(parent);
            instObj.transform.localPosition = new Vector3(x * 0.59f + a, y * 0.59f + a, -0.001f);
        }
    }

    /// <summary>
    /// Places one edge piece for each open side, 0.325 from the cell centre: prefab 10 on the left,
    /// 8 on the right, 9 on top and 11 on the bottom.
    /// </summary>
    void borderOutChecker(Transform parent, bool left, bool right, bool top, bool bot, int x, int y)
    {
        GameObject instObj;
        float a = 0.325f;
        if (left)
        {
            instObj = (GameObject)Instantiate(Res.res.BorderPrefabs[10]);
            instObj.transform.SetParent(parent, false);
            instObj.transform.localPosition = Cells[x + y * 8].transform.localPosition + new Vector3(-a, 0f);
        }
        if (right)
        {
            instObj = (GameObject)Instantiate(Res.res.BorderPrefabs[8]);
            instObj.transform.SetParent(parent, false);
            instObj.transform.localPosition = Cells[x + y * 8].transform.localPosition + new Vector3(a, 0f);
        }
        if (top)
        {
            instObj = (GameObject)Instantiate(Res.res.BorderPrefabs[9]);
            instObj.transform.SetParent(parent, false);
            instObj.transform.localPosition = Cells[x + y * 8].transform.localPosition + new Vector3(0f, a);
        }
        if (bot)
        {
            instObj = (GameObject)Instantiate(Res.res.BorderPrefabs[11]);
            instObj.transform.SetParent(parent, false);
            instObj.transform.localPosition = Cells[x + y * 8].transform.localPosition + new Vector3(0f, -a);
        }
    }

    /// <summary>
    /// A side is open when the cell lies on that board edge or when the neighbour on that side is
    /// inactive. The same rule holds for right, bot and top.
    /// </summary>
    bool left(int x, int y)
    {
        if (x == 0)
            return true;
        if ((x - 1 >= 0) && Cells[(x - 1) + y * 8].isActiveAndEnabled == false)
        {
            return true;
        }
        return false;
    }

    bool right(int x, int y)
    {
        if (x == mapSizeX - 1)
            return true;
        if ((x + 1 < mapSizeX) && Cells[(x + 1) + y * 8].isActiveAndEnabled == false)
        {
            return true;
        }
        return false;
    }

    bool bot(int x, int y)
    {
        if (y == 0)
            return true;
        if ((y - 1 >= 0) && Cells[x + (y - 1) * 8].isActiveAndEnabled == false)
        {
            return true;
        }
        return false;
    }

    bool top(int x, int y)
    {
        if (y == mapSizeY - 1)
            return true;
        if (y + 1 < mapSizeY && Cells[x + (y + 1) * 8].isActiveAndEnabled == false)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A diagonal counts as open when either step leaves the board or when the diagonal cell is
    /// inactive. The same rule holds for topright, botleft and botright.
    /// </summary>
    bool topleft(int x, int y)
    {
        if (x - 1 < 0 || y + 1 >= mapSizeY)
            return true;
        if ((x - 1 >= 0) && ((y + 1 < mapSizeY) && Cells[(x - 1) + (y + 1) * 8].isActiveAndEnabled == false))
        {
            return true;
        }
        return false;
    }

    bool topright(int x, int y)
    {
        if (x + 1 >= mapSizeX || y + 1 >= mapSizeY)
            return true;
        if ((x + 1 < mapSizeX) && ((y + 1 < mapSizeY) && Cells[(x + 1) + (y + 1) * 8].isActiveAndEnabled == false))
        {
            return true;
        }
        return false;
    }
    bool botleft(int x, int y)
    {
        if (x - 1 < 0 || y - 1 < 0)
            return true;
        if ((x - 1 >= 0) && ((y - 1 >= 0) && Cells[(x - 1) + (y - 1) * 8].isActiveAndEnabled == false))
        {
            return true;
        }
        return false;
    }

    bool botright(int x, int y)
    {
        if (x + 1 >= mapSizeX || y - 1 < 0)
            return true;
        if ((x + 1 < mapSizeX) && ((y - 1 >= 0) && Cells[(x + 1) + (y - 1) * 8].isActiveAndEnabled == false))
        {
            return true;
        }
        return false;
    }
}
