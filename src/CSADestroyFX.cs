/*
 * Destroys the object the field returns for id, then finishes immediately.
 */
using UnityEngine;


public class CSADestroyFX : CutSceneAnimation {
    public string id; // 查询时使用的id（名）

    protected override void internalPlay() {
        GameObject obj = Field.instance.getCSCharacterBySID(id);
        Object.Destroy(obj);
        finishCallback();
    }
}
