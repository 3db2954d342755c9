/*
 * Plays a power-change banner. UI_wildrage sweeps across a bar while the panel clip offset slides
 * over the same time. The shown number then counts from the starting power to the new total, and
 * the banner hides itself. ShowPowerUpEffect resets the widgets and starts ShowEffect;
 * offsetCallBack is the per-step callback of the LeanTween value tween.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Obj power effect.战力提升特殊效果
/// </summary>
public class objPowerEffect : MonoBehaviour {

    public static objPowerEffect instance = null;

    private UIPanel thisPanel = null;
    private UILabel LabelPower = null;
    private UISprite SpriteDb = null;
    private GameObject UI_wildrage = null;
    private int upToWidth = 0;
    private bool isCalcuLate = false;
    private int NumShowNow = 0;
    private float effectMoveDu = 1.0f;
    private int NumUpOffset = 100;
    private void Awake()
    {
        instance = this;
        gameObject.transform.localPosition = new Vector3(5000f, 5000f, 0f);
    }
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    /// <summary>
    /// Shows the power up effect.
    /// 调用提升效果
    /// </summary>
    /// <param name="powerYet">Power yet.提升后的目标战斗力</param>
    /// <param name="upNum">Up number.提升或降低了多少战力</param>
    public void ShowPowerUpEffect(int powerYet,int upNum)
    {
        // A zero change plays nothing; it would also make ShowEffect's step calculation divide by
        // zero.
        if (upNum == 0)
        {
            return;
        }
        // Stopping running coroutines lets a new call replace an animation in progress instead of
        // two loops counting on the same label.
        StopAllCoroutines();
        UI_wildrage = SanguoPlayer.getObjByName(this.gameObject, "UI_wildrage");
        UI_wildrage.transform.localPosition = new Vector3(-546f, 0f, 0f);
        //当前窗口置于中央顶部 
        this.gameObject.transform.localPosition = new Vector3(0f, 145f, 0f);
        //全新格式化数据 
        this.isCalcuLate = false;
        thisPanel = this.gameObject.GetComponent<UIPanel>();
        LabelPower = SanguoPlayer.getObjByName(this.gameObject, "LabelPower").GetComponent<UILabel>();
        SpriteDb = SanguoPlayer.getObjByName(this.gameObject, "SpriteDb").GetComponent<UISprite>();
        // The clip offset starts at -415, and offsetCallBack moves it to -415 plus the bar width
        // as the tween runs from 0 to 1.
        thisPanel.clipOffset = new Vector2(-415f, 0f);
        upToWidth = SpriteDb.width;
        // The label starts at powerYet and the count ends at powerYet + upNum, so powerYet is the
        // value before the change.
        LabelPower.text = powerYet.ToString(); 
        StartCoroutine(ShowEffect(powerYet, upNum));
        
    }

    private IEnumerator ShowEffect(int powerYet, int upNum)
    {
        this.NumShowNow = powerYet;
        UI_wildrage.SetActive(true);
        //标致移动.枪尖的光波移动
        LeanTween.moveLocal(UI_wildrage, new UnityEngine.Vector3(-529f + SpriteDb.width, 0f, 0f), effectMoveDu);
         //红色底色渐变
        LeanTween.value(this.gameObject, new System.Action<float>(this.offsetCallBack), 0f, 1f, effectMoveDu);
        
        yield return new WaitForSeconds(effectMoveDu); 
        UI_wildrage.SetActive(false);
        //数字变化
        int changNum = NumUpOffset < Math.Abs(upNum) ? (upNum / NumUpOffset) : (Math.Abs(upNum) / upNum);
        //判断是提高战力
        if (upNum > 0)
        {
            // The step is upNum / 100 when the change exceeds 100 in size, else 1 with upNum's
            // sign, so large changes take about 100 ticks of 0.01 s. Example: upNum 350 gives step
            // 3; after 117 steps the value passes the total by 1, and the assignment after the
            // loop corrects it.
            while (this.NumShowNow < (powerYet + upNum))
            {
                this.NumShowNow += changNum;
                LabelPower.text = NumShowNow.ToString();
                yield return new WaitForSeconds(0.01f);
            }
            NumShowNow = powerYet + upNum;
            LabelPower.text = NumShowNow.ToString();
            yield return new WaitForSeconds(0.5f);
            OnClickBack();
        }
        else
        {
            // Mirror of the rising case with a negative step; for example, upNum -40 gives step
            // -1.
            while (this.NumShowNow > (powerYet + upNum))
            {
                this.NumShowNow += changNum;
                LabelPower.text = NumShowNow.ToString();
                yield return new WaitForSeconds(0.01f);
            }
            NumShowNow = powerYet + upNum;
            LabelPower.text = NumShowNow.ToString();
            yield return new WaitForSeconds(0.5f);
            OnClickBack();
        }
        
        
    }
    /// <summary>
    /// 回调函数。配色渐变
    /// </summary>
    /// <param name="a">The alpha component.</param>
    public void offsetCallBack(float a)
    {
        if (thisPanel != null)
        {
            // a runs from 0 to 1 over effectMoveDu seconds; at a = 0.5 with a 200-wide bar the
            // offset is -315.
            thisPanel.clipOffset = new Vector2(-415f + SpriteDb.width * a, 0f);
        }
    }
    /// <summary>
    /// Inits the widget.
    /// </summary>
    public void initWidget()
    {
        gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
    }
    /// <summary>
    /// Ons the click back.
    /// </summary>
    public void OnClickBack()
    {
        // Stops the counting coroutine so it cannot write the label after the banner is hidden.
        StopAllCoroutines();
        gameObject.transform.localPosition = new Vector3(5000f, 5000f, 0f);
    }
}
