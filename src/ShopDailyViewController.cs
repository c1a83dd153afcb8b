using BaseFrame;
using DorteTor;
using DorteTor.Data;
using DorteTor.Service.Param;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShopDailyViewController : ViewController
{
    public enum Daily_Supplies
    {
        DailySupply = 15168,
        SpDailySupply
    };

    [SerializeField] private Text daily01_title;
    [SerializeField] private Text[] daily01_info;
    [SerializeField] private Text daily02_title;
    [SerializeField] private Text[] daily02_info;
    [SerializeField] private Button[] cationViewBtn;
    [SerializeField] private Button purchaseBtn1;
    [SerializeField] private Text purchaseText1;
    [SerializeField] private Button purchaseBtn2;
    [SerializeField] private Text purchaseText2;
    [SerializeField] private GameObject[] cationObj;

    private List<DSProductInfo> productInfo;
    private int productIndex;

    public void Awake()
    {
        foreach (Button b in cationViewBtn)
            b.onClick.AddListener(Button_OpendetailCaution);

        purchaseBtn1.onClick.AddListener(PucharseDailyPackage1);
        purchaseBtn2.onClick.AddListener(PucharseDailyPackage2);
    }

    public override void Show(Parameters parameters)
    {
        base.Show(parameters);
        SetUp();
    }

    private void SetUp()
    {
        productInfo = GameIoc.ViewModel.GetInstance<ShopViewModel>().DailyPackageList;
        SetLocalTextAndCation();
        SetPurchaseBtnState();        
    }

    private void SetPurchaseBtnState()
    {
        if (productInfo.Count != 0)
        {
            if (productInfo.Find(x => tb_DailySupplies.Manager.GetItemByIndex(x.daily_supply_idx).ProductId == (int)Daily_Supplies.DailySupply) == null)
            {
                purchaseBtn1.interactable = true;

                var selectItem = tb_ProductList.Manager.GetItemByIndex((int)Daily_Supplies.DailySupply);
                var productDesc = MonoBehaviourSingleton<PlatformService>.Instance.Iap.Products.SingleOrDefault(x => x.Id == selectItem.InappId);
                purchaseText1.text = productDesc?.LocalizedPrice ?? "";
            }
            else
            {
                purchaseBtn1.interactable = false;
                purchaseText1.text = string.Format(BF_Singleton<BF_Localization>.Instance.GetText("Shop_Day_Count", eTextCategory.Shop), productInfo.Find(x => tb_DailySupplies.Manager.GetItemByIndex(x.daily_supply_idx).ProductId == (int)Daily_Supplies.DailySupply).remain_day);
            }

            if (productInfo.Find(x => tb_DailySupplies.Manager.GetItemByIndex(x.daily_supply_idx).ProductId == (int)Daily_Supplies.SpDailySupply) == null)
            {
                purchaseBtn2.interactable = true;

                var selectItem = tb_ProductList.Manager.GetItemByIndex((int)Daily_Supplies.SpDailySupply);
                var productDesc = MonoBehaviourSingleton<PlatformService>.Instance.Iap.Products.SingleOrDefault(x => x.Id == selectItem.InappId);
                purchaseText2.text = productDesc?.LocalizedPrice ?? "";
            }
            else
            {
                purchaseBtn2.interactable = false;
                purchaseText2.text = string.Format(BF_Singleton<BF_Localization>.Instance.GetText("Shop_Day_Count", eTextCategory.Shop), productInfo.Find(x => tb_DailySupplies.Manager.GetItemByIndex(x.daily_supply_idx).ProductId == (int)Daily_Supplies.SpDailySupply).remain_day);
            }
        }
        else
        {
            purchaseBtn1.interactable = true;
            var selectItem = tb_ProductList.Manager.GetItemByIndex((int)Daily_Supplies.DailySupply);
            var productDesc = MonoBehaviourSingleton<PlatformService>.Instance.Iap.Products.SingleOrDefault(x => x.Id == selectItem.InappId);
            purchaseText1.text = productDesc?.LocalizedPrice ?? "";

            purchaseBtn2.interactable = true;
            var selectItem2 = tb_ProductList.Manager.GetItemByIndex((int)Daily_Supplies.SpDailySupply);
            var productDesc2 = MonoBehaviourSingleton<PlatformService>.Instance.Iap.Products.SingleOrDefault(x => x.Id == selectItem2.InappId);
            purchaseText2.text = productDesc2?.LocalizedPrice ?? "";
        }
        
    }

    private void SetLocalTextAndCation()
    {
        daily01_title.text = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("daily_supplies_name_{0}", (int)Daily_Supplies.DailySupply), eTextCategory.Shop);
        daily02_title.text = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("daily_supplies_name_{0}", (int)Daily_Supplies.SpDailySupply), eTextCategory.Shop);        

        for (int i = 0; i < daily01_info.Length; i++)
        {
            daily01_info[i].text = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("daily_supplies_explain_{0}_{1}", i + 1, (int)Daily_Supplies.DailySupply), eTextCategory.Shop);
        }

        for (int i = 0; i < daily02_info.Length; i++)
        {
            daily02_info[i].text = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("daily_supplies_explain_{0}_{1}", i + 1, (int)Daily_Supplies.SpDailySupply), eTextCategory.Shop);
        }

#if UNITY_ANDROID
        if (BF_Singleton<BF_Localization>.Instance.GetCurrentLanguage() == "Korean")
        {
            foreach (GameObject go in cationObj)
                go.SetActive(true);
        }
        else
        {
            foreach (GameObject go in cationObj)
                go.SetActive(false);
        }
#elif UNITY_IOS
        if (BF_Singleton<BF_Localization>.Instance.GetCurrentLanguage() == "Korean")
        {
            foreach (GameObject go in cationObj)
                go.SetActive(true);
        }
        else
        {
            foreach (GameObject go in cationObj)
                go.SetActive(false);
        }
#elif UNITY_EDITOR
        if (BF_Singleton<BF_Localization>.Instance.GetCurrentLanguage() == "Korean")
        {
            foreach (GameObject go in cationObj)
                go.SetActive(true);
        }
        else
        {
            foreach (GameObject go in cationObj)
                go.SetActive(false);
        }
#endif
    }

    public override void Hide()
    {
        GameIoc.ViewModel.GetInstance<ShopViewModel>().IsDailyPackageIconActivate();
        MonoBehaviourSingleton<FlowNavigation>.Instance.Pop(this);

        base.Hide();
    }

    public void Button_OpendetailCaution()
    {
        string btnUrl = "http://www.refund-notice.example/refundkr.html";
        Application.OpenURL(btnUrl);
    }

    public void PucharseDailyPackage1()
    {
        var goodsList = tb_ProductList.Objects.SingleOrDefault(x => x.Index == (int)Daily_Supplies.DailySupply);
        GameIoc.ViewModel.GetInstance<ShopViewModel>().PurchaseCurrencyShop(goodsList, () => { RequestDailyPackageInfo(); });
    }

    public void PucharseDailyPackage2()
    {
        var goodsList = tb_ProductList.Objects.SingleOrDefault(x => x.Index == (int)Daily_Supplies.SpDailySupply);
        GameIoc.ViewModel.GetInstance<ShopViewModel>().PurchaseCurrencyShop(goodsList, () => { RequestDailyPackageInfo(); });
    }

    public void ButtonClose()
    {
        this.Hide();
    }

    private void RequestDailyPackageInfo()
    {
        GameIoc.ViewModel.GetInstance<ShopViewModel>().RefreshDailyPackageInfo(() =>
        {
            // 메세지
            string text = BF_Singleton<BF_Localization>.Instance.GetText("Common_Success_Buy", eTextCategory.Common);
            BF_PopupManager.OpenPopupLobby(ePopupType.ButtonType0, text, string.Empty);

            // 구매 갱신
            this.SetUp();
        });
    }
}
