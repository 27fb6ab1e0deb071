using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Save games kept in PlayerPrefs. Each profile's keys are its name plus one of the fixed key
/// names below ("Game0Percent"); only the EULA flag is shared by all profiles.
/// </summary>
public static class GameSaver
{
	private static readonly string[] keys = {
		"Saved", "Percent", "GotThings", "Targets", "DoorCode", "DoorLevel", "GUIScale", "GUIMirror", "InvertX", "InvertY", "Items", "Quests", "Objectives"
	};
	
	private static string _profileName = "Game0";
	/// <summary>
	/// Choosing a profile brings back its interface scale, mirror and camera invert settings, and
	/// the door a saved game resumes at.
	/// </summary>
	public static string profileName
	{
		get { return _profileName; }
		set { _profileName = value; LoadSettings(); }
	}
	
	private static string Key(string profName, string key) { return profName + key; }
	private static string Key(string key) { return _profileName + key; }
	
	// Any saved progress marks the profile as having a save game, with the inventory's stacks of that moment.
	private static void MarkSaved()
	{
		if (Inventory.use != null)
		{
			string list = "|";
			foreach (StoreObject so in Inventory.use.items) list += so.itemType + ":" + so.quantity + "|";
			PlayerPrefs.SetString(Key("Items"), list);
		}
		PlayerPrefs.SetInt(Key("Saved"), 1);
		PlayerPrefs.Save();
	}
	
	public static bool HasSaveGame() { return HasSaveGame(_profileName); }
	public static bool HasSaveGame(string profName)
	{
		return PlayerPrefs.GetInt(Key(profName, "Saved"), 0) == 1;
	}
	
	public static void DeleteGame(string profName)
	{
		for (int i = 0; i < keys.Length; i++)
		{
			PlayerPrefs.DeleteKey(Key(profName, keys[i]));
		}
		PlayerPrefs.Save();
	}
	
	private static void LoadSettings()
	{
		GUIBits.guiScale = PlayerPrefs.GetFloat(Key("GUIScale"), GUIBits.guiScale);
		GUIBits.guiMirror = PlayerPrefs.GetInt(Key("GUIMirror"), GUIBits.guiMirror ? 1 : 0) == 1;
		DragCamera.invertX = PlayerPrefs.GetInt(Key("InvertX"), DragCamera.invertX ? 1 : 0) == 1;
		DragCamera.invertY = PlayerPrefs.GetInt(Key("InvertY"), DragCamera.invertY ? 1 : 0) == 1;
		if (HasSaveGame() && PlayerPrefs.HasKey(Key("DoorCode")))
		{
			DoorMarker.currentDoorCode = PlayerPrefs.GetString(Key("DoorCode"));
		}
	}
	
	//Percent
	public static int GetPercentValue(string profName)
	{
		return PlayerPrefs.GetInt(Key(profName, "Percent"), 0);
	}
	
	public static void AddPercentValue(int value)
	{
		PlayerPrefs.SetInt(Key("Percent"), GetPercentValue(_profileName) + value);
		MarkSaved();
	}
	
	//Things seen, stored as "|Banana|Monkey|"
	private static bool CheckInList(string key, string entry)
	{
		return PlayerPrefs.GetString(Key(key)).Contains("|" + entry + "|");
	}
	
	private static void AddToList(string key, string entry)
	{
		if (CheckInList(key, entry)) return;
		string list = PlayerPrefs.GetString(Key(key));
		PlayerPrefs.SetString(Key(key), (list.Length > 0 ? list : "|") + entry + "|");
		MarkSaved();
	}
	
	public static bool CheckGotThing(ItemType it) { return CheckInList("GotThings", it.ToString()); }
	public static void SetGotThing(ItemType it) { AddToList("GotThings", it.ToString()); }
	
	public static bool CheckTarget(CharacterType t) { return CheckInList("Targets", t.ToString()); }
	public static void SetTarget(CharacterType t) { AddToList("Targets", t.ToString()); }
	
	//EULA, accepted once for every profile
	public static bool GetEula()
	{
		return PlayerPrefs.GetInt("EulaAccepted", 0) == 1;
	}
	
	public static void SaveEula()
	{
		PlayerPrefs.SetInt("EulaAccepted", 1);
		PlayerPrefs.Save();
	}
	
	//Settings
	public static void SaveDragInvert()
	{
		PlayerPrefs.SetInt(Key("InvertX"), DragCamera.invertX ? 1 : 0);
		PlayerPrefs.SetInt(Key("InvertY"), DragCamera.invertY ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	public static void SaveInitialGUIScale()
	{
		PlayerPrefs.SetFloat(Key("GUIScale"), GUIBits.guiScale);
		PlayerPrefs.SetInt(Key("GUIMirror"), GUIBits.guiMirror ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	//Quests as "|Q1|", objectives as "|Q1/O1|"; the inventory's stacks, kept at every save, as "|Banana:10|"
	private static bool loading = false;
	
	public static void QuestCompleted()
	{
		SaveProgress();
	}
	
	public static void ObjectiveCompleted()
	{
		SaveProgress();
	}
	
	// Bringing a save back completes quests too, which saves nothing.
	private static void SaveProgress()
	{
		if (loading) return;
		foreach (Quest q in QuestLog.use.quests)
		{
			if (q.isComplete) AddToList("Quests", q.questCode);
			foreach (QuestObjective o in q.objectives)
			{
				if (o.isComplete && o.doesSave) AddToList("Objectives", q.questCode + "/" + o.objectiveCode);
			}
		}
		MarkSaved();
	}
	
	public static void LoadQuests()
	{
		loading = true;
		foreach (Quest q in QuestLog.use.quests)
		{
			if (CheckInList("Quests", q.questCode))
			{
				q.OverrideComplete();
				continue;
			}
			foreach (QuestObjective o in q.objectives)
			{
				if (CheckInList("Objectives", q.questCode + "/" + o.objectiveCode)) q.OverrideObjective(o.objectiveCode);
			}
		}
		loading = false;
	}
	
	public static StoreObject[] LoadItems()
	{
		List<StoreObject> items = new List<StoreObject>();
		foreach (string entry in PlayerPrefs.GetString(Key("Items")).Split('|'))
		{
			if (entry.Length == 0) continue;
			string[] parts = entry.Split(':');
			items.Add(new StoreObject((ItemType)System.Enum.Parse(typeof(ItemType), parts[0]), int.Parse(parts[1])));
		}
		return items.ToArray();
	}
	
	//Doors
	/// <summary>
	/// The door the player last came through is where a saved game resumes.
	/// </summary>
	public static void SpawningFromDoor()
	{
		PlayerPrefs.SetString(Key("DoorCode"), DoorMarker.currentDoorCode);
		PlayerPrefs.Save();
	}
	
	public static void SpecialDoorSave(string doorCode, int levelIndex)
	{
		PlayerPrefs.SetString(Key("DoorCode"), doorCode);
		PlayerPrefs.SetInt(Key("DoorLevel"), levelIndex);
		MarkSaved();
	}
}
