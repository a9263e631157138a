/*
 * Saves and loads player profiles and shared settings as BinaryFormatter files in the persistent
 * data folder. Common settings live in one file and are copied into static fields. Each profile is
 * its own file and stores its own file name. The profile list is rebuilt by reading every profile
 * file. The current profile is held in s_Player.saveData; saving writes it back, and deleting its
 * file clears it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

#region DATA PROFILE
[Serializable]
public class s_profileData
{
	public string fileName;
	public string playerName;
	public int difficulty;
	public bool difficultyWasChosen;
	public bool tutorial = true;
	public int backKind;
	public bool[] completedDifficulties = new bool[3];
	public TDifficultyData[] data = new TDifficultyData[3];
	public int[] awards = new int[10];
	public int maxCombo;
	/// <summary>
	/// int.MaxValue means any recorded deck use compares smaller on the first update.
	/// </summary>
	public int minDeckUsing = int.MaxValue;

	public s_profileData(string iPlayerName, string iFileName)
	{
		playerName = iPlayerName;
		fileName = iFileName;
		// Array sizes depend on the edition flag: 280 levels and 7 locations when s_Common.CE is
		// set, otherwise 200 and 5.
		int levels = s_Common.CE ? s_Player.levelsCount_ce : s_Player.levelsCount_se;
		int locations = s_Common.CE ? s_Player.locationsCount_ce : s_Player.locationsCount_se;
		for (int i = 0; i < data.Length; i++)
		{
			data[i].levels = new int[levels];
			data[i].completed = new bool[levels];
			data[i].matchedCards = new TMatchedGroups[levels];
			data[i].buildings = new int[locations][][];
			data[i].bonuses = new float[s_Player.bonusesCount];
			// Twelve slots, one for each row of the upgrade table in s_Player.
			data[i].upgrades = new int[12];
			data[i].wildCards = new List<int>();
			data[i].locationsCompleted = new bool[locations];
		}
	}
}

[Serializable]
public struct TProfileInfo
{
	public string name;
	public string file;
}

[Serializable]
class TCommonData
{
	public string lastProfile = string.Empty;
	public float music = 0.9f;
	public float sfx = 0.9f;
	public float ambience = 0.9f;
	public bool fullscreen = true;
	public bool cursor = true;
}
#endregion

// профили игроков и общие настройки: файлы BinaryFormatter в Application.persistentDataPath
public static class s_SaveData
{
	const int maxProfiles = 16;
	const string commonFile = "common.dat";
	const string profileExt = ".profile";

	public static string lastProfile = string.Empty;
	public static float music = 0.9f;
	public static float sfx = 0.9f;
	public static float ambience = 0.9f;
	public static bool fullscreen = true;
	public static bool cursor = true;

	public static List<TProfileInfo> profiles = new List<TProfileInfo>();

	static string Folder { get { return Application.persistentDataPath; } }

	/// <summary>
	/// Callers cast the result. Both loaders do this inside try, so a file holding another type is
	/// handled like a corrupt one.
	/// </summary>
	static object Read(string iPath)
	{
		using (FileStream stream = File.OpenRead(iPath))
		{
			return new BinaryFormatter().Deserialize(stream);
		}
	}

	static void Write(string iPath, object iData)
	{
		using (FileStream stream = File.Create(iPath))
		{
			new BinaryFormatter().Serialize(stream, iData);
		}
	}

	#region COMMON
	public static void LoadCommonData()
	{
		TCommonData common = new TCommonData();
		string path = Path.Combine(Folder, commonFile);
		// A missing or unreadable file keeps the defaults of a new TCommonData, so the static
		// fields are always assigned.
		try
		{
			if (File.Exists(path)) common = (TCommonData)Read(path);
		}
		catch (Exception e)
		{
			Debug.Log("common data: " + e.Message);
		}
		lastProfile = common.lastProfile;
		music = common.music;
		sfx = common.sfx;
		ambience = common.ambience;
		fullscreen = common.fullscreen;
		cursor = common.cursor;
	}

	public static void SaveCommonData()
	{
		Write(Path.Combine(Folder, commonFile), new TCommonData
		{ lastProfile = lastProfile, music = music, sfx = sfx, ambience = ambience, fullscreen = fullscreen, cursor = cursor });
	}

	public static void SaveLastProfileName()
	{
		SaveCommonData();
	}
	#endregion

	#region PROFILES
	public static void LoadProfilesList()
	{
		profiles.Clear();
		string[] files = Directory.GetFiles(Folder, "*" + profileExt);
		// An ordinal sort gives the same order on any culture: profile_1, profile_10, profile_2.
		Array.Sort(files, StringComparer.Ordinal);
		foreach (string path in files)
		{
			string file = Path.GetFileName(path);
			// Passing false keeps missing or bad files silent; they are simply left out of the
			// list.
			s_profileData data = LoadProfileData(file, false);
			if (data != null) profiles.Add(new TProfileInfo { name = data.playerName, file = file });
		}
	}

	public static s_profileData LoadProfileData(int iIndex)
	{
		// iIndex refers to the current profiles list, so LoadProfilesList must have run first.
		// Failures here show a message to the player.
		return LoadProfileData(profiles[iIndex].file, true);
	}

	public static s_profileData LoadProfileData(string iFile, bool iShowErrors)
	{
		string path = Path.Combine(Folder, iFile);
		if (!File.Exists(path))
		{
			if (iShowErrors) s_Message.Show(TMessageName.ProfileNotFound);
			return null;
		}
		try
		{
			return (s_profileData)Read(path);
		}
		catch (Exception e)
		{
			Debug.Log("profile " + iFile + ": " + e.Message);
			if (iShowErrors) s_Message.Show(TMessageName.BadProfile);
			return null;
		}
	}

	public static void CreateNewProfile(string iPlayerName)
	{
		int n = 0;
		while (File.Exists(Path.Combine(Folder, "profile_" + n + profileExt))) n++;
		s_Player.saveData = new s_profileData(iPlayerName, "profile_" + n + profileExt);
		SaveCurrentProfile();
	}

	public static void SaveCurrentProfile()
	{
		if (s_Player.saveData != null)
		{
			Write(Path.Combine(Folder, s_Player.saveData.fileName), s_Player.saveData);
		}
	}

	public static void DeleteFile(string iFile)
	{
		string path = Path.Combine(Folder, iFile);
		if (File.Exists(path)) File.Delete(path);

		// If the deleted file is the current or remembered profile, that reference is cleared, and
		// common data is saved so the removed name is not restored on the next load.
		if (s_Player.saveData != null && s_Player.saveData.fileName == iFile) s_Player.saveData = null;
		if (lastProfile == iFile)
		{
			lastProfile = string.Empty;
			SaveCommonData();
		}
	}

	public static bool SearchInProfileList(string iName)
	{
		// The match ignores case, so "player" matches an existing "Player".
		return profiles.Exists(p => string.Equals(p.name, iName, StringComparison.OrdinalIgnoreCase));
	}

	public static bool CanCreateOneMoreProfile()
	{
		return profiles.Count < maxProfiles;
	}

	// имя по умолчанию; если занято - с номером
	public static string GetDefaultPlayerName()
	{
		string name = s_TextData.player;
		// If the base name and the base name with " 2" are both taken, the loop returns the base
		// name with " 3".
		for (int i = 2; SearchInProfileList(name); i++) name = s_TextData.player + " " + i;
		return name;
	}
	#endregion
}
