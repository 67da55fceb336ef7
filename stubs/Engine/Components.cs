// Stand-in for Unity's rendering, particle, audio and camera components (UnityEngine: Sprite, Renderer,
// SpriteRenderer, ParticleSystem, AudioClip, AudioSource, Camera). Not Unity: nothing is drawn or heard;
// each keeps the state the game's scripts set and read.
namespace UnityEngine
{
	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class Material
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		Material mat;
		public Material material { get => mat ??= new Material(); set => mat = value; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public float time;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, panStereo;
		public bool mute;
		public void Play() { }
		public void Stop() { }
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
	}

	public class Camera : Behaviour
	{
		public static Camera main => (Camera)Object.FindObjectOfType(typeof(Camera));
		/// <summary>The host's pointer is given in world units: the point maps to itself on the z = 0 plane.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3(p.x, p.y, 0f);
	}
}
