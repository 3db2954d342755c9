/*
 * Instantiates an effect prefab loaded from Resources under FX/ at pos, names it id, records it in
 * the cutscene FX list, then finishes.
 */
using UnityEngine;

public class CSACreateFX : CutSceneAnimation {
	public string fxName;
	public Vector3 pos;
    public string id; // 获取该FX UnityEngine.GameObject 的方式

    protected override void internalPlay() {
        GameObject obj = Resources.Load("FX/" + fxName) as GameObject;
	    var item = Object.Instantiate(obj, pos, Quaternion.identity) as GameObject;
        item.name = id;
        CutSceneManager.cutSceneFXList.Add(item);
        finishCallback();
    }
}
