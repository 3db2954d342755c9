/*
 * Drives a four-tab friends panel: the friend list, incoming requests, search or recommendations,
 * and a friend list for deletion. initWidget registers updateUI as a player state callback, picks
 * the starting tab and draws it. Every tab change or server reply ends in updateUI, which sizes
 * the scroll area and rebuilds one cell per entry through updateScrollView. Row buttons store the
 * chosen friend in friendTarget, a call method sends a request, and the matching return method
 * edits the player's lists and redraws. Gift and claim actions instead share idList, send it in
 * requests of at most ten ids, and update player dictionaries as the replies arrive.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Member order matters because setPageHisprite casts the value to an int index into hiSprites, so
/// FPT_Page1 lights hiSprites[0], FPT_Page2 lights hiSprites[1], and so on.
/// </summary>
public enum FriendPageType : byte{
    FPT_Page1,
    FPT_Page2,
    FPT_Page3,
    FPT_Page4
}

public class FriendSystemPanel : SanguoPanel{
    public static FriendSystemPanel instance = null;

    public GameObject[]   hiSprites;
    public UILabel[]      pageNoLabel;
    public UILabel[]      pageHiLabel;

    public GameObject     cellObject;
    public GameObject     nodeRoot;
    public UIWidget       scrollViewWidget;
    public UIPanel        scrollViewPanel;
	public UIScrollView	  scrollView;
    public UIWidget       scrollSprite;

    /// <summary>
    /// Holds the row objects made by updateScrollView; they are destroyed and the list refilled on
    /// every redraw.
    /// </summary>
    private ArrayList     cellArray       = new ArrayList();
    /// <summary>
    /// Only y (112) is used: it is the row pitch, so row i sits at -112*i, and half of it offsets
    /// the list root from the top.
    /// </summary>
    private Vector2       cellSize        = new Vector2(812, 112);
    /// <summary>
    /// Visible list size for the current tab, 826 by 436 normally or 826 by 374 when the search box
    /// takes space; set by the update*UI layout methods.
    /// </summary>
    private Vector2       sceollViewSize;

    public UIWidget       findWidget;
	public UILabel	      findLabel;
	public UIInput	      findInput;
    public UILabel        friendNumber;
    /// <summary>
    /// Search results from the last server reply; while this is empty, tab 3 asks for
    /// recommendations instead.
    /// </summary>
    private ArrayList     friendSelArray  = new ArrayList();
    private ArrayList     recommendArray  = new ArrayList();
    private FriendPageType pageIndex;
    /// <summary>
    /// The friend the last row button acted on. The call methods send its id, and the return
    /// handlers look it up again when the reply arrives, so it must still name that friend then.
    /// </summary>
    private SanguoFriend friendTarget;
    /// <summary>
    /// Chooses whether tab 3 draws recommendArray (true) or friendSelArray (false).
    /// </summary>
    private bool          isShowRecommend;

    /// <summary>
    /// Ids for the current gift or claim. The reply handlers read this shared list rather than the
    /// batch each request carried.
    /// </summary>
    List<long>            idList = new List<long>();

    private GameObject    TopComObj;
    private TopComPrefab  topComPrefab;

    public GameObject     yijianzsObj;
    public GameObject     yijianlqObj;
    public UILabel        yijianzsLabel;
    public UILabel        yijianlqLabel;
    public UILabel        sousuoLabel;
    public UILabel        tuijianLabel;

    /// <summary>
    /// Fills the fixed button texts from localization; called once from Start.
    /// </summary>
    private void initLabel()
    {
        sousuoLabel.text = LocalizationLoader.getNS(40177);
        yijianzsLabel.text = LocalizationLoader.getNS(40175);
        yijianlqLabel.text = LocalizationLoader.getNS(40176);
        tuijianLabel.text = LocalizationLoader.getNS(40681);
    }

    void Start()
    {
        initLabel();
    }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Removing with a fresh Callback works because delegate equality compares target and method,
    /// so this undoes the registration made in initWidget.
    /// </summary>
    void OnDestroy()
    {
        if(SanguoPlayer.instance != null)
        {
            if(SanguoPlayer.instance.stateCallbackList.Contains(new Callback(updateUI)))
            {
                SanguoPlayer.instance.stateCallbackList.Remove(new Callback(updateUI));
            }
        }
    }

    /// <summary>
    /// Entry point for showing the panel. It registers updateUI with the player so state changes
    /// redraw the panel, and it labels both the normal and highlighted tab captions. It opens on
    /// the friend tab when the player has friends, otherwise on tab 3 in recommendation mode.
    /// </summary>
    public void initWidget(){
        WQPUIManage.Instance.PushUIID(WQPUIID.UIIDHaoyou);
        if(SanguoPlayer.instance != null)
        {
            // The Contains guard keeps repeated initWidget calls from registering updateUI twice.
            if(!SanguoPlayer.instance.stateCallbackList.Contains(new Callback(updateUI)))
            {
                SanguoPlayer.instance.stateCallbackList.Add(new Callback(updateUI));
            }
        }

        pageNoLabel[0].text = LocalizationLoader.getNS(40019);
        pageNoLabel[1].text = LocalizationLoader.getNS(40020);
        pageNoLabel[2].text = LocalizationLoader.getNS(40021);
        pageNoLabel[3].text = LocalizationLoader.getNS(40022);
        pageHiLabel[0].text = LocalizationLoader.getNS(40019);
        pageHiLabel[1].text = LocalizationLoader.getNS(40020);
        pageHiLabel[2].text = LocalizationLoader.getNS(40021);
        pageHiLabel[3].text = LocalizationLoader.getNS(40022);

        onEnter(false, false);
        if(SanguoPlayer.instance.friendArray.Count > 0){
            pageIndex = FriendPageType.FPT_Page1;
        } else {
            pageIndex = FriendPageType.FPT_Page3;
        }
        isShowRecommend  = true;
        initUI();
        updateUI();
    }

    private void initUI()
    {
        // Finds the child named TopComPrefab and wires its back action to OnBackClicked.
        TopComObj = SanguoPlayer.getObjByName(gameObject,"TopComPrefab");
        topComPrefab = TopComObj.GetComponent<TopComPrefab>();
        topComPrefab.initWidget(TopComType.TCT_Friend,new Callback(OnBackClicked),LocalizationLoader.getNS(40019));
    }

    /// <summary>
    /// The one redraw path for all tabs: it hides both one-key buttons, shows them again only on
    /// tab 1, then calls that tab's layout method.
    /// </summary>
    public void updateUI(){
        setPageHisprite();
    	yijianzsObj.SetActive(false);
    	yijianlqObj.SetActive(false);
        if(pageIndex == FriendPageType.FPT_Page1)
        {
            yijianzsObj.SetActive(true);
            yijianlqObj.SetActive(true);
            updateFriendUI();
        }
        else if(pageIndex == FriendPageType.FPT_Page2)
        {
            updateRequestUI();
        }
        else if(pageIndex == FriendPageType.FPT_Page3)
        {
            // Tab 3 with no search results requests recommendations, and the panel is drawn only
            // when returnRecommend gets the reply.
            if(friendSelArray.Count <=0){
                updateRecommend();
            } else {
                updateFindUI();
            }
        }
        else
        {
            updateDeleteUI();
        }
    }

    public void setPageHisprite(){
        for(int i=0;i<hiSprites.Length;i++){
            if(i == (int)pageIndex){
                hiSprites[i].SetActive(true);
            } else {
                hiSprites[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Rebuilds the list from scratch: it destroys the old cells, makes one cell per entry under
    /// nodeRoot, and wires the row buttons by tab. For example, the third entry (i = 2) sits at y =
    /// -224.
    /// </summary>
    public void updateScrollView(){
        foreach(GameObject item in cellArray){
            GameObject.Destroy(item);
        }
        cellArray.Clear();
        // Tab 1 rows: button 1 gifts (OnZSClicked) and button 2 claims (OnLQClicked).
        if(pageIndex == FriendPageType.FPT_Page1){
            for(int i=0;i<SanguoPlayer.instance.friendArray.Count;i++){
                GameObject obj = GameObject.Instantiate(cellObject) as GameObject;
                obj.transform.parent = nodeRoot.transform;
                obj.transform.localScale = new Vector3(1f,1f,1f);
                obj.transform.localPosition = new Vector3(0,-i*cellSize.y,0);
                FriendPrefab prefab = obj.GetComponent<FriendPrefab>();
                prefab.initWidget(pageIndex,SanguoPlayer.instance.friendArray[i]);
                prefab.setCallback1(new Callback<SanguoFriend>(OnZSClicked));
                prefab.setCallback2(new Callback<SanguoFriend>(OnLQClicked));
                cellArray.Add(obj);
            }
        } else if(pageIndex == FriendPageType.FPT_Page2){
            for(int i=0;i<SanguoPlayer.instance.friendReqArray.Count;i++){
                GameObject obj = GameObject.Instantiate(cellObject) as GameObject;
                obj.transform.parent = nodeRoot.transform;
                obj.transform.localScale = new Vector3(1f,1f,1f);
                obj.transform.localPosition = new Vector3(0,-i*cellSize.y,0);
                FriendPrefab prefab = obj.GetComponent<FriendPrefab>();
                prefab.initWidget(pageIndex,SanguoPlayer.instance.friendReqArray[i]);
                prefab.setCallback1(new Callback<SanguoFriend>(callFriendButtonAgree));
                prefab.setCallback2(new Callback<SanguoFriend>(callFriendButtonDeleteReq));
                cellArray.Add(obj);
            }
        } else if(pageIndex == FriendPageType.FPT_Page3){
            // tempList ends up referring to recommendArray or friendSelArray, as chosen by
            // isShowRecommend; only button 2, apply, is wired on this tab.
            ArrayList tempList = new ArrayList();
            if(isShowRecommend){
                tempList = recommendArray;
            } else {
                tempList = friendSelArray;
            }
            for(int i=0;i<tempList.Count;i++){
                GameObject obj = GameObject.Instantiate(cellObject) as GameObject;
                obj.transform.parent = nodeRoot.transform;
                obj.transform.localScale = new Vector3(1f,1f,1f);
                obj.transform.localPosition = new Vector3(0,-i*cellSize.y,0);
                FriendPrefab prefab = obj.GetComponent<FriendPrefab>();
                prefab.initWidget(pageIndex,(SanguoFriend)tempList[i]);
                prefab.setCallback2(new Callback<SanguoFriend>(callFriendButtonApply));
                cellArray.Add(obj);
            }
        } else {
            for(int i=0;i<SanguoPlayer.instance.friendArray.Count;i++){
                GameObject obj = GameObject.Instantiate(cellObject) as GameObject;
                obj.transform.parent = nodeRoot.transform;
                obj.transform.localScale = new Vector3(1f,1f,1f);
                obj.transform.localPosition = new Vector3(0,-i*cellSize.y,0);
                FriendPrefab prefab = obj.GetComponent<FriendPrefab>();
                prefab.initWidget(pageIndex,SanguoPlayer.instance.friendArray[i]);
                prefab.setCallback2(new Callback<SanguoFriend>(callFriendButtonDeleteFriend));
                cellArray.Add(obj);
            }
        }
        // Resets the clipped panel to its origin so the new list starts at its first row.
        scrollViewPanel.transform.localPosition = new Vector3(0,0,0);
        scrollViewPanel.clipOffset = new Vector2(0,0);
    }

    /// <summary>
    /// Full-height layout without the search box. The list root sits half a row below the top: 436
    /// - 112/2 = 380.
    /// </summary>
    public void updateFriendUI(){
        findWidget.gameObject.SetActive(false);
        sceollViewSize = new Vector2(826,436);
        nodeRoot.transform.localPosition = new Vector3(0,sceollViewSize.y - cellSize.y / 2,0);
        scrollViewWidget.width = (int)sceollViewSize.x;
        scrollViewWidget.height = (int)sceollViewSize.y;
        scrollSprite.width = (int)sceollViewSize.x;
        scrollSprite.height = (int)sceollViewSize.y;
        // Centres the scroll collider at half the height, y = 218 here.
        scrollSprite.GetComponent<BoxCollider>().center = new Vector3(0,sceollViewSize.y / 2,0);
        scrollView.ResetPosition();
        // The counter always shows a fixed "/30" suffix after the count.
        friendNumber.text = SanguoPlayer.instance.friendArray.Count+"/30";
        updateScrollView();
    }

    public void updateRequestUI(){
        findWidget.gameObject.SetActive(false);
        sceollViewSize = new Vector2(826,436);
        nodeRoot.transform.localPosition = new Vector3(0,sceollViewSize.y - cellSize.y / 2,0);
        scrollViewWidget.width = (int)sceollViewSize.x;
        scrollViewWidget.height = (int)sceollViewSize.y;
        scrollSprite.width = (int)sceollViewSize.x;
        scrollSprite.height = (int)sceollViewSize.y;
        scrollSprite.GetComponent<BoxCollider>().center = new Vector3(0,sceollViewSize.y / 2,0);
        scrollView.ResetPosition();
        // On this tab the counter shows the number of requests, not friends.
        friendNumber.text = SanguoPlayer.instance.friendReqArray.Count+"/30";
        updateScrollView();
    }

    /// <summary>
    /// Tab 3 layout: it shows the search box and clears its text, then shrinks the list to 374, so
    /// the root sits at 374 - 56 = 318. It draws recommendations or search results according to
    /// isShowRecommend.
    /// </summary>
    public void updateFindUI(){
        findWidget.gameObject.SetActive(true);
        findLabel.text = LocalizationLoader.getNS(40097);
        findInput.value = String.Empty;
        sceollViewSize = new Vector2(826,374);
        nodeRoot.transform.localPosition = new Vector3(0,sceollViewSize.y - cellSize.y / 2,0);
        scrollViewWidget.width = (int)sceollViewSize.x;
        scrollViewWidget.height = (int)sceollViewSize.y;
        scrollSprite.width = (int)sceollViewSize.x;
        scrollSprite.height = (int)sceollViewSize.y;
        scrollSprite.GetComponent<BoxCollider>().center = new Vector3(0,sceollViewSize.y / 2,0);
        scrollView.ResetPosition();
        // The counter shows the friendSelArray count even while recommendations are listed.
        friendNumber.text = friendSelArray.Count+"/30";
        updateScrollView();
    }

    /// <summary>
    /// Sends the recommendation request; drawing waits for returnRecommend.
    /// </summary>
    private void updateRecommend()
    {
        isShowRecommend = true;
        SanguoNetFriend netFriend = new SanguoNetFriend();
        netFriend.getRecommend(returnRecommend);
    }

    private void returnRecommend(NetMessageModel message)
    {
        // The leading byte is read and ignored. The next byte is the entry count, so at most 255
        // friends are read.
        message.ReadByte();
        recommendArray.Clear();
        int count = (int)message.ReadByte();
        for (int i = 0; i < count; i++)
        {
            SanguoFriend  friend = message.ReadFriend();
            recommendArray.Add(friend);
        }
        // Calls updateFindUI directly, not updateUI, so it does not re-enter the empty-results
        // check that sent this request.
        updateFindUI();
    }

    public void updateDeleteUI(){
        findWidget.gameObject.SetActive(false);
        sceollViewSize = new Vector2(826,436);
        nodeRoot.transform.localPosition = new Vector3(0,sceollViewSize.y - cellSize.y / 2,0);
        scrollViewWidget.width = (int)sceollViewSize.x;
        scrollViewWidget.height = (int)sceollViewSize.y;
        scrollSprite.width = (int)sceollViewSize.x;
        scrollSprite.height = (int)sceollViewSize.y;
        scrollSprite.GetComponent<BoxCollider>().center = new Vector3(0,sceollViewSize.y / 2,0);
        scrollView.ResetPosition();
        friendNumber.text = SanguoPlayer.instance.friendArray.Count+"/30";
        updateScrollView();
    }

    /// <summary>
    /// Sends the search key; returnFriendSelList handles the reply.
    /// </summary>
    public void callFriendSelList(string key){
        SanguoNetFriend netFriend = new SanguoNetFriend();
        netFriend.getFriendSelList(key,returnFriendSelList);
    }

    /// <summary>
    /// Refuses to send a friend request when friendTarget is already in friendArray, and shows a
    /// one-button popup instead.
    /// </summary>
    public void callFriendReq(){
        for(int i=0;i<SanguoPlayer.instance.friendArray.Count;i++){
            if(((SanguoFriend)SanguoPlayer.instance.friendArray[i]).id == friendTarget.id){
                string text = LocalizationLoader.getNS(40449);
                PopupLayer.instance.initWidget(text,null,null);
                PopupLayer.instance.setShow2Button(false);
                return;
            }
        }
        SanguoNetFriend netFriend = new SanguoNetFriend();
        netFriend.getFriendReq(friendTarget.id,friendTarget.name,returnFriendReq);
    }

    public void callFriendAdd(){
        SanguoNetFriend netFriend = new SanguoNetFriend();
        netFriend.getFriendAdd(friendTarget.id,returnFriendAdd);
    }

    public void callFriendDel(){
        SanguoNetFriend netFriend = new SanguoNetFriend();
        netFriend.getFriendDel(friendTarget.id,returnFriendDel);
    }

    public void callFriendDelreq(){
        SanguoNetFriend netFriend = new SanguoNetFriend();
        netFriend.getFriendDelreq(friendTarget.id,returnFriendDelreq);
    }

    /// <summary>
    /// Switches tab 3 to search results. If the server returns zero entries, friendSelArray stays
    /// empty, so the updateUI call fetches recommendations again.
    /// </summary>
    public void returnFriendSelList(NetMessageModel message){
        message.ReadByte();
        isShowRecommend = false;
        friendSelArray.Clear();
        int count = (int)message.ReadByte();
        if(count > 0){
            for(int i=0;i<count;i++){
                SanguoFriend  friend = message.ReadFriend();
                friendSelArray.Add(friend);
            }
        } else {
            Debug.Log("没有该玩家");
        }
        updateUI();
    }

    /// <summary>
    /// After a request is sent, this drops the target from the search results. If that empties
    /// them, the redraw falls back to recommendations. Only the first id match is removed.
    /// </summary>
    public void returnFriendReq(NetMessageModel message){
        string text = LocalizationLoader.getNS(40015);
        PopupLayer.instance.initWidget(text,null,null);
        PopupLayer.instance.setShow2Button(false);
        for(int i=0;i<friendSelArray.Count;i++){
            SanguoFriend friend = (SanguoFriend)friendSelArray[i];
            if(friendTarget.id == friend.id){
                friendSelArray.RemoveAt(i);
                break;
            }
        }
        updateUI();
    }

    /// <summary>
    /// On accept, this removes the request, stamps friendAddTime with the current time, and appends
    /// friendTarget to the friends. The stamp makes OnZSClicked and the one-key gift skip this
    /// friend on the day it was added.
    /// </summary>
    public void returnFriendAdd(NetMessageModel message){
        string text = LocalizationLoader.getNS(40016);
        PopupLayer.instance.initWidget(text,null,null);
        PopupLayer.instance.setShow2Button(false);
        for(int i=0;i<SanguoPlayer.instance.friendReqArray.Count;i++){
            SanguoFriend friend = (SanguoFriend)SanguoPlayer.instance.friendReqArray[i];
            if(friendTarget.id == friend.id){
                SanguoPlayer.instance.friendReqArray.RemoveAt(i);
                break;
            }
        }
        friendTarget.friendAddTime = SanguoPlayer.getCurrentTimestamp();
        SanguoPlayer.instance.friendArray.Add(friendTarget);
        updateUI();
        FunctionHintComn.getInstance.updateUI();
    }

    /// <summary>
    /// Removes only the first friend whose id matches friendTarget's, then redraws.
    /// </summary>
    public void returnFriendDel(NetMessageModel message){
        for(int i=0;i<SanguoPlayer.instance.friendArray.Count;i++){
            SanguoFriend friend = (SanguoFriend)SanguoPlayer.instance.friendArray[i];
            if(friendTarget.id == friend.id){
                SanguoPlayer.instance.friendArray.RemoveAt(i);
                break;
            }
        }
        updateUI();
    }

    /// <summary>
    /// Removes the first matching entry from the request list and also refreshes FunctionHintComn.
    /// </summary>
    public void returnFriendDelreq(NetMessageModel message){
        for(int i=0;i<SanguoPlayer.instance.friendReqArray.Count;i++){
            SanguoFriend friend = (SanguoFriend)SanguoPlayer.instance.friendReqArray[i];
            if(friendTarget.id == friend.id){
                SanguoPlayer.instance.friendReqArray.RemoveAt(i);
                break;
            }
        }
        updateUI();
        FunctionHintComn.getInstance.updateUI();
    }

	/// <summary>
	/// Pops the UI id pushed in initWidget before leaving.
	/// </summary>
	public void OnBackClicked(){
        WQPUIManage.Instance.PopUIID();
		onExit(false);
	}

    /// <summary>
    /// Searches only when the input is non-empty and has no spaces. For example, "ab c" is 4 long
    /// but 3 long with spaces removed, so it shows recommendations instead.
    /// </summary>
    public void OnFindClicked(){
        if(findInput.value != String.Empty && findInput.value.Replace(" ",String.Empty).Length == findInput.value.Length){
            callFriendSelList(findInput.value);
        } else {
            updateRecommend();
        }
    }

    /// <summary>
    /// Each tab handler redraws only when the tab actually changes.
    /// </summary>
    public void OnPage1Clicked(){
        if(pageIndex != FriendPageType.FPT_Page1){
            pageIndex = FriendPageType.FPT_Page1;
            updateUI();
        }
    }

    public void OnPage2Clicked(){
        if(pageIndex != FriendPageType.FPT_Page2){
            pageIndex = FriendPageType.FPT_Page2;
            updateUI();
        }
    }

    public void OnPage3Clicked(){
        if(pageIndex != FriendPageType.FPT_Page3){
            pageIndex = FriendPageType.FPT_Page3;
            // Re-entering tab 3 always shows recommendations, even when old search results remain
            // in friendSelArray.
            isShowRecommend = true;
            updateUI();
        }
    }

    public void OnPage4Clicked(){
        if(pageIndex != FriendPageType.FPT_Page4){
            pageIndex = FriendPageType.FPT_Page4;
            updateUI();
        }
    }

    /// <summary>
    /// Opens the private chat page for this friend.
    /// </summary>
    public void callFriendButtonChat(SanguoFriend friend){
        friendTarget = friend;
        SystemChatPanel.instance.initWidget(friendTarget.id,friendTarget.name,SystemChatPanel.SystemChatPageType.SCPT_Shiliao);
    }

    /// <summary>
    /// Accept checks run in order: first whether the friend list is full (getFriendIsFill), then
    /// whether this person is already a friend. Either case shows a popup and sends nothing.
    /// </summary>
    public void callFriendButtonAgree(SanguoFriend friend){
        friendTarget = friend;
        if(SanguoPlayer.getFriendIsFill()) {
            string text = LocalizationLoader.getNS(40018);
            PopupLayer.instance.initWidget(text,null,null);
            PopupLayer.instance.setShow2Button(false);
            return;
        }
        for(int i=0;i<SanguoPlayer.instance.friendArray.Count;i++){
            if(((SanguoFriend)SanguoPlayer.instance.friendArray[i]).id == friendTarget.id){
                string text = LocalizationLoader.getNS(40017);
                PopupLayer.instance.initWidget(text,null,null);
                PopupLayer.instance.setShow2Button(false);
                return;
            }
        }
        callFriendAdd();
    }

    public void callFriendButtonApply(SanguoFriend friend){
        friendTarget = friend;
        callFriendReq();
    }

    /// <summary>
    /// Deletion goes through a popup, with deleteCall passed as its callback to send the request.
    /// </summary>
    public void callFriendButtonDeleteFriend(SanguoFriend friend){
        friendTarget = friend;
        string text = LocalizationLoader.getNS(40014);
        PopupLayer.instance.initWidget(text, new Callback(deleteCall), null);
    }

    void deleteCall(){
        callFriendDel();
    }

    /// <summary>
    /// Rejecting a request sends it at once, with no popup.
    /// </summary>
    public void callFriendButtonDeleteReq(SanguoFriend friend){
        friendTarget = friend;
        callFriendDelreq();
    }

    /// <summary>
    /// Gifts to one friend, unless the friend was added today, in which case a toast is queued
    /// instead. The id goes into idList so that returnZSClicked can read it.
    /// </summary>
    public void OnZSClicked(SanguoFriend friend){
        if(SanguoPlayer.getIsEqualDay(friend.friendAddTime))
        {
            SanguoHome.xialaList.Add(LocalizationLoader.getNS(40415));
            return;
        }
        idList.Clear();
        idList.Add(friend.id);
        SanguoNetFriend netFriend = new SanguoNetFriend();
        netFriend.getZengsong(idList,returnZSClicked);
    }

    /// <summary>
    /// Claims from one friend, counting each claim as 2 stamina. With stamina 98 of 100 and one id,
    /// 98 + 2 = 100 is not over the cap, so it claims at once; at 99 it asks for confirmation
    /// first. At or above the cap it only shows a popup.
    /// </summary>
    public void OnLQClicked(SanguoFriend friend){
        idList.Clear();
        idList.Add(friend.id);
        if (SanguoPlayer.instance.stamina < SanguoPlayer.instance.TiliMaxMax)
        {
            if (SanguoPlayer.instance.stamina + idList.Count * 2 > SanguoPlayer.instance.TiliMaxMax)
            {
                PopupLayer.instance.initWidget(LocalizationLoader.getNS(40601), new Callback(callLQtili), null);
            }
            else
            {
                callLQtili();
            }
        }
        else
        {
            PopupLayer.instance.initWidget(LocalizationLoader.getNS(40445), null, null);
        }
    }

    /// <summary>
    /// Gifts to every friend not added today and not already in myTili, in batches of ten. For
    /// example, 23 ids give (23 + 9) / 10 = 3 requests, covering indexes 0-9, 10-19 and 20-22.
    /// </summary>
    public void OnOnekeyZSClicked()
    {
        idList.Clear();
        for (int i = 0; i < SanguoPlayer.instance.friendArray.Count; i++)
        {
            if (!SanguoPlayer.getIsEqualDay(((SanguoFriend)SanguoPlayer.instance.friendArray[i]).friendAddTime) && !SanguoPlayer.instance.myTili.ContainsKey(((SanguoFriend)SanguoPlayer.instance.friendArray[i]).id))
            {
                idList.Add(((SanguoFriend)SanguoPlayer.instance.friendArray[i]).id);
            }
        }
        if (idList.Count <= 0)
        {
            SanguoHome.xialaList.Add(LocalizationLoader.getNS(40424));
            return;
        }
        int pageCount = (idList.Count + 9) / 10;
        for (int i = 0; i < pageCount; i++)
        {
            List<long> tempList = new List<long>();
            int end = idList.Count > (i + 1) * 10 ? (i + 1) * 10 : idList.Count;
            for (int j = i * 10; j < end; j++)
            {
                tempList.Add(idList[j]);
            }
            SanguoNetFriend netFriend = new SanguoNetFriend();
            netFriend.getZengsong(tempList, returnZSClicked);
        }
    }

	/// <summary>
	/// Collects the friends whose friendTili entry exists and is false, then applies the
	/// OnLQClicked stamina check to the whole count.
	/// </summary>
	public void OnOnekeyLQClicked()
    {
        idList.Clear();
        for (int i = 0; i < SanguoPlayer.instance.friendArray.Count; i++)
        {
            if (SanguoPlayer.instance.friendTili.ContainsKey(((SanguoFriend)SanguoPlayer.instance.friendArray[i]).id) && SanguoPlayer.instance.friendTili[((SanguoFriend)SanguoPlayer.instance.friendArray[i]).id] == false)
            {
                idList.Add(((SanguoFriend)SanguoPlayer.instance.friendArray[i]).id);
            }
        }
        if (idList.Count <= 0)
        {
            SanguoHome.xialaList.Add(LocalizationLoader.getNS(40425));
            return;
        }
        if (SanguoPlayer.instance.stamina < SanguoPlayer.instance.TiliMaxMax)
        {
            if (SanguoPlayer.instance.stamina + idList.Count * 2 > SanguoPlayer.instance.TiliMaxMax)
            {
                PopupLayer.instance.initWidget(LocalizationLoader.getNS(40601), new Callback(callLQtili), null);
            }
            else
            {
                callLQtili();
            }
        }
        else
        {
            PopupLayer.instance.initWidget(LocalizationLoader.getNS(40445), null, null);
        }
    }

    /// <summary>
    /// Splits idList into requests of at most ten ids, the same way as OnOnekeyZSClicked.
    /// </summary>
    private void callLQtili()
    {
        int pageCount = (idList.Count + 9) / 10;

        for (int i = 0; i < pageCount; i++)
        {
            List<long> tempList = new List<long>();
            int end = idList.Count > (i + 1) * 10 ? (i + 1) * 10 : idList.Count;
            for (int j = i * 10; j < end; j++)
            {
                tempList.Add(idList[j]);
            }
            SanguoNetFriend netFriend = new SanguoNetFriend();
            netFriend.getLingqu(tempList, returnLQClicked);
        }

    }

    /// <summary>
    /// Runs once per batch reply but walks all of idList. While idList is unchanged, the
    /// ContainsKey guard means the first reply records every id in myTili and raises friendQmd
    /// (starting at 1). Later replies only queue another toast.
    /// </summary>
    private void returnZSClicked(NetMessageModel message)
    {

		for(int i=0;i<idList.Count;i++){
            if (!SanguoPlayer.instance.myTili.ContainsKey(idList[i]))
            {
                SanguoPlayer.instance.myTili.Add(idList[i], 0);
                if (SanguoPlayer.instance.friendQmd.ContainsKey(idList[i]))
                {
                    SanguoPlayer.instance.friendQmd[idList[i]] = SanguoPlayer.instance.friendQmd[idList[i]] + 1;
                }
                else
                {
                    SanguoPlayer.instance.friendQmd.Add(idList[i], 1);
                }
            }
		}
		SanguoHome.xialaList.Add(LocalizationLoader.getNS(40666));

        updateUI();
    }

    /// <summary>
    /// Marks every id in idList as claimed, then skips a byte and shows the int that follows in the
    /// toast.
    /// </summary>
    private void returnLQClicked(NetMessageModel message)
    {
        for (int i = 0; i < idList.Count; i++)
        {
            SanguoPlayer.instance.friendTili[idList[i]] = true;
        }

        message.ReadByte();
        int count = message.ReadInt();

        SanguoHome.xialaList.Add(String.Format(LocalizationLoader.getNS(40770), count));


        updateUI();
    }
}
