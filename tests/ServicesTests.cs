using System.Reflection;
using DalraVo.IAP;
using DalraVo.Security;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ServicesTests
    {
        [Fact]
        public void KillBucketsFollowTheirBounds()
        {
            Engine.Reset();
            AnalyticManager.SetGameAnalyticCustomDimension01(41);
            Assert.Equal("Kills_Inf", GameAnalyticsStandIn.CustomDimension01);
            AnalyticManager.SetGameAnalyticCustomDimension01(40);
            Assert.Equal("Kills_40", GameAnalyticsStandIn.CustomDimension01);
            AnalyticManager.SetGameAnalyticCustomDimension01(13);
            Assert.Equal("Kills_12", GameAnalyticsStandIn.CustomDimension01);
        }

        [Fact]
        public void NoAdsStateReadsBackOnlyWithItsKey()
        {
            Engine.Reset();
            string key = (string)typeof(NoAdsHandler).GetField("NOADS_SECURITY_KEY", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var handler = new GameObject("NoAds").AddComponent<NoAdsHandler>();
            string purchased = "{\"status\":1}";

            PlayerPrefs.SetString("CGNAData", DalraVoSecurity.EncryptStringAES(purchased, key));
            Assert.True(handler.IsNoAdsPurchased());

            PlayerPrefs.SetString("CGNAData", DalraVoSecurity.EncryptStringAES(purchased, key + "x"));
            Assert.False(handler.IsNoAdsPurchased());
        }
    }
}
