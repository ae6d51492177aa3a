/*
 * Holds display, power, music, performance and social-flag preferences, loading them from
 * PlayerPrefs in the constructor and writing them back in SaveSettings. The four social booleans
 * share one integer key as bit flags. ApplySettings pushes the held resolution and window mode to
 * the screen, so callers change fields, then apply and save.
 */
using UnityEngine;

public class SystemSettings {
  public Resolution Resolution;
  public bool IsFullScreen;
  public bool IsPowerSaving;
  public bool IsMusicMuted;
  public bool IsFacebookLiked;
  public bool IsFacebookRewardClaimed;
  public bool IsTwitterFollowed;
  public bool IsTwitterRewardClaimed;
  public bool IsPerformanceModeOn;
  public const string Settings = "Gardaro Settings";
  public const string ResolutionWidth = "Screenmanager Resolution Width";
  public const string ResolutionHeight = "Screenmanager Resolution Height";
  public const string WindowMode = "Screenmanager Is Fullscreen mode";
  public const string PowerSaving = "PowerSaving";
  public const string MusicMuted = "MusicMuted";
  public const string Flags = "Flags";
  public const string PerformanceMode = "PerformanceMode";
  public const string Language = "Language";
  /// <summary>
  /// Each flag takes its own bit (0, 4, 8, 12); for example, liked plus Twitter followed packs to 1
  /// | 256 = 257.
  /// </summary>
  public const int FacebookLiked = 1;
  public const int FacebookRewardClaimed = 1 << 4;
  public const int TwitterFollowed = 1 << 8;
  public const int TwitterRewardClaimed = 1 << 12;

  public SystemSettings() {
    // The marker key is set to 1 only by SaveSettings, so before any save the current screen
    // values are used instead of stored ones.
    if (PlayerPrefs.GetInt(Settings) == 1) {
      Resolution = new Resolution() { 
        width = PlayerPrefs.GetInt(ResolutionWidth),
        height = PlayerPrefs.GetInt(ResolutionHeight)
      };
      IsFullScreen = PlayerPrefs.GetInt(WindowMode) == 1;
    } else {
      Resolution = Screen.currentResolution;
      IsFullScreen = Screen.fullScreen;
    }
    // Missing keys read as 0 from PlayerPrefs, so unsaved toggles start false.
    IsPowerSaving = PlayerPrefs.GetInt(PowerSaving) == 1;
    IsMusicMuted = PlayerPrefs.GetInt(MusicMuted) == 1;
    IsPerformanceModeOn = PlayerPrefs.GetInt(PerformanceMode) == 1;
    int flags = PlayerPrefs.GetInt(Flags);
    IsFacebookLiked = (flags & FacebookLiked) != 0;
    IsFacebookRewardClaimed = (flags & FacebookRewardClaimed) != 0;
    IsTwitterFollowed = (flags & TwitterFollowed) != 0;
    IsTwitterRewardClaimed = (flags & TwitterRewardClaimed) != 0;
  }

  public void ApplySettings() {
    Screen.SetResolution(Resolution.width, Resolution.height, IsFullScreen);
  }

  /// <summary>
  /// Reads LocalizationManager.instance, which must exist when this runs.
  /// </summary>
  public void SaveSettings() {
    PlayerPrefs.SetInt(Settings, 1);
    PlayerPrefs.SetInt(ResolutionWidth, Resolution.width);
    PlayerPrefs.SetInt(ResolutionHeight, Resolution.height);
    PlayerPrefs.SetInt(WindowMode, IsFullScreen ? 1 : 0);
    PlayerPrefs.SetInt(PowerSaving, IsPowerSaving ? 1 : 0);
    PlayerPrefs.SetInt(MusicMuted, IsMusicMuted ? 1 : 0);
    // Language is written here but not read back by the constructor.
    PlayerPrefs.SetInt(PerformanceMode, IsPerformanceModeOn ? 1 : 0);
    PlayerPrefs.SetString(Language, LocalizationManager.instance.currentLanguage);

    // Rebuilt from zero so cleared booleans drop their bits.
    int flags = 0;
    if (IsFacebookLiked) {
      flags |= FacebookLiked;
    }
    if (IsFacebookRewardClaimed) {
      flags |= FacebookRewardClaimed;
    }
    if (IsTwitterFollowed) {
      flags |= TwitterFollowed;
    }
    if (IsTwitterRewardClaimed) {
      flags |= TwitterRewardClaimed;
    }
    PlayerPrefs.SetInt(Flags, flags);

    // Flushes all the writes above to storage.
    PlayerPrefs.Save();
  }
}
