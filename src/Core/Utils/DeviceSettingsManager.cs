namespace Core.Utils
{
	/// <summary>
	/// Holds the device's settings for the session.
	/// </summary>
	public class DeviceSettingsManager : MonoSingleton<DeviceSettingsManager>
	{
		public DeviceSettings Settings { get; private set; }

		protected override void Init()
		{
			Settings = new DeviceSettings();
		}
	}
}
