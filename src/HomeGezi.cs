using UnityEngine;

/// <summary>
/// One bird of the home scene. It sits at its starting place until fly() sends it off along
/// flyOffset; init() puts it back. Only birds with flyWhenCharacterComein are moved by
/// HomeGeziManager.
/// </summary>
public class HomeGezi : MonoBehaviour
{
	public bool flyWhenCharacterComein = true;
	public Vector3 flyOffset = new Vector3(0, 8, 12);
	public float flyTime = 2f;

	private Vector3 startPos;
	private Quaternion startRot;
	private Animation anim;

	void Awake()
	{
		startPos = transform.localPosition;
		startRot = transform.localRotation;
		anim = GetComponent<Animation>();
	}

	public void init()
	{
		LeanTween.cancel(gameObject);
		transform.localPosition = startPos;
		transform.localRotation = startRot;
		gameObject.SetActive(true);
		if (anim != null && anim["idle"] != null)
		{
			anim.Play("idle");
		}
	}

	public void fly()
	{
		LeanTween.cancel(gameObject);
		if (anim != null && anim["fly"] != null)
		{
			anim.Play("fly");
		}
		// The bird leaves the view and is hidden when it arrives; init brings it back.
		LeanTween.moveLocal(gameObject, startPos + flyOffset, flyTime).setOnComplete(flyFinished);
	}

	private void flyFinished()
	{
		gameObject.SetActive(false);
	}
}
