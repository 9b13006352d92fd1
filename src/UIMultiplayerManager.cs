/*
 * Keeps one static instance and wires the quick-match and cancel buttons to start and stop
 * matchmaking.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMultiplayerManager : MonoBehaviour
{
    public static UIMultiplayerManager instance;

    public Button buttonQuickMatchSearch;
    public Button buttonCancelSearch;

    void Awake()
    {
        if (!instance)
        {
            instance = this;
        }
        else
        {
            if (instance != this)
            {
                // Destroy(this) removes only this duplicate component, not its game object.
                Destroy(this);
            }
        }
    }

    void Start()
    {
        Init();
    }

    void Init()
    {
        // Listeners are added once from Start; calling Init again would make each click fire
        // twice.
        buttonQuickMatchSearch.onClick.AddListener(() =>
        {
            MatchMaking.StartGame();
        });
        
        buttonCancelSearch.onClick.AddListener(() =>
        {
            MatchMaking.StopGame();
        });
    }
    

}
