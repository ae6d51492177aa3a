/// <summary>
/// Gives readable names to the string keys of sound effects, music and ambience, so calling code
/// can pass a name instead of a literal key. All fields are static readonly, so none can be
/// reassigned after the type initializes. Some keys are shared by more than one name, and those
/// names then refer to the same sound.
/// </summary>
public static class SoundEffect
{
	/// <summary>
	/// Holds the literal key "empty", not an empty string.
	/// </summary>
	public static readonly string Empty = "empty";
	public static readonly string Teleport = "sfx_teleport_subscene";
	public static readonly string EquipSkill = "sfx_equip_skill";
	public static readonly string UnequipSkill = "sfx_unequip_skill";

	// Music
	public static readonly string CaveMusic = "cave";
	/// <summary>
	/// Music keys here have no prefix, and this key does not match the field name, so search for
	/// the string rather than the name when renaming assets.
	/// </summary>
	public static readonly string DungeonMusic = "ruins";
	public static readonly string KitCatMusic = "kitcat";
	public static readonly string OverworldMusic = "overworld";
	public static readonly string OverworldMusic2 = "overworld_02";
	public static readonly string TempleMusic = "arcanetemple";
	/// <summary>
	/// Unlike the other music keys, this one has a prefix.
	/// </summary>
	public static readonly string VictoryMusic = "music_victory_theme";

	// Misc
	public static readonly string Speech = "sfx_speech";
	public static readonly string ForestAmbience = "sfx_forest_ambience";

	public static readonly string CollectGold = "sfx_collect_gold";
	public static readonly string CollectExp = "sfx_collect_exp";
	public static readonly string SkillSelect = "sfx_world_button";
	public static readonly string TargetEnemy = "sfx_enemy_target";
	public static readonly string MessageAppear = "sfx_panel_message";
	public static readonly string MessageHidden = "sfx_button_press";
	/// <summary>
	/// Uses the same key as SkillSelect, so both play one sound. Editing either string separates
	/// them.
	/// </summary>
	public static readonly string InteractGeneral = "sfx_world_button";
	public static readonly string InteractChestTrigger = "sfx_inspect_chest";
	public static readonly string WorldButtonAppear = "sfx_button_popup";
	public static readonly string ChestOpenChime = "chime_open_chest";
	public static readonly string OverworldAmbience = "amb_overworld";
	public static readonly string KitcatAmbience = "amb_kitcat";
	public static readonly string CollidedWithTerrain = "sfx_collided";
	public static readonly string EnemyDeath = "sfx_enemy_death";
	public static readonly string DragonDeath = "sfx_dragon_death";
	public static readonly string CatnapHeal = "sfx_catnap";
	public static readonly string SkillUITouch = "sfx_spell_button_2";
	public static readonly string ButtonSelect = "sfx_button_select";
	/// <summary>
	/// Uses the same key as MessageHidden.
	/// </summary>
	public static readonly string ButtonPress = "sfx_button_press";
	public static readonly string ButtonPressPositive = "sfx_button_press_pos";
	public static readonly string WoodShake = "sfx_wood_shake";
	public static readonly string TransitScene = "sfx_transit_scene";
	public static readonly string ToggleInventory = "sfx_window_inventory";
	public static readonly string ToggleMinimap = "sfx_minimap";
	public static readonly string OpenSkillUI = "sfx_open_skill_ui";
	public static readonly string EquipItem = "sfx_equip";
	public static readonly string GetHit = "sfx_combat_gethit";
	public static readonly string PlayerGetHit = "sfx_player_gethit";
	public static readonly string GameOver = "chime_game_over";
	public static readonly string LevelUp = "sfx_level_up";
	public static readonly string QuestComplete = "chime_quest_complete";
	public static readonly string PlayerMoveCursor = "sfx_move_cursor";
}
