using System;
using System.Globalization;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // Jobs J11-J15 (the prompts, skins, social pages, sharing and leaderboard around the rounds) and the rules they rest on.
    public class MenuTests
    {
        // A returning player (some play time saved) on a fresh data folder: scene 1 opens on the Menu.
        static Commands Menu(bool fill = true, bool internet = true, string data = null)
        {
            Commands game = Game.Start(data, fill, internet);
            PlayerPrefs.SetFloat("TotalPlayTime", 10);
            game.Do("tap Play");
            game.Do("wait 2");
            return game;
        }

        static UIScreenType Current => UIScreenController.Instance.CurrentScreenType;

        static void Until(Commands game, UIScreenType screen)
        {
            for (int i = 0; i < 80 && Current != screen; i++)
            {
                game.Do("wait 0.5");
            }
            Assert.Equal(screen, Current);
        }

        // A round without AI (as tuned): small circles for that long, as a player keeping inside the zone does, then out of the zone.
        static void Round(Commands game, float seconds)
        {
            for (int i = 0; i * 0.7f < seconds; i++)
            {
                game.Do("stick " + new[] { "1 0", "0 1", "-1 0", "0 -1" }[i % 4] + " 0.7");
            }
            game.Do("stick 1 0 20");
            Until(game, UIScreenType.Menu);
        }

        static int Shown(string adUnit) => IronSourceStandIn.Shows.Count(s => s.AdUnit == adUnit);

        [Fact]
        public void LongRoundBringsTheRatePopupAndAfterItsNoTheNextLongRoundAnInterstitial()
        {
            Commands game = Game.Start();
            game.Do("tap AI");
            game.Do("type AICount 0");
            game.Do("tap Save");
            game.Do("tap ExistingPanel/Save");
            game.PlayFirstRound();
            Round(game, 20);
            Assert.True(ScoreManager.LastSurviveTime > 20);
            Assert.Contains("button Canvas/Rate/Panel/No", Commands.Show());
            game.Do("tap No");
            // Tapping No on the first popup moves its status to Remind rather than ending the
            // prompts, which the second half of this test relies on.
            Assert.Equal(RatePopup.RatePopupStatus.Remind, UIScreenController.Instance.RatePopup.RateStatus);

            game.Do("tap Container/Play");
            Round(game, 5);
            // Five seconds of steering plus the drift out of the zone still makes a round of at
            // least 10 s, long enough for an interstitial.
            Assert.True(ScoreManager.LastSurviveTime >= 10);
            // With the status at Remind the rate popup stays away, and an interstitial comes
            // instead: exactly one is recorded over the whole test.
            Assert.DoesNotContain("Canvas/Rate/Panel", Commands.Show());
            Assert.Equal(1, Shown("interstitial"));
        }

        [Fact]
        public void RatePopupWantsItsThresholdsThenARemindOnAnotherDayAndTwoNosEndIt()
        {
            Commands game = Menu();
            RatePopup rate = UIScreenController.Instance.RatePopup;
            // For a fresh returning player the round-time threshold lies between 20 s, refused,
            // and 21 s, accepted.
            Assert.False(rate.CanShowRate(20));
            Assert.True(rate.CanShowRate(21));
            rate.ShowPopup();
            game.Do("tap No");
            string yesterday = DateTime.Now.AddDays(-1).ToString("M/d/yyyy");
            // After a No, three sessions alone are not enough: the remind date must also be in the
            // past.
            PlayerPrefs.SetInt("AppSessionCount", 3);
            Assert.False(rate.CanShowRate(21));
            // RemindDate takes yesterday as a month/day/year string.
            rate.RemindDate = yesterday;
            Assert.True(rate.CanShowRate(21));
            // The time threshold still holds after a remind: 20 s is refused.
            Assert.False(rate.CanShowRate(20));
            // Two sessions fail even with a past date, so a remind needs at least three.
            PlayerPrefs.SetInt("AppSessionCount", 2);
            Assert.False(rate.CanShowRate(21));
            rate.ShowPopup();
            // A second No ends the prompts: nine sessions, a past date and a 100 s round still
            // give false.
            game.Do("tap No");
            PlayerPrefs.SetInt("AppSessionCount", 9);
            rate.RemindDate = yesterday;
            Assert.False(rate.CanShowRate(100));

            // A new game on a new data folder starts the prompts over, to try the RateNow path.
            game = Menu();
            rate = UIScreenController.Instance.RatePopup;
            rate.ShowPopup();
            game.Do("tap RateNow");
            // RateNow opens the store listing built from Application.identifier as the only URL,
            // and no prompt may follow afterwards.
            Assert.Equal("market://details?id=" + Application.identifier, Application.OpenedUrls.Single());
            Assert.False(rate.CanShowRate(100));
        }

        [Theory]
        [InlineData(true, true, true)]
        [InlineData(false, true, false)]
        [InlineData(true, false, false)]
        public void InterstitialWaitsItsTimeAfterRoundsLongEnoughWithAnAdLoaded(bool fill, bool internet, bool shows)
        {
            Commands game = Menu(fill, internet);
            AdManager ads = AdManager.Instance;
            // As the inline data shows, an interstitial is loaded only with both ad fill and
            // internet.
            Assert.Equal(shows, ads.IsInterstitialAdLoaded());
            // Right after reaching the Menu no interstitial may show, even after a 100 s round.
            Assert.False(ads.CanShowInterstitialAd(100));
            game.Do("wait 29");
            // After 29 s more the time gate is open, so only round length and a loaded ad decide:
            // 9.9 s is too short, 10 s is enough.
            Assert.False(ads.CanShowInterstitialAd(9.9f));
            Assert.Equal(shows, ads.CanShowInterstitialAd(10));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SkinScreenColourIsTheNextRoundsAndTheTryWheelStartsARoundInItsSkin(bool fill)
        {
            Commands game = Menu(fill);
            // Next picks Classic's second colour, then Try on the Hunter card starts a round in
            // that skin within 5.5 s; a rewarded video is recorded only when fill is on.
            game.Do("tap Skin");
            game.Do("tap Classic/Colors/Next");
            game.Do("tap Hunter/Try");
            game.Do("wait 5.5");
            Assert.Equal(UIScreenType.Game, Current);
            // Skins()[5] is the tried skin the round runs in.
            Assert.Same(Scenes.Skins()[5].SkinData, GameManager.Instance.Player.SkinData);
            Assert.Equal(fill ? 1 : 0, Shown("rewardedvideo"));

            // Until waits out the tried round; the next round from the Menu is back in Classic
            // with the colour chosen by Next, index 1, so a try lasts a single round.
            Until(game, UIScreenType.Menu);
            game.Do("tap Container/Play");
            Assert.Equal(Scenes.Skins()[0].MultipleSkinData[1].ShipTailColor, GameManager.Instance.Player.SkinData.ShipTailColor);
        }

        [Fact]
        public void SkinCardsStartOnTheImageOfTheirFirstColourAndScrollToACardPastTheFourth()
        {
            Commands game = Menu();
            game.Do("tap Skin");
            game.Do("tap Classic/Colors/Next");
            // Leaving through Test, then Play and a 2 s load, rebuilds the skin screen; the
            // Classic card must then show the first colour's sprite, not the colour picked before.
            game.Do("tap Skin/Close");
            game.Do("tap Test");
            game.Do("tap Play");
            game.Do("wait 2");
            game.Do("tap Skin");
            Assert.Same(Scenes.Skins()[0].SkinData.SkinSprite, Commands.Find<Image>("Grid/Classic/Skin").Single().sprite);

            SkinItem last = SkinCollection.Instance.skinItems.Last();
            // SetScreenPosition scrolls the row so the card sits at x = -(20 + 220 × (skinIndex -
            // 3)); a skinIndex of 10 gives -(20 + 1540) = -1560.
            last.SetScreenPosition();
            Assert.Equal(-(20 + 220 * (last.skinIndex - 3)), last.transform.parent.localPosition.x);
        }

        [Fact]
        public void DailyPlayDateStillReadsAfterTheDeviceCultureChanges()
        {
            // The current culture is process-wide, so finally puts it back for the tests that
            // follow.
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                string data = Game.NewDataFolder();
                Commands game = Game.Start(data);
                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                game.Do("tap Play");
                game.Do("wait 0.1");
                // quit, then Game.Start on the same folder, is a second launch that reads what the
                // first one left in playerprefs.json.
                game.Do("quit");
                game = Game.Start(data);
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                game.Do("tap Play");
                game.Do("wait 0.1");
                // The date stored under en-US must still parse under de-DE, which puts the day
                // before the month; on the same day the count stays at 1.
                Assert.Equal(1, SkinStoreManager.ConsecutiveDailyPlay);
                // A last play date of yesterday, written in the current de-DE format, makes the
                // next calculation a consecutive day, so 1 becomes 2.
                SkinStoreManager.LastDailyPlayDate = DateTime.UtcNow.AddDays(-1).ToString();
                SkinCollection.Instance.DailyPlayCalculation();
                Assert.Equal(2, SkinStoreManager.ConsecutiveDailyPlay);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void NewBannerClearsOnlyWhenTheAppIsLeftWithTheSkinScreenOpen()
        {
            string data = Game.NewDataFolder();
            // Each call is a new launch on the same data folder; it returns whether the NEW banner
            // showed on arrival, then leaves as told.
            bool BannerThenLeave(params string[] leave)
            {
                Commands game = Menu(data: data);
                game.Do("tap Skin");
                bool shown = Commands.Show().Contains("Rocket/New: NEW");
                foreach (string line in leave)
                {
                    game.Do(line);
                }
                return shown;
            }
            // Closing the screen before the pause keeps the banner for the next launch; the second
            // launch pauses with the screen still open, and the third launch, with no banner,
            // proves that this cleared it.
            Assert.True(BannerThenLeave("tap Skin/Close", "pause 0", "quit"));
            Assert.True(BannerThenLeave("pause 0", "quit"));
            Assert.False(BannerThenLeave("quit"));
        }

        [Fact]
        public void OfflineTheSkinScreenHidesTryAndHasNoVideoToWatch()
        {
            // Ad fill is on but there is no internet.
            Commands game = Menu(true, false);
            game.Do("tap Skin");
            // Offline the Try buttons are hidden, and Sponsor's Watch opens a popup that says no
            // video is available.
            Assert.DoesNotContain("/Try", Commands.Show());
            game.Do("tap Sponsor/Watch");
            Assert.Contains("NO VIDEO AVAILABLE", Commands.Show());
        }

        [Fact]
        public void WatchAdSkinCountsItsOwnVideosAndWaitsItsOwnCountdown()
        {
            Commands game = Menu();
            game.Do("tap Skin");
            // One of Patron's three videos plays; two seconds later the count reads 1/3, a 24-hour
            // countdown shows 23:59:5x, and Watch is hidden until it ends.
            game.Do("tap Patron/Watch");
            game.Do("tap RewardedSkin/Watch");
            game.Do("wait 2");
            string shown = Commands.Show();
            Assert.Contains("Progress: Watch videos to get THIS SKIN! (1/3)", shown);
            Assert.Contains("Countdown/Time: 23:59:5", shown);
            Assert.DoesNotContain("RewardedSkin/Watch", shown);
            Assert.Equal(UIScreenType.Skin, Current);

            // Backdating the countdown stored under key 12 by 25 h ends it, and the popup shows
            // Watch again once reopened.
            PlayerPrefs.SetString("RewardedSkinCountdown12", DateTime.UtcNow.AddHours(-25).ToString());
            game.Do("tap RewardedSkin/Close");
            game.Do("tap Patron/Watch");
            game.Do("tap RewardedSkin/Close");
            game.Do("tap Patron/Watch");
            Assert.Contains("button Canvas/RewardedSkin/Watch", Commands.Show());
            game.Do("tap RewardedSkin/Close");

            // Sponsor keeps its own count: one video unlocks it at once, while skin 12 stays
            // locked.
            game.Do("tap Sponsor/Watch");
            game.Do("tap RewardedSkin/Watch");
            game.Do("wait 2");
            Assert.Contains("Congrats/Panel/SkinName: Sponsor", Commands.Show());
            Assert.False(Scenes.Skins()[12].Opened);
        }

        [Fact]
        public void ConditionSkinOpensWhenItsCounterReachesTheLimitAndCongratsShowsItOnce()
        {
            Commands game = Menu();
            // Nine plays leave the condition unmet; at ten, Regular's Congrats appears when the
            // Menu opens.
            DataManager.TotalPlayCount = 9;
            UIScreenController.Instance.OpenMenuScreen();
            Assert.Equal(UIScreenType.Menu, Current);
            DataManager.TotalPlayCount = 10;
            UIScreenController.Instance.OpenMenuScreen();
            Assert.Contains("Congrats/Panel/SkinName: Regular", Commands.Show());
            game.Do("tap Congrats/Panel/Close");
            Assert.Equal(UIScreenType.Menu, Current);
            // Closing Congrats returns to the Menu with the new skin, index 14, selected; opening
            // the Menu again must not show Congrats a second time.
            Assert.Equal(14, SkinStoreManager.Instance.SelectedSkinIndex);
            UIScreenController.Instance.OpenMenuScreen();
            Assert.Equal(UIScreenType.Menu, Current);
        }

        [Fact]
        public void SocialButtonOpensTheAppThenThePageUnlocksItsSkinAndALongPauseIsANewSession()
        {
            Commands game = Menu();
            int sessions = Utils.instance.SessionCount;
            // pause 1 backgrounds the app briefly, as switching to another app does; only
            // YouTube's app URL is opened and Subscriber unlocks.
            game.Do("tap Social/Youtube");
            game.Do("pause 1");
            game.Do("wait 1");
            Assert.Equal(new[] { Utils.YoutubeAppURL }, Application.OpenedUrls);
            Assert.Contains("Congrats/Panel/SkinName: Subscriber", Commands.Show());
            game.Do("tap Congrats/Panel/Close");

            game.Do("tap Social/Instagram");
            game.Do("wait 1");
            // Skip(1) drops the YouTube URL; with no pause after this tap, Instagram's app URL is
            // followed by its page URL.
            Assert.Equal(new[] { Utils.InstagramAppURL, Utils.InstagramPageURL }, Application.OpenedUrls.Skip(1));
            Assert.Contains("Congrats/Panel/SkinName: Snapshot", Commands.Show());
            // Short pauses leave the session count alone; a 61 s pause adds one session.
            Assert.Equal(sessions, Utils.instance.SessionCount);
            game.Do("pause 61");
            Assert.Equal(sessions + 1, Utils.instance.SessionCount);
        }

        [Fact]
        public void SocialButtonStaysOnAnUnvisitedPageThenRotatesYoutubeInstagramFacebookTwitter()
        {
            Menu();
            Utils utils = Utils.instance;
            // next advances the rotation and names the one button left active.
            Func<string> next = () =>
            {
                utils.NextPlatformButton();
                return new[] { utils.youtubeButton, utils.instagramButton, utils.facebookButton, utils.twitterButton }.Single(b => b.gameObject.activeSelf).name;
            };
            // With nothing visited, the button stays on YouTube.
            Assert.Equal("Youtube", next());
            // With YouTube and Facebook marked visited it moves to Instagram, then skips the
            // visited Facebook to reach Twitter.
            utils.youtubeItem.Opened = utils.facebookItem.Opened = true;
            Assert.Equal("Instagram", next());
            utils.instagramItem.Opened = true;
            Assert.Equal("Twitter", next());
            utils.twitterItem.Opened = true;
            // Once all four are visited it cycles in fixed order and wraps back to YouTube.
            Assert.Equal(new[] { "Youtube", "Instagram", "Facebook", "Twitter", "Youtube" }, Enumerable.Range(0, 5).Select(i => next()));
        }

        [Fact]
        public void SharingTheGameLinkARoundsScreenshotAndANewSkinsShot()
        {
            Commands game = Menu();
            game.Do("tap Container/Share");
            // The shared text ends with the store page link.
            Assert.EndsWith(Utils.StorePageURL, ShareStandIn.Shares.Last().Text);

            game.Do("tap Container/Play");
            // Screenshot is tapped during the round; Until then waits for the Screenshot screen to
            // open.
            game.Do("tap Screenshot");
            Until(game, UIScreenType.Screenshot);
            game.Do("tap Screenshot/Share");
            // The image shared is the finished screenshot texture.
            Assert.Same(CaptureScreenshot.instance.ScreenshotTexture, ShareStandIn.Shares.Last().Image);
            // The raw screen capture the shot was rendered from is released.
            Assert.True(CaptureScreenshot.instance.ScreenshotCanvas.ScreenshotImage.texture == null);
            game.Do("tap Screenshot/Close");

            // Unlocking Subscriber through YouTube opens Congrats, whose Instagram button shares a
            // shot named after the skin; that makes three shares in all.
            game.Do("tap Social/Youtube");
            game.Do("wait 1");
            game.Do("tap Congrats/Panel/Instagram");
            game.Do("wait 0.1");
            Assert.Equal("Subscriber", ShareStandIn.Shares.Last().Image.name);
            Assert.Equal(3, ShareStandIn.Shares.Count);
        }

        [Fact]
        public void LogoShotIsAStripOfTheScreenAndScalingReleasesItsTarget()
        {
            Commands game = Menu();
            CaptureScreenshot capture = CaptureScreenshot.instance;
            capture.TakeScreenshotWithLogo();
            game.Do("wait 0.1");
            Assert.Equal((1080, 1350), (capture.ScreenshotWithLogoTexture.width, capture.ScreenshotWithLogoTexture.height));

            CaptureScreenshot.ScaledTexture(capture.ScreenshotWithLogoTexture, 108, 135);
            // Scaling must leave no render target active afterwards.
            Assert.True(RenderTexture.active == null);
        }

        [Fact]
        public void LeaderboardButtonSignsInSendsTheBestsAndShowsTheBoard()
        {
            Commands game = Game.Start();
            game.PlayFirstRound();
            Until(game, UIScreenType.Menu);
            // A first-time player is signed out until the Leaderboard tap, which signs in, posts
            // the best survive time cut to a whole number and shows the board once.
            Assert.False(Social.localUser.authenticated);
            game.Do("tap Leaderboard");
            game.Do("wait 0.5");
            Assert.True(SocialPlatformsManager.Instance.isLogedin);
            Assert.Equal((long)ScoreManager.BestSurviveTime, SocialStandIn.Scores["YOUR_SURVIVAL_TIME_LEADERBOARD_ID"]);
            Assert.Equal(1, SocialStandIn.LeaderboardShows);
        }
    }
}
