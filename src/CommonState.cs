/*
 * Gives each panel family a last-in-first-out stack of states. push appends to an ArrayList, pop
 * removes and returns the last entry, and top returns it without removing it. TopWidgetState,
 * BagPanelState and HeroFunctionState each expose one shared static instance with its own list.
 */
using UnityEngine;
using System.Collections;

public abstract class CommonState
{
    protected ArrayList stateList = new ArrayList();
    protected CommonState()
    {
    }
    public void push(CommonState newState)
    {
        stateList.Add(newState);
    }
    public CommonState pop()
    {
        // On an empty list this only logs the error and carries on, so the index -1 access below
        // throws.
        if (stateList.Count <= 0)
        {
            Debug.LogError("状态队列为空");
        }
        CommonState result = (CommonState)stateList[stateList.Count - 1];
        stateList.RemoveAt(stateList.Count - 1);
        return result;
    }
    public CommonState top()
    {
        if (stateList.Count <= 0)
        {
            Debug.LogError("状态队列为空");
        }
        return (CommonState)stateList[stateList.Count - 1];
    }
}

public class TopWidgetState : CommonState
{

    TopWidgetState()
    {
        // Replaces the list the base field initializer already created; each subclass instance
        // still gets its own list.
        stateList = new ArrayList();
    }
    public static TopWidgetState instance = new TopWidgetState();
}

public class BagPanelState : CommonState
{
    BagPanelState()
    {
        stateList = new ArrayList();
    }
    public static BagPanelState instance = new BagPanelState();
}

public class HeroFunctionState : CommonState
{
    HeroFunctionState()
    {
        stateList = new ArrayList();
    }
    public static HeroFunctionState instance = new HeroFunctionState();
}
