/*
 * Lets the player pick the game language from a two-column list. The choices come from the
 * language PlayerTemplate, whose levelUpExpsInts array is read as pairs: a language type followed
 * by the localization id of its display name. Picking a language other than the current one opens
 * a confirmation popup. Confirming stores the new type, applies it through
 * SanguoPlayer.SetLanguage and quits the application. initUI looks up the child objects only once,
 * and the panel is shown and hidden by moving it between the origin and an off-screen position.
 */
using UnityEngine;
using System.Collections.Generic;

public class SystemLanguagePanel : MonoBehaviour
{
    GameObject BackButton;
    GameObject ScrollView;
    GameObject RootNode;
    GameObject CellObject;
    UILabel LanguageTitleLabel;
    /// <summary>
    /// Set after the first initUI, so later openings skip the child lookups and the listener
    /// hook-up.
    /// </summary>
    bool isRead = false;
    /// <summary>
    /// Holds the language chosen in CallLanguage until ChangeCall runs on confirmation.
    /// </summary>
    LanguageData bufData;

    Vector2 cellSize = new Vector2(240, 56);
    List<GameObject> listCells = new List<GameObject>();
    public static SystemLanguagePanel instance = null;
    void Awake()
    {
        instance = this;
        // Starts off screen; initWidget brings the panel to the origin.
        this.gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
    }
    void initUI()
    {
        if (isRead)
        {
            return;
        }
        BackButton = SanguoPlayer.getObjByName(this.gameObject, "BackButton");
        ScrollView = SanguoPlayer.getObjByName(this.gameObject, "ScrollView");
        RootNode = SanguoPlayer.getObjByName(this.gameObject, "RootNode");
        // Loads the cell prefab from Resources rather than finding it among the panel's children.
        CellObject = SanguoPlayer.getPrefabGameObject("UI/Prefab/LanguagePrefab");
        LanguageTitleLabel = SanguoPlayer.getObjByName(this.gameObject, "LanguageTitleLabel").GetComponent<UILabel>();
        UIEventListener.Get(BackButton).onClick = ButClicked;

        LanguageTitleLabel.text = LocalizationLoader.getNS(40749);

        isRead = true;
    }
    public void initWidget()
    {
        this.gameObject.transform.localPosition = new Vector3(0, 0, 0);

        initUI();
        updateUI();
    }
    void updateUI()
    {
        // Existing cells are destroyed first, so each initWidget rebuilds the list from scratch
        // instead of adding to it.
        for (int i = 0; i < listCells.Count; i++)
        {
            Destroy(listCells[i]as GameObject);
        }
        listCells.Clear();

        PlayerTemplate PlayerTemp = PlayerTemplate.getTemplate(PlayerTemplate.sanguoLanguageSid);
        int n = 0;
        // Steps by two and reads i and i + 1, so the array is expected to have an even length, one
        // pair per language.
        for (int i = 0; i < PlayerTemp.levelUpExpsInts.Length; i += 2)
        {
            GameObject cell = Instantiate(CellObject)as GameObject;
            cell.transform.parent = RootNode.transform;
            cell.transform.localScale = new Vector3(1, 1, 1);
            // Even n goes in the left column at x -160 and odd n in the right at x 160; the row is
            // n / 2. For example, n = 3 gives (160, -56).
            if (n % 2 == 0)
            {
                cell.transform.localPosition = new Vector3(-160, -1 * (n / 2) * cellSize.y, 0);
            }
            else
            {
                cell.transform.localPosition = new Vector3(160, -1 * (n / 2) * cellSize.y, 0);
            }
            LanguageData data = new LanguageData();
            data.LanguageType = PlayerTemp.levelUpExpsInts[i] ;
            data.LanguageName =LocalizationLoader.getNS( PlayerTemp.levelUpExpsInts[i + 1]) ;
            LanguagePrefab script = cell.GetComponent<LanguagePrefab>();
            script.initWidget(data, CallLanguage);
            n++;
            listCells.Add(cell);
        }
    }
    void CallLanguage(LanguageData data)
    {
        bufData = data;
        // Choosing the language already in use does nothing: no popup appears.
        if (bufData.LanguageType != SanguoPlayer.getPlayerLanguageType)
        {
            // Passes null as the third argument, so only confirming leads to ChangeCall.
            PopupLayer.instance.initWidget(LocalizationLoader.getNS(40750), ChangeCall, null);
        }
    }
    void ChangeCall()
    {
        SanguoPlayer.getPlayerLanguageType = bufData.LanguageType;
        SanguoPlayer.SetLanguage();
        // The new language takes effect only after a restart, so the app quits right after saving
        // it.
        Application.Quit ();
    }
    void ButClicked(GameObject obj)
    {
        switch (obj.name)
        {
            case "BackButton":
                OnBackClicked();
                break;
        }
    }
    void OnBackClicked()
    {
        this.gameObject.transform.localPosition = new Vector3(5000, 5000, 0);
    }
}
