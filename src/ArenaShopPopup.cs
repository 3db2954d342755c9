/*
 * Modal purchase dialog for one arena shop item. Awake sets the panel depth, registers the static
 * instance and hides the panel. initWidget shows it, pulls it forward to z -1000, builds the item
 * box on first use and refreshes price, name, description and icon from the item's base equip
 * template. Buying passes the item to the stored callback and then closes the dialog either way.
 */
using UnityEngine;

public class ArenaShopPopup : SanguoPanel {
    public static ArenaShopPopup instance;

    public UILabel titleLabel;
    public GameObject itemBoxNode;
    private ItemBox itemBox;
    private GameObject ItemboxObj;

    public UILabel nameLabel;
    public UILabel descLabel;

    public UILabel moneyLabel;
    public UISprite moneyType;

    private Callback<SanguoArenaShop> m_call = null;

    private SanguoArenaShop m_data = null;

    public UILabel goumaiLabel;
    void initLabel()
    {
        titleLabel.text = LocalizationLoader.getNS(40157);
        goumaiLabel.text = LocalizationLoader.getNS(30059);
    }

    void Start()
    {
        initLabel();
    }
    void Awake()
    {
        GetComponent<UIPanel>().depth = 55;
        setSanguoPanelInitData();
        instance = this;
        onExit(false);
    }


	public void initWidget(SanguoArenaShop data,Callback<SanguoArenaShop> call)
    {
        onEnter(false, false);
        gameObject.transform.localPosition = new Vector3(0, 0, -1000);
        m_data = data;
        m_call = call;
        // The item box is created once and reused, so repeated opens do not stack icons.
        if (ItemboxObj == null)
        {
            ItemboxObj = Object.Instantiate(SanguoPlayer.getPrefabGameObject("UI/Prefab/itembox")) as GameObject;
            ItemboxObj.transform.parent = itemBoxNode.transform;
            ItemboxObj.transform.localScale = new Vector3(0.75f,0.75f, 1);
            ItemboxObj.transform.localPosition = new Vector3(0, 0, 0); 
            itemBox = ItemboxObj.GetComponent<ItemBox>();
        }
        updateUI();
    }

    public void updateUI()
    {
        moneyType.spriteName = SanguoPlayer.getMoneyIcon(m_data.moneyType);
        moneyLabel.text = m_data.money.ToString();

		BaseEquipTemplate bufferTemp = SanguoPlayer.getSidOnBaseEquipTemplate(m_data.sid);
		// The template's desc and name hold numeric localization keys; int.Parse throws
		// FormatException if either is not numeric.
		string descText = LocalizationLoader.getNS(int.Parse(bufferTemp.desc));
        descLabel.text = descText;
        string namText = LocalizationLoader.getNS(int.Parse(bufferTemp.name));
        nameLabel.text = namText;
        
        itemBox.setItem(m_data,-1);
    }

	public void OnBackClicked()
    {
        onExit(false);
    }

	/// <summary>
	/// Closes the dialog even when no callback is set, after logging a message.
	/// </summary>
	public void OnBuyClicked()
	{
		if (m_call != null)
        {
            m_call(m_data);
        }
        else
        {
            Debug.Log("未设置购买代理方法");
        }
        OnBackClicked();
    }

    


}
