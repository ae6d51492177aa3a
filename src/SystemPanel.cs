/*
 * Runs a vertical system menu. PlayerAction events from Game.gameStream move vIndex over the text
 * children of optionsContainer, and Enter runs the selected row's action. Pointer hover and click
 * drive the same index and republish Enter. Every stream handler acts only while this object is
 * active in the hierarchy. The rows edit the shared SystemSettings, save and apply it, return to
 * the title scene, or quit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

public class SystemPanel : MonoBehaviour
{
    SystemSettings settings;

    [SerializeField] GameObject optionsContainer;

    /// <summary>
    /// Rows in hierarchy order. The Enter switch binds actions by position, and UpdateOptions
    /// writes rows 0 and 1.
    /// </summary>
    List<TextMeshProUGUI> options;

    /// <summary>
    /// Selected row, held between 0 and options.Count - 1 by the up and down handlers.
    /// </summary>
    int vIndex;
    
    void Awake() {
        this.settings = Game.instance.settings;
        this.options = new List<TextMeshProUGUI>(this.optionsContainer.GetComponentsInChildren<TextMeshProUGUI>());
    }

    void Start()
    {
        
        Game.gameStream.EventsOfType <PlayerAction>()
          .Where(a => a.type == PlayerAction.ActionType.UI_SYSTEM_UP && gameObject.activeInHierarchy)
          .Subscribe(a => {
              if (this.vIndex > 0) {
                  this.vIndex--;
                  Game.instance.audioManager.PlayEffect(SoundEffect.ButtonSelect);
              }
              // Restyles even when vIndex is already at the top, but the select sound plays only
              // on a real move.
              this.UpdateMenu();
          })
          .AddTo(this);

        Game.gameStream.EventsOfType<PlayerAction>()
          .Where(a => a.type == PlayerAction.ActionType.UI_SYSTEM_DOWN && gameObject.activeInHierarchy)
          .Subscribe(a => {
              if (this.vIndex < this.options.Count - 1) {
                  this.vIndex++;
                  Game.instance.audioManager.PlayEffect(SoundEffect.ButtonSelect);
              }
              this.UpdateMenu();
          })
          .AddTo(this);

        Game.gameStream.EventsOfType<PlayerAction>()
       .Where(a => a.type == PlayerAction.ActionType.UI_SYSTEM_ENTER && gameObject.activeInHierarchy)
       .Subscribe(a => {
           Game.instance.audioManager.PlayButtonPress(false);
           
           // Row 0 flips fullscreen, row 1 cycles resolution, row 2 saves and applies, row 3
           // returns to the title, and row 4 quits.
           switch (this.vIndex) {
               case 0:
                   this.settings.IsFullScreen = !this.settings.IsFullScreen;
                   this.UpdateOptions();
                   break;
               case 1:
                   // Steps to the supported resolution after the first one matching the current
                   // width and height, wrapping at the end. With three entries and a match at
                   // index 2, (2 + 1) % 3 = 0. No match leaves -1, which becomes 0.
                   int index = -1;

                   for (int i = 0; i < Screen.resolutions.Length;i++) {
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
                   this.UpdateOptions();
                   this.settings.SaveSettings();
                   this.settings.ApplySettings();
                   break;
               case 3:
                   // Publishes a pause action first, then resets the game state and loads Title.
                   // LateReset is called from the progress callback once the reported progress
                   // reaches 0.9.
                   Game.gameStream.Publish(new PlayerAction() { type = PlayerAction.ActionType.UI_SYSTEM_PAUSE});
                   Game.instance.Reset();
                   Game.instance.sceneManager.ChangeScene("Title", null, (f) => { if (f >= 0.9f) Game.instance.LateReset(); });
                   break;
               case 4:
                   Application.Quit();
                   break;
               

           }
       })
       .AddTo(this);

        int count = this.options.Count;
        for (int i = 0; i < count; i++) {
            TextMeshProUGUI option = options[i];

            option.OnPointerExitAsObservable()
                  .Subscribe(e => {
                      this.ResetSelection();
                  });

            // Hovering moves vIndex to this row, found by IndexOf on the captured row, and
            // highlights it.
            option.OnPointerEnterAsObservable()
                  .Subscribe(e => {
                      this.ResetSelection();
                      this.vIndex = this.options.IndexOf(option);
                      this.HighlightSelection();
                
                      Game.instance.audioManager.PlayEffect(SoundEffect.ButtonSelect);
                  });

            // A click becomes an Enter action on the stream, so it runs the same switch as
            // controller input.
            option.OnPointerClickAsObservable()
                  .Subscribe(e => {
                      this.vIndex = this.options.IndexOf(option);
                      Game.gameStream.Publish(new PlayerAction() { type = PlayerAction.ActionType.UI_SYSTEM_ENTER });
                  });
        }


        // With a controller attached, the first row starts highlighted. Otherwise only the row
        // texts are filled in.
        if (Game.instance.input.HasController.Value) {
            UpdateMenu();
        } else {
            this.UpdateOptions();
        }

    }

    /// <summary>
    /// Clears all row styles, highlights vIndex, then refreshes the texts.
    /// </summary>
    void UpdateMenu() {
        this.ResetSelection();
        this.HighlightSelection();
        this.UpdateOptions();
    }

    void ResetSelection() {
        int count = this.options.Count;
        for (int i = 0; i < count; i++) {
            this.options[i].color = Color.white;
            this.options[i].fontSize = 60;
        }
    }

    /// <summary>
    /// Gold at size 70 marks the selected row, against the white size 60 that ResetSelection gives
    /// the rest.
    /// </summary>
    void HighlightSelection() {
        this.options[this.vIndex].color = Game.instance.staticGameData.values.typography.goldTextColor;
        this.options[this.vIndex].fontSize = 70;
    }

    /// <summary>
    /// Row 0 shows the localized fullscreen or windowed string, and row 1 shows the resolution,
    /// such as 1280 x 720.
    /// </summary>
    void UpdateOptions() {
        this.options[0].text = this.settings.IsFullScreen ? LocalizationManager.instance.GetString(StringKey.SYS_FULLSCREEN) : LocalizationManager.instance.GetString(StringKey.SYS_WINDOWED);
        this.options[1].text = $"{this.settings.Resolution.width} x {this.settings.Resolution.height}";

    }

    /// <summary>
    /// Only redraws the menu; it neither activates the object nor changes the input state.
    /// </summary>
    public void Show() {
        UpdateMenu();
    }

    public void Hide() {
        
    }
}
