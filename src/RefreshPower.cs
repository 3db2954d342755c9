/*
 * Displays a combat power figure and animates changes to it, either for a team
 * (PowerType.FORMATION, with m_id as the team index) or for one hero (PowerType.PERSON, with m_id
 * as the hero id). updatePower looks up its child labels on every call, picks one of two layouts
 * in team mode and writes the value from ForceRegister. PowerNumUp recomputes the value, fires the
 * power effect and counts the label from its current text to the new total in fixed steps. An m_id
 * of -1 shows zeros and skips the count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RefreshPower : MonoBehaviour
{
    UILabel labelTeam, labelPower, labelTitle;
    public PowerType m_type = PowerType.FORMATION;

    //	字体模式时使用
    int numTeam = 0, numPower = 0;

    /// <summary>
    /// While false, taps on the widget are ignored by FunClick.
    /// </summary>
    public bool IsCanClick = false;

    /// <summary>
    /// Step size and running value for PowerNumUp's count animation.
    /// </summary>
    int addPerNum = 0;
    int curShowNum = 0;
    // 是否使用图片表示 
    public bool IsUseSpriteShow = false;

    UISprite SpritePowerTitle;


    // 这两个参数为切换UI显示模式准备
    public long m_id = -1;
    /// <summary>
    /// Selects the team-mode layout: Type_ZhanLi uses obj_type1 and Type_ShuLi uses obj_type2.
    /// </summary>
    public PowerUIType m_CurShowType = PowerUIType.Type_ZhanLi;

    UILabel type2_label_team;
    UILabel type2_label_powerTitle;
    UILabel type2_label_powerNum;
    GameObject obj_type1;
    GameObject obj_type2;


    /// <summary>
    /// Number of steps a large change is split into; changes smaller than this move by 1 per step.
    /// </summary>
    int jindu = 100;   //进度
    /// <summary>
    /// Target value of the count animation, overwritten by PowerNumUp before its loops read it.
    /// </summary>
    int POWER = 584765;  //真实的战力

    // Use this for initialization
    void Start()
    {
        // Start caches labels and binds the tap handler; updatePower looks the labels up again
        // itself.
        labelTeam = SanguoPlayer.getObjByName(gameObject, "labelTeam").GetComponent<UILabel>();
        labelPower = SanguoPlayer.getObjByName(gameObject, "labelPower").GetComponent<UILabel>();
        labelTitle = SanguoPlayer.getObjByName(gameObject, "labelTitle").GetComponent<UILabel>();
        UIEventListener.Get(gameObject).onClick = FunClick;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void FunClick(GameObject obj)
    {
        if (IsCanClick)
        {
            UIDialogManager.getInstance().ShowTemaPowerInfoUI();
        }
    }

    public void updatePower(bool isForceCalculate = false)
    {
        // The lookups repeat on every call, so the method does not depend on Start or an earlier
        // call having cached them.
        obj_type1 = SanguoPlayer.getObjByName(gameObject, "obj_type1");
        obj_type2 = SanguoPlayer.getObjByName(gameObject, "obj_type2");

        labelTitle = SanguoPlayer.getObjByName(gameObject, "labelTitle").GetComponent<UILabel>();
        labelTeam = SanguoPlayer.getObjByName(gameObject, "labelTeam").GetComponent<UILabel>();
        labelPower = SanguoPlayer.getObjByName(gameObject, "labelPower").GetComponent<UILabel>();

        if (IsUseSpriteShow)
        {
            SpritePowerTitle = SanguoPlayer.getObjByName(gameObject, "SpritePowerTitle").GetComponent<UISprite>();
            SpritePowerTitle.gameObject.SetActive(true);
            labelTitle.gameObject.SetActive(true);
        }
        else
        {
            labelTitle.gameObject.SetActive(true);
        }

        // -1 means no team or hero is bound, so both labels show 0 and nothing else changes.
        if (m_id == -1)
        {
            labelTeam.text = "0";
            labelPower.text = "0";
            return;
        }

        if (m_type == PowerType.FORMATION)
        {
            if (m_CurShowType == PowerUIType.Type_ZhanLi)
            {
                if (obj_type1 != null)
                {
                    obj_type1.SetActive(true);
                    obj_type2.SetActive(false);
                }
                // An m_id equal to formMaxCount selects the special formation. Its name comes from
                // the last formatioList entry, the team number is hidden and the second title
                // sprite is used.
                if (m_id == SanguoPlayer.instance.formMaxCount)
                {
                    labelTitle.text = SanguoPlayer.getFormationName(SanguoPlayer.instance.formatioList.Count -1);
                    labelTeam.gameObject.SetActive(false);

                    if (IsUseSpriteShow && SpritePowerTitle != null)
                    {
                        //这里需要另外一张图片
                        SpritePowerTitle.spriteName = "zhandoulimeishuzi2";
                    }
                }
                else
                {

                    if (IsUseSpriteShow && SpritePowerTitle != null)
                    {
                        SpritePowerTitle.spriteName = "zhandoulimeishuzi1";
                    }
                    labelTitle.text = SanguoPlayer.getFormationName((int)m_id) + LocalizationLoader.manager[30089] + ":";
                    labelTeam.gameObject.SetActive(true);
                    // Team numbers are shown one-based, so m_id 0 displays 1.
                    numTeam = (int)m_id + 1;
                    labelTeam.text = numTeam + "";
                }

                labelPower.text = ForceRegister.getForceForTeam((int)m_id, isForceCalculate).ToString();
            }
            else if (m_CurShowType == PowerUIType.Type_ShuLi)
            {
                obj_type1.SetActive(false);
                obj_type2.SetActive(true);

                type2_label_team = SanguoPlayer.getObjByName(gameObject, "type2_label_team").GetComponent<UILabel>();
                type2_label_powerTitle = SanguoPlayer.getObjByName(gameObject, "type2_label_powerTitle").GetComponent<UILabel>();
                type2_label_powerTitle.text = LocalizationLoader.getNS(40225);
                type2_label_powerNum = SanguoPlayer.getObjByName(gameObject, "type2_label_powerNum").GetComponent<UILabel>();

                // For the special formation, the Type_ShuLi layout leaves the team name label as
                // it was.
                if (m_id == SanguoPlayer.instance.formMaxCount)
                {
                }
                else
                {
                    type2_label_team.text = SanguoPlayer.getFormationName((int)m_id);
                }
                type2_label_powerNum.text = ForceRegister.getForceForTeam((int)m_id, isForceCalculate).ToString();
            }
        }
        else if (m_type == PowerType.PERSON)
        {
            labelTitle.text = LocalizationLoader.getNS(30089);
            // In hero mode m_id is passed to ForceRegister as a hero id, not as a team index.
            labelPower.text = ForceRegister.getForceForHeroByID(m_id, isForceCalculate).ToString();
        }

        // Outside the formation view, the team-number label and title sprite are hidden.
        if (m_type != PowerType.FORMATION)
        {
            labelTeam.gameObject.SetActive(false);

            if (SpritePowerTitle != null)
            {
                SpritePowerTitle.gameObject.SetActive(false);
            }
        }
    }

    public IEnumerator PowerNumUp()
    {
        if (m_id != -1)
        {

            int _changeNum = 0;

            // labelPower must hold a plain integer, as updatePower writes it, or int.Parse throws.
            curShowNum = int.Parse(labelPower.text);
            if (m_type == PowerType.FORMATION)
            {
                // The target is always recomputed with the force flag true, unlike updatePower,
                // which passes its argument through.
                _changeNum = ForceRegister.getForceForTeam((int)m_id, true) - curShowNum;
            }
            else if (m_type == PowerType.PERSON && m_id != -1)
            {
                _changeNum = ForceRegister.getForceForHeroByID(m_id, true) - curShowNum;
            }
            // The effect receives the shown value and the signed change before the label starts
            // counting.
            objPowerEffect.instance.ShowPowerUpEffect(curShowNum, _changeNum);

            POWER = curShowNum + _changeNum;

            if (_changeNum > 0)
            {
                // The step is change / jindu, with a minimum of 1. For example, going from 1000 to
                // 1350 the change is 350 and the step is 3, so the label rises 3 per tick and the
                // last tick clamps 1351 to 1350.
                if (_changeNum < jindu)
                {
                    addPerNum = 1;
                }
                else
                {
                    addPerNum = _changeNum / jindu;
                }

                while (curShowNum < POWER)
                {
                    curShowNum += addPerNum;
                    if (curShowNum > POWER)
                    {
                        curShowNum = POWER;
                    }
                    labelPower.text = curShowNum + "";
                    // WaitForSeconds(0.01f) resumes no sooner than the next frame, so the count
                    // advances at most one step per frame.
                    yield return new WaitForSeconds(0.01f);
                }
            }
            else if (_changeNum < 0)
            {
                // Integer division truncates toward zero, so a change of -250 gives a step of -2,
                // and a change under 100 in size steps by -1.
                if (_changeNum * -1 < jindu)
                {
                    addPerNum = -1;
                }
                else
                {
                    addPerNum = _changeNum / jindu;
                }

                while (curShowNum > POWER)
                {

                    curShowNum += addPerNum;
                    if (curShowNum < POWER)
                    {
                        curShowNum = POWER;
                    }
                    labelPower.text = curShowNum + "";
                    yield return new WaitForSeconds(0.01f);
                }
            }
        }

        // A final short wait ends the coroutine, also when m_id is -1 or the change is zero.
        yield return new WaitForSeconds(0.01f);
    }


    void OnDestroy()
    {
        // Stops coroutines running on this component so none keeps writing the labels after
        // destruction.
        StopAllCoroutines();
    }
}
