// Plain stand-in of the Unity engine: the built-in components the scripts touch. Nothing is drawn
// or heard; animators, animations and audio sources record what they were asked to play.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Behaviour
	{
		public Material material;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class ParticleSystem : Component { }

	public class Collider2D : Behaviour { }

	public class TextMesh : Component
	{
		public string text;
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public List<string> played = new List<string>();
		public void Play(string stateName) { played.Add(stateName); }
	}

	public class Animation : Behaviour
	{
		public List<string> played = new List<string>();
		public bool Play() { return Play("default"); }
		public bool Play(string animationName)
		{
			played.Add(animationName);
			return true;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute;
		public List<string> played = new List<string>();

		public void Play() { played.Add(clip == null ? "play" : clip.name); }
		public void Pause() { played.Add("pause"); }

		public void PlayOneShot(AudioClip oneShot) { played.Add(oneShot.name); }
	}
}
