/*
 * Draws a boss's HP as stacked bars. Total HP is split into level/4 + 1 bars, the count of full
 * bars shows as a "*N" label, and the partial bar is a sprite scaled by its fill over a full bar
 * beneath it. init sets the bar size and draws. applyDamage tweens from the shown HP to the new
 * value through setHP, which picks the sprites from hpBarList.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleBossHPPanel : MonoBehaviour {

    public List<UISprite> hpBarList;

    public UILabel countLabel;

    private float hpPerBar;

    private float bossHP;

    static float animBarPerSecond = 2f;

    public void init(MonsterTemplate mt)
    {
        // Example: level 9 gives 9/4 + 1 = 3 bars, so 30000 HP means 10000 per bar.
        int barCount = mt.level / 4 + 1;
        hpPerBar = (float)mt.hp / barCount;
        bossHP = mt.hp;
        setHP(mt.hp);
    }

    public void init(int curhp, int totalhp, int level)
    {
        int barCount = level / 4 + 1;
        hpPerBar = (float)totalhp / barCount;
        bossHP = totalhp;
        setHP(curhp);
    }

    public void applyDamage(float curHP)
    {
        // The tween runs at 2 bars per second: losing 5000 HP at 10000 per bar takes 0.5 / 2 =
        // 0.25 s.
        float duration = Mathf.Abs((bossHP - curHP) / hpPerBar / animBarPerSecond);

        // Cancelling restarts the tween from the HP shown now, because setHP keeps bossHP at the
        // displayed value.
        LeanTween.cancel(gameObject);
        LeanTween.value(gameObject, setHP, bossHP, curHP, duration);
    }

    private void setHP(float hp)
    {
        bossHP = hp;

        // Example: 25000 HP at 10000 per bar gives 2 whole bars and a fill of 0.5 on the next bar.
        int barCount = (int)(hp / hpPerBar);
        float currentBarThreshold = (hp - barCount * hpPerBar) / hpPerBar;
        // An exact multiple gives a fill of 0; the branches below then show it as one fewer whole
        // bar plus a full top bar.
        if (currentBarThreshold <= 0)
        {
            currentBarThreshold = 0;
        }

        UISprite sprite = null;
        UISprite lastSprite = null;

        if (barCount == 0)
        {
            if (currentBarThreshold <= 0)
            {
                sprite = hpBarList[0];
                lastSprite = null;
                currentBarThreshold = 0;
            }
            else
            {
                sprite = hpBarList[0];
                lastSprite = null;
            }
            countLabel.gameObject.SetActive(false);
        }
        else if (barCount == 1)
        {
            // Exactly one bar's worth of HP shows as a single full bar with no label.
            if (currentBarThreshold <= 0)
            {
                sprite = hpBarList[0];
                lastSprite = null;
                countLabel.gameObject.SetActive(false);
                currentBarThreshold = 1f;
            }
            else
            {
                countLabel.gameObject.SetActive(true);
                countLabel.text = "*" + 1;
                sprite = hpBarList[1];
                lastSprite = hpBarList[0];
            }

        }
        else if (barCount == 2)
        {
            countLabel.gameObject.SetActive(true);
            countLabel.text = "*" + 2;
            if (currentBarThreshold <= 0)
            {

                sprite = hpBarList[1];
                lastSprite = hpBarList[0];
                currentBarThreshold = 1f;
            }
            else
            {
                sprite = hpBarList[2];
                lastSprite = hpBarList[1];
            }

        }
        else
        {
            countLabel.gameObject.SetActive(true);
            countLabel.text = "*" + barCount;
            // From 3 bars up, colours cycle through hpBarList[1..Count-1]. Example: with Count 5
            // the cycle is 4, and barCount 5 with a partial bar gives c = 6 % 4 = 2, so sprite 3
            // shows over sprite 2.
            int barTypeCycleCount = hpBarList.Count - 1;

            if (currentBarThreshold <= 0)
            {
                int c = barCount % (barTypeCycleCount);
                sprite = hpBarList[c + 1];
                lastSprite = hpBarList[c];
                currentBarThreshold = 1f;
            }
            else
            {
                int c = (barCount + 1) % barTypeCycleCount;
                sprite = hpBarList[c + 1];
                lastSprite = hpBarList[c];
            }
        }

        // Every bar is hidden first; only the chosen one or two are shown again.
        for (int i = 0; i < hpBarList.Count; i++)
        {
            hpBarList[i].gameObject.SetActive(false);
        }

        if (lastSprite == null)
        {
        }
        else
        {
            lastSprite.gameObject.SetActive(true);
            // The back bar is always full width, and its negative x scale mirrors it the same way
            // as the front bar.
            lastSprite.transform.localScale = new Vector3(-1, 1, 1);
        }
        sprite.gameObject.SetActive(true);
        // The front bar's width is its fill fraction, mirrored on x.
        sprite.transform.localScale = new Vector3(-currentBarThreshold, 1, 1);

        if (sprite != null)
        {
            // Depth 14 over 13 draws the partial bar on top of the full bar behind it.
            sprite.depth = 14;
        }

        if (lastSprite != null)
        {
            lastSprite.depth = 13;
        }
    }
}
