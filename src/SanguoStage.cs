/*
 * Per-stage player state: attack count, star results, reset count and two leaderboards of
 * StageRankData entries with the player's own rank in each. cloneBy copies one stage into another,
 * and getNextStageSID follows StageTemplate to find the next stage.
 */
using System.Collections;
using System.Collections.Generic;

public class StageRankData{
	public int rank;	//排名
	public int rankType;//类型
	public string name; //玩家名
	public int lvl;		//玩家等级
	public int value;	//数值
	public List<int> heroSids = new List<int>(); //英雄信息
	public int DZsid;	//头像
	
	/// <summary>
	/// Scalar fields are copied; heroSids is cleared and refilled, so the two entries never share
	/// one list.
	/// </summary>
	public void cloneBy(StageRankData r){
		this.rank = r.rank;
		this.rankType = r.rankType;
		this.name = r.name;
		this.lvl = r.lvl;
		this.value = r.value;
		this.DZsid = r.DZsid;
		this.heroSids.Clear ();
		
		for(int i= 0;i<r.heroSids.Count;++i){
			this.heroSids.Add(r.heroSids[i]);
		}
	}
}

/**
 * 关卡信息
 */
public class SanguoStage
{
    public int sid;
    public int alreadyAttackTimes;
    public bool isLQBossGift; // 是否领取过Boss宝箱奖励，只是针对Boss关卡
    public List<StageRankData> stageRankTime     = new List<StageRankData>();
	public List<StageRankData> stageRankHit      = new List<StageRankData>();

	public StageRankData myRankTime;
	public StageRankData myRankHit;
	public int resetNum;
	public bool hasPlayed;
	
	public static ArrayList openMapSIDs = new ArrayList();
	public int[] stars;
	
	/// <summary>
	/// Counts positive entries in stars; {3, 0, 1} gives 2.
	/// </summary>
	public int getStageStar(){
		int count = 0;
		for(int i=0;i<stars.Length;i++){
			if(stars[i]>0) count++;
		}
		return count;
	}

	public void cloneBy(SanguoStage r)
	{
		this.sid             = r.sid;
		this.alreadyAttackTimes  = r.alreadyAttackTimes;
		this.hasPlayed           = r.hasPlayed;
		
		// When the source has no stars, this stage keeps its existing stars array.
		if(r.stars != null){
			this.stars   = new int[r.stars.Length];
			for(int i=0;i<r.stars.Length;i++)
				this.stars[i] = r.stars[i];
		}

		// Only the list objects are rebuilt; the StageRankData entries are added by reference, so
		// both stages share the same rank objects.
		this.stageRankTime.Clear ();
		for(int i= 0;i<r.stageRankTime.Count;++i){
			this.stageRankTime.Add(r.stageRankTime[i]);
		}
		
		this.stageRankHit.Clear ();
		for(int i= 0;i<r.stageRankHit.Count;++i){
			this.stageRankHit.Add(r.stageRankHit[i]);
		}
		
		// myRankTime and myRankHit are copied field by field into this stage's existing objects,
		// so those objects must already exist. isLQBossGift and resetNum are not copied.
		myRankTime.cloneBy(r.myRankTime);
		myRankHit.cloneBy(r.myRankHit);
	}

    public int getNextStageSID()
    {
        StageTemplate stemp = (StageTemplate) StageTemplate.manager[sid];
        return stemp.nextSid;
    }
}
