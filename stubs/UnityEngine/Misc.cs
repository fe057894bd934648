// Stand-in for the rest of Unity's API the game calls: Debug, Application, Time, Input, Screen, Resources,
// QualitySettings, and renderers, materials, audio and particles that only hold what is set on them (a source plays
// for its clip's length).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message ?? "Null"); }
		public static void LogError(object message) { Console.Error.WriteLine(message ?? "Null"); }
	}

	public static class Application
	{
		public static SystemLanguage systemLanguage { get { return Engine.language; } }
		public static int targetFrameRate = -1;
		public static bool isPlaying { get { return !Engine.editMode; } }
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
		// The scene is loaded at the end of the frame.
		public static void LoadLevel(string name)
		{
			if (Engine.HasScene(name)) Engine.pendingLevel = name;
			else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
		}
		public static void Quit()
		{
			PlayerPrefs.Save();
			Engine.SendQuit();
		}
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public static class Time
	{
		public static float deltaTime { get { return Engine.dt; } }
		public static float time { get { return (float)Engine.time; } }
		public static float timeSinceLevelLoad { get { return (float)(Engine.time - Engine.levelLoadTime); } }
		public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = value; } }
	}

	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		public static Vector3 mousePosition { get { return Engine.mousePosition; } }
		public static bool GetButtonDown(string buttonName) { return buttonName == "Fire1" && Engine.fire1Down; }
		public static bool GetButtonUp(string buttonName) { return buttonName == "Fire1" && Engine.fire1Up; }
		public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && Engine.escapeDown; }
	}

	public static class Screen
	{
		public static int width { get { return Engine.screenWidth; } }
		public static int height { get { return Engine.screenHeight; } }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		// A TextAsset of <Engine.resourcesPath>/<path>.txt, or null.
		public static Object Load(string path)
		{
			string f = Path.Combine(Engine.resourcesPath, path + ".txt");
			if (!File.Exists(f)) return null;
			return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(f) };
		}
	}

	public static class QualitySettings
	{
		public static string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int level = names.Length - 1;
		public static int GetQualityLevel() { return level; }
		public static void DecreaseLevel(bool applyExpensiveChanges) { if (level > 0) level--; }
	}

	public class GUIStyle { }

	// Holds named colours and texture offsets (floats are not read back); `color` is "_Color" (white until set).
	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Material(Shader shader) { }
		public Material(Material source)
		{
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		public void SetFloat(string propertyName, float value) { }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; offsets.TryGetValue(propertyName, out v); return v; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
	}

	// Only named: the player makes materials from it.
	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		[NonSerialized] bool own;
		// As in Unity: the first read gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (!own) { sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null); own = true; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; own = true; }
		}
	}
	public class MeshRenderer : Renderer { }
	public class LineRenderer : Renderer { }
	public class TrailRenderer : Renderer
	{
		public float time = 5, startWidth = 1, endWidth = 1;
	}
	public class MeshFilter : Component { }

	// A clip holds only its length in seconds (the player gives its blank clips one).
	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	// Plays in real time (frames, not scaled by Time.timeScale), as Unity's audio does: a source that does not
	// loop stops once its clip's length has passed; Play after Pause goes on from where it was paused.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1, spatialBlend;
		bool playing;
		int startFrame, pausedFor = -1;
		float Played { get { return (float)(Engine.frame - startFrame) / Engine.frameRate; } }
		public bool isPlaying { get { return playing && (loop || clip != null && Played < clip.length); } }
		public void Play()
		{
			startFrame = Engine.frame - Math.Max(pausedFor, 0);
			pausedFor = -1;
			playing = clip != null;
		}
		public void Stop() { playing = false; pausedFor = -1; }
		public void Pause()
		{
			if (isPlaying) pausedFor = Engine.frame - startFrame;
			playing = false;
		}
	}

	public class ParticleSystem : Component
	{
		public float emissionRate = 10;
		public void Play() { }
	}

	// The legacy particle emitter: holds whether it emits.
	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public void Emit() { }
		public void ClearParticles() { }
	}
}

namespace UnityEngine.UI
{
	// The game imports this namespace and uses nothing in it.
	public class Graphic { }
}

namespace UnityEngine.SceneManagement
{
	// The game imports this namespace and uses nothing in it.
	public struct Scene { }
}
