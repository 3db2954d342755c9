/*
 * Keeps one shared set of hint indicator GameObjects and decides from the player's data whether
 * each should be shown. initBagData rebuilds per-hero and per-item hint tables from
 * SanguoPlayer.instance, but only when the dirty flag is set. updateUI then walks every registered
 * widget and toggles it from those tables or from mail and friend-request counts. Widgets for
 * single heroes or items call the public setFunctionHint overload directly, which reads cached
 * hero flags for some types and recomputes from live equipment and item data for others.
 * setIsUpdateData marks the tables stale, and Clear drops all widgets and tables and marks them
 * stale as well.
 */
using System.Collections.Generic;
using UnityEngine;

public class FunctionHintComn
{

        /// <summary>
        /// Identifies each kind of hint widget. FHT_EquipUp_Pos1 through FHT_EquipUp_Pos6 must stay
        /// contiguous and in slot order, because setFunctionHint turns them into an equipment slot
        /// index by subtracting FHT_EquipUp_Pos1.
        /// </summary>
        public enum FunctionHintType
        {
            FHT_Node,
            FHT_Mail,
            FHT_Friend,
            FHT_Friend_Page2,
            FHT_Bag_MainBag,
            FHT_Bag_HeroPage,
            FHT_Bag_EquipPage,
            FHT_Bag_CapPage,
            FHT_Bag_ToolPage,
            FHT_Bag_HeroFPage,
            FHT_Bag_EquipFPage,
            FHT_Bag_GemPage,
            FHT_HeroWake,
            FHT_HeroStar,
            FHT_Bag_Hero,
            FHT_Bag_Equip,
            FHT_Bag_Cap,
            FHT_Bag_Tool,
            FHT_Bag_HeroF,
            FHT_Bag_EquipF,
            FHT_Bag_Gem,
            FHT_Equip_Pos1,
            FHT_Equip_Pos2,
            FHT_Equip_Pos3,
            FHT_Equip_Pos4,
            FHT_Equip_Pos5,
            FHT_Equip_Pos6,
            FHT_Bag_MainHeroBag,
            FHT_HeroLevel,
            FHT_HeroSkill,

            FHT_EquipUp_Pos1,
            FHT_EquipUp_Pos2,
            FHT_EquipUp_Pos3,
            FHT_EquipUp_Pos4,
            FHT_EquipUp_Pos5,
            FHT_EquipUp_Pos6,
        }

        /// <summary>
        /// Dirty flag. It starts true so the first initBagData call builds the hint tables.
        /// initBagData clears it, and setIsUpdateData or Clear set it again to force the next
        /// rebuild.
        /// </summary>
        private bool isUpdateData = true;
        /// <summary>
        /// Holds at most one widget per hint type, filled through addDict and emptied through
        /// delDict or Clear; updateUI toggles each entry.
        /// </summary>
        private Dictionary<FunctionHintType, GameObject> dictObject = new Dictionary<FunctionHintType, GameObject>();

        /// <summary>
        /// Hero hint table keyed by hero id. An entry is created only when at least one of its
        /// flags is set during a rebuild, so the presence of a key alone drives the hero bag and
        /// hero page hints.
        /// </summary>
        private Dictionary<long, HeroHintClass> m_listHero = new Dictionary<long, HeroHintClass>();
        /// <summary>
        /// Per-category item tables keyed by item id. The page hints in the private setFunctionHint
        /// only test how many keys each table holds.
        /// </summary>
        private Dictionary<long, EquipHintClass> m_listEquip = new Dictionary<long, EquipHintClass>();
        private Dictionary<long, CapHintClass> m_listCap = new Dictionary<long, CapHintClass>();
        private Dictionary<long, ToolHintClass> m_listTool = new Dictionary<long, ToolHintClass>();
        private Dictionary<long, HeroFHintClass> m_listHeroF = new Dictionary<long, HeroFHintClass>();
        private Dictionary<long, EquipFHintClass> m_listEquipF = new Dictionary<long, EquipFHintClass>();
        private Dictionary<long, GemHintClass> m_listGem = new Dictionary<long, GemHintClass>();


        /// <summary>
        /// Created lazily by getInstance and shared by every caller; Clear resets its contents but
        /// keeps the instance.
        /// </summary>
        private static FunctionHintComn instance = null;

        /// <summary>
        /// Marks the cached hint tables stale so the next initBagData call rebuilds them; nothing
        /// is recomputed here.
        /// </summary>
        public void setIsUpdateData()
        {
            this.isUpdateData = true;
        }

        /// <summary>
        /// Reports whether the next initBagData call will rebuild the tables.
        /// </summary>
        public bool getIsUpdateData()
        {
            return this.isUpdateData;
        }

        /// <summary>
        /// Creates the shared instance on first access and returns that same instance afterwards.
        /// </summary>
        public static FunctionHintComn getInstance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FunctionHintComn();
                }
                return instance;
            }
        }

        /// <summary>
        /// Registers the widget for a type and replaces any earlier widget for that type, so the
        /// most recent registration wins.
        /// </summary>
        public void addDict(FunctionHintType type, GameObject obj)
        {
            if (dictObject.ContainsKey(type) == false)
            {
                dictObject.Add(type, obj);
            }
            else
            {
                dictObject.Remove(type);
                dictObject.Add(type, obj);
            }
        }

        /// <summary>
        /// Removes the type's entry only when the registered widget is the exact object passed in.
        /// A widget from an older screen can therefore unregister without removing a newer widget
        /// registered for the same type.
        /// </summary>
        public void delDict(FunctionHintType type, GameObject obj)
        {
            if (dictObject.ContainsKey(type) && dictObject[type] == obj)
            {
                dictObject.Remove(type);
            }
        }

        /// <summary>
        /// Drops every widget and every hint table and sets the dirty flag. The next initBagData
        /// rebuilds from scratch, and updateUI has nothing to toggle until widgets register again.
        /// </summary>
        public void Clear()
        {
            this.dictObject.Clear();
            this.m_listHero.Clear();
            this.m_listEquip.Clear();
            this.m_listCap.Clear();
            this.m_listTool.Clear();
            this.m_listHeroF.Clear();
            this.m_listEquipF.Clear();
            this.m_listGem.Clear();
            this.isUpdateData = true;
        }

        /// <summary>
        /// Shows or hides each registered widget using setFunctionHint(type). The tables it reads
        /// are filled only by initBagData, so callers that want current results must run
        /// initBagData first. An entry whose widget compares equal to null, as a destroyed Unity
        /// object does, is skipped but stays registered.
        /// </summary>
        public void updateUI()
        {
            foreach (KeyValuePair<FunctionHintType, GameObject> pair in dictObject)
            {
                bool isVisible = setFunctionHint(pair.Key);
                if (pair.Value != null)
                {
                    pair.Value.SetActive(isVisible);
                    // Only the main hero bag hint plays its animation; all other widgets are only
                    // toggled.
                    if (isVisible && pair.Key == FunctionHintType.FHT_Bag_MainHeroBag)
                    {
                        FunctionHintAnim anim = pair.Value.GetComponent<FunctionHintAnim>();
                        if (anim != null)
                        {
                            anim.play();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decides one registered widget's visibility. Mail and friend hints test counts on
        /// SanguoPlayer.instance, and bag hints test whether the matching cached table is
        /// non-empty. Any type without a branch here, or with an empty branch, stays hidden.
        /// </summary>
        private bool setFunctionHint(FunctionHintType type)
        {
            bool isVisible = false;
            if (type == FunctionHintType.FHT_Node)
            {
            }
            else if (type == FunctionHintType.FHT_Mail)
            {
                if (SanguoPlayer.instance.mailArray.Count > 0)
                {
                    isVisible = true;
                }
            }
            else if (type == FunctionHintType.FHT_Friend || type == FunctionHintType.FHT_Friend_Page2)
            {
                // Both friend types reach this test, so both widgets show or hide together
                // depending on pending friend requests.
                if (SanguoPlayer.instance.friendReqArray.Count > 0)
                {
                    isVisible = true;
                }
            }
            else if (type == FunctionHintType.FHT_Bag_MainBag)
            {
                // The main bag hint shows when any equipment fragment can be fused, or when the
                // player's level has reached the gift template level of any type 4 item; see
                // updateDataEquipF and updateDataTool.
                if (this.m_listEquipF.Count > 0 || this.m_listTool.Count > 0)
                {
                    isVisible = true;
                }
            }
            else if (type == FunctionHintType.FHT_Bag_MainHeroBag)
            {
                // A hero's entry exists once any of its flags (star, wake, dress, equip up, level
                // or skill) was set, so any one of those flags lights this hint.
                if (this.m_listHero.Count > 0)
                {
                    isVisible = true;
                }
            }
            else if (type == FunctionHintType.FHT_Bag_HeroPage)
            {
                if (this.m_listHero.Count > 0)
                {
                    isVisible = true;
                }
            }
            else if (type == FunctionHintType.FHT_Bag_EquipPage)
            {
                if (this.m_listEquip.Count > 0)
                {
                    isVisible = true;
                }
            }
            else if (type == FunctionHintType.FHT_Bag_CapPage)
            {
                if (this.m_listCap.Count > 0)
                {
                    isVisible = true;
                }
            }
            else if (type == FunctionHintType.FHT_Bag_ToolPage)
            {
                if (this.m_listTool.Count > 0)
                {
                    isVisible = true;
                }
            }
            else if (type == FunctionHintType.FHT_Bag_HeroFPage)
            {
                
            }
            else if (type == FunctionHintType.FHT_Bag_EquipFPage)
            {
                if (this.m_listEquipF.Count > 0)
                {
                    isVisible = true;
                }
            }
            else if (type == FunctionHintType.FHT_Bag_GemPage)
            {
                if (this.m_listGem.Count > 0)
                {
                    isVisible = true;
                }
            }
            return isVisible;
        }

        /// <summary>
        /// Sets one per-hero or per-item widget inside the bag or hero screens. It acts only when
        /// the bag was opened as WQPBOT_Main and id is positive; otherwise obj is left unchanged.
        /// The hero types read flags cached by initBagData. The tool, fragment and equipment slot
        /// types recompute from live SanguoPlayer data, so they reflect current data even when the
        /// cache is stale.
        /// </summary>
        public void setFunctionHint(RENRELIOBagPanel.RENRELIOBagOpenType openType, FunctionHintType type, long id, GameObject obj)
        {
            if (openType != RENRELIOBagPanel.RENRELIOBagOpenType.WQPBOT_Main || id <= 0)
            {
                return;
            }
            // For the four hero flag types, a hero with no entry in m_listHero has no flags, so
            // the widget is hidden. Otherwise the widget mirrors that one flag and plays its
            // animation when shown.
            if (type == FunctionHintType.FHT_HeroWake)
            {
                if (this.m_listHero.ContainsKey(id))
                {
                    HeroHintClass info = this.m_listHero[id];
                    obj.SetActive(info.isWake);
                    if (info.isWake)
                    {
                        FunctionHintAnim anim = obj.GetComponent<FunctionHintAnim>();
                        if (anim != null)
                        {
                            anim.play();
                        }
                    }
                }
                else
                {
                    obj.SetActive(false);
                }
            }
            else if (type == FunctionHintType.FHT_HeroStar)
            {
                if (this.m_listHero.ContainsKey(id))
                {
                    HeroHintClass info = this.m_listHero[id];
                    obj.SetActive(info.isStar);
                    if (info.isStar)
                    {
                        FunctionHintAnim anim = obj.GetComponent<FunctionHintAnim>();
                        if (anim != null)
                        {
                            anim.play();
                        }
                    }
                }
                else
                {
                    obj.SetActive(false);
                }
            }
            else if (type == FunctionHintType.FHT_HeroLevel)
            {
                if (this.m_listHero.ContainsKey(id))
                {
                    HeroHintClass info = this.m_listHero[id];
                    obj.SetActive(info.isLevel);
                    if (info.isLevel)
                    {
                        FunctionHintAnim anim = obj.GetComponent<FunctionHintAnim>();
                        if (anim != null)
                        {
                            anim.play();
                        }
                    }
                }
                else
                {
                    obj.SetActive(false);
                }
            }
            else if (type == FunctionHintType.FHT_HeroSkill)
            {
                if (this.m_listHero.ContainsKey(id))
                {
                    HeroHintClass info = this.m_listHero[id];
                    obj.SetActive(info.isSkill);
                    if (info.isSkill)
                    {
                        FunctionHintAnim anim = obj.GetComponent<FunctionHintAnim>();
                        if (anim != null)
                        {
                            anim.play();
                        }
                    }
                }
                else
                {
                    obj.SetActive(false);
                }
            }
            else if (type == FunctionHintType.FHT_Bag_Hero)
            {
                // Shows whenever the hero has any cached entry, whichever flag created it.
                if (this.m_listHero.ContainsKey(id))
                {
                    obj.SetActive(true);
                    FunctionHintAnim anim = obj.GetComponent<FunctionHintAnim>();
                    if (anim != null)
                    {
                        anim.play();
                    }
                }
                else
                {
                    obj.SetActive(false);
                }
            }
            else if (type == FunctionHintType.FHT_Bag_Equip)
            {
            }
            else if (type == FunctionHintType.FHT_Bag_Cap)
            {
            }
            else if (type == FunctionHintType.FHT_Bag_Tool)
            {
                // Only items of type 4 are considered; for any other type obj keeps its current
                // active state. The widget shows once the player's level reaches the gift
                // template's level, which is the same rule updateDataTool uses.
                SanguoItem item = SanguoPlayer.instance.getItem(id);
                if (item.type == 4)
                {
                    GiftTemplate temp = GiftTemplate.getTemplate(item.sid);
                    if (SanguoPlayer.instance.level >= temp.level)
                    {
                        obj.SetActive(true);
                    }
                    else
                    {
                        obj.SetActive(false);
                    }
                }
            }
            else if (type == FunctionHintType.FHT_Bag_HeroF)
            {
                // Shows when the owned count reaches the fusion count from PetFragmentTemplate.
                // For example, 30 owned against a fuseNum of 30 shows the widget, while 29 hides
                // it.
                SanguoItem item = SanguoPlayer.instance.getItem(id);
                PetFragmentTemplate temp = PetFragmentTemplate.getTemplate(item.sid);
                if (item.num >= temp.fuseNum)
                {
                    obj.SetActive(true);
                }
                else
                {
                    obj.SetActive(false);
                }
            }
            else if (type == FunctionHintType.FHT_Bag_EquipF)
            {
                // Uses the same rule as the hero fragment branch, with the threshold taken from
                // EquipFragmentTemplate.
                SanguoItem item = SanguoPlayer.instance.getItem(id);
                EquipFragmentTemplate temp = EquipFragmentTemplate.getTemplate(item.sid);
                if (item.num >= temp.fuseNum)
                {
                    obj.SetActive(true);
                }
                else
                {
                    obj.SetActive(false);
                }
            }
            else if (type == FunctionHintType.FHT_Bag_Gem)
            {
            }
            else if (type == FunctionHintType.FHT_Equip_Pos1)
            {
                // Builds the set of equipment not worn by any hero. It copies every owned
                // equipment, then removes each id found in any hero's slots; slot ids that are not
                // in equipList are simply passed over.
                Dictionary<long, SanguoEquip> temp = new Dictionary<long, SanguoEquip>();
                foreach (KeyValuePair<long, SanguoEquip> pair in SanguoPlayer.instance.equipList)
                {
                    temp.Add(pair.Key, pair.Value);
                }
                foreach (KeyValuePair<long, SanguoHero> pair in SanguoPlayer.instance.heroList)
                {
                    for (int index = 0; index < pair.Value.equipList.Count; index++)
                    {
                        long equipId = (long)pair.Value.equipList[index];
                        if (temp.ContainsKey(equipId))
                        {
                            temp.Remove(equipId);
                        }
                    }
                }

                // Slot index 0 corresponds to FHT_Equip_Pos1; the following branches repeat the
                // same steps with indices 1 to 5.
                bool hint = getHeroDressHint(0, id, temp);
                obj.SetActive(hint);
                if (hint)
                {
                    FunctionHintAnim anim = obj.GetComponent<FunctionHintAnim>();
                    if (anim != null)
                    {
                        anim.play();
                    }
                }
            }
            else if (type == FunctionHintType.FHT_Equip_Pos2)
            {
                Dictionary<long, SanguoEquip> temp = new Dictionary<long, SanguoEquip>();
                foreach (KeyValuePair<long, SanguoEquip> pair in SanguoPlayer.instance.equipList)
                {
                    temp.Add(pair.Key, pair.Value);
                }
                foreach (KeyValuePair<long, SanguoHero> pair in SanguoPlayer.instance.heroList)
                {
                    for (int index = 0; index < pair.Value.equipList.Count; index++)
                    {
                        long equipId = (long)pair.Value.equipList[index];
                        if (temp.ContainsKey(equipId))
                        {
                            temp.Remove(equipId);
                        }
                    }
                }

                bool hint = getHeroDressHint(1, id, temp);
                obj.SetActive(hint);
                if (hint)
                {
                    FunctionHintAnim anim = obj.GetComponent<FunctionHintAnim>();
                    if (anim != null)
                    {
                        anim.play();
                    }
                }
            }
            else if (type == FunctionHintType.FHT_Equip_Pos3)
            {
                Dictionary<long, SanguoEquip> temp = new Dictionary<long, SanguoEquip>();
                foreach (KeyValuePair<long, SanguoEquip> pair in SanguoPlayer.instance.equipList)
                {
                    temp.Add(pair.Key, pair.Value);
                }
                foreach (KeyValuePair<long, SanguoHero> pair in SanguoPlayer.instance.heroList)
                {
                    for (int index = 0; index < pair.Value.equipList.Count; index++)
                    {
                        long equipId = (long)pair.Value.equipList[index];
                        if (temp.ContainsKey(equipId))
                        {
                            temp.Remove(equipId);
                        }
                    }
                }

                bool hint = getHeroDressHint(2, id, temp);
                obj.SetActive(hint);
                if (hint)
                {
                    FunctionHintAnim anim = obj.GetComponent<FunctionHintAnim>();
                    if (anim != null)
                    {
                        anim.play();
                    }
                }
            }
            else if (type == FunctionHintType.FHT_Equip_Pos4)
            {
                Dictionary<long, SanguoEquip> temp = new Dictionary<long, SanguoEquip>();
                foreach (KeyValuePair<long, SanguoEquip> pair in SanguoPlayer.instance.equipList)
                {
                    temp.Add(pair.Key, pair.Value);
                }
                foreach (KeyValuePair<long, SanguoHero> pair in SanguoPlayer.instance.heroList)
                {
                    for (int index = 0; index < pair.Value.equipList.Count; index++)
                    {
                        long equipId = (long)pair.Value.equipList[index];
                        if (temp.ContainsKey(equipId))
                        {
                            temp.Remove(equipId);
                        }
                    }
                }

                bool hint = getHeroDressHint(3, id, temp);
                obj.SetActive(hint);
                if (hint)
                {
                    FunctionHintAnim anim = obj.GetComponent<FunctionHintAnim>();
                    if (anim != null)
                    {
                        anim.play();
                    }
                }
            }
            else if (type == FunctionHintType.FHT_Equip_Pos5)
            {
                Dictionary<long, SanguoEquip> temp = new Dictionary<long, SanguoEquip>();
                foreach (KeyValuePair<long, SanguoEquip> pair in SanguoPlayer.instance.equipList)
                {
                    temp.Add(pair.Key, pair.Value);
                }
                foreach (KeyValuePair<long, SanguoHero> pair in SanguoPlayer.instance.heroList)
                {
                    for (int index = 0; index < pair.Value.equipList.Count; index++)
                    {
                        long equipId = (long)pair.Value.equipList[index];
                        if (temp.ContainsKey(equipId))
                        {
                            temp.Remove(equipId);
                        }
                    }
                }

                // Index 4 takes the separate path in getHeroDressHint, which matches equipment by
                // its template heroid instead of comparing items.
                bool hint = getHeroDressHint(4, id, temp);
                obj.SetActive(hint);
                if (hint)
                {
                    FunctionHintAnim anim = obj.GetComponent<FunctionHintAnim>();
                    if (anim != null)
                    {
                        anim.play();
                    }
                }
            }
            else if (type == FunctionHintType.FHT_Equip_Pos6)
            {
                Dictionary<long, SanguoEquip> temp = new Dictionary<long, SanguoEquip>();
                foreach (KeyValuePair<long, SanguoEquip> pair in SanguoPlayer.instance.equipList)
                {
                    temp.Add(pair.Key, pair.Value);
                }
                foreach (KeyValuePair<long, SanguoHero> pair in SanguoPlayer.instance.heroList)
                {
                    for (int index = 0; index < pair.Value.equipList.Count; index++)
                    {
                        long equipId = (long)pair.Value.equipList[index];
                        if (temp.ContainsKey(equipId))
                        {
                            temp.Remove(equipId);
                        }
                    }
                }

                bool hint = getHeroDressHint(5, id, temp);
                obj.SetActive(hint);
                if (hint)
                {
                    FunctionHintAnim anim = obj.GetComponent<FunctionHintAnim>();
                    if (anim != null)
                    {
                        anim.play();
                    }
                }
            }
            else if (
                type == FunctionHintType.FHT_EquipUp_Pos1 || 
                type == FunctionHintType.FHT_EquipUp_Pos2 ||
                type == FunctionHintType.FHT_EquipUp_Pos3 ||
                type == FunctionHintType.FHT_EquipUp_Pos4 ||
                type == FunctionHintType.FHT_EquipUp_Pos5 ||
                type == FunctionHintType.FHT_EquipUp_Pos6)
            {
                // Rebuilds the unworn equipment set the same way as the slot branches above.
                Dictionary<long, SanguoEquip> temp = new Dictionary<long, SanguoEquip>();
                foreach (KeyValuePair<long, SanguoEquip> pair in SanguoPlayer.instance.equipList)
                {
                    temp.Add(pair.Key, pair.Value);
                }
                foreach (KeyValuePair<long, SanguoHero> pair in SanguoPlayer.instance.heroList)
                {
                    for (int index = 0; index < pair.Value.equipList.Count; index++)
                    {
                        long equipId = (long)pair.Value.equipList[index];
                        if (temp.ContainsKey(equipId))
                        {
                            temp.Remove(equipId);
                        }
                    }
                }
                // The widget is hidden first, so every early return or failed check below leaves
                // it off.
                obj.SetActive(false);
                // The slot index comes from enum order: FHT_EquipUp_Pos1 gives 0 and
                // FHT_EquipUp_Pos6 gives 5. For example, FHT_EquipUp_Pos3 gives 2.
                int pos = (int)type - (int)FunctionHintType.FHT_EquipUp_Pos1;
                // Slot 4 (FHT_EquipUp_Pos5) never shows an upgrade hint here and stays hidden.
                if (pos == 4)
                {
                    return;
                }
                // The upgrade hint appears only when no unworn item is offered for this slot, so a
                // dress hint and an upgrade hint cannot both come from this branch for the same
                // slot.
                bool hint = getHeroDressHint(pos, id, temp);
                if (!hint)
                {
                    SanguoHero herol = SanguoPlayer.instance.getHero(id);
                    // Requires an item in the slot whose level is below the player's level. With
                    // player level 30, an item at level 29 shows the hint and an item at level 30
                    // does not.
                    if ((long)herol.equipList[pos] > 0)
                    {
                        SanguoEquip equipl = SanguoPlayer.instance.getEquip((long)herol.equipList[pos]);
                        if (equipl.level < SanguoPlayer.instance.level)
                        {
                            obj.SetActive(true);
                            FunctionHintAnim anim = obj.GetComponent<FunctionHintAnim>();
                            if (anim != null)
                            {
                                anim.play();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds every hint table when the dirty flag is set and does nothing otherwise. The
        /// flag is cleared before the rebuild starts.
        /// </summary>
        public void initBagData()
        {
            if (this.isUpdateData)
            {
                this.isUpdateData = false;

                // updateDataHero must run first, because it clears m_listHero and the hero passes
                // after it only add flags to existing or new entries.
                updateDataHero();
                updateDataHeroDress();
                updateDataHeroEquipUp();
                updateDataHeroUpLevel();
                updateDataHeroUpSkill();
                updateDataEquip();
                // updateDataEquipF, updateDataHeroF and updateDataTool each clear and refill their
                // own table, so their order relative to each other does not matter.
                updateDataEquipF();
                updateDataHeroF();
                updateDataTool();
            }
        }

        /// <summary>
        /// Clears all hero entries, then creates or updates an entry with the star and wake flags
        /// for each hero with a positive id.
        /// </summary>
        private void updateDataHero()
        {
            this.m_listHero.Clear();
            foreach (KeyValuePair<long, SanguoHero> pair in SanguoPlayer.instance.heroList)
            {
                long id = pair.Key;
                if (id > 0)
                {
                    // Star and wake are tested independently. Whichever flag is found first
                    // creates the entry, and the second one sets a field on that entry.
                    if (getHeroStar(id))
                    {
                        if (this.m_listHero.ContainsKey(id))
                        {
                            this.m_listHero[id].isStar = true;
                        }
                        else
                        {
                            HeroHintClass info = new HeroHintClass();
                            info.isStar = true;
                            this.m_listHero.Add(id, info);
                        }
                    }
                    if (getHeroIsWake(id))
                    {
                        if (this.m_listHero.ContainsKey(id))
                        {
                            this.m_listHero[id].isWake = true;
                        }
                        else
                        {
                            HeroHintClass info = new HeroHintClass();
                            info.isWake = true;
                            this.m_listHero.Add(id, info);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets isDress on every hero for whom getHeroDressHint offers some unworn item for that
        /// item's slot. The hero check runs once per unworn item, so several candidates for the
        /// same slot repeat the same check with the same result.
        /// </summary>
        private void updateDataHeroDress()
        {
            Dictionary<long, SanguoEquip> temp = new Dictionary<long, SanguoEquip>();
            foreach (KeyValuePair<long, SanguoEquip> pair in SanguoPlayer.instance.equipList)
            {
                temp.Add(pair.Key, pair.Value);
            }
            foreach (KeyValuePair<long, SanguoHero> pair in SanguoPlayer.instance.heroList)
            {
                for (int index = 0; index < pair.Value.equipList.Count; index++)
                {
                    long equipId = (long)pair.Value.equipList[index];
                    if (temp.ContainsKey(equipId))
                    {
                        temp.Remove(equipId);
                    }
                }
            }
            // tl.position is used as a slot index, so it must fall within each hero's equipList.
            foreach (KeyValuePair<long, SanguoEquip> pair in temp)
            {
                EquipTemplate tl = EquipTemplate.getTemplate(pair.Value.sid);
                foreach (KeyValuePair<long, SanguoHero> pair2 in SanguoPlayer.instance.heroList)
                {
                    long id = pair2.Key;
                    if (id > 0)
                    {
                        bool hint = getHeroDressHint(tl.position, id, temp);
                        if (hint)
                        {
                            if (this.m_listHero.ContainsKey(id))
                            {
                                this.m_listHero[id].isDress = true;
                            }
                            else
                            {
                                HeroHintClass info = new HeroHintClass();
                                info.isDress = true;
                                this.m_listHero.Add(id, info);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets isEquipUp on a hero when, for the slot of some unworn item, no unworn item is
        /// offered but the item worn in that slot is below the player's level. Only slots targeted
        /// by at least one unworn item are examined. Slot 4 is not excluded here, unlike the
        /// FHT_EquipUp branch of setFunctionHint.
        /// </summary>
        private void updateDataHeroEquipUp()
        {
            Dictionary<long, SanguoEquip> temp = new Dictionary<long, SanguoEquip>();
            foreach (KeyValuePair<long, SanguoEquip> pair in SanguoPlayer.instance.equipList)
            {
                temp.Add(pair.Key, pair.Value);
            }
            foreach (KeyValuePair<long, SanguoHero> pair in SanguoPlayer.instance.heroList)
            {
                for (int index = 0; index < pair.Value.equipList.Count; index++)
                {
                    long equipId = (long)pair.Value.equipList[index];
                    if (temp.ContainsKey(equipId))
                    {
                        temp.Remove(equipId);
                    }
                }
            }

            foreach (KeyValuePair<long, SanguoEquip> pair in temp)
            {
                EquipTemplate tl = EquipTemplate.getTemplate(pair.Value.sid);
                foreach (KeyValuePair<long, SanguoHero> pair2 in SanguoPlayer.instance.heroList)
                {
                    long id = pair2.Key;
                    if (id > 0)
                    {
                        bool hint = getHeroDressHint(tl.position, id, temp);
                        if (hint == false)
                        {
                            // herol.equipList[tl.position] is read for every hero with a positive
                            // id, so each such hero needs a slot at that index.
                            SanguoHero herol = SanguoPlayer.instance.getHero(id);
                            if ((long)herol.equipList[tl.position] > 0)
                            {
                                SanguoEquip equipl = SanguoPlayer.instance.getEquip((long)herol.equipList[tl.position]);
                                if (equipl.level < SanguoPlayer.instance.level)
                                {
                                    if (this.m_listHero.ContainsKey(id))
                                    {
                                        this.m_listHero[id].isEquipUp = true;
                                    }
                                    else
                                    {
                                        HeroHintClass info = new HeroHintClass();
                                        info.isEquipUp = true;
                                        this.m_listHero.Add(id, info);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void updateDataHeroUpLevel()
        {
            // maxLv starts at -1, so the first hero's level always replaces it. It ends as the
            // highest level among heroes with positive ids.
            int maxLv = -1;
            List<long> v = new List<long>();
            foreach (KeyValuePair<long, SanguoHero> pair2 in SanguoPlayer.instance.heroList)
            {
                long id = pair2.Key;
                if (id > 0) {
                    SanguoHero herol = SanguoPlayer.instance.getHero(id);
                    if (maxLv == -1 || maxLv < herol.level)
                    {
                        maxLv = herol.level;
                    }
                }
            }
            foreach (KeyValuePair<long, SanguoHero> pair in SanguoPlayer.instance.heroList)
            {
                long id = pair.Key;
                if (id > 0)
                {
                    SanguoHero herol = SanguoPlayer.instance.getHero(id);
                    // A hero qualifies when its level gap to the highest hero meets a threshold
                    // and the player owns at least one of the item sid paired with that threshold.
                    // For example, with maxLv 50 and a hero at 32 the gap is 18. That gap passes
                    // the 10 and 16 tests, so owning either sid 23000 or sid 23001 qualifies the
                    // hero.
                    if ((maxLv - herol.level >= 10 && SanguoPlayer.instance.getItemSidInNumber(23000) > 0) ||
                        (maxLv - herol.level >= 16 && SanguoPlayer.instance.getItemSidInNumber(23001) > 0) ||
                        (maxLv - herol.level >= 40 && SanguoPlayer.instance.getItemSidInNumber(23002) > 0) ||
                        (maxLv - herol.level >= 60 && SanguoPlayer.instance.getItemSidInNumber(23003) > 0))
                    {
                        v.Add(herol.id);
                    }
                }
            }
            // The flags are applied after both scans, keyed by herol.id as collected above.
            for (int i = 0; i < v.Count; i++)
            {
                if (this.m_listHero.ContainsKey(v[i]))
                {
                    this.m_listHero[v[i]].isLevel = true;
                }
                else
                {
                    HeroHintClass info = new HeroHintClass();
                    info.isLevel = true;
                    this.m_listHero.Add(v[i], info);
                }
            }
        }

        /// <summary>
        /// Flags isSkill on heroes with a priced skill upgrade. It returns early while the guide is
        /// open and condition 10090 is not met. It also needs at least 10 skill points. Every hero
        /// with a positive cost is flagged only when the player's money covers three times the
        /// largest such cost.
        /// </summary>
        private void updateDataHeroUpSkill()
        {
            if (GuideManage.isOpenGuide && SanguoPlayer.getConditionSidState(10090, true) == false)
            {
                return;
            }
            int maxMoney = -1;
            List<long> v = new List<long>();
            if (SanguoPlayer.instance.skillDot >= 10)
            {
                foreach (KeyValuePair<long, SanguoHero> pair in SanguoPlayer.instance.heroList)
                {
                    long id = pair.Key;
                    if (id > 0)
                    {
                        int money = getHeroSkillUpMaxMoney(id);
                        if (money > 0)
                        {
                            v.Add(id);
                        }
                        if (money > maxMoney)
                        {
                            maxMoney = money;
                        }
                    }
                }
            }
            // Example: costs of 200 and 500 require money of at least 1500, and then both heroes
            // are flagged, not only the cheaper one. When no hero was collected, maxMoney stays -1
            // and the loop has nothing to flag.
            if (SanguoPlayer.instance.money >= maxMoney * 3)
            {
                for (int i = 0; i < v.Count; i++)
                {
                    if (this.m_listHero.ContainsKey(v[i]))
                    {
                        this.m_listHero[v[i]].isSkill = true;
                    }
                    else
                    {
                        HeroHintClass info = new HeroHintClass();
                        info.isSkill = true;
                        this.m_listHero.Add(v[i], info);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the largest cost among the hero's skills for raising each skill by one level, or
        /// -1 when none qualifies. A skill counts when its sid appears in the hero template's
        /// skillSidsInt, its cost table id at the same index is positive, and its level is below
        /// the hero's level. The cost is levelUpExpsInts indexed by the skill's current level.
        /// </summary>
        private int getHeroSkillUpMaxMoney(long id)
        {
            int maxMoney = -1;
            SanguoHero herol = SanguoPlayer.instance.getHero(id);
            HeroTemplate temp = HeroTemplate.getTemplate(herol.sid);
            foreach (KeyValuePair<int, int> pair2 in herol.skillLevels)
            {
                for (int k = 0; k < temp.skillSidsInt.Length; ++k)
                {
                    if (temp.skillSidsInt[k] == pair2.Key)
                    {
                        if (temp.skillmoneySidsInt[k] > 0 && pair2.Value < herol.level)
                        {
                            PlayerTemplate dt = PlayerTemplate.getTemplate(temp.skillmoneySidsInt[k]);
                            // The bound requires level + 1 to be a valid index too, so the last
                            // entry of levelUpExpsInts is never used as a cost. With a 10-entry
                            // table, levels 0 to 8 are priced and level 9 is skipped.
                            if (pair2.Value + 1 < dt.levelUpExpsInts.Length)
                            {
                                if (dt.levelUpExpsInts[pair2.Value] > maxMoney)
                                {
                                    maxMoney = dt.levelUpExpsInts[pair2.Value];
                                }
                            }
                        }
                        // Stops at the first template index that matches this skill sid, whether
                        // or not that skill was priced.
                        break;
                    }
                }
            }
            return maxMoney;
        }

        private void updateDataEquip()
        {
        }

        /// <summary>
        /// Tells whether dict, the unworn equipment, holds an item to offer hero id for slot pos.
        /// Slot 4 matches items whose template heroid equals the hero's sid, and it is skipped
        /// entirely when the hero already wears such an item there. Any other slot matches an item
        /// of that position when the slot is empty (id 0 or below) or when getEquipCompare returns
        /// true. The first match returns true.
        /// </summary>
        public bool getHeroDressHint(int pos, long id, Dictionary<long, SanguoEquip> dict)
        {
            SanguoHero herol = SanguoPlayer.instance.getHero(id);
            if (pos == 4 && (long)herol.equipList[pos] > 0)
            {
                SanguoEquip equip = SanguoPlayer.instance.getEquip((long)herol.equipList[pos]);
                EquipTemplate et = EquipTemplate.getTemplate(equip.sid);
                // int.Parse throws on a heroid that is not a plain integer, so templates that
                // reach this path need numeric heroid values.
                if (int.Parse(et.heroid) == herol.sid)
                {
                    return false;
                }
            }

            foreach (KeyValuePair<long, SanguoEquip> pair in dict)
            {
                // Each candidate's slot comes from its EquipTemplate position, so items meant for
                // other slots fall through both branches.
                EquipTemplate tl = EquipTemplate.getTemplate(pair.Value.sid);
                if (pos == 4 && tl.position == pos)
                {
                    // 穿龙装
                    if (int.Parse(tl.heroid) == herol.sid)
                    {
                        return true;
                    }
                }
                else if (tl.position == pos)
                {
                    // 普通装
                    if ((long)herol.equipList[pos] <= 0 || getEquipCompare((long)herol.equipList[pos], pair.Key))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true when isThisEquipBetter, called on the worn item id1 with the candidate id2,
        /// returns false.
        /// </summary>
        private bool getEquipCompare(long id1, long id2)
        {
            SanguoEquip equipl = SanguoPlayer.instance.getEquip(id1);
            SanguoEquip equipr = SanguoPlayer.instance.getEquip(id2);
            return !equipl.isThisEquipBetter(equipr);
        }

        /// <summary>
        /// True when the hero can take its next star. The hero must be below star 10, and the
        /// player must own at least the stone count at row herol.star, column 0 of UpStarTemplate
        /// 1. During the guide it stays false until condition 141 is met. Example: a hero at star 3
        /// whose row asks for 20 stones shows the hint with 25 owned but not with 19.
        /// </summary>
        public bool getHeroStar(long id)
        {
            SanguoHero herol = SanguoPlayer.instance.getHero(id);
            HeroTemplate temp = HeroTemplate.getTemplate(herol.sid);
            if (GuideManage.isOpenGuide && SanguoPlayer.getConditionSidState(141, false) == false)
            {
                return false;
            }
            UpStarTemplate st = UpStarTemplate.getTemplate(1);
            if (herol.star < 10)
            {
                int sid = temp.stoneSid;
                int number = st.upStarStrInts[herol.star][0];
                int in_palyer_number = SanguoPlayer.instance.getItemSidInNumber(sid);
                if (in_palyer_number >= number)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Simulates up to five awakenings in a row, starting at the hero's awakenCount, and
        /// returns true only if every step it reaches can be paid for. It returns false at once
        /// while the guide is open and condition 10140 is unmet, or when the hero already has as
        /// many awakenings as wakeConsumeSidNumbersInt has rows.
        /// </summary>
        public bool getHeroIsWake(long id)
        {
            SanguoHero herol = SanguoPlayer.instance.getHero(id);
            HeroTemplate temp = HeroTemplate.getTemplate(herol.sid);
            int count = herol.awakenCount;
            if (GuideManage.isOpenGuide && SanguoPlayer.getConditionSidState(10140, true) == false)
            {
                return false;
            }
            if (count >= temp.wakeConsumeSidNumbersInt.Length)
            {
                return false;
            }

            Dictionary<int, int> itemNumberRecord = new Dictionary<int, int>();
            // count and i both advance on each pass: i caps the run at five steps, and count is
            // the awakening row being priced. If the rows run out mid-run, the loop breaks and the
            // steps already checked decide the result.
            for (int i = 0; i < 5; ++count, ++i)
            {
                // 最大突破
                if (count >= temp.wakeConsumeSidNumbersInt.Length)
                {
                    break;
                }
                // 玩家lv限制
                int playerLevelLimit = SanguoPlayer.getPalyerWakeLvl(count + 1);

                // Slot 4 supplies the item required on every tenth awakening; zhuangl is tested
                // for null before it is used below.
                long zhuang = (long)herol.equipList[4];

                SanguoEquip zhuangl = SanguoPlayer.instance.getEquip(zhuang);

                // Each row holds four numbers: token sid, token count, money sid and money count.
                int sid_token = temp.wakeConsumeSidNumbersInt[count][0];
                int sid_token_num = temp.wakeConsumeSidNumbersInt[count][1];
                int sid_money = temp.wakeConsumeSidNumbersInt[count][2];
                int sid_money_num = temp.wakeConsumeSidNumbersInt[count][3];

                int sid_token_player= SanguoPlayer.instance.getItemSidInNumber(sid_token);
                int sid_money_player = SanguoPlayer.instance.getItemSidInNumber(sid_money);

                // The first time a sid is seen, the amount available is the live item count; after
                // that it is the running remainder in itemNumberRecord. The remainder is then
                // reduced by this step's cost and clamped at 0. Example: 10 tokens at 4 per step
                // leave 10, then 6, then 2 available, so the third step fails.
                if (itemNumberRecord.ContainsKey(sid_token))
                {
                    sid_token_player = itemNumberRecord[sid_token];
                }
                else
                {
                    itemNumberRecord.Add(sid_token, sid_token_player);
                }

                if (itemNumberRecord[sid_token] - sid_token_num <= 0)
                {
                    itemNumberRecord[sid_token] = 0;
                }
                else
                {
                    itemNumberRecord[sid_token] -= sid_token_num;
                }

                if (itemNumberRecord.ContainsKey(sid_money))
                {
                    sid_money_player = itemNumberRecord[sid_money];
                }
                else
                {
                    itemNumberRecord.Add(sid_money, sid_money_player);
                }

                if (itemNumberRecord[sid_money] - sid_money_num <= 0)
                {
                    itemNumberRecord[sid_money] = 0;
                }
                else
                {
                    itemNumberRecord[sid_money] -= sid_money_num;
                }

                // Every tenth awakening, where (count + 1) is divisible by 10, is checked
                // differently. The hero's level must reach getPalyerWakeLvl for that awakening,
                // the money item must suffice, and slot 4 must hold an item whose sid equals the
                // token sid. The token count is not compared on that step, though it was still
                // deducted above. Every other step needs only enough tokens and money.
                if ((count + 1) % 10 == 0)
                {
                    if (herol.level >= playerLevelLimit && sid_money_num <= sid_money_player && zhuangl != null && zhuangl.sid == sid_token)
                    {

                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    if (sid_token_num <= sid_token_player && sid_money_num <= sid_money_player)
                    {

                    }
                    else
                    {
                        return false;
                    }
                }
            }
            // Reached when every simulated step passed, either through all five steps or until the
            // rows ran out.
            return true;
        }

        /// <summary>
        /// Lists type 6 items whose count reaches the fuseNum in EquipFragmentTemplate; this table
        /// drives the equipment fragment page and main bag hints.
        /// </summary>
        private void updateDataEquipF()
        {
            this.m_listEquipF.Clear();
            foreach (KeyValuePair<long, SanguoItem> pair in SanguoPlayer.instance.itemList)
            {
                if (pair.Value.type == 6)
                {
                    EquipFragmentTemplate temp = EquipFragmentTemplate.getTemplate(pair.Value.sid);
                    if (pair.Value.num >= temp.fuseNum)
                    {
                        if (this.m_listEquipF.ContainsKey(pair.Key))
                        {
                            continue;
                        }
                        EquipFHintClass info = new EquipFHintClass();
                        this.m_listEquipF.Add(pair.Key, info);
                    }
                }
            }
        }

        /// <summary>
        /// Lists type 5 items whose count reaches the fuseNum in PetFragmentTemplate.
        /// </summary>
        private void updateDataHeroF()
        {
            this.m_listHeroF.Clear();
            foreach (KeyValuePair<long, SanguoItem> pair in SanguoPlayer.instance.itemList)
            {
                if (pair.Value.type == 5)
                {
                    PetFragmentTemplate temp = PetFragmentTemplate.getTemplate(pair.Value.sid);
                    if (pair.Value.num >= temp.fuseNum)
                    {
                        if (this.m_listHeroF.ContainsKey(pair.Key))
                        {
                            continue;
                        }
                        HeroFHintClass info = new HeroFHintClass();
                        this.m_listHeroF.Add(pair.Key, info);
                    }
                }
            }
        }

        /// <summary>
        /// Lists type 4 items whose GiftTemplate level the player has reached; this table drives
        /// the tool page and main bag hints.
        /// </summary>
        private void updateDataTool()
        {
            this.m_listTool.Clear();
            foreach (KeyValuePair<long, SanguoItem> pair in SanguoPlayer.instance.itemList)
            {
                if (pair.Value.type == 4)
                {
                    GiftTemplate temp = GiftTemplate.getTemplate(pair.Value.sid);
                    if (SanguoPlayer.instance.level >= temp.level)
                    {
                        if (this.m_listTool.ContainsKey(pair.Key))
                        {
                            continue;
                        }
                        ToolHintClass info = new ToolHintClass();
                        this.m_listTool.Add(pair.Key, info);
                    }
                }
            }
        }
}
