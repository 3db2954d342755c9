/*
 * Sets Unity's global Time.timeScale to a given scale; stop restores 1.
 */
using UnityEngine;

public class MotionSlower : MonoBehaviour {

    public void start ( float scale ) {
        Time.timeScale = scale;
    }
    
    public void stop () {
        Time.timeScale = 1.0f;
    }

}
