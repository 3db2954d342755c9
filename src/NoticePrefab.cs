/*
 * Shows one selectable entry in a notice list. initWidget looks up the notice at the given index
 * in the player's notice list, copies its title into both the normal and highlighted labels, and
 * starts unselected. setChoose swaps which of the two objects is visible, and a click reports the
 * index rather than the notice itself.
 */
using UnityEngine;

public class NoticePrefab : MonoBehaviour {

    public UILabel nameLabel;
    public UILabel nameHiLabel;
    public GameObject noObj;
    public GameObject hiObj;

    private SanguoGamenotice m_notice;
    private int m_index;
    private Callback<int> m_call;

    public void initWidget(int index, Callback<int> call)
    {
        SanguoGamenotice notice = SanguoPlayer.instance.gameNoticeList[index] as SanguoGamenotice;
        m_index = index;
        m_call = call;
        m_notice = notice;
        updateUI();

    }
	
    private void updateUI()
    {
        nameLabel.text = m_notice.title;
        nameHiLabel.text = m_notice.title;
        setChoose(false);
    }


    public void setChoose(bool b)
    {
        if (b)
        {
            noObj.SetActive(false);
            hiObj.SetActive(true);
        }
        else
        {
            noObj.SetActive(true);
            hiObj.SetActive(false);
        }
    }

    public void OnClicked()
    {
        if (m_call != null)
        {
            m_call(m_index);
        }
    }

}
