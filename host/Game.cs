// The engine's part of a running game: settings applied, scenes registered, the typed commands carried out frame by frame.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using MUI;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace BuddyDash.Host
{
    /// <summary>
    /// Wraps the static Engine for a text-driven session. Start applies the settings and loads
    /// scene 0. After that, each Execute call turns one command into input, a reflection call or a
    /// report, and advances one or more frames. Every message leaves through Output.
    /// </summary>
    public class Game
    {
        /// <summary>
        /// Raised for each line the engine prints and for each report or usage hint a command
        /// produces. Every raise goes through ?.Invoke, so with no subscriber the text is dropped.
        /// </summary>
        public event Action<string> Output;
        public readonly Settings Settings;

        public Game(Settings settings)
        {
            Settings = settings;
        }

        /// <summary>
        /// Settings are applied before Scenes.Register and LoadScene(0), so components built for
        /// scene 0 already see the data folder, platform, version, seed and remote values. Run(1f)
        /// then plays one second before the first command; wait passes seconds to the same call.
        /// </summary>
        public void Start()
        {
            Engine.Reset();
            // The lambda reads Output when a line arrives, so handlers added to this event after
            // Start still receive engine text.
            Engine.Output += line => Output?.Invoke(line);
            Application.persistentDataPath = Settings.DataFolder;
            // Parsed ignoring case, so "android" and "Android" both match. A name that is not a
            // RuntimePlatform member makes Enum.Parse throw, and Start stops here.
            Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), Settings.Platform, true);
            Application.version = Settings.Version;
            Facebook.Unity.FB.TestUserId = Settings.FacebookId;
            Facebook.Unity.FB.TestUserFirstName = Settings.FacebookName;
            Facebook.Unity.FB.LogOut();
            GameSparks.Core.GS.Answering = Settings.BackendAnswers;
            // The same seed gives the same UnityEngine.Random sequence each run.
            UnityEngine.Random.InitState(Settings.Seed);
            // Indexer assignment, so a key already present is overwritten rather than rejected.
            foreach (var pair in Settings.RemoteSettings) Engine.RemoteSettingsValues[pair.Key] = pair.Value;
            Scenes.Register(Settings);
            Engine.LoadScene(0);
            Engine.Run(1f);
        }

        // Carries out one typed command; false once the game has quit.
        public bool Execute(string line)
        {
            // Count 2 keeps everything after the first word as one argument: "click Shop.Buy
            // coin_s" gives "click" and "Shop.Buy coin_s". A blank line gives no parts.
            string[] parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string argument = parts.Length > 1 ? parts[1].Trim() : null;
            switch (parts.Length == 0 ? "" : parts[0])
            {
                case "":
                    return true;
                case "click":
                    Click(argument);
                    break;
                case "swipe":
                    Swipe(argument);
                    break;
                case "key":
                    // A single digit is prefixed, so "3" means KeyCode.Alpha3; without the prefix,
                    // Enum.TryParse would read "3" as the numeric enum value. Other names match
                    // ignoring case, for example "space". A missing argument fails the parse.
                    if (!Enum.TryParse(argument != null && argument.Length == 1 && char.IsDigit(argument[0]) ? "Alpha" + argument : argument, true, out KeyCode key))
                    {
                        Output?.Invoke("key KeyCode");
                        return true;
                    }
                    // The key is pressed and one frame stepped, so input read during that frame
                    // sees it.
                    Engine.PressKey(key);
                    Engine.Step();
                    break;
                case "type":
                    // Only the first active, enabled InputField is written. With none, nothing is
                    // typed but a frame still passes. No argument clears the field to "".
                    var field = Object.FindObjectsOfType<InputField>().FirstOrDefault(f => f.isActiveAndEnabled);
                    if (field != null) field.text = argument ?? "";
                    Engine.Step();
                    break;
                case "wait":
                    // Invariant culture keeps "0.5" readable whatever the locale. A missing or bad
                    // number prints the usage line and runs no frame.
                    if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                    {
                        Output?.Invoke("wait seconds");
                        return true;
                    }
                    Engine.Run(seconds);
                    break;
                case "app":
                    // Any argument other than exactly "pause", including none, resumes the
                    // application.
                    Engine.ApplicationPause(argument == "pause");
                    Engine.Step();
                    break;
                case "screen":
                    // The report is taken before the Step, so it shows the state left by the
                    // previous command.
                    Output?.Invoke(Screen());
                    Engine.Step();
                    break;
                case "quit":
                    // Returns without touching the engine; the caller still calls Quit, as Program
                    // does.
                    return false;
                default:
                    // Lines starting with "#" are skipped silently, so command lists can carry
                    // notes. Any other unknown word is reported. Neither case runs a frame.
                    if (!parts[0].StartsWith("#")) Output?.Invoke("unknown command: " + line.Trim());
                    return true;
            }
            // A command that made the game ask to quit, such as a clicked quit button, ends the
            // loop through this check.
            return !Engine.QuitRequested;
        }

        public void Quit()
        {
            Engine.ApplicationQuit();
        }

        // "Type.Method [arg]" or "Type@Object.Method [arg]": what a button does; "Object": presses the Button of that name.
        private void Click(string spec)
        {
            string[] parts = (spec ?? "").Split(' ', 2);
            string target = parts[0];
            string argument = parts.Length > 1 ? parts[1] : null;
            int dot = target.LastIndexOf('.');
            if (dot < 0)
            {
                // Matches the exact GameObject name among active, enabled buttons and invokes
                // onClick directly, without pointer events. A frame is stepped whether or not a
                // button was found.
                var button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.isActiveAndEnabled && b.name == target);
                if (button != null) button.onClick.Invoke();
                else Output?.Invoke("nothing to click: " + spec);
                Engine.Step();
                return;
            }
            string[] typeAndObject = target.Substring(0, dot).Split('@');
            string methodName = target.Substring(dot + 1);
            // Types compare by short class name, ignoring namespaces. With no "@" part, the first
            // active matching component on any object is taken.
            var component = Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(c => c.isActiveAndEnabled && c.GetType().Name == typeAndObject[0]
                && (typeAndObject.Length == 1 || c.name == typeAndObject[1]));
            // Only public instance methods are considered, with 0 parameters when there is no
            // argument or 1 when there is one. Among overloads of that count, the first one
            // GetMethods returns wins. A missing component leaves method null.
            MethodInfo method = component?.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (argument == null ? 0 : 1));
            if (method == null)
            {
                Output?.Invoke("nothing to click: " + spec);
            }
            else
            {
                // Exceptions thrown by the called method arrive wrapped in
                // TargetInvocationException and are printed with the inner exception. Conversion
                // failures are reported as, for example, "not a Int32: abc".
                try { method.Invoke(component, argument == null ? new object[0] : new[] { Convert(argument, method.GetParameters()[0].ParameterType) }); }
                catch (TargetInvocationException e) { Output?.Invoke("[exception] " + e.InnerException); }
                catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
                {
                    Output?.Invoke("not a " + method.GetParameters()[0].ParameterType.Name + ": " + argument);
                }
            }
            Engine.Step();
        }

        private static object Convert(string value, Type type)
        {
            // Enum parameters match by member name, ignoring case. Other types go through
            // ChangeType with invariant culture, so "1.5" becomes a Single; a type ChangeType
            // cannot reach throws InvalidCastException, which Click reports.
            return type.IsEnum ? Enum.Parse(type, value, true) : System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        // A finger put down mid-screen, moved over three frames and lifted.
        private void Swipe(string direction)
        {
            // Screen pixels; each direction moves 300 pixels from the centre, and "up" adds 300 to
            // y.
            var center = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
            Vector2 delta;
            switch (direction)
            {
                case "left": delta = new Vector2(-300, 0); break;
                case "right": delta = new Vector2(300, 0); break;
                case "up": delta = new Vector2(0, 300); break;
                case "down": delta = new Vector2(0, -300); break;
                // An unknown or missing direction prints usage and runs no frame.
                default:
                    Output?.Invoke("swipe left|right|up|down");
                    return;
            }
            // i runs from 0 to 3, so four pressed frames sit at 0, 100, 200 and 300 pixels along
            // delta. The release at the end point adds a fifth frame.
            for (int i = 0; i <= 3; i++)
            {
                Engine.SetPointer(true, center + delta * (i / 3f));
                Engine.Step();
            }
            Engine.SetPointer(false, center + delta);
            Engine.Step();
        }

        // The active panel, the open popups and every visible text.
        public string Screen()
        {
            var text = new StringBuilder();
            var ui = Object.FindObjectOfType<UI_GamePlayManager>();
            // "-" is printed both when no UI_GamePlayManager exists and when its current view is
            // not an MView<UIGamePlayPanel>.
            var panel = ui == null ? null : ui.CurrentView as MView<UIGamePlayPanel>;
            text.AppendLine("panel: " + (panel == null ? "-" : panel.Type.ToString()));
            text.AppendLine("popups: " + string.Join(", ", Object.FindObjectsOfType<BasePopup>().Select(p => p.GetType().Name)));
            if (Time.timeScale == 0) text.AppendLine("time: stopped");
            var hand = GameObject.Find("TutorialHand");
            // GameObject.Find returns only active objects. This line therefore appears only while
            // the hand is shown and its layer-0 state is one of the four swipe states; in "Idle"
            // nothing is printed.
            string swipe = hand == null ? null : new[] { "Left", "Right", "Up", "Down" }.FirstOrDefault(s => hand.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(s));
            if (swipe != null) text.AppendLine("tutorial: swipe " + swipe.ToLowerInvariant());
            foreach (Transform root in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
            {
                Texts(root, "", text);
            }
            return text.ToString().TrimEnd();
        }

        /// <summary>
        /// activeSelf stops the walk at an inactive object, so nothing below it is printed. Roots
        /// get no name in paths: Canvas → Shop → Title prints "  Shop/Title: …". Platform newlines
        /// in a label become spaces, so each label stays on one line.
        /// </summary>
        private static void Texts(Transform node, string path, StringBuilder text)
        {
            if (!node.gameObject.activeSelf) return;
            var label = node.GetComponent<Text>();
            if (label != null && label.enabled && !string.IsNullOrEmpty(label.text))
            {
                text.AppendLine("  " + path + node.name + ": " + label.text.Replace(System.Environment.NewLine, " "));
            }
            foreach (Transform child in node)
            {
                Texts(child, node.parent == null ? "" : path + node.name + "/", text);
            }
        }
    }
}
