/*
 * Shows one random attribute of an equip with a lock toggle. RefreshFumoItem resolves the row's
 * widgets and reads m_randomAttr, whose entry 0 is an attribute type index and entry 1 its value.
 * It shows the attribute's name, its current value and the template's maximum for that type. The
 * lock toggle flips isLock, swaps sprites and moves the knob, then asks
 * EquipUpgradeWidget.instance.equipDetail to recompute its cost. showFuMoEffect is a coroutine
 * that replays an effect and then refreshes the row. FunLockBtnClick uses the sprite references
 * resolved in RefreshFumoItem, so RefreshFumoItem must run first.
 */
using UnityEngine;
using System.Collections;

public class FuMoItemStatue : MonoBehaviour {

    public UILabel labelTypeName;
    public UILabel labelAndRandom;
    public UILabel labelMaxRandom;
    public GameObject btnIsLock;
    public UISprite spriteLock;
    public UISprite spriteDb1;
    /// <summary>
    /// Must hold at least two entries: the type index at 0 and the rolled value at 1.
    /// </summary>
    public int[] m_randomAttr;
    /// <summary>
    /// Not reset by RefreshFumoItem, so the lock state survives a refresh with new attributes.
    /// </summary>
    public bool isLock = false;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void RefreshFumoItem(SanguoEquip equip , EquipTemplate temp , int[] _randomAttr)
    {
        spriteDb1 = SanguoPlayer.getObjByName(gameObject, "spriteDb1").GetComponent<UISprite>();
        btnIsLock = SanguoPlayer.getObjByName(gameObject, "btnIsLock");
        spriteLock = SanguoPlayer.getObjByName(gameObject, "spriteLock").GetComponent<UISprite>();
        // Assigned with =, so repeated refreshes replace the handler rather than adding
        // duplicates.
        UIEventListener.Get(btnIsLock).onClick = FunLockBtnClick;
        m_randomAttr = _randomAttr;
        labelTypeName = SanguoPlayer.getObjByName(gameObject,"labelTypeName").GetComponent<UILabel>();
        labelAndRandom = SanguoPlayer.getObjByName(gameObject,"labelAndRandom").GetComponent<UILabel>();
        labelMaxRandom = SanguoPlayer.getObjByName(gameObject,"labelMaxRandom").GetComponent<UILabel>();
        labelTypeName.text = SanguoPlayer.instance.attrList[m_randomAttr[0]];
        labelAndRandom.text = "+"+SanguoPlayer.getAttrValueToString((CharacterDataModel.PropertyType)m_randomAttr[0], m_randomAttr[1], 2);
        // The maximum is looked up in the template's list by the same type index used for the
        // name.
        labelMaxRandom.text = LocalizationLoader.manager[30082] + SanguoPlayer.getAttrValueToString((CharacterDataModel.PropertyType)m_randomAttr[0], temp.m_randomAttrMaxList[m_randomAttr[0]], 2);
        // A null argument applies the current isLock to the visuals without flipping it, and still
        // triggers the cost recompute.
        FunLockBtnClick(null);
    }

    public void FunLockBtnClick(GameObject obj)
    {
        // Only a real click, with a non-null object, flips the lock.
        if ( obj != null )
        {
            isLock = !isLock;
        }
        if (isLock == true)
        {
            spriteLock.spriteName = "kaiguan1";
            // The knob sits at x -30 when locked and +30 when unlocked.
            spriteLock.gameObject.transform.localPosition = new Vector3(-30, 0, 0);
            spriteDb1.spriteName = "diban26";
            btnIsLock.GetComponent<UISprite>().spriteName = "kaiguan2";
            EquipUpgradeWidget.instance.equipDetail.RefreshFuMoCast();
        }
        else
        {
            spriteLock.spriteName = "kaiguan3";
            spriteLock.gameObject.transform.localPosition = new Vector3(30, 0, 0);
            spriteDb1.spriteName = "diban27";
            btnIsLock.GetComponent<UISprite>().spriteName = "kaiguan4";
            EquipUpgradeWidget.instance.equipDetail.RefreshFuMoCast();
        }
    }

    public IEnumerator showFuMoEffect(SanguoEquip equip, EquipTemplate temp , int[] _randomAttr)
    {
        // Waits 1.2 seconds before playing the effect.
        yield return new WaitForSeconds(1.2f);
        GameObject effect = SanguoPlayer.getObjByName(gameObject,"UI_enhancement2");
        effect.SetActive(false);
        // Deactivating and then activating restarts the effect object even when it is already
        // active.
        effect.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        // After a short 0.1 second delay, the row shows the new attribute values.
        RefreshFumoItem(equip, temp, _randomAttr);
        
    }
}
