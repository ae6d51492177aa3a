using UnityEngine;

/// <summary>
/// Equips the player's obtained equipment into the three part slots (-1 for an empty slot).
/// </summary>
public class EquipmentManager : MonoBehaviour
{
	/// <summary>
	/// Equipment has no table of its own here: what the player holds comes from the save.
	/// </summary>
	public void LoadData ()
	{
	}

	public void Initialize ()
	{
		for (int i = 0; i < Game.instance.gameData.player.equipment.equipped.Length; i++)
		{
			UnEquip ((EquipData.PartType)i);
		}
	}

	public void Equip (int id, EquipData.PartType part)
	{
		Game.instance.gameData.player.equipment.equipped [(int)part] = id;
		Game.gameStream.Publish (new EquipmentEvent () { type = EquipmentEvent.EventType.Equipped });
	}

	public void UnEquip (EquipData.PartType part)
	{
		Game.instance.gameData.player.equipment.equipped [(int)part] = -1;
		Game.gameStream.Publish (new EquipmentEvent () { type = EquipmentEvent.EventType.Unequipped });
	}
}
