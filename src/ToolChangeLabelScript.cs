/*
 * Rotates the attached UILabel a quarter turn at Awake when the player language type is 2 or 3,
 * and swaps its width and height.
 */
using UnityEngine;

public class ToolChangeLabelScript : MonoBehaviour
{
    public RotateLabelType rotateType = RotateLabelType.RLT_R90;

    void Awake()
    {
        if (SanguoPlayer.getPlayerLanguageType == 2 || SanguoPlayer.getPlayerLanguageType == 3)
        {
            UILabel label = gameObject.GetComponent<UILabel>();
            if (rotateType == RotateLabelType.RLT_R90)
            {
                // Adds 90 degrees to the current z angle, so any z rotation set in the scene is
                // kept.
                label.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, label.transform.localRotation.eulerAngles.z + 90));
            }
            else
            {
                label.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, label.transform.localRotation.eulerAngles.z - 90));
            }
            int temp = label.height;
            int tempw = label.width;
            int tempfs = label.fontSize;
            // Swapping the sizes keeps the rotated label on the same box, e.g. 200 wide by 40 high
            // becomes 40 wide by 200 high.
            label.height = tempw;
            label.width = temp;
        }
    }

}
