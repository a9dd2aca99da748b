// Stand-in for the engine's animation, audio and rendering parts (UnityEngine). Nothing is drawn
// or heard: clips are names with a length, and what plays is timed against the frame clock.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2 }

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
		public AnimationClip(string name, float length, WrapMode wrapMode = WrapMode.Once)
		{
			this.name = name;
			this.length = length;
			this.wrapMode = wrapMode;
		}
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public float speed = 1;
		public float time;
		public string name { get { return clip.name; } }
		public float length { get { return clip.length; } }
	}

	/// <summary>Plays one clip at a time; a clip that does not loop stops after length / speed.</summary>
	public class Animation : Behaviour
	{
		public List<AnimationClip> clips = new List<AnimationClip>();
		Dictionary<string, AnimationState> states;
		AnimationState playing;

		Dictionary<string, AnimationState> States
		{
			get
			{
				if (states == null)
				{
					states = new Dictionary<string, AnimationState>();
					foreach (AnimationClip c in clips) states[c.name] = new AnimationState { clip = c };
				}
				return states;
			}
		}

		public void AddClip(AnimationClip clip)
		{
			clips.Add(clip);
			States[clip.name] = new AnimationState { clip = clip };
		}

		public AnimationState this[string name]
		{
			get { AnimationState s; return States.TryGetValue(name, out s) ? s : null; }
		}

		public bool isPlaying { get { return playing != null && enabled; } }
		public bool IsPlaying(string name) { return isPlaying && playing.name == name; }

		public bool Play(string name, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState s = this[name];
			if (s == null) return false;
			if (playing != s) s.time = 0;
			playing = s;
			return true;
		}

		public void CrossFade(string name, float fadeLength = 0.3f) { Play(name); }

		public void Stop() { playing = null; }

		void Update()
		{
			if (playing == null) return;
			playing.time += Time.deltaTime * playing.speed;
			if (playing.clip.wrapMode != WrapMode.Loop && playing.time * 1.0001f >= playing.length) playing = null;
		}
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public void SetInteger(string name, int value) { ints[name] = value; }
		public int GetInteger(string name) { int v; ints.TryGetValue(name, out v); return v; }
	}

	public class AudioClip : Object
	{
		public float length;
		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	/// <summary>A clip plays for its length, a loop until stopped; one-shots count as playing too.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake;
		float clipTime = -1;
		List<KeyValuePair<AudioClip, float>> oneShots = new List<KeyValuePair<AudioClip, float>>();

		public bool isPlaying { get { return clipTime >= 0 || oneShots.Count > 0; } }

		/// <summary>The clip heard last: the newest one-shot, else the source's own clip.</summary>
		public AudioClip playingClip
		{
			get { return oneShots.Count > 0 ? oneShots[oneShots.Count - 1].Key : clipTime >= 0 ? clip : null; }
		}

		public void Play() { clipTime = clip != null ? 0 : -1; }
		public void Stop() { clipTime = -1; oneShots.Clear(); }

		public void PlayOneShot(AudioClip clip)
		{
			if (clip != null) oneShots.Add(new KeyValuePair<AudioClip, float>(clip, 0));
		}

		/// <summary>Plays the clip from a new object at the point, removed when the clip ends.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			if (clip == null) return;
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.Play();
			Object.Destroy(go, clip.length);
		}

		void Awake()
		{
			if (playOnAwake) Play();
		}

		void Update()
		{
			float dt = Time.unscaledDeltaTime;
			if (clipTime >= 0)
			{
				clipTime += dt;
				if (!loop && clipTime >= clip.length) clipTime = -1;
			}
			for (int i = oneShots.Count - 1; i >= 0; i--)
			{
				float t = oneShots[i].Value + dt;
				if (t >= oneShots[i].Key.length) oneShots.RemoveAt(i);
				else oneShots[i] = new KeyValuePair<AudioClip, float>(oneShots[i].Key, t);
			}
		}
	}

	public class Material : Object
	{
		public Material(string name) { this.name = name; }
	}

	public class Renderer : Behaviour
	{
		public Material material;
	}

	public class TextMesh : Behaviour
	{
		public string text = string.Empty;
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
	}

	public static class RenderSettings
	{
		public static Material skybox;
		public static Color ambientLight;
		public static Color fogColor;
		public static float fogStartDistance;
		public static float fogEndDistance;
	}

	/// <summary>Editor drawing aids; with no renderer nothing is drawn.</summary>
	public static class Gizmos
	{
		public static Color color;
		public static void DrawSphere(Vector3 center, float radius) { }
	}
}
