using UnityEngine;

namespace game
{
	/// <summary>Plays its clip through an AudioSource of its own.</summary>
	public class ClipPlayer : MonoBehaviour
	{
		public AudioClip Clip;
		private AudioSource Source;

		private void Awake()
		{
			Source = gameObject.AddComponent<AudioSource>();
		}

		public void Play()
		{
			Source.clip = Clip;
			Source.Play();
		}
	}
}
