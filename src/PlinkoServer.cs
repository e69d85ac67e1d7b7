/*
 * Extends the server singleton for Plinko by registering its object types under the keys "game"
 * and "pancake_level" after the base types, and by stamping each new auth player with a game id.
 */
using PlinkoServerObject;
using Evrario;

public class PlinkoServer : Server
{
	public new static PlinkoServer Instance
	{
		get
		{
			return Core.Utils.MonoSingleton<Server>.GetTypedInstance<PlinkoServer>();
		}
	}
	
	public override void RegisterServerObjects()
	{
		base.RegisterServerObjects();
		new ServerObjectDocument();
		ServerObjectFactory.RegisterType<PlinkoGameSettings>("game");
		ServerObjectFactory.RegisterType<Level>("pancake_level");
	}

	protected override void NewAuthPlayer()
	{
		base.NewAuthPlayer();
		// Set after base.NewAuthPlayer, so this value replaces any id the base call wrote.
		AuthDetails.authGameId = "pancake";
	}
}
