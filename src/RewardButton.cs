using UnityEngine;

/// <summary>
/// The menu's reward button: plays the rewarded video and credits its reward once the video has
/// paid out.
/// </summary>
public class RewardButton : MonoBehaviour
{
    [SerializeField]
    private Points reward;

    public void RewardPlay()
    {
        AdmobAd.rewardedVideo.Show(() => Currency.Add(reward));
    }
}
