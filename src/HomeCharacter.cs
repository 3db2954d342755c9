/*
 * Displays one hero, monster or hat model that is loaded asynchronously, with hat, weapon
 * awakening effects, animation and drag rotation. setCharacter or setHat feed updateUI, which
 * reaches setCharacterBySID or setHatBySID; these remove the current model and store a new request
 * in resourceRequest. Update polls that request and calls resourceLoadFinished, which places the
 * instance under the stub from getCharGO, tweens its scale, then applies hat, effects and any
 * animation recorded earlier. Animation calls made before a model exists only record
 * currentAnimName or willPlayVictory, and removeModel keeps rotation and position so the next
 * model inherits them.
 */
using UnityEngine;
using System.Collections.Generic;

public class HomeCharacter : MonoBehaviour {

	public Camera thisCamera;
	
	//特效们的prefab
	private static GameObject[] weaponAFXPrefab = new GameObject[5];
	private static GameObject[] weaponBFXPrefab = new GameObject[5];
	private static GameObject[] weaponCFXPrefab = new GameObject[5];
	private static GameObject[] weaponDFXPrefab = new GameObject[5];
	private static GameObject[] weaponEFXPrefab = new GameObject[5];
	private static GameObject[] weaponFFXPrefab = new GameObject[5];
	private static GameObject[] weaponGFXPrefab = new GameObject[5];
	private static GameObject[] weaponHFXPrefab = new GameObject[5];
	private static GameObject[] weaponIFXPrefab = new GameObject[5];
	private static GameObject[] weaponJFXPrefab = new GameObject[5];
	
	/// <summary>
	/// oldScale is the target local scale of every loaded model and the scale handed to hats;
	/// removeModel writes oldRot and oldPos so a replacement model keeps the previous pose.
	/// </summary>
	private Vector3 oldScale = new Vector3(300, 300, 300);
	private Quaternion oldRot = Quaternion.Euler(0, 0, 0);
	private Vector3 oldPos = new Vector3(0, 0, 0);
	
	private GameObject charGO; //外层stub 无动画 做各种transform effect
	/// <summary>
	/// The instantiated model under charGO; null while nothing is loaded or a load is pending,
	/// which is why every animation call checks it.
	/// </summary>
	private GameObject internalCharGO;
	
	private bool isMonster;

	public SanguoHero hero;	
	public SanguoEquip hat;
	
	public GameObject homeShadowPrefab;
	public GameObject wakeFX;	//有可能有觉醒的特效。
	private bool weaponFXInited;
	private List<GameObject> wakeFXList = new List<GameObject>();
	private List<GameObject> wGOList = new List<GameObject>();
	
	private string currentAnimName;
	/// <summary>
	/// Cap SID applied in resourceLoadFinished only when above 0; removeModel resets it to -1, so
	/// setCharacterBySID must set it after removing the model.
	/// </summary>
	private int forceHatSID = -1;
	
	private bool willPlayVictory;

	/// <summary>
	/// Non-null means a load is pending and Update polls it each frame; resourceLoadFinished sets
	/// it back to null.
	/// </summary>
	private AssetBundleRequest resourceRequest;
	
	private bool is2DModel;

	/// <summary>
	/// The name is stored even without a model, so resourceLoadFinished can play it once loading
	/// ends (only when hero is set).
	/// </summary>
	public void playAnim(string animName){
		currentAnimName = animName;
		if (internalCharGO != null && internalCharGO.animation[animName] != null)
		{
			internalCharGO.animation.Play(animName);			
		}
	}
	
	/// <summary>
	/// Cross-fading to idle01 right after Play blends victory out over 2 seconds and also makes
	/// idle01 the remembered animation for later reloads.
	/// </summary>
	public void playVictory(){
		if(internalCharGO != null){
			if(internalCharGO.animation["victory"] != null){
				internalCharGO.animation.Play("victory");						
			}
			crossFade("idle01", 2.0f);
		}else{
			willPlayVictory = true;	
		}
	}
	
	public void crossFade(string animName, float cd){
		currentAnimName = animName;
		if (internalCharGO != null && internalCharGO.animation[currentAnimName] != null)
		{
			internalCharGO.animation.CrossFade(animName, cd);			
		}	
	}

	public void setIsMonster(bool b){
		isMonster = b;
	}
	
	/// <summary>
	/// Slot i loads tier sa[i], so slots 0 to 4 hold tiers 3, 4, 5, 5 and 5.
	/// </summary>
	void Start () {
		if(!weaponFXInited){
			int[] sa = {3,4,5,5,5};
			for (int i=0; i<5; ++i) {
				int s = sa[i];
			    weaponAFXPrefab[i] = Resources.Load("FX/wq_a"+s.ToString()) as GameObject;
				weaponBFXPrefab[i] = Resources.Load("FX/wq_b"+s.ToString()) as GameObject;
				weaponCFXPrefab[i] = Resources.Load("FX/wq_c"+s.ToString()) as GameObject;
				weaponDFXPrefab[i] = Resources.Load("FX/wq_d"+s.ToString()) as GameObject;
				weaponEFXPrefab[i] = Resources.Load("FX/wq_e"+s.ToString()) as GameObject;
				weaponFFXPrefab[i] = Resources.Load("FX/wq_f"+s.ToString()) as GameObject;
				weaponGFXPrefab[i] = Resources.Load("FX/wq_g"+s.ToString()) as GameObject;
				weaponHFXPrefab[i] = Resources.Load("FX/wq_h"+s.ToString()) as GameObject;
				weaponIFXPrefab[i] = Resources.Load("FX/wq_i"+s.ToString()) as GameObject;
				weaponJFXPrefab[i] = Resources.Load("FX/wq_j"+s.ToString()) as GameObject;
			}
			weaponFXInited = true;
		}
	}
	
	void OnDestroy(){
		// Removing a freshly built delegate works because delegate equality compares target object
		// and method.
		if(SanguoPlayer.instance != null && SanguoPlayer.instance.heroCallbackList.Contains(new Callback(updateUI))){
			SanguoPlayer.instance.heroCallbackList.Remove(new Callback(updateUI));	
		}
	}
	
	/// <summary>
	/// Creates the stub lazily under this object with zero position, no rotation and unit scale.
	/// </summary>
	public GameObject getCharGO(){
		if(charGO == null){
			charGO = new GameObject();
			charGO.transform.parent = gameObject.transform;
			charGO.transform.localPosition = new Vector3(0,0,0);
			charGO.transform.localRotation = Quaternion.Euler(0,0,0);
			charGO.transform.localScale = new Vector3(1,1,1);
		}
		return charGO;
	}
	
	/// <summary>
	/// Destroys the model, the wake effect and the first child under each collected weapon node,
	/// which is where refreshFX parents its effects.
	/// </summary>
	private void removeModel(){
		LeanTween.cancel(gameObject);
		
		if(internalCharGO != null){
			oldRot = internalCharGO.transform.localRotation;
			oldPos = internalCharGO.transform.localPosition;
			Destroy(internalCharGO);
			internalCharGO = null;
		}

		if(wakeFX != null){
			Destroy(wakeFX);
			wakeFX = null;
		}

		for (int i=0; i < wGOList.Count; ++i) {
			if(wGOList[i] != null && wGOList[i].transform.GetChildCount() > 0){
				Destroy(wGOList[i].transform.GetChild(0).gameObject);
			}
	    }

		wGOList.Clear();
		forceHatSID = -1;
	}

	public void setHatBySID(int sid){
		if (internalCharGO != null) {
			removeModel();	
		}
		EquipTemplate template = EquipTemplate.manager[sid] as EquipTemplate;
		// The hat bundle goes through the same request and resourceLoadFinished path, so the hat
		// is shown as the model itself.
		resourceRequest = DataFileDownloader.loadHatAsync("hat_" + template.resources);
	}
	
	/// <summary>
	/// A new call replaces any pending request, so only the last requested asset is ever
	/// instantiated.
	/// </summary>
	public void setCharacterBySID(int sid, int wakeCount, int capSid = -1, bool _is2DModel = false){
		is2DModel = _is2DModel;

		if (internalCharGO != null) {
			removeModel();	
		}	

		if(isMonster){
			MonsterTemplate monsterTemplate = MonsterTemplate.getTemplate(sid);
			forceHatSID = capSid;
			resourceRequest = DataFileDownloader.loadCharacterAsync(monsterTemplate.asset1);			
		}else{
			HeroTemplate template = HeroTemplate.manager[sid] as HeroTemplate;
			forceHatSID = capSid;						
			resourceRequest = DataFileDownloader.loadCharacterAsync(template.asset1);
		}
	}

	public void setCharacterByModelName(string modelName, bool _is2DModel){
		is2DModel = _is2DModel;

		// The string "-1" clears the model without starting a load.
		if (modelName.Equals ("-1")) {
			removeModel ();
			return;
		}
		
		if (internalCharGO != null) {
			removeModel();	
		}
		resourceRequest = DataFileDownloader.loadCharacterAsync(modelName);
	}
	
	#region Fixed Update for mouse interaction
    private bool isPressed = false;
    private Vector3 pressedPos;
	#endregion
	
	#region Create wake FX
	/// <summary>
	/// Transform.Find accepts slash-separated paths; a missing path adds nothing, and each direct
	/// child found is appended.
	/// </summary>
	private void addChildrenToWGList(string parentName){
		Transform t = internalCharGO.transform.Find(parentName);
		if(t != null){
			for (int i=0; i < t.childCount; ++i) {
		        Transform childT = t.GetChild(i);
				if(childT != null){
					wGOList.Add(childT.gameObject);
				}
		    }			
		}	
	}
	
	public void refreshFX(){
        Debug.Log("<color=red>refreshFX</color> " + hero + " " + is2DModel);

		if (hero != null) {
			// 2D models get no weapon effects.
			if(is2DModel){
				return;	
			}
			// Effects from the previous call are destroyed before the weapon node list is rebuilt,
			// so repeated calls do not stack them.
			for (int i=0; i < wakeFXList.Count; ++i) {
				Destroy(wakeFXList[i]);
		    }	
		
			wakeFXList.Clear();
			wGOList.Clear();
			addChildrenToWGList("weapon1");
			addChildrenToWGList("weapon2");
			addChildrenToWGList("weapon");
			addChildrenToWGList("weapon1a");
			addChildrenToWGList("weapon1b");
			addChildrenToWGList("weapon01");
			addChildrenToWGList("Dummy001");
			addChildrenToWGList("Dummy002");
			addChildrenToWGList("weapon001");
			addChildrenToWGList("weapon002");
			addChildrenToWGList("weapon01_a");
			addChildrenToWGList("weapon01_b");
			addChildrenToWGList("weapon1_a");
			addChildrenToWGList("weapon1_b");
			
			addChildrenToWGList("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/weapon");
			addChildrenToWGList("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/Bone015");
			addChildrenToWGList("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/weapon01");
			addChildrenToWGList("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/Huatuo_weapon1w");
			addChildrenToWGList("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/weapon 1");
			addChildrenToWGList("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/weapon1");

			// Tier from awakening: awakenCount 25 gives 2, plus 2 is 4, index 3; any count from 10
			// up gives at least 3, and the result is capped at 5.
			int bigWakeCount = hero.awakenCount/10;
			if(bigWakeCount > 0){
				bigWakeCount += 2;
				if(bigWakeCount > 5){
					bigWakeCount = 5;
				}

				for (int i=0; i < wGOList.Count; ++i) {
	                // Only nodes whose name contains a comma take an effect; text before the first
	                // comma equal to "1" selects families A, D, E, H, I, otherwise B, C, F, G, J,
	                // and kindtype 1 to 5 picks one within that group.
	                string[] stitles = wGOList[i].name.Split(',');
	                if (stitles.Length <= 1)
	                    continue;
					GameObject wakeFXPrefab = null;
					HeroTemplate magicT = HeroTemplate.manager[hero.sid] as HeroTemplate;
					if(stitles[0] == "1"){
						if(magicT.kindtype==1){
							wakeFXPrefab = weaponAFXPrefab[bigWakeCount-1];
						}else if(magicT.kindtype == 2){
							wakeFXPrefab = weaponDFXPrefab[bigWakeCount-1];
						}else if(magicT.kindtype == 3){
							wakeFXPrefab = weaponEFXPrefab[bigWakeCount-1];
						}else if(magicT.kindtype == 4){
							wakeFXPrefab = weaponHFXPrefab[bigWakeCount-1];
						}else if(magicT.kindtype == 5){
							wakeFXPrefab = weaponIFXPrefab[bigWakeCount-1];
						}
					}else{
						if(magicT.kindtype==1){
							wakeFXPrefab = weaponBFXPrefab[bigWakeCount-1];
						}else if(magicT.kindtype == 2){
							wakeFXPrefab = weaponCFXPrefab[bigWakeCount-1];
						}else if(magicT.kindtype == 3){
							wakeFXPrefab = weaponFFXPrefab[bigWakeCount-1];
						}else if(magicT.kindtype == 4){
							wakeFXPrefab = weaponGFXPrefab[bigWakeCount-1];
						}else if(magicT.kindtype == 5){
							wakeFXPrefab = weaponJFXPrefab[bigWakeCount-1];
						}
					}

					Debug.Log(stitles[0]);
					// Parented with a zeroed local transform so it follows the weapon node, and
					// tracked in wakeFXList for the next refresh.
					GameObject tempGO = Instantiate(wakeFXPrefab) as GameObject;
					tempGO.transform.parent = wGOList[i].transform;
					tempGO.transform.localPosition = Vector3.zero;
					tempGO.transform.localRotation = Quaternion.identity;
					tempGO.transform.localScale = new Vector3(1, 1, 1);
					wakeFXList.Add(tempGO);
				}	

			}
		}
	}

	/// <summary>
	/// Uses the resources of the first equipped item whose position is 4, or "-1" if there is none;
	/// equipList entries of -1 are skipped.
	/// </summary>
	public void refreshHat(){
		string resource = "-1";
		for (int i=0; i < hero.equipList.Count; ++i) {
			long uuid = (long)hero.equipList[i];
			if(uuid != -1){
				SanguoItem item = SanguoPlayer.instance.getEquip(uuid);
				if(item != null){
					EquipTemplate tempe = EquipTemplate.getTemplate(item.sid);
					if(tempe.position == 4){
						resource = tempe.resources;
						break;
					}
				}
			}
	    }

		if (internalCharGO != null) {
			HatContainer hc = internalCharGO.GetComponent<HatContainer>();
			if (hc == null) {
				hc = internalCharGO.AddComponent<HatContainer>();
			}
			// 2D models get the hat without scaling (false, 0); 3D models pass oldScale.x.
			if(is2DModel){
				hc.changeHat(resource, false, 0);
			}else{
				hc.changeHat(resource, true, oldScale.x);	
			}
		}
	}
	


	private void resourceLoadFinished(){
		GameObject go = null;
		GameObject prefab = resourceRequest.asset as GameObject;
		// A missing asset still yields an empty object so the rest of setup and animation handling
		// can run.
		if(prefab == null){
			Debug.Log("找不到模型");
			go = new GameObject();
		}else{
			go = Instantiate(prefab) as GameObject;
		}

		DataFileDownloader.refreshMaterialShader (go);

		go.transform.parent = getCharGO().transform;
		go.transform.localPosition = new Vector3(0,0,0); //真实模型里面也有这个ZERO
		go.transform.localScale = oldScale;
		
		float length = go.transform.lossyScale.x / 540.0f;
		
		go.transform.localRotation = oldRot;
		go.transform.localPosition = oldPos;
		internalCharGO = go;
		//make it appear with a scaling tween
		internalCharGO.transform.localScale = new Vector3(0,0,0);
		// Pop-in: scale goes from 0 to 1.1 times oldScale in 0.15 s, then back to oldScale in 0.03
		// s after a 0.15 s delay.
		LeanTween.scale(internalCharGO, oldScale * 1.1f, 0.15f);
		LeanTween.scale(internalCharGO, oldScale, 0.03f).setDelay(0.15f);

		if (hero != null) {
			refreshHat();
			refreshFX();
		}

		// Runs after refreshHat, so a forced cap of position 4 overrides the equipped hat.
		if(forceHatSID > 0){
			EquipTemplate tempe = EquipTemplate.getTemplate(forceHatSID);
			if(tempe.position == 4){
				HatContainer hc = internalCharGO.GetComponent<HatContainer>();
				if (hc == null) {
					hc = internalCharGO.AddComponent<HatContainer>();
				}
				hc.changeHat(tempe.resources, true, oldScale.x);
			}
		}
		
		// Cleared before animations are replayed so Update stops calling this method.
		resourceRequest = null;

		if (hero != null && currentAnimName != null && internalCharGO.animation[currentAnimName] != null) {
			internalCharGO.animation.Play(currentAnimName);
		}

		// Replays a victory requested while no model existed.
		if (willPlayVictory) {
			playVictory();
			willPlayVictory = false;
		}
	}
	#endregion
	
	public void updateUI(){
		// A null hero clears the model instead of loading anything.
		if(hero == null){
			//to avoid processing at destroy time
			removeModel();
			return;	
		}

		if (hero != null) {

			int capSID = -1;

			// Index 4 of equipList is read as the cap slot; the count check keeps short lists from
			// throwing.
			if(hero.equipList.Count > 4 && hero.equipList[4] != null){
				SanguoEquip cap = SanguoPlayer.instance.getEquip((long)hero.equipList[4]);
				if(cap != null){
					capSID = cap.sid;
				}
			}

			setCharacterBySID(hero.sid, SanguoPlayer.getHeroBigWakeCount(hero.awakenCount), capSID, is2DModel);
		}

		// Only one request is held, so a set hat replaces the character request made just above
		// and the hat asset is what gets loaded.
		if (hat != null) {							
			setHatBySID(hat.sid);			
		}
	}

	public void enableDialogBubble(bool b){
		showDialogBubble = b;
		showDialogBubbleTimeAcc = 4;
	}
	
	private bool showDialogBubble = false;
	private float showDialogBubbleTime = 6.0f;
	private float showDialogBubbleTimeAcc = 0.0f;
	
	// Update is called once per frame
	void Update () {
		if(resourceRequest != null){
			if(resourceRequest.isDone){
				resourceLoadFinished();
			}
		}
		
		// Drag rotation: horizontal pixel movement becomes degrees one to one; from x 300 to x 280
		// gives rotateBy(20). pressedPos is then reset, so each frame applies only its own
		// movement.
		if(isPressed){
            Vector2 mousePos = Input.mousePosition;
            float angle = pressedPos.x - mousePos.x;
			rotateBy(angle / 1);
			pressedPos = Input.mousePosition;
		}
	}

	public void onPress(){
		Debug.Log("on press");
		isPressed = true;
        pressedPos = Input.mousePosition;
	}

	public void onRelease(){
		Debug.Log("on release");
		isPressed = false;
	}

	/// <summary>
	/// Last hero and cap SIDs applied through setCharacter, used to skip reloads when nothing
	/// changed.
	/// </summary>
	private int oldHeroSid = -1;
	private int oldCapSid = -1; //this can be -1 as the default cap is completely left over and is indistinguishable

	/// <summary>
	/// Returns early only when equipList has more than 4 entries and both hero SID and cap SID (or
	/// no cap, -1) match the cached pair; otherwise the cache updates and updateUI reloads.
	/// is2DModel is set even on the early return.
	/// </summary>
	public void setCharacter(SanguoHero _hero, bool _isMonster = false, bool _is2DModel = false){
		is2DModel = _is2DModel;

		if (_hero != null) {
									
			if(_hero.equipList.Count > 4){
				long capUUID = (long)_hero.equipList[4];
				SanguoEquip cap = SanguoPlayer.instance.getEquip(capUUID);
				if((cap == null && oldHeroSid == _hero.sid && oldCapSid == -1) || (cap != null && oldHeroSid == _hero.sid && oldCapSid == cap.sid)){
					return;
				}else{
					if(cap != null){
						oldCapSid = cap.sid;
					}else{
						oldCapSid = -1;
					}
				}
			}

			oldHeroSid = _hero.sid;
		} else {
			oldHeroSid = -1;
			oldCapSid = -1;
		}
		
		hero = _hero;
		isMonster = _isMonster;
		updateUI();
	}
	
	public void setHat(SanguoEquip _hat){
		hat = _hat;
		updateUI();
	}
	
	/// <summary>
	/// Turns this object, not the stub, about its local Y axis; does nothing until getCharGO has
	/// created the stub.
	/// </summary>
	public void rotateBy(float angle){
		if(charGO == null){
			return;	
		}
		Vector3 euler = gameObject.transform.localRotation.eulerAngles;
		Vector3 newEuler = new Vector3(euler.x, euler.y + angle,euler.z);
		gameObject.transform.localRotation = Quaternion.Euler(newEuler.x, newEuler.y, newEuler.z);
	}
	
}
