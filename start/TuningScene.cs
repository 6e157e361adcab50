// Scene 0, the tuning screen: the preset tabs and their popups, the classic panel and the cross-promotion test panel.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // Names a cloned list row after the text its label shows (a preset's name), so a typed tap can name the row.
    public class NamedByLabel : MonoBehaviour
    {
        public Text Label;

        void LateUpdate()
        {
            name = Label.text;
        }
    }

    public static partial class Scenes
    {
        public static void Tuning()
        {
            Values values = Build.Asset<Values>("Values");

            // List rows the popups clone; the holder stays inactive, the row itself is active.
            Transform prefabs = Build.Node("Prefabs", null, false).transform;
            GameObject row = Build.Ui("SettingItem", prefabs);
            Toggle rowToggle = Build.Toggle("Toggle", row.transform);
            var settingItem = Build.Add<TestSettingItem>(row, "Toggle", rowToggle, "LabelText", Build.Label("Label", rowToggle.transform));
            Build.Add<NamedByLabel>(rowToggle.gameObject, "Label", settingItem.LabelText);

            // The popups come first, so their manager is awake when the tab manager's Awake reports an error through it; their canvas draws on top.
            GameObject popups = Root("PopupCanvas");
            popups.GetComponent<Canvas>().sortingOrder = 1;
            Transform panel;
            var load = Popup<TestLoadSettingPopup>("LoadPopup", popups, "Close", out panel);
            load.ToggleGroup = Build.Add<ToggleGroup>(Build.Ui("List", panel));
            load.TestLoadSettingItemPrefab = settingItem;
            load.LoadButton = Build.Button("Load", panel, "Load");

            var save = Popup<TestSaveSettingPopup>("SavePopup", popups, "Close", out panel);
            Transform existing = Build.Ui("ExistingPanel", panel).transform;
            Transform fresh = Build.Ui("NewPanel", panel, false).transform;
            Build.Set(save, "ExistingPanel", existing.gameObject, "NewPanel", fresh.gameObject,
                "CurrentSettingNameText", Build.Label("CurrentName", existing),
                "NewButton", Build.Button("New", existing, "New"),
                "SaveButton", Build.Button("Save", existing, "Save"),
                "SettingNameInputField", Build.Input("Name", fresh),
                "SaveNewButton", Build.Button("Save", fresh, "Save"),
                "WarningText", Build.Label("Warning", fresh));

            var delete = Popup<TestDeleteSettingPopup>("DeletePopup", popups, "Close", out panel);
            delete.Container = Build.Ui("List", panel).transform;
            delete.TestLoadSettingItemPrefab = settingItem;
            delete.DeleteButton = Build.Button("Delete", panel, "Delete");

            // The question and the message popups open over the others, so they come last.
            var message = Popup<TestMessagePopup>("MessagePopup", popups, "OK", out panel);
            message.MessageText = Build.Label("Message", panel);

            var verify = Popup<TestVerifyActionPopup>("VerifyPopup", popups, "Close", out panel);
            verify.MessageText = Build.Label("Message", panel);
            verify.YesButton = Build.Button("Yes", panel, "Yes");
            verify.CancelButton = Build.Button("No", panel, "No");

            Build.Add<TestPopupManager>(popups, "TestMessagePopup", message, "TestLoadSettingPopup", load,
                "TestSaveSettingPopup", save, "TestVerifyActionPopup", verify, "TestDeleteSettingPopup", delete);

            GameObject canvas = Root("Canvas");
            GameObject tuning = Build.Ui("Tuning", canvas.transform);
            Transform tabs = Build.Ui("Tabs", tuning.transform).transform;
            Transform pages = Build.Ui("Pages", tuning.transform).transform;
            Transform page;
            var ship = Tab<TestShipSettingsTab>("Ship", tabs, pages, out page);
            var missile = Tab<TestMissileSettingsTab>("Missile", tabs, pages, out page);
            missile.MissileMovementDataItemContainer = Rows<TestMissileMovementSettingItem>("Movements", "Movement", values.MissileMovementDatas.Length, page);
            var ai = Tab<TestAISettingsTab>("AI", tabs, pages, out page);
            ai.AiLevelSettingsItemContainer = Rows<TestAiLevelSettingItem>("AiLevels", "AiLevel", values.AiLevelDatas.Length, page);
            Tab<TestMapSettingsTab>("Map", tabs, pages, out page);
            Tab<TestPowerUpSettingsTab>("PowerUp", tabs, pages, out page);
            Tab<TestCameraSettingsTab>("Camera", tabs, pages, out page);
            Tab<TestScoreSettingTab>("Score", tabs, pages, out page);
            var levelUp = Tab<TestLevelUpSettingsTab>("LevelUp", tabs, pages, out page);
            levelUp.LevelHardnessSettingItemContainer = Rows<TestLevelHardnessSettingItem>("LevelHardness", "Hardness", values.LevelHardnessDataList.Length, page);
            Tab<TestGeneralSettingsTab>("General", tabs, pages, out page);
            missile.TestShipSettingsTab = ship;
            missile.TestAISettingsTab = ai;

            // Every page is live while the tabs collect their rows in Awake; from the first frame only the open tab's page shows.
            Build.AtStart(tuning, () =>
            {
                for (int i = 1; i < pages.childCount; i++)
                {
                    pages.GetChild(i).gameObject.SetActive(false);
                }
            });

            Transform buttons = Build.Ui("Buttons", tuning.transform).transform;
            Build.Add<TestSettingTabManager>(tuning, "ValuesData", values,
                "ShareButton", Build.Button("Share", buttons, "Share"),
                "ResetButton", Build.Button("Reset", buttons, "Reset"),
                "SaveButton", Build.Button("Save", buttons, "Save"),
                "PlayButton", Build.Button("Play", buttons, "Play"),
                "LoadButton", Build.Button("Load", buttons, "Load"),
                "DeleteButton", Build.Button("Delete", buttons, "Delete"));

            // The classic panel and the cross-promotion test panel, each opened from its own button.
            GameObject classic = Build.Ui("ClassicPanel", canvas.transform, false);
            var testManager = Build.Add<TestManager>(classic, "ValuesData", values);
            Controls(testManager, classic.transform);
            Build.Set(testManager,
                "ShareButton", Build.Button("Share", classic.transform, "Share"),
                "ResetButton", Build.Button("Reset", classic.transform, "Reset"),
                "SavePlayButton", Build.Button("SavePlay", classic.transform, "Save & Play"),
                "PlayButton", Build.Button("Play", classic.transform, "Play"));
            Switch(Build.Button("Classic", buttons, "Classic"), tuning, classic);

            GameObject cross = Build.Ui("CrossTestPanel", canvas.transform, false);
            var crossTest = Build.Add<CrossTest>(cross);
            Controls(crossTest, cross.transform);
            crossTest.SendButton = Build.Button("Send", cross.transform, "Send");
            Switch(Build.Button("CrossTest", buttons, "CrossTest"), tuning, cross);

            popups.SetActive(true);
            canvas.SetActive(true);
        }

        static GameObject Root(string name)
        {
            GameObject go = Build.Ui(name, null, false);
            var canvas = Build.Add<Canvas>(go);
            Build.Add<CanvasScaler>(go, "uiScaleMode", CanvasScaler.ScaleMode.ScaleWithScreenSize,
                "referenceResolution", new Vector2(1080f, 1920f), "matchWidthOrHeight", 0.5f);
            // It spans the screen, in canvas units.
            ((RectTransform)go.transform).sizeDelta = new Vector2(Screen.width, Screen.height) / canvas.scaleFactor;
            return go;
        }

        // The tab component sits on its tab button, named by the tab's title; its page holds a control per field.
        static T Tab<T>(string title, Transform tabs, Transform pages, out Transform page) where T : TestSettingTab
        {
            Button button = Build.Button(title, tabs, title);
            page = Build.Ui(title + "Page", pages).transform;
            T tab = Build.Add<T>(button.gameObject, "m_TabButton", button, "m_TabPanel", page.gameObject, "m_Image", button.GetComponent<Image>());
            Controls(tab, page);
            return tab;
        }

        // One row per table entry: the tabs save as many entries as they find rows.
        static Transform Rows<T>(string name, string rowName, int count, Transform page) where T : Component
        {
            Transform container = Build.Ui(name, page).transform;
            for (int i = 0; i < count; i++)
            {
                GameObject row = Build.Ui(rowName + i, container);
                Controls(Build.Add<T>(row), row.transform);
            }
            return container;
        }

        // Gives every unset public input field, toggle and text of the script a control named by the field, with its label.
        static void Controls(Component script, Transform parent)
        {
            foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (field.GetValue(script) != null)
                {
                    continue;
                }
                if (field.FieldType == typeof(InputField))
                {
                    InputField input = Build.Input(field.Name, parent);
                    Build.Text("Label", input.transform, field.Name);
                    field.SetValue(script, input);
                }
                else if (field.FieldType == typeof(Toggle))
                {
                    Toggle toggle = Build.Toggle(field.Name, parent);
                    Build.Text("Label", toggle.transform, field.Name);
                    field.SetValue(script, toggle);
                }
                else if (field.FieldType == typeof(Text))
                {
                    field.SetValue(script, Build.Label(field.Name, parent));
                }
            }
        }

        // A popup stays active so its Awake wires the buttons; its Panel, a full-screen backdrop, starts hidden.
        static T Popup<T>(string name, GameObject parent, string close, out Transform panel) where T : TestPopup
        {
            GameObject go = UiBox(name, parent.transform).gameObject;
            panel = UiBackdrop("Panel", go.transform).transform;
            return Build.Add<T>(go, "Panel", panel.gameObject, "CloseButton", Build.Button(close, panel, close));
        }

        // An opener button swaps the tuning screen for a panel, whose Back button swaps them back, as scene-wired clicks.
        static void Switch(Button open, GameObject from, GameObject to)
        {
            Button back = Build.Button("Back", to.transform, "Back");
            open.onClick.AddListener(() =>
            {
                from.SetActive(false);
                to.SetActive(true);
            });
            back.onClick.AddListener(() =>
            {
                to.SetActive(false);
                from.SetActive(true);
            });
        }
    }
}
