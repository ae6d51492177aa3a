/*
 * Loads town records keyed by id once in Awake; GetTown looks one up, logging an error and
 * returning null when the id is missing, and DumpTowns logs each record as JSON.
 */
using System.Collections.Generic;
using UnityEngine;

public class TownManager : MonoBehaviour {

  Dictionary<string, StaticTownData> towns;

  void Awake() {
    LoadTownData();
  }

  public StaticTownData GetTown(string id) {
    StaticTownData data;
    if( towns.TryGetValue(id, out data) ) {
      return data;
    } else {
      Debug.LogErrorFormat("TownDatabase::GetTown - no town found for id: {0}", id);
    }
    return null;
  }

  void LoadTownData() {
    towns = XMLUtils.LoadDatabase<StaticTownData>("Database/Towns");
  }

  void DumpTowns() {
    foreach(StaticTownData t in towns.Values ) {
      Debug.Log(JsonUtility.ToJson(t));
    }
  }
}
