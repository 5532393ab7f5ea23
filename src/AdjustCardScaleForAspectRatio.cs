/*
 * Once at Start, sets this object's x and y scale from a per-aspect-ratio table, chosen by the
 * platform's aspect ratio type. The half-height table is used when the card displays half height.
 * Z is left alone.
 */
using UnityEngine;


public class AdjustCardScaleForAspectRatio : MonoBehaviour 
{
	[SerializeField]
	private float[] m_AdjustScaleFullSize;
	[SerializeField]
	private float[] m_AdjustScaleHalfHeight;

	void Start () 
	{
		if (PlatformManager.s_instance!= null)
		{
			int aspectRatioType = (int)PlatformManager.s_instance.GetAspectRatioType();

			AscensionAnimationLocator animLocator = GetComponent<AscensionAnimationLocator>();

			float[] scaleTable = m_AdjustScaleFullSize;
			if (animLocator.GetCardDisplayState() == ECardDisplayState.DISPLAY_HALF)
			{
				scaleTable = m_AdjustScaleHalfHeight;
			}

			
			
			// An aspect ratio type beyond the table, or a missing table, leaves the scale
			// unchanged.
			if (scaleTable!= null && aspectRatioType < scaleTable.Length)
			{
				float newScale = scaleTable[aspectRatioType];
				Vector3 newScaleVec = this.transform.localScale;
				newScaleVec.x = newScale;
				newScaleVec.y = newScale;
				this.transform.localScale = newScaleVec;
			}
		}
	}
	
}
