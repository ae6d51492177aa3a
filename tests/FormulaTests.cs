/*
 * Pins each static Formula helper to hand-picked inputs and exact results, so a change to any
 * growth curve, drop step or damage multiplier shows up as a failed equality.
 */
using UnityEngine;
using Xunit;

public class FormulaTests
{
    [Fact]
    public void LevelGrowth()
    {
        Assert.Equal(45, Formula.GetEquipmentExpToNextLevel(3));
        Assert.Equal(400, Formula.ExpToNextLevel(4));
        // At level 1 the effect equals its base whatever the rate; only later levels add to it, so
        // level 3 at a rate of 0.35 gives 17.
        Assert.Equal(10, Formula.GetEffectValue(10, 1, 0.5f));
        Assert.Equal(17, Formula.GetEffectValue(10, 3, 0.35f));
    }

    [Fact]
    public void GoldRisesOneStepPerTenLevels()
    {
        // Level 0 drops nothing, level 10 still belongs to the first step of 5, and the second
        // step starts at level 11.
        Assert.Equal(0, Formula.GetGoldDropAmount(0, 5));
        Assert.Equal(5, Formula.GetGoldDropAmount(10, 5));
        Assert.Equal(10, Formula.GetGoldDropAmount(11, 5));
    }

    [Fact]
    public void StatsCompoundAndStepDownEveryTenLevels()
    {
        Assert.Equal(10, Formula.GetStatValue(10, 0.1f, 1));
        Assert.Equal(11, Formula.GetStatValue(10, 0.1f, 2));
        // Positive values round up at each level: 11 * 1.1 = 12.1 gives 13.
        Assert.Equal(13, Formula.GetStatValue(10, 0.1f, 3));
        // At level 11 the rate is 0.09 instead of 0.1.
        int level10 = Formula.GetStatValue(100, 0.1f, 10);
        Assert.Equal(Mathf.CeilToInt(1.09f * level10), Formula.GetStatValue(100, 0.1f, 11));
        // The rate never drops under 0.01.
        int level50 = Formula.GetStatValue(100, 0.02f, 50);
        Assert.Equal(Mathf.CeilToInt(1.01f * level50), Formula.GetStatValue(100, 0.02f, 51));
        // Negative values round down.
        Assert.Equal(-17, Formula.GetStatValue(-15, 0.1f, 2));
    }

    [Fact]
    public void ResistAndBuff()
    {
        // Every point here fits a multiplier of 1 - r/100: a resist of 50 halves damage, -100
        // doubles it and 100 cancels it.
        Assert.Equal(1f, Formula.GetDamageResist(0));
        Assert.Equal(0.5f, Formula.GetDamageResist(50));
        Assert.Equal(2f, Formula.GetDamageResist(-100));
        Assert.Equal(0f, Formula.GetDamageResist(100));
        // Compared to four decimal places, since the float result need not be exactly 1.5.
        Assert.Equal(1.5f, Formula.GetDamageBuff(50), 4);
        Assert.Equal(0f, Formula.GetDamageBuff(-100));
    }

    [Fact]
    public void DefenceRegenAndSkillCost()
    {
        Assert.Equal(21, Formula.GetDefenceRegenRate(250));
        Assert.Equal(1, Formula.GetDefenceRegenRate(3));
        Assert.Equal(200, Formula.GetSkillUpgradeCost(100, 50, 3));
        Assert.Equal(7, Formula.GetSkillEffectValue(5, 2, 2));
    }
}
