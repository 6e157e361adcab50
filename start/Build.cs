// The host's scene kit: makes the GameObjects an engine scene would hold and sets the fields its inspector would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Static helpers that scene builders call to make GameObjects, UI elements and scriptable
    /// assets, and to fill in serialized members by name through reflection.
    /// </summary>
    public static class Build
    {
        /// <summary>
        /// Instance members of any visibility, so private [SerializeField] fields can be set; the
        /// loops below add DeclaredOnly and walk base types themselves, since a private field
        /// declared on a base class is not found through the derived type.
        /// </summary>
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static readonly Dictionary<string, ScriptableObject> s_Assets = new Dictionary<string, ScriptableObject>();

        static Build()
        {
            // Emptying the cache on Engine.Resetting is what keeps an asset instance from carrying
            // over into the next engine run.
            Engine.Resetting += s_Assets.Clear;
        }

        // The folder that holds Resources/ and Assets/ (src/ of the checkout).
        public static string DataRoot
        {
            get { return Path.GetDirectoryName(Resources.RootPath); }
        }

        public static GameObject Node(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            go.SetActive(active);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        public static GameObject Ui(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.SetActive(active);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        // Adds a component and sets its fields from name/value pairs, as the inspector would.
        public static T Add<T>(GameObject go, params object[] pairs) where T : Component
        {
            T component = go.GetComponent<T>();
            // An existing T on the GameObject is reused rather than doubled, so calling Add twice
            // with the same type only sets more fields on the first one.
            if (component == null || typeof(T) == typeof(Transform))
            {
                component = go.AddComponent<T>();
            }
            return Set(component, pairs);
        }

        public static T Set<T>(T target, params object[] pairs)
        {
            // Pairs alternate name and value, as in Add<Toggle>(go, "isOn", true), and are applied
            // in order, so a later pair for the same name wins.
            for (int i = 0; i < pairs.Length; i += 2)
            {
                SetField(target, (string)pairs[i], pairs[i + 1]);
            }
            return target;
        }

        public static void SetField(object target, string name, object value)
        {
            // Walks from the runtime type toward object, trying a field before a property at each
            // level; the first match wins, so a derived member shadows a base one of the same
            // name. Toggle's "isOn" finds no field and lands on the writable property.
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, Fields | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    field.SetValue(target, Convert(value, field.FieldType));
                    return;
                }
                PropertyInfo property = type.GetProperty(name, Fields | BindingFlags.DeclaredOnly);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(target, Convert(value, property.PropertyType));
                    return;
                }
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        public static object GetField(object target, string name)
        {
            // Reads fields only; unlike SetField it never falls back to properties.
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, Fields | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    return field.GetValue(target);
                }
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        // Lets a builder pass a list of components where the field is an array or list of a narrower type.
        static object Convert(object value, Type type)
        {
            // The value passes through as it is when it is null, already fits the target type, is
            // not a sequence, or is a string, which enumerates characters but must stay whole.
            if (value == null || type.IsInstanceOfType(value) || !(value is IEnumerable items) || value is string)
            {
                return value;
            }
            // Otherwise the items go into a new List of the array's element type or the list's
            // first type argument: a Button[] given for a List<Selectable> field becomes a
            // List<Selectable>, and for a Selectable[] field the list is copied into a
            // Selectable[] of the same count.
            Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
            foreach (object item in items)
            {
                list.Add(item);
            }
            if (!type.IsArray)
            {
                return list;
            }
            Array array = Array.CreateInstance(element, list.Count);
            list.CopyTo(array, 0);
            return array;
        }

        public static Image Image(string name, Transform parent, bool active = true)
        {
            var image = Add<Image>(Ui(name, parent, active));
            // Each image built here gets a named blank sprite, which Commands.Picture leaves out
            // of its report.
            image.sprite = Sprite.Blank(name);
            return image;
        }

        public static TextMeshProUGUI Text(string name, Transform parent, string text = "", bool active = true)
        {
            var label = Add<TextMeshProUGUI>(Ui(name, parent, active));
            label.text = text;
            return label;
        }

        // A legacy UI Text, for the fields the scripts type as UnityEngine.UI.Text.
        public static Text Label(string name, Transform parent, string text = "", bool active = true)
        {
            var label = Add<Text>(Ui(name, parent, active));
            label.text = text;
            return label;
        }

        public static Button Button(string name, Transform parent, string label = null, bool active = true)
        {
            Image image = Image(name, parent, active);
            var button = Add<Button>(image.gameObject);
            if (label != null)
            {
                // The caption is a TextMeshProUGUI child named Label, which Commands.Label reports
                // with the button and Commands.Show leaves out of its plain text lines.
                Text("Label", image.transform, label);
            }
            return button;
        }

        public static Toggle Toggle(string name, Transform parent, bool isOn = false, bool active = true)
        {
            return Add<Toggle>(Image(name, parent, active).gameObject, "isOn", isOn);
        }

        public static InputField Input(string name, Transform parent, string text = "", bool active = true)
        {
            return Add<InputField>(Image(name, parent, active).gameObject, "text", text);
        }

        // A component built earlier in this scene, active or not, optionally by its GameObject's name.
        public static T Find<T>(string name = null) where T : Component
        {
            // Roots are searched in Engine.Objects order, each with its inactive children
            // included, and the first match is returned.
            foreach (GameObject go in Engine.Objects)
            {
                if (go.transform.parent == null)
                {
                    foreach (T found in go.GetComponentsInChildren<T>(true))
                    {
                        if (name == null || found.name == name)
                        {
                            return found;
                        }
                    }
                }
            }
            throw new ArgumentException("the scene holds no " + typeof(T).Name + " " + name);
        }

        // Runs scene set-up once at the first frame's Start, after every Awake of the loaded scene has run.
        public static void AtStart(GameObject go, Action action)
        {
            // Add reuses an existing Starter, so several actions given for the same GameObject run
            // from one Start in the order they were added.
            Add<Starter>(go).Actions += action;
        }

        public class Starter : MonoBehaviour
        {
            public Action Actions;

            void Start()
            {
                Actions?.Invoke();
            }
        }

        // A scriptable asset in its plainest form: src/Assets/<file>.json read over a new instance, once per engine run.
        public static T Asset<T>(string file) where T : ScriptableObject
        {
            // Read again when the file has no entry yet or its cached instance has been destroyed.
            // FromJsonOverwrite sets only the fields the JSON names, leaving the rest at the new
            // instance's defaults; the cast below fails if the same file was first loaded as
            // another type.
            if (!s_Assets.TryGetValue(file, out ScriptableObject asset) || asset == null)
            {
                asset = ScriptableObject.CreateInstance<T>();
                asset.name = file;
                JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(DataRoot, "Assets", file + ".json")), asset);
                s_Assets[file] = asset;
            }
            return (T)asset;
        }
    }
}
