/*
 * Queued card entry: hero, skill and type, cached by BattleCardGenerator.
 */
using UnityEngine;

public class BattleCardData
{
    public Character hero;
    public Skill skill;
    public BattleCardType type;
}
