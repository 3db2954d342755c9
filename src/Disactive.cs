/*
 * Deactivates its GameObject once more than time seconds pass, resetting the counter so the next
 * activation waits again.
 */
using UnityEngine;

public class Disactive : MonoBehaviour
{
    private float acc;
    public float time;

    private void Start()
    {
        this.acc = 0f;
    }

    private void Update()
    {
        this.acc += Time.deltaTime;
        if (this.acc > this.time)
        {
            this.acc = 0f;
            base.gameObject.SetActive(false);
        }
    }
}
