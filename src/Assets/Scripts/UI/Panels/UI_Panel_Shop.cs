using System.Collections.Generic;
using PribeNex;
using MUI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI view class.
/// </summary>
public class UI_Panel_Shop : MView<UIGamePlayPanel>
{
	// inspector ------------------------------------------------------------------
	public GameObject        starterPackItem;
	public GameObject        doubelCoinsItem;
	public UI_GamePlayManager uiManager;
	public ViewSubCategoryController subController;

	[Header("Free items")]
	public Text          itemCounterLabel;
	public GameObject    itemCounterObject;
	public GameObject    free_FacebookLogin;
	public GameObject    free_VdoDiamond;
	public GameObject    free_VdoMysteryBox;
	public GameObject    free_FbLikeUs;
	public GameObject    free_VdoUnityCoins;

	[Header("Skip Missions")]
	public List<UI_ShoopSkipMissionItem> skipMissionItems = new List<UI_ShoopSkipMissionItem>();

	// code -----------------------------------------------------------------------
	private System.Action _closeWaitingScreen;

	public override UIGamePlayPanel Type { get { return UIGamePlayPanel.Shop; } }

	void Update()
	{
		if (this.isInTransition == false && Input.GetKeyDown(KeyCode.Escape))
		{
			this.OnButtonBack();
		}
	}

	// events ---------------------------------------------------------------------
	public void OnButtonBack()
	{
		this.uiManager.SwitchPanel(UIGamePlayPanel.MainMenu);
	}

	// callbacks ------------------------------------------------------------------
	public override void Show()
	{
		UiTopBar.Instance.SetUiBackground(true);
		GlobalMessenger.OnPlayerInventoryChanged += OnInventoryChanged ;
		MissionManager.Instance.onMissionSetUpdated += RebuildSkipMissionItems;
		UiTopBar.Instance.SetVisible(true, true, false, false, false);
		base.Show();
		RebuildFreeCategory();
		RebuildSkipMissionItems();
		AdsManager.Instance.onVideoCooldownDone += RebuildFreeCategory;
		OnInventoryChanged();
	}

	public override void OnShowed()
	{
		this.subController.Activate();
		base.OnShowed();
	}

	public override void Hide()
	{
		this.subController.HideAllSubcategories();
		GlobalMessenger.OnPlayerInventoryChanged -= OnInventoryChanged;
		MissionManager.Instance.onMissionSetUpdated -= RebuildSkipMissionItems;
		AdsManager.Instance.onVideoCooldownDone -= RebuildFreeCategory;
		base.Hide();
	}

	public override void HideImmediately()
	{
		this.subController.HideAllSubcategories();
		base.HideImmediately();
	}

	void OnDestroy()
	{
		GlobalMessenger.OnPlayerInventoryChanged -= OnInventoryChanged;
		MissionManager.Instance.onMissionSetUpdated -= RebuildSkipMissionItems;
		AdsManager.Instance.onVideoCooldownDone -= RebuildFreeCategory;
	}

	public override void OnHided()
    {
		UiTopBar.Instance.SetUiBackground(false);
		base.OnHided();
	}

	// ----------------------------------------------------------------------------
	void OnInventoryChanged()
	{
		this.starterPackItem.SetActive(GameData.Instance.playerInventory.GetItemAmount("buddyrun_item_starter_pack") == 0);
		this.doubelCoinsItem.SetActive(GameData.Instance.playerInventory.GetItemAmount("buddyrun_item_double_coins") == 0);
	}
	
	// free -----------------------------------------------------------------------
	void RebuildFreeCategory()
	{
		int itemCounter = 0;

		// diamond
		if(AdsManager.Instance.HasRewardedVideo(false))
		{
			itemCounter++;
			this.free_VdoDiamond.SetActive(!GameData.Instance.hasClaimedVideoGemBonus);
			this.free_VdoMysteryBox.SetActive(GameData.Instance.hasClaimedVideoGemBonus);
		}
		else
		{
			this.free_VdoDiamond.SetActive(false);
			this.free_VdoMysteryBox.SetActive(false);
		}

		// unity coins
		if(AdsManager.Instance.HasRewardedVideo(false))
		{
			itemCounter++;
			this.free_VdoUnityCoins.SetActive(true);
		}
		else
		{
			this.free_VdoUnityCoins.SetActive(false);
		}

		// social
		if(GameData.Instance.isSocial)
		{
			this.free_FacebookLogin.SetActive(false);
		}
		else
		{
			itemCounter++;
			this.free_FacebookLogin.SetActive(true);
		}

		// fb like us
		if(GameData.Instance.hasClaimedFbLikeBonus == false)
		{
			this.free_FbLikeUs.SetActive(true);
			itemCounter++;
		}
		else
		{
			this.free_FbLikeUs.SetActive(false);
		}

		// button steps
		if(itemCounter == 0)
		{
			this.itemCounterObject.SetActive(false);
		}
		else
		{
			this.itemCounterLabel.text = "!";
			this.itemCounterObject.SetActive(true);
		}
	}

	// events
	public void OnButton_LoginToFacebook()
	{
		PopupManager.Instance.CreatePopup<FacebookConnectPopupData>(
			PopupType.FacebookConnect,
			new FacebookConnectPopupData(this.OnConnectedToFacebookInGame)
		);
	}

	private void OnConnectedToFacebookInGame(bool success)
	{
		if(success)
		{
			this.uiManager.SwitchPanel(UIGamePlayPanel.MainMenu);
			this.free_FacebookLogin.SetActive(false);
		}
	}

	public void OnButton_LikeUsOnFacebook()
	{
		Application.OpenURL(ConstData.FB_LIKE_URL);
		GsController.ClaimBonus(BonusCode.FB_LIKE, null);
		GameData.Instance.hasClaimedFbLikeBonus = true;
		this.free_FbLikeUs.SetActive(false);
		RebuildFreeCategory();
	}

	public void OnButton_WatchVdo_Chartboost()
	{
		this._closeWaitingScreen = PopupManager.Instance.CreateWaitingPopup(string.Empty, false);
		AdsManager.Instance.ShowRewardedVideo(OnRewardedVdoDone_Chartboost);

		free_VdoDiamond.SetActive(false);
		free_VdoMysteryBox.SetActive(false);
		itemCounterObject.SetActive(false);
	}

	void OnRewardedVdoDone_Chartboost(bool success)
	{
		if(success == true)
		{
			// diamond
			if(GameData.Instance.hasClaimedVideoGemBonus == false)
			{
				GameData.Instance.hasClaimedVideoGemBonus = true;

				GsController.ClaimBonus(BonusCode.VIDEO_GEM, null);
			}
			// mystery box
			else
			{
				PopupManager.Instance.CreatePopup<MysteryBoxPopupPopupData>(
					PopupType.MysteryBox,
					new MysteryBoxPopupPopupData(null)
				);
			}
		}
		else
		{
			PopupManager.Instance.CreateTooltip(Language.Get("__ERROR_TOOLTIP"));
		}

		if(_closeWaitingScreen != null)
		{
			_closeWaitingScreen.Invoke();
		}

		Invoke("RebuildFreeCategory", 1.0f);
	}

	public void OnButton_WatchVdo_Unity()
	{
		this._closeWaitingScreen = PopupManager.Instance.CreateWaitingPopup(string.Empty, false);
		AdsManager.Instance.ShowRewardedVideo(OnRewardedVdoDone_Unity);

		free_VdoUnityCoins.SetActive(false);
		itemCounterObject.SetActive(false);
	}

	void OnRewardedVdoDone_Unity(bool success)
	{
		if(success == true)
		{
			GsController.ClaimBonus(BonusCode.VIDEO_UNITY_COINS, null);

		}
		else
		{
			PopupManager.Instance.CreateTooltip(Language.Get("__ERROR_TOOLTIP"));
		}

		if(_closeWaitingScreen != null)
		{
			_closeWaitingScreen.Invoke();
		}

		Invoke("RebuildFreeCategory", 1.0f);
	}
	
	// skip missions --------------------------------------------------------------
	void RebuildSkipMissionItems()
	{
		MissionSet currentDailyMissionSet = MissionManager.Instance.GetCurrentMissionSet();
		MissionStatus missionState = MissionManager.Instance.missionStatus;

		if(currentDailyMissionSet == null || missionState == null)
		{
			this.skipMissionItems.ForEach(o => o.gameObject.SetActive(false));
			return;
		}

		for(int i=0; i<currentDailyMissionSet.Missions.Length; i++)
		{
			Mission mission = currentDailyMissionSet.Missions[i];

			if(mission.amount <= missionState.amounts[i])
			{
				this.skipMissionItems[i].gameObject.SetActive(false);
			}
			else
			{
				this.skipMissionItems[i].gameObject.SetActive(true);
				this.skipMissionItems[i].Init(mission, this, i);
			}
		}
	}

	private System.Action _skipMissionWaitingScreen;
	public void SkipMission(int missionID)
	{
		int price = MissionManager.Instance.GetSkipMissionPrice();

		if(GameData.Instance.currencies.Coins < price)
		{
			PopupManager.Instance.CreateTooltip(Language.Get("__NO_MONEY_COINS"));
		}
		else
		{
			_skipMissionWaitingScreen = PopupManager.Instance.CreateWaitingPopup(string.Empty, false);
			GsController.SkipMission(price, missionID, OnMissionSkipped);
		}
	}

	private void OnMissionSkipped(bool succes, int skippedMissionID)
	{
		if(succes == true)
		{
			MissionManager.Instance.SkipMission(skippedMissionID);
			this.RebuildSkipMissionItems();
		}
		
		if(_skipMissionWaitingScreen != null)
		{
			_skipMissionWaitingScreen.Invoke();
			_skipMissionWaitingScreen = null;
		}
	}
}
