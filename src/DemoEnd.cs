/*
 * Runs the end-of-demo menu, which has a store entry and a return-to-title entry. Start wires
 * pointer, controller and PlayerAction input to the shared selectionIndex. UpdateSelection redraws
 * the highlight, and Select carries out the highlighted choice. The started flag is set only when
 * returning to the title, and it makes every later confirmation do nothing.
 */
using System;
using System.Collections.Generic;
using System.Security.Policy;
using DG.Tweening;
using DG.Tweening.Core;
using Steamworks;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class DemoEnd : MonoBehaviour
{
    [SerializeField]
    Image title;
    [SerializeField]
    TextMeshProUGUI buyNowText;
    [SerializeField]
    TextMeshProUGUI returnToTitleText;

    bool started = false;
    int selectionIndex = -1;
    IList<TextMeshProUGUI> texts = new List<TextMeshProUGUI>();
    UniRx.CompositeDisposable subs = new UniRx.CompositeDisposable();

    private void Awake()
    {
        title.sprite = LocalizationManager.instance.GetTitleSprite(LocalizationManager.instance.currentLanguage);
    }

    // Start is called before the first frame update
    void Start()
    {
        Game.instance.input.SetInputState(InputHandler.InputState.Window);
        Game.instance.EnableCursor();

        // List order fixes the indices used everywhere below: 0 is the store entry and 1 is return
        // to title.
        texts.Add(buyNowText);
        texts.Add(returnToTitleText);

        for (int i = 0; i < texts.Count; i++)
        {
            var txt = texts[i];
            // The loop index goes in as subscription state rather than being captured, because a
            // C# for-loop variable is shared by all closures and would be read at its final value.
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
                    // leaving an entry removes every highlight without the select sound.
                    selectionIndex = -1;
                    UpdateSelection(selectionIndex);
                })
                .AddTo(subs);
            txt.OnPointerDownAsObservable()
                .SubscribeWithState2(i, txt, (e, idx, txt) =>
                {
                    // Pressing shrinks the entry. The first release after it restores the size and
                    // confirms, and that release is ignored once started is set.
                    txt.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
                    txt.OnPointerUpAsObservable().Where(_ => !started).Take(1).Subscribe((e2) =>
                    {
                        txt.transform.localScale = Vector3.one;
                        Select();
                    });
                })
                .AddTo(subs);
        }

        Game.instance.input.HasController.Subscribe(v =>
        {
            if (v)
            {
                // With a controller present an entry is preselected: 0, or 1 when a saved game
                // exists.
                selectionIndex = 0;
                if (Game.instance.saveManager.HasSavedGame())
                {
                    selectionIndex = 1;
                }
                UpdateSelection(selectionIndex);
            }
        }).AddTo(this);

        Game.gameStream.EventsOfType<PlayerAction>().Subscribe(a =>
        {
            var nextIndex = -1;
            switch (a.type)
            {
                case PlayerAction.ActionType.UI_UP:
                    // Bounds checks keep the index inside the list. From no selection (-1), UI_UP
                    // gives -2 and is ignored, while UI_DOWN gives 0 and highlights the store
                    // entry.
                    nextIndex = selectionIndex - 1;
                    if (nextIndex >= 0)
                    {
                        UpdateSelection(nextIndex);
                    }
                    break;
                case PlayerAction.ActionType.UI_DOWN:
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

        // selectionIndex is -1 here unless a controller already set it; at -1 every entry is drawn
        // unselected and no sound plays.
        UpdateSelection(selectionIndex);
        Game.instance.audioManager.PlayMusic(SoundEffect.VictoryMusic);
    }

    private void UpdateSelection(int index)
    {
        // The select sound plays only when the index actually changes; the colors and tweens below
        // are redrawn on every call.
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
                // Each call restarts 0.2-second scale tweens on all entries: the selected one
                // grows to 1.25 and the rest return to 1.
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
        // An index of -1 means nothing is highlighted, so there is nothing to confirm.
        if (selectionIndex < 0)
        {
            return;
        }
        if (texts[selectionIndex] == buyNowText)
        {
            // Opens the Steam overlay on the store page with the item added to the cart. started
            // stays false, so this entry can be chosen again.
            SteamFriends.ActivateGameOverlayToStore((AppId_t)GardaroConstants.SteamAppId, EOverlayToStoreFlag.k_EOverlayToStoreFlag_AddToCartAndShow);
        }
        else if (texts[selectionIndex] == returnToTitleText)
        {
            // Setting started first blocks further confirmations. LateReset runs from the
            // scene-change progress callback once progress reaches 0.9.
            started = true;
            Game.instance.Reset();
            Game.instance.sceneManager.ChangeScene("Title", null, (f) =>
            {
                if (f >= 0.9f)
                {
                    Game.instance.LateReset();
                }
            });
        }
    }

    public void OnTitleAppeared() {}
}
