/*
 * A draggable skill card in the battle UI. setData fills it for a hero's skill, as a big card when
 * the skill template is aoyi, and setHelperData fills it as a helper card. moveToSlot parents it
 * to a BattleCardSlot and tweens it in; the card is isReady, and can be pressed, only after
 * moveToSlotFinished. onPress, Update and onRelease drag it by mouse deltas and hand it to
 * BattleCardManager.useACard. die flies it toward its hero, plays effects, destroys it, and asks
 * Field to cast the skill or bring in the helper.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleCard : MonoBehaviour
{

    //插槽
    public BattleCardSlot slot;

    //卡片类型
    public BattleCardType type;

    //卡片头像
    public UISprite avatar;

    //卡片背景
    public UISprite bg;

    //技能Icon
    public UISprite icon;

    //是否准备好
    public bool isReady = false;

    //是否正在消失中
    public bool isDying = false;

    //卡片数据
    public Character hero;
    /// <summary>
    /// Null skips the skill readiness checks in onPress and onRelease.
    /// </summary>
    public Skill skill;

    //粒子系统
    public ParticleSystem ps;
    //爆炸式粒子系统
    public GameObject psSuper;
    public GameObject psSuperLoop;
    //大招卡片被拉出来后的爆炸粒子特效
    public GameObject psSuperDrag;

    public bool isInitial = false;
    public bool isLastInitial = false;

    public GameObject aoyiBorder;
    public GameObject aoyiIcon;
    public GameObject helperIcon1;
    public GameObject helperIcon2;

    public TrailRenderer superEffectCardTrail;
    /// <summary>
    /// Clone cards made for the super fly-out in die; realDie destroys them.
    /// </summary>
    private List<GameObject> superEffectCardList = new List<GameObject>();

    public bool remainLockSlotWhenDestroy;

    
    
    void OnDestroy()
    {
        
    }

    public void moveToSlot(BattleCardSlot _slot)
    {
        // A null target or the current slot leaves everything unchanged.
        if (_slot == null)
        {
            return;
        }

        if (slot == _slot)
        {
            return;
        }

        if (slot != null)
        {
            // The old slot drops its card, hero and skill, and isReady is cleared so the card
            // animates into the new slot.
            slot.c = null;
            slot.s = null;

            //清空slot.card
            slot.removeCard(this);
            isReady = false;
        }
        else
        {
        }
        slot = _slot;

        slot.addCard(this);
        // The new slot takes this card together with its hero and skill.
        slot.c = hero;
        slot.s = skill;

        if (isReady == false)
        {
            LeanTween.cancel(gameObject);
            transform.parent = slot.transform;
            // Only the x distance after reparenting sets the travel time: x 300 at moveSpeedToOp
            // 1500 takes 0.2 s.
            float distance = Mathf.Abs(transform.localPosition.x);
            float time = distance / BattleCardManager.instance.moveSpeedToOp;
            LeanTween.moveLocal(gameObject, new Vector3(0, 0, 0), time);
            // The delayed call is bound to gameObject, so the LeanTween.cancel at the next move
            // also drops a pending finish.
            LeanTween.delayedCall(gameObject, time, moveToSlotFinished);
        }
        return;
     }

    private void moveToSlotFinished()
    {
        isReady = true;
        transform.parent = slot.transform;
        // Snaps exactly into the slot, then pops to 1.1× over 0.067 s and back over 0.134 s.
        transform.localPosition = new Vector3(0, 0, 0);
        LeanTween.scale(gameObject, new Vector3(1.1f, 1.1f, 1.1f), 0.067f);
        LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), 0.134f).setDelay(0.067f);
        slot.updateCountLabel();

        // A big card for a hero with at least 3 skills triggers the big-skill-card tutorial
        // checkpoint.
        if (hero != null && hero.skills.Count >= 3 && type == BattleCardType.BCT_BigSkill)
        {
            bool isTutorialExecuted = BattleTutorial.instance.checkAndExecuteTutorial(BattleTutorialCheckPoint.BTCP_BIG_SKILL_CARD_ARRIVED);
        }
    }
    
    public void setHelperData()
    {

        type = BattleCardType.BCT_Helper;

        // The helper card's art comes from the helper's HeroTemplate, and its icon from that
        // hero's skill at index 1.
        HeroTemplate ht = (HeroTemplate)HeroTemplate.manager[Field.battleInfo.helper.sid];

        avatar.atlas = AtlasManager.getInstance().battleAvatarIcon;
        avatar.spriteName = ht.asset1;

        aoyiBorder.gameObject.SetActive(false);
        aoyiIcon.gameObject.SetActive(false);

        helperIcon1.SetActive(true);
        helperIcon2.SetActive(true);

        SkillTemplate st = (SkillTemplate)SkillTemplate.manager[ht.skillSidsInt[1]];
        icon.spriteName = st.battleCardIcon();
    }

    public void setData(Character _hero, Skill _skill)
    {
        hero = _hero;
        skill = _skill;

        HeroTemplate ht = (HeroTemplate)HeroTemplate.manager[hero.sid];

        avatar.atlas = AtlasManager.getInstance().battleAvatarIcon;
        avatar.spriteName = ht.asset1;

        SkillTemplate st = (SkillTemplate)SkillTemplate.manager[skill.sid];

        aoyiBorder.gameObject.SetActive(false);
        aoyiIcon.gameObject.SetActive(false);

        helperIcon1.SetActive(false);
        helperIcon2.SetActive(false);

        type = BattleCardType.BCT_SmallSkill;
        // An aoyi skill makes a big card with an empty icon and the aoyi border shown.
        if (st.isAuyi())
        {
            type = BattleCardType.BCT_BigSkill;
            icon.spriteName = string.Empty;

            aoyiBorder.gameObject.SetActive(true);
        }
        else
        {
            icon.spriteName = st.battleCardIcon();
        }
    }

    public void onPress()
    {
        // Each guard below only logs and returns: skill not ready or in cd, no slot, slot locked,
        // tutorial playing, or the game paused with timeScale near 0.
        if (skill != null)
        {
            if (!skill.isReady())
            {
                Debug.Log("card is not ready " + skill.canCastCount);
                return;
            }

            if (!skill.isCDReady())
            {
                Debug.Log("card is in cd");
                return;
            }
        }

        if (slot == null)
        {
            Debug.Log("no slot assigned");
            return;
        }

        if (slot.isSlotLocked())
        {
            Debug.Log("slot is locked");
            return;
        }

        if (Field.instance.isPlayingTutorial)
        {
            Debug.Log("isPlayingTutorial");
            return;
        }

        if (Time.timeScale < 0.0001f)
        {
            Debug.Log("timescale = 0");
            return;
        }

        if (slot.isSlotLocked())
        {
            Debug.Log("slot locked " + slot);
            return;
        }

        if (isReady)
        {
            // Records the press position and start position; Update then moves the card by mouse
            // deltas from lastMousePosition.
            pressPos = Input.mousePosition;
            lastMousePosition = pressPos;
            initPos = transform.localPosition;
            pressed = true;
            transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);

            BattleCardManager.instance.anyCardPressed();

            BattleUIHand.instance.gameObject.SetActive(true);
        }
        else
        {
            Debug.Log("not ready");
        }
    }

    public void onRelease()
    {
        if (skill != null && !skill.isReady())
        {
            return;
        }

        if (isReady && pressed)
        {
            pressed = false;
            Vector3 releasePos = Input.mousePosition;

            // The card is used wherever it is released; this method does not look at the drop
            // position.
            BattleCardManager.instance.useACard(this);

            if (slot.isSuper)
            {
                // A card from a super slot also shows the drag burst effect.
                psSuperDrag.SetActive(true);
            }
            BattleCardManager.instance.anyCardReleased();
            BattleUIHand.instance.gameObject.SetActive(false);
        }
    }

    public void cancelPressedCard()
    {
        if (pressed)
        {
            pressed = false;
            //还原
            transform.localPosition = initPos;
            transform.localScale = new Vector3(1, 1, 1);
        }
    }

    private Vector3 pressPos;
    private Vector3 initPos;
    public bool pressed = false;

    private Vector3 lastMousePosition;
    private Vector3 lastPosition;
    private Vector3 moveTarget;

    void Update()
    {
        if (isReady && pressed)
        {
            moveTarget = Input.mousePosition;
            Vector3 delta = Input.mousePosition - lastMousePosition;
            lastPosition = transform.localPosition;
            transform.localPosition += delta;
            lastMousePosition = Input.mousePosition;
            // Subtracting (640, 360) moves the mouse position to a centre origin on the 1280×720
            // layout also used in die.
            BattleUIHand.instance.transform.localPosition = lastMousePosition - new Vector3(640f, 360f, -170f);
        }
    }

    public void die()
    {
        // The super state and stack size are read first and used for the cast at the end.
        bool isSuper = slot.isSuper;
        int superCount = slot.cardList.Count;
        BattleCardManager.instance.removeCard(this, false);
        isDying = true;

        if (hero != null)
        {
            Vector3 start = Camera.main.WorldToScreenPoint(hero.hurtBone.transform.position + new Vector3(0, 2f, 0));
            // Converts screen pixels to the 1280×720 UI space and subtracts the slot's x, because
            // the card is a child of the slot. Example: x 960 on a 1920-wide screen becomes 640.
            start = new Vector3(start.x / Screen.width * 1280f - slot.transform.localPosition.x, start.y / Screen.height * 720f, 0);
            // Timings are in 17ths of cardDisappearTime. Example: 1.7 s gives a 0.5 s flight and a
            // shrink from 1.3 s to 1.7 s, with effects at 1.5 s and destruction at 1.7 s.
            LeanTween.moveLocal(gameObject, start, BattleCardManager.instance.cardDisappearTime / 17f * 5);
            LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), BattleCardManager.instance.cardDisappearTime / 17f * 5);
            LeanTween.scale(gameObject, new Vector3(0.0f, 0.0f, 0.0f), BattleCardManager.instance.cardDisappearTime / 17f * 4).setDelay(BattleCardManager.instance.cardDisappearTime / 17f * 13);

            if (isSuper)
            {
                // Four clones follow the card, each 0.13 s later than the one before.
                for (int i = 0; i < 4; i++)
                {
                    GameObject card = (GameObject)Instantiate(gameObject);
                    card.transform.parent = gameObject.transform.parent;
                    card.transform.localPosition = gameObject.transform.localPosition;
                    card.transform.localRotation = gameObject.transform.localRotation;
                    card.transform.localScale = gameObject.transform.localScale;
                    
                    LeanTween.moveLocal(card, start, BattleCardManager.instance.cardDisappearTime / 17f * 5).setDelay(0.13f * (i + 1));
                    superEffectCardList.Add(card);
                }
                LeanTween.delayedCall(gameObject, BattleCardManager.instance.cardDisappearTime - 0.2f, playFX);
                LeanTween.delayedCall(gameObject, BattleCardManager.instance.cardDisappearTime, realDie);
                // The other cards stacked in the super slot are removed and destroyed.
                slot.removeAndDestroyAllCards();
            }
            else
            {
                LeanTween.delayedCall(gameObject, BattleCardManager.instance.cardDisappearTime - 0.2f, playFX);
                LeanTween.delayedCall(gameObject, BattleCardManager.instance.cardDisappearTime, realDie);
            }
        }
        else
        {
            // With no hero (a helper card) the effects play and the card is destroyed at once.
            playFX();
            realDie();
        }

        if (type == BattleCardType.BCT_SmallSkill || type == BattleCardType.BCT_BigSkill)
        {
            //施放技能
            if (isSuper)
            {
                // A super slot casts with its stack count; any other slot casts with 1.
                Field.instance.castCharacterSkillBySid(hero, skill.sid, superCount);
            }
            else
            {
                Field.instance.castCharacterSkillBySid(hero, skill.sid, 1);
            }
        }
        else if (type == BattleCardType.BCT_Helper)
        {
            Field.instance.makeHelperAppear();
        }
    }

    //超强化
    public void makeSuper(int count)
    {
        superEffectCardTrail.enabled = true;
        // Turning the effect objects off and on again restarts them.
        psSuper.SetActive(false);
        psSuper.SetActive(true);

        psSuperLoop.SetActive(false);
        psSuperLoop.SetActive(true);
    }

    private void playFX()
    {
        ps.Play();
        if (hero != null)
        {
            hero.playDingFX();
        }
        Field.instance.playDingSound();
    }

    private void realDie()
    {
        for (int i = 0; i < superEffectCardList.Count; i++)
        {
            // Tweens are cancelled before each clone is destroyed.
            LeanTween.cancel(superEffectCardList[i]);
            Destroy(superEffectCardList[i]);
            superEffectCardList[i] = null;
        }

        superEffectCardList.Clear();
        Destroy(gameObject);
    }
}
