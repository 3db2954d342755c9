/*
 * Singleton first-in, first-out queue of pending cards. createCacheCard and
 * createCacheBigSkillCard append entries only while canCreateCacheCard is true.
 * initCard(BattleCard) takes the oldest entry and applies it to the card with setData. clear
 * empties the queue and turns appending off; nothing here turns it back on.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleCardGenerator : MonoBehaviour
{
    public static BattleCardGenerator instance;
    //生成的卡牌缓存
    List<BattleCardData> cacheCards;
    public bool canCreateCacheCard = true;

    public void clear()
    {
        canCreateCacheCard = false;
        cacheCards.Clear();
    }

    public bool canCreateMovingCard()
    {
        return cacheCards.Count > 0;
    }

    //为了判定是否能生成，只读
    public bool canCreateBigSkill(Character c)
    {
        for (int i = 0; i < cacheCards.Count; i++)
        {
            BattleCardData d = cacheCards[i];
            if (d.hero == c)
            {
                // Returns false once any queued entry is this hero's skill at index 2, the slot
                // that createCacheBigSkillCard queues as the big skill.
                if (d.hero.skills.Count >= 3 && d.skill == c.skills[2])
                {
                    return false;
                }
            }
        }
        return true;
    }

    public int getBigSkillCacheCardCount()
    {
        int count = 0;
        for (int i = 0; i < cacheCards.Count; i++)
        {
            BattleCardData d = cacheCards[i];
            // Counts entries whose skill is their hero's skill at index 2, for any hero.
            if (d.hero.skills.Count >= 3 && d.skill == d.hero.skills[2])
            {
                count++;
            }
        }

        return count;
    }

    public bool initCard(BattleCard bc)
    {
        if (cacheCards.Count > 0)
        {
            // The oldest entry is used first; its type is not passed on, because setData takes the
            // type from the skill template.
            BattleCardData d = cacheCards[0];

            bc.setData(d.hero, d.skill);
            cacheCards.RemoveAt(0);
            return true;
        }
        return false;
    }

    //生成指定的卡
    public void initCard(BattleCard bc, Character _h, Skill _s)
    {
        bc.setData(_h, _s);
    }

    public void initHelperCard(BattleCard bc)
    {
        bc.setHelperData();
    }

    void Awake()
    {
        //生成的卡牌缓存
        cacheCards = new List<BattleCardData>();
        instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    //创建一张大招卡
    public void createCacheBigSkillCard(Character c)
    {
        if (canCreateCacheCard == false)
        {
            return;
        }

        BattleCardData d = new BattleCardData();
        d.hero = c;
        // The big skill is the hero's skills[2], so the hero needs at least 3 skills.
        d.skill = d.hero.skills[2];
        d.type = BattleCardType.BCT_BigSkill;
        cacheCards.Add(d);
    }

    //创建一张普通攻击卡
    public void createCacheCard(Character _h, Skill _s)
    {
        if (canCreateCacheCard == false)
        {
            return;
        }

        BattleCardData d = new BattleCardData();
        d.hero = _h;
        d.skill = _s;
        // type keeps its default value here.
        cacheCards.Add(d);
    }
}
