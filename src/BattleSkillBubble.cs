/*
 * Skill name bubble. show slides the label and background in from opposite sides over 0.15 s. At
 * 0.75 s they start sliding out with a 0.35 s fade, and at 1 s destruction is scheduled 0.1 s
 * later. The object therefore goes at 1.1 s, just as the fade ends. OnDestroy tells the dialog
 * panel that the bubble is finished.
 */
using UnityEngine;

public class BattleSkillBubble : MonoBehaviour
{
    public GameObject anchor;
    public UILabel contentLabel;
    public GameObject background;

    public void setDialog(GameObject _anchor, string text)
    {
        anchor = _anchor;
        contentLabel.text = text;
    }

    void OnDestroy()
    {
        Field.instance.dialogPanel.currentSkillBubbleFinished();
    }

    void Update()
    {
        // While an anchor is set, the bubble is held at a fixed local offset of 260 up; the
        // anchor's own position is not read.
        if (anchor != null)
        {
            transform.localPosition = new Vector3(0, 260, 0);
        }
    }

    public void show()
    {
        contentLabel.transform.localPosition = new Vector3(500, 0, 0);
        background.transform.localPosition = new Vector3(-500, 0, 0);

        LeanTween.moveLocal(contentLabel.gameObject, new Vector3(0, 0, 0), 0.15f);
        LeanTween.moveLocal(background.gameObject, new Vector3(0, 0, 0), 0.15f);

        LeanTween.delayedCall(gameObject, 0.75f, moveOut);

        LeanTween.delayedCall(gameObject, 1f, hide);
    }

    void moveOut()
    {
        LeanTween.moveLocal(contentLabel.gameObject, new Vector3(-500, 0, 0), 0.35f);
        LeanTween.moveLocal(background.gameObject, new Vector3(500, 0, 0), 0.35f);

        LeanTween.value(background, uiAlpha, 1f, 0f, 0.35f);
    }

    void uiAlpha(float a)
    {
        background.GetComponent<UISprite>().color = new Color(1, 1, 1, a);
        contentLabel.color = new Color(contentLabel.color.r, contentLabel.color.g, contentLabel.color.b, a);
    }

    public void hide()
    {
        Object.Destroy(gameObject, 0.1f);
    }
}
