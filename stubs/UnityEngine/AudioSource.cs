// Stand-in for the engine's AudioSource: each clip played is written to the console.
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		private float m_PlayEnd = float.MinValue;

		public AudioClip clip { get; set; }

		public bool isPlaying
		{
			get { return Time.time < m_PlayEnd; }
		}

		public void Play()
		{
			if (clip != null)
			{
				Debug.Log("audio: " + clip.name);
				m_PlayEnd = Time.time + clip.length;
			}
		}

		public void PlayOneShot(AudioClip oneShot)
		{
			if (oneShot != null)
			{
				Debug.Log("audio: " + oneShot.name);
			}
		}
	}
}
