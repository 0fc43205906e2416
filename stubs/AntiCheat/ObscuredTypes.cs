// Replacement for the anti-cheat package's obscured types (CodeStage.AntiCheat.ObscuredTypes): an int and prefs kept through PlayerPrefs.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	//
	public struct ObscuredInt
	{
		/// <summary>
		/// Holds the plain int, unlike the anti-cheat package, which keeps the value encrypted in
		/// memory.
		/// </summary>
		int value;

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt { value = value }; }
		public static implicit operator int(ObscuredInt value) { return value.value; }

		public override string ToString() { return value.ToString(); }
	}

	//
	public static class ObscuredPrefs
	{
		public static int GetInt(string key) { return PlayerPrefs.GetInt(key); }
		public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
		public static bool GetBool(string key) { return PlayerPrefs.GetInt(key) != 0; }
		public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }
		public static void Save() { PlayerPrefs.Save(); }
	}
}
