/*
 * Fills one top card slot from m_info. When a card is set it shows the name, effect text and
 * level; when m_info is null it shows a blank slot with hidden labels. Child widgets are looked up
 * again on every RefreshIinfo call.
 */
using UnityEngine;

public class GuildCardTopItem : MonoBehaviour
{

    public CardInfo m_info;

    private UISprite SpriteIcon;
    private UISprite Sprite;
    private UILabel LabelDes01;
    private UILabel LabelDes02;
    private UILabel LabelDes03;



    void Start()
    {
    
    }


    void Update()
    {

    }

    public void RefreshIinfo()
    {

        Sprite = SanguoPlayer.getObjByName(gameObject, "Sprite").GetComponent<UISprite>();
        SpriteIcon = SanguoPlayer.getObjByName(gameObject, "SpriteIcon").GetComponent<UISprite>();
        LabelDes01 = SanguoPlayer.getObjByName(gameObject, "LabelDes01").GetComponent<UILabel>();
        LabelDes02 = SanguoPlayer.getObjByName(gameObject, "LabelDes02").GetComponent<UILabel>();
        LabelDes03 = SanguoPlayer.getObjByName(gameObject, "LabelDes03").GetComponent<UILabel>();

        // A null m_info means an empty slot, not an error.
        if (m_info != null)
        {
            LabelDes01.gameObject.SetActive(true);
            LabelDes02.gameObject.SetActive(true);
            LabelDes03.gameObject.SetActive(true);
            Sprite.gameObject.SetActive(true);

            GuildCardTemplate tem = GuildCardTemplate.getGuildCardBySid(m_info.sid);
            LabelDes01.text = LocalizationLoader.manager[int.Parse(tem.name)];

            // The effect text depends on the template's type and the card's level.
            LabelDes02.text = LocalizationLoader.getNS(30263) 
                + ":" + SanguoPlayer.getGuildCardDes(tem.type, m_info.level);
            LabelDes03.text = "Lv." + m_info.level;
        }
        else
        {
            LabelDes01.gameObject.SetActive(false);
            LabelDes02.gameObject.SetActive(false);
            LabelDes03.gameObject.SetActive(false);
            Sprite.gameObject.SetActive(false);
            // Texts are reset so hidden labels hold nothing from a previous card; LabelDes02 keeps
            // only its heading.
            LabelDes01.text = string.Empty;
            LabelDes02.text = LocalizationLoader.getNS(30263) + ":";
        }
    }
}
