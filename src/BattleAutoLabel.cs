/*
 * Bounces a row of labels in turn, forever, each label showing one character of a localized
 * string. Start sets the spacing and label count by language type, places the labels and fills
 * their text. jumpALabel and jumpFinished then chain one 0.2 s hop after another.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleAutoLabel : MonoBehaviour {

    public List<UILabel> labels;

    private int currentLabelIndex = 0;

    private int showCount;

	void Start () {
        int spacing = 60;

        showCount = 6;

        int type = SanguoPlayer.getPlayerLanguageType;

        // Language types 2 and 3 use a compact row of 14 labels, 30 apart, instead of 6 labels 60
        // apart.
        if (type == 2 || type == 3)
        {
            //紧凑型
            spacing = 30;
            showCount = 14;
        }

        for (int i = 0; i < labels.Count; i++)
        {
            if (i < showCount)
            {
                labels[i].gameObject.SetActive(true);
            }
            else
            {
                labels[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < showCount; i++)
        {
            labels[i].transform.localPosition = new Vector3(i * spacing, 0, 0);
            // Label i shows character i of localized string 50025, so that string must have at
            // least showCount characters.
            labels[i].text = LocalizationLoader.getNS(50025)[i].ToString();
        }

        jumpALabel();
	}

    private void jumpALabel()
    {
        UILabel jumpLabel = labels[currentLabelIndex];

        // y is reset to 0 so every hop starts from the baseline.
        jumpLabel.transform.localPosition = new Vector3(jumpLabel.transform.localPosition.x, 0, 0);

        LeanTween.moveLocal(jumpLabel.gameObject, jumpLabel.transform.localPosition + new Vector3(0, 30, 0), 0.1f);
        LeanTween.moveLocal(jumpLabel.gameObject, jumpLabel.transform.localPosition, 0.1f).setDelay(0.1f);
        LeanTween.delayedCall(gameObject, 0.2f, jumpFinished);
    }

    private void jumpFinished()
    {
        // Wraps around: with 6 labels, index 5 goes back to 0.
        currentLabelIndex = (currentLabelIndex + 1) % showCount;
        jumpALabel();
    }
}
