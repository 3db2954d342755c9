/*
 * Manages the team tab strip on the hero screen: the regular team buttons, plus an arena team
 * whose index is formMaxCount, one past the last regular team. teamIndex starts at -1 and falls
 * back to the player's default team. Each selection calls updateUI, which reloads the hero panel
 * for that team and sets each button to selected, open or locked. Clicking the selected team again
 * opens renaming, and callChangeName then refreshes that button.
 */
using UnityEngine;

public class TeamTagWidget : MonoBehaviour
{
    public static TeamTagWidget instance;

    public UIButton arenaButton;

    //竞技场普通状态
    public UISprite arenaNoSprite;
    //竞技场高亮状态
    public UISprite arenaHiSprite;
    //竞技场锁
    public UISprite arenaLockSprite;    

    public UILabel arenaLabel;
    public UILabel arenaHiLabel;

    //队伍按钮1-5 通过开启配合加赋值
    public GameObject[] teamObjects;

    /// <summary>
    /// -1 means no team has been picked yet; updateUI and getTramIndex then use morenIndex.
    /// </summary>
    int teamIndex = -1;

    void Awake()
    {
        instance = this;
    }

    public void initWidget()
    {
        // Each button gets its index and the shared click handler, which receives that index back.
        for (int i = 0; i < teamObjects.Length; i++)
        {
            TeamButtonPrefab tp = teamObjects[i].GetComponent<TeamButtonPrefab>();
            tp.initWidget(i, OnTeamButtonClicked);
        }

        updateUI();
    }

    void updateUI()
    {
        if (teamIndex == -1)
        {
            teamIndex = SanguoPlayer.instance.morenIndex;
        }
        SanguoHeroPanel.instance.duiwuJiban.initWidget(teamIndex);
        SanguoHeroPanel.instance.init();
        UIDialogManager.getInstance().setRefreshPowerID(gameObject, teamIndex);
        int formCount = SanguoPlayer.instance.formCount;
        // Button states: 0 for the selected team, 1 for an open team, 2 for a locked team (index
        // at or past formCount). teamObjects must hold at least formMaxCount entries.
        for (int i = 0; i < SanguoPlayer.instance.formMaxCount; i++)
        {
            TeamButtonPrefab tp = teamObjects[i].GetComponent<TeamButtonPrefab>();
            if (i < formCount)
            {//已开启
                if (i == teamIndex)
                {
                    tp.setTeamButton(0);
                }
                else
                {
                    tp.setTeamButton(1);
                }
            }
            else
            {//未开放
                tp.setTeamButton(2);
            }
        }

        //开启从命配合竞技场
        int arenaIndex = SanguoPlayer.instance.formMaxCount;
        if (SanguoPlayer.getConditionSidState(10120, false))
        {
            //显示竞技场
            arenaLabel.text = SanguoPlayer.getFormationName(SanguoPlayer.instance.formatioList.Count-1);
            arenaHiLabel.text = SanguoPlayer.getFormationName(SanguoPlayer.instance.formatioList.Count - 1);

            arenaButton.gameObject.SetActive(true);
            arenaButton.enabled = true;
            arenaLockSprite.gameObject.SetActive(false);
            arenaLabel.gameObject.SetActive(true);
            if (arenaIndex == teamIndex)
            {
                arenaNoSprite.gameObject.SetActive(false);
                arenaHiSprite.gameObject.SetActive(true);
            }
            else
            {
                arenaNoSprite.gameObject.SetActive(true);
                arenaHiSprite.gameObject.SetActive(false);
            }
        }
        else
        {
            arenaButton.gameObject.SetActive(false);
            arenaLabel.gameObject.SetActive(false);
            //未开启
            arenaButton.enabled = false;
            arenaLockSprite.gameObject.SetActive(true);
            arenaNoSprite.gameObject.SetActive(true);
            arenaHiSprite.gameObject.SetActive(false);
        }
    }

    public void OnTeam1ButtonClicked()
    {
        if (teamIndex != 0)
        {
            teamIndex = 0;
            updateUI();
        }
    }

    public void OnTeamButtonClicked(int index)
    {
        // A click on a different team selects it; a click on the team already selected opens the
        // rename dialog for it.
        if (teamIndex != index)
        {
            teamIndex = index;
            updateUI();
        }
        else
        {//二级点击重命名
            ChangeTeamName.instance.initWidget(teamIndex, callChangeName);
        }
    }

    void callChangeName()
    {
        // After a rename only the current team's button is refreshed.
        TeamButtonPrefab tp = teamObjects[teamIndex].GetComponent<TeamButtonPrefab>();
        tp.updateUI();
    }

    public void OnTeamArenaButtonClicked()
    {
        if (teamIndex != SanguoPlayer.instance.formMaxCount)
        {
            teamIndex = SanguoPlayer.instance.formMaxCount;
            updateUI();
        }
    }

    //取得当前队伍序号
    public int getTramIndex()
    {
        // Returns the default team without storing it, so teamIndex stays -1 until a team is
        // chosen or updateUI runs.
        if (teamIndex == -1)
        {
            return SanguoPlayer.instance.morenIndex;
        }
        return teamIndex;
    }
}
