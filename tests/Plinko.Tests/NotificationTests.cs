using System.Collections;
using Core.Notifications;
using Xunit;

public class NotificationTests : EngineTest
{
	[Fact]
	public void SavedNotificationLoadsBackFromItsTable()
	{
		Notification saved = new Notification("ball_red", "customise");

		Notification loaded = new Notification(saved.GetHashtable());

		Assert.Equal("ball_red", loaded.item);
		Assert.Equal("customise", loaded.location);
	}

	[Fact]
	public void TableWithoutKeysGivesNullFields()
	{
		Notification loaded = new Notification(new Hashtable());

		Assert.Null(loaded.item);
		Assert.Null(loaded.location);
	}
}
