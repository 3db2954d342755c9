/*
 * Shows a caption with an enter and an exit action. initWidget sets the text and callbacks and
 * moves the panel to its parent's origin. Either button runs its callback, if there is one, then
 * moves the panel away to (6000, 6000).
 */
using UnityEngine;

public class CaptionPanel : MonoBehaviour
{
    public UILabel label;

    private Callback call1, call2;

    public void initWidget(string text,Callback cal)
    {
        label.text = text;
        call1 = cal;
        // Cleared so an exit callback from an earlier call does not run.
        call2 = null;

        this.gameObject.transform.localPosition = new Vector3(0, 0, 0);
    }

    public void initWidget(string text, Callback cal1,Callback cal2)
    {
        label.text = text;
        call1 = cal1;
        call2 = cal2;
        this.gameObject.transform.localPosition = new Vector3(0, 0, 0);
    }


    public void OnEnterClicked()
    {
		if(call1 != null)
        {
            call1();
        }
        movePoint();

    }

    public void OnExitClicked()
    {
       
        if(call2 != null)
        {
            call2();
        }
        movePoint();
    }

    private void movePoint()
    {
        this.gameObject.transform.localPosition = new Vector3(6000, 6000, 0);
    }

}
