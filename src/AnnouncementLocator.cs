/*
 * Resets the local position and forces a layout refresh, then projects the rect's four world
 * corners to the screen. The object is then shifted by the largest overshoot past a 30-pixel
 * margin on each axis.
 */
using UnityEngine;

/// <summary>
/// Keeps the announcement on-screen at all times.
/// </summary>
public class AnnouncementLocator : MonoBehaviour 
{
	private const int k_EdgeMargin = 30;

	private Vector3[] m_objectCorners = new Vector3[4];

	public void UpdateAnnouncementPosition()
	{
		// Clear off any existing change.
		transform.localPosition = Vector3.zero;

		GetComponent<RectTransform>().ForceUpdateRectTransforms();

		Rect screenRect = new Rect(k_EdgeMargin, k_EdgeMargin, Screen.width - (k_EdgeMargin * 2), Screen.height - (k_EdgeMargin * 2));

		GetComponent<RectTransform>().GetWorldCorners(m_objectCorners);
		float xDiff = 0.0f;
		float yDiff = 0.0f;

		for (int i = 0; i < m_objectCorners.Length; ++i)
		{
			Vector2 spt = RectTransformUtility.WorldToScreenPoint(Camera.main, m_objectCorners[i]);

			if (spt.x < screenRect.xMin)
			{
				// Max and Min keep the largest push per axis. For example, a corner at screen x 10
				// gives a push of 20 to the right.
				xDiff = Mathf.Max(xDiff, screenRect.xMin - spt.x);
			}
			else if (spt.x > screenRect.xMax)
			{
				xDiff = Mathf.Min(xDiff, screenRect.xMax - spt.x);
			}

			if (spt.y < screenRect.yMin)
			{
				yDiff = Mathf.Max(yDiff, screenRect.yMin - spt.y);
			}
			else if (spt.y > screenRect.yMax)
			{
				yDiff = Mathf.Min(yDiff, screenRect.yMax - spt.y);
			}
		}

		if (xDiff != 0.0f || yDiff != 0.0f)
		{
			Vector3 newPt = new Vector3(transform.localPosition.x + xDiff, transform.localPosition.y + yDiff);
			transform.localPosition = newPt;
		}
	}
}
