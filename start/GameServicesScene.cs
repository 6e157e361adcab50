// The host's builder for scene 1's services: analytics and push start-up, ads, the no-ads purchase and its receipt
// validation, cross-promotion, social pages and sign-in, screenshots and the skin store.
// For the UI part: Scenes.Skins() is the skin store's list (a skin's position is its SkinItem.skinIndex; index 0 is the
// always-open multi-colour skin); the NoAds IAPButton sells Scenes.NoAdsProductId. LinkGameServices finds the UI's
// NoAds IAPButton (the Purchase one), the four social Buttons named Facebook/Twitter/Youtube/Instagram under the
// MenuScreen, the platform SkinItems, and the MenuScreen's cross-promotion button (wired to ShowStorePage).
// SkinCollection's Awake needs SkinStoreManager and Utils awake first, so these services must be built before the UI.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalraVo.Crosspromotion;
using DalraVo.IAP;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        public const string NoAdsProductId = "com.examplestudio.planes.noads";

        [System.Serializable]
        class SkinNames
        {
            public string[] skins = new string[0];
        }

        // The skins in store order, each read from src/Assets/Skins/<name>.json; sprites are blank ones named after the skin.
        public static List<SkinSettings> Skins()
        {
            SkinStore store = Build.Asset<SkinStore>("SkinStore");
            if (store.skins == null)
            {
                string order = File.ReadAllText(Path.Combine(Build.DataRoot, "Assets", "SkinStore.json"));
                store.skins = JsonUtility.FromJson<SkinNames>(order).skins.Select(name =>
                {
                    SkinSettings skin = Build.Asset<SkinSettings>("Skins/" + name);
                    skin.name = name;
                    SkinSprites(skin.SkinData, name);
                    for (int i = 0; i < skin.MultipleSkinData.Length; i++)
                    {
                        SkinSprites(skin.MultipleSkinData[i], name + " " + (i + 1));
                    }
                    return skin;
                }).ToList();
            }
            return store.skins;
        }

        static void SkinSprites(SkinData data, string name)
        {
            Build.Set(data, "skinSprite", Sprite.Blank(name), "skinGlowSprite", Sprite.Blank(name + " Glow"));
        }

        static void BuildGameServices()
        {
            Build.Add<SkinStoreManager>(Build.Node("SkinStoreManager"), "skinStore", Build.Asset<SkinStore>("SkinStore"));
            Skins();

            GameObject analytics = Build.Node("GameAnalytics");
            Build.Add<FacebookAnalytic>(Build.Node("FacebookAnalytic"));
            Build.Add<AppsFlyerHandler>(Build.Node("AppsFlyerHandler"));
            Build.Add<NotificationHandler>(Build.Node("NotificationHandler"));
            Build.Add<SocialPlatformsManager>(Build.Node("SocialPlatformsManager"));

            // Interstitial requests after 1, 5, 10... s, one at most every 30 s after rounds of 10 s; the big rewarded button after 2, 3, then 5 rounds.
            Build.Add<AdManager>(Build.Node("AdManager"), "interstitialWaitTime", 30f, "interstitialMinPlayTime", 10f,
                "interstitialAdWaitIntervals", new[] { 1f, 5f, 10f, 20f, 30f }, "rewardedAdWaitIntervals", new[] { 1f, 5f, 10f },
                "rewardedAdShowGaps", new[] { 2, 3, 5 }, "showBannerWaitTime", 10f);

            GameObject iap = Build.Node("IAP");
            Build.Add<IAPStoreManager>(Build.Node("IAPStoreManager", iap.transform), "productIds", new[] { NoAdsProductId });
            Build.Add<IAPServerValidator>(Build.Node("IAPServerValidator", iap.transform),
                "validatorSettings", Build.Asset<IAPServerValidatorSettings>("IAPServerValidatorSettings"));
            Build.Add<NoAdsHandler>(Build.Node("NoAdsHandler", iap.transform));

            Build.Add<CrossPromotionHandler>(Build.Node("CrossPromotionHandler"), "config", Build.Asset<CrossPromotionConfig>("CrossPromotionConfig"));
            Build.Add<Utils>(Build.Node("Utils"), "gameAnalyticObject", analytics, "iapObjectContainer", iap);

            // The capture camera renders the hidden screenshot or skin-shot canvas into a 4:5 render texture; the logo is blank.
            GameObject capture = Build.Node("CaptureScreenshot");
            var shot = new RenderTexture(720, 900, 24) { name = "CapturedTexture" };
            var camera = Build.Add<Camera>(Build.Node("CaptureCamera", capture.transform, false), "targetTexture", shot);
            Canvas screenshotCanvas = CaptureCanvas("ScreenshotCanvas", capture.transform, camera);
            Canvas skinshotCanvas = CaptureCanvas("SkinshotCanvas", capture.transform, camera);
            Build.Add<CaptureScreenshot>(capture, "CaptureCamera", camera, "m_CapturedTexture", shot, "PaddingX", 40, "PaddingY", 40,
                "Logo", new Texture2D(160, 40) { name = "Logo" },
                "ScreenshotCanvas", Build.Add<ScreenshotCanvas>(screenshotCanvas.gameObject, "Canvas", screenshotCanvas,
                    "ScreenshotImage", Build.Add<RawImage>(Build.Ui("ScreenshotImage", screenshotCanvas.transform))),
                "SkinshotCanvas", Build.Add<SkinshotCanvas>(skinshotCanvas.gameObject, "skinShadow", Build.Image("SkinShadow", skinshotCanvas.transform),
                    "skinImage", Build.Image("SkinImage", skinshotCanvas.transform)));
        }

        static Canvas CaptureCanvas(string name, Transform parent, Camera camera)
        {
            GameObject go = Build.Ui(name, parent, false);
            Build.Add<CanvasScaler>(go, "uiScaleMode", CanvasScaler.ScaleMode.ScaleWithScreenSize, "referenceResolution", new Vector2(720f, 1280f),
                "matchWidthOrHeight", 0.5f);
            return Build.Add<Canvas>(go, "renderMode", RenderMode.ScreenSpaceCamera, "worldCamera", camera);
        }

        // The UI's no-ads button, menu social buttons, platform skin items and cross-promotion button.
        static void LinkGameServices()
        {
            Build.Set(Build.Find<NoAdsHandler>(), "NoAdsButton", All<IAPButton>().First(b => b.buttonType == IAPButton.ButtonType.Purchase));

            var utils = Build.Find<Utils>();
            Transform menu = Build.Find<MenuScreen>().transform;
            foreach (SkinPlatform platform in new[] { SkinPlatform.Facebook, SkinPlatform.Twitter, SkinPlatform.Youtube, SkinPlatform.Instagram })
            {
                string key = platform.ToString().ToLowerInvariant();
                Build.SetField(utils, key + "Button", menu.GetComponentsInChildren<Button>(true).First(b => b.name == platform.ToString()));
                Build.SetField(utils, key + "Item", All<SkinItem>().First(item => Skins()[item.skinIndex].SkinType == SkinType.Platform
                    && Skins()[item.skinIndex].SkinPlatform == platform));
            }

            var crossPromo = (Button)Build.GetField(Build.Find<MenuScreen>(), "m_CrossPromo");
            crossPromo.onClick.persistentCalls.Add(new PersistentCall { target = Build.Find<CrossPromotionHandler>(), methodName = "ShowStorePage" });
        }

        static IEnumerable<T> All<T>() where T : Component
        {
            return Engine.Objects.SelectMany(go => go.GetComponents<T>());
        }
    }
}
