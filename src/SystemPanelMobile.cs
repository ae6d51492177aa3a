/*
 * Wires the mobile system panel's buttons to SystemSettings. The power saving, music and
 * performance toggles each flip a setting, mirror it in the button's enabled flag, then apply and
 * save it. Other buttons open URLs, an achievements UI, the credits page or a warning page, and
 * close sends a pause action on Game.gameStream. Start subscribes every handler and sets the
 * initial button states and page visibility from the current settings.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class SystemPanelMobile : MonoBehaviour
{
    /// <summary>
    /// Shared settings from Game.instance, read in Awake so that Start can use it.
    /// </summary>
    SystemSettings settings;

    [SerializeField] IconButton powerSaver;
    [SerializeField] IconButton music;
    [SerializeField] IconButton gameCenter;
    [SerializeField] IconButton facebook;
    [SerializeField] IconButton twitter;
    [SerializeField] IconButton credits;
    [SerializeField] IconButton close;

    [SerializeField] IconText facebookReward;
    [SerializeField] IconText twitterReward;

    [SerializeField] GameObject creditsPage;
    [SerializeField] IconButton closeCredits;
    [SerializeField] GameObject gameCenterWarningPage;
    [SerializeField] IconButton closeWarning;

    [SerializeField] GameObject batterySavingGroup;
    [SerializeField] ToggleButton performanceToggle;

    [SerializeField] IconButton reviewButton;

    bool isFacebookLiked;
    bool isTwitterFollowed;

    void Awake() {
        this.settings = Game.instance.settings;
    }

    void Start() {
        this.powerSaver.OnButtonPress += TogglePowerSaving;
        this.music.OnButtonPress += ToggleMusic;
        this.gameCenter.OnButtonPress += OpenGameCenter;
        this.facebook.OnButtonPress += OpenFacebook;
        this.twitter.OnButtonPress += OpenTwitter;
        this.credits.OnButtonPress += OpenCredits;
        this.close.OnButtonPress += ClosePanel;
        this.closeCredits.OnButtonPress += CloseCredits;
        this.closeWarning.OnButtonPress += CloseGameCenterWarning;
        this.performanceToggle.OnButtonPress += TogglePerformanceMode;
        this.reviewButton.OnButtonPress += ReviewButton_OnButtonPress;

        // Button enabled flags mirror the current settings. Music is inverted because the setting
        // stores muted.
        this.powerSaver.enabled = settings.IsPowerSaving;
        this.music.enabled = !settings.IsMusicMuted;
        this.performanceToggle.enabled = settings.IsPerformanceModeOn;

        // The reward labels and both sub-pages start hidden.
        facebookReward.gameObject.SetActive(false);
        twitterReward.gameObject.SetActive(false);

        creditsPage.SetActive(false);
        gameCenterWarningPage.SetActive(false);

        // The battery saving group follows the power saver state, here and after each toggle.
        batterySavingGroup.SetActive(powerSaver.enabled);
    }

    void TogglePowerSaving() {
        this.settings.IsPowerSaving = !this.settings.IsPowerSaving;

        this.powerSaver.enabled = this.settings.IsPowerSaving;
        this.settings.ApplySettings();
        this.settings.SaveSettings();

        // Refreshes the frame rate after the power saving setting changes.
        Game.instance.UpdateFPS();
        batterySavingGroup.SetActive(powerSaver.enabled);

    }

    void ToggleMusic() {
        this.settings.IsMusicMuted = !this.settings.IsMusicMuted;

        this.music.enabled = !this.settings.IsMusicMuted;
        this.settings.ApplySettings();
        this.settings.SaveSettings();

        // Volume is recomputed after the mute flag is applied and saved.
        Game.instance.audioManager.UpdateVolume();

    }

    void OpenGameCenter() {
        // Shows achievements only for an authenticated local user. Otherwise the warning page
        // opens, to be closed by closeWarning.
        if (UnityEngine.Social.localUser.authenticated) {
            GBSocialManager.instance.ShowAchievementsUI();
        } else {
            this.gameCenterWarningPage.SetActive(true);
        }
    }
    void OpenFacebook() {
        Application.OpenURL(GardaroConstants.FacebookURL);
    }
    void OpenTwitter() {
        Application.OpenURL(GardaroConstants.TwitterURL);
    }

    void OpenCredits() {
        creditsPage.SetActive(true);       
    }

    void ClosePanel() {
        // Closing goes through the pause action on the stream rather than hiding this object
        // directly.
        Game.gameStream.Publish(new PlayerAction() { type = PlayerAction.ActionType.UI_SYSTEM_PAUSE });
    }

    void CloseGameCenterWarning() {
        this.gameCenterWarningPage.SetActive(false);
    }


    void CloseCredits() {
        creditsPage.SetActive(false);
    }

    void TogglePerformanceMode() {
        this.settings.IsPerformanceModeOn = !this.settings.IsPerformanceModeOn;

        // Turning performance mode on disables the ScreenOverlay effect on the world camera, and
        // turning it off re-enables it.
        Game.instance.worldCamera.GetComponent<ScreenOverlay>().enabled = !this.settings.IsPerformanceModeOn;

        this.performanceToggle.enabled = this.settings.IsPerformanceModeOn;

        this.settings.ApplySettings();
        this.settings.SaveSettings();
    }

    void ReviewButton_OnButtonPress() {
        
    }

    public void Show() {

    }

    public void Hide() {

    }
}
