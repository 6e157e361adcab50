// The host's builder for scene 1's UI: the screen canvas with its screens, the round's HUD, the popups and a card per skin.
using System.Collections.Generic;
using DalraVo.IAP;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds in dependency order: screens first, then the HUD, then the popups, and only then
        /// the skin cards, because each card holds the rewarded and try-skin popups. SkinCollection
        /// is added after every card exists, and the controller gets all its references last.
        /// </summary>
        static void BuildGameUi()
        {
            // An overlay canvas spans the screen: centred, sized in canvas units and scaled to pixels, so UI positions are screen pixels.
            GameObject root = Build.Ui("Canvas");
            var canvas = Build.Add<Canvas>(root, "renderMode", RenderMode.ScreenSpaceOverlay);
            var scaler = Build.Add<CanvasScaler>(root, "uiScaleMode", CanvasScaler.ScaleMode.ScaleWithScreenSize, "referenceResolution", new Vector2(1080f, 1920f));
            var rootRect = (RectTransform)root.transform;
            // With sizeDelta = screen / scaleFactor and localScale = scaleFactor, the rect covers
            // exactly the screen. For example, a 2160x3840 screen with scaleFactor 2 gives a
            // 1080x1920 rect, scaled to 2160x3840 and centred at (1080, 1920).
            rootRect.sizeDelta = new Vector2(Screen.width, Screen.height) / canvas.scaleFactor;
            rootRect.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            rootRect.localScale = Vector3.one * canvas.scaleFactor;
            // The controller gets only the scaler here; its screen and popup fields are set at the
            // end of this method, once all of them exist.
            var controller = Build.Add<UIScreenController>(root, "_CanvasScaler", scaler);
            Transform ui = root.transform;

            // First screen.
            GameObject first = UiScreen("First", ui);
            // The FirstScreen script gets this inner Container as its ScreenContainer, not the
            // screen object, so the title and Play button sit inside the part it controls.
            Transform firstBox = UiBox("Container", first.transform);
            Build.Text("Title", firstBox, "PLANES");
            Build.Add<FirstScreen>(first, "ScreenContainer", firstBox, "playButton", Build.Button("Play", firstBox, "PLAY"));

            // Menu: stats, the play area or the rewarded start, and the side buttons.
            GameObject menu = UiScreen("Menu", ui);
            // The Menu's box must keep the name Container, because LinkGameUi finds it by that
            // name to add the Test and Guide buttons.
            Transform menuBox = UiBox("Container", menu.transform);
            GameObject title = Build.Text("Title", menuBox, "PLANES").gameObject;
            Transform stats = UiBox("Stats", menuBox);
            Button play = Build.Button("Play", menuBox, "PLAY");
            // The start-stronger area is built inactive and holds its own small Play button,
            // separate from the large one; both areas go to MenuScreen.
            Transform strongerArea = UiBox("StartStrongerArea", menuBox, false);
            var menuScreen = Build.Add<MenuScreen>(menu, "ScreenContainer", menuBox,
                "BestKillText", Build.Text("BestKill", stats), "BestScoreText", Build.Text("BestScore", stats),
                "BestSurviveTimeText", Build.Text("BestTime", stats), "LastKillText", Build.Text("LastKill", stats),
                "LastScoreText", Build.Text("LastScore", stats), "LastSurviveTimeText", Build.Text("LastTime", stats),
                "m_PlayButton", play, "m_StartStrongerArea", strongerArea.gameObject);
            // Adds more fields to the same MenuScreen component in a second call. Every button
            // here is a child of the menu's Container, alongside the large Play button.
            Build.Set(menuScreen, "m_PlayStrongerButton", Build.Button("StartStronger", strongerArea, "START STRONGER"),
                "StartStrongerExtraText", Build.Text("Extra", strongerArea), "m_SmallPlayButton", Build.Button("Play", strongerArea, "PLAY"),
                "m_TutorialButton", Build.Button("Tutorial", menuBox, "HOW TO PLAY"), "m_SkinsButton", Build.Button("Skin", menuBox, "SKINS"),
                "m_LeaderboardButton", Build.Button("Leaderboard", menuBox, "LEADERBOARD"), "m_ShareButton", Build.Button("Share", menuBox, "SHARE"),
                "m_RateButton", Build.Button("Rate", menuBox, "RATE"));

            // The no-ads purchase and the restore button (Apple only) sell through the store; the social button rotates among the pages.
            Button noAds = Build.Button("NoAds", menuBox, "NO ADS");
            // Two IAPButtons are made, and only the no-ads one has the Purchase type.
            // LinkGameServices picks the no-ads button by that type, so adding another Purchase
            // button ahead of it would change which button NoAdsHandler gets.
            Button restore = Build.Button("Restore", menuBox, "RESTORE");
            Build.Add<IAPButton>(noAds.gameObject, "buttonType", IAPButton.ButtonType.Purchase, "productId", NoAdsProductId, "button", noAds);
            // The canvasGroup field is set after the IAPButton is added, from whatever CanvasGroup
            // the button object carries.
            Build.Set(noAds.GetComponent<IAPButton>(), "canvasGroup", noAds.GetComponent<CanvasGroup>());
            Build.Add<IAPButton>(restore.gameObject, "buttonType", IAPButton.ButtonType.Restore, "button", restore);
            Build.Set(restore.GetComponent<IAPButton>(), "canvasGroup", restore.GetComponent<CanvasGroup>());
            Transform social = UiBox("Social", menuBox);
            // These names must match the SkinPlatform values exactly, because LinkGameServices
            // finds each button by b.name == platform.ToString(). Only the label is upper-cased.
            foreach (string page in new[] { "Facebook", "Twitter", "Youtube", "Instagram" })
            {
                Build.Button(page, social, page.ToUpperInvariant());
            }
            // MenuScreen gets the whole Social box as one object, not the four buttons. The
            // label-less CrossPromo button is read back through the m_CrossPromo field in
            // LinkGameServices and wired to ShowStorePage there. The CanvasGroup goes on the Menu
            // screen itself.
            Build.Set(menuScreen, "m_NoAdsButton", noAds, "m_RestoreIAPButton", restore, "m_SocialMediaButtons", social.gameObject,
                "m_CrossPromo", Build.Button("CrossPromo", menuBox), "m_VibrationToggle", Build.Toggle("Vibration", menuBox),
                "m_NameInput", Build.Input("Name", menuBox), "m_GameTitle", title, "m_CanvasGroup", Build.Add<CanvasGroup>(menu));

            // The round's HUD; the screen is its own nested canvas.
            GameObject game = UiScreen("Game", ui);
            Build.Add<Canvas>(game);
            // The Values asset sets how many missile icons the HUD's missile bar gets.
            GameScreen gameScreen = UiHud(game, Build.Asset<Values>("Values"));

            GameObject death = UiScreen("Death", ui);
            // Each animated screen gets an Animator from UiAnimator, with a single 0.5 s Show
            // state.
            Build.Add<DeathScreen>(death, "Animator", UiAnimator(death, "Show"), "m_SkinImage", Build.Image("SkinImage", death.transform),
                "m_ScoreText", Build.Text("Score", death.transform), "m_KillText", Build.Text("Kills", death.transform),
                "m_SurviveTimeText", Build.Text("Time", death.transform), "CloseButton", Build.Button("Close", death.transform, "CLOSE"));

            GameObject revive = UiScreen("Revive", ui);
            Button heart = Build.Button("Heart", revive.transform);
            Button watch = Build.Button("Watch", revive.transform, "WATCH TO REVIVE");
            // The heart and watch buttons go in twice, as buttons and again as transforms, so
            // ReviveScreen can both listen to them and move them.
            Build.Add<ReviveScreen>(revive, "Animator", UiAnimator(revive, "Show"), "SkinImage", Build.Image("SkinImage", revive.transform),
                "WatchButton", watch, "HeartButton", heart, "CloseButton", Build.Button("Close", revive.transform, "No, thanks"),
                "WaitText", Build.Text("Countdown", revive.transform), "HeartTransform", heart.transform,
                "WatchButtonTransform", watch.transform, "m_CanvasGroup", Build.Add<CanvasGroup>(revive));

            GameObject shot = UiScreen("Screenshot", ui);
            var shotImage = Build.Add<RawImage>(Build.Ui("Shot", shot.transform));
            ((RectTransform)shotImage.transform).sizeDelta = new Vector2(450f, 800f);
            Build.Add<ShareScreenshotScreen>(shot, "Animator", UiAnimator(shot, "Show"), "SSImage", shotImage,
                "ShareButton", Build.Button("Share", shot.transform, "SHARE"), "CloseButton", Build.Button("Close", shot.transform, "CLOSE"));

            // The Skin screen is open while the scene wakes, as SkinCollection gathers the active cards; from the first frame it hides.
            GameObject skinScreen = UiScreen("Skin", ui, true);
            Build.Add<SkinScreen>(skinScreen, "CloseButton", Build.Button("Close", skinScreen.transform, "CLOSE"));
            Build.AtStart(skinScreen, () => skinScreen.SetActive(false));
            // The card grid is a child of the Skin screen, so the cards are active while that
            // screen is, and hide with it. It is also the skinContainer handed to SkinCollection
            // further down.
            Transform grid = Build.Add<GridLayoutGroup>(Build.Ui("Grid", skinScreen.transform), "spacing", new Vector2(20f, 20f)).transform;

            GameObject congrats = UiScreen("Congrats", ui);
            Transform congratsPanel = UiBox("Panel", congrats.transform);
            Build.Text("Caption", congratsPanel, "NEW SKIN UNLOCKED!");
            // The Instagram share button and the twitterSprite both go to CongratsScreen; the
            // sprite is a blank one named Twitter.
            Build.Add<CongratsScreen>(congrats, "Animator", UiAnimator(congrats, "Show"), "Panel", congratsPanel.gameObject,
                "SkinImage", Build.Image("SkinImage", congratsPanel), "SkinName", Build.Text("SkinName", congratsPanel),
                "CloseButton", Build.Button("Close", congratsPanel, "CLOSE"), "InstagramButton", Build.Button("Instagram", congratsPanel, "SHARE"),
                "twitterSprite", Sprite.Blank("Twitter"));

            // The lost-connection screen has no script. The controller receives this bare
            // GameObject as ConnectionLostScreen.
            GameObject connection = UiScreen("ConnectionLost", ui);
            Build.Text("Message", connection.transform, "NO INTERNET CONNECTION");

            // Popups over the screens, each on a full-screen backdrop: each shows itself; the rate popup stays live and shows its panel.
            GameObject tutorial = UiBackdrop("Tutorial", ui);
            // The player loops its clip; the slider is passed to the popup as TutorialDuration.
            var video = Build.Add<VideoPlayer>(Build.Ui("Video", tutorial.transform), "isLooping", true);
            var tutorialPopup = Build.Add<TutorialPopup>(tutorial, "Animator", UiAnimator(tutorial, "Show"), "TutorialVideo", video,
                "TutorialVideoClip", new VideoClip("Tutorial", 12), "TutorialDuration", Build.Add<Slider>(Build.Ui("Progress", tutorial.transform)),
                "PlayButton", Build.Button("Play", tutorial.transform, "PLAY"), "CloseButton", Build.Button("Close", tutorial.transform, "CLOSE"));

            GameObject pages = UiBackdrop("TutorialPages", ui);
            // The three page sprites are passed in Steer, Fire, Survive order and shown in the
            // single Page image.
            Build.Add<TutorialWebPopup>(pages, "Animator", UiAnimator(pages, "Show"), "TutorialImageHolder", Build.Image("Page", pages.transform),
                "TutorialImages", new[] { Sprite.Blank("Steer"), Sprite.Blank("Fire"), Sprite.Blank("Survive") },
                "NextButton", Build.Button("Next", pages.transform, "NEXT"), "PrevButton", Build.Button("Prev", pages.transform, "PREV"),
                "PlayButton", Build.Button("Play", pages.transform, "PLAY"), "CloseButton", Build.Button("Close", pages.transform, "CLOSE"));

            // The wheel's Show animation ends by calling OnAnimationEnd, which spins it.
            GameObject trySkin = UiBackdrop("TrySkin", ui);
            Build.Text("Caption", trySkin.transform, "TRY THIS SKIN!");
            Animator wheelAnimator = UiAnimator(trySkin, "Show");
            // UiAnimator gives Show a 0.5 s length, so an event at 0.5 fires at the state's end.
            // Changing either number alone moves the spin start.
            wheelAnimator.AddStateEvent("Show", 0.5f, "OnAnimationEnd");
            // The shadow and the wheel are separate images, and both rect transforms go to the
            // popup.
            var trySkinPopup = Build.Add<TrySkinPopup>(trySkin, "Animator", wheelAnimator, "WheelShadowTransform", Build.Image("WheelShadow", trySkin.transform).rectTransform,
                "WheelTransform", Build.Image("Wheel", trySkin.transform).rectTransform, "m_CanvasGroup", Build.Add<CanvasGroup>(trySkin));

            GameObject rewarded = UiBackdrop("RewardedSkin", ui);
            // The no-video message, the countdown and the Watch button start inactive; the popup
            // is handed them to show by state.
            Transform noVideo = UiBox("NoVideo", rewarded.transform, false);
            Build.Text("Message", noVideo, "NO VIDEO AVAILABLE, TRY AGAIN LATER");
            Transform countdown = UiBox("Countdown", rewarded.transform, false);
            Build.Text("Caption", countdown, "NEXT VIDEO IN");
            var rewardedPopup = Build.Add<RewardedSkinPopup>(rewarded, "Animator", UiAnimator(rewarded, "Show"), "SkinImage", Build.Image("SkinImage", rewarded.transform),
                "SkinNameText", Build.Text("SkinName", rewarded.transform), "ConditionRemainingText", Build.Text("Progress", rewarded.transform),
                "NoVideoMessage", noVideo.gameObject, "CountDownMessage", countdown.gameObject, "CountDownMessageText", Build.Text("Time", countdown),
                "WatchAdButton", Build.Button("Watch", rewarded.transform, "WATCH", false), "CloseButton", Build.Button("Close", rewarded.transform, "CLOSE"),
                "m_CanvasGroup", Build.Add<CanvasGroup>(rewarded));

            // Rate is a plain active box with no image, so it blocks no taps while its hidden
            // Panel backdrop is closed. The animator sits on the Panel, not on the Rate object.
            GameObject rate = UiBox("Rate", ui).gameObject;
            Transform ratePanel = UiBackdrop("Panel", rate.transform).transform;
            TextMeshProUGUI rateTitle = Build.Text("Title", ratePanel);
            Build.Text("Message", ratePanel, "Your support with ratings and reviews can help us grow the game.");
            // The Rate button's label starts empty and the title has no text. The label inside the
            // button is passed as rateText.
            Button rateNow = Build.Button("RateNow", ratePanel, "");
            var ratePopup = Build.Add<RatePopup>(rate, "Values", Build.Asset<RatePopupValues>("RatePopupValues"), "Animator", UiAnimator(ratePanel.gameObject, "Show"),
                "panel", ratePanel.gameObject, "titleText", rateTitle, "rateText", rateNow.GetComponentInChildren<TextMeshProUGUI>(true),
                "rateButton", rateNow, "noButton", Build.Button("No", ratePanel, "No, thanks"));

            // A card per skin of the store, in store order (a card's place is its skinIndex).
            var platformSprites = new[] { Sprite.Blank("FacebookButton"), Sprite.Blank("TwitterButton"), Sprite.Blank("InstagramButton"), Sprite.Blank("YoutubeButton") };
            List<SkinSettings> skins = Skins();
            // The loop index is the skin's position in Skins(). LinkGameServices reads
            // Skins()[item.skinIndex], so cards must be made in this order and from this same
            // list.
            for (int i = 0; i < skins.Count; i++)
            {
                UiSkinItem(skins[i], i, grid, rewardedPopup, trySkinPopup, platformSprites);
            }
            // Added after the loop so every card is already under the grid when SkinCollection
            // runs its Awake.
            Build.Add<SkinCollection>(root, "skinContainer", grid);

            // Every screen and popup goes to the controller by field name; a renamed field on
            // UIScreenController would leave its slot unset.
            Build.Set(controller, "FirstScreen", first.GetComponent<FirstScreen>(), "MenuScreen", menuScreen,
                "SkinScreen", skinScreen.GetComponent<SkinScreen>(), "GameScreen", gameScreen, "DeathScreen", death.GetComponent<DeathScreen>(),
                "ReviveScreen", revive.GetComponent<ReviveScreen>(), "ShareScreenshotScreen", shot.GetComponent<ShareScreenshotScreen>(),
                "CongratsScreen", congrats.GetComponent<CongratsScreen>(), "ConnectionLostScreen", connection,
                "TutorialPopup", tutorialPopup, "TutorialWebPopup", pages.GetComponent<TutorialWebPopup>(), "TrySkinPopup", trySkinPopup,
                "RewardedSkinPopup", rewardedPopup, "RatePopup", ratePopup);
        }

        // The world and the services find the UI's parts in their own links; the Menu's Test button opens the tuning screen.
        static void LinkGameUi()
        {
            // Needs both the world and the UI built first: it looks up the Menu's Container by
            // name and the scene's GameManager. Game() therefore calls this after BuildGameWorld
            // and BuildGameUi.
            Button test = Build.Button("Test", Build.Find<MenuScreen>().transform.Find("Container"), "TEST");
            test.onClick.persistentCalls.Add(new PersistentCall { target = Build.Find<GameManager>(), methodName = "OpenTestScreen" });
            // No script opens the picture tutorial; the Menu's Guide button calls it from the scene.
            Button guide = Build.Button("Guide", test.transform.parent, "GUIDE");
            guide.onClick.persistentCalls.Add(new PersistentCall { target = Build.Find<TutorialWebPopup>(), methodName = "ShowPopup" });
        }

        /// <summary>
        /// Builds the HUD under the Game screen and returns its GameScreen, already holding every
        /// part built here.
        /// </summary>
        static GameScreen UiHud(GameObject game, Values values)
        {
            Transform hud = game.transform;

            // Controls: the fixed stick at the lower left (a quarter of the width, a fifth of the height), the dynamic one parked, attack and stealth.
            GameObject controls = Build.Ui("Controls", hud);
            UiStretch(controls);
            var controlsGroup = Build.Add<CanvasGroup>(controls);
            // UiAt anchors are fractions of the screen, because Controls and the Game screen are
            // both stretched over the root. On a 1080x1920 canvas, this 300x300 pad centres at
            // (270, 384).
            Image background = UiAt(Build.Image("Analog", controls.transform), new Vector2(0.25f, 0.2f), new Vector2(300f, 300f));
            var stick = Build.Add<AnalogController>(Build.Image("Stick", background.transform).gameObject);
            UiStick(stick, background);
            // The touch field is larger than the pad. At (0.25, 0.25) and 540x900 on a 1080x1920
            // canvas, it centres at (270, 480) and spans x 0–540 and y 30–930, the lower-left
            // area.
            Build.Add<AnalogField>(UiAt(Build.Image("AnalogField", controls.transform), new Vector2(0.25f, 0.25f), new Vector2(540f, 900f)).gameObject,
                "analogController", stick);
            GameObject dynamicHolder = Build.Ui("DynamicAnalog", controls.transform, false);
            UiStretch(dynamicHolder);
            Image dynamicBack = UiAt(Build.Image("Background", dynamicHolder.transform), Vector2.zero, new Vector2(300f, 300f));
            ((RectTransform)dynamicBack.transform).anchoredPosition = new Vector2(10000f, 10000f);
            // UiStick takes an AnalogController, so the dynamic controller is passed as one. Both
            // sticks get the same setup, including the Movement type.
            UiStick(Build.Add<DynamicAnalogController>(Build.Image("Stick", dynamicBack.transform).gameObject), dynamicBack);

            Image attackImage = UiAt(Build.Image("Attack", controls.transform), new Vector2(0.8f, 0.15f), new Vector2(260f, 260f));
            Image attackBar = Build.Image("Bar", attackImage.transform);
            // The attack image carries two button components. normalSprite is the sprite the image
            // was built with, and the cool-down one below gets the Bar as its fill.
            Build.Add<MultifuctionalButton>(attackImage.gameObject, "buttonImage", attackImage, "normalSprite", attackImage.sprite,
                "pressedSprite", Sprite.Blank("AttackPressed"), "iconImage", Build.Image("Icon", attackImage.transform));
            var attack = Build.Add<CoolDownMultifunctionalButton>(attackImage.gameObject, "barImage", attackBar);

            Button stealth = Build.Button("Stealth", controls.transform);
            UiAt(stealth.GetComponent<Image>(), new Vector2(0.8f, 0.3f), new Vector2(180f, 180f));
            var ability = Build.Add<CoolDownButton>(stealth.gameObject, "button", stealth, "barImage", Build.Image("Bar", stealth.transform),
                "iconImage", Build.Image("Icon", stealth.transform));
            // Hidden at first, this label goes to GameScreen as AbilityFeedback; the WebGL panel
            // has its own copy below.
            GameObject feedback = Build.Text("AbilityFeedback", controls.transform, "STEALTH IS NOT READY", false).gameObject;

            // The WebGL build's stealth bar; the phone build keeps it hidden.
            GameObject web = Build.Ui("WebStealth", controls.transform, false);
            Image webButton = Build.Image("Button", web.transform);
            Image webBar = Build.Image("Bar", web.transform);
            // The pressed sprite is a blank one, while the normal sprite is the button image's
            // own.
            Build.Add<FillableButton>(web, "buttonImage", webButton, "normalSprite", webButton.sprite, "pressedSprite", Sprite.Blank("WebStealthPressed"),
                "barImage", webBar);
            GameObject webFeedback = Build.Text("AbilityWebFeedback", web.transform, "STEALTH IS NOT READY", false).gameObject;

            // Stats: score, kills, time and the missile bar with an icon per missile the ship can ever hold.
            GameObject stats = Build.Ui("Stats", hud);
            var statsGroup = Build.Add<CanvasGroup>(stats);
            Transform bar = Build.Ui("MissileBar", stats.transform).transform;
            var holder = Build.Add<HorizontalLayoutGroup>(Build.Ui("Missiles", bar));
            ((RectTransform)holder.transform).sizeDelta = new Vector2(400f, 50f);
            Image icon = null;
            // Icons are made inactive, one per missile slot. After the loop, icon is the last one,
            // whose rect becomes m_MissileRect. A ShipMaxMissileCount of zero leaves icon null,
            // and the Add below would throw.
            for (int i = 0; i < values.ShipMaxMissileCount; i++)
            {
                icon = Build.Image("Missile" + (i + 1), holder.transform, false);
                icon.rectTransform.sizeDelta = new Vector2(50f, 50f);
            }
            var slider = Build.Add<Slider>(Build.Ui("Reload", bar));
            Build.Add<MissileBarController>(bar.gameObject, "m_CooldowmBar", slider, "m_MissileRatioText", Build.Text("Ratio", bar),
                "m_MissilesHolder", holder, "m_MissileRect", icon.rectTransform);

            // The live leaderboard: the top three rows (fewer than the AI ever alive, so none keeps a wrecked ship's line), the player's row and the leader's crown.
            GameObject board = Build.Ui("Leaderboard", hud);
            var boardGroup = Build.Add<CanvasGroup>(board);
            var rows = new List<LeaderboardItem>();
            for (int i = 0; i < 3; i++)
            {
                // Each row sits 60 units below the one before: places 0, 1 and 2 at y 0, -60 and
                // -120. The player's row, at place 3, comes next at -180.
                rows.Add(UiRow("Row" + (i + 1), board.transform, i));
            }
            // The crown is a child of the first row, so it moves with whatever that row shows.
            Build.Image("Crown", rows[0].transform);
            Build.Add<Leaderboard>(board, "StandartLeaderboardItems", rows, "PlayerLeaderboardItem", UiRow("PlayerRow", board.transform, 3));

            // Notifiers: the queue of kills, and who destroyed the player.
            GameObject notifiers = Build.Ui("Notifiers", hud);
            var notifiersGroup = Build.Add<CanvasGroup>(notifiers);
            GameObject killArea = Build.Ui("KillNotifier", notifiers.transform);
            Animator killAnimator = Build.Add<Animator>(killArea);
            // The kill notifier gets its own 1.5 s Show state, longer than the 0.5 s one
            // UiAnimator gives the screens.
            killAnimator.AddState("Show", 1.5f);
            GameObject message = Build.Ui("Message", killArea.transform);
            Build.Add<KillNotifierArea>(killArea, "Animator", killAnimator, "MessageText", Build.Add<KillNotifierMessage>(message,
                "MessageText", Build.Label("Text", message.transform), "PointText", Build.Text("Points", message.transform)));
            GameObject killed = Build.Ui("KilledBy", notifiers.transform);
            // The killed-by group neither takes input nor blocks raycasts, so taps reach the
            // controls under it.
            var killedGroup = Build.Add<CanvasGroup>(killed, "interactable", false, "blocksRaycasts", false);

            Button shotButton = Build.Button("Screenshot", hud, "SCREENSHOT");
            // Anchored at x = 1 with its centre on the anchor, the button is centred on the right
            // screen edge, so 290 of its 580 units lie past it.
            UiAt(shotButton.GetComponent<Image>(), new Vector2(1f, 0.6f), new Vector2(580f, 128f));
            GameObject flash = Build.Ui("ScreenshotHolder", hud);
            // The flash holder's Animator gets a 1 s TakeScreenshot state, and the holder's own
            // rect goes to GameScreen as ScreenshotHolderRect.
            Build.Add<Animator>(flash).AddState("TakeScreenshot", 1f);

            return Build.Add<GameScreen>(game, "AttackButtonObject", attackImage.gameObject, "DynamicAnalogObject", dynamicHolder,
                "AnalogObject", background.gameObject, "WebShealthPanel", web, "TakeScreenshotButton", Build.Add<TakeScreenshotButton>(shotButton.gameObject),
                "ScreenshotAnim", flash.GetComponent<Animator>(), "ScreenshotHolderRect", flash.transform,
                "ScreenshotImage", Build.Add<RawImage>(Build.Ui("Shot", flash.transform)), "ControlsCanvasGroup", controlsGroup,
                "StatsCanvasGroup", statsGroup, "LeaderboardCanvasGroup", boardGroup, "NotifiersCanvasGroup", notifiersGroup,
                "KilledNotifierCanvasGroup", killedGroup, "KilledNotifierText", Build.Label("Name", killed.transform),
                "AbilityFeedback", feedback, "AbilityWebFeedback", webFeedback,
                "m_ScoreText", Build.Text("Score", stats.transform), "m_KillCountText", Build.Text("Kills", stats.transform),
                "m_MissileCountText", Build.Label("Missiles", stats.transform), "CurrentSurviveTime", Build.Text("Time", stats.transform),
                "AbilityButton", ability, "AttackButton", attack,
                "DeadZone", Build.Text("DeadZone", hud, "GET BACK TO THE SAFE ZONE!", false).gameObject, "webBarImage", webBar);
        }

        static void UiStick(AnalogController stick, Image background)
        {
            // The normal sprite is the stick image's own sprite, read before any pressed sprite is
            // swapped in.
            Build.Set(stick, "jsBackground", background, "analogstick", stick.GetComponent<Image>(), "normalSprite", stick.GetComponent<Image>().sprite,
                "pressedSprite", Sprite.Blank("StickPressed"), "analogType", AnalogType.Movement);
            ((RectTransform)stick.transform).sizeDelta = new Vector2(120f, 120f);
        }

        static LeaderboardItem UiRow(string name, Transform parent, int place)
        {
            GameObject row = Build.Ui(name, parent);
            var rect = (RectTransform)row.transform;
            // Only the vertical offset depends on place; the horizontal offset stays 0 for every
            // row.
            rect.anchoredPosition = new Vector2(0f, -60f * place);
            return Build.Add<LeaderboardItem>(row, "RectTransform", rect, "LabelImage", Build.Image("Label", row.transform),
                "ValueImage", Build.Image("Value", row.transform), "ShipImage", Build.Image("Ship", row.transform),
                "RankText", Build.Text("Rank", row.transform), "NameText", Build.Label("Name", row.transform), "ValueText", Build.Text("Score", row.transform));
        }

        // A store card with every part its kinds use: the script shows the ones its skin's kind and state need.
        static void UiSkinItem(SkinSettings skin, int index, Transform grid, RewardedSkinPopup rewarded, TrySkinPopup trySkin, Sprite[] platformSprites)
        {
            Image back = Build.Image(skin.name, grid);
            back.rectTransform.sizeDelta = new Vector2(200f, 260f);
            Transform card = back.transform;
            GameObject selected = Build.Ui("Selected", card, false);
            Build.Text("Caption", selected.transform, "SELECTED");
            GameObject unlocked = Build.Ui("Unlocked", card, false);
            GameObject colors = Build.Ui("Colors", card, false);
            // Five swatches are made for every card, whatever the skin's number of colour
            // variants.
            var swatches = new Image[5];
            for (int i = 0; i < swatches.Length; i++)
            {
                swatches[i] = Build.Image("Color" + (i + 1), colors.transform);
            }
            Button platform = Build.Button("Follow", card, "", false);
            GameObject platformInfo = Build.Ui("PlatformInfo", card, false);
            GameObject condition = Build.Ui("Condition", card, false);
            GameObject mobile = Build.Ui("OnlyInMobile", card, false);
            // isTry is true only for Condition skins whose condition is Kill, Survive or Score;
            // every other skin gets false.
            bool isTry = skin.SkinType == SkinType.Condition && (skin.SkinCondition == SkinCondition.Kill || skin.SkinCondition == SkinCondition.Survive
                || skin.SkinCondition == SkinCondition.Score);
            // isNew is true only for the last skin in store order. With 10 skins, only index 9
            // gets the banner flag.
            Build.Add<SkinItem>(back.gameObject, "itemName", Build.Text("Name", card), "selectButton", Build.Button("Select", card, "SELECT", false),
                "itemShadowImage", Build.Image("Shadow", card), "itemImage", Build.Image("Skin", card),
                "defaultSkinBackSprite", back.sprite, "SelectedSkinBackSprite", Sprite.Blank("SkinBackSelected"),
                "lockImage", Build.Image("Lock", card, false).gameObject, "selectedPanel", selected, "unlockedInfoPanel", unlocked,
                "skinIndex", index, "isNew", index == Skins().Count - 1, "showFirstScreen", false,
                "newBanner", Build.Text("New", card, "NEW", false).gameObject,
                "MultipleSkinButtons", colors, "nextButton", Build.Button("Next", colors.transform, ">"), "prevButton", Build.Button("Prev", colors.transform, "<"),
                "MultipleSkinColors", swatches,
                "platformButton", platform, "platformButtonImage", platform.GetComponent<Image>(),
                "platformButtonText", platform.GetComponentInChildren<TextMeshProUGUI>(true), "platformButtonSprites", platformSprites,
                "PlatformInfoArea", platformInfo, "PlatformInfoText", Build.Text("Text", platformInfo.transform),
                "conditionText", Build.Text("Goal", condition.transform), "conditionRemaining", Build.Text("Progress", condition.transform),
                "conditionArea", condition, "WatchAdButton", Build.Button("Watch", card, "WATCH", false), "RewardedSkinPopup", rewarded,
                "isTry", isTry, "TryButton", Build.Button("Try", card, "TRY", false), "TrySkinPopup", trySkin,
                "onlyInMobile", mobile, "googlePlayButton", Build.Button("GooglePlay", mobile.transform), "appStoreButton", Build.Button("AppStore", mobile.transform));
        }

        // A full-screen panel; screens start hidden and the controller opens one at a time.
        static GameObject UiScreen(string name, Transform parent, bool active = false)
        {
            // Screens default to inactive and boxes to active; the Skin screen is the one screen
            // built active.
            GameObject go = Build.Ui(name, parent, active);
            UiStretch(go);
            return go;
        }

        static Transform UiBox(string name, Transform parent, bool active = true)
        {
            GameObject go = Build.Ui(name, parent, active);
            UiStretch(go);
            return go.transform;
        }

        // A popup's backdrop, hidden at first: an image spanning the screen, so taps stop on it, not on what lies under it.
        static GameObject UiBackdrop(string name, Transform parent)
        {
            // A backdrop is always built inactive, with no parameter to change it.
            GameObject go = Build.Image(name, parent, false).gameObject;
            UiStretch(go);
            return go;
        }

        static void UiStretch(GameObject go)
        {
            // Anchors at zero and one with a zero sizeDelta make the rect match its parent's size.
            var rect = (RectTransform)go.transform;
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.sizeDelta = Vector2.zero;
        }

        // Places a graphic's centre at a fraction of its parent's size (the parent spanning the screen: at that point of the screen).
        static Image UiAt(Image image, Vector2 anchor, Vector2 size)
        {
            RectTransform rect = image.rectTransform;
            rect.anchorMin = anchor;
            rect.anchorMax = anchor;
            rect.sizeDelta = size;
            // The position is reset to zero so the centre falls on the anchor point, whatever the
            // helper first set.
            rect.anchoredPosition = Vector2.zero;
            return image;
        }

        static Animator UiAnimator(GameObject go, string state)
        {
            Animator animator = Build.Add<Animator>(go);
            // Every animator made here has one state, 0.5 s long; the try-skin wheel's event time
            // depends on that length.
            animator.AddState(state, 0.5f);
            return animator;
        }
    }
}
