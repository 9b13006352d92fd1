/*
 * Keeps one scene-wide UI_CORE instance whose static methods forward player counts to a
 * LoadingPlayers view and run a matchmaking timer. Every static entry returns early when no
 * instance exists, and the timer calls also return when the text field is unset. TimerStart clears
 * any previous run, then starts a coroutine that updates the text once per real-time second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class UI_CORE : MonoBehaviour
{
    private static UI_CORE _main = null;
    public static UI_CORE main 
    {
        get 
        {
            return _main;
        }
    }

    [SerializeField] LoadingPlayers loadingPlayers;
    public TextMeshProUGUI textTimeLoading;

    private void Awake()
    {
        if(!_main)
        {
            _main = this;
        }
        else
        {
            // This removes only the duplicate component, leaving its GameObject in place.
            Destroy(this);
            return;
        }
    }

    public static void PlayersSet(int ready, int roomMax, int modeMax)
    {
        if(!main)
        {return;}

        main.loadingPlayers.SetPlayersLoaded(ready,roomMax,modeMax);
    }

    public static void PlayersClear()
    {
        if(!main)
        {return;}

        main.loadingPlayers.SetPlayersLoaded(0,0,0);
    }

    Coroutine corotineTimeLoading;
    int loadingDuration = 0;
    private IEnumerator TimeLoadingNumerator()
    {
        loadingDuration = 0;
        while(true)
        {
            // Real-time waiting keeps counting while Time.timeScale is zero.
            yield return new WaitForSecondsRealtime(1);
            loadingDuration ++;

            // At 75 seconds this gives 1 and 15, shown as 1:15; at 5 it shows 0:05.
            int seconds = loadingDuration % 60;
            int minutes = loadingDuration / 60;

            textTimeLoading.text = "FINDING MATCH " + minutes + ":" + seconds.ToString("00");
        }
    }
    public static void TimerStart()
    {
        if(!main)
        {return;}

        if(!main.textTimeLoading)
        {return;}
        
        TimerClear();
        main.corotineTimeLoading = main.StartCoroutine(main.TimeLoadingNumerator());
    }
    public static void TimerClear()
    {
        if(!main)
        {return;}

        if(!main.textTimeLoading)
        {return;}


        main.loadingDuration = 0;
        
        main.textTimeLoading.text = string.Empty;
        if(main.corotineTimeLoading!=null)
        {
            main.StopCoroutine(main.corotineTimeLoading);
        }
    }

    public static int GetTime()
    {
        if(!main)
        {return 0;}

        return main.loadingDuration;
    }
}
