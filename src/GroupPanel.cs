/*
 * Animates a two-character selection view. init places both figures side by side at normal scale,
 * moves the equipment and detail panels off screen and shows only the close button. Selecting a
 * figure enlarges it, slides the other off screen and brings in its equipment and details. It also
 * shows its back button and plays an action clip followed by the idle clip. backClicked restores
 * the layout by rerunning init.
 */
using UnityEngine;

public class GroupPanel : MonoBehaviour
{
	
	public GameObject p1;
	public GameObject p2;
	public GameObject equipRoot1;
	public GameObject equipRoot2;
	
	public GameObject back1;
	public GameObject back2;
	public GameObject close;
	
	public Animation anim1;
	public Animation anim2;
	
	public GameObject ps1;
	public GameObject ps2;
	
	public GameObject detail1;
	public GameObject detail2;
	
	// Use this for initialization
	void Start ()
	{
	
	}

    void Awake()
    {
        init();
    }
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void init()
	{
		// Every move lasts 0.5 s, so the figures and panels arrive together.
		LeanTween.moveLocal(p1.gameObject,new Vector3(-180,0,0),0.5f);
		LeanTween.moveLocal(p2.gameObject, new Vector3(180, 0, 0), 0.5f);
		LeanTween.scale(p1.gameObject,new Vector3(1,1,1),0.5f);
		LeanTween.scale(p2.gameObject,new Vector3(1,1,1),0.5f);
		LeanTween.moveLocal(equipRoot1.gameObject,new Vector3(0,-500,0),0.5f);
		LeanTween.moveLocal(equipRoot2.gameObject,new Vector3(0,-500,0),0.5f);
		LeanTween.moveLocal(detail1.gameObject,new Vector3(351,600,0),0.5f);
		LeanTween.moveLocal(detail2.gameObject,new Vector3(351,600,0),0.5f);
		back1.SetActive(false);
		back2.SetActive(false);
		close.SetActive(true);
		ps1.SetActive(false);
		ps2.SetActive(false);
	}
	
	void p1Clicked()
	{
		LeanTween.moveLocal(p1.gameObject,new Vector3(-180,0,0),0.5f);
		LeanTween.scale(p1.gameObject,new Vector3(1.2f,1.2f,1.2f),0.5f);
		LeanTween.moveLocal(p2.gameObject, new Vector3(1000, 0, 0), 0.6f);
		LeanTween.moveLocal(equipRoot1.gameObject,new Vector3(0,-14,0),0.5f);
		LeanTween.moveLocal(detail1.gameObject,new Vector3(351,-37,0),0.5f);
		back1.SetActive(true);
		close.SetActive(false);
		
		
		// The idle clip is queued to start when the action clip finishes.
		anim1.Play("jineng03");
		anim1.PlayQueued("daiji");
		
		// Switching the object off and on re-enables it on every selection, even if it was already
		// active.
		ps1.SetActive(false);
		ps1.SetActive(true);
	}
	
	void p2Clicked()
	{
		LeanTween.moveLocal(p2.gameObject,new Vector3(-180,0,0),0.5f);
		LeanTween.scale(p2.gameObject,new Vector3(1.2f,1.2f,1.2f),0.5f);
		LeanTween.moveLocal(p1.gameObject,new Vector3(-1000,0,0),0.6f);
		LeanTween.moveLocal(equipRoot2.gameObject,new Vector3(0,-14,0),0.5f);
		LeanTween.moveLocal(detail2.gameObject,new Vector3(351,-37,0),0.5f);
		back2.SetActive(true);
		close.SetActive(false);
		
		anim2.Play("gongji_homepage");
		anim2.PlayQueued("daiji");
		
		ps2.SetActive(false);
		ps2.SetActive(true);
		
	}
	
	void backClicked()
	{
		init();
	}
}
