/*
 * Shows one mail title as a list button. initWidget stores the mail, names the object after its
 * index and fills the label, and a click hands that mail to the callback.
 */
using UnityEngine;

public class MailCellPrefab : MonoBehaviour {

    public UISprite bgSprite;
    public UILabel titleLabel;

    private SanguoMail m_mail;
    private int m_index;
    private Callback<SanguoMail> m_call;

	public void initWidget(SanguoMail mail, int index, Callback<SanguoMail> call)
    {
        m_mail = mail;
        m_index = index;
        m_call = call;
        gameObject.name = "MailCellButton_" + m_index;
        updateUI();
    }
	

	public void updateUI () 
    {
        titleLabel.text = m_mail.title;
    }


    public void OnButtonClicked()
    {
        Debug.Log("读取邮件...");
        if (m_call != null)
        {
            m_call(m_mail);
        }
    }


}
