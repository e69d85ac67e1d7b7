/*
 * Exercises the peg board: how the endless board spawns, moves up each round and resumes from its
 * save. It also checks how each peg type (round, death, slow, shrink, spinning, force field) and
 * ball type behaves when hit. The PegBoard helpers boot a player past the tutorial with the
 * server's settings, build challenge levels from hand-placed grid cells and advance rounds.
 * PegTests imports them with using static. Balls are dropped by hand onto a peg, with a BallOwner
 * counting their deaths. Pegs are found by grid coordinates and checked against the grid's world
 * positions or their animator states.
 */
using System;
using System.Linq;
using Core.Audio;
using Core.Localisation;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Cell = PlinkoServerObject.Level.LevelCell;
using static PegBoard;

// The game as the bootstrap scene runs it, shared by the peg and tutorial tests.
internal static class PegBoard
{
	// The bootstrap scene for a player past the tutorial, with the server's settings in.
	public static void Boot()
	{
		ServerTest.RestartPastTutorial();
		ServerTest.FetchSettings();
	}

	public static Cell Cell(PegSpawner.TypeOfPegs type, int x, int y, int value = 1, int spin = 0)
	{
		// rotationalSpeed is always 2 here; a nonzero spin gives a rotating peg (spin 1 yields a
		// PegSpinner in the tests), and value is the hit count shown on the peg.
		return new Cell() { cellType = (int)type, positionX = x, positionY = y, value = value, rotationalDirection = spin, rotationalSpeed = 2 };
	}

	public static PegSpawner Challenge(params Cell[] cells)
	{
		Boot();
		// Loads the cells as challenge level 2 with five cannon balls; the spawner found
		// afterwards is the one that level built.
		Load(2, cells);
		return Object.FindObjectOfType<PegSpawner>();
	}

	public static void Load(int level, params Cell[] cells)
	{
		LevelManager.Instance.SetCurrentLevel(level);
		GameManager.Instance.LoadChallengeLevel(new PlinkoServerObject.Level() { cannon_balls = 5, cells = cells });
	}

	public static void NextRound()
	{
		// Reports both the cannon and the basket ready for the next round, then steps 30 times so
		// the board has finished moving before the caller checks positions.
		GameManager.Instance.CannonReadyForNextRoundStart();
		GameManager.Instance.BasketReadyForNextRoundStart();
		EngineHost.Step(30);
	}
}

public class PegTests : ServerTest
{
	/// <summary>
	/// Acts as the ball's owner: counts BallDead calls so tests can wait on a ball's death, and
	/// ignores simulated collisions.
	/// </summary>
	private class BallOwner : Ball.IDelegate
	{
		public int m_dead;
		public void BallDead(Ball ball) { m_dead++; }
		public void SimulatedBallCollision(ContactPoint2D contactPoint) { }
	}

	private static Vector3 Grid(int x, int y)
	{
		// World position of a grid cell from the peg settings, the reference every position assert
		// compares against.
		return ScriptableAccessor.Instance.m_pegSettings.GetPositionForGrid(x, y);
	}

	private static T PegAt<T>(int x, int y) where T : Peg
	{
		// Single throws when no peg, or more than one, of type T sits at (x, y), so a misplaced
		// cell fails the test here.
		return Object.FindObjectsOfType<T>().Single(p => p.GetPosX() == x && p.GetPosY() == y);
	}

	// A ball in flight, as after the cannon fired: the cannon no longer plots its aim.
	private static Ball DropBall(string prefab, Component onto, BallOwner owner)
	{
		GameManager.Instance.SetCannonInteractionAllowed(false);
		Ball ball = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Balls/" + prefab)).GetComponent<Ball>();
		// The ball starts 0.3 to the right of and 1.2 above the target, so it falls onto it off
		// centre; (0, -1, 0) aims it straight down and 3 is passed as Initialise's last argument.
		ball.transform.position = onto.transform.position + new Vector3(0.3f, 1.2f, 0f);
		ball.Initialise(owner, new Vector3(0f, -1f, 0f), 3f);
		return ball;
	}

	private static string State(Component peg)
	{
		AnimatorStateInfo state = peg.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
		// Returns the first of these state names that layer 0 is in, or null when it is in none of
		// them.
		return new[] { "HitPulse", "NearDeath", "Destroyed", "Budge", "StartState" }.FirstOrDefault(state.IsName);
	}

	[Fact]
	public void EndlessBoardSpawnsShuffledRowsOfRoundAndSquarePegsThatMoveUpEachRound()
	{
		Boot();
		GameManager.Instance.PlayFromHome();
		Peg[] pegs = Object.FindObjectsOfType<Peg>();
		// A fresh endless board has rows 0 to 2 and no two pegs in a row share a column. Only
		// round and square types appear, and every peg sits exactly on its grid cell.
		Assert.Equal(new[] { 0, 1, 2 }, pegs.Select(p => p.GetPosY()).Distinct().OrderBy(y => y));
		Assert.All(pegs.GroupBy(p => p.GetPosY()), row => Assert.Equal(row.Count(), row.Select(p => p.GetPosX()).Distinct().Count()));
		Assert.All(pegs, p => Assert.Contains(p.GetPegType(), new[] { PegSpawner.TypeOfPegs.ROUND, PegSpawner.TypeOfPegs.SQUARE }));
		Assert.All(pegs, p => Assert.Equal(Grid(p.GetPosX(), p.GetPosY()), p.transform.position));

		NextRound();
		// After a round each peg's row index has grown by one, while it has moved 1.7 up from its
		// old cell, Grid(x, y - 1). A new row brings the indices to 0 to 3.
		Assert.All(pegs, p => Assert.Equal(Grid(p.GetPosX(), p.GetPosY() - 1) + new Vector3(0f, 1.7f, 0f), p.transform.position));
		Assert.Equal(new[] { 0, 1, 2, 3 }, Object.FindObjectsOfType<Peg>().Select(p => p.GetPosY()).Distinct().OrderBy(y => y));
	}

	[Fact]
	public void EndlessBoardIsResumedFromItsSave()
	{
		Boot();
		GameManager.Instance.PlayFromHome();
		NextRound();
		// Fingerprints every peg as "x,y=value type", sorted, so the resumed board can be compared
		// as a whole.
		string[] board = Object.FindObjectsOfType<Peg>().Select(p => p.GetPosX() + "," + p.GetPosY() + "=" + p.GetValue() + p.GetPegType()).OrderBy(s => s).ToArray();

		// Quitting saves the run; Reset and a new Boot then load it as a fresh launch would.
		EngineHost.ApplicationQuit();
		EngineHost.Reset();
		Boot();
		GameManager.Instance.PlayFromHome();
		Peg[] pegs = Object.FindObjectsOfType<Peg>();
		Assert.Equal(board, pegs.Select(p => p.GetPosX() + "," + p.GetPosY() + "=" + p.GetValue() + p.GetPegType()).OrderBy(s => s));
		Assert.All(pegs, p => Assert.Equal(Grid(p.GetPosX(), p.GetPosY()), p.transform.position));
	}

	[Fact]
	public void PegCountsDownItsHitsWithAPulseThenDiesWithItsEffect()
	{
		// The peg at (0,0) keeps a second killable peg on the board, so killing the tested peg
		// does not win the challenge; the tested peg starts at 2 hits.
		Challenge(Cell(PegSpawner.TypeOfPegs.ROUND, 3, 1, 2), Cell(PegSpawner.TypeOfPegs.ROUND, 0, 0));
		Peg peg = PegAt<Peg>(3, 1);
		TextMeshPro text = peg.GetComponentInChildren<TextMeshPro>();
		Assert.Equal("2", text.text);
		BallOwner owner = new BallOwner();
		DropBall("Ball", peg, owner);
		// Each drop is one hit. Going from 2 to 1 plays HitPulse. Going from 1 to 0 marks the peg
		// awaiting death, turns its collider off and spawns the hit effect at its position before
		// the peg is destroyed.
		StepUntil(() => text.text == "1");
		Assert.Equal("HitPulse", State(peg));
		Assert.False(peg.GetIsAwaitingDeath());

		DropBall("Ball", peg, owner);
		StepUntil(() => text.text == "0");
		Assert.True(peg.GetIsAwaitingDeath());
		Assert.False(peg.GetComponent<Collider2D>().enabled);
		Assert.Equal(peg.transform.position, GameObject.Find("PegHitVFX(Clone)").transform.position);
		// Unity's == treats the destroyed peg as null.
		StepUntil(() => peg == null);
		Assert.False(GameManager.Instance.IsGameOver());
	}

	[Fact]
	public void ChallengeIsWonWhenTheLastKillablePegDies()
	{
		// The DEATH peg does not count as killable: killing the first round peg leaves the game
		// running, and killing the second wins even though the death peg remains.
		PegSpawner spawner = Challenge(Cell(PegSpawner.TypeOfPegs.ROUND, 3, 1), Cell(PegSpawner.TypeOfPegs.DEATH, 1, 1), Cell(PegSpawner.TypeOfPegs.ROUND, 5, 1));
		PegAt<Peg>(3, 1).StartPegDeath();
		EngineHost.Step(30);
		Assert.False(spawner.IsGameOver());

		PegAt<Peg>(5, 1).StartPegDeath();
		StepUntil(() => Object.FindObjectOfType<ChallengeWonMenu>() != null);
		Assert.True(spawner.IsGameOver());
		Assert.False(GameManager.Instance.GetCannonInteractionAllowed());
	}

	[Fact]
	public void ChallengeIsLostWhenPegsReachTheTopAndTheBoardFalls()
	{
		// The peg in row 5 moves to 6 after one round and plays NearDeath. On the next round it
		// cannot rise past 6, so the game is lost. It stays in row 6, every peg gets a Rigidbody2D
		// and falls more than a unit in 30 steps, and then the challenge game-over screen appears.
		PegSpawner spawner = Challenge(Cell(PegSpawner.TypeOfPegs.ROUND, 3, 5), Cell(PegSpawner.TypeOfPegs.ROUND, 2, 2));
		Peg top = PegAt<Peg>(3, 5);
		Assert.Null(State(top));
		NextRound();
		Assert.Equal(6, top.GetPosY());
		Assert.Equal("NearDeath", State(top));
		Assert.False(spawner.IsGameOver());

		NextRound();
		Assert.True(spawner.IsGameOver());
		Assert.Equal(6, top.GetPosY());
		Assert.All(Object.FindObjectsOfType<Peg>(), p => Assert.NotNull(p.GetComponent<Rigidbody2D>()));
		float y = top.transform.position.y;
		EngineHost.Step(30);
		Assert.True(top.transform.position.y < y - 1f);
		StepUntil(() => Object.FindObjectOfType<GameOverChallenge>() != null);
	}

	[Fact]
	public void NoBudgeHoldsTheEndlessBoardStillForItsRounds()
	{
		Boot();
		GameManager.Instance.PlayFromHome();
		PegSpawner spawner = Object.FindObjectOfType<PegSpawner>();
		Peg[] pegs = Object.FindObjectsOfType<Peg>();
		// NO_BUDGE is selected before the round starts. The next round then keeps every peg in
		// place and adds none. The round after moves the board again (highest row 2 to 3) and
		// spawns a new row.
		GameEvents.SendPowerUpSelectedEvent(GameManager.PowerUpType.NO_BUDGE);

		NextRound();
		Assert.True(spawner.IsNoBudgeActive());
		Assert.Equal(pegs.Length, Object.FindObjectsOfType<Peg>().Length);
		Assert.All(pegs, p => Assert.Equal(Grid(p.GetPosX(), p.GetPosY()), p.transform.position));
		Assert.Equal(2, pegs.Max(p => p.GetPosY()));

		NextRound();
		Assert.False(spawner.IsNoBudgeActive());
		Assert.Equal(3, pegs.Max(p => p.GetPosY()));
		Assert.True(Object.FindObjectsOfType<Peg>().Length > pegs.Length);
	}

	[Fact]
	public void ForcefieldTakesThePegInItsCellOutOfPlayUntilTheBoardMoves()
	{
		// A force field and a round peg share cell (2,3), with another peg at (2,2), and the peg
		// inside has no collider. After a round the board moves up. The peg from (2,3) leaves the
		// field and is hittable again, and the one from (2,2), now at (2,3), is inside with its
		// collider off.
		Challenge(Cell(PegSpawner.TypeOfPegs.FORCE_FIELD, 2, 3), Cell(PegSpawner.TypeOfPegs.ROUND, 2, 3), Cell(PegSpawner.TypeOfPegs.ROUND, 2, 2));
		Forcefield field = Object.FindObjectOfType<Forcefield>();
		Peg inside = PegAt<Peg>(2, 3);
		Assert.Same(inside, field.GetPegInside());
		Assert.False(inside.GetComponent<Collider2D>().enabled);
		Assert.True(PegAt<Peg>(2, 2).GetComponent<Collider2D>().enabled);

		NextRound();
		Assert.Same(PegAt<Peg>(2, 3), field.GetPegInside());
		Assert.True(inside.GetComponent<Collider2D>().enabled);
		Assert.False(field.GetPegInside().GetComponent<Collider2D>().enabled);
	}

	[Fact]
	public void ForcefieldLoadsAtItsGridCellAndSlidesBetweenTwoColumnsEachRound()
	{
		Challenge(Cell(PegSpawner.TypeOfPegs.FORCE_FIELD, 2, 3), Cell(PegSpawner.TypeOfPegs.ROUND, 4, 2));
		Forcefield field = Object.FindObjectOfType<Forcefield>();
		Assert.Equal(Grid(2, 3), field.transform.position);

		NextRound();
		// Compared to 3 decimal places. After one round the field's x is that of cell (2,4). After
		// two it is back at cell (2,3) in both x and y, and after three it is at (2,4)'s x again.
		Assert.Equal(Grid(2, 4).x, field.transform.position.x, 3);
		NextRound();
		Assert.Equal(Grid(2, 3).x, field.transform.position.x, 3);
		Assert.Equal(Grid(2, 3).y, field.transform.position.y, 3);
		NextRound();
		Assert.Equal(Grid(2, 4).x, field.transform.position.x, 3);
	}

	[Fact]
	public void SpinningPegTurnsWithItsLoopSoundUntilItDies()
	{
		Challenge(Cell(PegSpawner.TypeOfPegs.ROUND, 3, 1, 1, 1), Cell(PegSpawner.TypeOfPegs.ROUND, 0, 0));
		PegSpinner spinner = PegAt<PegSpinner>(3, 1);
		// spin 1 made the peg at (3,1) a PegSpinner; its loop sound plays on audio channel 3.
		AudioSource loop = AudioManager.Instance.GetChannel(3).GetAudioSource();
		// One step lets the spinner start before its angle is read. Five more turn it 10 degrees,
		// 2 per step, the same as the rotationalSpeed Cell sets. Quaternion.Angle ignores the
		// direction of turn.
		EngineHost.Step();
		float angle = spinner.transform.eulerAngles.z;
		EngineHost.Step(5);
		Assert.Equal(10f, Quaternion.Angle(Quaternion.Euler(0f, 0f, angle), spinner.transform.rotation), 2);
		Assert.True(loop.isPlaying);

		// Starting the peg's death stops the loop at once, without a step.
		spinner.StartPegDeath();
		Assert.False(loop.isPlaying);
	}

	[Fact]
	public void DeathPegKillsTheBallWithAnEffectTurnedTowardsTheHit()
	{
		Challenge(Cell(PegSpawner.TypeOfPegs.DEATH, 3, 1), Cell(PegSpawner.TypeOfPegs.ROUND, 0, 0));
		DeathPeg peg = PegAt<DeathPeg>(3, 1);
		BallOwner owner = new BallOwner();
		Ball ball = DropBall("Ball", peg, owner);
		StepUntil(() => owner.m_dead > 0);

		Transform vfx = peg.GetComponentInChildren<DeathPegVFX>().transform;
		Vector3 hit = (ball.transform.position - peg.transform.position).normalized;
		// The effect's up axis, rotated into world space, must line up with the direction from the
		// peg to where the ball died (|dot| above 0.98, either sense). The ball dies once and the
		// death peg itself survives.
		Assert.True(Mathf.Abs(Vector3.Dot(vfx.rotation * new Vector3(0f, 1f, 0f), hit)) > 0.98f);
		Assert.Equal(1, owner.m_dead);
		Assert.False(peg.GetIsAwaitingDeath());
	}

	[Fact]
	public void ExplosiveBallSaysBoomAndKillsEveryPegWithinItsRadius()
	{
		// The round pegs at (3,1) and (5,1) and the slow peg at (4,2) lie near the drop point; the
		// peg at (0,0) is far from it.
		Challenge(Cell(PegSpawner.TypeOfPegs.ROUND, 3, 1), Cell(PegSpawner.TypeOfPegs.SLOW, 4, 2), Cell(PegSpawner.TypeOfPegs.ROUND, 5, 1), Cell(PegSpawner.TypeOfPegs.ROUND, 0, 0));
		BallOwner owner = new BallOwner();
		Ball ball = DropBall("ExplosiveBall", PegAt<Peg>(3, 1), owner);
		Assert.Equal(TextManager.Get("ExplosiveBall.Boom"), ball.GetComponentInChildren<TextMeshPro>().text);
		Peg[] near = { PegAt<Peg>(3, 1), PegAt<Peg>(4, 2), PegAt<Peg>(5, 1) };
		Peg far = PegAt<Peg>(0, 0);

		StepUntil(() => owner.m_dead > 0);
		// A near peg may already be destroyed (null by Unity's ==) or still awaiting death. The
		// far one is untouched, and the exploded ball's body has been made static.
		Assert.All(near, p => Assert.True(p == null || p.GetIsAwaitingDeath()));
		Assert.False(far.GetIsAwaitingDeath());
		Assert.Equal(RigidbodyType2D.Static, ball.GetComponent<Rigidbody2D>().bodyType);
	}

	[Fact]
	public void ShrinkPegShrinksTheBall()
	{
		Challenge(Cell(PegSpawner.TypeOfPegs.SHRINK, 3, 1), Cell(PegSpawner.TypeOfPegs.ROUND, 0, 0));
		Ball ball = DropBall("Ball", PegAt<ShrinkPeg>(3, 1), new BallOwner());
		float size = ball.transform.localScale.x;
		// Waits for any change in the ball's scale, then requires it to be smaller.
		StepUntil(() => ball.transform.localScale.x != size);
		Assert.True(ball.transform.localScale.x < size);
	}

	[Fact]
	public void SlowPegStopsTheBallOnceUntilTheBallLeavesIt()
	{
		Challenge(Cell(PegSpawner.TypeOfPegs.SLOW, 3, 1), Cell(PegSpawner.TypeOfPegs.ROUND, 0, 0));
		SlowPeg peg = PegAt<SlowPeg>(3, 1);
		Ball ball = DropBall("Ball", peg, new BallOwner());
		Rigidbody2D body = ball.GetComponent<Rigidbody2D>();
		int id = peg.gameObject.GetInstanceID();
		float fastest = 0f;
		// Steps until the ball records a collision with this peg's instance ID, tracking its
		// highest speed, and fails after 300 frames; at contact the speed must be under half that
		// peak.
		for (int frames = 0; !ball.HasBallCollidedBefore(id); frames++)
		{
			Assert.True(frames < 300, "never hit");
			fastest = Mathf.Max(fastest, body.velocity.magnitude);
			EngineHost.Step();
		}
		Assert.True(body.velocity.magnitude < fastest / 2, body.velocity.magnitude + " of " + fastest);

		// The collision record is cleared only once the ball has moved away, over 0.9 units from
		// the peg, so the slowdown applies once per contact.
		StepUntil(() => !ball.HasBallCollidedBefore(id));
		Assert.True((ball.transform.position - peg.transform.position).magnitude > 0.9f);
	}
}
