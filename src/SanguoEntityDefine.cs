/*
 * Simple flag holders, one per item category, recording which hint kinds such as red dots and
 * highlights apply; every field is public and starts false or zero.
 */
using UnityEngine;

public class HeroHintClass
{//英雄相关的红点，高亮，小红点种类
    public bool isWake = false;//是否有突破英雄
    public bool isStar = false;//是否有进阶神兵
    public bool isLevel = false;//是否有可升级英雄
    public bool isSkill = false;//是否有可升级技能
    public bool isDress = false;//是否有可更换的幻装
    public bool isEquipUp = false;//是否有可升级英雄装备
}
public class EquipHintClass//英雄背包装备相关的红点，高亮，小红点种类
{
}
public class CapHintClass//神器相关的红点，高亮，小红点种类
{
    public long capId = 0;
}
public class HeroFHintClass //碎片相关的红点，高亮，小红点种类
{
    public bool isComp;
}

public class EquipFHintClass//碎片
{
    public bool isComp;
}
public class ToolHintClass//道具相关的红点，高亮，小红点种类
{
    public bool isUse = false;
}
public class GemHintClass//宝石相关的红点，高亮，小红点种类
{
    public bool isUse = false;
}
