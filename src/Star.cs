/*
 * Pairs a reward sid with a condition sid for serialization.
 */
using System;

[Serializable]
public class Star
{
    public int rewardSid;
    public int conditionSid;
}
