using UnityEngine;

/// <summary>
/// Facts of the platform the game runs on, such as the shape of its screen.
/// </summary>
public class PlatformManager : MonoBehaviour
{
	// Narrowest first; the values index the card scale tables.
	public enum EAspectRatioType
	{
		Aspect_4x3,
		Aspect_3x2,
		Aspect_16x10,
		Aspect_16x9,
		Aspect_21x9
	}

	private static readonly float[] k_AspectRatios = new float[] { 4.0f / 3.0f, 3.0f / 2.0f, 16.0f / 10.0f, 16.0f / 9.0f, 21.0f / 9.0f };

	public static PlatformManager s_instance;

	private void Awake()
	{
		s_instance = this;
	}

	public EAspectRatioType GetAspectRatioType()
	{
		float aspect = (float)Screen.width / Screen.height;
		int nearest = 0;
		for (int i = 1; i < k_AspectRatios.Length; ++i)
		{
			if (Mathf.Abs(k_AspectRatios[i] - aspect) < Mathf.Abs(k_AspectRatios[nearest] - aspect))
			{
				nearest = i;
			}
		}
		return (EAspectRatioType)nearest;
	}
}
