/*
 * Hides its game object on Awake and registers it with FunctionHintComn under m_fht unless
 * isAutoAddDict is off; OnDestroy always unregisters it.
 */
using UnityEngine;

public class FunctionHintPrefab : MonoBehaviour 
{
	public FunctionHintComn.FunctionHintType m_fht;
	public bool isAutoAddDict = true;

	void OnDestroy () 
	{
		FunctionHintComn.getInstance.delDict(m_fht, this.gameObject);
	}

	void Awake() 
	{
		gameObject.SetActive(false);
		if (isAutoAddDict) {
			AddDict();
		}
	}

	public void AddDict()
	{
		FunctionHintComn.getInstance.addDict(m_fht, this.gameObject);
	}
}
