// Stand-in for the Unity engine: assets and the engine's own components. They keep plain state; nothing
// renders, animates or sounds.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class Sprite : Object { }
	public class Shader : Object { }
	public class AudioClip : Object { }
	public class RuntimeAnimatorController : Object { }
	public class Collider2D : Behaviour { }

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		/// <summary>Reads Resources/path.txt beside the program.</summary>
		public static T Load<T>(string path) where T : Object
		{
			string file = Path.Combine(System.AppContext.BaseDirectory, "Resources", path + ".txt");
			// Unity gives null for an asset it cannot find, but this throws when the file is
			// missing, and a T other than TextAsset fails the cast.
			return (T)(Object)new TextAsset { name = path, text = File.ReadAllText(file) };
		}
	}

	public struct AnimatorStateInfo
	{
		readonly string state;
		internal AnimatorStateInfo(string state) => this.state = state;
		public bool IsName(string name) => state == name;
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		readonly Dictionary<int, float> floats = new Dictionary<int, float>();
		readonly HashSet<int> triggers = new HashSet<int>();
		string state;

		public static int StringToHash(string name) => name.GetHashCode();
		public void SetFloat(int id, float value) => floats[id] = value;
		public void SetTrigger(int id) => triggers.Add(id);
		public void Play(string stateName) => state = stateName;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state);
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true once set, unlike Unity, where it turns false when the clip ends.
		/// </summary>
		public void Play() => isPlaying = true;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		/// <summary>
		/// The same holds here: unlike Unity, isPlaying never turns false again.
		/// </summary>
		public void Play() => isPlaying = true;
	}

	public class RenderTexture : Object
	{
		public int width, height, depth;

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
		}

		/// <summary>Frees what the texture holds: the stand-in holds no pixels.</summary>
		public void Release() { }
	}

	public class Camera : Behaviour
	{
		public RenderTexture targetTexture;
		/// <summary>How often Render() was called: the stand-in draws nothing.</summary>
		public int renderCount;
		public void Render() => renderCount++;
	}

	public class Material : Object
	{
		public readonly Shader shader;
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public Material(Shader shader) => this.shader = shader;
		public void SetFloat(string name, float value) => floats[name] = value;
		public float GetFloat(string name) => floats[name];
	}

	public static class Graphics
	{
		/// <summary>Every Blit, in order: the stand-in copies no pixels.</summary>
		public static readonly List<(RenderTexture source, RenderTexture dest, Material material)> blits = new List<(RenderTexture, RenderTexture, Material)>();
		public static void Blit(RenderTexture source, RenderTexture dest, Material material) => blits.Add((source, dest, material));
	}
}
