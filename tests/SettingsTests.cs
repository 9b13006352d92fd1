/*
 * Checks the settings and profile screens and the menu and game music playlists. Music is the
 * audio manager's music source, and On reads whether a toggle is on.
 */
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class SettingsTests : GameRun
    {
        static AudioSource Music => Host.Find("AudioManager.sourceMusic").GetComponent<AudioSource>();

        static bool On(string name) => Host.Find(name).GetComponent<Toggle>().isOn;

        [Fact]
        public void SlidersActAtOnceCloseRestoresApplyKeeps()
        {
            // Music and graphics change as soon as the controls move; closing without Apply puts
            // back volume 1 and quality level 1.
            Do("UI_MENU.btnSettings", "UI_SETTINGS.sliderMusic 0.3", "UI_SETTINGS.toggleGraphicsLow", "wait 2");
            Assert.Equal(0.3f, Music.volume);
            Assert.Equal(0, QualitySettings.GetQualityLevel());
            Do("UI_SETTINGS.btnClose", "wait 2");
            Assert.Equal(1f, Music.volume);
            Assert.Equal(1, QualitySettings.GetQualityLevel());
            Do("UI_MENU.btnSettings", "UI_SETTINGS.toggleGraphicsMedium", "wait 2", "UI_SETTINGS.btnApply");
            // MEDIUM is the saved choice, yet the quality level reads 0 here.
            Assert.Equal(Settings.GraphicLevels.MEDIUM, Settings.Graphics);
            Assert.Equal(0, QualitySettings.GetQualityLevel());
            Do("UI_MENU.btnSettings", "UI_SETTINGS.sliderMusic 0.3", "UI_SETTINGS.toggleGraphicsLow", "wait 2", "UI_SETTINGS.btnApply");
            // After Apply, both the 0.3 volume and the low graphics toggle survive the restart.
            Restart();
            Assert.Equal(0.3f, Music.volume);
            Assert.True(On("UI_SETTINGS.toggleGraphicsLow"));
        }

        [Fact]
        public void MenuAndGamePlaylistsPlayThroughTheirClips()
        {
            Assert.Equal("Menu 1", Music.clip.name);
            // After 95 s the menu playlist has moved on to its second clip, and starting a match
            // switches to the game playlist.
            Do("wait 95");
            Assert.Equal("Menu 2", Music.clip.name);
            Do("UI_MENU.btnPlay", "UI_MENU.btnModesAI", "wait 10");
            Assert.Equal("Game 1", Music.clip.name);
        }

        [Fact]
        public void ProfileShowsStatisticsAndKeepsPreferences()
        {
            Do("UI_MENU.btnProfile", "wait 1");
            Assert.Contains("DamageValuePerGame: 0\n", Screen());
            // Records two games, at places 1 and 4, with damage 300 and 100.
            Statistics.GamesSet();
            Statistics.PlaceSet(1);
            Statistics.DamageSet(300);
            Statistics.GamesSet();
            Statistics.PlaceSet(4);
            Statistics.DamageSet(100);
            Do("UI_PROFILE.btnClose", "UI_MENU.btnProfile", "wait 1", "UI_PROFILE.inputName Bob");
            string s = Screen();
            // Two games give an average place of (1 + 4) / 2 = 2.5, one win from first place, 400
            // total damage and 200 per game, and one owned car of ten.
            foreach (string t in new[] { "GamesValue: 2", "PlaceValue: 2.5", "WinsValue: 1", "CarsValue: 1 / 10", "DamageValueTotal: 400", "DamageValuePerGame: 200", "NickName: Bob" })
                Assert.Contains("UI_PROFILE.txt" + t + "\n", s);
            Do("UI_PROFILE.btnAvatarShow", "Avatar2/AvatarItem.btnAccept", "UI_PROFILE.btnPrivacy", "UI_PROFILE.toggleNonPersonilizedAds on", "UI_PROFILE.toggleCloudSave on");
            Assert.Equal("https://example.com/privacy", Application.OpenedUrls[^1]);
            // Turning cloud save on opens the login panel, and hiding the panel after logging in
            // leaves cloud save off.
            Assert.Contains("UI_PROFILE.pnlLogin", Screen());
            Do("UI_PROFILE.btnLoginGoogle", "wait 1");
            Assert.Equal("Google User", JalleLix.GoogleFirebase.Auth_FB.Results.User.DisplayName);
            Do("UI_PROFILE.btnLoginHide");
            Assert.False(On("UI_PROFILE.toggleCloudSave"));
            // The avatar, the nickname and the non-personalized ads choice survive the restart.
            Restart();
            Assert.Equal("Avatar2", Host.Find("UI_MENU.imgAvatar").GetComponent<Image>().sprite.name);
            Assert.Equal("Bob", Host.Find("UI_PROFILE.inputName").GetComponent<TMPro.TMP_InputField>().text);
            Assert.True(On("UI_PROFILE.toggleNonPersonilizedAds"));
        }
    }
}
