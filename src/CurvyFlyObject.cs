/*
 * Flies a projectile along an arc from its spawn point toward the receiver. init fixes the flight
 * time and the start speeds. Update advances life each frame before calling update, and
 * adjustMovement returns the position for the current life. adjustFinalPositionAndRotation points
 * the object along its last step, and dropping below the start height sets off the explosion and
 * an optional impact effect.
 */
using UnityEngine;

public class CurvyFlyObject : FlyObject {
	private float life;
	private float maxLife;
	public Vector3 initPos;
	private float initVerticalMoveSpeed;
	private float initZMoveSpeed;
	
	public override void init() {
		initPos = this.transform.position;
		life = 0;
        if (follow && receiver != null) {
			
			// 移动曲线要参考原点的位置判断是否命中目标,否则将会有段对不准的问题
			maxLife = Mathf.Abs(attacker.transform.position.x - receiver.transform.position.x) / horizonMoveSpeed ;
			if (maxLife <= 0) {
				initVerticalMoveSpeed = 0;
			}
			else {
				
				// 竖直初速度使子弹在飞行时间结束时正好回到发射的高度
                float maxHeight = 19.9f * maxLife * maxLife;
				// With gravity 39.8 and v0 = 19.9·T, y = 19.9·t·(T−t), which is zero again at t =
				// T; for example, dx 10 at speed 5 gives T = 2, v0 39.8 and a peak of 19.9 at t =
				// 1.
				initVerticalMoveSpeed = maxHeight / maxLife;
			}
            // The z speed closes the z gap over the same T, so every axis arrives together.
            initZMoveSpeed = (receiver.transform.position.z - this.transform.position.z) / maxLife;
        }
	}
	
	// 把子弹的方向对准目标
	protected override void adjustFinalPositionAndRotation(Vector3 oldPos) {
		// Aims local +x along the direction of the last step, so the object points along its
		// travel.
		this.transform.rotation = Quaternion.FromToRotation(Vector3.right, (this.transform.position - oldPos).normalized);
	}
	
	protected override Vector3 adjustMovement() {
		// y方向为先向上后向下的抛物线
        float y = initVerticalMoveSpeed * life - 0.5f * 39.8f * life * life;
		
		// x,z方向为匀速
        float x = life * horizonMoveSpeed;
        float z = life * initZMoveSpeed;

		// x is measured from initPos, so right-side attackers mirror it to fly toward -x.
		if (attacker.side == Character.Side.SIDE_RIGHT) {
			x = -x;
		}
		
		// y如果小于0表示触地，去除该子弹
		if (y < 0) {
            waitingForDead = true;
            
			explosion.beginExecute(receiver, behaviourType, new Callback(explosionFinishCallback));

            // bombprefab holds a name and an index separated by a comma; the index places the
            // effect at the receiver root (-1), hurtBone (0), launchObj (1), or the root at ground
            // height (2), while 3 only logs.
            if (explosion.seet.bombprefab != "-1")
            {
                string[] curFXstring = explosion.seet.bombprefab.Split(',');
                GameObject curFXObject = Resources.Load("FX/" + curFXstring[0]) as GameObject;
                int curPosIndex = int.Parse(curFXstring[1]);

                GameObject exbomb = Field.instance.createBomb(curFXObject);

                if (curPosIndex == -1)
                {
                    exbomb.transform.position = receiver.gameObject.transform.position;
                }
                else if (curPosIndex == 0)
                {
                    exbomb.transform.position = receiver.hurtBone.transform.position;
                }
                else if (curPosIndex == 1)
                {
                    exbomb.transform.position = receiver.launchObj.transform.position;
                }
                else if (curPosIndex == 2)
                {
                    exbomb.transform.position = new Vector3(receiver.gameObject.transform.position.x, 0, receiver.gameObject.transform.position.z);
                }
                else if (curPosIndex == 3)
                {
                    Debug.Log("爆炸没有3");
                }
                // The impact effect is destroyed after 5 seconds.
                Destroy(exbomb,5f);
            }
		}
        return new Vector3(initPos.x + x, initPos.y + y, initPos.z + z);
	}
	
	
	
	// Update is called once per frame
	void Update () {
		// life drives the curve, so it advances before update runs.
		life += Time.deltaTime;
		update();
	}
}
