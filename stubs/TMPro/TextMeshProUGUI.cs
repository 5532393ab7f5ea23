// Stand-in for TextMeshPro's UI text.
using UnityEngine;

namespace TMPro
{
	public class TextMeshProUGUI : Behaviour
	{
		public string text { get; set; } = string.Empty;
	}
}
