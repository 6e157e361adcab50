/*
 * Drives one cell of the skin selection grid. Initialize copies the SkinSettings at skinIndex from
 * SkinStoreManager's store into the cell's images and name. It then branches by SkinType into
 * setup for multi-variant, condition-locked or social-platform skins. Unlock state lives in
 * PlayerPrefs under a key built from the skin's name, while selection is worked out by comparing
 * skinIndex with the manager's saved selected index. Clicking the select button raises the static
 * OnSkinItemSelected event with skinIndex, while SelectItem and DeselectItem only change visuals.
 * OnEnable refreshes condition and platform cells each time the cell is shown, and OpenItem
 * performs the unlock, hiding the lock widgets and reporting analytics.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SkinItem : MonoBehaviour
{
    /// <summary>
    /// Copied from the settings in SetData, so it keeps its default value until Initialize has run.
    /// </summary>
    private SkinType skinType;
    public SkinType SkinType
    {     
        get
        {
            return skinType;
        }
    }
        
    [Header("Skin Item")]
    public TextMeshProUGUI itemName;
    public Button selectButton;
    public Image itemImage;
    public Image itemShadowImage;
    public Sprite defaultSkinBackSprite;
    public Sprite SelectedSkinBackSprite;
    public GameObject lockImage;

    [HideInInspector]
    public double timeLimit;
    public GameObject selectedPanel;
    public GameObject unlockedInfoPanel;
    /// <summary>
    /// Position of this skin in SkinStore.skins; the settings lookup, the PlayerPrefs key and the
    /// selection test all use it, so it must be in range before Initialize.
    /// </summary>
    public int skinIndex;
    /// <summary>
    /// The new banner is shown only while the skin screen has not yet been marked as seen for the
    /// running app version.
    /// </summary>
    public bool isNew;
    /// <summary>
    /// When set, AssingButtons scrolls the grid so this cell is in view, again only before
    /// SkinMenuCheck is set.
    /// </summary>
    public bool showFirstScreen;
    
    //Gerekli veriyi tutmak ve skin bilgilerine erisebilmek icin acilmadi bile olsa SkinStore'dan skindata cekiliyor;
    private AnalyticExtra skinNameAnalytic = new AnalyticExtra("SkinName",string.Empty);
    [HideInInspector]
    private SkinSettings m_SkinSettings;    
    
    /// <summary>
    /// Static, so every listener hears selections from all cells; the argument is the selecting
    /// cell's skinIndex.
    /// </summary>
    public static event SkinItemAction OnSkinItemSelected;
    /// <summary>
    /// Guards Initialize so listeners are added only once; a second SetData would stack duplicate
    /// onClick handlers.
    /// </summary>
    private bool initialized = false;

    public void FireItemSelectEvent()
    {
        // Skips raising the event when nobody has subscribed.
        if (OnSkinItemSelected != null)
            OnSkinItemSelected(skinIndex);
    }
    
    protected string openedTag
    {
        // For a skin named Red this yields Skin_Red, so two skins with the same name share one
        // unlock flag.
        get { return string.Format("Skin_{0}", SkinStoreManager.Instance.SkinStore.skins[skinIndex].name); }
    }

    public bool Opened
    {
        // A missing key reads as 0, so a skin counts as locked until something stores 1.
        get { return PlayerPrefs.GetInt(openedTag, 0) == 1; }
        set { PlayerPrefs.SetInt(openedTag, value ? 1 : 0); }
    }
    
    public bool selected
    {
        get
        {
            // Selection is not stored per cell: only the cell whose skinIndex equals the manager's
            // saved index reports true.
            return SkinStoreManager.Instance.SelectedSkinIndex == skinIndex;
        }
    }
    public SkinSettings SkinSettings
    {
        get
        {
            return m_SkinSettings;
        }
    }

    public delegate void SkinItemAction(int skinIndex);

    /// <summary>
    /// Unit x vector that turns the scalar scroll offset into a horizontal-only position.
    /// </summary>
    private Vector2 v2PosX = new Vector2(1, 0);
    public GameObject newBanner;

    public void Initialize()
    {
        if (!initialized)
        {
            initialized = true;
            // SetData must run first because AssingButtons and the type-specific setups read
            // m_SkinSettings.
            SetData();
            AssingButtons();
        }
    }
    
    protected virtual void SetData()
    {
        // Cached so later calls work on the same SkinSettings instance, including variant data
        // written with SetSkinData.
        m_SkinSettings = SkinStoreManager.Instance.SkinStore.skins[skinIndex];
        skinType = m_SkinSettings.SkinType;
        // Multiple skins preview their first variant, which needs MultipleSkinData to have at
        // least one entry.
        if (SkinStoreManager.Instance.SkinStore.skins[skinIndex].SkinType == SkinType.Multiple)
        {
            itemImage.sprite = m_SkinSettings.MultipleSkinData[0].SkinSprite;
            itemShadowImage.sprite = m_SkinSettings.MultipleSkinData[0].SkinSprite;
        }
        else
        {
            itemImage.sprite = m_SkinSettings.SkinData.SkinSprite;
            itemShadowImage.sprite = m_SkinSettings.SkinData.SkinSprite;
        }
        itemName.text = m_SkinSettings.name;
        timeLimit = m_SkinSettings.WatchAgainHourLimit;
        selectButton.onClick.AddListener(FireItemSelectEvent);
        // The banner is only ever switched on in this class, never off.
        if(isNew && !SkinStoreManager.SkinMenuCheck)
            newBanner.SetActive(true);

        
        // Condition skins read their condition and limit here, so the text refresh in OnEnable has
        // them.
        if (m_SkinSettings.SkinType == SkinType.Condition)
        {
            ConditionSkinItemAwake();
        }
    }

    private void OnEnable()
    {
        // Reads m_SkinSettings, which SetData fills, so the cell must be initialized before it is
        // enabled; Multiple skins get no refresh here.
        if (m_SkinSettings.SkinType == SkinType.Condition)
        {
            ConditionSkinItemEnable();
        }
        else if (m_SkinSettings.SkinType == SkinType.Platform)
        {
            PlatformSkinItemEnable();
        }
    }

    protected virtual void AssingButtons()
    {
        if(showFirstScreen && !SkinStoreManager.SkinMenuCheck)
            SetScreenPosition();

        // Each type finishes its own lock and selection visuals, and any other type gets no extra
        // setup.
        if (m_SkinSettings.SkinType == SkinType.Multiple)
        {
            MultipleSkinItemStart();
        }
        else if (m_SkinSettings.SkinType == SkinType.Condition)
        {
            ConditionSkinItemStart();
        }
        else if (m_SkinSettings.SkinType == SkinType.Platform)
        {
            PlatformSkinItemStart();
        }
    }
    
    public virtual void OpenItem()
    {
        // Writes both the per-item PlayerPrefs flag and the settings' own open status, so the two
        // agree.
        Opened = true;
        m_SkinSettings.SetOpenStatus(true);
        // Raised right after unlocking, so the newly opened skin is announced as the selection.
        FireItemSelectEvent();
        // Hides the lock widgets of both the condition and the platform layouts, so all of these
        // references must be assigned on every cell.
        platformButton.gameObject.SetActive(false);
        lockImage.gameObject.SetActive(false);
        conditionArea.SetActive(false);
        PlatformInfoArea.SetActive(false);
        unlockedInfoPanel.SetActive(true);
        WatchAdButton.gameObject.SetActive(false);
        // Calling OpenItem again would add the index a second time and increment the persistent
        // count again; the count is then sent as a user property.
        SkinCollection.Instance.IndexList.Add(skinIndex);
        DataManager.UnlockedSkinCount++;
        AnalyticManager.SendEvent("GD_Player_Progress_Skins_Unlocked_" + m_SkinSettings.name);
        AnalyticManager.LogGD_PlayerSkinEvent("Progress","Skins_Unlocked",m_SkinSettings.name);
        AnalyticManager.SetFirebaseUserProperty("UnlockedSkinCount", DataManager.UnlockedSkinCount.ToString());
    }

    public virtual void SelectItem()
    {
        
        selectedPanel.SetActive(true);
        selectButton.gameObject.SetActive(false);
        // Swaps the background on this GameObject's own Image, so the cell root must carry an
        // Image component.
        GetComponent<Image>().sprite = SelectedSkinBackSprite;
        
        // Multiple skins leave unlockedInfoPanel untouched.
        if (skinType != SkinType.Multiple)
        {
            unlockedInfoPanel.SetActive(true);
        }
    }

    public virtual void DeselectItem()
    {
        selectedPanel.SetActive(false);
        selectButton.gameObject.SetActive(true);
        GetComponent<Image>().sprite = defaultSkinBackSprite;
        
        
        if (skinType != SkinType.Multiple)
        {
            unlockedInfoPanel.SetActive(true);
        }
    }

    public void SetScreenPosition()
    {
        // Cells 0 to 3 leave the grid where it is; only later cells shift its parent.
        if (skinIndex > 3)
        {
           var t_parent= transform.parent.gameObject;
           // This is spacing + (width+spacing)*(skinIndex-3). For example, width 200, spacing 20
           // and index 5 give -(20 + 440) = -460 on x.
           Vector2 scrollPosition = -(t_parent.GetComponent<GridLayoutGroup>().spacing.x+((transform.GetComponent<RectTransform>().sizeDelta.x + t_parent.GetComponent<GridLayoutGroup>().spacing.x)*(skinIndex-3))) * v2PosX;

           // Moves the grid container itself; the Vector2 becomes a Vector3 with z set to 0.
           transform.parent.localPosition = scrollPosition;
        }
    }
    
    #region Multiple Skin Item Functions

    [Header("Multiple Skin Item")]
    public GameObject MultipleSkinButtons;
    public Button nextButton;
    public Button prevButton;
    public Image[] MultipleSkinColors;
    
    /// <summary>
    /// Index of the variant on display; it stays within 0 to multipleSkinCount-1 by wrapping.
    /// </summary>
    private int multipleIndex;
    private int multipleSkinCount;

    private void MultipleSkinItemStart()
    {
        // Cached for the wrap-around math in the arrow handlers and in SetColorPickerColors.
        multipleSkinCount = m_SkinSettings.MultipleSkinData.Length;
        MultipleSkinButtons.SetActive(true);
        // Multiple skins are always treated as unlocked, so the flag is written again on every
        // start.
        Opened = true;
        m_SkinSettings.SetOpenStatus(true);
        lockImage.SetActive(false);
        
        if (selected)
        {            
            MultipleSkinSelectItem();
            skinIndex = SkinStoreManager.Instance.SelectedSkinIndex;
        }
        else
        {
            DeselectItem();
            skinIndex = 0;
            
        }

        itemImage.sprite = m_SkinSettings.MultipleSkinData[multipleIndex].SkinSprite;
        itemShadowImage.sprite = m_SkinSettings.MultipleSkinData[multipleIndex].SkinSprite;
        // multipleIndex starts at 0, so the image and the stored SkinData are reset to the first
        // variant on every start.
        m_SkinSettings.SetSkinData(m_SkinSettings.MultipleSkinData[multipleIndex]);


        SetColorPickerColors(multipleIndex);
        itemName.text = m_SkinSettings.name;

        nextButton.onClick.AddListener
        (
            () =>
            {
                // Wraps forward: with 3 variants, index 2 becomes 3 and is reset to 0.
                multipleIndex++;
                if (multipleIndex >= multipleSkinCount)
                {
                    multipleIndex = 0;
                }
                // Stores the variant in the shared settings, so the images below read the chosen
                // variant back from SkinData.
                m_SkinSettings.SetSkinData(m_SkinSettings.MultipleSkinData[multipleIndex]);

                itemImage.sprite = m_SkinSettings.SkinData.SkinSprite;
                itemShadowImage.sprite = m_SkinSettings.SkinData.SkinSprite;

                SetColorPickerColors(multipleIndex);
                // Only the selected cell raises the event again so listeners pick up the new
                // variant; unselected cells just change their preview.
                if(selected)
                {
                    FireItemSelectEvent();
                }
            }
        );

        prevButton.onClick.AddListener
        (
            () =>
            {
                // Wraps backward: with 3 variants, index 0 becomes -1 and is reset to 2.
                multipleIndex--;
                if (multipleIndex < 0)
                {
                    multipleIndex = multipleSkinCount - 1;
                }
                m_SkinSettings.SetSkinData(m_SkinSettings.MultipleSkinData[multipleIndex]);

                itemImage.sprite = m_SkinSettings.SkinData.SkinSprite;
                itemShadowImage.sprite = m_SkinSettings.SkinData.SkinSprite;

                SetColorPickerColors(multipleIndex);
                if(selected)
                {
                    FireItemSelectEvent();
                }
            }
        );
    }
    
    private void MultipleSkinSelectItem()
    {
        SelectItem();
    }
    
    /// <summary>
    /// Fills five swatches centred on index. Slot 2 is the current variant, slots 1 and 0 are one
    /// and two before it, and slots 3 and 4 are one and two after it. MultipleSkinColors needs at
    /// least five entries.
    /// </summary>
    private void SetColorPickerColors(int index)
    {
        MultipleSkinColors[2].color = m_SkinSettings.MultipleSkinData[index].ShipMissileColor;

        // Adding the count before the second modulo keeps the result non-negative, because C# %
        // keeps the sign of the left operand. With 4 variants and index 0 this gives (-1+4)%4 = 3
        // here, and 2 for slot 0.
        MultipleSkinColors[1].color = m_SkinSettings.MultipleSkinData[((index - 1) % multipleSkinCount + multipleSkinCount) % multipleSkinCount].ShipMissileColor;

        MultipleSkinColors[0].color = m_SkinSettings.MultipleSkinData[((index - 2) % multipleSkinCount + multipleSkinCount) % multipleSkinCount].ShipMissileColor;

        // With 4 variants and index 3, slots 3 and 4 wrap to variants 0 and 1.
        MultipleSkinColors[3].color = m_SkinSettings.MultipleSkinData[(index + 1) % multipleSkinCount].ShipMissileColor;

        MultipleSkinColors[4].color = m_SkinSettings.MultipleSkinData[(index + 2) % multipleSkinCount].ShipMissileColor;
    }
    
    #endregion

    #region Platform Skin Item Functions

    [Header("Platform Skin Item")]
    public Button platformButton;
    public Image platformButtonImage;
    public TextMeshProUGUI platformButtonText;
    public Sprite[] platformButtonSprites;
    public GameObject PlatformInfoArea;
    public TextMeshProUGUI PlatformInfoText;
    public static Action<SkinPlatform> isOpen;
    
    private SkinPlatform platform;
    public SkinPlatform Platform
    {
        get { return platform; }
    }

    private void FireIsOpen(SkinPlatform p)
    {
        // Skips the call when no handler is attached.
        if (isOpen != null) isOpen(p);
    }

    private void PlatformSkinItemStart()
    {
        platform = m_SkinSettings.SkinPlatform; 

        // Registers this cell with Utils under its platform; a value outside the four cases
        // registers nothing.
        switch (platform)
        {
            case (SkinPlatform.Facebook):
                Utils.instance.facebookItem = this;
                break;
            case (SkinPlatform.Twitter):
                Utils.instance.twitterItem = this;
                break;
            case (SkinPlatform.Instagram):
                Utils.instance.instagramItem = this;
                break;
            case (SkinPlatform.Youtube):
                Utils.instance.youtubeItem = this;
                break;
        }
        // A locked platform skin gets the info text, a button that opens the platform page and the
        // lock icon. An unlocked one goes straight to the enable logic.
        if (!Opened)
        {
            PlatformInfoArea.SetActive(true);
            // Both texts come from SkinCollection, keyed by this platform.
            PlatformInfoText.text = SkinCollection.Instance.platformLabelTexts[platform];
            platformButtonText.text = SkinCollection.Instance.platformButtonTexts[platform];
            platformButton.onClick.AddListener(
                () =>
                {
                    // The handler only opens the page; nothing in it unlocks the skin.
                    if (platform == SkinPlatform.Facebook)
                    {
                        Utils.instance.OpenFacebookPage();
                    }
                    else if (platform == SkinPlatform.Twitter)
                    {
                        Utils.instance.OpenTwitterPage();
                    }
                    else if (platform == SkinPlatform.Youtube)
                    {
                        Utils.instance.OpenYoutubePage();
                    }
                    else if (platform == SkinPlatform.Instagram)
                    {
                        Utils.instance.OpenInstagramPage();
                    }
                }
            );
            
            // Neither selection widget is shown while the skin is locked, which leaves the
            // platform button as the only action.
            selectedPanel.SetActive(false);
            selectButton.gameObject.SetActive(false);
            
            // platformButtonSprites is expected in the order Facebook, Twitter, Instagram,
            // Youtube.
            switch (platform)
            {
                case (SkinPlatform.Facebook):
                    platformButtonImage.sprite = platformButtonSprites[0];
                    break;
                case (SkinPlatform.Twitter):
                    platformButtonImage.sprite = platformButtonSprites[1];
                    break;
                case (SkinPlatform.Instagram):
                    platformButtonImage.sprite = platformButtonSprites[2];
                    break;
                case (SkinPlatform.Youtube):
                    platformButtonImage.sprite = platformButtonSprites[3];
                    break;
            }
            
            platformButton.gameObject.SetActive(true);

            lockImage.SetActive(true);
        }
        else
        {
            PlatformSkinItemEnable();
            lockImage.SetActive(false);
        }
    }

    private void PlatformSkinItemEnable()
    {
        // Locked platform cells are left as the start setup drew them.
        if (Opened)
        {
            if (selected)
            {
                PlatformSkinSelectItem();
            }
            else
            {
                DeselectItem();
                PlatformInfoArea.SetActive(false);
            }
        }
    }

    public void PlatformSkinSelectItem()
    {
        SelectItem();
        platformButton.gameObject.SetActive(false);
        lockImage.SetActive(false);
        PlatformInfoArea.SetActive(false);
        
    }
    
    #endregion

    #region Condition Skin Item Functions

    [Header("Condition Skin Item")]
    public TextMeshProUGUI conditionText;
    public TextMeshProUGUI conditionRemaining;
    public GameObject conditionArea;
    public Button WatchAdButton;
    public RewardedSkinPopup RewardedSkinPopup;

    /// <summary>
    /// Read only on the condition path: it adds the TryButton listener and lets
    /// ConditionSkinItemEnable set the button's visibility.
    /// </summary>
    public bool isTry;
    public Button TryButton;
    
    public TrySkinPopup TrySkinPopup;
    public GameObject onlyInMobile;
    public Button googlePlayButton;
    public Button appStoreButton;
    
	
    private SkinCondition condition;
    public SkinCondition Condition
    {
        get { return condition; }
    }

    private int limit;
    public int Limit
    {
        get { return limit; }
    }
    
    private void ConditionSkinItemAwake()
    {
        condition = m_SkinSettings.SkinCondition;

        limit = m_SkinSettings.Limit;
        // A locked watch-ad skin swaps the lock icon for the watch button, and the popup receives
        // this cell.
        if (condition == SkinCondition.WatchAd && !Opened)
        {
            WatchAdButton.gameObject.SetActive(true);
            lockImage.SetActive(false);

            WatchAdButton.onClick.AddListener(
                () =>
                {
                    AnalyticManager.SendEvent(string.Format("UI_Button_SkinScreen_Watch_{0}", m_SkinSettings.name));
                    skinNameAnalytic.value = m_SkinSettings.name;
                    AnalyticManager.LogUI_ButtonEvent("SkinScreen","Watch",skinNameAnalytic);
                    RewardedSkinPopup.ShowScreen(this);
                }
            );
        }
        
        if (isTry)
        {
            TryButton.onClick.AddListener(
                () =>
                {
                    // Logs a generic try event first and then a per-skin one.
                    AnalyticManager.SendEvent(string.Format("UI_Button_SkinScreen_Try"));
                    AnalyticManager.LogUI_ButtonEvent("SkinScreen","Try",null);
                                       
                    AnalyticManager.SendEvent(string.Format("UI_Button_SkinScreen_Try_{0}", m_SkinSettings.name));
                    skinNameAnalytic.value = m_SkinSettings.name;
                    AnalyticManager.LogUI_ButtonEvent("SkinScreen","Try",skinNameAnalytic);
                    
                    // Passes the settings' current SkinData to the popup.
                    TrySkinPopup.ShowScreen(m_SkinSettings.SkinData);
                }
           );
        }
    }

    private void ConditionSkinItemStart()
    {
        // An unlocked skin gets its selected or default visuals, while a locked one shows the
        // condition area and the lock.
        if (Opened)
        {
            if (selected)
            {
                ConditionSkinSelectItem();
            }
            else
            {
                DeselectItem();
            }
            lockImage.SetActive(false);
        }
        else
        {
            conditionArea.SetActive(true);
            lockImage.SetActive(true);
        }
        
    }
    
    private void ConditionSkinItemEnable()
    {
        
        // The second format argument is a plural suffix: a limit of 1 gives an empty string and a
        // limit of 5 gives s. The template comes from SkinCollection, keyed by condition.
        conditionText.text = string.Format(SkinCollection.Instance.conditionLabelTexts[condition], limit,
            limit == 1 ? string.Empty : "s");
        if (!Opened)
        {
            switch (condition)
            {
                case SkinCondition.TotalKill:
                    // A single-kill goal shows no counter, while higher limits show progress such
                    // as 12/50.
                    if (limit > 1)
                    {
                        conditionRemaining.text =
                            string.Format("{0}/{1}", ScoreManager.TotalKillCount, limit);
                    }
                    else
                    {
                        conditionRemaining.gameObject.SetActive(false);
                    }
                    break;
                case SkinCondition.DailyPlay:
                    conditionRemaining.text =
                        string.Format("{0}/{1}", SkinStoreManager.ConsecutiveDailyPlay, limit);
                    break;
                case SkinCondition.PlayXTimes:
                    conditionRemaining.text =
                        string.Format("{0}/{1}", DataManager.TotalPlayCount, limit);
                    break;
                case SkinCondition.ReviveXTimes:
                    conditionRemaining.text =
                        string.Format("{0}/{1}", DataManager.TotalReviveCount, limit);
                    break;
                case SkinCondition.StartStronger:
                    conditionRemaining.text =
                        string.Format("{0}/{1}", DataManager.TotalStartStrongerCount, limit);
                    break;
                // Conditions without a progress counter hide it.
                default:
                    conditionRemaining.gameObject.SetActive(false);
                    break;
            }

            // With the counter hidden, the label is stretched over its whole parent by anchoring
            // from 0 to 1 and clearing sizeDelta.
            if (!conditionRemaining.gameObject.activeSelf)
            {
                conditionText.rectTransform.sizeDelta = Vector2.zero;
                conditionText.rectTransform.anchorMax = Vector2.one;
                conditionText.rectTransform.anchorMin = Vector2.zero;
            }
        }

        if (isTry)
        {
            // The button is shown only while a network is reachable and the skin is still locked,
            // and this is rechecked each time the cell is enabled.
            if (Application.internetReachability != NetworkReachability.NotReachable && !Opened) 
            {
                TryButton.gameObject.SetActive(true);
            }
            else
            {
                TryButton.gameObject.SetActive(false);
            }
        }
    }
    
    private void ConditionSkinSelectItem()
    {
        SelectItem();
        conditionArea.SetActive(false);
        lockImage.SetActive(false);
    }
    
    #endregion
}
