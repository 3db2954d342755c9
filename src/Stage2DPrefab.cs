/*
 * Shows one stage node on a stage-select map and handles input on it. initWidget stores the stage,
 * its template, the open flag and the screen position, then updateUI rebuilds the node: name,
 * stars, lock, an optional boss model or chest, a reward preview bubble, and selection effects
 * when the stage is the map's furthest one. Taps go through OnButtonClicked. It either claims the
 * boss gift over the network, with returnBossGift rebuilding the node, or passes the stage to the
 * caller's callback. When a reward preview exists, onPress, Update and onRelease turn a hold of
 * longPressDuration seconds into a tip shown through SanguoHome.
 */
using System.Collections.Generic;
using UnityEngine;

public class Stage2DPrefab : MonoBehaviour
{
    public UILabel nameLabel1;

    public GameObject starRoot;
    public UISprite[] starSprite = new UISprite[3];

    public GameObject bossWidget;
    public GameObject monsterNode;
    public GameObject fxNode;
    public GameObject stageTaizi;
    /// <summary>
    /// UI effects and the reward bubble are placed at UILAYERZ; the chest node is placed at
    /// MODELLAYERZ.
    /// </summary>
    const float UILAYERZ = -800;//深度
    const float MODELLAYERZ = -400;//深度

    public GameObject openLight;
    public GameObject lockSprite;
    public GameObject baoxiangNode;
    /// <summary>
    /// Chest model created by updateUI for a cleared boss stage with an unclaimed gift. It is kept
    /// here so the next updateUI can destroy it.
    /// </summary>
    private GameObject baoxiangObj;

    private SanguoStage m_sanguoStage;
    private StageTemplate m_stageTemp;
    /// <summary>
    /// Invoked with the stage when an open stage is tapped and no gift is being claimed.
    /// </summary>
    private Callback<SanguoStage> m_callBack;
    private bool m_isOpen;

    /// <summary>
    /// Both effect objects are kept so a repeat updateUI can destroy them before creating new ones.
    /// </summary>
    private GameObject fxGame1;
    private GameObject fxGame2;

    public GameObject jiangli;
    public GameObject Node1;
    public UILabel numLabel;

    public UISprite jiangliDB;

    /// <summary>
    /// Seconds a press must last before the tip appears. It is static, so it is shared by every
    /// instance.
    /// </summary>
    public static float longPressDuration = 0.2f;
    float longPressAcc = 0f;
    bool isLongPressing = false;

    /// <summary>
    /// Set by updateUI once a reward preview is built. It gates the press handlers, so stages
    /// without a preview never show tips.
    /// </summary>
    bool isTips = false;

    /// <summary>
    /// Screen position from initWidget. posX decides which side the reward bubble is drawn on.
    /// </summary>
    float posX;
    float posY;

    bool swallowClicked=false;

    /// <summary>
    /// Starts the hold timer that Update advances. It is ignored unless a reward preview exists.
    /// </summary>
    public void onPress()
    {
        if (!isTips)
        {
            return;
        }

        isLongPressing = true;
        longPressAcc = 0f;
    }
    /// <summary>
    /// Hides any shown tip and stops the timer, but only when SanguoHome exists. Releasing before
    /// the timer fires therefore means the tip never appears.
    /// </summary>
    public void onRelease()
    {


        if (!isTips)
        {
            return;
        }


        

        if (SanguoHome.instance != null)
        {
            SanguoHome.instance.hideTips();
            longPressAcc = 0f;
            isLongPressing = false;
        }

    }

    /// <summary>
    /// Builds a placeholder item carrying the stage sid and the fixed type -199, and asks
    /// SanguoHome to show it as a tip. The node's world position is converted into SanguoHome's
    /// local space, so the tip appears next to this node.
    /// </summary>
    private void longPress()
    {
        if (SanguoHome.instance != null)
        {
            SanguoItem item = new SanguoItem();
            item.sid = m_sanguoStage.sid;
            item.type =-199;
            Vector3 pos = SanguoHome.instance.gameObject.transform.InverseTransformPoint(this.gameObject.transform.position);

            
            SanguoHome.instance.showTipsForItem(item, pos);
            swallowClicked = true;
        }

    }

    /// <summary>
    /// Advances the hold timer. At longPressDuration (0.2 s, about 12 frames at 60 fps) the timer
    /// stops, so the tip fires once per press.
    /// </summary>
    void Update()
    {
        
        if (isLongPressing)
        {
            longPressAcc += Time.deltaTime;
            if (longPressAcc >= longPressDuration)
            {
                longPressAcc = 0f;
                isLongPressing = false;
                longPress();
            }
        }
    }

    /// <summary>
    /// The template is looked up by the stage sid before updateUI, which reads it throughout.
    /// </summary>
    public void initWidget(SanguoStage stage, Callback<SanguoStage> call, bool isOpen,float x,float y)
    {
        posX = x;
        posY = y;
        m_sanguoStage = stage;
        m_callBack = call;
        m_isOpen = isOpen;

        m_stageTemp = StageTemplate.getTemplate(m_sanguoStage.sid);
        updateUI();
    }

    public void updateUI()
    {

        
        // Destroying the old chest first lets updateUI run more than once, as returnBossGift does,
        // without stacking chest models.
        if (baoxiangObj != null)
        {
            GameObject.Destroy(baoxiangObj);
        }

        // Both are hidden up front; the branches below re-enable them only when needed.
        monsterNode.SetActive(false);

        jiangli.SetActive(false);

        if (m_isOpen)//已开启关卡
        {
            // Open stages start the chest node at x -40. The unclaimed-gift branch moves it to 0.
            baoxiangNode.transform.localPosition = new Vector3(-40, 7, MODELLAYERZ);

            lockSprite.SetActive(false);
            starRoot.SetActive(true);

            for (int i = 0; i < 3; i++)
            {
                // Slot i is lit only when the stage's star array reaches that index and holds 1.
                // For stars {1,0,1}, slots 0 and 2 are lit; a shorter array leaves the remaining
                // slots dark.
                if (i < m_sanguoStage.stars.Length && m_sanguoStage.stars[i] == 1)
                {
                    starSprite[i].gameObject.SetActive(true);
                }
                else
                {
                    starSprite[i].gameObject.SetActive(false);
                }
            }
            // The template name is a numeric localization key; int.Parse throws FormatException if
            // it is not a number.
            nameLabel1.text = LocalizationLoader.getNS(int.Parse(m_stageTemp.name));

            openLight.SetActive(true);
            // mapType 1 picks one lit sprite; any other value picks the second one.
            if (WorldPanel.instance.mapType == 1)
            {
                openLight.GetComponent<UISprite>().spriteName = "guankayitongguanputong";
            }
            else
            {
                openLight.GetComponent<UISprite>().spriteName = "guankayitongguanjingying";
            }

            // A sprite value of "1" marks a stage without a boss: the boss widget is hidden and
            // the base is shrunk to 0.82. Any other value is parsed as the boss hero's sid.
            if ("1" == m_stageTemp.sprite)
            {
                bossWidget.SetActive(false);
                stageTaizi.transform.localScale = new Vector3(0.82f, 0.82f, 1);
            }
            else
            {
                bossWidget.SetActive(true);
                stageTaizi.transform.localScale = new Vector3(1, 1, 1);

                int heroSid = int.Parse(m_stageTemp.sprite);
                SanguoHero hero = new SanguoHero();
                hero.sid = heroSid;

                // Hidden here; only the cleared, unclaimed-gift branch below shows it again.
                baoxiangNode.gameObject.SetActive(false);
                if (m_sanguoStage.getStageStar() == 0 && m_stageTemp.bossGiftSid > 0)//没有打过这个关卡。但关卡有奖励宝箱
                {

                    // Only the first item of the prize is previewed, with its count in numLabel,
                    // e.g. "X5" for five.
                    List<SanguoItem> kaichanglistItems = SanguoPlayer.getSanguoItemsByPrizeSid(m_stageTemp.bossGiftSid);
                    if (kaichanglistItems.Count > 0)
                    {
                        isTips = true;//用按住来显示宝箱
                        jiangli.SetActive(true);
                        GameObject itemObj2 = GameObject.Instantiate(SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox")) as GameObject;
                        itemObj2.transform.parent = Node1.transform;
                        itemObj2.transform.localScale = new Vector3(0.375f, 0.375f, 1);
                        itemObj2.transform.localPosition = new Vector3(0, 0, 0);
                        ItemBox ibox2 = itemObj2.GetComponent<ItemBox>();
                        ibox2.setItem(kaichanglistItems[0], -1);
                        ibox2.setNumberLabel(false);

                        numLabel.text ="X"+ kaichanglistItems[0].num.ToString();

                    }
                }

                // The boss appears in one of three states. Uncleared shows the boss model. Cleared
                // with an unclaimed gift shows an animated chest instead. Any other case shows the
                // boss model again.
                if (m_sanguoStage.getStageStar() == 0)//没有打过这个关卡，怪物
                {

                    monsterNode.SetActive(true);

                    HomeCharacter hc = monsterNode.GetComponent<HomeCharacter>();
                    hc.setCharacter(hero, true, true);

                    // The same placement is used in every branch: z -100 in front of the node,
                    // scale 40, turned 130 degrees about the Y axis.
                    hc.getCharGO().transform.localPosition = new Vector3(0, 0, -100);
                    hc.getCharGO().transform.localScale = new Vector3(40, 40, 40);//大小
                    hc.getCharGO().transform.localRotation = Quaternion.Euler(0f, 130f, 0f);//面部朝向

                }
                else if (!m_sanguoStage.isLQBossGift && m_stageTemp.bossGiftSid > 0)//打过这个关卡，但奖励没有领取  且  关卡存在宝箱奖励
                {
                    baoxiangNode.transform.localPosition = new Vector3(0, 7, MODELLAYERZ);
                    baoxiangNode.gameObject.SetActive(true);

                    baoxiangObj = GameObject.Instantiate(Resources.Load("3D/Objs/MazeBaoxiang")) as GameObject;

                    baoxiangObj.transform.parent = baoxiangNode.transform;
                    baoxiangObj.transform.localScale = new Vector3(1, 1, 1);
                    baoxiangObj.transform.localPosition = new Vector3(0, 0, 0);
                    baoxiangObj.transform.animation.Play("baoxiang_ain3");

                    monsterNode.SetActive(false);
                    HomeCharacter hc = monsterNode.GetComponent<HomeCharacter>();
                    // Passing null to setCharacter clears the boss model while the chest is shown.
                    hc.setCharacter(null, true, true);
                }
                else//打过这个关卡,怪物
                {

                    monsterNode.SetActive(true);
                    HomeCharacter hc = monsterNode.GetComponent<HomeCharacter>();
                    hc.setCharacter(hero, true, true);

                    hc.getCharGO().transform.localPosition = new Vector3(0, 0, -100);
                    hc.getCharGO().transform.localScale = new Vector3(40, 40, 40);//大小
                    hc.getCharGO().transform.localRotation = Quaternion.Euler(0f, 130f, 0f);//面部朝向
                }
            }



            // Only the stage whose sid equals the map's m_maxStageSid gets selection effects.
            // Earlier copies are destroyed first, so repeated updates leave one of each.
            if (m_stageTemp.sid == WorldPanel.instance.m_maxStageSid)
            {
                if (fxGame1 != null)
                {
                    GameObject.Destroy(fxGame1);
                    fxGame1 = null;
                }
                if (fxGame2 != null)
                {
                    GameObject.Destroy(fxGame2);
                    fxGame2 = null;
                }
                fxGame1 = GameObject.Instantiate(Resources.Load("FX/UI_gamelevelselect")) as GameObject;
                fxGame1.transform.parent = fxNode.transform;
                fxGame1.transform.localPosition = new Vector3(24.74f, 18, UILAYERZ);
                fxGame1.transform.localScale = new Vector3(1, 1, 1);
                // The second effect uses one prefab for a stage without a boss and another for a
                // boss stage.
                if ("1" == m_stageTemp.sprite)
                {
                    fxGame2 = GameObject.Instantiate(Resources.Load("FX/UI_putongglow")) as GameObject;
                    fxGame2.transform.parent = fxNode.transform;
                    fxGame2.transform.localPosition = new Vector3(0, 0, UILAYERZ);
                    fxGame2.transform.localScale = new Vector3(1, 1, 1);

                }
                else
                {
                    fxGame2 = GameObject.Instantiate(Resources.Load("FX/UI_bossglow")) as GameObject;
                    fxGame2.transform.parent = fxNode.transform;
                    fxGame2.transform.localPosition = new Vector3(0, 0, UILAYERZ);
                    fxGame2.transform.localScale = new Vector3(1, 1, 1);
                }

                // Registers this node's effect container with SanguoStageSelect.
                SanguoStageSelect.instance.stage2DPrefabFXGame = fxNode;

            }
        }
        else//关卡未开启
        {
            openLight.SetActive(false);

            lockSprite.SetActive(true);
            starRoot.SetActive(false);

            // Locked stages centre the chest node, clear all stars and show the lock.
            baoxiangNode.transform.localPosition = new Vector3(0, 7, MODELLAYERZ);
            nameLabel1.text = LocalizationLoader.getNS(int.Parse(m_stageTemp.name));
            for (int i = 0; i < 3; i++)
            {
                starSprite[i].gameObject.SetActive(false);
            }
            // Locked boss stages still show the boss model, and show the reward preview when the
            // gift prize has items, regardless of the star count.
            if ("1" != m_stageTemp.sprite)
            {
                bossWidget.SetActive(true);

                stageTaizi.transform.localScale = new Vector3(1, 1, 1);


                if (m_stageTemp.bossGiftSid > 0)
                {
                    List<SanguoItem> lockedlistItems = SanguoPlayer.getSanguoItemsByPrizeSid(m_stageTemp.bossGiftSid);
                    if (lockedlistItems.Count > 0)
                    {                        
                        isTips = true;
                        jiangli.SetActive(true);
                        GameObject itemObj2 = GameObject.Instantiate(SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox")) as GameObject;
                        itemObj2.transform.parent = Node1.transform;
                        itemObj2.transform.localScale = new Vector3(0.375f, 0.375f, 1);
                        itemObj2.transform.localPosition = new Vector3(0, 0, 0);
                        ItemBox ibox2 = itemObj2.GetComponent<ItemBox>();
                        ibox2.setItem(lockedlistItems[0], -1);
                        ibox2.setNumberLabel(false);

                        numLabel.text = "X" + lockedlistItems[0].num.ToString();

                    }
                }

                monsterNode.SetActive(true);

                int heroSid = int.Parse(m_stageTemp.sprite);
                SanguoHero hero = new SanguoHero();
                hero.sid = heroSid;

                HomeCharacter hc = monsterNode.GetComponent<HomeCharacter>();
                hc.setCharacter(hero, true, true);
                hc.getCharGO().transform.localPosition = new Vector3(0, 0, -100);
                hc.getCharGO().transform.localScale = new Vector3(40, 40, 40);//大小
                hc.getCharGO().transform.localRotation = Quaternion.Euler(0f, 130f, 0f);//面部朝向
                
            }
            else
            {
                stageTaizi.transform.localScale = new Vector3(0.82f, 0.82f, 1);
                bossWidget.SetActive(true);
            }
        }


        // The bubble sits to the right of nodes left of x 960 and is mirrored to the left
        // otherwise. posX 500 gives (91, 133) with an unflipped background; posX 1200 gives (-91,
        // 133) with the background flipped horizontally.
        if (isTips == true)
        {
            if (posX < 960)
            {
                jiangli.transform.localPosition = new Vector3(91, 133, UILAYERZ);
                Node1.transform.localPosition = new Vector3(-7, 0, 0);
                numLabel.transform.localPosition = new Vector3(33, 0, 0);
                jiangliDB.flip = UIBasicSprite.Flip.Nothing;

            }
            else
            {
                jiangli.transform.localPosition = new Vector3(-91, 133, UILAYERZ);
                Node1.transform.localPosition = new Vector3(-21, 0, 0);
                numLabel.transform.localPosition = new Vector3(20, 0, 0);
                jiangliDB.flip = UIBasicSprite.Flip.Horizontally;
            }
        }

        

        // Renames the node to "checkpoint" plus the stage sid, e.g. "checkpoint1005" for sid 1005.
        gameObject.name = "checkpoint" + m_stageTemp.sid;
    }

    public void OnButtonClicked()
    {
        // Locked stages ignore taps entirely.
        if (!m_isOpen)
        {
            return;
        }

        //有奖励宝箱，并没有被领取，且被打过
        if ("1" != m_stageTemp.sprite && m_sanguoStage.getStageStar() != 0 && !m_sanguoStage.isLQBossGift && m_stageTemp.bossGiftSid > 0)
        {
            // This condition matches the chest branch of updateUI, so tapping a shown chest claims
            // it. UI effects are hidden while the request runs, and returnBossGift handles the
            // reply.
            WorldPanel.instance.hideUIFX();

            SanguoNetStage stageNet = new SanguoNetStage();
            stageNet.getBossGift(m_sanguoStage.sid, returnBossGift);
        }
        else
        {
            // Any other tap on an open stage goes to the callback from initWidget, if one was
            // given.
            if (m_callBack != null)
            {
                m_callBack(m_sanguoStage);
            }
        }
    }

    /// <summary>
    /// Marks the gift claimed, so the rebuild below drops the chest and shows the boss model again.
    /// It then shows the prize of the template's bossGiftSid in the award popup.
    /// </summary>
    private void returnBossGift(NetMessageModel message)
    {
        



        m_sanguoStage.isLQBossGift = true;

        updateUI();

        PrizeTemplate temp = PrizeTemplate.getPrizeTemplate(m_stageTemp.bossGiftSid);
        SanguoReward reward = SanguoPlayer.getPrizeTemplateToReward(temp);
        System.Collections.ArrayList array = new System.Collections.ArrayList();
        array.Add(reward);

        AwardPopupPanel.instance.initWidget(array, new Callback(CallAward), AwardPopupPanel.AwakePopupType.APT_Node);
    }

    /// <summary>
    /// Callback handed to the award popup. It re-shows the UI effects hidden before the gift
    /// request.
    /// </summary>
    private void CallAward()
    {
        
        WorldPanel.instance.showUIFX();
    }

   
}
