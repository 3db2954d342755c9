/*
 * Runs the battle card conveyor. Cards are created behind poolRoot, slide along movingZoneCards
 * until they reach the back of the queue, and then join poolZoneCards. On a timer, the front queue
 * card moves into a BattleCardSlot and is listed in opZoneCards. BattleCardGenerator decides what
 * each card is and whether one may be made, init() sets the per-battle-type speeds and the fixed
 * slots, and clear() tears everything down. Cards leave through useACard, removeCard or
 * removeAllCardFor, while slot locking is shared by normal input, tutorial steps and lockControl.
 * Update does nothing during cutscenes or between pause() and resume().
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 战斗卡牌管理
/// </summary>
public class BattleCardManager : MonoBehaviour
{
    /// <summary>
    /// 对战界面 必杀卡牌产生的 特效
    /// </summary>
    public GameObject bigSkillCardFX, nuqiEnergy;
    public GameObject nuqiFX;

    /// <summary>
    /// 火焰
    /// </summary>
    public GameObject fakaqi;

    /// <summary>
    /// 卡牌隐身时间
    /// </summary>
    public float cardDisappearTime;
    /// <summary>
    /// 允许自动生成的最多卡片数量
    /// </summary>
    public int opMaxCardCount;
    /// <summary>
    /// 允许自动生成的最多卡片数量
    /// </summary>
    public int poolMaxCardCount;

    /// <summary>
    /// 队列中卡牌宽度
    /// </summary>
    public float poolCardWidth;

    /// <summary>
    /// 宠物区卡片宽度
    /// </summary>
    public float opCardWidth;

    /// <summary>
    /// 上时间隔下一张牌产生的时间
    /// </summary>
    private float createCardInterval;

    /// <summary>
    /// 移动速度
    /// </summary>
    private float moveSpeedToPool;

    /// <summary>
    /// 目标速度到达宠物区
    /// </summary>
    public float moveSpeedToOp;

    /// <summary>
    /// 初始化时目标速度到达宠物区
    /// </summary>
    private float moveSpeedToOpForInitial;

    /// <summary>
    /// 从队列前端到宠物区的时间
    /// </summary>
    private float movePoolToOPTime;

    private float movePoolToOPTimeForInitial;

    /// <summary>
    /// 从队列前端到宠物区 的计时器
    /// </summary>
    private float movePoolToOPTimeAcc;

    public GameObject indicator;

    /// <summary>
    /// 是否任何卡牌被按下了
    /// </summary>
    private bool isAnyCardPressed;

    /// <summary>
    /// 宠物牌区 对象
    /// </summary>
    public GameObject opRoot;
    /// <summary>
    /// 队列牌区 对象
    /// </summary>
    public GameObject poolRoot;

    /// <summary>
    /// 宠物牌区 的牌对象集
    /// </summary>
    public List<BattleCard> opZoneCards = new List<BattleCard>();
    /// <summary>
    /// 队列牌区 的牌对象集
    /// </summary>
    public List<BattleCard> poolZoneCards = new List<BattleCard>();
    /// <summary>
    /// 传送带移动牌区 的牌对象集
    /// </summary>
    public List<BattleCard> movingZoneCards = new List<BattleCard>();

    public GameObject battleCardPrefab;

    public List<BattleCardSlot> slotList;

    /// <summary>
    /// 可用卡牌槽个数
    /// </summary>
    private int controlableSlotCount;

    /// <summary>
    /// 战斗卡牌管理器 的静态访问对象
    /// </summary>
    public static BattleCardManager instance;

    public BattleCardWarningSet warningSet;

    private float timeAcc;

    public UILabel nuqiAddLabelPrefab;

    public GameObject nuqiAddRoot;

    /// <summary>
    /// Turning nuqiFX off and then on restarts its effect even if it is already playing. A
    /// "+amount" label is spawned under nuqiAddRoot, tweened 50 units up over 0.5 s and destroyed
    /// at 0.6 s, just after the tween ends.
    /// </summary>
    public void playNuqiFX(int amount)
    {
        nuqiFX.SetActive(false);
        nuqiFX.SetActive(true);
        GameObject label = UnityEngine.Object.Instantiate(nuqiAddLabelPrefab.gameObject) as GameObject;
        UILabel u = label.GetComponent<UILabel>();
        u.text = "+" + amount;
        label.transform.parent = nuqiAddRoot.transform;
        label.transform.localPosition = Vector3.zero;
        label.transform.localScale = new Vector3(1f, 1f, 1f);
        LeanTween.moveLocal(label, new Vector3(0, 50, 0), 0.5f);

        Destroy(label, 0.6f);
    }

    /// <summary>
    /// Only opZoneCards is checked, so a big-skill card for c that is still on the conveyor or in
    /// the queue does not count.
    /// </summary>
    public bool hasBigSkillCardFor(Character c)
    {
        for (int i = 0; i < opZoneCards.Count; i++)
        {
            if (opZoneCards[i].hero == c && opZoneCards[i].type == BattleCardType.BCT_BigSkill)
            {
                return true;
            }
        }
        return false;
    }

    public void updateNuqi(float ratio)
    {
        // ratio is clamped to 0..1 and mapped to a local y of 0..164 on nuqiEnergy, keeping x and
        // z. For example, 0.5 gives y 82, and 1.3 is clamped to 1, giving 164.
        if (ratio > 1f)
        {
            ratio = 1f;
        }
        if (ratio < 0)
        {
            ratio = 0f;
        }
        nuqiEnergy.transform.localPosition = new Vector3(nuqiEnergy.transform.localPosition.x, ratio * 164f, nuqiEnergy.transform.localPosition.z);
    }

    /// <summary>
    /// 任何一个牌被按下
    /// </summary>
    public void anyCardPressed()
    {
        isAnyCardPressed = true;
    }

    /// <summary>
    /// 任何一个牌 抬起
    /// </summary>
    public void anyCardReleased()
    {
        isAnyCardPressed = false;
    }

    /// <summary>
    /// 取消所有的牌的按下操作
    /// </summary>
    public void cancelAllPressedCard()
    {
        // Besides cancelling the press, each op card's hero has its slots unlocked, which
        // lockSlotForCharacter skips while a tutorial lock is active.
        for (int i = 0; i < opZoneCards.Count; i++)
        {
            opZoneCards[i].cancelPressedCard();
            lockSlotForCharacter(opZoneCards[i].hero, false);
        }
        isAnyCardPressed = false;
    }

    /// <summary>
    /// 尝试产生一个必杀卡牌
    /// 时机可以考虑在 上阵出队列时 以及释放必杀卡时
    /// </summary>
    public Character canCreateBigSkill()
    {
        // Counts every non-normal card in the three zones plus those cached in
        // BattleCardGenerator, and compares the total with the number of non-fixed slots. For
        // example, 4 non-fixed slots with 3 such cards on the board and 1 cached gives 4 >= 4, so
        // null is returned.
        int i = 0;
        for (int j = 0; j < opZoneCards.Count; j++)
        {
            BattleCard b = opZoneCards[j];
            if (b.type != BattleCardType.BCT_NORMAL)
            {
                i++;
            }
        }

        for (int j = 0; j < poolZoneCards.Count; j++)
        {
            BattleCard b = poolZoneCards[j];
            if (b.type != BattleCardType.BCT_NORMAL)
            {
                i++;
            }
        }
        for (int j = 0; j < movingZoneCards.Count; j++)
        {
            BattleCard b = movingZoneCards[j];
            if (b.type != BattleCardType.BCT_NORMAL)
            {
                i++;
            }
        }

        i += BattleCardGenerator.instance.getBigSkillCacheCardCount();
        int kaiqishi = 0;
        for (int k = 0; k < slotList.Count; k++)
        {
            if (!(slotList[k].isFixSlot)) { kaiqishi++; }
        }
        if (i >= kaiqishi)
        {
            return null;
        }

        //可以创建出必杀卡牌的角色
        List<Character> availableHero = new List<Character>();
        // A hero qualifies only if it is living, not a monster, not a helper, has at least three
        // skills, has no big-skill card in any zone, and the generator also allows it.
        for (int j = 0; j < Field.instance.mes.Count; j++)
        {
            bool canCreate = true;
            Character h = Field.instance.mes[j];
            
            if (h.getIsMonster())
            {
                canCreate = false;
            }
            if (h.getIsHelper())
            {
                canCreate = false;
            }
            if (h.isDead)
            {
                canCreate = false;
            }
            if (h.skills.Count < 3)//skill 都还没获取
            {
                canCreate = false;
            }
            for (int k = 0; k < opZoneCards.Count; k++)
            {
                BattleCard b = opZoneCards[k];
                if (b.hero == h)
                {
                    if (b.hero.skills.Count >= 3 && b.type == BattleCardType.BCT_BigSkill)
                    {
                        canCreate = false;
                        break;
                    }
                }
            }
            for (int k = 0; k < poolZoneCards.Count; k++)
            {
                BattleCard b = poolZoneCards[k];
                if (b.hero == h)
                {
                    if (b.hero.skills.Count >= 3 && b.type == BattleCardType.BCT_BigSkill)
                    {
                        canCreate = false;
                        break;
                    }
                }
            }
            for (int k = 0; k < movingZoneCards.Count; k++)
            {
                BattleCard b = movingZoneCards[k];
                if (b.hero == h)
                {
                    if (b.hero.skills.Count >= 3 && b.type == BattleCardType.BCT_BigSkill)
                    {
                        canCreate = false;
                        break;
                    }
                }
            }

            if (!BattleCardGenerator.instance.canCreateBigSkill(h))
            {
                canCreate = false;
            }
            if (canCreate)
            {
                availableHero.Add(h);
            }
        }
        //还有可用角色
        if (availableHero.Count > 0)
        {
            // Random.Range with int arguments excludes the upper bound, so the index always falls
            // inside the list.
            int index = Random.Range(0, availableHero.Count);
            return availableHero[index];
        }
        return null;
    }


    //初始化
    private void Awake()
    {
        // The static instance is set here, so other objects can reach the manager only after
        // Awake. All slots start locked until lockControl(false) or a per-slot unlock runs.
        instance = this;
        lockControl(true);
    }

    public void clear()
    {
        // The generator is emptied first. Then every card GameObject in all three zones is
        // destroyed before each list is cleared, and finally every slot is reset.
        BattleCardGenerator.instance.clear();
        for (int i = 0; i < opZoneCards.Count; i++)
        {
            Destroy(opZoneCards[i].gameObject);
        }
        opZoneCards.Clear();
        for (int i = 0; i < poolZoneCards.Count; i++)
        {
            Destroy(poolZoneCards[i].gameObject);
        }
        poolZoneCards.Clear();
        for (int i = 0; i < movingZoneCards.Count; i++)
        {
            Destroy(movingZoneCards[i].gameObject);
        }
        movingZoneCards.Clear();

        for (int i = 0; i < slotList.Count; i++)
        {
            slotList[i].clear();
        }
    }

    public void init()
    {
        // Cache card creation is re-enabled before the opening cards below are made from the
        // cache.
        BattleCardGenerator.instance.canCreateCacheCard = true;

        // moveSpeedToPool is read here, before the battle-type block at the end of init assigns
        // it, so the opening spacing depends on the speed set by the previous init and on the
        // order of steps in this method.
        float cardDisWidth = -moveSpeedToPool * 0.1f;
        if (Field.battleInfo.battleType == BattleInfo.BattleType.BT_推图
            || Field.battleInfo.battleType == BattleInfo.BattleType.BT_世界BOSS
            || Field.battleInfo.battleType == BattleInfo.BattleType.BT_公会战
            || Field.battleInfo.battleType == BattleInfo.BattleType.BT_大乱斗
            || Field.battleInfo.battleType == BattleInfo.BattleType.BT_试炼
            || Field.battleInfo.battleType == BattleInfo.BattleType.BT_DEBUG_副本测试
            || Field.battleInfo.battleType == BattleInfo.BattleType.BT_DEBUG_英雄测试
            || Field.battleInfo.battleType == BattleInfo.BattleType.BT_迷宫战斗)
        {
            for (int i = 0; i < Field.instance.mes.Count; i++)
            {
                Character c = Field.instance.mes[i];
                if (Field.instance.isCharacterControlable(c))
                {
                    SkillTemplate st = SkillTemplate.getTemplate(c.skills[1].sid);
                    // Each controllable hero gets skills[1].startNum opening cards. Each card is
                    // cached in the generator, turned straight into a moving card, and placed
                    // (i*2+j) spacings behind poolRoot; for example, hero index 1, second card,
                    // lands 3 spacings back. Each card also raises that skill's cast count.
                    for (int j = 0; j < st.startNum; j++)
                    {
                        BattleCardGenerator.instance.createCacheCard(c, c.skills[1]);
                        createAMovingCard(null, null, true);
                        movingZoneCards[movingZoneCards.Count - 1].transform.localPosition = poolRoot.transform.localPosition + new Vector3(-(i * 2 + j) * cardDisWidth, 0, 0);
                        c.skills[1].increaseCanCastCount();
                    }
                }
            }
            if (Field.battleInfo.helper != null)//添加一张助战牌
            {
                createAMovingHelperCard();
                // The helper card is placed count spacings behind poolRoot, where count already
                // includes the helper card itself.
                movingZoneCards[movingZoneCards.Count - 1].transform.localPosition = poolRoot.transform.localPosition + new Vector3(-cardDisWidth * movingZoneCards.Count, 0, 0);
            }
            if (movingZoneCards.Count > 0)//让第一张牌飞的快一点
            {
                movingZoneCards[movingZoneCards.Count - 1].isLastInitial = true;
            }
        }

        // Controllable heroes take fixed slots in field order, bound to their skills[1], so
        // slotList must have at least as many entries as there are controllable heroes. Every
        // remaining slot becomes a free non-fixed slot for non-normal cards.
        int startSlot = 0;
        //创建 场上可控制角色的对应卡牌槽
        for (int i = 0; i < Field.instance.mes.Count; i++)
        {
            Character c = Field.instance.mes[i];
            if (Field.instance.isCharacterControlable(c))
            {
                slotList[startSlot].setData(c, c.skills[1], true);
                startSlot++;
            }
        }
        for (int i = startSlot; i < slotList.Count; i++)
        {
            slotList[i].setData(null, null, false);
        }

        //竞技场 1V1 / 夺宝
        if (Field.battleInfo.battleType == BattleInfo.BattleType.BT_夺宝
            || Field.battleInfo.battleType == BattleInfo.BattleType.BT_竞技场)
        {
            // Arena and treasure battles use zero intervals and speeds 100 times higher, so a card
            // is created every frame and the queue hands a card to the slots every frame. Other
            // battles create a card every 0.1 s and move one from queue to slot each second, or
            // every 0.13 s for opening cards.
            createCardInterval = 0f;
            moveSpeedToPool = -86000f;
            moveSpeedToOp = 60000f;
            moveSpeedToOpForInitial = 70000f;
            movePoolToOPTime = 0f;
            movePoolToOPTimeForInitial = 0f;
        }
        else
        {
            createCardInterval = 0.1f;
            moveSpeedToPool = -860f;
            moveSpeedToOp = 6000f;
            moveSpeedToOpForInitial = 7000f;
            movePoolToOPTime = 1f;
            movePoolToOPTimeForInitial = 0.13f;
        }
    }

    /// <summary>
    /// 将牌 从传送带 放入 队列
    /// </summary>
    private void putCardFromMovingToPool(BattleCard bc)
    {
        // When four or more non-normal cards sit in the op zone, the card is snapped after joining
        // the queue. Because count already includes the card, its x becomes poolRoot.x minus count
        // card widths, one width behind its own queue position; for example, 3 queued cards give
        // poolRoot.x − 3·poolCardWidth. Its y is offset by opRoot's local y. Otherwise the card
        // keeps its position and the queue loop in Update pulls it forward.
        if (isOpZoneFull(bc))
        {
            movingZoneCards.Remove(bc);
            poolZoneCards.Add(bc);
            bc.transform.localPosition = poolRoot.transform.localPosition + new Vector3(getLatestXForPool() - poolRoot.transform.localPosition.x - poolCardWidth, opRoot.transform.localPosition.y, 0);
        }
        else
        {
            movingZoneCards.Remove(bc);
            poolZoneCards.Add(bc);
        }
    }

    /// <summary>
    /// 将牌 从队列 放入 上阵区
    /// </summary>
    /// <param name="bc"></param>
    private void putCardFromPoolToOP(BattleCard bc, BattleCardSlot slot)
    {
        poolZoneCards.Remove(bc);
        opZoneCards.Add(bc);
        // isReady is cleared while the card travels to its slot through moveToSlot.
        bc.isReady = false;
        bc.moveToSlot(slot);
    }

    private void Update()
    {
        // Returning here also freezes both the creation timer and the queue-to-slot timer, since
        // neither accumulates on these frames.
        if (Field.instance.isFieldInCutScenes())
        {
            return;
        }
        if (isPausing)
        {
            return;
        }
        //是否所有的牌都已经准备好了
        bool isAllCardReady = true;
        for (int i = 0; i < opZoneCards.Count; i++)
        {
            if (!opZoneCards[i].isReady)
            {
                isAllCardReady = false;
                break;
            }
        }
        
        //产生移动中的牌
        timeAcc += Time.deltaTime;
        // A card is made every createCardInterval while the queue holds fewer than
        // poolMaxCardCount. When the queue is full, the timer is held 0.001 s short of the
        // interval, so creation resumes on the first frame after a queue place frees. Cards still
        // on the conveyor are not counted toward the limit.
        if (timeAcc > createCardInterval)
        {
            if (poolZoneCards.Count < poolMaxCardCount)
            {
                timeAcc -= createCardInterval;
                createAMovingCard(null, null, false);
            }
            else
            {
                timeAcc = createCardInterval - 0.001f;
            }
        }
        //移动在传送带 上的牌
        for (int i = 0; i < movingZoneCards.Count; i++)
        {
            BattleCard bc = movingZoneCards[i];
            // moveSpeedToPool is negative and is subtracted, so conveyor cards move toward +x,
            // where the queue front at poolRoot lies.
            float moveDistance = moveSpeedToPool * Time.deltaTime;
            bc.transform.localPosition -= new Vector3(moveDistance, 0, 0);
            // A card joins the queue once it passes the point one width behind the current last
            // queue position.
            if (isCardCanPutToPool(bc))
            { 
                putCardFromMovingToPool(bc);
            }   
        }
        //移动在队列上的牌
        if (isPoolZoneFirstCardEmpty())
        {
            // The queue advances only while its front card is away from poolRoot. Each card moves
            // forward and is clamped at its own position, poolRoot.x − i·poolCardWidth, so once
            // the front card lands exactly on poolRoot the whole queue stops until that card
            // leaves.
            for (int i = 0; i < poolZoneCards.Count; i++)
            {
                BattleCard bc = poolZoneCards[i];

                float moveDistance = moveSpeedToPool * Time.deltaTime;
                bc.transform.localPosition -= new Vector3(moveDistance, 0, 0);
                if (bc.transform.localPosition.x > poolRoot.transform.localPosition.x - i * poolCardWidth)
                {
                    bc.transform.localPosition = poolRoot.transform.localPosition - new Vector3(i * poolCardWidth, 0, 0);
                }
            }
        }

        //随时注意可能会被移动的牌脱离出牌阵
        float timeNeed = movePoolToOPTime;
        // The shorter opening interval applies when the front queue card is flagged isInitial.
        if (poolZoneCards.Count > 0 && poolZoneCards[0].isInitial)
        {
            timeNeed = movePoolToOPTimeForInitial;
        }
        movePoolToOPTimeAcc += Time.deltaTime;
        if (movePoolToOPTimeAcc >= timeNeed)
        {
            // The timer is consumed even when no slot takes the card; the card then waits at the
            // front for the next tick.
            movePoolToOPTimeAcc -= timeNeed;
            if (poolZoneCards.Count > 0)
            {
                BattleCard bc = poolZoneCards[0];
                // Normal cards may only enter the fixed slot bound to their hero and skill, while
                // other types take the first non-fixed slot with no cards. With no matching slot,
                // the front card stays and holds up the queue.
                if (bc.type == BattleCardType.BCT_NORMAL)
                {
                    for (int i = 0; i < slotList.Count; i++)
                    {
                        if (slotList[i].isFixSlot && slotList[i].isFor(bc.hero, bc.skill))
                        {
                            putCardFromPoolToOP(bc, slotList[i]);
                            break;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < slotList.Count; i++)
                    {
                        if (!(slotList[i].isFixSlot) && slotList[i].getCardCount() == 0)
                        {
                            putCardFromPoolToOP(bc, slotList[i]);
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the first slot whose isFor matches, whether fixed or not, or null when none does.
    /// </summary>
    public BattleCardSlot getSlotForHeroAndSkill(Character c, Skill s)
    {
        for (int i = 0; i < slotList.Count; i++)
        {
            if (slotList[i].isFor(c, s))
            {
                return slotList[i];
            }
        }
        return null;
    }

    public void createAMovingHelperCard()
    {
        Debug.Log("createAMovingHelperCard");
        // The helper card starts one card width plus one creation spacing behind poolRoot, the
        // same spot createAMovingCard uses. It is always flagged isInitial, so the shorter
        // queue-to-slot interval applies to it.
        float cardDisWidth = Mathf.Abs(createCardInterval * moveSpeedToPool);
        //产生一张 卡牌
        GameObject cardgo = GameObject.Instantiate(battleCardPrefab) as GameObject;
        BattleCard bc = cardgo.GetComponent<BattleCard>();
        bc.transform.parent = this.transform;
        bc.transform.localScale = new Vector3(1, 1, 1);
        bc.transform.localPosition = poolRoot.transform.localPosition - new Vector3(cardDisWidth + poolCardWidth, 0, 0);
        BattleCardGenerator.instance.initHelperCard(bc);
        movingZoneCards.Add(bc);
        bc.isInitial = true;
    }

    public void createAMovingCard(Character _h, Skill _s, bool isInitial)
    {
        // Nothing is created unless the generator allows it. The start spacing is the distance a
        // card travels in one creation interval; for example, 0.1 s × 860 = 86 units, plus one
        // card width behind poolRoot, so consecutive cards arrive one creation step apart.
        if (BattleCardGenerator.instance.canCreateMovingCard())
        {
            float cardDisWidth = Mathf.Abs(createCardInterval * moveSpeedToPool);
            //产生一张 卡牌
            GameObject cardgo = GameObject.Instantiate(battleCardPrefab) as GameObject;
            BattleCard bc = cardgo.GetComponent<BattleCard>();
            bc.transform.parent = this.transform;
            bc.transform.localScale = new Vector3(1, 1, 1);
            bc.transform.localPosition = poolRoot.transform.localPosition - new Vector3(cardDisWidth + poolCardWidth, 0, 0);
            bool ret = false;
            // With no hero or skill given, the generator picks the card and may refuse it, and
            // then the card is not put on the conveyor. With both given, the card is always
            // accepted.
            if (_h == null || _s == null)
            {
                ret = BattleCardGenerator.instance.initCard(bc);
            }
            else
            {
                BattleCardGenerator.instance.initCard(bc, _h, _s);
                ret = true;
            }
            if (ret == true)
            {
                movingZoneCards.Add(bc);
            }
            bc.isInitial = isInitial;

            // The big-skill alert replays whenever the card carries its hero's third skill.
            if (bc.hero.skills.Count > 2 && bc.skill == bc.hero.skills[2])
            {
                //必杀提醒特效
                bigSkillCardFX.SetActive(false);
                bigSkillCardFX.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 移动中的卡牌 是否可以 放入到 队列中
    /// </summary>
    private bool isCardCanPutToPool(BattleCard bc)
    {
        // With poolRoot.x 0, poolCardWidth 100 and 3 queued cards, the last card sits at −200, so
        // a moving card joins once its x exceeds −300. With an empty queue, the threshold is
        // poolRoot.x itself.
        if (bc.transform.localPosition.x > getLatestXForPool() - poolCardWidth)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 获取移动到宠物区时的目标 x 坐标
    /// </summary>
    private float getTargetXForOPCard(BattleCard bc)
    {
        int index = Field.instance.canSkillCollapse(bc.skill);
        if (index >= 0)
        {
            return opRoot.transform.localPosition.x + (7 - index) * opCardWidth;
        }
        Debug.Log("???????????");

        int useCardsCount = 0;//卡牌里的牌
        for (int i = 0; i < opZoneCards.Count; i++)
        {
            if (opZoneCards[i] == bc) { break; }
            if (opZoneCards[i].type != BattleCardType.BCT_NORMAL) { useCardsCount++; }
        }
        return opRoot.transform.localPosition.x + (7 - controlableSlotCount - useCardsCount) * opCardWidth;
    }

    /// <summary>
    /// 获取包括正在移动的牌在内的队列中 在最后面的牌的 x 坐标
    /// </summary>
    private float getLatestXForPool()
    {
        int count = poolZoneCards.Count;
        return poolRoot.transform.localPosition.x - (count - 1) * poolCardWidth;
    }

    private bool isOpZoneFull(BattleCard bc)
    {
        // Counts op-zone cards whose type is not BCT_NORMAL, and four or more counts as full. bc
        // does not affect the result.
        int normalCount = 0;
        //先统计 op牌区已经被占用的牌槽数目
        for (int i = 0; i < opZoneCards.Count; i++)
        {
            if (opZoneCards[i].type == BattleCardType.BCT_NORMAL)
            {
                continue;
            }
            normalCount++;
        }

        if (normalCount >= 4)
        {
            return true;
        }
        return false;
    }

    private bool isPoolZoneFirstCardEmpty()
    {
        if (poolZoneCards.Count > 0)
        {
            // The front card counts as in place only within 0.000001 of poolRoot.x, so the exact
            // clamp in Update is what stops the queue. An empty queue reports true.
            return Mathf.Abs(poolZoneCards[0].transform.localPosition.x - poolRoot.transform.localPosition.x) > 0.000001f;
        }
        return true;
    }

    public bool hasThisSkill(Skill s)
    {
        return false;
    }

    //剧情 或 引导 或 时停 会使 所有的牌 被禁止
    public void lockControl(bool b)
    {
        // Locking or unlocking applies to every slot. Only locking also cancels presses on op-zone
        // cards, so a card held at that moment is released.
        Debug.Log("<color=yellow>lock control " + b + "</color>");
        for (int i = 0; i < slotList.Count; i++)
        {
            slotList[i].lockSlot(b);
        }
        if (b == true)
        {
            for (int i = 0; i < opZoneCards.Count; i++)
            {
                opZoneCards[i].cancelPressedCard();
            }
        }
    }

    private bool lockByTutorial;

    public void setLockByTutorial(bool b)
    {
        // While this is set, lockSlotForCharacter ignores all calls, keeping whatever lock state
        // the tutorial arranged.
        lockByTutorial = b;
    }

    Callback useACardCallback;

    public void forceUseCardOnSlotAndShowIndicator(int slot, Callback _callback, bool slide)
    {
        // Every slot is locked except the given one, and the cards already in it are flagged
        // remainLockSlotWhenDestroy. The callback is stored so that useACard runs it once.
        lockByTutorial = true;
        useACardCallback = _callback;
        lockControl(true);//卡牌无法操做
        slotList[slot].lockSlot(false);//开启引导操做
        for (int i = 0; i < slotList[slot].cardList.Count; i++)
        {
            slotList[slot].cardList[i].remainLockSlotWhenDestroy = true;
        }
        indicator.SetActive(true);
        if (slide)
        {
            indicator.transform.GetChild(0).animation.Play("btSlide");
        }
        else
        {
            indicator.transform.GetChild(0).animation.Play("btClick");
        }
        // The indicator's x steps 115 units left per slot from 1210, so slot 0 sits at 1210 and
        // slot 2 at 980, at a fixed y of 120.
        indicator.transform.localPosition = new Vector3(1210 - slot * 115, 120, 0);
    }

    public void lockSlotForCharacter(Character c, bool b)
    {
        if (lockByTutorial)
        {
            return;
        }

        // Every slot bound to c changes, so a hero with several slots is locked or unlocked in all
        // of them.
        for (int i = 0; i < slotList.Count; i++)
        {
            if (slotList[i].c == c)
            {
                slotList[i].lockSlot(b);
            }
        }
    }

    public void unlockSlotInTutorial(Character c)
    {
        // The tutorial lock is cleared before unlocking, since lockSlotForCharacter would
        // otherwise return at once.
        lockByTutorial = false;
        lockSlotForCharacter(c, false);
    }

    public void tryToUseHelperCard()
    {
        // Uses each helper card found in the op zone. Note that useACard removes dying cards from
        // opZoneCards while this loop is running.
        for (int i = 0; i < opZoneCards.Count; i++)
        {
            if (opZoneCards[i].type == BattleCardType.BCT_Helper)
            {
                useACard(opZoneCards[i]);
            }
        }
    }

    public void useACardByAI(Character c, int skillIndex)
    {
        // Out-of-range skill indexes are ignored. Only the first op-zone card matching both hero
        // and skill is used, so several copies are spent one per call.
        if (skillIndex >= c.skills.Count)
        {
            return;
        }
        for (int i = 0; i < opZoneCards.Count; i++)
        {
            if (opZoneCards[i].hero == c && c.skills[skillIndex] == opZoneCards[i].skill)
            {
                useACard(opZoneCards[i]);
                break;
            }
        }
    }

    public void useACard(BattleCard bc)
    {
        // bc.slot must be set, and the slot is locked before the card dies.
        bc.slot.lockSlot(true);//卡牌无法操做
        bc.die();

        // A pending tutorial callback runs only once, then the indicator is hidden.
        if (useACardCallback != null)
        {
            useACardCallback();
            useACardCallback = null;
            indicator.SetActive(false);
        }

        // Every dying card is removed, not only bc. Stepping i back after a removal stops the next
        // card from being skipped.
        for (int i = 0; i < opZoneCards.Count; i++)
        {
            if (opZoneCards[i].isDying)
            {
                opZoneCards.Remove(opZoneCards[i]);
                i--;
            }
        }
    }

    //必定需要调整卡牌位置
    public void removeAllCardFor(Character hero)
    {
        // The hero's slots lose their cards. Fixed slots keep their hero and skill binding, while
        // non-fixed ones are released, and every slot's count label is refreshed.
        for (int i = 0; i < slotList.Count; i++)
        {
            if (slotList[i].c == hero)
            {
                slotList[i].cardList.Clear();
                if (!slotList[i].isFixSlot)
                {
                    slotList[i].c = null;
                    slotList[i].s = null;
                }
            }
            slotList[i].updateCountLabel();
        }
        // Each zone is filtered in place with RemoveAt and i--, so adjacent cards of the same hero
        // are all destroyed.
        for (int i = 0; i < movingZoneCards.Count; i++)
        {
            if (movingZoneCards[i].hero == hero)
            {
                GameObject.Destroy(movingZoneCards[i].gameObject);
                movingZoneCards.RemoveAt(i);
                i--;
            }
        }
        for (int i = 0; i < poolZoneCards.Count; i++)
        {
            if (poolZoneCards[i].hero == hero)
            {
                GameObject.Destroy(poolZoneCards[i].gameObject);
                poolZoneCards.RemoveAt(i);
                i--;
            }
        }
        for (int i = 0; i < opZoneCards.Count; i++)
        {
            if (opZoneCards[i].hero == hero)
            {
                GameObject.Destroy(opZoneCards[i].gameObject);
                opZoneCards.RemoveAt(i);
                i--;
            }
        }
        // Compacting runs last, once the freed non-fixed slots are empty.
        reposeNonFixCards();
    }

    public void removeCard(BattleCard bc, bool destroy)
    {
        // The slot and its label are always updated. With destroy, the card is also taken out of
        // whichever zone list holds it and its GameObject is destroyed.
        bc.slot.removeCard(bc);
        bc.slot.updateCountLabel();

        if (destroy)
        {
            opZoneCards.Remove(bc);
            movingZoneCards.Remove(bc);
            poolZoneCards.Remove(bc);
            GameObject.Destroy(bc.gameObject);
        }
    }
    
    public void reposeNonFixCards()
    {
        // Walks the non-fixed slots in order, remembering the latest empty one; a filled slot
        // after it moves its cards there and then becomes the remembered slot. With A empty and B
        // and C filled, B moves to A, then C moves to B. With A and B empty and C filled, C moves
        // only to B.
        BattleCardSlot NullSlot = null;
        for(int i = 0; i < slotList.Count; i++)
        {
            if (slotList[i].isFixSlot) continue;    
            if (slotList[i].getCardCount() == 0)    
            {
                NullSlot = slotList[i];  
            }
            else if (NullSlot != null)   
            {
                for (int j = 0; j < slotList[i].cardList.Count; j++)
                {
                    slotList[i].cardList[j].moveToSlot(NullSlot);
                }
                NullSlot = slotList[i];
            }
        }
        
    }

    //计算大招卡牌 是否应该 替换为 默认 今天要替换由于 还显示着没使用的大招
    public bool hasSunshangxiangXiaozhao()
    {
        // True if a normal card belonging to hero sid 10308 is on the board.
        for (int i = 0; i < opZoneCards.Count; i++)
        {
            if (opZoneCards[i].type == BattleCardType.BCT_NORMAL &&
                opZoneCards[i].hero.sid == 10308)
            {
                return true;
            }
        }
        return false;
    }

    public void warningSmallSkill(int type)
    {
        if (SanguoPlayer.instance != null && !SystemSetData.PlayerIsBishatishi)
        {
            return;
        }

        if (!gameObject.active)
        {
            return;
        }


    }

    private bool isPausing;

    public void pause()
    {
        isPausing = true;
    }

    public void resume()
    {
        isPausing = false;
    }

}
