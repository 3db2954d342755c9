/*
 * A timed, damage-absorbing aura. born resets its age and HP, Update ends it after lifeInTime
 * seconds, and active subtracts damage and ends it at zero HP. die tells the provider, leaves the
 * field's aura list and destroys the object.
 */
using UnityEngine;

public class Aura : MonoBehaviour {

    public float lifeInTime;
    private float lifeAcc = 0f;

    public float area;

    public Character.Side targetCharacterSide;

    public Character provider;

    private int hp = 0;
    public int maxHP;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        lifeAcc += Time.deltaTime;
        if (lifeAcc > lifeInTime)
        {
            die();
        }
	}

    public void born()
    {
        lifeAcc = 0f;
        hp = maxHP;
    }

    public void die()
    {
        provider.auraFinished();
        Field.instance.auraList.Remove(this);
        Destroy(gameObject);
    }

    public void active(int damage)
    {
        hp -= damage;
        if (hp <= 0)
        {
            die();
        }
    }

    public void shake(float duration)
    {
        // Cancelling and resetting the scale first lets a new shake interrupt a running one
        // cleanly.
        LeanTween.cancel(gameObject);
        gameObject.transform.localScale = new Vector3(1, 1, 1);
        LeanTween.scale(gameObject, new Vector3(0.9f, 1.1f, 0.95f), duration / 2);
        // The squash takes half the duration and the return to unit scale takes 1.5× the duration.
        LeanTween.scale(gameObject, new Vector3(1, 1, 1), duration * 1.5f).setDelay(duration/2);
    }

    public bool isCharacterInArea(Character c)
    {
        // Only the side is compared.
        if (c.side != targetCharacterSide)
        {
            return false;
        }
        return true;
    }
}
