/*
 * Positions the battle camera each frame from Field's state. Update checks cut scenes first, where
 * it follows a character or copies the big-skill rig, then big-skill mode, then focus tracking.
 * Otherwise it keeps the camera at Field's standard position, with x centred between the two front
 * lines. focusIt and the unfocus methods move between these states with LeanTween moves, delayed
 * calls and field-of-view tweens on this GameObject. LeanTween.cancel on the GameObject drops any
 * of these that are still pending. enterBigSkill and exitBigSkill save and restore the camera pose
 * and add or remove a skill background object.
 */
using UnityEngine;
using System.Collections.Generic;


public class MyCamera : MonoBehaviour
{
    public CameraShake shake;
    public CameraFocus focus;

    Character character; //角色
    Character tempCharacter; //临时角色
    bool animating;
    Vector3 endPos;

    bool isZoomingIn = false;
    bool isZoomingOut = false;

    bool isFollowing = false;

    Character characterFollowingInCutScene;

    Vector3 originalPosForBigSkill;
    Quaternion originalRotForBigSkill;

    private float centerX;
    public List<Character> needOnScreen = new List<Character>();

    public GameObject cameraBigSkillRoot;
    public GameObject freeMovement;

    private float moveMaxSpeed = 10.0f;

    private GameObject bgClone;

    GameObject avatarClone;

    public float getCurrentCenterX()
    {
        return centerX;
    }

    void setCurrentCenterX(float x)
    {
        centerX = x;
    }

    // Use this for initialization
    void Start()
    {
    }

    public void beginCutScene()
    {

    }

    public void endCutScene()
    {
        endFollow();
    }

    public void setFollower(Character c)
    {
        characterFollowingInCutScene = c;
    }

    public void beginFollow()
    {
        isFollowing = true;
    }

    public void endFollow()
    {


        LeanTween.cancel(gameObject);

        isFollowing = false;
        characterFollowingInCutScene = null;



    }

    float moveForceX = 0.0f;
    float moveForceY = 0.0f;
    float moveForceZ = 0.0f;

    float moveVelocityX = 0.0f;
    float moveVelocityY = 0.0f;
    float moveVelocityZ = 0.0f;

    Vector3 moveTarget;
    // Update is called once per frame
    void Update()
    {
        Vector3 pos = Field.instance.getCameraStandardPosition();
        Quaternion rot = Field.instance.getCameraStandardRotation();
        // While willPlayWin is set, the camera is left where it is.
        if (Field.instance.willPlayWin)
            return;

        if (Field.instance.isFieldInCutScenes())
        {
            if (isFollowing && characterFollowingInCutScene != null)
            {
                // Left-side characters are viewed from +8 on x with yaw -33, right-side ones from
                // -8 with yaw 33, so the shot mirrors across the field.
                if (characterFollowingInCutScene.side == Character.Side.SIDE_LEFT)
                {
                    transform.position = characterFollowingInCutScene.transform.position + new Vector3(8.0f, 6.8f, -11.0f);
                    transform.rotation = Quaternion.Euler(20, -33, -3);
                }
                else
                {
                    transform.position = characterFollowingInCutScene.transform.position + new Vector3(-8.0f, 6.8f, -11.0f);
                    transform.rotation = Quaternion.Euler(20, 33, -3);
                }
            }
            
            //改变视野
            if (isInBigSkill)
            {
                if (Field.instance.getBigSkillAttackerSide() == Character.Side.SIDE_LEFT)
                {
                    transform.position = cameraBigSkillRoot.transform.position;
                    transform.rotation = cameraBigSkillRoot.transform.rotation;
                }
                else
                {
                    // A right-side attacker gets the rig's pose mirrored in x. For example, a rig
                    // at (3, 2, -5) with yaw 30 puts the camera at (-3, 2, -5) with yaw -30.
                    Vector3 zs = cameraBigSkillRoot.transform.position;
                    transform.position = new Vector3(-zs.x, zs.y, zs.z);
                    Vector3 rs = cameraBigSkillRoot.transform.rotation.eulerAngles;
                    transform.rotation = Quaternion.Euler(rs.x, -rs.y, rs.z);
                }

            }
            return;
        }

        // Outside cut scenes, the same rig copy runs, and returning here keeps focus and centring
        // from overriding it.
        if (Field.instance.isFieldInBigSkill())
        {
            if (isInBigSkill)
            {
                if (Field.instance.getBigSkillAttackerSide() == Character.Side.SIDE_LEFT)
                {
                    transform.position = cameraBigSkillRoot.transform.position;
                    transform.rotation = cameraBigSkillRoot.transform.rotation;
                }
                else
                {
                    Vector3 zs = cameraBigSkillRoot.transform.position;
                    transform.position = new Vector3(-zs.x, zs.y, zs.z);
                    Vector3 rs = cameraBigSkillRoot.transform.rotation.eulerAngles;
                    transform.rotation = Quaternion.Euler(rs.x, -rs.y, rs.z);
                }

            }
            return;
        }

        if (focusOn)
        {
            focusUpdate();
        }
        else if (Field.battleInfo.battleType != BattleInfo.BattleType.BT_世界BOSS)
        {
            // In world boss battles no recentring happens here, and the camera stays where it was.
            Vector3 p = Field.instance.getCameraStandardPosition();
            p.x = getCameraCenterXWithoutFocus();
            transform.position = p;
        }

      

    }

    private void addBackground(Character c, SkillTemplate st)
    {
        if (Field.battleInfo.battleType == BattleInfo.BattleType.BT_世界BOSS && c.side == Character.Side.SIDE_RIGHT)
            return;


        GameObject obj;
        // A missing, empty or "-1" background name falls back to the background0001 prefab.
        if (st.background == null || st.background == string.Empty || st.background == "-1")
        {
            obj = Resources.Load("FX/background0001") as GameObject;
        }
        else
        {
            obj = Resources.Load("FX/" + st.background) as GameObject;
        }

        bgClone = Instantiate(obj) as GameObject;
        BattleBackground script = bgClone.AddComponent<BattleBackground>();


        
        // The background is placed at the attacker and turned like the camera. It is kept in
        // bgClone so removeBackground can destroy it.
        bgClone.transform.position = c.transform.position;
        bgClone.transform.rotation = transform.rotation;
        bgClone.transform.localScale = new Vector3(1, 1, 1);
    }

    public void addAvatarAnim(Character c)
    {
        Field.instance.uiRoot.allWhite.SetActive(true);

        // The scene change runs 0.25 s after the white screen appears. AvatarAnimFinished then
        // hides the white screen and starts the big-skill animation.
        LeanTween.delayedCall(0.25f, AvatarAnimInAllWhite);

    }

    void AvatarAnimFinished()
    {
        Field.instance.mycamera.removeAvatarAnim();
        Field.instance.startPlayBigSkillAnimation();
    }

    void AvatarAnimInAllWhite()
    {

        Field.instance.bigSkillChangeScene();
        AvatarAnimFinished();
    }

    public void removeAvatarAnim()
    {
        Field.instance.uiRoot.allWhite.SetActive(false);
    }

    public void removeBackground()
    {
        if (bgClone != null)
        {
            Destroy(bgClone);
        }
    }

    public Vector3 getCameraStandardPos(float cx)
    {
        return Field.instance.getCameraStandardPosition() + new Vector3(cx, 0.0f, 0.0f);
    }

    public void makeCameraStandard(float cx)
    {
        LeanTween.cancel(gameObject);
        // focusOn is cleared only when nothing is focused. With a focus character set, the next
        // Update keeps calling focusUpdate.
        if (currentFocusCharacter == null)
        {
            focusOn = false;
        }

        centerX = cx;
        transform.position = Field.instance.getCameraStandardPosition() + new Vector3(cx, 0, 0);
        transform.rotation = Field.instance.getCameraStandardRotation();
        Camera.main.fieldOfView = Field.baseFieldOfView;
    }


    bool isInBigSkill = false;

    public void enterBigSkill(Character attacker)
    {
        RenderSettings.fog = false;
        // exitBigSkill restores this saved pose, so it expects enterBigSkill to have run first.
        originalPosForBigSkill = transform.position;
        originalRotForBigSkill = transform.rotation;
        isInBigSkill = true;


        transform.position = Field.instance.getCameraStandardPosition();
        transform.rotation = Field.instance.getCameraStandardRotation();

        Camera.main.fieldOfView = Field.baseFieldOfView;



        for (int i = 0; i < attacker.skills.Count; ++i)
        {
            SkillTemplate st = SkillTemplate.manager[attacker.skills[i].sid] as SkillTemplate;
            // Only the first skill with priorityLevel 10 picks the background; if there is none,
            // no background is added.
            if (st.priorityLevel == 10)
            {
                addBackground(attacker, st);
                break;
            }
        }




    }

    public void exitBigSkill()
    {
        
        isInBigSkill = false;
        RenderSettings.fog = true;
        transform.position = originalPosForBigSkill;
        transform.rotation = originalRotForBigSkill;
        Camera.main.fieldOfView = Field.baseFieldOfView;
        removeBackground();
    }



    /*
     *  begin of shake
     */

    public void shakeIt()
    {
        shake.shake();
    }

    /*
     *  END of shake
     */

    public float getCameraCenterXWithoutFocus()
    {
        float x = 0.0f;
        bool meValid = true, ennValid = true;

        // meMinX ends as the largest x among living allies, and ennMaxX below ends as the smallest
        // x among living enemies. For example, allies at -4 and -2 and enemies at 3 and 6 give a
        // centre of (-2 + 3) / 2 = 0.5.
        float meMinX = -9999;
        int id = -1;
        for (int i = 0; i < Field.instance.mes.Count; i++)
        {
            if (!Field.instance.mes[i].isDead)
            {
                if (meMinX < Field.instance.mes[i].transform.position.x)
                {
                    meMinX = Field.instance.mes[i].transform.position.x;
                    id = i;
                }
            }
        }
        if (id < 0)
        {
            meValid = false;
        }

        float ennMaxX = 9999;
        id = -1;
        for (int i = 0; i < Field.instance.enemies.Count; i++)
        {
            if (!Field.instance.enemies[i].isDead)
            {
                if (ennMaxX > Field.instance.enemies[i].transform.position.x)
                {
                    ennMaxX = Field.instance.enemies[i].transform.position.x;
                    id = i;
                }
            }
        }
        if (id < 0)
        {
            ennValid = false;
        }

        if (meValid && ennValid)
        {
            x = (meMinX + ennMaxX) / 2;


        }
        else if (meValid)
        {
            // With only one side alive, the centre is that side's mean x over its living members.
            // k is at least 1 here, because a valid side has a living member.
            int k = 0;
            x = 0.0f;
            for (int i = 0; i < Field.instance.mes.Count; i++)
            {
                if (!Field.instance.mes[i].isDead)
                {
                    ++k;
                    x += Field.instance.mes[i].transform.position.x;
                }
            }
            x /= k;

        }
        else if (ennValid)
        {
            int k = 0;
            x = 0.0f;
            for (int i = 0; i < Field.instance.enemies.Count; i++)
            {
                if (!Field.instance.enemies[i].isDead)
                {
                    ++k;
                    x += Field.instance.enemies[i].transform.position.x;
                }
            }
            x /= k;
        }
        else
        {
            // With no one alive, the camera keeps its current x.
            x = transform.position.x;
        }

        return x;

    }


    public float 聚焦慢动作系数 = 0.8f;
    public float 镜头移动时间倍数 = 2f;

    /*
     *  ***** begin focus *******
     */
    public void focusIt(Character c , Vector3 p , float moveTime , int priority, float focusAngle , bool strictCenter)
    {
        focusOn = true;
        LeanTween.cancel(gameObject);
        // Game time runs at 聚焦慢动作系数 times the base scale while focused. forceUnfocusImmediate,
        // unfocusSlow and a matching unfocus restore the base scale.
        Time.timeScale = Field.instance.getBaseTimeScale() * 聚焦慢动作系数;

        Vector3 offset = p;
        // Only p's x and y are used; z comes from the standard position.
        offset = new Vector3(offset.x, offset.y, 0.0f);

        Vector3 stand = Field.instance.getCameraStandardPosition();

        // In strict mode the camera moves onto the target. When the move ends,
        // beginFocusOnCharacter lets focusUpdate follow the character every frame.
        if (strictCenter)
        {
            Vector3 newPos = (offset + stand);

            LeanTween.move(gameObject, newPos, moveTime);
            LeanTween.delayedCall(gameObject, moveTime, beginFocusOnCharacter);
            focusOnCharacterIsOn = false;
        }
        else
        {
            Vector3 newPos = (offset + stand);
            float originalCamX = transform.position.x;
            float originalCamY = transform.position.y;
            Debug.Log("xmove " + (newPos.x - originalCamX));
            // Otherwise the camera moves only part way. More than 10 units away, it stops 6 short
            // of the target; closer than that, it covers 60% of the gap. From x 0, a target at 5
            // gives 3, one at 20 gives 14, and one at -15 gives -9.
            if (newPos.x - originalCamX < -10)
            {
                newPos.x += 6;
            }
            else if (newPos.x - originalCamX > 10)
            {
                newPos.x -= 6;
            }
            else
            {
                newPos.x = originalCamX + (newPos.x- originalCamX) / 10 * 6;
            }
            LeanTween.move(gameObject, newPos, moveTime);
        }
        currentFocusCharacter = c;

        // The field-of-view tween lasts 镜头移动时间倍数 times as long as the move.
        LeanTween.value(gameObject,
            setFieldOfView,
            Camera.main.fieldOfView,
            focusAngle, moveTime * 镜头移动时间倍数);
    }

    void beginFocusOnCharacter()
    {
        focusOnCharacterIsOn = true;
    }

    public bool isInFocus()
    {
        return focusOnCharacterIsOn;
    }

    public void setInFocus(bool b)
    {
        focusOnCharacterIsOn = b;
    }
    Character currentFocusCharacter;
    bool focusOnCharacterIsOn = false;
    bool focusOn = false;

    void focusUpdate()
    {
        // Tracking starts only after beginFocusOnCharacter or setInFocus(true). The camera then
        // sits at the character's x and y added to the standard position.
        if (focusOnCharacterIsOn)
        {

            if (currentFocusCharacter == null)
                return;


            Vector3 offset = new Vector3(currentFocusCharacter.transform.position.x, currentFocusCharacter.transform.position.y, 0.0f);

            Vector3 stand = Field.instance.getCameraStandardPosition();

            transform.position = offset + stand;
        }


    }


    public void forceUnfocusImmediate()
    {
        LeanTween.cancel(gameObject);
        Time.timeScale = Field.instance.getBaseTimeScale();
        
        Vector3 stand = Field.instance.getCameraStandardPosition();
        if (Field.battleInfo.battleType != BattleInfo.BattleType.BT_世界BOSS)
        {
            // World boss battles snap to the standard x rather than the fighters' centre.
            stand.x = getCameraCenterXWithoutFocus();
        }
        
        gameObject.transform.position = stand;
        focusOn = false;
        Camera.main.fieldOfView = Field.baseFieldOfView;
        currentFocusCharacter = null;
        focusOnCharacterIsOn = false;
    }

    public void unfocusSlow()
    {
        Time.timeScale = Field.instance.getBaseTimeScale();

        Vector3 stand = Field.instance.getCameraStandardPosition();
        stand.x = getCameraCenterXWithoutFocus();
        LeanTween.move(gameObject, stand, 1.0f);
        LeanTween.delayedCall(gameObject, 1.0f, unfocusFinished);
        LeanTween.value(gameObject,
            setFieldOfView,
            Camera.main.fieldOfView,
            Field.baseFieldOfView, 1.0f);
        currentFocusCharacter = null;
        focusOnCharacterIsOn = false;
        // focusOn stays true during the 1 s tween, so Update calls focusUpdate, which does nothing
        // with tracking off, instead of snapping to the centre. unfocusFinished clears focusOn
        // when the tween ends.
        focusOn = true;
    }

    public void unfocus(Character c, float moveTime)
    {
        if (BattleTutorial.instance.isInBattleTutorial())
            return;


        // Calls for any character other than the current focus are ignored, as are all calls
        // during the battle tutorial.
        if (c == currentFocusCharacter)
        {
            Time.timeScale = Field.instance.getBaseTimeScale();
            
            Vector3 stand = Field.instance.getCameraStandardPosition();
            stand.x = getCameraCenterXWithoutFocus();
            LeanTween.move(gameObject, stand, moveTime);
            // focusOn is left unchanged until unfocusFinished runs after moveTime, so Update's
            // centring does not interrupt the move back.
            LeanTween.delayedCall(gameObject, moveTime, unfocusFinished);
            LeanTween.value(gameObject,
                setFieldOfView,
                Camera.main.fieldOfView,
                Field.baseFieldOfView, moveTime * 镜头移动时间倍数);

            currentFocusCharacter = null;
            focusOnCharacterIsOn = false;
        }

    }

    void unfocusFinished()
    {
        focusOn = false;
    }

    void setFieldOfView(float v)
    {
        Camera.main.fieldOfView = v;
    }


}
