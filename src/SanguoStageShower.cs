/*
 * Holds a stage sid on a component; Start and Update are empty.
 */
using UnityEngine;
using LitJson;

public class SanguoStageShower : MonoBehaviour
{
    public int sid;

    void Start()
    {

    }

    void Update()
    {

    }
}
