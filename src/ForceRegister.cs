/*
 * Caches combat power per hero id and sums it over the player's formations. getForceForTeam walks
 * a formation's member ids and asks getForceForHeroByID for each one. That method recomputes
 * through recalculateForce on request, on a cache miss, or when the cached value is negative, then
 * returns the cached value. recalculateForce looks the hero up on SanguoPlayer and stores its
 * CharacterDataModel force. calculateForceForHero and calculateForceForSID compute without
 * touching the cache, and chargeItem is a plain record of a purchasable package.
 */
using System.Collections.Generic;
using UnityEngine;

public class ForceRegister
{
    /// <summary>
    /// Maps a player hero id to its last computed force; a negative value marks an entry to be
    /// recomputed on the next read.
    /// </summary>
    static Dictionary<long, int> forceDict = new Dictionary<long, int>();

    public static void init()
    {
        // Empties the cache so every later lookup recomputes.
        forceDict.Clear();
    }

    public static void updateForceForTeams()
    {
        for (int i = 0; i < SanguoPlayer.instance.formatioList.Count; i++)
        {
            // Passing true rebuilds each member's cached force; the team totals are discarded.
            getForceForTeam(i, true);
        }
    }
    /// <summary>
    /// 计算 队伍（teamIndex）的总战斗力
    /// </summary>
    /// <param name="teamIndex"></param>
    /// <returns></returns>
    public static int getForceForTeam(int teamIndex, bool forceRecalculate = false)
    {
        int force = 0;
        // A null formation entry returns -1, so callers must tell -1 apart from a real total; an
        // out-of-range teamIndex throws instead.
        SanguoFormation team = (SanguoFormation)SanguoPlayer.instance.formatioList[teamIndex];
        if (team == null)
        {
            return -1;
        }
        for (int j = 0; j < team.memList.Count; j++)
        {
            long id = team.memList[j];
            // Ids of zero or less are skipped; for example, memList [12, 0, 7] sums only heroes 12
            // and 7.
            if (id > 0)
            {
                force += getForceForHeroByID(id, forceRecalculate);
            }
        }
        return force;
    }

    /// <summary>
    /// 得到此时此刻英雄的战斗力
    /// </summary>
    /// <param name="id">玩家英雄有有ID</param>
    /// <returns>战斗力</returns>
    public static int getForceForHeroByID(long id, bool forceRecalculate = false)
    {
        // Recalculation happens when forced, when the cached value is negative, or when the id is
        // not cached yet; otherwise the stored value is reused.
        if (forceRecalculate)
        {
            recalculateForce(id);
        }
        else if (forceDict.ContainsKey(id))
        {
            if (forceDict[id] < 0)
            {//如果战斗力是他个无效值（小于0）则强制重新计算
                recalculateForce(id);
            }
        }
        else
        {
            recalculateForce(id);
        }
        // Every branch that runs recalculateForce writes this key, so the lookup finds an entry.
        return forceDict[id];
    }

    /// <summary>
    /// 重新计算 该英雄的战斗力 并保存
    /// </summary>
    /// <param name="id"></param>
    private static void recalculateForce(long id)
    {
        SanguoHero hero = SanguoPlayer.instance.getHero(id);
        if (hero == null)
        {
            Debug.LogError("计算战斗力 出错 英雄不存在 id : " + id);
        }

        int newForce = calculateForceForHero(hero);

        // Overwrites any earlier value for this id.
        forceDict[id] = newForce;
        Debug.Log("计算战斗力 英雄 : " + hero.sid+" "+forceDict[id]);
    }

    /// <summary>
    /// 为 某个具体英雄计算战斗力
    /// </summary>
    /// <param name="h"></param>
    public static int calculateForceForHero(SanguoHero h)
    {
        // Builds a fresh model on every call; nothing is stored in forceDict.
        CharacterDataModel itemData = new CharacterDataModel();
        itemData.init(null, h, null);
        int f = itemData.getForce();
        return f;
    }

    /// <summary>
    /// 计算 某个 sid 英雄在不穿装备的情况下的战斗力 不影响存储
    /// </summary>
    /// <param name="heroSID"></param>
    /// <returns></returns>
    public static int calculateForceForSID(int heroSID)
    {
        CharacterDataModel itemData = new CharacterDataModel();
        // A new SanguoHero carries only the constructor defaults (level 1, star 0, no equipment)
        // plus this sid, so the result reflects the bare template; it is not cached.
        SanguoHero h = new SanguoHero();
        h.sid = heroSID;
        itemData.init(null, h, null);
        int f = itemData.getForce();
        return f;
    }
}

// 服务端导致的水货
public class chargeItem
{
    public int sid; //   id del paquete
    public string name;//   name
    public string des; //   desc
    public string icon_path;//  path Icon
    public string price;//  price
    public int gold_num;//  Gold recieved each time
    public int show_gold_num;//    Gold displayed amount.
    public string productID;//     product ID
    public bool isYueKa;
    public int isFanZuan;//是否翻月   0=不翻转月卡 1=翻转
}
