using System;
using UnityEngine;

namespace Core.Essentials
{
	/// <summary>
	/// The play field GameManager builds from its level prefab: it owns the cannon and the basket
	/// controllers and passes the cannon's game ball count on to the basket.
	/// </summary>
	public class Level : MonoBehaviour
	{
		[Serializable]
		public class SaveState
		{
			public CannonController.SaveState m_cannonSaveState;
			public BasketController.SaveState m_basketSaveState;

			public void FillFromLevel(PlinkoServerObject.Level level)
			{
				m_cannonSaveState = new CannonController.SaveState();
				m_basketSaveState = new BasketController.SaveState();

				m_cannonSaveState.FillFromLevel(level);
				m_basketSaveState.FillFromLevel(level);
			}
		}

		[SerializeField] private CannonController m_cannonController;
		[SerializeField] private BasketController m_basketController;
		[SerializeField] private Transform m_HUDMarker;

		/// <summary>
		/// A null state, or one without controller states, starts both controllers on their
		/// defaults.
		/// </summary>
		public void Initialise(SaveState saveState)
		{
			m_cannonController.Initialise(saveState != null ? saveState.m_cannonSaveState : null);
			m_basketController.Initialise(saveState != null ? saveState.m_basketSaveState : null, m_cannonController.GetGameBallsCount());
		}

		public SaveState GenerateSaveState()
		{
			SaveState saveState = new SaveState();
			saveState.m_cannonSaveState = m_cannonController.GenerateSaveState();
			saveState.m_basketSaveState = m_basketController.GenerateSaveState();
			return saveState;
		}

		/// <summary>
		/// The cannon goes first, so the basket gets the ball count with this round's awards.
		/// </summary>
		public void StartNextRound()
		{
			m_cannonController.SetupForNextLevel();
			m_basketController.SetupForNextLevel(m_cannonController.GetGameBallsCount());
		}

		public void AwardNewGameBall()
		{
			m_cannonController.AwardNewGameBall();
		}

		/// <summary>
		/// The round that ended the game has already set up cannon and basket; the cannon, locked
		/// since it fired, is freed for the continued play.
		/// </summary>
		public void ContinueFromGameOver()
		{
			GameManager.Instance.SetCannonInteractionAllowed(true);
		}

		public CannonController GetCannonController()
		{
			return m_cannonController;
		}

		public BasketController GetBasketController()
		{
			return m_basketController;
		}

		public CannonController.CannonType GetCannonType()
		{
			return m_cannonController.GetCurrentCannon().GetCannonType();
		}

		public Vector3 GetWorldHUDMarkerPosition()
		{
			return m_HUDMarker.position;
		}
	}
}
