/*
 * While the callback returns true, every three seconds this turns its object off and on again,
 * which makes Unity run OnDisable and OnEnable on its components.
 */
using UnityEngine;

public class OnLineButtonPrefab : MonoBehaviour
{

    private float time;
    private CallbackB m_call;

    private float bufferTime = 3.0f;

    private void Start()
    {
        time = 0;
    }


    private void Update()
    {
        if (m_call != null && m_call() == true)
        {
            time += Time.deltaTime;
            if (time >= bufferTime)
            {
                time = 0.0f;
                gameObject.SetActive(false);
                gameObject.SetActive(true);
            }
        }
    }


    public void setCall(CallbackB call)
    {
        m_call = call;
    }

}
