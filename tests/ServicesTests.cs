using System.Linq;
using DalraVo.Crosspromotion;
using DalraVo.IAP;
using Facebook.Unity;
using Firebase.Analytics;
using GameAnalyticsSDK;
using Host;
using Servers;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    public class ServicesTests
    {
        /// <summary>
        /// Menu sets this field, and Restart and the assertions read it. It only holds the current
        /// test's settings after Menu has run.
        /// </summary>
        Settings settings;

        // A returning player (some play time saved) on a fresh data folder: scene 1 opens on the Menu.
        Commands Menu(Settings with = null, RuntimePlatform platform = RuntimePlatform.Android)
        {
            settings = with ?? new Settings();
            // Each Menu call gets a new folder; only Restart reuses one.
            settings.DataFolder = Game.NewDataFolder();
            Program.Start(settings);
            // The platform is set after the host starts but before the scene opens, and the
            // cross-promotion request then reports it.
            Application.platform = platform;
            // Saved play time makes Play open the Menu instead of the First screen.
            PlayerPrefs.SetFloat("TotalPlayTime", 10);
            return PlayScene();
        }

        // Quits and starts the host again on the same data folder (the servers start afresh).
        Commands Restart(Commands game)
        {
            game.Do("quit");
            Program.Start(settings);
            return PlayScene();
        }

        static Commands PlayScene()
        {
            var game = new Commands();
            game.Do("tap Play");
            // Two seconds of game time pass before any test inspects the services.
            game.Do("wait 2");
            return game;
        }

        static bool NoAdsShown()
        {
            // The button counts as shown only while Show lists it under that exact path.
            return Commands.Show().Contains("button Canvas/Menu/Container/NoAds");
        }

        [Fact]
        public void NoAdsPurchaseFailsUnpaidAndTheButtonStays()
        {
            Commands game = Menu();
            game.Do("tap NoAds");
            game.Do("wait 1");
            Assert.Equal(PurchaseFailureReason.UserCancelled, StoreStandIn.Purchases.Single().Failure);
            Assert.Empty(settings.ValidationServer.Receipts);
            Assert.False(NoAdsHandler.Instance.IsNoAdsPurchased());
            Assert.True(NoAdsShown());
        }

        // Offline the store never initialises: the tap buys nothing and throws nothing.
        [Fact]
        public void OfflineNoAdsTapChangesNothing()
        {
            Commands game = Menu(new Settings { Internet = false });
            // Even with paying on, an offline store records no purchase at all.
            StoreStandIn.SetPaying(true);
            game.Do("tap NoAds");
            game.Do("wait 1");
            Assert.Empty(StoreStandIn.Purchases);
            Assert.False(NoAdsHandler.Instance.IsNoAdsPurchased());
            Assert.True(NoAdsShown());
        }

        [Fact]
        public void VerifiedPurchaseRemovesTheButtonAndInterstitials()
        {
            Commands game = Menu();
            // An interstitial is loaded beforehand, so its absence later shows that the purchase
            // removed it.
            Assert.True(AdManager.Instance.IsInterstitialAdLoaded());
            StoreStandIn.SetPaying(true);
            game.Do("tap NoAds");
            game.Do("wait 1");
            // The exact receipt from the store reached the validation server, and the purchase was
            // then confirmed.
            Assert.Equal(StoreStandIn.Purchases.Single().Receipt, settings.ValidationServer.Receipts.Single());
            Assert.True(StoreStandIn.Purchases.Single().Confirmed);
            Assert.True(NoAdsHandler.Instance.IsNoAdsPurchased());
            Assert.False(NoAdsShown());
            Assert.False(AdManager.Instance.IsInterstitialAdLoaded());

            // After a restart on the same folder, the button and the interstitial stay gone.
            Restart(game);
            Assert.False(NoAdsShown());
            Assert.False(AdManager.Instance.IsInterstitialAdLoaded());
        }

        /// <summary>
        /// The rows run as follows. A Pending answer hides the button and leaves the purchase
        /// unconfirmed. A Failed answer confirms the purchase and shows the button again. In both
        /// rows No Ads stays unbought and exactly one receipt is sent.
        /// </summary>
        [Theory]
        [InlineData(ValidationAnswer.Pending, false, false)]
        [InlineData(ValidationAnswer.Failed, true, true)]
        public void PendingHidesTheButtonAndFailedShowsItAgain(ValidationAnswer answer, bool shown, bool confirmed)
        {
            Commands game = Menu(new Settings { Validation = answer });
            StoreStandIn.SetPaying(true);
            game.Do("tap NoAds");
            game.Do("wait 1");
            Assert.Single(settings.ValidationServer.Receipts);
            Assert.Equal(confirmed, StoreStandIn.Purchases.Single().Confirmed);
            Assert.False(NoAdsHandler.Instance.IsNoAdsPurchased());
            Assert.Equal(shown, NoAdsShown());
        }

        // On an Apple device the Menu keeps Restore, which has the store deliver the bought No Ads again for
        // validation; the cross-promotion server hears the device's own platform.
        [Fact]
        public void OnAnIPhoneRestoreValidatesAgainAndCrossPromotionHearsThePlatform()
        {
            Commands game = Menu(platform: RuntimePlatform.IPhonePlayer);
            StoreStandIn.SetPaying(true);
            game.Do("tap NoAds");
            game.Do("wait 1");
            game.Do("tap Restore");
            game.Do("wait 1");
            // There are two receipts: one from the purchase and one from Restore.
            Assert.Equal(2, settings.ValidationServer.Receipts.Count);
            Assert.True(NoAdsHandler.Instance.IsNoAdsPurchased());
            // The platform is sent as the enum's name, "IPhonePlayer".
            Assert.Equal("IPhonePlayer", (string)settings.CrossPromotionServer.Requests.Single()["meta"]["platform"]);
        }

        // A rewarded video asked for with none loaded still answers: the big button then starts a plain round.
        [Fact]
        public void ARewardedVideoThatCannotShowStillAnswersItsCaller()
        {
            Commands game = Menu(new Settings { AdFill = false });
            // The ad is called directly with the BigButton source while no ad has filled. Half a
            // second later the Game screen must be showing.
            AdManager.Instance.ShowRewardedAd(AdManager.RewardedAdFrom.BigButton);
            game.Do("wait 0.5");
            Assert.Equal(UIScreenType.Game, UIScreenController.Instance.CurrentScreenType);
        }

        [Fact]
        public void FilledCrossPromotionReportsTheClickAndOpensTheStorePage()
        {
            Commands game = Menu();
            CrossPromotionServer server = settings.CrossPromotionServer;
            // The request's session_id must equal the stored session count. The loaded texture is
            // the same object the CrossPromo image shows.
            Assert.Equal(PlayerPrefs.GetInt("AppSessionCount"), (int)server.Requests.Single()["meta"]["session_id"]);
            Assert.Equal(1, server.ImageDownloads);
            Assert.Same(CrossPromotionHandler.Instance.GetAdTexture(), Commands.Find<UnityEngine.UI.Image>("CrossPromo").Single().sprite.texture);
            game.Do("tap CrossPromo");
            game.Do("wait 1");
            // The click is reported with req-1, the id of the first and only request, and the
            // store URL is opened once.
            Assert.Equal("req-1", (string)server.Clicks.Single()["data"]["req_id"]);
            Assert.Equal(CrossPromotionServer.StoreUrl, Application.OpenedUrls.Single());
        }

        // A new session's ad request cuts a click report short; the next click is reported and opens the page.
        [Fact]
        public void AClickCutShortByANewSessionLeavesTheNextClickWorking()
        {
            Commands game = Menu();
            CrossPromotionServer server = settings.CrossPromotionServer;
            game.Do("tap CrossPromo");
            // Pausing 61 seconds leads to a second request. The first tap then leaves no recorded
            // click and no opened URL, so the single click carries req-2.
            game.Do("pause 61");
            game.Do("wait 1");
            game.Do("tap CrossPromo");
            game.Do("wait 1");
            Assert.Equal(2, server.Requests.Count);
            Assert.Equal("req-2", (string)server.Clicks.Single()["data"]["req_id"]);
            Assert.Equal(CrossPromotionServer.StoreUrl, Application.OpenedUrls.Single());
        }

        [Fact]
        public void NoFillLeavesNoAdToClick()
        {
            Menu(new Settings { CrossPromoFill = false });
            // A request is still made, but nothing loads and nothing named CrossPromo appears.
            Assert.Single(settings.CrossPromotionServer.Requests);
            Assert.False(CrossPromotionHandler.Instance.IsAdLoaded());
            Assert.DoesNotContain("CrossPromo", Commands.Show());
        }

        [Fact]
        public void ACachedCampaignImageIsNotDownloadedAgain()
        {
            // The restarted servers count from zero, so one request and zero downloads mean the
            // image came from the shared data folder.
            Restart(Menu());
            Assert.Single(settings.CrossPromotionServer.Requests);
            Assert.Equal(0, settings.CrossPromotionServer.ImageDownloads);
            Assert.True(CrossPromotionHandler.Instance.IsAdLoaded());
        }

        [Fact]
        public void EventsReachTheThreeAnalyticsIncludingLinkAndNotificationOpens()
        {
            Commands game = Menu(new Settings { AppLink = "https://fb.me/planes-invite", Notification = true });
            game.Do("tap Skin");
            foreach (string name in new[] { "ApplicationOpenedWithNotification", "GetLinkCallback" })
            {
                Assert.Contains(GameAnalyticsStandIn.Events, e => e.Id == name);
                Assert.Contains(FirebaseStandIn.Events, e => e.Name == name);
                Assert.Contains(FacebookStandIn.Events, e => e.Name == name);
            }
            // The same Skin tap is recorded three ways: GameAnalytics gets MainMenuSkins, Firebase
            // gets ButtonName Skins and Facebook gets ScreenType MainMenu.
            Assert.Contains(GameAnalyticsStandIn.Events, e => e.Id == AnalyticManager.MainMenuSkins);
            Assert.Contains(FirebaseStandIn.Events, e => e.Name == "UI_Button" && (string)e.Parameters["ButtonName"] == "Skins");
            Assert.Contains(FacebookStandIn.Events, e => e.Name == "UI_Button" && (string)e.Parameters["ScreenType"] == "MainMenu");
        }

        [Fact]
        public void KillBucketsFollowTheirBounds()
        {
            // No game is started for this test, only a reset engine. Forty still maps to Kills_40,
            // anything above it to Kills_Inf, and 13 to Kills_12.
            Engine.Reset();
            AnalyticManager.SetGameAnalyticCustomDimension01(41);
            Assert.Equal("Kills_Inf", GameAnalyticsStandIn.CustomDimension01);
            AnalyticManager.SetGameAnalyticCustomDimension01(40);
            Assert.Equal("Kills_40", GameAnalyticsStandIn.CustomDimension01);
            AnalyticManager.SetGameAnalyticCustomDimension01(13);
            Assert.Equal("Kills_12", GameAnalyticsStandIn.CustomDimension01);
        }
    }
}
