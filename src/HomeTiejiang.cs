using UnityEngine;

public class HomeTiejiang : MonoBehaviour {

	public AudioSource source;
	public GameObject ps;
	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	
	}

	//动画播放时，会crossfade，敲的时候有声音，轻敲或摸铁，结尾的时候有火星特效
	public void TiejiangEvent(){
		source.Play();
		ps.SetActive(false);
		ps.SetActive(true);

	}

	public void animFinished(){

		// A quarter of the time idle02 follows, otherwise idle03.
		float rnd = Random.Range(0,1.0f);
		if(rnd < 0.25f){
			animation.CrossFade("idle02", 0.2f);
		}else{
			animation.CrossFade("idle03", 0.2f);
		}
	}
}
