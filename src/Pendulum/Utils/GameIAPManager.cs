/*
 * Handles the single in-app product IAP_NoAds_AllSkins through UM_InAppPurchaseManager. Ownership
 * is stored in PlayerPrefs under the same key, as 0 or 1. Init connects to the store and, once
 * connected, syncs the stored flag with what the store reports. Purchase and restore attach
 * handlers that detach themselves when they run. On success they call Activate_NoAds_AllSkins,
 * which saves the flag and turns ads off.
 */
using UnityEngine;

using UnionAssets.FLE;

namespace Pendulum.Utils{
    public class GameIAPManager{
	
		public const string IAP_NOADS_ALLSKINS = "IAP_NoAds_AllSkins";
		public const int IAP_STATUS_NOT_PURCHASED = 0;
		public const int IAP_STATUS_PURCHASED = 1;
		
		public static void Init(){
			
			// The handler is attached before Connect so the connection result is not missed. On
			// success it calls Init again, which then takes the connected branch. If the
			// connection fails, the stored flag is left unchanged.
			if(UM_InAppPurchaseManager.Client.IsConnected == false){
				UM_InAppPurchaseManager.Client.OnServiceConnected += OnServiceConnected;
				UM_InAppPurchaseManager.Client.Connect();
			}else{
				// Both branches write the flag. A stored purchased value is therefore reset to 0
				// when the store does not report the product.
				if(UM_InAppPurchaseManager.Client.IsProductPurchased(IAP_NOADS_ALLSKINS)){
					Set_NoAds_AllSkins_Status(IAP_STATUS_PURCHASED);
				}else{
					Set_NoAds_AllSkins_Status(IAP_STATUS_NOT_PURCHASED);
				}
			}

		}

        private static void OnServiceConnected(UM_BillingConnectionResult result)
		{
			// Detaches itself first, so this subscription fires only once.
			UM_InAppPurchaseManager.Client.OnServiceConnected -= OnServiceConnected;
			if(result.isSuccess)
				Init();
		}

		#region Method Sample Region
		
		public static bool GetIAPReady(){
			return UM_InAppPurchaseManager.Client.IsConnected;
		}
		
		#region InAppPurchaseManager Actions
		
		#region RestorePurchases
		
		public static void RestorePurchases () {
			// When not connected, restore does nothing and no event is sent.
			if(UM_InAppPurchaseManager.Client.IsConnected)
			{
				UM_InAppPurchaseManager.Client.OnRestoreFinished += OnRestoreFinished;
				UM_InAppPurchaseManager.Client.RestorePurchases();
			}
		}
		
		#endregion

        #region Purchase_NoAds_AllSkins
        public static void Purchase_NoAds_AllSkins()
        {
			if(UM_InAppPurchaseManager.Client.IsConnected){
				// If the store already reports the product as owned, it is activated locally
				// without starting a new purchase flow.
				if(UM_InAppPurchaseManager.Client.IsProductPurchased(IAP_NOADS_ALLSKINS)){
					Activate_NoAds_AllSkins();
					GameAnalyticsManager.SendEvent ("IAP Restore Successful From Purchase Button");
				}else{
					// The handler is attached before Purchase is called so the result reaches it.
					UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFinished;
					UM_InAppPurchaseManager.Client.Purchase(IAP_NOADS_ALLSKINS);
					GameAnalyticsManager.SendEvent ("IAP Purchase Click");
				}
			}
        }

		private static void OnPurchaseFinished(UM_PurchaseResult result)
		{
			UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPurchaseFinished;
			if(result.isSuccess)
			{
				Activate_NoAds_AllSkins();
				GameAnalyticsManager.SendEvent ("IAP Purchase Successful");
			}else{
				GameAnalyticsManager.SendEvent ("IAP Purchase Failed");
			}
		}

		private static void Activate_NoAds_AllSkins(){
			Set_NoAds_AllSkins_Status (IAP_STATUS_PURCHASED);

			// Besides hiding the banner now, the saved flag makes every later GameAdsManager.Init
			// keep ads off.
			GameAdsManager.DisableAds ();
		}

		public static void Set_NoAds_AllSkins_Status(int value){
			PlayerPrefs.SetInt(IAP_NOADS_ALLSKINS, value);
			PlayerPrefs.Save ();
		}

		public static int Get_NoAds_AllSkins_Status(){
			// A missing key counts as not purchased.
			return PlayerPrefs.GetInt (IAP_NOADS_ALLSKINS, IAP_STATUS_NOT_PURCHASED);
		}

		#endregion
        #region RestorePurchases
        private static void OnRestoreFinished(UM_BaseResult result)
        {
            UM_InAppPurchaseManager.Client.OnRestoreFinished -= OnRestoreFinished;
            // A successful restore that does not include the product changes nothing and sends no
            // event.
            if(result.IsSucceeded)
            {
                if(UM_InAppPurchaseManager.Client.IsProductPurchased(IAP_NOADS_ALLSKINS))
                {
                    Activate_NoAds_AllSkins();
                    GameAnalyticsManager.SendEvent("IAP Restore Successful From Restore Button");
                }
            }else{
                GameAnalyticsManager.SendEvent("IAP Restore Failed From Restore Button");
            }
        }
		#endregion
		#endregion
		
		#endregion

	}

}
