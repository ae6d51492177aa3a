/*
 * Static formulas for leveling curves, loot amounts, combat rates, damage scaling and enemy stat
 * growth, plus helpers that set sprite draw order and the enemy body material.
 */
using UnityEngine;

public class Formula 
{
	//
	//	Player Leveling.
	//

	public static int GetEquipmentExpToNextLevel (int currentLevel)
	{
		// Pow is truncated to int before the multiply, so level 3 gives 9 * 5 = 45.
		return (int)Mathf.Pow (currentLevel, 2f) * 5;
	}

	public static int GetEffectValue (int baseValue, int level, float growthMultiplier)
	{
		// Level 1 returns baseValue unchanged. Base 10, level 3 and growth 0.5 give 10 + 10 = 20.
		return baseValue + Mathf.FloorToInt (baseValue * (level - 1) * growthMultiplier);
	}

	public static int ExpToNextLevel (int currentLevel)
	{
		return Mathf.FloorToInt(Mathf.Pow(currentLevel, 1.5f) * 50);
	}

	//
	//	Loot generation.
	//
	public static int GetExpDropAmount (int currentLevel, int baseDropAmount, float multiplier)
	{
		return Mathf.FloorToInt(Mathf.Pow(currentLevel, multiplier) * baseDropAmount);
	}

	public static int GetGoldDropAmount (int currentLevel, int baseDropAmount)
	{
		// Gold steps every ten levels: levels 1 to 10 give one times baseDropAmount, and level 11
		// gives two times.
		return Mathf.CeilToInt(currentLevel / 10f) * baseDropAmount;
	}

	//
	//	Combat
	//
	public static float GetAttackSpeedMultiplier (CombatData data)
	{
		return (data.baseAttackSpeed.Value + data.increasedAttackSpeed.Value) * 0.01f;
	}

	public static float GetMoveSpeedMultiplier (FloatStat ms)
	{
		// A zero base would divide by zero, so it counts as an unchanged speed.
		if (ms.baseValue == 0f)
			return 1f;

		return ms.Value / ms.baseValue;
	}

	/// <returns>The attack speed.</returns>
	public static float GetAttackSpeed (CombatData data)
	{
		return GetAttackSpeedMultiplier(data) / data.baseAttackTime.Value;
	}

	public static float GetAttackInterval (CombatData data)
	{
		return (1 / GetAttackSpeed (data));
	}

	//
	//	Enemy Leveling
	//
	/// <summary>
	/// Calculates compounded growth.
	/// </summary>
	/// <returns>The stat value.</returns>
	/// <param name="baseValue">Base value.</param>
	/// <param name="multiplier">Multiplier.</param>
	/// <param name="level">Level.</param>
	public static int GetStatValue (int baseValue, float multiplier, int level)
	{
		if (level == 1)
			return baseValue;

		// The bonus drops by 0.01 for each full ten levels, using integer division, and never goes
		// below 0.01. The recursion ends only at level 1, so level must be at least 1.
		float updatedMultiplier = Mathf.Max (0.01f, multiplier - 0.01f * ((level - 1) / 10));
		
		if (baseValue > 0 )
			return Mathf.CeilToInt ((1 + updatedMultiplier) * GetStatValue (baseValue, multiplier, level - 1));

		return Mathf.FloorToInt ((1 + updatedMultiplier) * GetStatValue (baseValue, multiplier, level - 1));
	}

	public static int GetSortingOrder (float y)
	{
		// Higher y gives a lower order, so sprites lower on screen draw in front. A y of 1.234
		// gives -123.
		return (int)(y * -100);
	}

	public static void SortRenderers (SpriteRenderer[] renderers, Vector3 position, int offset = 0)
	{
		foreach (SpriteRenderer renderer in renderers) {
			renderer.sortingOrder = GetSortingOrder (position.y) + offset;
		}
	}

	public static float GetTellCircleScaleFactor (float attackRange)
	{
		// 0.5f is the size of the tell transform.
		return attackRange / 0.5f;
	}

	public static float GetDamageResist (int resistance)
	{
		// This equals (100 - resistance) / 100, so 25 gives 0.75, and the CombatData range of
		// -100..100 maps to factors of 2..0.
		return (200 - (resistance + 100)) / 100f;
	}

	public static float GetDamageBuff (int buff)
	{
		return (buff + 100) * 0.01f;
	}

	public static void UpdateRendererMaterial (ref SpriteRenderer[] renderers)
	{
		for (int i = 0; i < renderers.Length; i++) {
			SpriteRenderer renderer = renderers [i];
			renderer.sharedMaterial = Game.instance.staticGameData.values.materials.enemyBodySpriteMaterial;

			renderer.color = new Color (0, 0, 0, renderer.color.a);
		}
	}

	public static int GetDefenceRegenRate (int maxDefence)
	{
		float marginofError = 1f + (maxDefence / 100) * 0.1f;

		// For maxDefence 250, integer math gives 250 / 100 = 2, so the divisor is 1.2 and 25 / 1.2
		// rounds to 21. The result is never below 1.
		return Mathf.Max (1, Mathf.RoundToInt (0.1f * maxDefence / marginofError));
	}

	public static int GetSkillUpgradeCost (int baseValue, int growthValue, int level)
	{
		return baseValue + (level - 1) * growthValue;
	}

	public static int GetSkillEffectValue (int value, int valuePerLevel, int level)
	{
		return value + valuePerLevel * (level - 1);
	}
}
