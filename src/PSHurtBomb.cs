/*
 * Stores an attacker and a skill effect template id. It has no behaviour of its own.
 */
using UnityEngine;

public class PSHurtBomb : MonoBehaviour
{
    [HideInInspector]
    public Character attacker;
    [HideInInspector]
    public int skillEffectTemplateSID;
    
}
