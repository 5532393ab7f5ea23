// Stand-in for the Steam client library's AppId_t: a Steam application id.
namespace Steamworks
{
	public struct AppId_t
	{
		public static readonly AppId_t Invalid = new AppId_t(0u);

		public uint m_AppId;

		public AppId_t(uint value)
		{
			m_AppId = value;
		}

		public static bool operator ==(AppId_t a, AppId_t b)
		{
			return a.m_AppId == b.m_AppId;
		}

		public static bool operator !=(AppId_t a, AppId_t b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is AppId_t id && this == id;
		}

		public override int GetHashCode()
		{
			return m_AppId.GetHashCode();
		}
	}
}
