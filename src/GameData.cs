/*
 * Serializable data model for the game's runtime state. GameData groups the player, world, AI and
 * system sections, and PlayerData nests progression, currency, combat, inventory, map, skills,
 * quests, equipment, meta and statistics. Most values are UniRx reactive properties or
 * collections, so subscribers are told of each change instead of polling. PlayerData and EnemyData
 * both use CombatData, which feeds the combat formulas.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UniRx;

[Serializable]
public class GameData
{
	public PlayerData player;
	public WorldData world;
	public AIData ai;
	public SystemData system;
}
[Serializable]
public class ProgressionData
{
	public IntReactiveProperty level;
	public IntReactiveProperty xp;
}
[Serializable]
public class CurrencyData
{
	public IntReactiveProperty gold;
	public IntReactiveProperty gem;

}
[Serializable]
public class CombatData
{
	/// <summary>
	/// IntStat arguments are the starting value, then the lower and upper bound.
	/// </summary>
	public IntStat defence = new IntStat (0, 0, int.MaxValue);
	/// <summary>
	/// Per the argument order above, hit points, attack and magic have a lower bound of 1 and
	/// defence a lower bound of 0.
	/// </summary>
	public IntStat hp = new IntStat (0, 1, int.MaxValue);
	public IntStat attack = new IntStat (0, 1, int.MaxValue);
	public IntStat magic = new IntStat (0, 1, int.MaxValue);

	/// <summary>
	/// Resistances are bounded to -100..100, and Formula.GetDamageResist turns that range into
	/// damage factors from 2 down to 0.
	/// </summary>
	public IntStat physicalResistance = new IntStat (0, -100, 100);
	public IntStat magicalResistance = new IntStat (0, -100, 100); 
	/// <summary>
	/// Formula.GetDamageBuff turns buffs of -100..1000 into damage factors of 0 to 11.
	/// </summary>
	public IntStat physicalBuff = new IntStat (0, -100, 1000);
	public IntStat magicalBuff = new IntStat (0, -100, 1000);
	/// <summary>
	/// Formula.GetAttackSpeedMultiplier adds this as a percentage to baseAttackSpeed, so -100
	/// cancels a base of 100.
	/// </summary>
	public IntStat increasedAttackSpeed = new IntStat (0, -100, 600);

	public IntReactiveProperty currentHealth;
	public IntReactiveProperty currentDefence;
	public FloatReactiveProperty baseAttackSpeed;
	public FloatReactiveProperty baseAttackTime;
	public IntReactiveProperty currentMana;
	public IntReactiveProperty maxMana;
	public FloatReactiveProperty defenceRegenTime;
	public FloatReactiveProperty defenceRegenDelay;
	public BoolReactiveProperty isInCombat;
}

[Serializable]
public class InventoryItemData
{
	public enum Category
	{
		Equipment,
		Collectible,
		Skill,
		Max
	}

	/// <summary>
	/// Category, typeId and id are readonly and set once by the constructor. Only amount can
	/// change, and because it is a reactive property it notifies subscribers.
	/// </summary>
	public readonly Category category;
	public readonly int typeId;
	public readonly string id;
	public IntReactiveProperty amount; 

	/// <summary>
	/// id is optional and stays null when omitted.
	/// </summary>
	public InventoryItemData (Category category, int typeId, int amount, string id = null)
	{
		this.category = category;
		this.typeId = typeId;
		this.id = id;

		this.amount = new IntReactiveProperty (amount);
	}
}

[Serializable]
public class InventoryData
{
	/// <summary>
	/// Items live in one ReactiveCollection, so adds and removes notify subscribers.
	/// </summary>
	public ReactiveCollection<InventoryItemData> items = new ReactiveCollection<InventoryItemData> (new List<InventoryItemData> ());
}

[Serializable]
public class PlayerWorldMapData
{
	/// <summary>
	/// The bounds span float.MinValue..float.MaxValue, so these FloatStats are in effect unclamped.
	/// maxMoveSpeed starts at 2.1 and size at 0.25.
	/// </summary>
	public FloatStat maxMoveSpeed = new FloatStat (2.1f, float.MinValue, float.MaxValue);
	public FloatStat currentMoveSpeed = new FloatStat (0, float.MinValue, float.MaxValue);
	public FloatStat size = new FloatStat (0.25f, float.MinValue, float.MaxValue);
	public Vector3ReactiveProperty lastCheckpoint;
	public Vector3ReactiveProperty lastPosition;
	public Vector3ReactiveProperty position;
	public Vector3ReactiveProperty facing;
	public FloatReactiveProperty acceleration;
	public FloatReactiveProperty deceleration;
	[HideInInspector]
	public IntReactiveProperty pathIndex;
	public ReactiveCollection<Vector3> path = new ReactiveCollection<Vector3> (new List<Vector3>());
	public BoolReactiveProperty isMoving;
	public BoolReactiveProperty isTakingOff;
	public BoolReactiveProperty isLanding;
	public BoolReactiveProperty isFlying;


}
[Serializable]
public class SkillData
{
	public ReactiveCollection<Skill> obtained = new ReactiveCollection<Skill> (new List<Skill>());
	/// <summary>
	/// The collection is built from a four-element array, so it starts with four null entries
	/// rather than empty.
	/// </summary>
	public ReactiveCollection<Skill> equipped = new ReactiveCollection<Skill>(new Skill[4]);
	public IntReactiveProperty maxEquippable;
}

[Serializable]
public class QuestData
{
	[HideInInspector]
	public BoolReactiveProperty isOnSideQuest;
	public Quest currentMainQuest;
	public Quest currentSideQuest;
}

[Serializable]
public class PlayerData
{
	public ProgressionData progression;
	public CurrencyData currency;
	public CombatData combat;
	public InventoryData inventory;
	public PlayerWorldMapData worldmap;
	public SkillData skills;
	public QuestData quest;
	public EquipmentData equipment;
	public MetaData meta;
	public StatisticalData stats;

}

[Serializable]
public class StatisticalData
{
	public IntReactiveProperty mainQuestsCompleted;
	public IntReactiveProperty sideQuestsCompleted;
	public IntReactiveProperty dungeonsCleared;
}

[Serializable]
public class MetaData
{
	[HideInInspector]
	public List<CollectionData> chestsCollected = new List<CollectionData>();
	public ReactiveProperty<Unlockables> unlocks = new ReactiveProperty<Unlockables> (Unlockables.None);
	/// <summary>
	/// These are ReactiveCollections, so they can be searched with CollectionData.Contains, which
	/// takes that type. chestsCollected is a plain List hidden from the inspector.
	/// </summary>
	public ReactiveCollection<CollectionData> monumentsVisited = new ReactiveCollection<CollectionData> ();
	public ReactiveCollection<CollectionData> cavesCompleted = new ReactiveCollection<CollectionData> ();
}

[Serializable]
public class EnemyWorldMapData
{
	public Vector3ReactiveProperty lastPosition;
	public Vector3ReactiveProperty position;
	public Vector3ReactiveProperty facing;
	public FloatStat moveSpeed;
	public BoolReactiveProperty isMoving;
}
[Serializable]
public class EnemyBioData
{
	public int level;
}

[Serializable]
public class EnemyDropData
{
	public IntReactiveProperty gold;
	public IntReactiveProperty xp;
}
[Serializable]
public class EnemyData
{
	public EnemyBioData bio;
	public CombatData combat;
	public EnemyWorldMapData worldmap;
	public EnemyAIData ai;
}

[Serializable]
public class StaticGameData
{
	public GameValues values;
}

[Serializable]
public class WorldData
{
	public WorldGrid grid = new WorldGrid (20, 15, 100f, 125f);
	public string currentWorldId;
	public List<Enemy> enemies = new List<Enemy> ();
	/// <summary>
	/// quests is the only dictionary in WorldData without an initializer, so it starts null.
	/// </summary>
	public Dictionary<string, Quest> quests;
	public Dictionary<string, ChestTrigger> chestTriggers = new Dictionary<string, ChestTrigger>();
	public Dictionary<string, Skill> skills = new Dictionary<string, Skill> ();
}
[Serializable]
public class AIData
{
	public Dictionary<string, IBTNode> behaviours = new Dictionary<string, IBTNode> ();
}
[Serializable]
public class SystemData
{
	public BoolReactiveProperty IsPaused;
	public BoolReactiveProperty IsAnimationPaused;
	/// <summary>
	/// CanOpenMinimap, CanOpenInventory and IsSkillCastingEnabled start true, and the other plain
	/// flags start false.
	/// </summary>
	public bool CanOpenMinimap = true;
	public bool IsMinimapOpened;
	public bool IsMinimapOpening;
	public bool IsMinimapClosing;
	public bool CanOpenInventory = true;
	public bool IsSkillUIOpened;

	public bool IsSmallDevice;
	public bool IsSkillCastingEnabled = true;

	public bool IsInventoryOpened;
	public bool IsInventoryOpening;
	public bool IsInventoryClosing;
	public bool IsSystemMenuOpened;
	public AudioManager.AudioHandle currentMusic;
	public BoolReactiveProperty ShowMetaMarkers;
	public BoolReactiveProperty ShowWorldUI;
	public BoolReactiveProperty ShowObjectiveTrackers;
	public bool IsTouchDown;
	public bool GameStarted;
	public GameValues.CameraConfig currentCameraConfig;
}

[Serializable]
public class EnemyAIData
{
	public bool hasSensedPlayer;
	public string currentBehaviour;
	public float attackTimeElapsed;
	public float wanderTime;
	public float wanderTimeMin;
	public float wanderTimeMax;
	public float wanderTimeElapsed;
	public float[] castTimers;
}

[Serializable]
public class CollectionData
{
	public string id;
	/// <summary>
	/// This timestamp is a DateTime, while the save classes store timestamps as strings.
	/// </summary>
	public DateTime timestamp;

	public static bool Contains (ref ReactiveCollection<CollectionData> list, string id)
	{
		// Linear scan that compares ids with string equality. It returns true on the first match
		// and false for an empty list.
		foreach (var item in list) {
			if (item.id == id)
				return true;
		}
		return false;
	}
	
}

[Serializable]
public class ChestData
{
	public ChestType type;
	public ChestPool pool;
	public int level;
}

[Serializable]
public class EquipmentData
{
	public ReactiveDictionary<int, Equipment> obtained = new ReactiveDictionary<int, Equipment>(new Dictionary<int, Equipment>());
	[HideInInspector]
	public int[] equipped = new int[] { -1, -1, -1};
}
