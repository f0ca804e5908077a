// Stand-in for the engine's assets and media: Resources (files under src/Resources), TextAsset,
// Sprite, textures, Font, AudioClip/AudioSource (each play printed as "sound NAME"), Animator,
// AnimationCurve, ParticleSystem and its modules, SpriteRenderer, SpriteMask and SpriteAtlas. Nothing
// is drawn or heard: each keeps the state the game reads back.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		/// <summary>The folder Resources.Load reads: GAME_RESOURCES_DIR, else src/Resources found upwards from the program.</summary>
		public static string Root
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR");
				if (!string.IsNullOrEmpty(dir)) return dir;
				for (var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
				{
					string c = Path.Combine(d.FullName, "src", "Resources");
					if (Directory.Exists(c)) return c;
				}
				return Path.Combine(Directory.GetCurrentDirectory(), "src", "Resources");
			}
		}

		/// <summary>A file found by its path without extension, ignoring case; null when there is none.</summary>
		public static Object Load(string path)
		{
			string file = FindFile(path);
			if (file == null) return null;
			string name = Path.GetFileNameWithoutExtension(file);
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".wav": case ".ogg": case ".mp3":
					return new AudioClip { name = name };
				default:
					// Any file that is not .wav, .ogg or .mp3, images included, comes back as a
					// TextAsset of its text in this stub, unlike Unity, which loads an image as a
					// texture.
					return new TextAsset(File.ReadAllText(file)) { name = name };
			}
		}

		static string FindFile(string path)
		{
			string dir = Root;
			string[] parts = path.Replace('\\', '/').Split('/');
			for (int i = 0; i < parts.Length && dir != null; i++)
			{
				if (!Directory.Exists(dir)) return null;
				if (i < parts.Length - 1)
					dir = Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
				else
					return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
						.FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), parts[i], StringComparison.OrdinalIgnoreCase));
			}
			return null;
		}
	}

	public class TextAsset : Object
	{
		readonly string m_Text;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Text = text; }
		public string text { get { return m_Text; } }
		public override string ToString() { return m_Text; }
	}

	/// <summary>A blank placeholder image of a name.</summary>
	public class Sprite : Object
	{
		public static Sprite Create(string name) { return new Sprite { name = name }; }
	}

	public class Texture : Object
	{
		public FilterMode filterMode = FilterMode.Bilinear;
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	public enum TextureFormat { RGB24 = 3 }

	/// <summary>A blank texture: ReadPixels captures nothing, EncodeToPNG gives a valid blank PNG of its size.</summary>
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		public byte[] EncodeToPNG() { return Png.Blank(width, height); }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		public static RenderTexture active { get; set; }
	}

	public class Material : Object
	{
		public Texture mainTexture = new Texture2D(1, 1);
	}

	/// <summary>A blank font with a material whose main texture the game sets to point filtering.</summary>
	public class Font : Object
	{
		public Material material = new Material();
		public Font() { }
		public Font(string name) { this.name = name; }
	}

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	/// <summary>A placeholder clip: a second of silence.</summary>
	public class AudioClip : Object
	{
		public int frequency { get { return 44100; } }
		public int samples { get { return frequency; } }
		public float length { get { return (float)samples / frequency; } }
	}

	public static class AudioSettings
	{
		public static double dspTime { get { return Time.realtimeSinceStartup; } }
	}

	/// <summary>Plays a clip in unscaled time; each start prints "sound NAME".</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		[NonSerialized] double m_StartAt = -1;
		[NonSerialized] float m_PausedAt = -1;
		[NonSerialized] float m_Offset;

		float Now { get { return Time.realtimeSinceStartup; } }
		float Elapsed
		{
			get
			{
				if (m_StartAt < 0) return 0f;
				if (m_PausedAt >= 0) return m_PausedAt;
				return (float)Math.Max(0, Now - m_StartAt) * Math.Abs(pitch) + m_Offset;
			}
		}

		public bool isPlaying
		{
			get
			{
				if (m_StartAt < 0 || m_PausedAt >= 0 || clip == null) return false;
				if (Now < m_StartAt) return true;
				return loop || Elapsed < clip.length;
			}
		}

		public float time
		{
			get { return clip == null || m_StartAt < 0 ? m_Offset : (loop ? Elapsed % clip.length : Math.Min(Elapsed, clip.length)); }
			set
			{
				m_Offset = value;
				if (m_PausedAt >= 0) m_PausedAt = value;
				else if (m_StartAt >= 0 && m_StartAt < Now) m_StartAt = Now;
			}
		}
		public int timeSamples
		{
			get { return clip == null ? 0 : (int)(time * clip.frequency); }
			set { time = clip == null ? 0f : (float)value / clip.frequency; }
		}

		void OnEnable() { if (playOnAwake) Play(); }

		public void Play() { PlayScheduled(Now); }
		public void PlayScheduled(double at)
		{
			if (clip == null) return;
			m_StartAt = at;
			m_PausedAt = -1;
			Runtime.Print("sound " + clip.name);
		}
		public void Stop() { m_StartAt = -1; m_PausedAt = -1; m_Offset = 0; }
		public void Pause() { if (isPlaying) m_PausedAt = Elapsed; }
		public void UnPause()
		{
			if (m_PausedAt < 0) return;
			m_Offset = m_PausedAt;
			m_StartAt = Now;
			m_PausedAt = -1;
		}
	}

	public enum AnimatorUpdateMode { Normal, UnscaledTime = 2 }

	public struct AnimatorStateInfo
	{
		public float normalizedTime { get; internal set; }
	}

	/// <summary>
	/// Every state lasts one second: while the animator is active and enabled, each frame moves
	/// normalizedTime on by the frame's time (scaled, or unscaled as updateMode says) times the
	/// "Speed" parameter.
	/// </summary>
	public class Animator : Behaviour
	{
		public AnimatorUpdateMode updateMode = AnimatorUpdateMode.Normal;
		[NonSerialized] float m_Time;
		[NonSerialized] float m_Speed = 1f;

		void Update()
		{
			m_Time += (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * m_Speed;
		}

		public void Play(string stateName) { Play(stateName, -1, 0f); }
		/// <summary>
		/// The state name and layer are ignored and only the time is reset, so each Play restarts
		/// the same one-second state, unlike Unity, which switches to the named state.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime) { m_Time = normalizedTime; }
		/// <summary>
		/// Only a parameter named Speed has an effect here, scaling how fast normalizedTime
		/// advances; other names are ignored, while Unity sets any float parameter the controller
		/// defines.
		/// </summary>
		public void SetFloat(string name, float value) { if (name == "Speed") m_Speed = value; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { normalizedTime = m_Time };
		}
	}

	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0; outTangent = 0; }
		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
		}
	}

	/// <summary>Hermite interpolation between keys by their tangents; clamped outside the keys.</summary>
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve() { keys = new Keyframe[0]; }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float t = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, t, t), new Keyframe(timeEnd, valueEnd, t, t));
		}

		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			if (time >= keys[keys.Length - 1].time) return keys[keys.Length - 1].value;
			int i = 0;
			while (time > keys[i + 1].time) i++;
			Keyframe a = keys[i], b = keys[i + 1];
			float dt = b.time - a.time;
			float t = (time - a.time) / dt;
			float t2 = t * t, t3 = t2 * t;
			return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent
				+ (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
		}
	}

	/// <summary>Holds its modules' values and whether it plays; no particles are made, so Clear has none to remove.</summary>
	public class ParticleSystem : Component
	{
		internal Color m_StartColor = Color.white;
		internal float m_Arc = 360f;
		internal Vector3 m_ShapeRotation;
		internal float m_RateOverTime = 10f;
		[NonSerialized] internal bool m_Playing;

		public void Play() { m_Playing = true; }
		public void Stop() { m_Playing = false; }
		public void Clear() { }

		public MainModule main { get { return new MainModule(this); } }
		public ShapeModule shape { get { return new ShapeModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }

		public struct MainModule
		{
			readonly ParticleSystem m_System;
			internal MainModule(ParticleSystem s) { m_System = s; }
			public MinMaxGradient startColor { get { return m_System.m_StartColor; } set { m_System.m_StartColor = value.color; } }
		}
		public struct ShapeModule
		{
			readonly ParticleSystem m_System;
			internal ShapeModule(ParticleSystem s) { m_System = s; }
			public float arc { get { return m_System.m_Arc; } set { m_System.m_Arc = value; } }
			public Vector3 rotation { get { return m_System.m_ShapeRotation; } set { m_System.m_ShapeRotation = value; } }
		}
		public struct EmissionModule
		{
			readonly ParticleSystem m_System;
			internal EmissionModule(ParticleSystem s) { m_System = s; }
			public MinMaxCurve rateOverTime { get { return m_System.m_RateOverTime; } set { m_System.m_RateOverTime = value.constant; } }
		}
		public struct MinMaxCurve
		{
			public float constant;
			public MinMaxCurve(float constant) { this.constant = constant; }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}
		public struct MinMaxGradient
		{
			public Color color;
			public MinMaxGradient(Color color) { this.color = color; }
			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
		}
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
	}

	public class SpriteMask : Component
	{
		public Sprite sprite;
	}

	/// <summary>Writes the smallest valid PNG of a size: one opaque black RGB image.</summary>
	internal static class Png
	{
		public static byte[] Blank(int width, int height)
		{
			var raw = new MemoryStream();
			var row = new byte[1 + width * 3];
			for (int y = 0; y < height; y++) raw.Write(row, 0, row.Length);
			byte[] data = raw.ToArray();
			var z = new MemoryStream();
			z.WriteByte(0x78); z.WriteByte(0x01);
			using (var d = new System.IO.Compression.DeflateStream(z, System.IO.Compression.CompressionMode.Compress, true))
				d.Write(data, 0, data.Length);
			uint adler = Adler32(data);
			z.WriteByte((byte)(adler >> 24)); z.WriteByte((byte)(adler >> 16)); z.WriteByte((byte)(adler >> 8)); z.WriteByte((byte)adler);

			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			var ihdr = new MemoryStream();
			WriteInt(ihdr, (uint)width); WriteInt(ihdr, (uint)height);
			ihdr.Write(new byte[] { 8, 2, 0, 0, 0 }, 0, 5);
			Chunk(png, "IHDR", ihdr.ToArray());
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			WriteInt(s, (uint)data.Length);
			byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
			s.Write(t, 0, 4);
			s.Write(data, 0, data.Length);
			WriteInt(s, Crc(t.Concat(data).ToArray()));
		}

		static void WriteInt(Stream s, uint v)
		{
			s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v);
		}

		static uint Crc(byte[] bytes)
		{
			uint c = 0xFFFFFFFF;
			foreach (byte b in bytes)
			{
				c ^= b;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
			}
			return c ^ 0xFFFFFFFF;
		}

		static uint Adler32(byte[] data)
		{
			uint a = 1, b = 0;
			foreach (byte x in data) { a = (a + x) % 65521; b = (b + a) % 65521; }
			return (b << 16) | a;
		}
	}
}

namespace UnityEngine.U2D
{
	/// <summary>Gives a blank sprite of the asked name.</summary>
	public class SpriteAtlas : Object
	{
		/// <summary>
		/// A name the atlas does not hold still gives a sprite in this stub, unlike Unity, which
		/// returns null for it.
		/// </summary>
		public Sprite GetSprite(string name) { return Sprite.Create(name); }
	}
}

namespace UnityEngine.Rendering
{
	public class SortingGroup : Behaviour { }
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object { }
}
