// Stand-in for the Unity engine (UnityEngine and UnityEngine.UI), not the engine itself: values,
// components, input, the application, 2D raycasts and WWW, with only the members that the app's
// scripts call. Nothing is drawn or heard: sprites, sounds and particles are state to look at.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero => new Vector2(0, 0);

		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0, 0, 0);

		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color blue => new Color(0, 0, 1, 1);
		public static Color red => new Color(1, 0, 0, 1);
		public static Color green => new Color(0, 1, 0, 1);
		public static Color yellow => new Color(1, 1, 0, 1);
		public static Color cyan => new Color(0, 1, 1, 1);
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public enum TextureFormat { ARGB32 }

	public class Texture2D : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// The format and mipmap arguments are ignored, unlike Unity, where they set the texture's
		/// pixel format and mip levels.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }

		/// <summary>
		/// Only the texture is kept. The rect and pivot that Unity stores on the sprite are
		/// dropped.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name, length = (float)lengthSamples / frequency };
	}

	/// <summary>time runs with game time while playing; at the clip's end it stops and goes back to 0.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float time;

		public bool isPlaying { get; private set; }

		public void Play() => isPlaying = clip != null;

		public void Stop()
		{
			isPlaying = false;
			time = 0;
		}

		/// <summary>There is no speaker: the one-shot is printed.</summary>
		public void PlayOneShot(AudioClip clip) => Debug.Log(name + " plays one shot " + clip.name);
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void SetBool(string name, bool value) => bools[name] = value;
		public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
	}

	public class ParticleSystem : Component
	{
		public Color startColor = new Color(1, 1, 1, 1);
		public bool enableEmission = true;

		public bool isPlaying { get; private set; }

		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public float aspect => (float)EngineHost.screenWidth / EngineHost.screenHeight;

		/// <summary>The first active camera.</summary>
		public static Camera main => EngineHost.objects.Where(o => o.activeSelf).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

		/// <summary>Orthographic: the camera's position plus the offset from the screen's centre, in world units.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			// The input's z is ignored and the result takes the camera's z. Unity's orthographic
			// conversion adds the given z as depth in front of the camera.
			float unitsPerPixel = 2 * orthographicSize / EngineHost.screenHeight;
			Vector3 centre = transform.position;
			return new Vector3(centre.x + (position.x - EngineHost.screenWidth / 2f) * unitsPerPixel, centre.y + (position.y - EngineHost.screenHeight / 2f) * unitsPerPixel, centre.z);
		}
	}

	public class Collider2D : Behaviour
	{
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		public Vector2 offset;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public static class Physics2D
	{
		/// <summary>The first active box collider that holds the point; the direction is not used.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			foreach (GameObject o in EngineHost.objects.Where(o => o.activeSelf))
			{
				BoxCollider2D box = o.GetComponent<BoxCollider2D>();
				Vector3 p = o.transform.position;
				if (box != null && Math.Abs(origin.x - p.x - box.offset.x) <= box.size.x / 2 && Math.Abs(origin.y - p.y - box.offset.y) <= box.size.y / 2)
					return new RaycastHit2D { collider = box };
			}
			return new RaycastHit2D();
		}
	}

	public enum TouchPhase { Began, Moved, Ended }

	public enum KeyCode { Escape }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
		static bool mouseButton, lastMouseButton;

		public static Touch[] touches { get; private set; }
		public static int touchCount => touches.Length;
		public static Vector3 mousePosition { get; private set; }

		public static Touch GetTouch(int index) => touches[index];
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !lastKeys.Contains(key);
		/// <summary>
		/// KeyCode has only Escape here, so any other name, such as "space", throws where Unity
		/// accepts it.
		/// </summary>
		public static bool GetKeyDown(string name) => GetKeyDown(Enum.Parse<KeyCode>(name, true));
		/// <summary>
		/// The button index is ignored, so buttons 0, 1 and 2 all report the same flag, unlike
		/// Unity, which tracks each button.
		/// </summary>
		public static bool GetMouseButton(int button) => mouseButton;
		public static bool GetMouseButtonDown(int button) => mouseButton && !lastMouseButton;

		/// <summary>Takes the host's input for the frame that begins.</summary>
		internal static void Take()
		{
			touches = EngineHost.touches;
			EngineHost.touches = new Touch[0];
			lastKeys = keys;
			keys = new HashSet<KeyCode>(EngineHost.keys);
			EngineHost.keys.Clear();
			lastMouseButton = mouseButton;
			mouseButton = EngineHost.mouseButton;
			EngineHost.mouseButton = false;
			mousePosition = EngineHost.mousePosition;
		}
	}

	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static RuntimePlatform platform => EngineHost.platform;
		public static string streamingAssetsPath => EngineHost.streamingAssetsPath;

		/// <summary>Loads at the end of the frame.</summary>
		public static void LoadLevel(int index) => EngineHost.levelToLoad = index;
		public static void LoadLevel(string name) => EngineHost.levelToLoad = name;

		public static void Quit() => EngineHost.quit = true;

		/// <summary>There is no browser: the URL is printed and kept.</summary>
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL " + url);
			EngineHost.openedURL = url;
		}
	}

	public static class SystemInfo
	{
		public static string deviceModel => EngineHost.deviceModel;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		/// <summary>The maximum is left out.</summary>
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	/// <summary>Reads http(s) and file:// URLs at once; a failure leaves a message in error.</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public bool isDone => true;
		public string error { get; }
		public byte[] bytes { get; } = new byte[0];
		public string text => Encoding.UTF8.GetString(bytes);

		public WWW(string url)
		{
			try
			{
				// Unlike Unity's asynchronous WWW, the constructor blocks until the read ends or
				// the 10-second timeout fails it.
				bytes = url.StartsWith("file://") ? File.ReadAllBytes(new Uri(url).LocalPath) : client.GetByteArrayAsync(url).Result;
			}
			catch (Exception e)
			{
				error = (e.InnerException ?? e).Message;
			}
		}

		/// <summary>The texture takes the PNG's width and height from its header.</summary>
		public void LoadImageIntoTexture(Texture2D texture)
		{
			if (bytes.Length < 24)
				return;
			// No pixels are decoded, unlike Unity, which decodes PNG and JPEG. Data that is not
			// PNG is read at the same offsets.
			texture.width = BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(16));
			texture.height = BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(20));
		}
	}

	public class SerializeField : Attribute
	{
	}

	public class HideInInspector : Attribute
	{
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
	}

	public class Button : Behaviour
	{
	}
}
