// Stand-in for the Unity engine's UI (Text, Image, RawImage, Button) and SceneManager.
using System.Reflection;

namespace UnityEngine.UI
{
	//
	public class Text : Component
	{
		public string text;
	}

	//
	public class Image : Component
	{
		public Transform rectTransform { get { return transform; } }
	}

	//
	public class RawImage : Component
	{
	}

	// A click calls the handler that the scene wired, on its target, with its argument if it has one.
	public class Button : Component
	{
		public bool interactable = true;
		public Object target;
		public string handler;
		public Object argument;

		//
		public void Click()
		{
			var method = target.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.Public);
			method.Invoke(target, (argument == null) ? null : new object[] { argument });
		}
	}
}

namespace UnityEngine.SceneManagement
{
	// The scene is built at the start of the next frame, once every object not kept by DontDestroyOnLoad is gone.
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { EngineHost.pendingScene = sceneName; }
	}
}
