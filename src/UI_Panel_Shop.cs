/*
 * Lobby shop panel that creates ten item views once in Init and fills them for the selected tab.
 * The tab setter tints the chosen tab button gray and the others white. Refresh_TapSCVItem then
 * shows in-app products on the diamond tab, or the DB shop rows whose Tap matches, and hides
 * unused views. Show hides canvas layer 0 and Hide turns it back on; the top bar shows six
 * currency totals.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class UI_Panel_Shop : LobbyMenuPanel
{
	// Max : 10
	private const int MAX_SCV_CNT = 10;
	// Refs
	public Transform grid_ShopItem;
	// Top BarI
	public Text[] Txt_TopMoneyInfo;
	public Image[] TapButtonSprite;
	// Tap
	private ShopItemTap shopPnlState;
	private int beforeIdx;

	private List<ShopData> Tap_ShopData = new List<ShopData>();

	private List<SCV_ShopItem> SCV_ShopItems = new List<SCV_ShopItem>();

	public static int tutorialProgress = 0;

	public ShopItemTap NowShopState
    {
		set
        {
			// The enum's numeric value is compared with the button index, so button i must belong
			// to tab value i.
			int n = (byte)value;

			for (int i = 0; i < TapButtonSprite.Length; i++)
            {
				if (n == i)
                {
					TapButtonSprite[i].color = Color.gray;
                }
				else
                {
					TapButtonSprite[i].color = Color.white;
                }
			}

			shopPnlState = value;
		}
		get
        {
			return shopPnlState;
        }
    }

	private int ShopTapIdx
	{
		set
		{
			// Only tab indices 0 to 2 change the state; any other index leaves the current tab as
			// it is.
			if (value < 0 || value >= 3)
				return;
			else
				NowShopState = (ShopItemTap)value;
		}
	}

	public override void Init()
    {
		thisPanelType 	= LobbyPanel.ShopPanel;

        GameObject shopItem = Resources.Load("UI/ShopItem") as GameObject;

		// Views are pooled once, so at most ten items per tab can ever be shown.
		for (int i = 0; i < MAX_SCV_CNT; i++)
        {
            GameObject temp = Instantiate(shopItem, grid_ShopItem);
            SCV_ShopItems.Add(temp.GetComponent<SCV_ShopItem>());
            temp.transform.SetAsLastSibling();
            temp.transform.localScale = Unit.Vector3_One;
            temp.SetActive(false);
        }
    }
	
	public override void Show()
	{
		if (TutorialCtrl.Progress_Shop == 0)
            AppLoading.Instance.Tutorial.ShowTutorial(TutorialTap.T_SHOP, 0); 

		UI_Manager.Instance.NowOn_LobbyPanel = LobbyPanel.NONE;
		UI_Manager.Instance.CanvasLayer[0].SetActive(false);

		Refresh_TopMoneyInfo();
		Refresh_TapSCVItem();

        base.Show();
	}

	public override void Hide()
	{
		nowOnPanel = null;
		UI_Manager.Instance.CanvasLayer[0].SetActive(true);

		base.Hide();
	}
	
	public override void Refresh()
	{
		Refresh_TapSCVItem();
		Refresh_TopMoneyInfo();
	}
	
	public void Btn_ChangeTap(int idx)
	{
        // Prev tap reclick
		if (beforeIdx == idx) return;

		ShopTapIdx = idx;
        beforeIdx = idx;
		Refresh_TapSCVItem();
	}
	
	private void Refresh_TapSCVItem()
	{
		if (NowShopState == ShopItemTap.DiamondShop)
		{
			if (InAppPurchaseManager.Instance.isInitProductsList == false) InAppPurchaseManager.Instance.RequestBillingProducts();

            // Views at and past the product count are hidden; for example four products fill views
            // 0 to 3 and hide 4 to 9.
            for (int i = 0; i < MAX_SCV_CNT; i++)
			{
                if (i < InAppPurchaseManager.Instance.ProductsList.Length)
                {
                    SCV_ShopItems[i]._gameObject.SetActive(true);
                    SCV_ShopItems[i].InitShopItem(InAppPurchaseManager.Instance.ProductsList[i]);
                }
                else
                {
                    SCV_ShopItems[i]._gameObject.SetActive(false);
                }
			}
        }
		else
        {
			// Rows are gathered in DB order, so if twelve rows match the tab only the first ten
			// get a view.
			for (int i = 0; i < DB.DB_ShopData.Count; i ++)
            {
				if (DB.DB_ShopData[i].Tap == NowShopState)
                {
					Tap_ShopData.Add(DB.DB_ShopData[i]);
                }
            }

            for (int i = 0; i < MAX_SCV_CNT; i++)
            {
                if (i < Tap_ShopData.Count)
                {
                    SCV_ShopItems[i]._gameObject.SetActive(true);
                    SCV_ShopItems[i].InitShopItem(Tap_ShopData[i]);
                }
                else
                {
                    SCV_ShopItems[i]._gameObject.SetActive(false);
                }
            }
        }

		// The list is only a per-call scratch buffer and is emptied so the next refresh does not
		// add to old rows.
		Tap_ShopData.Clear();
	}
	
	private void Refresh_TopMoneyInfo()
	{
		long temp;

		temp = (long)DataManager.User_Gold;
		Txt_TopMoneyInfo[0].text = DefString.ToMoneyString(temp);

		temp = (long)DataManager.User_Diamond;
		Txt_TopMoneyInfo[1].text = DefString.ToMoneyString(temp);
		
		temp = (long)DataManager.User_Parts;
		Txt_TopMoneyInfo[2].text = DefString.ToMoneyString(temp);

		temp = (long)DataManager.User_RefinedSoul_1;
		Txt_TopMoneyInfo[3].text = DefString.ToMoneyString(temp);

		temp = (long)DataManager.User_RefinedSoul_2;
		Txt_TopMoneyInfo[4].text = DefString.ToMoneyString(temp);

		temp = (long)DataManager.User_RefinedSoul_3;
        Txt_TopMoneyInfo[5].text = DefString.ToMoneyString(temp);
	}

	public void Refresh_PurchasedShopItem(ShopData _shopData)
    {
		// Only the first view with the purchased ID is re-initialised from its own shopData;
		// balances are then redrawn because the purchase changed them.
		for (int i = 0; i < SCV_ShopItems.Count; i ++)
        {
			if (SCV_ShopItems[i].ID == _shopData.ID)
            {
				SCV_ShopItems[i].InitShopItem(SCV_ShopItems[i].shopData);
				break;
            }
        }

		Refresh_TopMoneyInfo();
    }

	public void Btn_Restore()
    {
		// Without a loaded product list the OK box retries loading it; otherwise the player
		// confirms before restore is requested.
		if (InAppPurchaseManager.Instance.isInitProductsList == false)
        {
			UI_MsgWindow.Instance.ShowMsgBox_OK(DB.DB_TextData["#fail_authenticated"], InAppPurchaseManager.Instance.RequestBillingProducts, 500f, 400f);
		}
		else
        {
			UI_MsgWindow.Instance.ShowMsgBox_YesNo(DB.DB_TextData["#msg_restore_i"], InAppPurchaseManager.Instance.RequestRestore, null, 550f, 300f);
		}
    }
}
