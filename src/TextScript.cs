/*
 * Drives a Unity test screen for several services. Its buttons sign users in through Auth_FB with
 * various providers, write and read a per-user score under a Realtime Database leaderboard node,
 * load and show AdMob ads, and log Firebase Analytics events. Awake keeps one instance in the
 * static field, and the static Log, UpdateUserProfile and AdmobConsentPanel methods forward to it,
 * so other code can reach the UI without holding a reference. InitUI attaches the click handlers
 * at Start, and sign-in changes come back through the DS_FB_BaaS_Init.OnAuthChanged event, which
 * refreshes the user panel and profile photo. The database reads all pass their snapshot to one
 * routine that rebuilds Leaderboard and prints it to the shared on-screen log.
 */
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using System.Linq;
using Firebase.Analytics;
using System;
using Firebase.Auth;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using GoogleMobileAds.Api;
using Firebase.Database;
using Firebase.Extensions;
using Firebase.DynamicLinks;
using System.Xml.Linq;
using Newtonsoft.Json;
using JalleLix.GoogleFirebase;
using JalleLix.Tools;
using SimpleJSON;
using System.Threading.Tasks;

public class TextScript : MonoBehaviour
{
    /// <summary>
    /// Serializable so Unity shows and stores the testAccounts array in the inspector; each entry
    /// is an email and password pair for the quick sign-in buttons.
    /// </summary>
    [System.Serializable]
    public class TestAccounts
    {
        public string email;
        public string password;
    }
    /// <summary>
    /// Matched to buttonEmailTest by index: button n signs in with testAccounts[n], so both arrays
    /// need the same order and ideally the same length.
    /// </summary>
    public TestAccounts[] testAccounts;

    public Button[] buttonEmailTest;
    public Toggle toggleRequestEmail;
    public Text textHead;
    public Text textUI0;
    public Text text0;
    public GameObject panelSign;
    public GameObject panelEmailSing;
    public GameObject panelGoogleSing;
    public GameObject panelFacebookSing;
    public GameObject panelTwitterSing;
    public GameObject panelPhoneNumberSing;
    public GameObject panelPhoneNumberVerify;
    public GameObject panelPhoneCodeVerify;
    public GameObject panelAnonymousSing;
    public GameObject panelGooglePlaySing;

    public GameObject panelUser;
    public GameObject panelAdmob;
    public GameObject panelSaaS;
    public GameObject panelAdmobConsent;
    public GameObject panelAnalytics;
    public Button buttonEmailSign;
    public Button buttonGoogleSign;
    public Button buttonFacebookSign;
    public Button buttonTwitterSign;
    public Button buttonPhoneNumberSign;
    public Button buttonAnonymousSign;
    public Button buttonGooglePlaySign;
    public Button buttonEmailSignIn;
    public Button buttonEmailSignUp;
    public Button buttonGoogleSignIn;
    public Button buttonFacebookSignIn;
    public Button buttonTwitterSignIn;
    public Button buttonPhoneNumberSend;
    public Button buttonPhoneNumberVerify;
    public Button buttonPhoneNumberChange;
    public Button buttonAnonymousSignIn;
    public Button buttonGooglePlaySignIn;
    public Button buttonSignOut;

    public Button buttonLink;

    public Button buttonDBSave1;
    public Button buttonDBSave2;
    public Button buttonDBSave3;
    public Button buttonDBSave4;
    public Button buttonDBSave5;
    public Button buttonDBRetrieve1;
    public Button buttonDBRetrieve2;
    public Button buttonDBRetrieve3;
    public Button buttonDBRetrieve4;
    public Button buttonDBRetrieve5;

    public Button buttonBannerLoad;
    public Button buttonBannerShowHide;
    public Button buttonBannerLoadAndShow;
    public Button buttonInterstitialLoad;
    public Button buttonInterstitialShow;
    public Button buttonInterstitialLoadAndShow;
    public Button buttonRewardedVideoLoad;
    public Button buttonRewardedVideoShow;
    public Button buttonRewardedVideoShowAction;
    public Button buttonRewardedVideoLoadAndShow;
    public Button buttonNativeAdLoad;
    public Button buttonNativeAppInstallShow;
    public Button buttonNativeContentShow;

    public Button buttonAdmobConsentAccept;
    public Button buttonAdmobConsentDecline;

    public Button buttonGAEvent1;
    public Button buttonGAEvent2;
    public Button buttonGAEvent3;
    public Button buttonGAEvent4;
    public Button buttonGAEvent5;
    public Button buttonGAEvent6;

    public Button buttonStatus;

    public Button buttonAdmobPanel;
    public Button buttonSaaSPanel;
    public Button buttonAnalyticsPanel;

    public Button[] buttons;

    public InputField inputEmail;
    public InputField inputPass;
    public InputField inputPassConfirm;
    public InputField inputPhoneNumber;
    public InputField inputPhoneCode;
    public InputField input1;
    public InputField input2;

    public Image imageProfilePhoto;

    /// <summary>
    /// Set by the first instance to run Awake; the static entry points below return quietly while
    /// it is null.
    /// </summary>
    public static TextScript instance;
    bool isAppInstall = false;
    bool isContent = false;
    GameObject icon;
    NativeAppInstallAd nativeAd;
    public string s;

    public const string db_ladder_path = "Leaderboard_score";
    public const string db_ladder_uid = "uID";
    public const string db_ladder_score = "Score";
    public const string db_ladder_time = "Time";
    /// <summary>
    /// Replaced with a new dictionary on every leaderboard read, mapping each child key under the
    /// leaderboard node to its score value.
    /// </summary>
    public Dictionary<string, object> Leaderboard = new Dictionary<string, object>();

    /// <summary>
    /// Singleton guard: a second copy destroys only this component, not its GameObject, and the
    /// first copy stays the one that static calls reach.
    /// </summary>
    private void Awake()
    {
        if (!instance)
            instance = this;
        else
            Destroy(this);
    }

    void Start()
    {
        InitUI();
    }

    /// <summary>
    /// UpdateUserProfile is static and forwards to instance, so whichever copy subscribed, an auth
    /// change refreshes the singleton's panels.
    /// </summary>
    private void OnEnable()
    {
        DS_FB_BaaS_Init.OnAuthChanged += UpdateUserProfile;
    }

    private void OnDestroy()
    {
        DS_FB_BaaS_Init.OnAuthChanged -= UpdateUserProfile;
    }

    /// <summary>
    /// Runs once from Start; each lambda just forwards the click to the matching method.
    /// </summary>
    private void InitUI()
    {
        buttonEmailSign.onClick.AddListener(() => ButtonEmailSign());
        buttonGoogleSign.onClick.AddListener(() => ButtonGoogleSign());
        buttonFacebookSign.onClick.AddListener(() => ButtonFacebookSign());
        buttonTwitterSign.onClick.AddListener(() => ButtonTwitterSign());
        buttonPhoneNumberSign.onClick.AddListener(() => ButtonPhoneNumberSign());
        buttonAnonymousSign.onClick.AddListener(() => ButtonAnonymousSign());
        buttonGooglePlaySign.onClick.AddListener(() => ButtonGooglePlaySign());

        buttonEmailSignUp.onClick.AddListener(() => ButtonEmailSignUp());
        buttonEmailSignIn.onClick.AddListener(() => ButtonEmailSignIn());
        buttonGoogleSignIn.onClick.AddListener(() => ButtonGoogleSignIn());
        buttonFacebookSignIn.onClick.AddListener(() => ButtonFaccebookSignIn());
        buttonTwitterSignIn.onClick.AddListener(() => ButtonTwitterSignIn());
        buttonPhoneNumberSend.onClick.AddListener(() => ButtonPhoneNumberSend());
        buttonPhoneNumberVerify.onClick.AddListener(() => ButtonPhoneNumberVerify());
        buttonPhoneNumberChange.onClick.AddListener(() => OpenPhoneCodeVerification(false));
        buttonAnonymousSignIn.onClick.AddListener(() => ButtonAnonymousSignIn());
        buttonGooglePlaySignIn.onClick.AddListener(() => ButtonGooglePlaySignIn());
        buttonSignOut.onClick.AddListener(() => ButtonSignOut());
        for (int n = 0; n < buttonEmailTest.Length; n++)
        {
            // A per-iteration copy of the index; if the lambda captured n itself, every test
            // button would see the final loop value. For example, with three buttons all would
            // call ButtonEmailTest(3).
            int t = n;
            buttonEmailTest[n].onClick.AddListener(() => ButtonEmailTest(t));
        }

        buttonDBSave1.onClick.AddListener(() => ButtonSave1());
        buttonDBSave2.onClick.AddListener(() => ButtonSave2());
        buttonDBSave3.onClick.AddListener(() => ButtonSave3());
        buttonDBSave4.onClick.AddListener(() => ButtonSave4());
        buttonDBSave5.onClick.AddListener(() => ButtonSave5());
        buttonDBRetrieve1.onClick.AddListener(() => ButtonRetrieve1());
        buttonDBRetrieve2.onClick.AddListener(() => ButtonRetrieve2());
        buttonDBRetrieve3.onClick.AddListener(() => ButtonRetrieve3());
        buttonDBRetrieve4.onClick.AddListener(() => ButtonRetrieve4());
        buttonDBRetrieve5.onClick.AddListener(() => ButtonRetrieve5());
       

        buttonBannerLoad.onClick.AddListener(() => BannerLoad());
        buttonBannerShowHide.onClick.AddListener(() => BannerShowHide());
        buttonBannerLoadAndShow.onClick.AddListener(() => BannerLoadAndShow());
        buttonInterstitialLoad.onClick.AddListener(() => InterstitialLoad());
        buttonInterstitialShow.onClick.AddListener(() => InterstitialShow());
        buttonInterstitialLoadAndShow.onClick.AddListener(() => InterstitialLoadAndShow());
        buttonRewardedVideoLoad.onClick.AddListener(() => RewardedVideoLoad());
        buttonRewardedVideoShow.onClick.AddListener(() => RewardedVideoShow());
        buttonRewardedVideoShowAction.onClick.AddListener(() => RewardedVideoShowAction());
        buttonRewardedVideoLoadAndShow.onClick.AddListener(() => RewardedVideoLoadAndShow());
        buttonNativeAdLoad.onClick.AddListener(() => NativeAdLoad());
        buttonNativeAppInstallShow.onClick.AddListener(() => NativeAppInstallShow());
        buttonNativeContentShow.onClick.AddListener(() => NativeContentShow());
        buttonAdmobConsentAccept.onClick.AddListener(() => AdmobConsentAccept(true));
        buttonAdmobConsentDecline.onClick.AddListener(() => AdmobConsentAccept(false));

        buttonGAEvent1.onClick.AddListener(() => GAEvent1());
        buttonGAEvent2.onClick.AddListener(() => GAEvent2());
        buttonGAEvent3.onClick.AddListener(() => GAEvent3());
        buttonGAEvent4.onClick.AddListener(() => GAEvent4());
        buttonGAEvent5.onClick.AddListener(() => GAEvent5());
        buttonGAEvent6.onClick.AddListener(() => GAEvent6());

        buttonStatus.onClick.AddListener(() => ButtonStatus());
        buttonLink.onClick.AddListener(() => LinkAuth());
        buttonAdmobPanel.onClick.AddListener(() => PanelActive(panelAdmob));
        buttonSaaSPanel.onClick.AddListener(() => PanelActive(panelSaaS));
        buttonAnalyticsPanel.onClick.AddListener(() => PanelActive(panelAnalytics));
    }

    #region Initialization

    void ButtonEmailSign()
    {
        UpdatePanels(panelEmailSing);
    }

    void ButtonGoogleSign()
    {
        UpdatePanels(panelGoogleSing);
    }

    void ButtonFacebookSign()
    {
        UpdatePanels(panelFacebookSing);
    }

    void ButtonTwitterSign()
    {
        UpdatePanels(panelTwitterSing);
    }

    /// <summary>
    /// Also resets the phone flow to the number-entry step, so a half-finished code entry is not
    /// shown again.
    /// </summary>
    void ButtonPhoneNumberSign()
    {
        UpdatePanels(panelPhoneNumberSing);
        OpenPhoneCodeVerification(false);
    }

    void ButtonAnonymousSign()
    {
        UpdatePanels(panelAnonymousSing);
    }

    void ButtonGooglePlaySign()
    {
        UpdatePanels(panelGooglePlaySing);
    }

    /// <summary>
    /// Exactly one of the three feature panels is left active, the one equal to the argument;
    /// passing any other object hides all three.
    /// </summary>
    void PanelActive(GameObject panel)
    {
        foreach (GameObject p in new List<GameObject>() { panelSaaS, panelAdmob, panelAnalytics })
            p.SetActive(p == panel);
    }



    /// <summary>
    /// Checks run in order and stop at the first failure: empty email, then either password field
    /// empty, then a mismatch; only input that passes all three reaches Auth_FB.EmailRegistrate.
    /// </summary>
    void ButtonEmailSignUp()
    {
        if (inputEmail.text == string.Empty)
        {
            Log("Fill up the EMAIL field");
            return;
        }
        if (inputPass.text == string.Empty || inputPassConfirm.text == string.Empty)
        {
            Log("Fill up the PASSWORD field");
            return;
        }
        if (inputPass.text != inputPassConfirm.text)
        {
            Log("Passwords dont match");
            return;
        }

        Auth_FB.EmailRegistrate(inputEmail.text, inputPass.text);
    }

    void ButtonEmailSignIn()
    {
        if (inputEmail.text == string.Empty)
        {
            Log("Fill up the EMAIL field");
            return;
        }
        if (inputPass.text == string.Empty)
        {
            Log("Fill up the PASSWORD field");
            return;
        }
        Auth_FB.EmailAuth(inputEmail.text, inputPass.text);
    }

    /// <summary>
    /// A button index past the end of testAccounts is logged and ignored instead of indexing out of
    /// range.
    /// </summary>
    void ButtonEmailTest(int n)
    {
        if (n >= testAccounts.Length)
        {
            Log("Filed to auth test accounts. Number of accounts and test buttons should be the same");
            return;
        }
        Auth_FB.EmailAuth(testAccounts[n].email, testAccounts[n].password);
    }

    void ButtonGoogleSignIn()
    {
        Auth_FB.GoogleAuth();
    }

    void ButtonFaccebookSignIn()
    {
        Auth_FB.FacebookAuth();
    }

    void ButtonTwitterSignIn()
    {
        Auth_FB.TwitterAuth();
    }

    void ButtonPhoneNumberSend()
    {
        if (inputPhoneNumber.text == string.Empty)
        {
            Log("Fill up the NUMBER field");
            return;
        }
        // OpenPhoneCodeVerification is handed over as the callback, so Auth_FB can switch the
        // screen to code entry with true or back to number entry with false.
        Auth_FB.PhoneNumberSend(inputPhoneNumber.text, OpenPhoneCodeVerification);
    }

    /// <summary>
    /// The two phone panels are always set to opposite states: true shows code entry, false shows
    /// number entry.
    /// </summary>
    void OpenPhoneCodeVerification(bool active)
    {
        panelPhoneNumberVerify.SetActive(!active);
        panelPhoneCodeVerify.SetActive(active);
    }

    void ButtonPhoneNumberVerify()
    {
        if (inputPhoneCode.text == string.Empty)
        {
            Log("Fill up the CODE field");
            return;
        }
        Auth_FB.PhoneNumberVerify(inputPhoneCode.text);
    }

    void ButtonAnonymousSignIn()
    {
        Auth_FB.AnonymousAuth();
    }

    void ButtonGooglePlaySignIn()
    {
        Auth_FB.GooglePlayAuth();
    }

    /// <summary>
    /// The panels are switched here directly, without waiting for the auth-changed event.
    /// </summary>
    void ButtonSignOut()
    {
        Auth_FB.SignOut();
        panelSign.SetActive(true);
        panelUser.SetActive(false);
    }

    /// <summary>
    /// Flips both panels; since the sign-in code keeps them opposite, one click swaps which of the
    /// two is visible.
    /// </summary>
    void LinkAuth()
    {
        panelSign.SetActive(!panelSign.activeInHierarchy);
        panelUser.SetActive(!panelUser.activeInHierarchy);
    }
    #endregion Initialization

    #region DB

    /// <summary>
    /// Returns true only for a task that finished without cancellation or fault. Cancellation is
    /// checked first, then fault, which also logs the exception; a task in none of the three states
    /// returns false and logs nothing.
    /// </summary>
    bool LogTaskCompletion(Task task, string operation)
    {
        bool complete = false;
        if (task.IsCanceled)
        {
            Log(operation + " canceled.");
        }
        else if (task.IsFaulted)
        {
            Log(operation + " encounted an error.");
            Log(task.Exception + "");
        }
        else if (task.IsCompleted)
        {
            Log(operation + " completed");
            complete = true;
        }
        return complete;
    }

    /// <summary>
    /// Each user's record sits under the leaderboard node keyed by their user id, for example
    /// Leaderboard_score/abc for user abc; it is read from Auth_FB.Results.User on every access.
    /// </summary>
    private string path { get { return db_ladder_path + "/" + Auth_FB.Results.User.UserId; } }
    /// <summary>
    /// Built fresh on each read, so every use parses input1 again. The text must be a whole number:
    /// EmptyFields only catches empty input, and other non-numeric text makes int.Parse throw.
    /// </summary>
    Dictionary<string, object> ladder
    {
        get
        {
            return new Dictionary<string, object>()
            {
                {db_ladder_score, int.Parse(input1.text)},
                {db_ladder_uid, Auth_FB.Results.User.UserId}
            };
        }
    }
    /// <summary>
    /// Returns true, after logging, when the score input is null or empty; every save method stops
    /// on that result.
    /// </summary>
    bool EmptyFields()
    {
        if (string.IsNullOrEmpty(input1.text))
        {
            Log("Input scores is EMPTY. Transaction aborterd");
        }
        return string.IsNullOrEmpty(input1.text);
    }
    void ButtonSave1()
    {
        if (EmptyFields()) return;
        // SetValueAsync replaces the whole user node with Score and uID, dropping any other
        // children such as Events.
        DatabaseRealtime.DB.Child(path).SetValueAsync(ladder);
    }
    void ButtonSave2()
    {
        if (EmptyFields()) return;
        // Writes the same two fields as JSON text; like SetValueAsync, it replaces everything at
        // the user node.
        DatabaseRealtime.DB.Child(path).SetRawJsonValueAsync(JsonConvert.SerializeObject(ladder));
    }
    void ButtonSave3()
    {
        if (EmptyFields()) return;
        // UpdateChildrenAsync changes only the listed keys, so other children of the user node are
        // kept.
        DatabaseRealtime.DB.Child(path).UpdateChildrenAsync(ladder);
    }
    void ButtonSave4()
    {
        if (EmptyFields()) return;
        // Push().Key only creates a new unique child key on the client; nothing is written under
        // the leaderboard root by this call.
        string key = DatabaseRealtime.DB.Child(db_ladder_path).Push().Key;

        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        // A multi-path update: each field goes both to the user node and under Events/<key>. With
        // key k and input 42 this writes Score and uID, then Events/k/Score=42, Events/k/uID and
        // Events/k/Time, all in one call.
        foreach (var item in ladder)
        {
            dictionary[item.Key] = item.Value;
            dictionary["Events/" + key + "/" + item.Key] = item.Value;
        }

        // The time is stored as a UTC string in the current culture's default date format, not as
        // a number.
        dictionary["Events/" + key + "/Time"] = System.DateTime.Now.ToUniversalTime().ToString();
        DatabaseRealtime.DB.Child(path).UpdateChildrenAsync(dictionary);
    }
    void ButtonSave5()
    {
        if (EmptyFields()) return;
        // The transaction function may run more than once if the stored value changes meanwhile,
        // so it reads only mutableData and the freshly built ladder.
        DatabaseRealtime.DB.Child(path).RunTransaction(mutableData =>
        {
            // At this point in the transaction, mutableData.Value may be null.This can happen when:
            //  a) This is the first time the transaction is run and no cached data was available
            //  b) Some external code has deleted this data at path MutableData.Value = null;
            bool hasBoard = mutableData.Value is Dictionary<string, object>;
            // The stored score is cast to long, the type the database SDK uses for whole numbers.
            // Example: with 50 stored, input 70 passes the newScore test and writes, while input
            // 30 aborts and leaves the node unchanged.
            bool hasChild = mutableData.HasChild(db_ladder_score);

            // Test to see if this change is a new high score
            bool newScore = hasChild && (int)ladder[db_ladder_score] > (long)((Dictionary<string, object>)mutableData.Value)[db_ladder_score];

            // A missing node or a missing Score child always writes; otherwise only a strictly
            // higher score does, so an equal score aborts.
            if (!hasBoard || !hasChild || newScore)
            {
                // Existing keys other than Score and uID, such as Events, are kept by copying the
                // new fields into the stored dictionary.
                Dictionary<string, object> userScore = hasBoard ? (Dictionary<string, object>)mutableData.Value : new Dictionary<string, object>();
                foreach (var item in ladder)
                    userScore[item.Key] = item.Value;

                // Set the data in the mutableData (mutableData.Value is always a Dictionary<string, object> when succeed)
                mutableData.Value = userScore;

                // Report to the runner that the transaction succeeded
                return TransactionResult.Success(mutableData);
            }
            else
            {
                // Abort the transaction
                return TransactionResult.Abort();
            }
        });
    }
    //------------------------
    void ButtonRetrieve1()
    {
        // Reads the whole leaderboard node once, with no ordering or limit applied.
        DatabaseRealtime.DB.Child(db_ladder_path).GetValueAsync().ContinueWithOnMainThread(task =>
        {
            // On the main thread, as the UI text needs; a failed read is logged instead.
            if (LogTaskCompletion(task, "Retrieve")) UpdateLeaderboardChildrenCalldack(task.Result);
        });
    }
    void ButtonRetrieve2()
    {
        // The handler of an earlier click is removed first, so every change is logged once.
        DatabaseRealtime.DB.Child(db_ladder_path).ValueChanged -= UpdateLeaderboardListener;
        DatabaseRealtime.DB.Child(db_ladder_path).ValueChanged += UpdateLeaderboardListener;
    }
    void ButtonRetrieve3()
    {
        // LimitToFirst(2) without an order keeps the first two children by key.
        DatabaseRealtime.DB.Child(db_ladder_path).LimitToFirst(2).GetValueAsync().ContinueWithOnMainThread(task =>
        {
            if (LogTaskCompletion(task, "Retrieve")) UpdateLeaderboardChildrenCalldack(task.Result);
        });
    }
    void ButtonRetrieve4()
    {
        // OrderByChild sorts users by ascending Score; the reversal in
        // UpdateLeaderboardChildrenCalldack then prints the highest score first.
        DatabaseRealtime.DB.Child(db_ladder_path).OrderByChild(db_ladder_score).GetValueAsync().ContinueWithOnMainThread(task =>
        {
            if (LogTaskCompletion(task, "Retrieve")) UpdateLeaderboardChildrenCalldack(task.Result);
        });
    }
    void ButtonRetrieve5()
    {
        // Sorting ascending and taking the first two gives the two lowest scores, which are then
        // printed with the higher one first.
        DatabaseRealtime.DB.Child(db_ladder_path).OrderByChild(db_ladder_score).LimitToFirst(2).GetValueAsync().ContinueWithOnMainThread(task =>
        {
            if (LogTaskCompletion(task, "Retrieve")) UpdateLeaderboardChildrenCalldack(task.Result);
        });
    }
    /// <summary>
    /// Rebuilds Leaderboard from the snapshot's direct children, then logs one block per entry. An
    /// empty snapshot clears Leaderboard and logs nothing.
    /// </summary>
    public void UpdateLeaderboardChildrenCalldack(DataSnapshot result)
    {
        Leaderboard = new Dictionary<string, object>();
        // Children are walked in reverse of the snapshot's order, so an ascending query ends up
        // with its largest values first.
        foreach (var child in result.Children.Reverse<DataSnapshot>())
        {
            // GetValue(false) gives the plain value; a child with no Score yields null, and
            // item.Value.ToString() in the loop below would then throw.
            Leaderboard.Add(child.Key, child.Child(db_ladder_score).GetValue(false));
        }
        foreach (var item in Leaderboard)
        {
            Log(string.Format("ID: {0}\nScore: {1}\n----------------", item.Key, item.Value.ToString()));
        }
    }
    /// <summary>
    /// Handler for the ValueChanged subscription made in ButtonRetrieve2; it runs on every change
    /// to the leaderboard node, and an error is logged with the rest skipped.
    /// </summary>
    public void UpdateLeaderboardListener(object sender, ValueChangedEventArgs args)
    {
        if (args.DatabaseError != null)
        {
            Log("Database error: " + args.DatabaseError.Message);
            return;
        }
        Log("ValueChanged event detected");
        UpdateLeaderboardChildrenCalldack(args.Snapshot);
    }
    /// <summary>
    /// Parses the node's raw JSON with SimpleJSON; entries whose value is not an object are
    /// skipped. Each kept entry is inserted at the front of a list rebuilt from Leaderboard, so the
    /// list ends in reverse of the JSON order.
    /// </summary>
    public void UpdateLeaderboardRawCalldack(DataSnapshot result)
    {
        Leaderboard = new Dictionary<string, object>();
        JSONNode JSONscore = JSONNode.Parse(result.GetRawJsonValue());
        foreach (var item in JSONscore)
        {
            if (item.Value.IsObject)
            {
                List<KeyValuePair<string, object>> list = Leaderboard.ToList();
                list.Insert(0, new KeyValuePair<string, object>(item.Key, item.Value[db_ladder_score]));
                Leaderboard = list.ToDictionary(x => x.Key, x => x.Value);
            }
        }
        foreach (var item in Leaderboard)
        {
            Log(string.Format("ID: {0}\nScore: {1}\n----------------", item.Key, item.Value.ToString()));
        }
    }

    #endregion DB

    #region AdMob
    /// <summary>
    /// For each ad type, the Load flag separates the load-only buttons, which pass false, from the
    /// load-and-show buttons, which pass true.
    /// </summary>
    public void BannerLoad()
    {
        AdmobAd.banner.Load(false);
    }

    public void BannerShowHide()
    {
        AdmobAd.banner.Show();
    }

    public void BannerLoadAndShow()
    {
        AdmobAd.banner.Load(true);
    }

    public void InterstitialLoad()
    {
        AdmobAd.interstitial.Load(false);
    }

    public void InterstitialShow()
    {
        AdmobAd.interstitial.Show();
    }

    public void InterstitialLoadAndShow()
    {
        AdmobAd.interstitial.Load(true);
    }

    public void RewardedVideoLoad()
    {
        AdmobAd.rewardedVideo.Load(false);
    }

    public void RewardedVideoShow()
    {
        // Shows the rewarded ad with no reward callback; RewardedVideoShowAction passes one that
        // logs the reward.
        AdmobAd.rewardedVideo.Show(null);
    }

    public void RewardedVideoShowAction()
    {
        AdmobAd.rewardedVideo.Show(() =>
        {
            Log("Received reward successful!");
        });
    }

    public void RewardedVideoLoadAndShow()
    {
        AdmobAd.rewardedVideo.Load(true);
    }

    public void NativeAdLoad()
    {
        AdmobAd.nativeAdUnified.Load();
    }

    /// <summary>
    /// Logs the Country field of whatever Common.GetIpInfo returns.
    /// </summary>
    public void NativeAppInstallShow()
    {
        Log(Common.GetIpInfo().Country);
    }

    public void NativeContentShow()
    {
        // Toggles the consent panel by its current visibility in the hierarchy.
        panelAdmobConsent.SetActive(!panelAdmobConsent.activeInHierarchy);
    }

    /// <summary>
    /// Static so that other code can open or close the consent panel; it does nothing until an
    /// instance exists.
    /// </summary>
    public static void AdmobConsentPanel(bool isOpen)
    {
        if (!instance) return;
        instance.panelAdmobConsent.SetActive(isOpen);
    }

    public void AdmobConsentAccept(bool isAccepted)
    {
        if (!instance) return;
        // The flag is inverted before it is passed on: accepting sends false and declining sends
        // true.
        AdmobAd.PersonilizedAds(!isAccepted);
    }

    /// <summary>
    /// Stores the ad, then builds a quad at (1, 1, 1) textured with the ad's icon and registers it
    /// as the icon asset; a failed registration is only logged.
    /// </summary>
    void HandleNativeAppInstall(NativeAppInstallAd ad)
    {
        isAppInstall = true;
        nativeAd = ad;
        if (isAppInstall)
        {
            isAppInstall = false;
            Texture2D iconTexture = nativeAd.GetIconTexture();
            icon = GameObject.CreatePrimitive(PrimitiveType.Quad);
            icon.transform.position = new Vector3(1, 1, 1);
            icon.transform.localScale = Vector3.one;
            icon.GetComponent<Renderer>().material.mainTexture = iconTexture;
            if (!nativeAd.RegisterIconImageGameObject(icon))
            {
                Log("Handle failure to register app install ad asset.");
            }
        }
    }
    /// <summary>
    /// Acts only while isContent is set and clears it at once, so one set flag handles a single ad.
    /// The quad it builds shows the AdChoices logo and is registered as that asset.
    /// </summary>
    void HandleNativeContent(NativeContentAd ad)
    {
        if (isContent)
        {
            isContent = false;
            Texture2D logoTexture = ad.GetAdChoicesLogoTexture();
            icon = GameObject.CreatePrimitive(PrimitiveType.Quad);
            icon.transform.position = new Vector3(1, 1, 1);
            icon.transform.localScale = Vector3.one;
            icon.GetComponent<Renderer>().material.mainTexture = logoTexture;
            if (!ad.RegisterAdChoicesLogoGameObject(icon))
            {
                Log("Handle failure to register content ad asset.");
            }
        }
    }

    #endregion AdMob


    #region Google Analytics
    /// <summary>
    /// Each GAEvent method logs one fixed Firebase Analytics event, using standard event and
    /// parameter names or custom ones, with constant values.
    /// </summary>
    void GAEvent1()
    {
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);
    }
    void GAEvent2()
    {
        // A custom event name with one float parameter.
        FirebaseAnalytics.LogEvent("progress", "percent", 0.4f);
    }
    void GAEvent3()
    {
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventPostScore, FirebaseAnalytics.ParameterLevel, 10);
    }
    void GAEvent4()
    {
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventJoinGroup, FirebaseAnalytics.ParameterGroupId, "spoon_welders");
    }
    void GAEvent5()
    {
        // The array form of LogEvent carries several parameters in one event, mixing an int, a
        // string and a float.
        Parameter[] LevelUpParameters = {
            new Parameter(FirebaseAnalytics.ParameterLevel, 5),
            new Parameter(FirebaseAnalytics.ParameterCharacter, "mrspoon"),
            new Parameter("hit_accuracy", 3.14f)
                              // New custom parameters can take any name.
            };
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelUp, LevelUpParameters);
    }
    void GAEvent6()
    {
        string uid = "1000000001";
        //Select Content
        string itemID = "sdjkfhdf0";
        long itemId = 120;
        string itemName = "pizza";
        // Mixes standard item parameters with custom names in one select-content event; all values
        // are constants.
        FirebaseAnalytics.LogEvent(
          FirebaseAnalytics.EventSelectContent,
          new Parameter[] {
                new Parameter(FirebaseAnalytics.ParameterItemId, itemId),
                new Parameter(FirebaseAnalytics.ParameterItemName, itemName),
                new Parameter(FirebaseAnalytics.UserPropertySignUpMethod, "Google"),
                new Parameter("favorite_food", itemName),
                new Parameter("user_id", uid)});
    }

    #endregion Google Analytics


    void ButtonStatus()
    {
        // Logs the two constant strings joined by a slash.
        string test1 = "UNITY_ANDROID";
        string test2 = "UNITY_ANDROID";
        Log(test1 + "/" + test2);
    }

    /// <summary>
    /// Hides all seven provider panels first, so exactly the given one is left visible; the
    /// argument must not be null.
    /// </summary>
    void UpdatePanels(GameObject panel)
    {
        foreach (GameObject p in new List<GameObject>() { panelEmailSing, panelGoogleSing, panelFacebookSing, panelTwitterSing, panelPhoneNumberSing, panelAnonymousSing, panelGooglePlaySing })
            p.SetActive(false);

        panel.SetActive(true);
    }

    /// <summary>
    /// Static target of OnAuthChanged; it forwards to the instance and is a no-op when none exists.
    /// </summary>
    public static void UpdateUserProfile()
    {
        if (instance == null) return;
        instance.UpdateUserProfileMessage();
    }
    /// <summary>
    /// Signed-out state only swaps the panels and returns, leaving the previous profile text in
    /// place. When signed in, the profile text is built from one line per field, with null names
    /// and numbers shown as empty, and the photo is reloaded.
    /// </summary>
    public void UpdateUserProfileMessage()
    {
        if (!instance) return;
        panelUser.SetActive(Auth_FB.Results.SignedIn);
        panelSign.SetActive(!Auth_FB.Results.SignedIn);
        if (!Auth_FB.Results.SignedIn) return;

        List<string> message = new List<string>()
        {
            "DisplayName: " + (Auth_FB.Results.User.DisplayName ?? ""),
        "Email: " + string.Join(", ",Auth_FB.Results.Email.ToArray()),
            "UserId: " + (Auth_FB.Results.User.UserId ?? ""),
        "IsAnonymous: " + Auth_FB.Results.User.IsAnonymous,
        "IsEmailVerified: " + Auth_FB.Results.User.IsEmailVerified,
            "PhoneNumber: " + (Auth_FB.Results.User.PhoneNumber ?? ""),
"Auth Providers: " + string.Join(", ",GetProviderName(Auth_FB.Results.Providers).ToArray())
    };
        string separatLine = "\n-----------------\n";
        textUI0.text = string.Join(separatLine, message.ToArray());
        LoadPhoto();
    }

    /// <summary>
    /// Maps each provider through Auth_FB.GetAuthProvider and keeps the input order; an empty list
    /// gives an empty result.
    /// </summary>
    public static List<string> GetProviderName(List<Auth_FB.AuthProvider> _provider) // GetAuthProvider
    {
        List<string> list = new List<string>();
        foreach (var prov in _provider)
        {
            list.Add(Auth_FB.GetAuthProvider(prov));
        }
        return list;
    }

    /// <summary>
    /// The input is treated as a count from 2000-01-01 UTC, divided by 100 to get 100-nanosecond
    /// ticks. Example: 1,000,000,000 becomes 10,000,000 ticks, one second, which gives 2000-01-01
    /// 00:00:01 UTC.
    /// </summary>
    DateTime GetTime(UInt64 time)
    {
        DateTime epoch = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        Int64 ticks = (Int64)(time / 100);
        return epoch.AddTicks(ticks);
    }

    #region FB

    /// <summary>
    /// Takes the first provider entry whose PhotoUrl is not null; with none, the image is hidden
    /// and no download starts.
    /// </summary>
    private void LoadPhoto()
    {
        string uri = string.Empty;
        foreach (var info in Auth_FB.Results.ProviderData)
        {
            if (uri == string.Empty && info.PhotoUrl != null)
                uri = info.PhotoUrl.ToString();
        }
        bool isPhotoURL = !string.IsNullOrEmpty(uri);
        imageProfilePhoto.gameObject.SetActive(isPhotoURL);
        if (!isPhotoURL)
            return;
        StartCoroutine(GetTexture(uri));
    }
    /// <summary>
    /// The sprite covers the whole texture with its pivot at the centre.
    /// </summary>
    void OnLoadedImage(Texture2D texture)
    {
        imageProfilePhoto.gameObject.SetActive(true);
        imageProfilePhoto.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
    /// <summary>
    /// Coroutine started by LoadPhoto; an error is written to the Unity console only, and the
    /// request is disposed in both cases.
    /// </summary>
    IEnumerator GetTexture(string uri)
    {
        UnityWebRequest www = UnityWebRequest.GetTexture(uri);
        yield return www.Send();

        if (www.isError)
        {
            Debug.Log(www.error);
        }
        else
        {
            OnLoadedImage(((DownloadHandlerTexture)www.downloadHandler).texture);
        }
        www.Dispose();
    }
    IEnumerator GetTexture4(string uri)
    {
        WWW www = new WWW(uri);
        yield return www;
        OnLoadedImage(www.texture);
    }
    #endregion


    #region Log
    /// <summary>
    /// Static entry point used throughout; messages sent before an instance exists are dropped.
    /// </summary>
    public static void Log(object value)
    {
        if (instance == null) return;
        instance.LogMessage(value);
    }

    public void LogMessage(object value)
    {
        int maxLines = 15;
        string message = value.ToString();
        // Lines are counted by newline, so a multi-line message such as a leaderboard entry uses
        // several of the 15 kept lines.
        List<string> lines = text0.text.Split('\n').ToList();
        // Keeps the newest 15 lines, the oldest at the bottom; the new message goes on top.
        while (lines.Count > maxLines)
            lines.RemoveAt(lines.Count - 1);
        string result = string.Join("\n", lines.ToArray());
        // The timestamp is local time in long format, and the plain message is also written to the
        // Unity console.
        text0.text = System.DateTime.Now.ToLongTimeString() + ": " + message + "\n" + result;
        Debug.Log(message);
    }

    /// <summary>
    /// Shows up as RUN in the component's context menu in the editor; the body is empty.
    /// </summary>
    [ContextMenu("RUN")]
    private void run()
    {
    }
    #endregion
}
