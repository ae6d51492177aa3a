/*
 * Serializable save records. BaseSaveObject holds version, timestamp, salt and hash; SaveObjectV1
 * adds player state; SaveObjectV2 adds visited monuments and completed caves; and SaveObject adds
 * quest sub-indices and stamps the current version. Small nested records store quests, equipment,
 * chests, skills and meta entries by id.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class SaveObject : SaveObjectV2
{
	public int mainQuestSubIndex;
	public int sideQuestSubIndex;

	public SaveObject()
	{
		// Every new SaveObject is stamped with SaveUtil.SaveObjectVersion.
		version = SaveUtil.SaveObjectVersion;
	}
}

[Serializable]
public class QuestSaveObject
{
	public string id;
}

[Serializable]
public class EquipmentSaveObject
{
	public int id;
	public int level;
}

[Serializable]
public class ChestSaveObject
{
	public string id;
	public string timestamp;
}

[Serializable]
public class SkillSaveObject
{
	public string id;
	public int level;
}

[Serializable]
public class MetaSaveObject
{
	public string id;
	public string timestamp;
}

[Serializable]
public class SaveObjectV1 : BaseSaveObject
{
	public Vector3 checkpoint;

	public int level;
	public int xp;
	public string mainQuestId;
	public int mainQuestIndex;
	public string sideQuestId;
	public int sideQuestIndex;

	public int health;
	public int mana;
	public int defence;

	public int gold;

	public EquipmentSaveObject[] equipmentObtained;
	public int[] equipmentEquipped;

	public SkillSaveObject[] skillsObtained;
	public string[] skillsEquipped;

	public ChestSaveObject[] chestsCollected;

	public QuestSaveObject[] questsCompleted;

	public int unlocks;
}

public class SaveObjectV2 : SaveObjectV1
{
	public MetaSaveObject[] monumentsVisited;
	public MetaSaveObject[] cavesCompleted;
}

[Serializable]
public class BaseSaveObject
{
	public int version;
	public string timestamp;
	public string salt;
	public string hash;

	public override string ToString ()
	{
		StringBuilder builder = new StringBuilder ();

		builder.Append ("\n");

		// GetType returns the runtime type, so a SaveObject lists its own public instance fields
		// and all inherited ones, one "name: value" line each.
		var fields = GetType().GetFields (System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);

		foreach (var field in fields)
		{
			// Values print through their own ToString, so arrays show only their type name.
			builder.AppendFormat ("{0}: {1}", field.Name, field.GetValue (this));
			builder.Append ("\n");
		}

		return builder.ToString ();
	}
}
