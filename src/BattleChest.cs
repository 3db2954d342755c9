/*
 * Drops a chest in a gravity arc toward a target x. After 2 s, the chest flies on screen to the
 * chest counter icon, shrinking and closing in on the camera, then raises the gathered chest count
 * and destroys itself. init() must run to set the arc and schedule flyToUI, and Update switches
 * from falling to flying once isFlying is set.
 */
using UnityEngine;

public class BattleChest : MonoBehaviour
{
    public GameObject animObj;

    public float targetX;

    //水平速度
    private float hVelocity;

    private float flyTime = 0.4f;

    Vector3 chestIconPosOnScreen = new Vector3(120, 685, 0);
    private bool isFlying;

    private float flyTimeAcc;

    private Vector3 initPosOnScreen;

    private float depth;

    // Use this for initialization
    void Start()
    {
    }

    public void init(float x)
    {
        targetX = x;

        LeanTween.delayedCall(gameObject, 2f, flyToUI);

        fallVelocity = 20;

        // fallTime is the time to drop from the current height to y 0, starting from rest under
        // gravityDown, which is negative. For example, y 5 and gravityDown −10 give √(10/10) = 1
        // s, so the chest covers the whole x distance in 1 s.
        float fallTime = Mathf.Sqrt(this.transform.position.y * 2 / -Field.instance.gravityDown);

        // Sign is (target - x), so the chest moves toward targetX.
        hVelocity = (targetX - transform.position.x) / fallTime;
    }

    void onDestroy()
    {
        LeanTween.cancel(gameObject);
    }

    private float fallVelocity;

    // Update is called once per frame
    void Update()
    {

        if (isFlying)
        {
            flyTimeAcc += Time.deltaTime;
            float ratio = flyTimeAcc / flyTime;

            if (ratio > 1)
            {
                Field.instance.uiRoot.changeChestTo( Field.instance.uiRoot.currentGatheredChestCount + 1 );
                GameObject.Destroy(gameObject);
            }
            else
            {
                // The screen position moves linearly from the start to the icon over flyTime (0.4
                // s), while the distance from the camera shrinks to zero and the scale falls from
                // 1 to 0.07. At ratio 0.5, the scale is 0.535.
                Vector3 posOnScreen = (1 - ratio) * initPosOnScreen + ratio * chestIconPosOnScreen;
                Ray r = Camera.main.ScreenPointToRay(posOnScreen);

                this.transform.position = r.origin + r.direction * (depth * (1 - ratio));

                float suoFang = 0.93f * (1 - ratio) + 0.07f;

                this.transform.localScale = new Vector3(suoFang, suoFang, suoFang);
            }
            
        }
        else
        {
            // On reaching y 0, the chest is held there and stops moving horizontally as well.
            if (this.transform.position.y <= 0)
            {
                this.transform.position = new Vector3(this.transform.position.x, 0, this.transform.position.z);
            }
            else
            {
                fallVelocity += Field.instance.gravityDown * Time.deltaTime;
                float verticalDis = fallVelocity * Time.deltaTime;

                float newY = this.transform.position.y + verticalDis;
                float newX = this.transform.position.x + hVelocity * Time.deltaTime;

                this.transform.position = new Vector3(newX, newY, this.transform.position.z);
            }
        }
        
    }

    public void flyToUI()
    {
        // The icon position is given for a 1280×720 layout and scaled to the camera's pixel size,
        // so 1920×1080 gives (180, 1027.5).
        chestIconPosOnScreen = new Vector3(120f / 1280f * Camera.main.pixelWidth, 685f / 720f * Camera.main.pixelHeight, 0f);
        isFlying = true;
        flyTimeAcc = 0f;
        initPosOnScreen = Camera.main.WorldToScreenPoint(transform.position);

        depth = (transform.position - Camera.main.transform.position).magnitude;
    }
}
