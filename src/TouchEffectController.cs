/*
 * Spawns a touch effect at each new touch or left-click, moves a trail object after the finger or
 * mouse, and counts frames to work out a frame rate every updateInterval seconds.
 */
using UnityEngine;

public class TouchEffectController : MonoBehaviour {

    public GameObject effectTouch;
    public GameObject effectPress;

    public Camera m_uicamera;

    float TouchTimeOffset = 0.5f;
    float currentTimeOffset;
    bool isFirstTouch;
    bool stillTouch;//是否按住
    public static bool StartedOnce = false;
    void Start()
    {
        currentTimeOffset = TouchTimeOffset;
        // The trail object must be a child named objLineRender. Update moves it without a null
        // check.
        objTrailRender = SanguoPlayer.getObjByName(gameObject, "objLineRender");

        lastInterval = Time.realtimeSinceStartup;
        frames = 0;
    }

    public float updateInterval = 0.5F;

    private double lastInterval;

    private int frames = 0;

    private float currFPS;

    GameObject objTrailRender;
    // Update is called once per frame
    void Update()
    {
        // isFirstTouch starts false and is set only on a frame with no touches, so a finger
        // already down at startup spawns nothing until it lifts.
        if (Input.touchCount > 0 && isFirstTouch)
        {
            isFirstTouch = false;
            shootEffectTouch(m_uicamera.ScreenToWorldPoint(Input.GetTouch(0).position));
        }
        if (Input.touchCount == 0)
        {
            isFirstTouch = true;
        }
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                // Only touch 0 is followed, and only in its Moved phase. The z value is then
                // forced to -10.
                objTrailRender.transform.localPosition = m_uicamera.ScreenToWorldPoint(Input.GetTouch(0).position);
                objTrailRender.transform.localPosition = new Vector3(objTrailRender.transform.localPosition.x, objTrailRender.transform.localPosition.y, -10);
            }
        }
        // Mouse input goes through its own path, so on a device that also reports the touch as a
        // mouse click, both paths can run.
        if (Input.GetMouseButtonDown(0))
        {
            shootEffectTouch(m_uicamera.ScreenToWorldPoint(Input.mousePosition));
        }
        if (Input.GetMouseButton(0))
        {
            objTrailRender.transform.localPosition = m_uicamera.ScreenToWorldPoint(Input.mousePosition);
            objTrailRender.transform.localPosition = new Vector3(objTrailRender.transform.localPosition.x, objTrailRender.transform.localPosition.y, -10);
        }
        
        frames++;
        float timeNow = Time.realtimeSinceStartup;
        if (timeNow > lastInterval + updateInterval)
        {
            // For example, 30 frames over 0.52 seconds gives about 57.7.
            currFPS = (float)(frames / (timeNow - lastInterval));
            frames = 0;
            lastInterval = timeNow;
        }
    }

    public void shootEffectTouch(Vector3 po)
    {
        if (effectTouch != null)
        {
            // Each spawn is a fresh copy, destroyed after one second.
            GameObject g = Instantiate(effectTouch) as GameObject;
            g.transform.localScale = Vector3.one;
            g.SetActive(false);
            // Toggling the copy off and on fires OnDisable and OnEnable on its components again.
            g.SetActive(true);
            g.transform.localPosition = po;
            Destroy(g, 1f);
        }
    }
    void OnGUI()
    {
    }
}
