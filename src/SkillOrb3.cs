/*
 * Shows one skill's icon and rage cost. The icon turns grey whenever the player's currentMana is
 * below that cost, and a selection ring shows on request.
 */
using System;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class SkillOrb3 : MonoBehaviour
{
    [SerializeField] SpriteRenderer skillSprite;
    [SerializeField] SpriteRenderer ringSprite;
    [SerializeField] TextMeshPro costText;

    Skill skill;

    Color enabledColor = Color.white;
    Color disabledColor = new Color(0.4f, 0.4f, 0.4f, 1);

    void Start()
    {
        // Re-tints on every mana change. This is skipped while no skill is assigned, because
        // HasEnoughResource reads skill.data.
        Game.instance.gameData.player.combat.currentMana.Subscribe(v => {
            if (this.skill != null) {
                this.skillSprite.color = HasEnoughResource() ? enabledColor : disabledColor;
            }
        }).AddTo(this);
    }

    public void SetSkill(Skill skill) {
        this.skill = skill;

        // A null skill hides the orb, and SetSelected then keeps the ring off.
        if (skill == null) {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        skillSprite.sprite = Game.instance.skillManager.GetSkillIcon(skill.data.iconId);
        skillSprite.color = HasEnoughResource() ? enabledColor : disabledColor;
        costText.text = skill.data.rageCost.ToString();
    }

    public void SetSelected(bool selected) {
        this.ringSprite.gameObject.SetActive(skill != null && selected);
    }

    bool HasEnoughResource() {
        // For example, mana 3 against cost 5 gives false, so the icon takes the 0.4 grey.
        return Game.instance.gameData.player.combat.currentMana.Value >= skill.data.rageCost;
    }

    
}
