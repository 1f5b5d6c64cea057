using System;
using BrainsAndBehaviours;
using GlobalDefines;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests of one xUnit collection never run in parallel, which matters because these tests share the
/// level and static game data.
/// </summary>
[Collection("Game")]
public class AiTests : IDisposable
{
	/// The game's level (GameLevel) seen from a higher camera, its melee characters animated (a half-second one-shot
	/// that swings the weapon hand forward); the boss's mines are in its prefab pool.
	public AiTests()
	{
		GameLevel.Start(30f);
		foreach (CHARACTER melee in new[] { CHARACTER.DOOKU, CHARACTER.RANCOR }) GameLevel.Animated(melee, 0.5f, 3.5f);
	}

	public void Dispose()
	{
		GameLevel.End();
	}

	/// A path network as a level lays it out: nodes at the points given, each linked to the nodes listed for it.
	static PathNodeGroup Path(Vector3[] points, int[][] links)
	{
		GameObject go = new GameObject("Path");
		// The object is built inactive so the group and its nodes don't wake before pathNodes and
		// the links are filled in. SetActive(true) then wakes them in one pass, the group before
		// its child nodes.
		go.SetActive(false);
		PathNodeGroup group = go.AddComponent<PathNodeGroup>();
		group.pathNodes = new PathNode[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			PathNode node = GameLevel.Child(go, "node" + i, points[i]).gameObject.AddComponent<PathNode>();
			// Ids index the points array: links { 1, 2 } for node 0 joins it to nodes 1 and 2.
			node.nodeLinkData = Array.ConvertAll(links[i], id => new NodeLink { linkToNodeId = id });
			group.pathNodes[i] = node;
		}
		go.SetActive(true);
		return group;
	}

	/// A trigger volume of the given kind round a point that enemy units set off.
	static T Trigger<T>(Vector3 at, Action<T> setup = null) where T : TriggerBase
	{
		return GameLevel.Volume<T>(at, new Vector3(4, 4, 4), t =>
		{
			t._triggerOnPlayer = false;
			t._triggerOnEnemy = true;
			if (setup != null) setup(t);
		});
	}

	/// Pooled objects of this name out in the level.
	static int CountOut(string name)
	{
		int count = 0;
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
		{
			// Only active objects with no parent count, so pooled objects still parented elsewhere
			// are left out.
			if (t.name == name && t.parent == null && t.gameObject.activeInHierarchy) { count++; }
		}
		return count;
	}

	[Fact]
	public void TroopPicksNearestEnemyClosesToRangeAndShootsIt()
	{
		Actor near = GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 0, 0);
		Actor far = GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 0, -10);
		Actor droid = GameLevel.Spawn(CHARACTER.BATTLE_DROID_LIGHT, 0, 40);
		float health = near._pHealth;

		// The droid at z 40 is 40 units from near and 50 from far, so near is its best target
		// after two frames.
		StandIn.RunFrames(2);
		Assert.Equal(near._pIdActor, droid._pBrain._pIdActorBestTarget);
		// The droid must close in and stop no more than 30 units from near, having hit it by then
		// and left far untouched.
		Assert.True(StandIn.RunUntil(() => !droid._pIsMoving && Vector3.Distance(droid.transform.position, near.transform.position) <= 30f, 300));

		Assert.True(near._pHealth < health);
		Assert.Equal(far._pHealthMax, far._pHealth);
	}

	[Fact]
	public void MeleeAttackerClosesAndStrikes()
	{
		Actor clone = GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 0, 0);
		Actor dooku = GameLevel.Spawn(CHARACTER.DOOKU, 0, 10);
		float health = clone._pHealth;

		Assert.True(StandIn.RunUntil(() => clone._pHealth < health, 300));

		// Dooku stops 3 to 5 units short of the trooper and requests melee attack 1.
		Assert.InRange(Vector3.Distance(dooku.transform.position, clone.transform.position), 3f, 5f);
		Assert.Equal(1, dooku._pBrain.getRequestedMelee());
	}

	[Fact]
	public void RancorWalksThePitTowardTheSquadThenRoamsFreeAndBites()
	{
		Actor clone = GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 0, 0);
		Actor rancor = GameLevel.Spawn(CHARACTER.RANCOR, 1, 23);
		// Node 0 at (0, 0, 20) links to node 1 at (-2, 0, 12), toward the squad, and to node 2 at
		// (8, 0, 20), to the east. Nodes 1 and 2 link back only to node 0.
		PathNodeGroup pit = Path(new[] { new Vector3(0, 0, 20), new Vector3(-2, 0, 12), new Vector3(8, 0, 20) },
			new[] { new[] { 1, 2 }, new[] { 0 }, new[] { 0 } });
		rancor._pBrain.PushBehaviour(BEHAVIOUR.VCS_TRAVERS_LINK_RANCOR_IN_PIT, BTYPE.MOVE, false);
		rancor._pBrain.VogonConstructorScriptEnter(ref pit);
		float health = clone._pHealth, eastmost = 0;

		Assert.True(StandIn.RunUntil(() => rancor.transform.position.z < 13f, 150));
		Assert.Equal(BEHAVIOUR.VCS_TRAVERS_LINK_RANCOR_IN_PIT, rancor._pBrain._pMoveBehaviour._pBehaviour);
		// Reaching z below 13 means the rancor walked to node 1 while still in the pit behaviour.
		// Keeping x under 1.5 until the bite shows it never headed for node 2.
		Assert.True(StandIn.RunUntil(() => { eastmost = Mathf.Max(eastmost, rancor.transform.position.x); return clone._pHealth < health; }, 300));

		Assert.Equal(BEHAVIOUR.MOVE_RANCOR_FREE, rancor._pBrain._pMoveBehaviour._pBehaviour);
		Assert.True(eastmost < 1.5f);
		Assert.Contains(rancor._pBrain.getRequestedMelee(), new[] { 1, 2 });
	}

	[Fact]
	public void EnemyShipSweepsPastTheSquadAndBackShootingAsItComes()
	{
		Actor xWing = GameLevel.Spawn(CHARACTER.X_WING, 0, 0);
		Actor tie = GameLevel.Spawn(CHARACTER.TIE_FIGHTER, 5, 40);
		float health = xWing._pHealth;

		Assert.Equal(BEHAVIOUR.MOVE_STARSHIP_SWEEP, tie._pBrain._pMoveBehaviour._pBehaviour);
		// Spawned 40 ahead and 5 to the side, the TIE must fly past the X-wing to z below -10 and
		// leave the camera view. It must then come back above z 10.
		Assert.True(StandIn.RunUntil(() => tie.transform.position.z < -10f, 150));
		Assert.True(StandIn.RunUntil(() => !tie._pIsInCameraViewPart, 60));
		Assert.True(StandIn.RunUntil(() => tie.transform.position.z > 10f, 150));

		Assert.True(xWing._pHealth < health);
	}

	[Fact]
	public void UpScrollerShipShootsFliesOnScreenThenRamsTheSquad()
	{
		// The flag is set before spawning, and the scroller movement is checked before any frame
		// runs.
		GlobalInGameData._pUpScrollingShooter = true;
		Actor xWing = GameLevel.Spawn(CHARACTER.X_WING, 0, 0);
		Actor tie = GameLevel.Spawn(CHARACTER.TIE_FIGHTER, 5, 40);
		xWing._pBrain.PushBehaviour(BEHAVIOUR.NONE, BTYPE.ATTACK, true);
		tie._pBrain.PushBehaviour(BEHAVIOUR.ATTACK_SHIP_SPACE, BTYPE.ATTACK, true);
		float health = xWing._pHealth;

		Assert.Equal(BEHAVIOUR.MOVE_STARSHIP_SCROLLER, tie._pBrain._pMoveBehaviour._pBehaviour);
		Assert.True(StandIn.RunUntil(() => UnityEngine.Object.FindObjectsOfType(typeof(Ammo)).Length > 0, 60));
		Assert.True(tie._pIsAlive);
		// The TIE is still alive when its first shots are out. It must then die within 150 frames,
		// and the X-wing must have lost at least 50 health.
		Assert.True(StandIn.RunUntil(() => !tie._pIsAlive, 150));

		Assert.True(xWing._pHealth <= health - 50);
	}

	[Fact]
	public void Jek14DodgesAndFleesThenConfrontsLayingMines()
	{
		// A fixed seed makes the dodges the same on every run, so the x and z checkpoints below
		// hold.
		UnityEngine.Random.seed = 1;
		GameLevel.Spawn(CHARACTER.X_WING, 0, 0);
		Actor jek = GameLevel.Spawn(CHARACTER.JEK_14_STARFIGHTER, 0, 30);
		BrainActorBase brain = jek._pBrain;
		brain.PushBehaviour(BEHAVIOUR.MOVE_JEK14_STARSHIP_FLEE, BTYPE.MOVE);
		brain.PushBehaviour(BEHAVIOUR.ATTACK_RANGED_JEK14_BOSS, BTYPE.ATTACK, true);

		Assert.True(StandIn.RunUntil(() => jek.transform.position.x < -8f, 60));
		float dodge = jek._pNavMeshAgent.speed;
		Assert.True(StandIn.RunUntil(() => jek.transform.position.x > 8f, 120));
		Assert.True(StandIn.RunUntil(() => jek.transform.position.z > 48f, 300));
		// ten seconds on, the next round of dodges is flown at the dodge speed again
		Assert.True(StandIn.RunUntil(() => jek.transform.position.z < 40f, 400));
		Assert.Equal(dodge, jek._pNavMeshAgent.speed);
		// No mines are laid while fleeing. The confrontation behaviour has to put at least one out
		// within 60 frames, and once it is popped the sweep is left.
		Assert.Equal(0, CountOut("ExplosiveMine"));

		brain.PopBehaviour(BEHAVIOUR.MOVE_JEK14_STARSHIP_FLEE, BTYPE.MOVE);
		brain.PushBehaviour(BEHAVIOUR.MOVE_JEK14_STARSHIP_CONFRONTATION, BTYPE.MOVE);
		Assert.True(StandIn.RunUntil(() => CountOut("ExplosiveMine") > 0, 60));

		brain.PopBehaviour(BEHAVIOUR.MOVE_JEK14_STARSHIP_CONFRONTATION, BTYPE.MOVE);
		Assert.Equal(BEHAVIOUR.MOVE_STARSHIP_SWEEP, brain._pMoveBehaviour._pBehaviour);
	}

	[Fact]
	public void NeutralFollowsTheSquadWithinRangeAndEnemySeeksItUntilInRange()
	{
		Actor clone = GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 0, 0);
		Actor artoo = GameLevel.Spawn(CHARACTER.ARTOO, 3, 5, true);
		Actor droid = GameLevel.Spawn(CHARACTER.BATTLE_DROID_LIGHT, 0, 45);
		artoo._pBrain.PushBehaviour(BEHAVIOUR.NEUTRAL_FOLLOW_SQUAD_IN_RANGE, BTYPE.MOVE);
		droid._pBrain.PushBehaviour(BEHAVIOUR.SEEK_PLAYER, BTYPE.MOVE);
		StandIn.RunFrames(2);
		SquadPlayer._pInstance._pPosition = new Vector3(-10, 0, -10);

		Assert.True(StandIn.RunUntil(() => droid._pBrain._pMoveBehaviour._pBehaviour != BEHAVIOUR.SEEK_PLAYER, 300));
		Assert.Equal(BEHAVIOUR.MOVE_WITHIN_RANGE, droid._pBrain._pMoveBehaviour._pBehaviour);
		Assert.True(droid._pBrain._pHasTargetValid);
		Assert.True(droid.transform.position.z < 40f);

		Assert.True(StandIn.RunUntil(() => !artoo._pIsMoving && Vector3.Distance(artoo.transform.position, clone.transform.position) < 8f, 300));
		// The bounds are about 3.16 and 5.48 units from the squad position moved to (-10, 0, -10).
		Assert.InRange(Vector3.Distance(artoo.transform.position, SquadPlayer._pInstance._pPosition), Mathf.Sqrt(10), Mathf.Sqrt(30));
	}

	[Fact]
	public void SquadSideUnitIsNotSteeredByKeepingWithinRangeOfTheSquad()
	{
		Actor clone = GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 0, 0);
		Actor droid = GameLevel.Spawn(CHARACTER.BATTLE_DROID_LIGHT, 0, 45);
		droid._pBrain.PushBehaviour(BEHAVIOUR.NONE, BTYPE.MOVE);
		clone._pBrain.PushBehaviour(BEHAVIOUR.MOVE_WITHIN_RANGE_OF_SQUAD, BTYPE.MOVE);

		StandIn.RunFrames(100);
		// The squad-side trooper keeps its spawn point through 100 frames, while the enemy is held
		// still by NONE.
		Assert.Equal(Vector3.zero, clone.transform.position);
	}

	[Fact]
	public void PatrolWalksThePathNodeToNodeWaitingOnAThreatAndStoppingAtAStopNode()
	{
		GameLevel.Spawn(CHARACTER.CLONE_TROOPER, -40, 0);
		Actor droid = GameLevel.Spawn(CHARACTER.BATTLE_DROID_LIGHT, 28, -2);
		BrainActorBase brain = droid._pBrain;
		// Three nodes in a chain, 0 to 1 to 2, run north between x 30 and 34. Node 1 has an
		// at-node behaviour, and the droid starts just south of node 0.
		PathNodeGroup path = Path(new[] { new Vector3(30, 0, 0), new Vector3(34, 0, 20), new Vector3(30, 0, 40) },
			new[] { new[] { 1 }, new[] { 0, 2 }, new[] { 1 } });
		path.pathNodes[1].atNodeBehaviour = BEHAVIOUR.VCS_AT_NODE_DEFAULT;
		brain.PushBehaviour(BEHAVIOUR.VCS_TRAVERS_LINK_WAIT_ON_THREAT, BTYPE.MOVE);
		brain.VogonConstructorScriptEnter(ref path);

		Assert.True(StandIn.RunUntil(() => droid.transform.position.z > 2f, 60));
		// The squad moved to (10, 0, 8), near the path, is the threat. After ten frames to settle,
		// the droid must not move for 30 more.
		SquadPlayer._pInstance.ForceSquadPosition(new Vector3(10, 0, 8));
		StandIn.RunFrames(10);
		Vector3 held = droid.transform.position;
		StandIn.RunFrames(30);
		Assert.Equal(held, droid.transform.position);

		// With the squad sent back to (-40, 0, 0), the droid resumes and pauses at node 1 (z 20).
		// It walks the next link and ends in MOVE_WITHIN_RANGE past z 38, by node 2.
		SquadPlayer._pInstance.ForceSquadPosition(new Vector3(-40, 0, 0));
		Assert.True(StandIn.RunUntil(() => brain._pMoveBehaviour._pBehaviour == BEHAVIOUR.VCS_AT_NODE_DEFAULT, 200));
		Assert.InRange(droid.transform.position.z, 18f, 20f);
		Assert.True(StandIn.RunUntil(() => brain._pMoveBehaviour._pBehaviour == BEHAVIOUR.VCS_TRAVERS_LINK_DEFAULT, 90));
		Assert.True(StandIn.RunUntil(() => brain._pMoveBehaviour._pBehaviour == BEHAVIOUR.MOVE_WITHIN_RANGE, 200));
		Assert.True(droid.transform.position.z > 38f);
	}

	[Fact]
	public void MoveToPositionAndReturnHomeOrdersFinishOnArrival()
	{
		Actor droid = GameLevel.Spawn(CHARACTER.BATTLE_DROID_LIGHT, 0, 0);
		// The 4-unit trigger sits on the droid's spawn point, so the droid is inside it from the
		// start and sets it off within ten frames.
		MoveToPositionNoDelayTrigger move = Trigger<MoveToPositionNoDelayTrigger>(Vector3.zero, t => t._position = new Vector3(6, 0, 9));

		Assert.True(StandIn.RunUntil(() => droid._pBrain._pMoveBehaviour._pBehaviour == BEHAVIOUR.MOVE_TO_POSIITON, 10));
		Assert.True(StandIn.RunUntil(() => droid._pBrain._pMoveBehaviour._pBehaviour != BEHAVIOUR.MOVE_TO_POSIITON, 150));
		Assert.True(Vector3.Distance(droid.transform.position, move._position) < 1.5f);

		// The return-home trigger is dropped where the droid now stands. Home is its spawn point
		// at the origin.
		Trigger<ReturnHomeTrigger>(droid.transform.position);
		Assert.True(StandIn.RunUntil(() => droid._pBrain._pMoveBehaviour._pBehaviour == BEHAVIOUR.RETURN_HOME, 10));
		Assert.True(StandIn.RunUntil(() => droid._pBrain._pMoveBehaviour._pBehaviour != BEHAVIOUR.RETURN_HOME, 150));
		Assert.True(droid.transform.position.magnitude < 1.5f);
		Assert.Equal(BEHAVIOUR.MOVE_WITHIN_RANGE, droid._pBrain._pMoveBehaviour._pBehaviour);
	}

	[Fact]
	public void StackedAndBuildScreenPausedBehavioursHoldTheirUnitsAndResume()
	{
		GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 0, 0);
		Actor droid = GameLevel.Spawn(CHARACTER.BATTLE_DROID_LIGHT, 0, 45);
		Actor rancor = GameLevel.Spawn(CHARACTER.RANCOR, 20, 45);
		BrainActorBase brain = droid._pBrain;
		StandIn.RunFrames(10);
		Assert.True(droid._pIsMoving && rancor._pIsMoving);

		// NONE with NO_CHANGE above it leaves no move behaviour and the droid standing. Popping
		// with NUM_BTYPE and pushing USE_DEFAULT gets it moving again.
		brain.PushBehaviour(BEHAVIOUR.NONE, BTYPE.MOVE);
		brain.PushBehaviour(BEHAVIOUR.NO_CHANGE, BTYPE.MOVE);
		StandIn.RunFrames(5);
		Assert.Null(brain._pMoveBehaviour);
		Assert.False(droid._pIsMoving);
		brain.PopBehaviour(BEHAVIOUR.NONE, BTYPE.NUM_BTYPE);
		brain.PushBehaviour(BEHAVIOUR.USE_DEFAULT, BTYPE.MOVE);
		StandIn.RunFrames(5);
		Assert.True(droid._pIsMoving);
		brain.PopBehaviour(BEHAVIOUR.MOVE_WITHIN_RANGE, BTYPE.MOVE);
		Assert.Null(brain._pMoveBehaviour);
		brain.PushBehaviour(BEHAVIOUR.USE_DEFAULT, BTYPE.MOVE);

		// the rancor keeps running while the build screen is open: back to where it was spawned
		StandIn.RunFrames(40);
		GlobalInGameData._pBuildScreenActive = true;
		StandIn.RunFrames(5);
		// (20, 0, 45) is the rancor's spawn point. In ten build-screen frames the droid must not
		// move, while the rancor gets more than a unit nearer home.
		Vector3 droidAt = droid.transform.position, home = new Vector3(20, 0, 45);
		float rancorFromHome = Vector3.Distance(rancor.transform.position, home);
		StandIn.RunFrames(10);
		Assert.Equal(droidAt, droid.transform.position);
		Assert.True(Vector3.Distance(rancor.transform.position, home) < rancorFromHome - 1f);

		GlobalInGameData._pBuildScreenActive = false;
		StandIn.RunFrames(10);
		Assert.NotEqual(droidAt, droid.transform.position);
	}

	[Fact]
	public void WalkerTurretTurnsWithinItsLimitsOntoItsTargetAndHoldsThere()
	{
		Actor atte = GameLevel.Spawn(CHARACTER.AT_TE, 0, 0);
		atte._pBrain.PushBehaviour(BEHAVIOUR.NONE, BTYPE.MOVE);
		GameLevel.CharacterPrefab(CHARACTER.CHILD_CHAR);
		GameObject turret = GameLevel.Child(atte._pCharacter.gameObject, "Turret", new Vector3(0, 2, 0)).gameObject;
		// The turret stays inactive while its child script and fields are set, so the script wakes
		// with its parent and range in place.
		turret.SetActive(false);
		ActorChildChar child = turret.AddComponent<ActorChildChar>();
		GameLevel.Set(child, "_characterType", CHARACTER.CHILD_CHAR);
		child._parentCharacter = atte._pCharacter;
		// 15 = (60 + -30) / 2 and 45 = (60 - -30) / 2, so the turret turns between -30 and 60
		// degrees. The droid at (7, 7) lies at atan2(7, 7) = 45 degrees.
		child._yRotRange = new Vector2(60, -30);
		turret.SetActive(true);
		Actor droid = GameLevel.Spawn(CHARACTER.BATTLE_DROID_LIGHT, 7, 7);
		droid._pBrain.PushBehaviour(BEHAVIOUR.NONE, BTYPE.MOVE);

		// centred on 15 and swinging 45 either way, it turns onto the droid 45 degrees right and stays
		StandIn.RunFrames(60);
		Assert.InRange(child.transform.localEulerAngles.y, 43f, 47f);
	}

	[Fact]
	public void OnlyEnemiesInRangeAreValidTargetsAndDummyTargetsAbsorbHits()
	{
		Actor droid = GameLevel.Spawn(CHARACTER.BATTLE_DROID_LIGHT, 0, 10);
		Actor ally = GameLevel.Spawn(CHARACTER.BATTLE_DROID_LIGHT, 3, 10);
		Actor artoo = GameLevel.Spawn(CHARACTER.ARTOO, 0, 0, true);
		Actor near = GameLevel.Spawn(CHARACTER.CLONE_TROOPER, -3, 0);
		Actor far = GameLevel.Spawn(CHARACTER.CLONE_TROOPER, -3, 60);
		ActorDummyTarget dummy = new GameObject("Dummy").AddComponent<ActorDummyTarget>();
		BrainActorBase brain = droid._pBrain;

		// ally is on the droid's side, artoo is neutral and far is about 50.1 units off, so each
		// counts as a target but not a valid one. near, about 10.4 units away, is valid.
		foreach (Actor other in new[] { ally, artoo, far })
		{
			brain._pIdActorBestTarget = other._pIdActor;
			Assert.True(brain._pHasTarget);
			Assert.False(brain._pHasTargetValid);
		}
		brain._pIdActorBestTarget = near._pIdActor;
		Assert.True(brain._pHasTargetValid);
		artoo._pBrain._pIdActorBestTarget = near._pIdActor;
		Assert.False(artoo._pBrain._pHasTargetValid);

		brain._pIdActorBestTarget = dummy._pIdActor;
		// The dummy is a valid target flagged as a dummy, and 10 points of LAZER damage leave it
		// alive.
		Assert.True(brain._pHasTargetValid && brain._pTargetInfo._dummyTarget);
		dummy.TakeDamage(10, DAMAGE_TYPE.LAZER, Vector3.zero, Vector3.forward);
		Assert.True(dummy._pIsAlive);
	}
}
