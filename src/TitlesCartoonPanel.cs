/*
 * Plays an intro sequence of the pictures in ptTexture. Every picture starts transparent. Each
 * step fades the previous picture out over 0.6 s and then the next one in over 0.6 s using
 * LeanTween, and once a picture is fully shown the next step is scheduled 2 s later.
 * OnBackClicked, called by a tap or by that timer, advances unless a fade is running. After the
 * last picture it hides the panel, sets up a demo battle and loads LoadScene.
 */
using UnityEngine;

public class TitlesCartoonPanel : MonoBehaviour
{
	public static TitlesCartoonPanel instance = null;
	public UITexture[] ptTexture;
	
	private int m_index = 0;
	private bool isWait = false;
	private float waitTime = 0.0f;
	/// <summary>
	/// Sets the 1.5 s window after initWidget during which further initWidget calls are ignored.
	/// </summary>
	private float maxWaitTime = 1.5f;
	
	private bool isAnim = false;
	private UITexture showText = null;
	private UITexture hideText = null;

	void Awake ()
	{	
		instance = this;
	}

	// Use this for initialization
	void Start () 
	{
		isWait = false;
		initWidget ();
	}
	// Update is called once per frame
	void Update () {
		if (isWait) {
			waitTime += Time.deltaTime;
			if(waitTime >= maxWaitTime) {
				isWait = false;
			}
		}
	}
	public bool initWidget()
	{
		// A repeated call within maxWaitTime returns without restarting the sequence.
		if(isWait)
		{
			return true;
		}
		isWait = true;
		waitTime = 0f;

		GuideManage.getInstance.isGuideBegin = true;
		base.gameObject.transform.localPosition = new Vector3 (0, 0, -1000);
		updateUI ();

		return true;
	}
	public void updateUI()
	{
		isAnim = false;
		showText = null;
		hideText = null;

		m_index = 0;
		for (int i = 0; i < ptTexture.Length; i++) {
			// Sets alpha to zero but keeps the RGB of each picture.
			ptTexture[i].color = new Color(ptTexture[i].color.r, ptTexture[i].color.g, ptTexture[i].color.b, 0f);
		}

		updateAnimation();
	}
	private void updateAnimation()
	{
		if (m_index < ptTexture.Length) 
		{
			// At index 0 there is nothing to hide, so hideGameObject(null) goes straight to fading
			// in the first picture.
			if(m_index > 0)
			{
				hideGameObject(ptTexture[m_index - 1]);
			}
			else
			{
				hideGameObject(null);
			}
		} 
	}
	private void showGameObject(UITexture text)
	{
		if (text != null) {
			isAnim = true;
			float time = 0.6f;

			showText = text;

			LeanTween.value (gameObject, new System.Action<float> (showValueCall), 0.0f, 1.0f, time);
			LeanTween.delayedCall (gameObject, time, new System.Action(showDelayedCall));
		} 
		else {
			showDelayedCall();
		}
	}
	private void hideGameObject(UITexture text)
	{
		if (text != null) {
			isAnim = true;
			float time = 0.6f;

			hideText = text;

			LeanTween.value (gameObject, new System.Action<float> (hideValueCall), 1.0f, 0.0f, time);
			LeanTween.delayedCall (gameObject, time, new System.Action(hideDelayedCall));
		} 
		else {
			hideDelayedCall();
		}
	}
	private void showValueCall(float d)
	{
		if (showText != null) {
			showText.color = new Color(showText.color.r, showText.color.g, showText.color.b, d);
		}
	}
	private void hideValueCall(float d)
	{
		if (hideText != null) {
			hideText.color = new Color(hideText.color.r, hideText.color.g, hideText.color.b, d);
		}
	}
	private void showDelayedCall()
	{
		if (showText != null) {
			showText.color = new Color(showText.color.r, showText.color.g, showText.color.b, 1f);
		}

		isAnim = false;
		showText = null;

		m_index ++;
		if (m_index < ptTexture.Length) {
			// The timer is set only while pictures remain. After the last picture, m_index equals
			// Length and only a tap ends the sequence.
			LeanTween.delayedCall (gameObject, 2f, new System.Action(OnBackClicked));
		}

	}
	private void hideDelayedCall()
	{
		if (hideText != null) {
			// Keeps the RGB and sets zero alpha, so this picture's tint survives if it is
			// shown again later.
			hideText.color = new Color(hideText.color.r, hideText.color.g, hideText.color.b, 0f);
		}

		isAnim = false;
		hideText = null;

		// m_index is already past the previous picture here, so this fades in the next one.
		showGameObject (ptTexture [m_index]);
	}
  	
	public void OnBackClicked()
	{
		// A tap during a fade is ignored, so a running tween cannot be skipped halfway.
		if (isAnim) {
			return;
		}
		if(m_index < ptTexture.Length) {
			// Cancels the pending 2 s timer, so a manual tap does not cause a second advance
			// later.
			LeanTween.cancel(gameObject);
			updateAnimation();
		} else {
			base.gameObject.transform.localPosition = new Vector3 (5000f, 5000f, 0);

			// Sets up the demo battle and stage 100 before the loading scene is entered.
			Field.battleInfo = BattleInfo.createYANSHIZHANDOU();
			LoadSceneData.loadSceneName = "sanguofx";
			LoadScene.setNoteTypeAndStageID (NoteType.Type_stage, 100);
			Application.LoadLevel ("LoadScene");
		}
	}
}
