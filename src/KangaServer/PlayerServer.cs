/*
 * Issues player requests through Players with this server's request group and routes every reply
 * to one delegate. Creation stores the new player's id as the auth player id, then tells the
 * delegate and raises the new-player event. Reads and updates hand the returned player to
 * SetPlayer, and any failure calls Error.
 */
using System.Collections;
using Evrario;
using Evrario.Utils;
using KangaObjects;
using KangaRequests;
using Core.Utils;

namespace KangaServer
{
	/// <summary>
	/// Registers, loads and updates the authenticated player; a registered player's id is kept as
	/// the auth player id.
	/// </summary>
	public class PlayerServer : BaseServer
	{
		private IDelegateCreate m_delegate;

		/// <summary>
		/// The base receives the delegate as a RequestBaseBehaviour; the as cast gives null when
		/// the delegate is not one.
		/// </summary>
		public PlayerServer(IDelegateCreate myDelegate) : base(myDelegate as RequestBaseBehaviour)
		{
			m_delegate = myDelegate;
		}

		public void CreatePlayer()
		{
			Players.Create(Options(), PlayerFailed, PlayerCreated);
		}

		public void GetPlayer()
		{
			// The cache reply and the server reply both go to PlayerReceived, so SetPlayer can run
			// twice for one call.
			Players.Get(Server.Instance.AuthDetails.authPlayerId, Options(), PlayerFailed, PlayerReceived, PlayerReceived);
		}

		public void UpdateAcquisition(string playerId, Player.Acquisition acquisition)
		{
			// Acquisition updates target the given id, while the other updates use the auth player
			// id.
			UpdatePlayer(playerId, new Hashtable() { { "acquisition", acquisition.ToHashtable() } });
		}

		public void UpdatePlayer(string countryCode)
		{
			UpdatePlayer(Server.Instance.AuthDetails.authPlayerId, new Hashtable() { { "country", countryCode } });
		}

		public void UpdatePlayerNotificationToken(string token)
		{
			UpdatePlayer(Server.Instance.AuthDetails.authPlayerId, new Hashtable() { { "push_notification_token", token } });
		}

		private void UpdatePlayer(string playerId, Hashtable fields)
		{
			Players.PlayerOptions options = new Players.PlayerOptions(fields);
			options.requestGroupId = GetRequestGroup();
			Players.Update(playerId, options, PlayerFailed, PlayerReceived);
		}

		private BaseOptions Options()
		{
			BaseOptions options = new BaseOptions();
			options.requestGroupId = GetRequestGroup();
			return options;
		}

		private void PlayerCreated(ResponseObjectHandler response)
		{
			Player player = response.GetHitFromIndex<Player>(0);
			// The auth id is stored before the delegate and the event run, so their handlers
			// already see it.
			Server.Instance.SetAuthPlayerId(player.objectID);
			m_delegate.PlayerCreated(player);
			EvrarioEvents.SendNewPlayerEvent(player);
		}

		private void PlayerReceived(ResponseObjectHandler response)
		{
			m_delegate.SetPlayer(response.GetHitFromIndex<Player>(0));
		}

		private void PlayerFailed(Hashtable error)
		{
			m_delegate.Error();
		}

		public interface IDelegateCreate
		{
			void PlayerCreated(Player player);
			void SetPlayer(Player player);
			void Error();
		}
	}
}
