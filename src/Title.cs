/*
 * Runs the title menu: New Game, Continue when a save exists, and Settings, laid out in a
 * horizontal group with dividers between the entries. Start builds the entry list and hooks
 * pointer, controller and PlayerAction input to the shared selectionIndex, and UpdateSelection
 * redraws the highlight. Select either opens the settings panel or prepares the save manager and
 * calls StartGame. StartGame sets started, changes scene and disposes the pointer subscriptions.
 * Menu navigation is ignored while the settings or language panel is active, and UI_CLOSE hides
 * the language panel.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class Title : MonoBehaviour
{
    [SerializeField]
    Image title;
    [SerializeField]
    GameObject HGroup;
    [SerializeField]
    GameObject HGroupDividerPrefab;
    [SerializeField]
    TextMeshProUGUI newGameText;
    [SerializeField]
    TextMeshProUGUI continueGameText;
    [SerializeField]
    TextMeshProUGUI buyNowText;
    [SerializeField]
    TextMeshProUGUI settingsText;
    [SerializeField]
    TextMeshProUGUI copyright;
    [SerializeField]
    TextMeshProUGUI copyrightNorreLor;
    [SerializeField]
    LanguageSelectButton selectLanguageButton;
    [SerializeField]
    LanguageSelectPanel languageSelectPanel;
    [SerializeField]
    SettingsPanel settingsPanel;

    bool started = false;
    int selectionIndex = -1;
    IList<TextMeshProUGUI> texts = new List<TextMeshProUGUI>();
    UniRx.CompositeDisposable subs = new UniRx.CompositeDisposable();

    private void Awake()
    {
        title.sprite = LocalizationManager.instance.GetTitleSprite(LocalizationManager.instance.currentLanguage);
    }

    // Use this for initialization
    void Start()
    {
        Game.instance.input.SetInputState(InputHandler.InputState.Window);
        Game.instance.EnableCursor();

        texts.Add(newGameText);
        buyNowText.gameObject.SetActive(false);
        texts.Add(continueGameText);
        texts.Add(settingsText);
        // Without a save the Continue entry leaves the list, so the indices shift: Settings moves
        // from 2 to 1.
        if (!Game.instance.saveManager.HasSavedGame())
        {
            texts.Remove(continueGameText);
            continueGameText.gameObject.SetActive(false);
        }
        for (int i = 0; i < texts.Count; i++)
        {
            var txt = texts[i];
            txt.OnPointerEnterAsObservable()
                .SubscribeWithState(i, (e, idx) =>
                {
                    UpdateSelection(idx);
                })
                .AddTo(subs);
            txt.OnPointerExitAsObservable()
                .SubscribeWithState(i, (e, idx) =>
                {
                    // Clearing selectionIndex first means UpdateSelection sees no change, so
                    // leaving an entry removes every highlight without a sound.
                    selectionIndex = -1;
                    UpdateSelection(selectionIndex);
                })
                .AddTo(subs);
            txt.OnPointerDownAsObservable()
                .SubscribeWithState2(i, txt, (e, idx, txt) =>
               {
                   // Pressing shrinks the entry. The first release after it restores the size and
                   // confirms, unless the game has already started.
                   txt.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
                   txt.OnPointerUpAsObservable().Where(_ => !started).Take(1).Subscribe((e2) =>
                   {
                       txt.transform.localScale = Vector3.one;
                       Select();
                   });
               })
               .AddTo(subs);

        }

        // A divider goes just before each entry but the first, at that entry's sibling index. With
        // three entries this makes two dividers.
        for (int i = texts.Count - 1; i > 0; i--)
        {
            // Instantiate adds the divider as the last child, and SetSiblingIndex moves it into
            // the entry's slot, which pushes the entry one place right. Entries at 0, 1 and 2 end
            // up as entry, divider, entry, divider, entry.
            var siblingIndex = texts[i].transform.GetSiblingIndex();
            var divider = GameObject.Instantiate(HGroupDividerPrefab, HGroup.transform);
            divider.transform.SetSiblingIndex(siblingIndex);
        }

        Game.instance.input.HasController.Subscribe(v =>
        {
            if (v)
            {
                // With a controller the first entry is preselected, or index 1, which is Continue,
                // when a save exists.
                selectionIndex = 0;
                if (Game.instance.saveManager.HasSavedGame())
                {
                    selectionIndex = 1;
                }
                UpdateSelection(selectionIndex);
            }
        }).AddTo(this);

        Game.gameStream.EventsOfType<PlayerAction>()
            .Where(a => !settingsPanel.gameObject.activeInHierarchy && !languageSelectPanel.gameObject.activeInHierarchy).Subscribe(a =>
        {
            var nextIndex = -1;
            switch (a.type)
            {
                case PlayerAction.ActionType.UI_LEFT:
                    nextIndex = selectionIndex - 1;
                    if (nextIndex >= 0)
                    {
                        UpdateSelection(nextIndex);
                    }
                    break;
                case PlayerAction.ActionType.UI_RIGHT:
                    nextIndex = selectionIndex + 1;
                    if (nextIndex < texts.Count)
                    {
                        UpdateSelection(nextIndex);
                    }
                    break;
                case PlayerAction.ActionType.UI_NEXT:
                    Select();
                    break;
                default:
                    break;
            }
        }).AddTo(this);

        // This listener does not use the navigation filter, so UI_CLOSE closes the open language
        // panel and returns input to the overlay state.
        Game.gameStream.EventsOfType<PlayerAction>().Where(a => a.type == PlayerAction.ActionType.UI_CLOSE && languageSelectPanel.gameObject.activeInHierarchy).Subscribe(a =>
        {
            languageSelectPanel.gameObject.SetActive(false);
            Game.instance.input.SetInputState(InputHandler.InputState.UI_Overlay);
            Game.instance.audioManager.PlayButtonPress(false);
        }).AddTo(this);

        UpdateSelection(selectionIndex);
        Game.instance.audioManager.PlayMusic(SoundEffect.OverworldMusic);

        // language and copyright
        copyright.gameObject.SetActive(false);
        copyrightNorreLor.gameObject.SetActive(true);
        selectLanguageButton.gameObject.SetActive(false);
        // Language choices arrive through this callback. Both panels start hidden.
        languageSelectPanel.OnLanguageSelected += OnLanguageSelected;
        settingsPanel.Hide();
        languageSelectPanel.gameObject.SetActive(false);
    }

    private void UpdateSelection(int index)
    {
        if (selectionIndex != index)
        {
            selectionIndex = index;
            Game.instance.audioManager.PlayButtonSelect();
        }

        for (int i = 0; i < texts.Count; i++)
        {
            texts[i].color = Game.instance.staticGameData.values.typography.lightBrownTextColor;

            if (i == selectionIndex)
            {
                texts[i].color = Game.instance.staticGameData.values.typography.goldTextColor;
                // Each call restarts 0.2-second scale tweens: the selected entry grows to 1.25 and
                // the rest return to 1.
                texts[i].transform.DOScale(1.25f, 0.2f).SetEase(Ease.OutExpo);
            }
            else
            {
                texts[i].transform.DOScale(1f, 0.2f).SetEase(Ease.Linear);
            }
        }
    }

    private void Select()
    {
        if (started)
        {
            return;
        }
        if (selectionIndex < 0)
        {
            return;
        }
        if (texts[selectionIndex] == newGameText)
        {
            // New Game resets the save state and Continue loads it. StartGame then picks the scene
            // from IsSavedGame.
            Game.instance.saveManager.Reset();
            StartGame();
        }
        else if (texts[selectionIndex] == buyNowText)
        {
            Application.OpenURL(GardaroConstants.SteamStoreURL);
        }
        else if (texts[selectionIndex] == continueGameText)
        {
            Game.instance.saveManager.LoadSavedGame();
            StartGame();
        }
        else if (texts[selectionIndex] == settingsText)
        {
            // Settings only opens the panel and leaves started false, so the menu stays usable
            // afterwards.
            settingsPanel.Show();
            Game.instance.audioManager.PlayButtonPress(false);

        }
    }

    /// <summary>
    /// Public so the title animation can call it too. Input is set to None during the scene change.
    /// Disposing subs removes the pointer handlers, while the PlayerAction and controller listeners
    /// stay tied to the component.
    /// </summary>
    public void StartGame()
    {
        started = true;
        Game.instance.DisableCursor();
        Game.instance.audioManager.StopMusic(0f);

        Game.instance.audioManager.PlayEffect("sfx_start_game");
        if (Game.instance.saveManager.IsSavedGame)
        {
            // A saved game goes straight to the world map; otherwise the intro cutscene plays
            // first.
            Game.instance.sceneManager.ChangeScene("MainWorldMap", Color.white, null, null);
        }
        else
        {
            Game.instance.sceneManager.ChangeScene("Cutscene_Intro", Color.white, null, null);
        }
        Game.instance.input.SetInputState(InputHandler.InputState.None);

        // cleanup
        subs.Dispose();
    }

    public void OnTitleAppeared() {}

    void OnSelectLanguage(LanguageSelectButton btn)
    {
        languageSelectPanel.ShowCloseButton(true);
        languageSelectPanel.gameObject.SetActive(true);
        Game.instance.audioManager.PlayButtonPress(false);
    }

    void OnLanguageSelected(string languageCode)
    {
        Game.instance.audioManager.PlayButtonPress(true);
        languageSelectPanel.gameObject.SetActive(false);
        // Applies the chosen code, then refreshes the flag button and the title image for that
        // language.
        LocalizationManager.instance.SetLanguage(languageCode);
        selectLanguageButton.SetCountrySprite(LocalizationManager.instance.currentLanguageGlyph);
        title.sprite = LocalizationManager.instance.GetTitleSprite(languageCode);
    }
}
