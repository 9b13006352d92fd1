using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The message box, living in the Launcher for the whole run so a message can wait out a scene
/// load. A new message replaces the one shown.
/// </summary>
public class MESSAGE : MonoBehaviour
{
    public class MessageContainer
    {
        public string textHeader;
        public string textMessage;
    }

    [SerializeField]
    private UIWindow pnlMessage;
    [SerializeField]
    private TextMeshProUGUI txtHeader;
    [SerializeField]
    private TextMeshProUGUI txtMessage;
    [SerializeField]
    private Button btnClose;

    #region Singleton
    private static MESSAGE _main = null;
    public static MESSAGE main => _main;

    void Awake()
    {
        if (!_main)
        {
            _main = this;
        }
        else
        {
            Destroy(this);
            return;
        }

        btnClose.onClick.AddListener(() => pnlMessage.Hide());
    }
    #endregion

    public static void Show(MessageContainer message)
    {
        main.txtHeader.text = message.textHeader;
        main.txtMessage.text = message.textMessage;
        main.pnlMessage.Show();
    }

    #region Messages
    /// <summary>
    /// Queued by GameInit for the menu that a lost connection sends the player back to.
    /// </summary>
    public static void DisconnectedDueNetworkError()
    {
        Show(new MessageContainer { textHeader = "DISCONNECTED", textMessage = "The connection to the server was lost due to a network error." });
    }

    public static void NewVersionAvailable()
    {
        Show(new MessageContainer { textHeader = "NEW VERSION", textMessage = "A new version of the game is available.\nUpdate it in the store." });
    }
    #endregion
}
