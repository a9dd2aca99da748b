/*
 * Caches typed settings as strings in a static dictionary keyed by PrefKeys, and mirrors them to
 * Unity PlayerPrefs under each enum member's name. LoadPrefs fills the cache from stored keys and
 * raises onPrefChanged for each one. The setters write both cache and storage, save immediately
 * and raise the same event. Getters read only the cache, so LoadPrefs must run first, or stored
 * values are missed and overwritten by defaults.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerPrefsExt {

	/// <summary>
	/// Values are stored under member names, so renaming a member orphans its saved value, while
	/// reordering members changes only their numeric values.
	/// </summary>
	public enum PrefKeys : int
	{
		Music,	//seamless
		Highscore,	// temp
		BestTime,	//seamless
		NoAds,
		
		//Missions score
		Mission11,
		Mission12,
		Mission13,
		Mission14,
		Mission15,
		Mission16,
		
		Mission21,
		Mission22,
		Mission23,
		Mission24,
		Mission25,
		Mission26,
		
		//Free Play
		FreePlay1,
		FreePlay2,
		
		//Boss
		Boss1,	//in storage
		Boss2,	//in storage
		
		//Best Character Mission Scores
		FemaleHigh,
		MaleHigh,
		PirateHigh,
		VeteranHigh,
		
		FemaleFree1,
		FemaleFree2,
		
		MaleFree1,
		MaleFree2,
		
		PirateFree1,
		PirateFree2,
		
		VeteranFree1,
		VeteranFree2
	}
	
	public delegate void PrefChanged(PrefKeys key, string newValue);
	public static event PrefChanged onPrefChanged;
	
	static Dictionary<PrefKeys, string> values = new Dictionary<PrefKeys, string>();
	
	public static void LoadPrefs(){
		string[] names  = Enum.GetNames(typeof(PrefKeys));
		PrefKeys[] keys = (PrefKeys[]) Enum.GetValues(typeof(PrefKeys));
		
		// Replaces the cache, dropping any values set before loading.
		values = new Dictionary<PrefKeys, string>();
		string debug = "PlayerPrefsExt > loading prefs\n"; 
		for (int i = 0; i < names.Length; i++){
			if (PlayerPrefs.HasKey(names[i])){
				values[keys[i]] = PlayerPrefs.GetString (names[i]);
				debug = debug + "\t" + names[i] + " => " + values[keys[i]] + "\n";
				if (onPrefChanged != null){
					onPrefChanged(keys[i], values[keys[i]]);
				}
			}
		}
		Debug.Log (debug);
	}
	
	public static void SavePrefs(){
		string[] names  = Enum.GetNames(typeof(PrefKeys));
		PrefKeys[] keys = (PrefKeys[]) Enum.GetValues(typeof(PrefKeys));
		for (int i = 0; i < names.Length; i++){
			string val;
			// Keys never set or loaded are skipped, so storage keeps whatever it already held for
			// them.
			if (values.TryGetValue(keys[i], out val)){
				PlayerPrefs.SetString(names[i], val);
			}
		}
		PlayerPrefs.Save();
	}
	
	public static bool GetBool (PrefKeys key, bool defaultValue = false)
	{
		string val = string.Empty;
		if (values.TryGetValue(key, out val))
		{
			// A stored string that does not parse throws here; GetInt behaves the same way.
			return bool.Parse(val);
		}

		// A miss stores the default, so later reads and storage both hold it.
		SetBool(key, defaultValue);
		return defaultValue;
	}
	
	public static void SetBool(PrefKeys key, bool value){
		string valStr = value.ToString();
		values[key] = valStr;
		PlayerPrefs.SetString(Enum.GetName(typeof(PrefKeys), key), valStr);
		PlayerPrefs.Save();
		
		if (onPrefChanged != null){
			onPrefChanged(key, valStr);
		}
	}
	
	public static int GetInt (PrefKeys key, int defaultValue = 0)
	{
		string val = string.Empty;
		if (values.TryGetValue(key, out val))
		{
			return int.Parse(val);
		}

		SetInt(key, defaultValue);
		return defaultValue;
	}
	
	public static void SetInt(PrefKeys key, int value){
		string valStr = value.ToString();
		values[key] = valStr;
		PlayerPrefs.SetString(Enum.GetName(typeof(PrefKeys), key), valStr);
		PlayerPrefs.Save();
		
		if (onPrefChanged != null){
			onPrefChanged(key, valStr);
		}
	}
}
