/*
 * Wraps one list of ints, getStarAward, which each instance creates empty.
 */
using System.Collections.Generic;

public class SanguoMapAward
{
    public List<int> getStarAward = new List<int>();
}
