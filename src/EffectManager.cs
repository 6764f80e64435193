/*
 * Spawns, positions and recycles the visual effects of a grid board, and updates the score, goal,
 * heart, super-bird gauge, tesla and tornado displays. A single instance stores itself in the
 * static manager field on Awake, and other game code reaches it there. Most board effects turn a
 * grid coordinate into a local position under EffectParent by multiplying it by 0.59 and adding
 * Valuables.JewelCrashPos. Effects come from list pools: entry 0 is taken and then removed. Some
 * methods instantiate from Res.res.EffectPrefabs when their list is empty, while others index the
 * list directly, so that list must already hold an entry. Some coroutines hide used objects and
 * put them back into their pools.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EffectManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the live instance; until that Awake runs, the static field holds null.
    /// </summary>
    public static EffectManager manager;
    public Transform mainParent;
    public Transform EffectParent;
    /// <summary>
    /// Idle crash effects: E_JewelCrash takes and removes entry 0, and instantiates
    /// EffectPrefabs[15] when the list is empty.
    /// </summary>
    public List<JewelCrash> JewelCrashBox;
    /// <summary>
    /// Boom takes entry 0 with no fallback, so each Boom call needs one entry here.
    /// </summary>
    public List<JewelCrash> BoomBox;
    public List<JewelCrash> BonusEffectBox;
    /// <summary>
    /// SetEffect uses two entries per call, one for the horizontal beam and one for the vertical
    /// beam.
    /// </summary>
    public List<JewelCrash> SetBox;
    public List<BirdFlying> birdFlyingBox;
    /// <summary>
    /// Score moves and shows the parent of entry 0, so each entry's parent is the object that
    /// appears.
    /// </summary>
    public List<JewelCrash> ScoreBox;
    public List<JewelCrash> IceCrashBox;
    public List<GameObject> ItemEffectBox;
    public Transform SuperBird;
    public Transform Trap;
    public GameObject[] Hearts;
    public Image SuperBirdEnergy;
    public GameObject[] superBirdEffect;
    public Text[] UIText;
    public GameObject[] Tesla;
    public bool isTesla = false;
    public GameObject[] ItemAnimation;
    public List<MagicEffect> magicEffect;
    public Transform magicEffectParent;
    public Material magicMaterial;
    /// <summary>
    /// Grid cells already chosen by HeartBonus; while a cell is listed here, later heart bonuses
    /// pick other cells.
    /// </summary>
    public List<Vector2> SelectedPos = new List<Vector2>();
    public List<TextMesh> TornadoText;
    public bool isTornado = false;
    /// <summary>
    /// Count of active tesla sources; Tesla[0] stays on while this count is above zero.
    /// </summary>
    public int BirdTeslaArea = 0;
    /// <summary>
    /// Idle energy sprites, refilled by EnergyGC.
    /// </summary>
    List<SpriteRenderer> EnergyBox = new List<SpriteRenderer>();
    GameObject ice;
    /// <summary>
    /// Holds the last item effect handed out by ItemCancelEffect.
    /// </summary>
    GameObject Itemtmp;
    public List<GameObject> Rocketfire = new List<GameObject>();
    public List<GameObject> BirdEscapeObj;
    /// <summary>
    /// Filled on the first LightUp call.
    /// </summary>
    Animator LightUpAnimator;
    public List<GameObject> EggCrashBox;
    void Awake()
    {
        manager = this;
    }
    /// <summary>
    /// Reuses or creates a crash effect, places it over the jewel's cell and stores the jewel and
    /// removeEnergy on it. A JewelPosition of (3, 4) gives a local position of (1.77, 2.36) plus
    /// Valuables.JewelCrashPos. Types 0 to 5 play the matching Valuables.CrashTrigger animation;
    /// any other type shows the effect without playing one.
    /// </summary>
    public void E_JewelCrash(Jewel jewel, int type, int score, bool removeEnergy = false)
    {
        JewelCrash tmp = null;
        if (JewelCrashBox.Count > 0)
        {
            tmp = JewelCrashBox[0];
            JewelCrashBox.RemoveAt(0);
        }
        else
        {
            tmp = (Instantiate(Res.res.EffectPrefabs[15]) as GameObject).GetComponent<JewelCrash>();
        }
        tmp.transform.SetParent(EffectParent);
        tmp.transform.localPosition = jewel.JewelPosition * 0.59f;
        tmp.transform.localPosition += Valuables.JewelCrashPos;
        tmp.jewel = jewel;
        tmp.gameObject.SetActive(true);
        if (type >= 0 && type < 6)
        {
            tmp.animator.Play(Valuables.CrashTrigger[type]);
        }

        tmp.removeEnergy = removeEnergy;
        // Shows a floating score label and adds score to the running total.
        Score(score, jewel.JewelPosition);
    }
    /// <summary>
    /// Places and animates the effect the same way as the jewel overload, but stores no jewel or
    /// removeEnergy and adds no score.
    /// </summary>
    public void E_JewelCrash(Vector2 jewelPosition, int type)
    {
        JewelCrash tmp = null;
        if (JewelCrashBox.Count > 0)
        {
            tmp = JewelCrashBox[0];
            JewelCrashBox.RemoveAt(0);
        }
        else
        {
            tmp = (Instantiate(Res.res.EffectPrefabs[15]) as GameObject).GetComponent<JewelCrash>();
        }
        tmp.transform.SetParent(EffectParent);
        tmp.transform.localPosition = jewelPosition * 0.59f;
        tmp.transform.localPosition += Valuables.JewelCrashPos;
        tmp.gameObject.SetActive(true);
        if (type >= 0 && type < 6)
        {
            tmp.animator.Play(Valuables.CrashTrigger[type]);
        }
    }
    /// <summary>
    /// 보석 한개 터졌을 경우의 이펙트
    /// </summary>
    public void JewelBoom(Transform parent)
    {
        GameObject obj = (GameObject)Instantiate(Res.res.EffectPrefabs[0]);
        // Passing false keeps local values, so the next line can copy the prefab's own local
        // offset relative to the parent.
        obj.transform.SetParent(parent, false);
        obj.transform.localPosition = Res.res.EffectPrefabs[0].transform.localPosition;
    }
    /// <summary>
    /// 보석이 생길때 번쩍하는 효과
    /// </summary>
    public void JewelLighting(Transform parent)
    {
        GameObject obj = (GameObject)Instantiate(Res.res.EffectPrefabs[1]);
        obj.transform.SetParent(parent, false);
        obj.transform.localPosition = new Vector3(0, 0, -0.0001f);
    }
    /// <summary>
    /// 부스터 보석생성시 나타나는 마법진
    /// </summary>
    public void JewelMagic(Transform parent)
    {
        GameObject obj = (GameObject)Instantiate(Res.res.EffectPrefabs[3]);
        obj.transform.SetParent(parent, false);
        obj.transform.localPosition = new Vector3(0, -0.012f, 0.0001f);
    }

    /// <summary>
    /// 보석 폭발
    /// </summary>
    public void Boom(Vector2 jewelPosition)
    {
        // The position is converted as in E_JewelCrash. The effect is activated before it leaves
        // the pool, and a bonus effect follows at the same cell.
        BoomBox[0].transform.localPosition = jewelPosition * 0.59f;
        BoomBox[0].transform.localPosition += Valuables.JewelCrashPos;
        BoomBox[0].gameObject.SetActive(true);
        BoomBox.RemoveAt(0);
        BonusEffect(jewelPosition);
    }
    /// <summary>
    /// 보석 폭발시 나타나는 점수등 효과
    /// </summary>
    public void BonusEffect(Vector2 jewelPosition)
    {
        GameObject tmp = null;
        if (BonusEffectBox.Count > 0)
        {
            tmp = BonusEffectBox[0].gameObject;
            BonusEffectBox.RemoveAt(0);
        }
        else
        {
            tmp = (GameObject)Instantiate(Res.res.EffectPrefabs[16]);
        }
        tmp.transform.SetParent(EffectParent);
        // z is fixed at -0.3 before the JewelCrashPos offset is added, while the crash effects
        // take their z from the offset alone.
        tmp.transform.localPosition = new Vector3(jewelPosition.x * 0.59f, jewelPosition.y * 0.59f, -0.3f);
        tmp.transform.localPosition += Valuables.JewelCrashPos;
        tmp.gameObject.SetActive(true);
    }

    /// <summary>
    /// 로켓 효과
    /// </summary>
    public void SetEffect(Vector2 jewelPosition)
    {
        // Row bounds come from the jewel's y and column bounds from its x, so each beam spans only
        // the active cells of its row or column. For example, with active columns 2 to 5, the
        // horizontal beam centres at (2 + 5) / 2 = 3.5 cells, which is 2.065, and its x scale is
        // 0.155 * 4 = 0.62.
        int minCount = GetMinPosX((int)jewelPosition.y);
        int maxCount = GetMaxPosX((int)jewelPosition.y);
        int minCountY = GetMinPosY((int)jewelPosition.x);
        int maxCountY = GetMaxPosY((int)jewelPosition.x);

        // A one-off effect at the jewel itself, with a z 0.001 below the crash offset's z.
        GameObject tmp = (GameObject)Instantiate(Res.res.EffectPrefabs[19]);
        tmp.transform.SetParent(EffectParent);
        tmp.transform.localPosition = new Vector3(jewelPosition.x * 0.59f, jewelPosition.y * 0.59f, Valuables.JewelCrashPos.z - 0.001f);
        SetBox[0].transform.localPosition = new Vector2((maxCount + minCount) / 2f * 0.59f, jewelPosition.y * 0.59f);
        SetBox[0].transform.localPosition += Valuables.JewelCrashPos;
        SetBox[0].transform.localScale = new Vector3(0.155f * (maxCount - minCount + 1), 1, 1);
        SetBox[0].transform.localEulerAngles = Vector3.zero;
        SetBox[0].gameObject.SetActive(true);
        // After the first removal, the second entry has moved to index 0, and it becomes the
        // vertical beam rotated 90 degrees.
        SetBox.RemoveAt(0);
        SetBox[0].transform.localPosition = new Vector2(jewelPosition.x * 0.59f, (minCountY + maxCountY) / 2f * 0.59f);
        SetBox[0].transform.localPosition += Valuables.JewelCrashPos;
        SetBox[0].transform.localEulerAngles = new Vector3(0, 0, 90);
        SetBox[0].transform.localScale = new Vector3(0.155f * (maxCountY - minCountY + 1), 1, 1);
        SetBox[0].gameObject.SetActive(true);
        SetBox.RemoveAt(0);
    }

    /// <summary>
    /// Returns the first active column in row y, or 0 if no cell in the row is active. Cells is
    /// read row-major with a fixed row width of 8, so i + y * 8 lines up only while rows are 8
    /// wide.
    /// </summary>
    private int GetMinPosX(int y)
    {
        for (int i = 0; i < GribManager.manager.mapSizeX; i++)
        {
            if (GribManager.manager.Cells[i + y * 8].isActiveAndEnabled)
            {
                return i;
            }
        }
        return 0;
    }
    /// <summary>
    /// Returns the highest active column in row y. Because the search starts at 0, an empty row and
    /// a row whose only active cell is column 0 both give 0.
    /// </summary>
    private int GetMaxPosX(int y)
    {
        int maxCount = 0;
        for (int i = 0; i < GribManager.manager.mapSizeX; i++)
        {
            if (GribManager.manager.Cells[i + y * 8].isActiveAndEnabled && i > maxCount)
            {
                maxCount = i;
            }
        }
        return maxCount;
    }
    /// <summary>
    /// Column counterpart of GetMinPosX: walks down column x, stepping 8 cells per row.
    /// </summary>
    private int GetMinPosY(int x)
    {
        for (int i = 0; i < GribManager.manager.mapSizeY; i++)
        {
            if (GribManager.manager.Cells[x + i * 8].isActiveAndEnabled)
            {
                return i;
            }
        }
        return 0;
    }
    /// <summary>
    /// Column counterpart of GetMaxPosX, with the same 0 result for an empty column.
    /// </summary>
    private int GetMaxPosY(int x)
    {
        int maxCount = 0;
        for (int i = 0; i < GribManager.manager.mapSizeY; i++)
        {
            if (GribManager.manager.Cells[x + i * 8].isActiveAndEnabled && i > maxCount)
            {
                maxCount = i;
            }
        }
        return maxCount;
    }
    /// <summary>
    /// 새탈출
    /// </summary>
    public void BirdFlying(Jewel jewel, bool death)
    {

        // Placed 2 units toward negative z from the jewel; entry 0 must exist because there is no
        // fallback.
        birdFlyingBox[0].transform.position = jewel.transform.position + new Vector3(0, 0, -2);
        birdFlyingBox[0].gameObject.SetActive(true);
        birdFlyingBox[0].FlyNow(jewel, death);
        birdFlyingBox.RemoveAt(0);
    }
    /// <summary>
    /// 하트 켜지는 명령
    /// </summary>
    public IEnumerator HeartStart()
    {
        // Adds birds for the current step count and shows the fourth heart, then sends lights to
        // hearts 2, 1 and 0 at 0.3 second intervals. After asking Supporter for support, it either
        // reloads the board in PREPARE state with input off, or waits 1.3 seconds and resumes
        // PLAYING with input on.
        GribManager.manager.AddBird(GameController.action.StepCount);
        Hearts[3].SetActive(true);
        yield return new WaitForSeconds(0.3f);
        AddTheLight(2);
        yield return new WaitForSeconds(0.3f);
        AddTheLight(1);
        yield return new WaitForSeconds(0.3f);
        AddTheLight(0);
        yield return new WaitForSeconds(0.3f);
        Supporter.sp.GetSupport(false);
        // When ismoremove is false, input stays disabled, the board reloads, and the help and
        // PLAYING steps below are skipped.
        if (!Supporter.sp.ismoremove)
        {
            GameController.action.gameState = Valuables.GameState.PREPARE;
            GameController.action.Raycaster.enabled = false;
            GribManager.manager.ReLoad();
            yield break;
        }
        yield return new WaitForSeconds(1.3f);
        Help.help.HelpStart();
        GameController.action.gameState = Valuables.GameState.PLAYING;
        GameController.action.Raycaster.enabled = true;
    }

    public void SetTrapPosition(int maxsizey, Vector3 basepos)
    {
        float tmp = 2;
        if (maxsizey == 8)
        {
            tmp = 2f;
        }
        else
        {
            tmp = 2.6f;
        }
        // Only the trap's y changes. For maxsizey 8 it is (8 + 2) * 0.59 / 2 = 2.95; for 7 it is
        // (7 + 2.6) * 0.59 / 2 = 2.832.
        Trap.transform.position = new Vector3(Trap.transform.position.x, (maxsizey + tmp) * 0.59f / 2, Trap.transform.position.z);

    }
    /// <summary>
    /// 슈퍼버드 게이지 증가시키는 메서드.
    /// </summary>
    public void EnergyUp()
    {
        // One step is 1/54, so 54 energies fill the gauge. The 54 float steps add up to just
        // under 1, so the gauge counts as full past 0.999.
        SuperBirdEnergy.fillAmount += 0.018518519f;
        if (SuperBirdEnergy.fillAmount > 0.999f)
        {
            // Once the gauge is full, the two super-bird effect objects swap, the gauge animator
            // starts and the first item collider is enabled.
            superBirdEffect[0].SetActive(true);
            superBirdEffect[1].SetActive(false);
            SuperBirdEnergy.GetComponent<Animator>().enabled = true;
            GameController.action.ItemColliders[0].gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// 슈퍼버드 사용 함수
    /// </summary>
    public void DisableSuperBird(bool isUsed)
    {
        // Only a used super bird empties the gauge and restores the idle sprite and effects; in
        // both cases the first item object is hidden.
        if (isUsed)
        {
            SuperBirdEnergy.fillAmount = 0;
            SuperBirdEnergy.GetComponent<Animator>().enabled = false;
            SuperBirdEnergy.sprite = Res.res.SuperBird;
            superBirdEffect[0].SetActive(false);
            superBirdEffect[1].SetActive(true);
            GameController.action.ItemColliders[0].gameObject.SetActive(false);
        }
        GameController.action.Items[0].gameObject.SetActive(false);

    }
    /// <summary>
    /// 점수가 올라감에 따라 텍스트를 올리는 메서드
    /// </summary>
    public void Score(int score, Vector2 jewelPosition)
    {
     
        // The label's parent is placed with Valuables.ScorePos as offset and shown. The label then
        // leaves the pool, and the score total and its UI text are updated.
        ScoreBox[0].transform.parent.localPosition = jewelPosition * 0.59f;
        ScoreBox[0].transform.parent.localPosition += Valuables.ScorePos;
        ScoreBox[0].transform.parent.gameObject.SetActive(true);
        ScoreBox[0].animation.Play("Score");
        ScoreBox[0].Score.text = score.ToString();
        ScoreBox.RemoveAt(0);
        GameController.action.Score += score;
        UIText[0].text = GameController.action.Score.ToString();
    }
    public void EnableTesla()
    {
        // The counter lets sources overlap: two EnableTesla calls followed by one DisableTesla
        // keep Tesla[0] on, and a second DisableTesla turns it off.
        BirdTeslaArea++;
        if (BirdTeslaArea > 0 && !isTesla)
        {
            Tesla[0].SetActive(true);
            isTesla = true;
        }
    }
    public void DisableTesla()
    {
        BirdTeslaArea--;
        if (BirdTeslaArea <= 0 && isTesla)
        {
            ResetTesla();
        }
    }
    public void ResetTesla()
    {
        // Sets the count back to zero whatever its value.
        BirdTeslaArea = 0;
        Tesla[0].SetActive(false);
        isTesla = false;
    }
    /// <summary>
    /// 하트 사라짐
    /// </summary>
    public void DisableHeart(int life)
    {
        // life is the number of hearts left, so life 3 animates Hearts[2]; a life of 0 or less
        // does nothing.
        if (life > 0)
        {
            Hearts[life - 1].GetComponent<Animator>().Play("Heart");
        }
    }

    /// <summary>
    /// 보석이 변할 때 마법진 효과를 소환
    /// </summary>
    public void SpawnMagicEffect(int type, Jewel jewel, Vector2 target)
    {
        // A null jewel skips everything. Otherwise the next pooled magic effect gets the particle
        // material and sprite of the new type and starts at the jewel's cell, 3 units toward
        // negative z. Its parent is placed at target, and the parent's child 1 has its rotation
        // reset.
        if (jewel != null)
        {
            magicEffect[0].transform.GetChild(0).particleSystem.renderer.material = Res.res.jewelsMaterial[type];
            magicEffectParent.transform.localPosition = target;
            magicEffectParent.transform.GetChild(1).transform.localEulerAngles = Vector3.zero;
            magicEffect[0].transform.position = GribManager.manager.Cells[(int)(jewel.JewelPosition.x + jewel.JewelPosition.y * 8)].transform.position + new Vector3(0, 0, -3);
            magicEffect[0].Render.sprite = Res.res.jewelSprites[type];
            magicEffect[0].gameObject.SetActive(true);
            magicEffect.RemoveAt(0);
            magicEffectParent.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// 목표치 UI 세팅
    /// </summary>
    public void Settaget()
    {
        // Shows progress as Target, a slash, then Valuables.GAMETARGET.
        UIText[1].text = GameController.action.Target.ToString() + "/" + Valuables.GAMETARGET;
    }
    /// <summary>
    /// 더이상 움직일수 없다고 알려줌
    /// </summary>
    public void Nomoremove()
    {
        // Activates the object stored at EffectPrefabs[4] itself; no copy is instantiated.
        Res.res.EffectPrefabs[4].SetActive(true);

    }
    public void BirdCrash(Vector3 pos)
    {
        GameObject obj = (GameObject)Instantiate(Res.res.EffectPrefabs[6]);
        obj.transform.SetParent(mainParent, false);
        // The world position is set after parenting, so pos is taken in world space.
        obj.transform.position = pos;
    }

    public void InsTornado(Vector3 pos, int size)
    {
        GameObject obj = (GameObject)Instantiate(Res.res.EffectPrefabs[7]);
        // Tornado objects sit under the grid's first parent, with pos in that local space.
        obj.transform.SetParent(GribManager.manager.Parent[0], false);
        obj.transform.localPosition = pos;
        // Boards of size 8 get 1.5 times the prefab scale.
        if (size == 8)
        {
            obj.transform.localScale *= 1.5f;
        }
        // The TextMesh on child 1 is registered so SetTornadoText can update its countdown.
        TornadoText.Add(obj.transform.GetChild(1).GetComponent<TextMesh>());
    }

    public void SetTornadoText(bool reset = false)
    {
        for (int i = 0; i < TornadoText.Count; i++)
        {
            if (!reset)
            {
                // Shows the steps left until the tornado turn: StepCount 1 shows 2, StepCount 2
                // shows 1, and StepCount 3 would show 3 but the next check overwrites it with 0.
                TornadoText[i].text = (3 - GameController.action.StepCount % 3).ToString();
               
                if(GameController.action.StepCount%3 == 0)
                {
                    TornadoText[i].text = "0";
                }
            }
            else
            {
              
                TornadoText[i].text = "3";
            }
        }
        // isTornado is set true here only on a multiple of 3, with tornados present and no reset;
        // this method never clears it.
        if (GameController.action.StepCount % 3 == 0 && GameController.action.Tornados.Count > 0 && !reset)
        { 
            isTornado = true;
        }
    }

    public void HeartBonus(int lifeindex)
    {
        // Turns a heart into an effect that flies to a random jewel cell, where BonusHeartPower
        // rebuilds that jewel as a LIGHTING power jewel of the same type.
        GameObject eff = (GameObject)Instantiate(Res.res.EffectPrefabs[9]);
        eff.transform.SetParent(mainParent, false);
        eff.transform.position = Hearts[lifeindex].transform.position;

        Hearts[lifeindex].SetActive(false);

        // Random.Range with ints excludes its max, giving columns 0 to mapSizeX - 1. The loop
        // keeps drawing until it finds a cell that holds a jewel and is not in SelectedPos.
        int impactPosX = UnityEngine.Random.Range(0, GribManager.manager.mapSizeX);
        int impactPosY = UnityEngine.Random.Range(0, GribManager.manager.mapSizeY);
        while (GribManager.manager.Jewels[impactPosX, impactPosY] == null || PosExist(new Vector2(impactPosX, impactPosY)))
        {
            impactPosX = UnityEngine.Random.Range(0, GribManager.manager.mapSizeX);
            impactPosY = UnityEngine.Random.Range(0, GribManager.manager.mapSizeY);
        }
        // Recorded so later heart bonuses choose other cells.
        SelectedPos.Add(new Vector2(impactPosX, impactPosY));
        Transform tmp = GribManager.manager.Cells[impactPosX + impactPosY * 8].transform;
        Vector3 target = new Vector3(tmp.position.x, tmp.position.y, -5.2f);
        // BonusHeartPower's arguments, including the jewel type, are fixed at this point; its body
        // runs only when the iterator is started.
        Common.common.moveTolocal(eff, target, 0.5f,BonusHeartPower(impactPosX,impactPosY,GribManager.manager.Jewels[impactPosX,impactPosY].JewelType,eff));
        SoundController.Sound.Play(ClipName.HeartAdd);
    }

    private bool PosExist(Vector2 pos)
    {
        // Vector2 == compares approximately, which for these whole-number coordinates behaves like
        // exact equality.
        foreach (Vector2 p in SelectedPos)
        {
            if (pos == p)
                return true;
        }
        return false;
    }

    private IEnumerator BonusHeartPower(int x, int y, int type,GameObject eff)
    {
        SoundController.Sound.Fusion();
        // A live bird jewel has its birdType set back to 1 before the cell is rebuilt as a
        // LIGHTING jewel of the same type.
        if (GribManager.manager.Jewels[x, y] != null && !GribManager.manager.Jewels[x, y].isDestroy && GribManager.manager.Jewels[x, y].birdType > 0)
        {
            GribManager.manager.Jewels[x, y].birdType = 1;
        }
        GribManager.manager.JewelsIns(x, y, type, Valuables.JewelPower.LIGHTING);
        // Waits one frame before destroying the flying effect.
        yield return null;
        Destroy(eff);
    }

    public void IceCrash(Vector3 localposition)
    {
        SoundController.Sound.IceCrash();
        GameObject tmp = null;
        if (IceCrashBox.Count > 0)
        {
            tmp = IceCrashBox[0].gameObject;
            IceCrashBox.RemoveAt(0);
        }
        else
        {
            tmp = Instantiate(Res.res.EffectPrefabs[10]) as GameObject;
        }
        // Passing false keeps local values, so localposition is in EffectParent space, shifted 0.3
        // toward negative z.
        tmp.transform.SetParent(EffectParent, false);
        tmp.transform.localPosition = localposition + new Vector3(0, 0, -0.3f);
        tmp.SetActive(true);
    }

    public void AddEnergy(Jewel jewel)
    {

        SpriteRenderer tmp;
        // The destination is fixed when the call is made, 0.2 toward negative z from the gauge.
        Vector3 destination = SuperBirdEnergy.transform.position + new Vector3(0, 0, -0.2f);
        if (EnergyBox.Count > 0)
        {
            tmp = EnergyBox[0];
            EnergyBox.RemoveAt(0);
        }
        else
        {
            tmp = ((GameObject)Instantiate(Res.res.EffectPrefabs[11])).GetComponent<SpriteRenderer>();
        }

        // Types 6 and above keep whatever sprite the reused object last had.
        if (jewel.JewelType < 6)
        {
            tmp.sprite = Res.res.EnergySprites[jewel.JewelType];
        }
        tmp.transform.SetParent(mainParent, false);
        // Takes x and y from the jewel and keeps the sprite's own z.
        tmp.transform.position = new Vector3(jewel.transform.position.x, jewel.transform.position.y, tmp.transform.position.z);
        tmp.gameObject.SetActive(true);
        // EnergyGC is passed along with the destination and a speed of 5.
        Common.common.moveEffectTo(tmp.gameObject, destination, 5f, EnergyGC(tmp));
    }
    private IEnumerator EnergyGC(SpriteRenderer obj)
    {
        // When run, it adds one gauge step, then hides the sprite and returns it to EnergyBox.
        EnergyUp();
        obj.gameObject.SetActive(false);
        EnergyBox.Add(obj);
        yield break;
    }

    /// <summary>
    /// Returns null and does nothing when isUsed is true. Otherwise a pooled effect is placed at
    /// mousepos with z -5.03; when isSettarget is true, the effect stays where it is and only its
    /// renderer is returned.
    /// </summary>
    public SpriteRenderer ItemCancelEffect(Vector3 mousepos, Valuables.Item itemtype, bool isUsed, bool isSettarget = false)
    {
        SpriteRenderer sp = null;
        Vector3 tmppos = Vector3.zero;
        if (!isUsed)
        {
            if (ItemEffectBox.Count > 0)
            {
                Itemtmp = ItemEffectBox[0];
                ItemEffectBox.RemoveAt(0);
            }
            else
            {
                Itemtmp = (GameObject)Instantiate(Res.res.EffectPrefabs[12]);
            }
            Itemtmp.transform.SetParent(mainParent, false);
            Itemtmp.transform.position = new Vector3(mousepos.x, mousepos.y, -5.03f);
            sp = Itemtmp.GetComponent<SpriteRenderer>();
            if (!isSettarget)
            {
                // Each item picks its sprite and a return point whose x comes from that item's
                // collider and whose y comes from ItemColliders[0]. An item not listed keeps the
                // old sprite and heads for the origin.
                switch (itemtype)
                {
                    case Valuables.Item.SUPERBIRD:
                        sp.sprite = Res.res.ItemSprite[8];
                        tmppos = new Vector3(GameController.action.ItemColliders[0].transform.position.x, GameController.action.ItemColliders[0].transform.position.y, -5.03f);
                        break;
                    case Valuables.Item.HAMMER:
                        sp.sprite = Res.res.ItemSprite[0];
                        tmppos = new Vector3(GameController.action.ItemColliders[1].transform.position.x, GameController.action.ItemColliders[0].transform.position.y, -5.03f);
                        break;
                    case Valuables.Item.BOOM:
                        sp.sprite = Res.res.ItemSprite[1];
                        tmppos = new Vector3(GameController.action.ItemColliders[2].transform.position.x, GameController.action.ItemColliders[0].transform.position.y, -5.03f);
                        break;
                    case Valuables.Item.SPIRAL:
                        sp.sprite = Res.res.ItemSprite[2];
                        tmppos = new Vector3(GameController.action.ItemColliders[3].transform.position.x, GameController.action.ItemColliders[0].transform.position.y, -5.03f);
                        break;
                    case Valuables.Item.ROCKET:
                        sp.sprite = Res.res.ItemSprite[3];
                        tmppos = new Vector3(GameController.action.ItemColliders[4].transform.position.x, GameController.action.ItemColliders[0].transform.position.y, -5f);
                        break;
                }
                Itemtmp.SetActive(true);
                // IEDestroyItemEffect is passed along so the object goes back to ItemEffectBox.
                Common.common.moveEffectTo(Itemtmp, tmppos, 6f, IEDestroyItemEffect(Itemtmp));
                Itemtmp.animation.Play();
            }
        }


        return sp;
    }

    public IEnumerator IEDestroyItemEffect(GameObject obj)
    {
        // Returns the object to the pool and hides it.
        ItemEffectBox.Add(obj);
        obj.SetActive(false);
        yield break;
    }

    public void rocketfire(int x, int y)
    {
        GameObject tmp = null;
        if (Rocketfire.Count > 0)
        {
            tmp = Rocketfire[0];
            Rocketfire.RemoveAt(0);
        }
        else
        {
            tmp = (GameObject)Instantiate(Res.res.EffectPrefabs[14]);
        }
        tmp.transform.SetParent(EffectParent);
        // Integer grid coordinates are scaled by 0.59, and the crash offset is added.
        tmp.transform.localPosition = new Vector3(x, y) * 0.59f;
        tmp.transform.localPosition += Valuables.JewelCrashPos;
        tmp.SetActive(true);

    }
    public void Fire1(int x, int y, int scale)
    {
        GameObject obj = (GameObject)Instantiate(Res.res.EffectPrefabs[13]);
        obj.transform.SetParent(EffectParent);
        obj.transform.localScale = new Vector3(1, scale, 1);
        obj.transform.localPosition = new Vector3(x * 0.59f, y * 0.59f);
        // x - 5 * -scale equals x + 5 * scale, so a scale of 1 sends the flame 5 units toward
        // positive x and a scale of -1 sends it toward negative x. The same value also sets the y
        // scale.
        Common.common.moveEffectTo(obj, new Vector3(obj.transform.position.x - 5 * -scale, obj.transform.position.y, obj.transform.position.z), 7, IEDestroyrocketfire(obj));

    }
    private IEnumerator IEDestroyrocketfire(GameObject obj)
    {
        // The flame is destroyed rather than pooled.
        Destroy(obj);
        yield break;
    }
    public void BirdEscapeEffect(Jewel jewel)
    {

        GameObject obj = null;
        if (BirdEscapeObj.Count > 0)
        {
            obj = BirdEscapeObj[0];
            BirdEscapeObj.RemoveAt(0);
        }
        else
        {
            obj = (GameObject)Instantiate(Res.res.EffectPrefabs[16]);
        }
        obj.transform.SetParent(EffectParent);
        obj.transform.localPosition = new Vector3(jewel.JewelPosition.x * 0.59f, jewel.JewelPosition.y * 0.59f, -1.9f);
        // The feather material is picked by jewel type and set on the particle system of the
        // object's root.
        obj.particleSystem.renderer.material = Res.res.featherMaterial[jewel.JewelType];
        obj.SetActive(true);
        StartCoroutine(disableParticle(obj));

    }
    private IEnumerator disableParticle(GameObject obj)
    {
        // After 2 seconds the object is hidden and returned to BirdEscapeObj.
        yield return new WaitForSeconds(2f);
        obj.SetActive(false);
        BirdEscapeObj.Add(obj);
    }

    public void LightUp()
    {
        // The Animator is looked up once and then reused.
        if (LightUpAnimator == null)
        {
            LightUpAnimator = ItemAnimation[4].GetComponent<Animator>();
        }
        LightUpAnimator.Play("as");
    }

    public void EggCrash(Jewel jewel)
    {
        GameObject obj = null;
        if (EggCrashBox.Count > 0)
        {
            obj = EggCrashBox[0];
            EggCrashBox.RemoveAt(0);
        }
        else
        {
            obj = (GameObject)Instantiate(Res.res.EffectPrefabs[17]);
        }
        // Parented to the jewel at Valuables.EffectInsideObjPos, with material and crash animation
        // picked by the jewel type.
        obj.transform.SetParent(jewel.transform, false);
        obj.transform.localPosition = Valuables.EffectInsideObjPos;
        obj.transform.GetChild(0).particleSystem.renderer.material = Res.res.eggMaterial[jewel.JewelType];
        obj.SetActive(true);
        obj.GetComponent<Animator>().Play(Valuables.CrashTrigger[jewel.JewelType]);
    }

    #region Heart Bonus
    private void AddTheLight(int index)
    {
        // Creates a light at the world origin with z -5.2 and moves it toward the heart over 0.5,
        // passing EnableHeart along.
        GameObject go = (GameObject)Instantiate(Res.res.EffectPrefabs[18]);
        go.transform.SetParent(mainParent, false);
        go.transform.position = new Vector3(0, 0, -5.2f);

        Vector3 target = new Vector3(Hearts[index].transform.position.x, Hearts[index].transform.position.y, -5.2f);
        Common.common.moveTolocal(go, target, 0.5f, EnableHeart(index, go));
    }
    private IEnumerator EnableHeart(int index, GameObject obj)
    {
        // When run, it plays the life sound, shows the heart and destroys the light.
        SoundController.Sound.LifeAdd();
        Hearts[index].SetActive(true);
        Destroy(obj);
        yield break;
    }
    #endregion
}
