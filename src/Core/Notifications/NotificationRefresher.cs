/*
 * Keeps pending local notifications, one per item, in a dictionary that Init restores from save
 * data and that is written back as JSON after every add or read. Adding goes through
 * NotificationEvents: Init subscribes HandleAddLocalNotification, so SendLocalNotification and
 * RefreshLocalNotifications add entries only through that event. Marking notifications read
 * removes matching entries, announces the cleared locations, then replays the remaining entries as
 * fresh add events.
 */
using Core.Utils;
using System.Collections;
using System.Collections.Generic;

namespace Core.Notifications
{
	public class NotificationRefresher : MonoSingleton<NotificationRefresher>
	{
		//-------------------------------------------------------------------------
		private Dictionary< string, Notification > m_localNotificationLocations = new Dictionary< string, Notification >();
		
		
		//-------------------------------------------------------------------------
		protected override void Init()
		{
			AppDelegateLoudspeaker.ReceivedRemoteNotification += HandleRemoteNotification;
			AppDelegateLoudspeaker.OpenURL += HandleOpenURL;
			NotificationEvents.AddLocalNotification += HandleAddLocalNotification;

			string notificationsObj = SaveDataManager.GetString( BucketNotifications.LOCAL_NOTIFICATIONS, string.Empty );
			if( string.IsNullOrEmpty(notificationsObj) == false )
			{
				// The saved JSON is an object keyed by item name, whose values are the tables that
				// Notification.GetHashtable produced.
				Hashtable notificationsDict = JSON.JsonDecode( notificationsObj ) as Hashtable;
				foreach( string item in notificationsDict.Keys )
				{
					m_localNotificationLocations[ item ] = new Notification( notificationsDict[ item ] as Hashtable );
				}
			}		
		}


        //-------------------------------------------------------------------------
        public void HandleOpenURL(string url)
        {
            //do nothing
        }

        //-------------------------------------------------------------------------
        public void HandleAddLocalNotification( string item, string location )
		{
			// One entry per item: adding sword at shop, then sword at forge, leaves a single sword
			// entry at forge.
			m_localNotificationLocations[ item ] = new Notification( item, location );
			WriteOutLocalNotifications();
		}


		//-------------------------------------------------------------------------
		public void HandleRemoteNotification( string payload )
		{
			//do nothing
		}


		//-------------------------------------------------------------------------
		public void SetNotificationsRead( Notification[] notifications )
		{
			// find which had been added
			int numFound = 0;
			List< string > keysToRemove = new List<string>();
			for( int i=0; i<notifications.Length; i++ )
			{
				string location = notifications[i].location;
				string item = notifications[i].item;

				// An empty item means clear every entry at that location; with sword and shield at
				// shop, a notification with no item and location shop removes both and adds 2 to
				// numFound.
				if( string.IsNullOrEmpty( item ) )
				{
					foreach( string key in m_localNotificationLocations.Keys )
					{
						if( m_localNotificationLocations[ key ].location == location )
						{
							numFound ++;
							keysToRemove.Add( key );
						}
					}

					// Removal happens after the key loop because changing a dictionary while
					// enumerating its keys throws.
					for( int j=0; j<keysToRemove.Count;j++ )
					{
						m_localNotificationLocations.Remove( keysToRemove[ j ] );
					}
				}
				else
				{
					if( m_localNotificationLocations.ContainsKey( item ) )
					{
						numFound ++;
						m_localNotificationLocations.Remove( item );
					}					
				}
			}

			// Clear events go out for every passed location, matched or not, and the remaining
			// entries are then replayed.
			if( numFound > 0 )
			{
				for( int i=0; i<notifications.Length; i++ )
				{
					string location = notifications[i].location;
					NotificationEvents.SendClearNotificationsLocationDelegateEvent( location );
				}

				RefreshLocalNotifications();
			}

			// Save data is rewritten even when nothing matched.
			WriteOutLocalNotifications();
		}


		//-------------------------------------------------------------------------
		public void SendLocalNotification( string item, string location )
		{
			// Nothing is stored here; the entry is kept once the event reaches
			// HandleAddLocalNotification, which Init subscribes.
			NotificationEvents.SendAddLocalNotificationEvent( item, location );
		}


		//-------------------------------------------------------------------------
		public void RefreshLocalNotifications()
		{
			NotificationEvents.RefreshingNotificationsEvent();

			// copy because adding will modify the enumeration
			var cache = new Dictionary<string, Notification>(m_localNotificationLocations);

			// iterate a cached copy while we process adding
			var enumerator = cache.GetEnumerator();

			// now clear so we start from scratch
			m_localNotificationLocations.Clear();

			while (enumerator.MoveNext())
			{
				var kvp = enumerator.Current;
				// Each replayed add that reaches HandleAddLocalNotification refills the cleared
				// dictionary and rewrites the save data, once per entry.
				NotificationEvents.SendAddLocalNotificationEvent(kvp.Key, kvp.Value.location);
			}
		}


		//-------------------------------------------------------------------------
		private void WriteOutLocalNotifications()
		{
			Hashtable table = new Hashtable();

			foreach( string item in m_localNotificationLocations.Keys )
			{
				table.Add( item, m_localNotificationLocations[ item ].GetHashtable() );
			}

			string obj = JSON.JsonEncode( table );

			SaveDataManager.SetString( BucketNotifications.LOCAL_NOTIFICATIONS, obj );
		}
	}
}
