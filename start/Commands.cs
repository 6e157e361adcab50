// The host's command layer: each typed line is a touch or a wait, answered with what it did.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Turns one typed line into an action on the running game and answers with a one-line reply
    /// describing what happened.
    /// </summary>
    public class Commands
    {
        /// <summary>
        /// Becomes true only through quit, after the engine has been told to stop.
        /// </summary>
        public bool Quitting { get; private set; }

        public string Execute(string line)
        {
            // At most three parts: the command, its first word and the rest unsplit, so "type Name
            // some text" keeps "some text" whole as the text to type.
            string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return "";
            }
            try
            {
                switch (words[0])
                {
                    case "show": return Show();
                    // The parts after the command are joined back with single spaces, so a name
                    // such as "Play Button" can be tapped.
                    case "tap": return Tap(words.Length > 1 ? string.Join(" ", words.Skip(1)) : "");
                    case "type": return Type(words[1], words.Length > 2 ? words[2] : "");
                    // Number re-splits everything after the command, so "stick 1 0 2" reads x 1, y
                    // 0 and 2 seconds although the split above left "0 2" as one part; absent
                    // numbers fall back to 0, 0 and 1.
                    case "stick": return Stick(Number(words, 1, 0), Number(words, 2, 0), Number(words, 3, 1));
                    case "fire": return Fire(Number(words, 1, 0.05f));
                    case "wait": Engine.Run(Number(words, 1, 1)); return "waited " + Number(words, 1, 1) + " s";
                    case "pause": Engine.Pause(Number(words, 1, 1)); return "back after " + Number(words, 1, 1) + " s in the background";
                    case "quit":
                        Engine.Quit();
                        Quitting = true;
                        return "bye";
                    default: return "unknown command: " + words[0];
                }
            }
            catch (Exception e) when (!(e is OutOfMemoryException))
            {
                return "error: " + e.Message;
            }
        }

        static float Number(string[] words, int index, float fallback)
        {
            // The index counts from 1 over the words after the command; numbers are read with the
            // invariant culture, so "0.5" works in any locale, and a word that is not a number
            // throws.
            string[] all = string.Join(" ", words.Skip(1)).Split(' ', StringSplitOptions.RemoveEmptyEntries);
            return index - 1 < all.Length ? float.Parse(all[index - 1], CultureInfo.InvariantCulture) : fallback;
        }

        public static string PathOf(Transform transform)
        {
            // Builds the slash path from the root down, such as Canvas/Menu/Play.
            return transform.parent == null ? transform.name : PathOf(transform.parent) + "/" + transform.name;
        }

        // Visible objects carrying T whose name, or the end of whose path, is the given name.
        public static List<T> Find<T>(string name) where T : Component
        {
            // Only objects active in the hierarchy count. The leading slash makes a suffix match
            // whole names: "Menu/Play" matches Canvas/Menu/Play but not Canvas/MainMenu/Play.
            return Engine.Objects.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.GetComponents<T>())
                .Where(c => c.name == name || PathOf(c.transform).EndsWith("/" + name))
                .ToList();
        }

        static T One<T>(string name, Func<T, bool> usable) where T : Component
        {
            // Exactly one usable match is required; with several, the error lists every path so a
            // longer name can tell them apart.
            List<T> found = Find<T>(name).Where(usable).ToList();
            if (found.Count == 0)
            {
                throw new ArgumentException("nothing visible to use named " + name);
            }
            if (found.Count > 1)
            {
                throw new ArgumentException(name + " is ambiguous: " + string.Join(", ", found.Select(c => PathOf(c.transform))));
            }
            return found[0];
        }

        string Tap(string name)
        {
            // Only buttons and toggles that UIInput reports as interactable can be tapped; the
            // cover check runs before the click, so a popup's backdrop stops the touch.
            Selectable target = One<Selectable>(name, s => (s is Button || s is Toggle) && UIInput.IsInteractable(s.gameObject));
            Uncovered(target);
            InFrame(() => UIInput.Click(target.gameObject));
            return "tapped " + PathOf(target.transform);
        }

        // A touch stops where the raycast does: on a full-screen graphic drawn over the target, as an open popup's backdrop.
        static void Uncovered(Component target)
        {
            Graphic cover = UIInput.CoveredBy(target.gameObject);
            if (cover != null)
            {
                throw new ArgumentException(PathOf(target.transform) + " is covered by " + PathOf(cover.transform));
            }
        }

        // A touch reaches the UI within a frame, after the Start of what opened the frame before, as the event system's does.
        static void InFrame(Action input)
        {
            // Wrapping input in a new delegate lets the removal below take out exactly this
            // subscription, and the finally removes it even when the step throws, so the input
            // never replays on a later frame.
            Action once = () => input();
            Engine.FrameStepped += once;
            try
            {
                Engine.Step();
            }
            finally
            {
                Engine.FrameStepped -= once;
            }
        }

        string Type(string name, string text)
        {
            InputField field = One<InputField>(name, f => UIInput.IsInteractable(f.gameObject));
            Uncovered(field);
            InFrame(() => UIInput.Type(field.gameObject, text));
            // The reply reads the field after the frame, so it shows what the field kept rather
            // than what was typed.
            return name + " = " + field.text;
        }

        string Stick(float x, float y, float seconds)
        {
            AnalogController stick = Engine.Objects.Select(go => go.GetComponent<AnalogController>()).FirstOrDefault(c => c != null && c.isActiveAndEnabled);
            if (stick == null)
            {
                throw new ArgumentException("no stick on screen");
            }
            // The touch starts at a quarter of the width and a fifth of the height and is pushed a
            // fifth of the height in the given direction: on a 1080x1920 screen, "stick 1 1"
            // starts at (270, 384) and holds at about (541.5, 655.5). A zero direction normalizes
            // to zero and holds the touch at its start.
            var start = new Vector2(Screen.width * 0.25f, Screen.height * 0.2f);
            var reach = new Vector2(x, y).normalized * Screen.height * 0.2f;
            var pointer = new PointerEventData(null) { pointerId = 0, position = start };
            Input.SetTouches(new Touch { fingerId = 0, position = start, phase = TouchPhase.Began });
            // One frame with the Began touch runs before OnBeginDrag, so the game has seen the
            // finger go down when the drag starts.
            Engine.Step();
            stick.OnBeginDrag(pointer);
            // Counted in unscaled time, so the steering lasts the given seconds whatever the time
            // scale; each pass holds the pointer at the same point and steps one frame.
            for (float t = 0; t < seconds; t += Time.unscaledDeltaTime)
            {
                pointer.position = start + reach;
                Input.SetTouches(new Touch { fingerId = 0, position = pointer.position, phase = TouchPhase.Moved });
                stick.OnDrag(pointer);
                Engine.Step();
            }
            // Release mirrors the press: an Ended touch and OnEndDrag with one last frame, then
            // the touch list is emptied so no finger stays down.
            Input.SetTouches(new Touch { fingerId = 0, position = pointer.position, phase = TouchPhase.Ended });
            stick.OnEndDrag(pointer);
            Engine.Step();
            Input.SetTouches();
            return string.Format(CultureInfo.InvariantCulture, "steered ({0}, {1}) for {2} s", x, y, seconds);
        }

        string Fire(float seconds)
        {
            MultifuctionalButton button = Engine.Objects.Select(go => go.GetComponent<MultifuctionalButton>()).FirstOrDefault(c => c != null && c.isActiveAndEnabled);
            if (button == null)
            {
                throw new ArgumentException("no attack button on screen");
            }
            // Pointer id 1 keeps it apart from the stick's 0; the button stays down for the whole
            // run, and one frame after OnPointerUp lets the release be handled.
            var pointer = new PointerEventData(null) { pointerId = 1 };
            button.OnPointerDown(pointer);
            Engine.Run(seconds);
            button.OnPointerUp(pointer);
            Engine.Step();
            return "fired for " + seconds + " s";
        }

        // The open screens and popups, then their visible texts, buttons and fields.
        public static string Show()
        {
            var text = new StringBuilder();
            if (UIScreenController.Instance != null)
            {
                text.AppendLine("screen: " + UIScreenController.Instance.CurrentScreenType);
            }
            // A snapshot of the active roots, so objects created while listing do not disturb the
            // loop; GetComponentsInChildren here skips inactive children.
            foreach (GameObject go in Engine.Objects.Where(o => o.activeInHierarchy && o.transform.parent == null).ToList())
            {
                foreach (Component c in go.GetComponentsInChildren<Component>())
                {
                    string path = PathOf(c.transform);
                    // The fade check drops only graphics such as texts; buttons, toggles and
                    // fields under a faded group are still listed.
                    if (c is Graphic && Faded(c.transform))
                    {
                        continue;
                    }
                    switch (c)
                    {
                        // A TMP text is listed when non-empty, a world-space one only while its
                        // renderer is visible, and not when its parent is a Selectable, since a
                        // button's caption is already shown on the button line through Label.
                        case TMP_Text label when label.text.Length > 0 && (!(label is TextMeshPro world) || world.renderer.isVisible) && (c.transform.parent == null || c.transform.parent.GetComponent<Selectable>() == null):
                            text.AppendLine("  text " + path + ": " + label.text.Replace("\n", " "));
                            break;
                        // Legacy texts inside an input field are skipped; the field line already
                        // shows its text.
                        case Text label when label.text.Length > 0 && c.GetComponentInParent<InputField>() == null:
                            text.AppendLine("  text " + path + ": " + label.text.Replace("\n", " "));
                            break;
                        case Button button when UIInput.IsInteractable(button.gameObject):
                            text.AppendLine("  button " + path + Label(button) + Picture(button));
                            break;
                        case Toggle toggle when UIInput.IsInteractable(toggle.gameObject):
                            text.AppendLine("  toggle " + path + " = " + (toggle.isOn ? "on" : "off"));
                            break;
                        // Fields and sliders are listed whether or not they are interactable.
                        case InputField field:
                            text.AppendLine("  field " + path + " = " + field.text);
                            break;
                        case Slider slider:
                            text.AppendLine("  slider " + path + " = " + slider.value.ToString(CultureInfo.InvariantCulture));
                            break;
                    }
                }
            }
            ShowWorld(text);
            return text.ToString().TrimEnd();
        }

        // During a round, what the camera sees: the player's health and heading, then each ship, health box and power field
        // in view at its offset from the player (x right, y up), the ship the player's detector has locked marked.
        static void ShowWorld(StringBuilder text)
        {
            PlayerShip player = GameManager.Instance != null ? GameManager.Instance.Player : null;
            // Nothing of the world is shown without a live, active player and a main camera.
            if (player == null || !player.IsAlive || !player.gameObject.activeInHierarchy || Camera.main == null)
            {
                return;
            }
            text.AppendLine(string.Format(CultureInfo.InvariantCulture, "  you: health {0:0}/{1:0}, heading ({2:0.00}, {3:0.00})",
                player.Health, player.MaxHealth, player.MoveDirection.x, player.MoveDirection.y));
            foreach (GameObject go in Engine.Objects.Where(o => o.activeInHierarchy && o != player.gameObject).ToList())
            {
                Vector3 seen = Camera.main.WorldToViewportPoint(go.transform.position), offset = go.transform.position - player.transform.position;
                string at = string.Format(CultureInfo.InvariantCulture, " at ({0:0.0}, {1:0.0})", offset.x, offset.y);
                // Viewport coordinates run 0 to 1 across the camera's view, so an object at (1.2,
                // 0.5) lies off the right edge and is skipped.
                if (seen.x < 0f || seen.x > 1f || seen.y < 0f || seen.y > 1f)
                {
                    continue;
                }
                Ship ship = go.GetComponent<Ship>();
                // A dead ship falls through to the next test and is listed only if it also carries
                // a health box or power field.
                if (ship != null && ship.IsAlive)
                {
                    text.AppendLine(string.Format(CultureInfo.InvariantCulture, "  ship {0}{1}, health {2:0}/{3:0}{4}{5}", ship.Name, at, ship.Health, ship.MaxHealth,
                        ship.StealthAbility.InUse ? ", in stealth" : "", ship == player.ShipDetector.TargetShip ? ", LOCKED" : ""));
                }
                else if (go.GetComponent<HealthBox>() != null || go.GetComponent<PowerField>() != null)
                {
                    text.AppendLine("  " + (go.GetComponent<HealthBox>() != null ? "health box" : "power field") + at);
                }
            }
        }

        // Under a canvas group faded to nothing, as the killed-by notice while it is not shown.
        static bool Faded(Transform t)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            // && binds tighter than ||: the transform counts as faded if its own group has alpha
            // at or below 0, or if any ancestor is faded.
            return group != null && group.alpha <= 0f || t.parent != null && Faded(t.parent);
        }

        // The size of a picture the game loaded into a button, as a campaign's; the scenes' placeholders are named blanks.
        static string Picture(Button button)
        {
            Image image = button.GetComponent<Image>();
            // Only a texture with an empty name counts, giving text such as " [picture 512x256]";
            // the named blanks the scene kit assigns are left out.
            return image != null && image.sprite != null && string.IsNullOrEmpty(image.sprite.texture.name) ? " [picture " + image.sprite.texture.width + "x" + image.sprite.texture.height + "]" : "";
        }

        static string Label(Button button)
        {
            // The first TMP text on the button or its active children is taken as the caption.
            TMP_Text label = button.GetComponentInChildren<TMP_Text>();
            return label != null && label.text.Length > 0 ? " \"" + label.text + "\"" : "";
        }
    }
}
