/*
 * Drives one row of an equipment item's random-attribute list: the attribute name, its current
 * value, its maximum and a lock switch. RefreshXiLianItem re-finds the child widgets, fills the
 * labels from an attribute pair and then applies the lock state. Clicking the switch flips isLock
 * and calls RefreshXiLianCast on EquipUpgradeWidget's equipDetail. showXiLianEffect replays an
 * effect object before refreshing the row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 洗炼项
/// </summary>
public class XiLianItemStatue : MonoBehaviour {

    public UILabel labelTypeName;
    public UILabel labelAndRandom;
    public UILabel labelMaxRandom;
    public GameObject btnIsLock;
    public UISprite spriteLock;
    public UISprite spriteDb1;
    public int [] m_randomAttr;
    public bool isLock = false;

    // Use this for initialization
    void Start () {
	
	}

    // Update is called once per frame
    void Update () {
	
	}
    /// <summary>
    /// Refreshs the X lian item.
    /// </summary>
    /// <param name="equip">Equip.</param>
    /// <param name="temp">Temp.</param>
    /// <param name="_randomAttr">_random attr.</param>
    public void RefreshXiLianItem(SanguoEquip equip, EquipTemplate temp, int [] _randomAttr)
    {
        spriteDb1 = SanguoPlayer.getObjByName(this.gameObject, "spriteDb1").GetComponent<UISprite>();//背景
        btnIsLock = SanguoPlayer.getObjByName(this.gameObject, "btnIsLock");//按钮
        spriteLock = SanguoPlayer.getObjByName(this.gameObject, "spriteLock").GetComponent<UISprite>();
        UIEventListener.Get(btnIsLock).onClick = FunLockBtnClick;
        //锁与解锁

        //属性与权重
        m_randomAttr = _randomAttr;
        // Element 0 of the attribute pair is the attribute type; it indexes attrList, is cast to
        // PropertyType and indexes the template's maximum list. Element 1 is the current value.
        labelTypeName = SanguoPlayer.getObjByName(this.gameObject, "labelTypeName").GetComponent<UILabel>();
        labelTypeName.text = SanguoPlayer.instance.attrList[m_randomAttr[0]];
        labelAndRandom = SanguoPlayer.getObjByName(this.gameObject, "labelAndRandom").GetComponent<UILabel>();
        labelAndRandom.text = "+" + SanguoPlayer.getAttrValueToString((CharacterDataModel.PropertyType)m_randomAttr[0], m_randomAttr[1], 2);

        labelMaxRandom = SanguoPlayer.getObjByName(this.gameObject, "labelMaxRandom").GetComponent<UILabel>();
        labelMaxRandom.text = LocalizationLoader.manager[30082] + SanguoPlayer.getAttrValueToString((CharacterDataModel.PropertyType)m_randomAttr[0], temp.m_randomAttrMaxList[m_randomAttr[0]], 2);

        // Passing null applies the current isLock visuals without toggling, so the lock state
        // survives a refresh.
        FunLockBtnClick(null);
    }

    public void FunLockBtnClick(GameObject obj)
    {
        if (obj != null)
        {
            // Only a real click flips the state.
            isLock = !isLock;
        }
        if (isLock)
        {
            spriteLock.spriteName = "kaiguan1";
            spriteLock.gameObject.transform.localPosition = new Vector3(-30, 0, 0);
            btnIsLock.GetComponent<UISprite>().spriteName = "kaiguan2";
            // Both branches notify the detail view, so every toggle, and every refresh through the
            // null call, triggers RefreshXiLianCast.
            EquipUpgradeWidget.instance.equipDetail.RefreshXiLianCast();
        }
        else
        {
            spriteLock.spriteName = "kaiguan3";
            spriteLock.gameObject.transform.localPosition = new Vector3(30, 0, 0);
            btnIsLock.GetComponent<UISprite>().spriteName = "kaiguan4";
            EquipUpgradeWidget.instance.equipDetail.RefreshXiLianCast();
        }
    }

    public IEnumerator showXiLianEffect(SanguoEquip equip, EquipTemplate temp, int[] _randomAttr)
    {
        yield return new WaitForSeconds(1.2f);
        GameObject effect = SanguoPlayer.getObjByName(this.gameObject, "UI_enhancement22");
        // Switching the effect off and on again restarts it even if it was already active.
        effect.SetActive(false);
        effect.SetActive(true);
        // The row is refreshed 0.1 s after the effect restarts, 1.3 s after the coroutine began.
        yield return new WaitForSeconds(0.1f);
        RefreshXiLianItem(equip, temp, _randomAttr);
    }
}
