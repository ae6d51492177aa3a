/*
 * Keeps an in-memory SaveObject that mirrors the live game data in Game.instance.gameData, and
 * writes it to disk through SaveUtil. Initialize subscribes to the game event stream, and each
 * handler copies one or more sections of game state into currentSaveObject and then calls Flush,
 * which writes only while IsDirty is set. LoadSavedGame works the other way: it reads the file and
 * pushes its values into the game through ReloadSave and UpdateGameState, and on failure it falls
 * back to Reset, which applies default values. On application pause a separate resume object is
 * filled and written to its own file. Initialize has to run before any automatic saving happens.
 */
using System;
using UniRx;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;


public class SaveManager : MonoBehaviour
{
	const string SAVE_FILE_NAME = "save.dat";
	const string RESUME_FILE_NAME = "resume.dat";

	/// <summary>
	/// Set true after a successful load or any Flush that writes. Cleared by Initialize and Reset.
	/// </summary>
	public bool IsSavedGame { get; private set; }
	/// <summary>
	/// Every Update* method sets this flag. Flush and Reset clear it.
	/// </summary>
	public bool IsDirty { get; private set; }

	/// <summary>
	/// The object that every event handler fills and Flush writes to the save file. LoadSavedGame
	/// replaces it with the loaded instance.
	/// </summary>
	SaveObject currentSaveObject = new SaveObject();
	/// <summary>
	/// Filled and written only in OnApplicationPause. Nothing in this class reads it back.
	/// </summary>
	SaveObject resumeSaveObject = new SaveObject();

	public void Initialize()
	{
		IsDirty = false;
		IsSavedGame = false;

		var gameStream = Game.gameStream;

		// Sleeping saves every section. Unlike most handlers below, this one is not gated on
		// GameStarted.
		gameStream
			.EventsOfType<PlayerEvent>()
			.Where(e => e.type == PlayerEvent.EventType.SLEPT)
			.Subscribe(e => 
			{
				UpdateSave(currentSaveObject);
				Flush();
			});

		gameStream
			.EventsOfType<QuestEvent>()
			.Where(e => Game.instance.gameData.system.GameStarted)
			.Where(e => e.type == QuestEvent.EventType.QUEST_COMPLETE)
			.Subscribe(e => 
			{
				UpdateSave(currentSaveObject);
				Flush();
			});

		gameStream
			.EventsOfType<SaveEvent>()
			.Where(e => Game.instance.gameData.system.GameStarted)
			.Where(e => e.type == SaveEvent.EventType.QUEST_STARTED || e.type == SaveEvent.EventType.QUEST_ABANDONED)
			.Subscribe(e => 
			{
				UpdateSave(currentSaveObject);
				Flush();
			});

		// Throttle waits until 0.5 s pass with no new matching event, then passes on only the last
		// one. For example, events at 0.0, 0.2 and 0.4 s give a single save at about 0.9 s. Only
		// the skill section is refreshed; the other sections keep what was last copied into the
		// object.
		gameStream
			.EventsOfType<SkillEvent>()
			.Where(e => Game.instance.gameData.system.GameStarted)
			.Where(e => e.type == SkillEvent.EventType.OBTAINED ||
						e.type == SkillEvent.EventType.UPGRADED ||
						e.type == SkillEvent.EventType.EQUIPPED ||
						e.type == SkillEvent.EventType.UNEQUIPPED)
			.Throttle(TimeSpan.FromSeconds(0.5))
			.Subscribe(e => 
			{
				UpdateSkillProgress(currentSaveObject);
				Flush();
			});

		gameStream
			.EventsOfType<EquipmentEvent>()
			.Where(e => Game.instance.gameData.system.GameStarted)
			.Where(e => e.type == EquipmentEvent.EventType.Upgraded ||
						e.type == EquipmentEvent.EventType.Obtained || 
						e.type == EquipmentEvent.EventType.Equipped || 
						e.type == EquipmentEvent.EventType.Unequipped)
			.Throttle(TimeSpan.FromSeconds(0.5))
			.Subscribe(e => 
			{
				UpdateEquipmentProgress(currentSaveObject);
				Flush();
			});

		gameStream
			.EventsOfType<SaveEvent>()
			.Where(e => Game.instance.gameData.system.GameStarted)
			.Where(e => e.type == SaveEvent.EventType.CAVE_COMPLETED ||
						e.type == SaveEvent.EventType.CHEST_COLLECTED || 
						e.type == SaveEvent.EventType.MONUMENT_VISITED)
			.Subscribe(e => 
			{
				UpdateMetaProgress(currentSaveObject);
				Flush();
			});

		// Gold, XP and level changes can come in bursts, so they are throttled the same way and
		// refresh only the player section.
		gameStream
			.EventsOfType<SaveEvent>()
			.Where(e => Game.instance.gameData.system.GameStarted)
			.Where(e => e.type == SaveEvent.EventType.LEVELED_UP ||
						e.type == SaveEvent.EventType.GOLD_CHANGED || 
						e.type == SaveEvent.EventType.EXP_CHANGED)
			.Throttle(TimeSpan.FromSeconds(0.5))
			.Subscribe(v => 
			{
				UpdatePlayerProgress(currentSaveObject);
				Flush();
			});

		// Not gated on GameStarted. The checkpoint is overwritten after UpdateSave because
		// UpdatePlayerProgress sets it from lastCheckpoint. Assigning the current position first
		// would be undone.
		gameStream
			.EventsOfType<SaveEvent>()
			.Where(e => e.type == SaveEvent.EventType.FORCE)
			.Subscribe(e => 
			{
				UpdateSave(currentSaveObject);
				currentSaveObject.checkpoint = Game.instance.gameData.player.worldmap.position.Value;
				Flush();
			});

		// Not gated on GameStarted. Refreshes only the equipment and quest sections, since the
		// reward changes both.
		gameStream
			.EventsOfType<SaveEvent>()
			.Where(e => e.type == SaveEvent.EventType.QUEST_ITEM_REWARDED)
			.Subscribe(e => 
			{
				UpdateEquipmentProgress(currentSaveObject);
				UpdateQuestProgress(currentSaveObject);
				Flush();
			});
	}
	
	/// <summary>
	/// Applies the in-memory object to game state without reading the disk.
	/// </summary>
	public void ReloadSave()
	{
		UpdateGameState(currentSaveObject);
	}

	public void LoadSavedGame()
	{
		// The success callback swaps in the loaded object and applies it. Any reported failure is
		// logged and ends in Reset, so the game always leaves this call with a consistent state.
		SaveUtil.Load(SAVE_FILE_NAME, 
			so =>
			{
				IsSavedGame = true;
				currentSaveObject = so;
				ReloadSave();
			}, 
			err =>
			{
				switch (err.type)
				{
					case SaveUtil.LoadError.ErrorType.NoFileFoundError:
						Debug.Log("Save File not found");
						break;
					case SaveUtil.LoadError.ErrorType.ValidationError:
						Debug.Log("Save File Validation Error - save file may have been tampered with");
						break;
				}
				Reset();
			});
	}

	/// <summary>
	/// SaveUtil.HasSaveFile performs a full load and hash check, so an unreadable or invalid file
	/// also counts as absent.
	/// </summary>
	public bool HasSavedGame()
	{
		return SaveUtil.HasSaveFile(SAVE_FILE_NAME);
	}

	public bool HasResumeFile()
	{
		return SaveUtil.HasSaveFile(RESUME_FILE_NAME);
	}

	// PRIVATE METHODS

	void UpdateSave(SaveObject so)
	{
		UpdatePlayerProgress(so);
		UpdateSkillProgress(so);
		UpdateEquipmentProgress(so);
		UpdateQuestProgress(so);
		UpdateMetaProgress(so);
		IsDirty = true;
	}

	void UpdatePlayerProgress(SaveObject so)
	{
		var data = Game.instance.gameData;

		so.level = data.player.progression.level.Value;
		so.xp = data.player.progression.xp.Value;
		so.health = data.player.combat.currentHealth.Value;
		so.mana = data.player.combat.currentMana.Value;
		so.defence = data.player.combat.currentDefence.Value;
		so.gold = data.player.currency.gold.Value;
		// The checkpoint is taken from lastCheckpoint, not the live position. UpdateGameState
		// later restores both from this one value.
		so.checkpoint = data.player.worldmap.lastCheckpoint.Value;

		IsDirty = true;
	}

	void UpdateSkillProgress(SaveObject so)
	{
		var data = Game.instance.gameData;

		so.skillsObtained = data.player.skills.obtained.Select(skill =>
			new SkillSaveObject()
			{
				id = skill.data.id,
				level = skill.level
			}).ToArray();

		// One entry per slot, with null for an empty slot, so the array index is the slot index
		// that UpdateGameState passes back to skillManager.Equip.
		so.skillsEquipped = data.player.skills.equipped.Select(skill => 
															{ return skill != null ? skill.data.id : null; }
															).ToArray();
		IsDirty = true;
	}

	void UpdateEquipmentProgress(SaveObject so)
	{
		var data = Game.instance.gameData;

		so.equipmentObtained = data.player.equipment.obtained.Values.Select(eq =>
			new EquipmentSaveObject()
			{
				id = eq.id,
				level = eq.level.Value
			}
		).ToArray();

		// One id per equipment part, with -1 for an empty part (see ResetSaveObject).
		// UpdateGameState uses the array index as the part type.
		so.equipmentEquipped = data.player.equipment.equipped.ToArray();

		IsDirty = true;
	}

	void UpdateQuestProgress(SaveObject so)
	{
		var data = Game.instance.gameData;

		// Only completed quests are kept, and only their ids. Quests in progress are covered by
		// the main and side fields below.
		so.questsCompleted = data.world.quests.Values
												.Where(quest => quest.isComplete)
												.Select(quest => new QuestSaveObject { id = quest.id })
												.ToArray();

		// null ids and -1 indexes mark "no current quest", which UpdateGameState recognises
		// through IsNullOrEmpty.
		so.mainQuestId = data.player.quest.currentMainQuest != null ? data.player.quest.currentMainQuest.id : null;
		so.mainQuestIndex = data.player.quest.currentMainQuest != null ? data.player.quest.currentMainQuest.index : -1;
		so.mainQuestSubIndex = data.player.quest.currentMainQuest != null ? data.player.quest.currentMainQuest.subIndex : -1;
		so.sideQuestId = data.player.quest.currentSideQuest != null ? data.player.quest.currentSideQuest.id : null;
		so.sideQuestIndex = data.player.quest.currentSideQuest != null ? data.player.quest.currentSideQuest.index : -1;
		so.sideQuestSubIndex = data.player.quest.currentSideQuest != null ? data.player.quest.currentSideQuest.subIndex : -1;

		IsDirty = true;
	}

	void UpdateMetaProgress(SaveObject so)
	{
		var data = Game.instance.gameData;

		so.chestsCollected = data.player.meta.chestsCollected.Select(chest => new ChestSaveObject()
		{
			id = chest.id,
			timestamp = SaveUtil.GetTimestamp(chest.timestamp)
		}).ToArray();
		// The Unlockables flags are stored as an int and cast back in UpdateGameState.
		so.unlocks = (int)data.player.meta.unlocks.Value;
		so.monumentsVisited = data.player.meta.monumentsVisited.Select(datum => new MetaSaveObject()
		{
			id = datum.id,
			timestamp = SaveUtil.GetTimestamp(datum.timestamp)
		}).ToArray();
		so.cavesCompleted = data.player.meta.cavesCompleted.Select(datum => new MetaSaveObject()
		{
			id = datum.id,
			timestamp = SaveUtil.GetTimestamp(datum.timestamp)
		}).ToArray();
		IsDirty = true;
	}

	/// <summary>
	/// Overwrites game state section by section: stats, equipment, skills, chests, quests, unlocks,
	/// caves, monuments. The skills patch at the end must come after unlocks are restored, because
	/// it checks IsUnlocked.
	/// </summary>
	void UpdateGameState(SaveObject so)
	{
		var data = Game.instance.gameData;

		data.player.worldmap.lastCheckpoint.Value = so.checkpoint;
		data.player.worldmap.position.Value = so.checkpoint;
		data.player.progression.level.Value = so.level;
		data.player.progression.xp.Value = so.xp;
		data.player.combat.currentHealth.Value = so.health;
		data.player.combat.currentMana.Value = so.mana;
		data.player.combat.currentDefence.Value = so.defence;
		data.player.currency.gold.Value = so.gold;


		// equipment

		// remove all equipment
		data.player.inventory.items.Clear();
		// Unequips part types 0, 1 and 2, cast from the loop byte. This matches the three entries
		// of equipmentEquipped.
		for (byte i = 0; i < 3; i++)
		{
			Game.instance.equipmentManager.UnEquip((EquipData.PartType)i);
		}
		
		data.player.equipment.obtained.Clear();
		// Obtained equipment must be rebuilt before equipping, since Equip receives only an id.
		foreach (var eq in so.equipmentObtained)
		{
			var equipment = new Equipment(eq.id, eq.level);
			data.player.equipment.obtained.Add(eq.id, equipment);
		}

		// Index i is cast to the part type, so the order of the saved array matters.
		for (int i = 0; i < so.equipmentEquipped.Length; i++)
		{
			var equipmentId = so.equipmentEquipped[i];
			if (equipmentId != -1)
			{
				Game.instance.equipmentManager.Equip(equipmentId, (EquipData.PartType)i);
			}
		}


		// skills

		// remove all skills
		Game.instance.skillManager.ResetSkills();

		data.player.skills.obtained.Clear();
		// Clears all four slots, matching the four-entry skillsEquipped array made by
		// ResetSaveObject.
		for (var i = 0; i < 4; i++)
		{
			data.player.skills.equipped[i] = null;
		}

		for (int i = 0; i < so.skillsObtained.Length; i++)
		{
			var so_skill = so.skillsObtained[i];
			// The saved level is written onto the instance that skillManager returns for this id.
			var skill = Game.instance.skillManager.GetSkill(so_skill.id);
			skill.level = so_skill.level;
			data.player.skills.obtained.Add(skill);
		}

		for (int i = 0; i < so.skillsEquipped.Length; i++)
		{
			var skillId = so.skillsEquipped[i];
			if (!String.IsNullOrEmpty(skillId))
			{
				Game.instance.skillManager.Equip(Game.instance.skillManager.GetSkill(skillId), i);
			}
		}


		// chests
		data.player.meta.chestsCollected.Clear();
		foreach (var so_chest in so.chestsCollected)
		{
			var chest = new CollectionData()
			{
				id = so_chest.id,
				timestamp = SaveUtil.GetDateTime(so_chest.timestamp)
			};
			data.player.meta.chestsCollected.Add(chest);
		}


		// quests 
		Game.instance.questManager.Reset();

		data.player.quest.isOnSideQuest.Value = false;

		foreach (var so_quest in so.questsCompleted)
		{
			Quest quest;
			// Completed ids that no longer exist in world quests are skipped.
			if (data.world.quests.TryGetValue(so_quest.id, out quest))
			{
				quest.SetIsComplete(true);
			}
		}

		// The saved index and subIndex are applied to the quest before it becomes current. An
		// empty id clears the side quest and its flag.
		if (!String.IsNullOrEmpty(so.sideQuestId))
		{
			var sideQuest = Game.instance.questManager.GetQuest(so.sideQuestId);
			sideQuest.SetIndex(so.sideQuestIndex, so.sideQuestSubIndex);
			data.player.quest.currentSideQuest = sideQuest;
			data.player.quest.isOnSideQuest.Value = true;
		}
		else
		{
			data.player.quest.currentSideQuest = null;
			data.player.quest.isOnSideQuest.Value = false;
		}

		if (!String.IsNullOrEmpty(so.mainQuestId))
		{
			var mainQuest = Game.instance.questManager.GetQuest(so.mainQuestId);
			mainQuest.SetIndex(so.mainQuestIndex, so.mainQuestSubIndex);
			data.player.quest.currentMainQuest = mainQuest;
		}
		else
		{
			data.player.quest.currentMainQuest = null;
		}

		// The value passes through None, then takes the saved flags cast back from the int that
		// UpdateMetaProgress stored.
		data.player.meta.unlocks.Value = Unlockables.None; // reset
		data.player.meta.unlocks.Value = (Unlockables)so.unlocks;

		data.player.meta.cavesCompleted.Clear();
		foreach (var datum in so.cavesCompleted)
		{
			data.player.meta.cavesCompleted.Add(new CollectionData()
			{
				id = datum.id,
				timestamp = SaveUtil.GetDateTime(datum.timestamp)
			});
		}

		data.player.meta.monumentsVisited.Clear();
		foreach (var datum in so.monumentsVisited)
		{
			data.player.meta.monumentsVisited.Add(new CollectionData()
			{
				id = datum.id,
				timestamp = SaveUtil.GetDateTime(datum.timestamp)
			});
		}

		// patches
		// if the game does not have skill unlocked, make sure that no skills are equipped
		if (!Game.instance.IsUnlocked(Unlockables.Skills))
		{
			for (int i = 0; i < so.skillsEquipped.Length; i++)
			{
				var skillId = so.skillsEquipped[i];
				if (!String.IsNullOrEmpty(skillId))
				{
					Game.instance.skillManager.Unequip(Game.instance.skillManager.GetSkill(skillId));
					so.skillsEquipped[i] = String.Empty;
				}
			}

			if (so.skillsObtained.Length > 0)
			{
				// if skills are obtained without being unlocked, refund player
				for (int i = 0; i < so.skillsObtained.Length; i++)
				{
					var so_skill = so.skillsObtained[i];
					var skill = Game.instance.skillManager.GetSkill(so_skill.id);
					skill.level = so_skill.level;
					var refund = 0;
					// Refunds by walking down each level. For example, a skill saved at level 2
					// drops to 1 and adds the upgrade cost at level 1, then drops to 0 and adds
					// the cost at level 0.
					while (skill.level > 0)
					{
						skill.level--;
						refund += Game.instance.skillManager.GetSkillUpgradeCost(skill);
					}
					data.player.currency.gold.Value += refund;
					data.player.skills.obtained.Remove(skill);
				}
				so.skillsObtained = new SkillSaveObject[0];
				// Keeps the object's gold in step with the refunded amount just added to game
				// state.
				so.gold = data.player.currency.gold.Value;
			}
		}
	}

	/// <summary>
	/// Writes only when an Update* method has run since the last write.
	/// </summary>
	void Flush()
	{
		if (IsDirty)
		{
			SaveUtil.Save(SAVE_FILE_NAME, currentSaveObject);
			IsDirty = false;
			IsSavedGame = true;
		}
	}

	/// <summary>
	/// Unity calls this with pause true when the app is paused. UpdateSave also sets IsDirty, so
	/// the next Flush writes the main file as well.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			UpdateSave(resumeSaveObject);
			SaveUtil.Save(RESUME_FILE_NAME, resumeSaveObject);
		}
		else
		{

		}
	}

	public void Reset()
	{
		// The defaults are applied to the game through ReloadSave. The flags are cleared
		// afterwards so the default state is not treated as a saved game.
		ResetSaveObject(currentSaveObject);
		ReloadSave();
		IsDirty = false;
		IsSavedGame = false;
	}

	void ResetSaveObject(SaveObject saveObject)
	{
		var gameValues = Game.instance.staticGameData.values;

		saveObject.level = 1;
		saveObject.xp = 0;
		saveObject.health = gameValues.playerStats.baseHealth;
		saveObject.mana = gameValues.playerStats.baseMana;
		saveObject.defence = 0;
		saveObject.gold = gameValues.playerStats.startingGold;
		saveObject.checkpoint = new Vector3(0,0,0);
		saveObject.equipmentObtained = new EquipmentSaveObject[0];
		// Three -1 entries mean no part is equipped.
		saveObject.equipmentEquipped = new[] { -1, -1, -1 };
		saveObject.skillsObtained = new SkillSaveObject[0];
		// Four null entries mean no skill slot is filled.
		saveObject.skillsEquipped = new String[4];
		saveObject.chestsCollected = new ChestSaveObject[0];
		saveObject.questsCompleted = new QuestSaveObject[0];

		// A new game starts on this main quest at step 0, with no sub-step.
		saveObject.mainQuestId = "MainQuest_001_PC";
		saveObject.mainQuestIndex = 0;
		saveObject.mainQuestSubIndex = -1;

		saveObject.sideQuestId = null;
		saveObject.sideQuestIndex = -1;
		saveObject.sideQuestSubIndex = -1;

		saveObject.unlocks = 0;

		saveObject.monumentsVisited = new MetaSaveObject[0];
		saveObject.cavesCompleted = new MetaSaveObject[0];
	}
}
