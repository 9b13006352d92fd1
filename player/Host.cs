using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions.ColorPicker;

namespace Player
{
    /// <summary>
    /// The Unity player's part: builds the scenes, starts the Launcher, runs the frame loop and turns
    /// the player's commands into what a person's taps, the physics engine and the Photon cloud do.
    /// It holds no game logic.
    /// </summary>
    public static class Host
    {
        /// <summary>Starts the game as the device does: the Launcher, then the menu behind the loading screen.</summary>
        public static void Start(string dataPath, string streamingAssetsPath = null)
        {
            Engine.Reset();
            PhotonCloud.Reset();
            Engine.Configure(dataPath, streamingAssetsPath ?? Path.Combine(AppContext.BaseDirectory, "StreamingAssets"));
            Scenes.Register();
            SceneManager.LoadNow("Launcher");
            CORE.LoadMenu();
            Engine.Run(5f);
        }

        /// <summary>Runs one command line and returns what it prints.</summary>
        public static string Execute(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return "";
            switch (words[0])
            {
                case "wait":
                    Engine.Run(Parse(words[1]));
                    return "";
                case "screen":
                    return Screen();
                case "hit":
                    Hit(Car(words[1]), Car(words[2]), Parse(words[3]));
                    break;
                case "join":
                    PhotonCloud.AddRemotePlayer(words[1]);
                    break;
                case "leave":
                    PhotonCloud.RemoveRemotePlayer(words[1]);
                    break;
                case "drop":
                    PhotonCloud.DropConnection();
                    break;
                case "rpc":
                    PhotonCloud.SendRpc(words[1], words[2], words[3..]);
                    break;
                case "state":
                    PhotonCloud.SendState(words[1], new Vector3(Parse(words[2]), Parse(words[3]), Parse(words[4])), Quaternion.Euler(0f, Parse(words[5]), 0f), Parse(words[6]));
                    break;
                default:
                    GameObject target = Find(words[0]);
                    if (target == null)
                        return "No control named " + words[0];
                    if (words.Length == 1)
                        Click(target);
                    else
                        Set(target, string.Join(" ", words.Skip(1)));
                    break;
            }
            Engine.Frame();
            return "";
        }

        private static float Parse(string s) => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>The active object of that name, else any live one; "a/b" is the child b of a.</summary>
        public static GameObject Find(string name)
        {
            int slash = name.IndexOf('/');
            if (slash > 0)
                return Find(name[..slash])?.transform.Find(name[(slash + 1)..])?.gameObject;
            var all = UnityEngine.Object.FindObjectsOfType<Transform>(true).Select(t => t.gameObject).Where(g => g.name == name).ToList();
            return all.FirstOrDefault(g => g.activeInHierarchy) ?? all.FirstOrDefault();
        }

        private static void Click(GameObject target)
        {
            var toggle = target.GetComponent<Toggle>();
            var button = target.GetComponent<Button>();
            if (!target.activeInHierarchy)
                return;
            if (toggle != null && toggle.IsInteractable())
                toggle.isOn = !toggle.isOn;
            else if (button != null && button.IsInteractable())
                button.onClick.Invoke();
        }

        private static void Set(GameObject target, string value)
        {
            if (target.GetComponent<Slider>() is Slider slider)
                slider.value = Parse(value);
            else if (target.GetComponent<Toggle>() is Toggle toggle)
                toggle.isOn = value == "on" || value == "true" || value == "1";
            else if (target.GetComponent<InputField>() is InputField input)
                input.text = value;
            else if (target.GetComponent<ColorPickerControl>() is ColorPickerControl picker)
            {
                ColorUtility.TryParseHtmlString(value, out Color color);
                picker.CurrentColor = color;
            }
            else if (target.GetComponent<ScrollManager>() is ScrollManager scroll)
                scroll.ChangePage(int.Parse(value));
            else if (target.GetComponent<Scrollbar>() is Scrollbar bar)
                bar.value = Parse(value);
            else if (target.GetComponent<RCCUIController>() is RCCUIController pedal)
                pedal.pressing = value != "0";
        }

        /// <summary>The active windows and the texts they show.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            sb.AppendLine("Windows: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<UIWindow>().Select(w => w.name)));
            sb.AppendLine("Cars: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<PlayerInfo>().Select(p => p.name)));
            foreach (var text in UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>().Where(t => !string.IsNullOrEmpty(t.text)))
                sb.AppendLine(text.name + ": " + text.text);
            foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => !string.IsNullOrEmpty(t.text)))
                sb.AppendLine(text.name + ": " + text.text);
            return sb.ToString();
        }

        /// <summary>A car of the match: "player", or a player's place in the pool.</summary>
        public static RCCCarControllerV2 Car(string name)
        {
            if (name == "player")
                return GameInit.main.playerController;
            return UnityEngine.Object.FindObjectsOfType<RCCCarControllerV2>().FirstOrDefault(c => c.playerData.player.listID == int.Parse(name));
        }

        /// <summary>The physics engine's part: a contact between two cars reaches both.</summary>
        public static void Hit(RCCCarControllerV2 a, RCCCarControllerV2 b, float speed)
        {
            a.SendMessage("OnCollisionEnter", new Collision(b.gameObject, speed), SendMessageOptions.DontRequireReceiver);
            b.SendMessage("OnCollisionEnter", new Collision(a.gameObject, speed), SendMessageOptions.DontRequireReceiver);
        }
    }
}
