/*
 * Shows the first star sprites: 2 shows slots 0 and 1, zero or less hides all, and values beyond
 * the array length show all.
 */
using UnityEngine;

public class StarShowWidget : MonoBehaviour {
    public UISprite[] starSprite = new UISprite[3];

    public void initWidget(int star)
    {
        for (int i = 0; i < starSprite.Length; i++)
        {
            if (i < star)
            {
                starSprite[i].gameObject.SetActive(true);
            }
            else
            {
                starSprite[i].gameObject.SetActive(false);
            }

        }
    }
}
