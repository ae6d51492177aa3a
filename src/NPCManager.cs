/*
 * Instantiates each NPC prefab once in Awake, inactive and parented under the GUI panel system.
 * GetNPC hands out the same instance by id and activates it on every request.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;

public class NPCManager : MonoBehaviour
{
	[SerializeField]
	private string[] ids;

	[SerializeField]
	private GameObject[] prefabs;

	private Dictionary<string, GameObject> npcObjects = new Dictionary<string, GameObject> ();

	private void Awake ()
	{
		//	Load.
		int count, i;
		GameObject newNPC;

		count = ids.Length;

		for (i = 0;  i < count; i++)
		{
			// ids[i] pairs with prefabs[i], so prefabs needs at least as many entries as ids. A
			// repeated id makes Add throw.
			newNPC = Instantiate (prefabs[i]);
			newNPC.SetActive (false);
			newNPC.transform.SetParent (Game.instance.guiSystem.panelSystem.transform, false);
			npcObjects.Add (ids [i], newNPC);
		}

		ids = null;
	}

	public GameObject GetNPC (string id)
	{
		GameObject go;

		if (npcObjects.TryGetValue (id, out go))
		{
			go.SetActive (true);
			return go;
		}
		else
		{
			Debug.LogErrorFormat ("NPCManager::GetNPC - npc id {0} not found", id);
		}

		return null;
	}
}
