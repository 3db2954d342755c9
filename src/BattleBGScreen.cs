using UnityEngine;

//战斗开始结束幕布
public class BattleBGScreen : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Sets the shader property _PureColor on this object's material.
    /// </summary>
    public void setColor(Color c)
    {
        renderer.material.SetColor("_PureColor", c);
    }
}
