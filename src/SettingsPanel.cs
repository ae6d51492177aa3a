/*
 * Runs a vertical settings menu whose rows are the text children of optionsContainer, driven by
 * PlayerAction events from Game.gameStream and by pointer events on the rows. Up and down move
 * vIndex and restyle the rows, and Enter runs the action bound to the row at vIndex. A pointer
 * click sets vIndex and republishes Enter, so mouse and controller reach the same switch.
 * Fullscreen and resolution edits go into the shared SystemSettings, which this panel saves and
 * applies when the last row is chosen. Opening and closing the panel or its credits page swaps the
 * input state between UI_Overlay and Window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class SettingsPanel : MonoBehaviour
{
    /// <summary>
    /// Shared settings object taken from Game.instance; the row texts are rebuilt from it, and the
    /// save and apply calls go through it.
    /// </summary>
    SystemSettings settings;

    [SerializeField] GameObject optionsContainer;

    /// <summary>
    /// Rows in hierarchy order. The Enter switch binds actions by position, so reordering the
    /// children changes which action each row runs, and UpdateOptions writes into rows 0 and 1.
    /// </summary>
    List<TextMeshProUGUI> options;

    [SerializeField] LanguageSelectPanel languageSelectPanel;
    [SerializeField] GameObject creditsPage;
    [SerializeField] IconButton closeButton;

    /// <summary>
    /// Selected row, kept between 0 and options.Count - 1 by the up and down handlers and set
    /// directly by pointer events.
    /// </summary>
    int vIndex;

    void Awake() {
        this.settings = Game.instance.settings;
        // Filled in Awake so the list exists before Start subscribes to each row.
        this.options = new List<TextMeshProUGUI>(this.optionsContainer.GetComponentsInChildren<TextMeshProUGUI>());
    }

    void Start() {

        this.closeButton.OnButtonPress += CloseCredits;
        
        // Navigation and Enter are ignored while the credits page is up. The select sound plays
        // only if the index moved, but the menu is restyled either way.
        Game.gameStream.EventsOfType<PlayerAction>()
           .Where(a => a.type == PlayerAction.ActionType.UI_SYSTEM_UP && !creditsPage.activeInHierarchy)
           .Subscribe(a => {
               if (this.vIndex > 0) {
                   this.vIndex--;
                   Game.instance.audioManager.PlayEffect(SoundEffect.ButtonSelect);
               }
               this.UpdateMenu();
           })
           .AddTo(this);

        Game.gameStream.EventsOfType<PlayerAction>()
           .Where(a => a.type == PlayerAction.ActionType.UI_SYSTEM_DOWN && !creditsPage.activeInHierarchy)
           .Subscribe(a => {
               if (this.vIndex < this.options.Count - 1) {
                   this.vIndex++;
                   Game.instance.audioManager.PlayEffect(SoundEffect.ButtonSelect);
               }
               this.UpdateMenu();
           })
           .AddTo(this);

        Game.gameStream.EventsOfType<PlayerAction>()
       .Where(a => a.type == PlayerAction.ActionType.UI_SYSTEM_ENTER && !creditsPage.activeInHierarchy)
       .Subscribe(a => {
           Game.instance.audioManager.PlayButtonPress(false);
           
           // Row 0 flips fullscreen, row 1 cycles resolution, row 2 opens the language panel, row
           // 3 shows credits, row 4 saves and quits, and row 5 saves, applies and hides.
           switch (this.vIndex) {
               case 0:
                   this.settings.IsFullScreen = !this.settings.IsFullScreen;
                   this.UpdateOptions();
                   break;
               case 1:
                   // Finds the first supported resolution whose width and height match the current
                   // one, ignoring refresh rate, then steps to the next entry, wrapping. With
                   // [1280x720, 1920x1080] and 1920x1080 current, index 1 becomes (1 + 1) % 2 = 0.
                   // With no match, -1 becomes 0, the first entry.
                   int index = -1;

                   for (int i = 0; i < Screen.resolutions.Length; i++) {
                       Resolution res = Screen.resolutions[i];
                       if (res.width == settings.Resolution.width && res.height == settings.Resolution.height) {
                           index = i;
                           break;
                       }
                   }
                   
                   index = (index + 1) % Screen.resolutions.Length;

                   this.settings.Resolution = Screen.resolutions[index];
                   this.UpdateOptions();
                   break;
               case 2:
                   languageSelectPanel.Show();
                   break;
               case 3:
                   OpenCredits();
                   break;
               case 4:
                   this.settings.SaveSettings();
                   Application.Quit();
                   
                   break;
               case 5:
                   // In this panel only this row calls ApplySettings, so earlier fullscreen and
                   // resolution picks take effect here.
                   this.UpdateOptions();
                   this.settings.SaveSettings();
                   this.settings.ApplySettings();
                   this.Hide();
                   break;
           }
       })
       .AddTo(this);

        // Pause closes the panel only while it is active in the hierarchy.
        Game.gameStream.EventsOfType<PlayerAction>()
          .Where(a => a.type == PlayerAction.ActionType.UI_SYSTEM_PAUSE && gameObject.activeInHierarchy)
          .Subscribe(a => {
              this.Hide();
              Game.instance.audioManager.PlayEffect(SoundEffect.ButtonPress);
          })
          .AddTo(this);
        
        // While credits are showing, UI_CLOSE closes them instead of acting on the menu.
        Game.gameStream.EventsOfType<PlayerAction>()
           .Where(a => a.type == PlayerAction.ActionType.UI_CLOSE && creditsPage.activeInHierarchy)
           .Subscribe(a => {
               this.CloseCredits();
               Game.instance.audioManager.PlayEffect(SoundEffect.ButtonPress);
           })
           .AddTo(this);

        int count = this.options.Count;
        for (int i = 0; i < count; i++) {
            TextMeshProUGUI option = options[i];

            // Leaving a row clears every highlight without changing vIndex, so keyboard navigation
            // resumes from the last hovered row.
            option.OnPointerExitAsObservable()
                  .Subscribe(e => {
                      this.ResetSelection();
                  })
                  .AddTo(this);

            option.OnPointerEnterAsObservable()
                  .Subscribe(e => {
                      this.ResetSelection();
                      // IndexOf on the captured row gives its position in the list.
                      this.vIndex = this.options.IndexOf(option);
                      this.HighlightSelection();
                
                      Game.instance.audioManager.PlayEffect(SoundEffect.ButtonSelect);
                  })
                  .AddTo(this);

            option.OnPointerClickAsObservable()
                  .Subscribe(e => {
                      this.vIndex = this.options.IndexOf(option);
                      // Republishing Enter routes the click through the same stream handler as
                      // controller input.
                      Game.gameStream.Publish(new PlayerAction() { type = PlayerAction.ActionType.UI_SYSTEM_ENTER });
                  })
                  .AddTo(this);
        }


        // With a controller, the current row starts highlighted. Otherwise only the row texts are
        // filled, and no row is highlighted until it is hovered.
        if (Game.instance.input.HasController.Value) {
            UpdateMenu();
        } else {
            this.UpdateOptions();
        }

        // The language panel reports back here so the localized fullscreen label is redrawn.
        this.languageSelectPanel.OnLanguageSelected += this.OnLanguageSelected;

        
    }

    /// <summary>
    /// Clears all rows, highlights vIndex, then refreshes the row texts.
    /// </summary>
    void UpdateMenu() {
        this.ResetSelection();
        this.HighlightSelection();
        this.UpdateOptions();
    }

    /// <summary>
    /// Unselected style is white at size 60.
    /// </summary>
    void ResetSelection() {
        int count = this.options.Count;
        for (int i = 0; i < count; i++) {
            this.options[i].color = Color.white;
            this.options[i].fontSize = 60;
        }
    }

    /// <summary>
    /// Selected style is gold from the static game data at size 70. vIndex must be within the list.
    /// </summary>
    void HighlightSelection() {
        this.options[this.vIndex].color = Game.instance.staticGameData.values.typography.goldTextColor;
        this.options[this.vIndex].fontSize = 70;
    }

    /// <summary>
    /// Only the first two rows carry state text. Row 0 shows the localized fullscreen or windowed
    /// string, and row 1 shows width x height, such as 1920 x 1080.
    /// </summary>
    void UpdateOptions() {
        this.options[0].text = this.settings.IsFullScreen ? LocalizationManager.instance.GetString(StringKey.SYS_FULLSCREEN) : LocalizationManager.instance.GetString(StringKey.SYS_WINDOWED);
        this.options[1].text = $"{this.settings.Resolution.width} x {this.settings.Resolution.height}";
    }

    public void Show() {
        gameObject.SetActive(true);
        this.UpdateMenu();
        // Show sets UI_Overlay and Hide restores Window. The language and credits handlers switch
        // between the same two states.
        Game.instance.input.SetInputState(InputHandler.InputState.UI_Overlay);
    }

    public void Hide() {
        gameObject.SetActive(false);
        Game.instance.input.SetInputState(InputHandler.InputState.Window);
    }

    void OnLanguageSelected(string langCode) {
        this.UpdateOptions();
        // Refreshes the row texts in the newly chosen language and puts the input state back to
        // UI_Overlay.
        Game.instance.input.SetInputState(InputHandler.InputState.UI_Overlay);
    }

    void OpenCredits() {
        // Credits run under the Window input state. CloseCredits, reached from closeButton or
        // UI_CLOSE, returns the state to UI_Overlay.
        Game.instance.input.SetInputState(InputHandler.InputState.Window);
        creditsPage.gameObject.SetActive(true);
    }

    void CloseCredits() {
        Game.instance.input.SetInputState(InputHandler.InputState.UI_Overlay);
        creditsPage.gameObject.SetActive(false);
    }
}
