/*
 * Shows up to five stars from the child objects Star1 to Star5, with a chosen NGUI depth and
 * alignment. initWidget looks up the children once, guarded by isRead. updateUI then sets depths,
 * visibility and sprites, and for left or centre alignment also sets positions.
 */
using UnityEngine;

public class StarShowPrefab : MonoBehaviour
{

	public enum StarShowAlignType{
		SSAT_Left,     		// 左对齐
		SSAT_Center,   		// 居中
		SSAT_Right,			// 右对齐
	};

	private GameObject[] stars;
    private bool isRead;
    private int starNum;
	private int m_depth;
	private StarShowAlignType m_alignType;

	public void initWidget(int val,int depth,StarShowAlignType type = StarShowAlignType.SSAT_Right){

		m_alignType = type;
		m_depth = depth;
        starNum = val;
        initUI();
        updateUI();
    }
    private void initUI()
    {
        if (isRead)
        {
            return;
        }
        isRead = true;

        stars = new GameObject[5];
        stars[0] = SanguoPlayer.getObjByName(gameObject,"Star1");
        stars[1] = SanguoPlayer.getObjByName(gameObject, "Star2");
        stars[2] = SanguoPlayer.getObjByName(gameObject, "Star3");
        stars[3] = SanguoPlayer.getObjByName(gameObject, "Star4");
        stars[4] = SanguoPlayer.getObjByName( gameObject, "Star5");


    }
    private void updateUI()
    {

		for (int i = 0;i < stars.Length;++i){
			// Stars get consecutive depths starting at depth, e.g. 10 to 14 for depth 10.
			stars[i].GetComponent<UISprite>().depth = m_depth + i;
		}

		int num = 5;

        for (int i = 0; i < num; ++i)
        {
            // Stars fill from Star5 backwards, so starNum 3 shows Star5, Star4 and Star3. Values
            // above 5 show all five and switch starNum - 5 of them, starting from Star1, to the
            // other sprite; 7 switches Star1 and Star2.
            int m = num - i - 1;
            if (i < starNum)
            {
                stars[m].SetActive(true);

                if (i + starNum - num < num)
                {
                    stars[m].GetComponent<UISprite>().spriteName = "xing002";
                }
                else
                {
                    stars[m].GetComponent<UISprite>().spriteName = "xing001";
                }
            }
            else
            {
                stars[m].SetActive(false);
            }

        }

		float gap = 17;
		Vector3[] positions = new Vector3[]{new Vector3(-34, 0, 0),new Vector3(-17, 0, 0),new Vector3(0, 0, 0),new Vector3(17, 0, 0),new Vector3(34, 0, 0)};
		int count = (starNum > num )? num : starNum;

		// Right alignment keeps the prefab positions. Left moves the shown stars to start at -34:
		// with 3 stars, Star3 to Star5 go to -34, -17 and 0. Centre spaces them 17 apart around 0:
		// -17, 0 and 17.
		if (m_alignType == StarShowAlignType.SSAT_Left){
			int mm = num - count;
			for (int i =0;i<stars.Length;++i){
				int n = i - mm;
				if (n >= 0){
					stars[i].transform.localPosition = positions[n];
				}
			}
		}
		if (m_alignType == StarShowAlignType.SSAT_Center){
			for (int i = 0;i < count;++i){
				int n = num - count + i;
				float starX = gap * (-1 * (count - 1) * 0.5f + i);
				stars[n].transform.localPosition = new Vector3(starX,0,0);
			}
		}

       
    }
}
