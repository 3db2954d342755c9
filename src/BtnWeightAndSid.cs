/*
 * Component storing an integer weight and a sid, which defaults to -1.
 */
using UnityEngine;

public class BtnWeightAndSid : MonoBehaviour
{
    public int weight;
    public int sid = -1;
    void Start()
    {
    }
    void Update()
    {
    }
};
