/*
 * Shows a list of notification strings one after another, holding each for about 1.7 s, then
 * closes its dialog. ShowXialaUI removes duplicates that differ only in case and starts showAni.
 * showAni reschedules itself after each item until curIndex passes the end, and then hideView
 * runs. SanguoHome.isxialaShowing is set while items play and cleared in hideView.
 */
using UnityEngine;

public class UIxiala : MonoBehaviour {
	private GameObject labelTitle;
    private string[] strs;
    private int curIndex;
    private GameObject bgImg;
    /// <summary>
    /// Type 1 slides the whole panel between these two local positions, which are 86 units apart
    /// vertically.
    /// </summary>
    private Vector3 Po_show = new Vector3(41, 324, 0);
    private Vector3 Po_hide = new Vector3(41, 410, 0);
    
    private float Move_duration = 0.1f;
    
    private float initY;
    
    private int ShowType=2;

	// Use this for initialization
	void Start () {
       
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
    public void ShowXialaUI(string[] instrs)
    {
        strs = filterList(instrs);
        curIndex = 0;

        showAni();
    }
	
	/// <summary>
	/// Keeps the first spelling of each string, comparing lower-cased text, and keeps the order:
	/// ["Ab", "aB", "c"] becomes ["Ab", "c"].
	/// </summary>
	private string[] filterList(string[] instrs){
		System.Collections.Generic.List<string> tempList = new System.Collections.Generic.List<string>();
		for (int i = 0; i<instrs.Length; i++){	
			string lowered = instrs[i].ToLower();
			if(tempList.FindIndex(s => s.ToLower() == lowered) == -1){
				tempList.Add(instrs[i]);	
			}
		}
		return tempList.ToArray();
    }
    
    
    /// <summary>
    /// Calling with no argument uses type 1; each delayed call passes on the type of the item
    /// it follows, so later items keep the type passed in.
    /// </summary>
    public void showAni(int _type=1)
    {
        ShowType = _type;
	    if (_type == 1)
        {
          
            if (curIndex < strs.Length)
            {
                // Clears earlier tweens and any pending delayed call on the panel before starting
                // this item.
                LeanTween.cancel(this.gameObject);
                
                SanguoHome.isxialaShowing = true;
                this.gameObject.transform.localPosition = Po_hide;
                
                
                labelTitle = SanguoPlayer.getObjByName(this.gameObject, "labelTitle");
                labelTitle.GetComponent<UILabel>().text = strs[curIndex];
                
                // The slide in takes 0.1 s and the slide out starts 1.7 s later. The next item is
                // scheduled for when the slide out ends, at 1.8 s.
                LeanTween.moveLocal(this.gameObject, Po_show, Move_duration);
                LeanTween.moveLocal(this.gameObject, Po_hide, Move_duration).setDelay(1.7f);
                
                
                curIndex++;
                
                LeanTween.delayedCall(this.gameObject, 1.7f + Move_duration, () => showAni());
                
            }else
            {
                
                hideView();
                
            }
        }else
        {
		
            if (curIndex < strs.Length)
            {
               
                SanguoHome.isxialaShowing = true;


                labelTitle = SanguoPlayer.getObjByName(this.gameObject, "labelTitle");
                // Type 2 leaves the panel in place and hides the background sprite. The label
                // rises 50 units while its alpha fades in over 0.2 s, fades out after 1.7 s, and
                // the next item comes at 1.9 s.
                labelTitle.gameObject.transform.localPosition = new Vector3(0,initY,0);
                labelTitle.GetComponent<UILabel>().text = strs[curIndex];
                
                bgImg = SanguoPlayer.getObjByName(this.gameObject, "Sprite");
                bgImg.SetActive(false);

                LeanTween.moveLocal(labelTitle.gameObject, new Vector3(0,initY+50,0), 0.2f);

                LeanTween.value(labelTitle.gameObject, labelShow, 0, 1, 0.2f );
                
                LeanTween.value(labelTitle.gameObject, labelShow, 1, 0, 0.2f ).setDelay(1.7f);
                
                
                LeanTween.delayedCall(this.gameObject, 1.7f+0.2f, () => showAni(2));
                
               
            
                curIndex++;
                
            }else
            {
                
                hideView();
                
            }
        }
        
        
        
    }
    
    private void labelShow(float a)
    {
        labelTitle.GetComponent<UILabel>().alpha = a;
    }
    
    private void hideView()
    {
	    // Cancels tweens on the object that the current ShowType animates: the panel for type 1,
	    // the label for type 2.
	    if (ShowType == 1)
        {
        	LeanTween.cancel(this.gameObject);
         
        }else
        {
			LeanTween.cancel(labelTitle.gameObject);
            
        }
        SanguoHome.isxialaShowing = false;
        
        UIDialogManager.getInstance().CloseXialaUI();
    }
	
	void OnDestroy()
	{
		// Also clears isxialaShowing and closes the dialog when this object is destroyed.
		hideView();
	}
}
