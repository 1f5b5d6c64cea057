/*
 * Units spawned from registered inactive prefabs join the player or AI squad by character type and
 * leave it when they die. A move press sends the player squad to the ground under the cursor, and
 * AI units share out targets. The constructor starts the game through AchievementTests.StartGame,
 * empties both squad singletons, then builds the prefab pool, the script core controller and the
 * three prefabs the spawns use. Dispose empties the squads again and resets the in-game statics,
 * including the wipe count and the move flag, both of which the tests change.
 */
using UnityEngine;
using Xunit;

[Collection("Game")]
public class SquadTests : System.IDisposable
{
	/// <summary>
	/// The first test asserts that the first type joins the player squad and the second joins the
	/// AI squad.
	/// </summary>
	const GlobalDefines.CHARACTER _cJedi = GlobalDefines.CHARACTER._501ST_CLONE;
	const GlobalDefines.CHARACTER _cSith = GlobalDefines.CHARACTER.BATTLE_DROID_LIGHT;

	public SquadTests()
	{
		AchievementTests.StartGame();
		SquadPlayer._pInstance.ClearAllMembers(true);
		SquadAi._pInstance.ClearAllMembers(true);
		GameObject pools = new GameObject("PrefabPool");
		pools.SetActive(false);
		// The pool is set inactive first so that its empty prefab list is in place before its
		// Awake runs.
		pools.AddComponent<PrefabPool>().prefabList = new PrefabPool.PrefabSpawnerInfo[0];
		pools.SetActive(true);
		new GameObject("ScriptCoreController").AddComponent<ScriptCoreController>();
		RegisterPrefab("Lifebar").AddComponent<Lifebar>();
		RegisterPrefab("501st_Clone").AddComponent<Character>();
		RegisterPrefab("Battle_Droid_Light").AddComponent<Character>();
	}

	public void Dispose()
	{
		SquadPlayer._pInstance.ClearAllMembers(true);
		SquadAi._pInstance.ClearAllMembers(true);
		GlobalInGameData.ResetGameData();
		GlobalInGameData._pNumWipesThisMission = 0;
		GlobalInGameData._pCanMove = false;
		StandIn.Reset();
	}

	/// A prefab as the level's data names it, kept out of the world until cloned.
	static GameObject RegisterPrefab(string name)
	{
		GameObject prefab = new GameObject(name);
		prefab.SetActive(false);
		StandIn.RegisterResource(name, prefab);
		return prefab;
	}

	/// A unit as a spawner or build point makes it.
	static Actor Spawn(GlobalDefines.CHARACTER type, Vector3 pos)
	{
		Actor actor = Actor.CreateActor(type, pos);
		Assert.NotNull(actor._pCharacter);
		return actor;
	}

	static bool InSquad(SquadBase squad, Actor actor)
	{
		Vector3 pos = actor.transform.position;
		// Asking from the actor's own position with no exclusion (-1) returns the actor itself at
		// distance 0 only if it is a member.
		return squad.GetNearestSquadMember(ref pos, -1) == actor._pIdActor;
	}

	static bool Near(Actor actor, Vector3 pos)
	{
		// The loose 4-unit radius lets two members both count as at one pressed point.
		return (actor.transform.position - pos).magnitude < 4;
	}

	[Fact]
	public void UnitsJoinTheirSidesSquadAndLeaveItOnDeath()
	{
		Actor jedi = Spawn(_cJedi, new Vector3(0, 0, 0));
		Actor sith = Spawn(_cSith, new Vector3(10, 0, 0));

		Assert.True(InSquad(SquadPlayer._pInstance, jedi));
		Assert.False(InSquad(SquadAi._pInstance, jedi));
		Assert.True(InSquad(SquadAi._pInstance, sith));

		// 1000 damage kills the unit, which empties the AI squad and adds one kill.
		sith.TakeDamage(1000, GlobalDefines.DAMAGE_TYPE.LAZER, sith.transform.position, Vector3.forward);
		Assert.Equal(0, SquadAi._pInstance._pNumMembers);
		Assert.Equal(1, GlobalInGameData._pKillCount);

		// Losing the player's last member counts as one wipe.
		jedi.TakeDamage(1000, GlobalDefines.DAMAGE_TYPE.LAZER, jedi.transform.position, Vector3.forward);
		Assert.False(SquadPlayer._pInstance._pHasMembers);
		Assert.Equal(1, GlobalInGameData._pNumWipesThisMission);
	}

	[Fact]
	public void AMovePressSendsTheSquadToThePressedGround()
	{
		Actor first = Spawn(_cJedi, new Vector3(0, 0, 0));
		Actor second = Spawn(_cJedi, new Vector3(2, 0, 0));

		GameObject ground = new GameObject("Ground");
		ground.layer = GlobalDefines.GameDefines._cLayerEnvironment;
		ground.AddComponent<BoxCollider>().size = new Vector3(200, 1, 200);
		// The box is 1 high and centred at y -0.5, so its top is the plane y 0.
		ground.transform.position = new Vector3(0, -0.5f, 0);

		GameObject view = new GameObject("Camera");
		view.tag = "MainCamera";
		view.AddComponent<Camera>();
		// From (0,30,-30), looking at (0,0,10), the ray through the screen centre meets the ground
		// at (0,0,10), the pressed point asserted below.
		view.transform.position = new Vector3(0, 30, -30);
		view.transform.LookAt(new Vector3(0, 0, 10));

		SquadController controller = new GameObject("Hud").AddComponent<SquadController>();
		GlobalInGameData._pCanMove = true;
		StandIn.RunFrames(2);

		StandIn.SetMouse(new Vector3(Screen.width / 2, Screen.height / 2, 0), true);
		controller.OnValidMove(null);

		Vector3 pressed = new Vector3(0, 0, 10);
		Assert.True((SquadPlayer._pInstance._pPosition - pressed).magnitude < 0.1f);
		// The test waits up to 300 frames for both members to arrive and stop moving.
		Assert.True(StandIn.RunUntil(() => Near(first, pressed) && Near(second, pressed) && !first._pIsMoving && !second._pIsMoving, 300));
		Assert.True((SquadPlayer._pInstance._pPositionAverage - pressed).magnitude < 1.5f);
	}

	[Fact]
	public void AnAiSquadPutsAtMostFourOnATargetAndDropsTheDeadAndTheGone()
	{
		// Near sits at the origin, far at x 40, and the five droids at x 0 to 4 along z 5.
		Actor near = Spawn(_cJedi, new Vector3(0, 0, 0));
		Actor far = Spawn(_cJedi, new Vector3(40, 0, 0));
		Actor[] droids = new Actor[5];
		for (int i = 0; i < droids.Length; i++)
		{
			droids[i] = Spawn(_cSith, new Vector3(i, 0, 5));
		}
		StandIn.RunFrame();

		// Four of the five take the near unit and the fifth takes far, so no target gets more than
		// four.
		Assert.Equal(4, System.Array.FindAll(droids, d => d._pBrain._pIdActorBestTarget == near._pIdActor).Length);
		Assert.Single(droids, d => d._pBrain._pIdActorBestTarget == far._pIdActor);
		// Droid 0 at (0,0,5) is the one nearest the origin.
		Assert.Equal(droids[0]._pIdActor, near._pBrain._pIdActorBestTarget);

		// The unit is destroyed without dying; after a frame the four move to far and one is left
		// with no target (-1), still at most four per target.
		Object.Destroy(near.gameObject);
		StandIn.RunFrame();

		Assert.Equal(4, System.Array.FindAll(droids, d => d._pBrain._pIdActorBestTarget == far._pIdActor).Length);
		Assert.Single(droids, d => d._pBrain._pIdActorBestTarget == -1);

		far.TakeDamage(1000, GlobalDefines.DAMAGE_TYPE.LAZER, far.transform.position, Vector3.forward);
		StandIn.RunFrame();

		Assert.All(droids, d => Assert.Equal(-1, d._pBrain._pIdActorBestTarget));
	}

	[Fact]
	public void TheNearestMemberSkipsTheOneAskingAndNoneIsMinusOne()
	{
		Vector3 pos = new Vector3(0, 0, 0);
		// An empty squad answers -1.
		Assert.Equal(-1, SquadPlayer._pInstance.GetNearestSquadMember(ref pos, -1));

		Actor first = Spawn(_cJedi, new Vector3(1, 0, 0));
		Actor second = Spawn(_cJedi, new Vector3(3, 0, 0));
		Spawn(_cJedi, new Vector3(6, 0, 0));

		Assert.Equal(first._pIdActor, SquadPlayer._pInstance.GetNearestSquadMember(ref pos, -1));
		// Excluding first, the next nearest to the origin is at x 3, not the one at x 6.
		Assert.Equal(second._pIdActor, SquadPlayer._pInstance.GetNearestSquadMember(ref pos, first._pIdActor));
	}
}
