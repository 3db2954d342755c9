/*
 * Shows one task row and animates it. initWidget stores the task and click callback, then updateUI
 * picks the background sprite and text by task type: waiting and finished tasks get one label per
 * character of a localized string, executing tasks get the template description. onEnter and
 * onExit scale the row in or out and report through TaskWidget.instance, which counts rows. An
 * animated enter also starts a loop: anim1 to anim4 pulse the scale twice, anim5 schedules a rise
 * and fall per character, and after the last one anim7 waits 2 s and restarts anim1.
 */
using UnityEngine;
using System.Collections;

public class TaskPrefab : MonoBehaviour {

    public UISprite taskBg;
    public UILabel descLabel;
    public GameObject tishiLabel;
    public GameObject tishiNode;
    SanguoTask m_task;
    ArrayList tishiArray = new ArrayList();

    Callback<SanguoTask> m_callBack;

    /// <summary>
    /// Duration of each of the four scale steps in anim1 to anim4.
    /// </summary>
    float tttt = 0.2f;
    /// <summary>
    /// Rise height and half-duration of each character's bounce.
    /// </summary>
    float animy = 20;
    float animt = 0.1f;

    /// <summary>
    /// Separate counters for the rise and fall callbacks; the rises start at increasing delays and
    /// all take animt, so both counters walk the characters in order.
    /// </summary>
    int animObjIndex1;
    int animObjIndex2;

    /// <summary>
    /// Duration of the enter and exit scale tweens.
    /// </summary>
    float animTime = 0.2f;

	void Awake () {
	}

    public void initWidget(SanguoTask task, Callback<SanguoTask> call)
    {
        m_task = task;
        m_callBack = call;
        updateUI();
    }

    public void updateUI()
    {
		// Chinese-language settings use 30-unit character spacing and font size 32; all others use
		// 16 and 20.
		Vector2 size = new Vector2(30F,32F);
		int fnt = 32;
		if(SanguoPlayer.getPlayerLanguageType == PLAYER_LANGUAGE_TYPE.PLT_ZH_CN || SanguoPlayer.getPlayerLanguageType == PLAYER_LANGUAGE_TYPE.PLT_TAIWAN){
			size = new Vector2(30F,32F);
			fnt = 32;
		}else{
			size = new Vector2(16,32F);
			fnt = 20;
		}
        if (m_task.type == TaskEnumType.TET_Wait)
        {
            taskBg.spriteName = "renwutanchu";
			taskBg.gameObject.GetComponent<UIButton>().normalSprite = "renwutanchu";
            descLabel.gameObject.SetActive(false);
            string str = LocalizationLoader.getNS(40028);
            tishiArray.Clear();
            // Labels are centered on tishiNode at x = (k - (n - 1) / 2) * size.x, so four
            // characters at spacing 30 sit at -45, -15, 15 and 45.
            for (int k = 0; k < str.Length; k++)
            {
                GameObject x;
                x = GameObject.Instantiate(tishiLabel) as GameObject;
                x.transform.parent = tishiNode.transform;
				x.transform.localPosition = new Vector3((k-(str.Length-1)/2f)*size.x, 0);
                x.transform.localScale = new Vector3(1, 1, 1);
                x.SetActive(true);
                UILabel label = x.GetComponent<UILabel>();
                label.text = str[k].ToString();
				label.fontSize = fnt;
                tishiArray.Add(x);
            }
        }
        else if (m_task.type == TaskEnumType.TET_Execute)
        {
            taskBg.spriteName = "renwutanchu";
			taskBg.gameObject.GetComponent<UIButton>().normalSprite = "renwutanchu";
            descLabel.gameObject.SetActive(true);

            TaskTemplate tempTask = TaskTemplate.getTaskTemplate(m_task.sid);
            string[] descs = LocalizationLoader.getNS(int.Parse(tempTask.description)).Split('#');
            string talkStr = descs[0];
            for (int i = 1; i < descs.Length; i++)
            {
                talkStr += "\n" + descs[i];
            }
            descLabel.text = talkStr;
        }
        else 
        {
            taskBg.spriteName = "renwutanchu2";
			taskBg.gameObject.GetComponent<UIButton>().normalSprite = "renwutanchu2";
            descLabel.gameObject.SetActive(false);
            string str = LocalizationLoader.getNS(40029);
            tishiArray.Clear(); 
            for (int k = 0; k < str.Length; k++)
            {
                GameObject x;
                x = GameObject.Instantiate(tishiLabel) as GameObject;
                x.transform.parent = tishiNode.transform;
				x.transform.localPosition = new Vector3((k-(str.Length-1)/2f)*size.x, 0);
                x.transform.localScale = new Vector3(1, 1, 1);
                x.SetActive(true);
                UILabel label = x.GetComponent<UILabel>();
                label.text = str[k].ToString();
				label.fontSize = fnt;
                tishiArray.Add(x);
            }

        }
        // Toggling the active state makes Unity run OnDisable and OnEnable on the row and its
        // children.
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    void anim1()
    {
       LeanTween.scale(gameObject, new Vector3(1.1f,1.1f,1.1f), tttt).setOnComplete(anim2);
    }
    void anim2()
    {
        LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), tttt).setOnComplete(anim3);
    }
    void anim3()
    {
        LeanTween.scale(gameObject, new Vector3(1.1f, 1.1f, 1.1f),tttt).setOnComplete(anim4);
    }
    void anim4()
    {
        LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f),tttt).setOnComplete(anim5);
    }

    void anim5()
    {
        // Character i starts its bounce 0.1 * i seconds after anim5, e.g. 0, 0.1 and 0.2 s for
        // three characters.
        float time = 0.1f;
        animObjIndex1 = 0;
        animObjIndex2 = 0;
        for (int i = 0; i < tishiArray.Count; i++)
        {
            GameObject x = (GameObject)tishiArray[i];
            LeanTween.delayedCall(x, time*i, anim6);
        }

    }

    void anim6()
    {
        GameObject x = (GameObject)tishiArray[animObjIndex1];
        animObjIndex1++;
        LeanTween.moveLocal(x, new Vector3(x.transform.localPosition.x, x.transform.localPosition.y + animy, x.transform.localPosition.z) , animt).setOnComplete(anim7);
    }
    void anim7()
    {
        GameObject x = (GameObject)tishiArray[animObjIndex2];
        animObjIndex2++;
        // The fall targets the current position minus animy, which is the starting point once the
        // rise has completed.
        LeanTween.moveLocal(x, new Vector3(x.transform.localPosition.x, x.transform.localPosition.y - animy, x.transform.localPosition.z), animt);
        // Once the last fall has started, the loop waits 2 s and begins the scale pulse again.
        if (animObjIndex2 >= tishiArray.Count)
        {
            LeanTween.delayedCall(gameObject, 2, anim1);
        }
    }



    public void onEnter(bool b)
    {
        // Without animation the row is shown and reported at once, and the pulse loop does not
        // start.
        if (!b)
        {
            gameObject.SetActive(true);
            finideEnter();
        }
        else
        {
            gameObject.transform.localScale = Vector3.zero;
		    LeanTween.scale(gameObject, Vector3.one, animTime);
            LeanTween.delayedCall(animTime, finideEnter);
            // Re-enables the collider that OnTaskClicked turns off.
            gameObject.GetComponent<BoxCollider>().enabled = true;
            anim1();
        }

    }
    public void onExit(bool b)
    {
        if (!b)
        {
            gameObject.SetActive(false);
            finideExit();
        }
        else
        {
            // The animated exit scales to zero and reports after animTime; the object stays
            // active.
            gameObject.transform.localScale =  Vector3.one;
            LeanTween.scale(gameObject, Vector3.zero, animTime);
            LeanTween.delayedCall(animTime, finideExit);
        }
       
    }

    /// <summary>
    /// Each row reports once, so TaskWidget's counter reaches zero after the last row.
    /// </summary>
    public void finideEnter()
    {
        TaskWidget.instance.finideEnter();
    }

    public void finideExit()
    {
        TaskWidget.instance.finideExit();
    }

    public void OnTaskClicked()
    {
        if (m_callBack != null)
        {
            // The collider stays off until the next animated enter, so the row cannot fire twice;
            // with no callback a click does nothing.
            gameObject.GetComponent<BoxCollider>().enabled = false;
            m_callBack(m_task);
        }
    }
}
