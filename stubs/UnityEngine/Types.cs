// Stand-in for the Unity engine's value types, renderers, audio with no device, Random, Debug, Time and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	//
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float k) { return new Vector3(a.x * k, a.y * k, a.z * k); }
	}

	// A rotation kept as its Euler angles; the stand-in's transforms do not rotate.
	public struct Quaternion
	{
		public Vector3 eulerAngles;

		public static Quaternion Euler(Vector3 euler) { return new Quaternion { eulerAngles = euler }; }
	}

	//
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	//
	public class Material : Object
	{
		public Color color = new Color(1, 1, 1, 1);
		internal GameObject owner;
	}

	//
	public class Renderer : Component
	{
		public int sortingOrder;
		Material shown;

		public Material material { get { return shown ?? (shown = new Material { owner = gameObject }); } }
	}

	//
	public class MeshRenderer : Renderer
	{
	}

	//
	public class TextMesh : Component
	{
		public string text;
		public int fontSize;
	}

	//
	public class AudioClip : Object
	{
		public float length;
	}

	// There is no audio device: a source keeps its clip and whether it plays.
	public class AudioSource : Component
	{
		public int priority;
		public AudioClip clip;

		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }

		/// <summary>
		/// Does nothing, unlike Unity, which creates a temporary object that plays the clip.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
		}
	}

	//
	public static class Random
	{
		static readonly System.Random generator = new System.Random();

		public static int Range(int min, int max) { return generator.Next(min, max); }
	}

	//
	public static class Debug
	{
		/// <summary>
		/// Adds the text to EngineHost.Log instead of writing to the console.
		/// </summary>
		public static void Log(object message) { EngineHost.Log.Add(message.ToString()); }
	}

	//
	public static class Application
	{
		public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
	}

	//
	public static class Time
	{
		/// <summary>
		/// Always one fixed frame of 0.05 s, unlike Unity, where it is the measured time of the
		/// last frame.
		/// </summary>
		public static float deltaTime { get { return EngineHost.FrameTime; } }
	}

	// One file, read at first use and written by Save; by default under the user's config folder, as the engine keeps it.
	public static class PlayerPrefs
	{
		static string path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "unity3d", "SlotGame", "prefs");
		static Dictionary<string, int> values;

		public static string Path
		{
			get { return path; }
			set { path = value; values = null; }
		}

		//
		static Dictionary<string, int> Values
		{
			get
			{
				if (values != null) { return values; }
				values = new Dictionary<string, int>();
				if (File.Exists(path))
				{
					foreach (var line in File.ReadAllLines(path).Select(l => l.Split('=')))
					{
						values[line[0]] = int.Parse(line[1]);
					}
				}
				return values;
			}
		}

		public static int GetInt(string key) { int value; return Values.TryGetValue(key, out value) ? value : 0; }
		public static void SetInt(string key, int value) { Values[key] = value; }

		//
		public static void Save()
		{
			Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path)));
			File.WriteAllLines(path, Values.Select(pair => pair.Key + "=" + pair.Value));
		}
	}
}
