/*
 * Makes the attached camera render a depth texture, in edit mode as well as play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class NeedForSoftParticle : MonoBehaviour {
	
	public Material mat;
	void Start() {
		camera.depthTextureMode = DepthTextureMode.Depth;
	}

}
