using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Scene singleton wrapping rewarded ads: a watched ad is granted through the shop.
/// </summary>
public class UnityAdsHelper : MonoBehaviour
{
    private const string REWARDED = "rewardedVideo";

    private static UnityAdsHelper instance;
    public static UnityAdsHelper Instance { get { return instance; } }

    /// <summary>True while an ad is shown.</summary>
    public static bool IsRequestIng = false;

    void Awake()
    {
        instance = this;
        IsRequestIng = false;
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void ShowRewardedAd(ShopData _data)
    {
        IsRequestIng = true;

        Advertisement.Show(REWARDED, new ShowOptions
        {
            resultCallback = result =>
            {
                if (result == ShowResult.Finished)
                    ShopManager.Instance.GetShopItem(ref _data);

                IsRequestIng = false;
            }
        });
    }
}
