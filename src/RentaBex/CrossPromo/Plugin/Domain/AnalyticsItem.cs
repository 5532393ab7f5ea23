using System.Collections.Generic;

namespace RentaBex.CrossPromo.Plugin.Domain
{
	/// <summary>
	/// An analytics event: its name, its header values, and which of them are event properties.
	/// </summary>
	public class AnalyticsItem
	{
		public AnalyticsItem(Dictionary<string, object> headers)
		{
			Headers = headers ?? new Dictionary<string, object>();
			EventHeaders = new List<string>();
		}

		public Dictionary<string, object> Headers { get; private set; }

		public string MetricName { get; protected set; }

		public List<string> EventHeaders { get; private set; }
	}
}
