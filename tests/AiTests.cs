using System;
using System.Collections.Generic;
using System.Reflection;
using BrainsAndBehaviours;
using DeepThought;
using GlobalDefines;
using UnityEngine;
using Xunit;

/// The level as the AI tests need it: the game's neuron tree from the shipped root XML (the actors read their characters
/// and weapons from its game data), the character, weapon, ammo and lifebar prefabs the pools load, and the scene's
/// script core, prefab pool (with the boss's mines) and camera rig.
static class AiLevel
{
	static readonly CHARACTER[] _cCast = { CHARACTER.CLONE_TROOPER, CHARACTER.BATTLE_DROID_LIGHT, CHARACTER.DOOKU, CHARACTER.RANCOR,
		CHARACTER.X_WING, CHARACTER.TIE_FIGHTER, CHARACTER.JEK_14_STARFIGHTER, CHARACTER.ARTOO };

	internal static void Build()
	{
		StandIn.Reset();
		ActorAllegiance._pPlayerAllegiance = ALLEGIANCE.JEDI;
		GlobalInGameData._pCurrentMission = MISSION.NO_MISSION;

		GameObject binder = new GameObject("DeepThought");
		binder.AddComponent<GameApplicationBinder>().fonts = new FontPack[0];
		binder.SendMessage("BindApplicationNeurons");
		(Neuron.generate((Resources.Load("root") as TextAsset).text) as DeepThoughtRoot).Initialise(null);
		GlobalInGameData.ResetGameData();

		foreach (CHARACTER c in _cCast)
		{
			Neuron data;
			Assert.True(Facades<GameDataFacade>.Instance.LookUpCharacterTypeDataNeuron(c, out data));
			CharacterPrefab(data.getText("prefab"), c == CHARACTER.DOOKU || c == CHARACTER.RANCOR);
			List<Neuron> weapons = new List<Neuron>();
			Neuron list = data.tryGetChild("weaponList");
			if (list != null) { list.getChildren(weapons); }
			foreach (Neuron w in weapons) { WeaponPrefab(w.Text); }
		}
		Prefab("Lifebar", typeof(Lifebar));

		GameObject pool = new GameObject("PrefabPool");
		pool.SetActive(false);
		pool.AddComponent<PrefabPool>().prefabList = new[] { new PrefabPool.PrefabSpawnerInfo { sourcePrefab = Prefab("ExplosiveMine") } };
		pool.SetActive(true);
		new GameObject("ScriptCoreController").AddComponent<ScriptCoreController>();

		GameObject rig = new GameObject("CameraRig");
		GameObject cam = new GameObject("Main Camera");
		cam.SetActive(false);
		cam.transform.parent = rig.transform;
		cam.transform.localPosition = new Vector3(0, 30, -30);
		cam.transform.forward = new Vector3(0, -1, 1);
		cam.AddComponent<Camera>();
		cam.AddComponent<CameraControllerDEV>();
		cam.SetActive(true);
	}

	internal static void TearDown()
	{
		SquadPlayer._pInstance.ClearAllMembers(true);
		SquadAi._pInstance.ClearAllMembers(true);
		GlobalInGameData._pBuildScreenActive = false;
		GlobalInGameData._pUpScrollingShooter = false;
		GlobalInGameData._pActiveCamera = null;
		StandIn.Reset();
		GlobalInGameData.ResetGameData();
	}

	/// A prefab as Resources.Load gives it: built inactive, registered, then made active for its clones.
	static GameObject Prefab(string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		foreach (Type t in components) go.AddComponent(t);
		StandIn.RegisterResource(name, go);
		go.SetActive(true);
		return go;
	}

	/// A minifig: a 1x2x1 box on the floor, a hand marker for its weapon and an aim point at its chest; a melee one
	/// is animated and swings its hand forward in its one-shot.
	static void CharacterPrefab(string name, bool melee)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = new Vector3(0, 1, 0);
		box.size = new Vector3(1, 2, 1);
		Transform hand = Child(go, "weaponMarker", new Vector3(0.4f, 1, 0));
		if (melee)
		{
			go.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController();
			go.AddComponent<CharacterMecanimHandler>();
			go.AddComponent<MeleeSwingClip>().hand = hand;
		}
		Character character = go.AddComponent<Character>();
		character._weaponMarkers = new List<Transform> { hand };
		Set(character, typeof(Character), "_target", Child(go, "target", new Vector3(0, 1, 0)));
		StandIn.RegisterResource(name, go);
		go.SetActive(true);
	}

	/// A weapon held at its attach marker: a ranged one (its data names ammo, whose prefab is made too) fires from a
	/// muzzle ahead of it, a melee one strikes with a blade box.
	static void WeaponPrefab(string weaponName)
	{
		Neuron data;
		Assert.True(Facades<GameDataFacade>.Instance.LookUpWeaponTypeDataNeuron(GameDefines.GetWeaponTypeFromName(weaponName), out data));
		string ammo = data.tryGetChild("ammo") != null ? data.getText("ammo") : null;
		string name = data.getText("prefab");
		GameObject go = new GameObject(name);
		go.SetActive(false);
		Weapon weapon = (Weapon)go.AddComponent(ammo != null ? typeof(WeaponRanged) : weaponName == "rancorArm" ? typeof(WeaponMeleeRancor) : typeof(WeaponMelee));
		Set(weapon, typeof(Weapon), "_attachMarker", Child(go, "attach", Vector3.zero));
		if (ammo != null)
		{
			Set(weapon, typeof(WeaponRanged), "_muzzle", Child(go, "muzzle", new Vector3(0, 0, 0.6f)));
			if (Resources.Load(ammo) == null) { Prefab(ammo, typeof(Ammo)); }
		}
		else
		{
			BoxCollider blade = go.AddComponent<BoxCollider>();
			blade.isTrigger = true;
			blade.center = new Vector3(0, 0, 0.3f);
			blade.size = new Vector3(0.2f, 0.2f, 0.6f);
		}
		StandIn.RegisterResource(name, go);
		go.SetActive(true);
	}

	static Transform Child(GameObject parent, string name, Vector3 localPos)
	{
		Transform t = new GameObject(name).transform;
		t.parent = parent.transform;
		t.localPosition = localPos;
		return t;
	}

	/// A path network as a level lays it out: nodes at the points given, each linked to the nodes listed for it.
	internal static PathNodeGroup Path(Vector3[] points, int[][] links)
	{
		GameObject go = new GameObject("Path");
		go.SetActive(false);
		PathNodeGroup group = go.AddComponent<PathNodeGroup>();
		group.pathNodes = new PathNode[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			PathNode node = Child(go, "node" + i, points[i]).gameObject.AddComponent<PathNode>();
			node.nodeLinkData = Array.ConvertAll(links[i], id => new NodeLink { linkToNodeId = id });
			group.pathNodes[i] = node;
		}
		go.SetActive(true);
		return group;
	}

	internal static void Set(object target, Type type, string field, object value)
	{
		type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}

	/// A trigger volume of the given kind round a point that enemy units set off.
	internal static T Trigger<T>(Vector3 at) where T : TriggerBase
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		go.transform.position = at;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(4, 4, 4);
		T trigger = go.AddComponent<T>();
		trigger._triggerOnPlayer = false;
		trigger._triggerOnEnemy = true;
		return trigger;
	}

	/// Pooled objects of this name out in the level.
	internal static int CountOut(string name)
	{
		int count = 0;
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
		{
			if (t.name == name && t.parent == null && t.gameObject.activeInHierarchy) { count++; }
		}
		return count;
	}

	/// An actor spawned the way spawners and build points do it, neutral if asked.
	internal static Actor Spawn(CHARACTER type, float x, float z, bool neutral = false)
	{
		Actor actor = Actor.CreateActor(type, new Vector3(x, 0, z), Quaternion.identity, null, 0, neutral, false, false);
		Assert.NotNull(actor);
		return actor;
	}
}

/// The melee one-shot as a character's animation asset plays it: asked for a one-shot, the animator enters it and the
/// hand swings forward; half a second on it is back to moving, the hand at rest and the request cleared.
public class MeleeSwingClip : MonoBehaviour
{
	public Transform hand;

	void Update()
	{
		Animator animator = GetComponent<Animator>();
		AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
		if (!state.IsTag("OneShot") && animator.GetInteger("OneShotAnim") != 0)
		{
			animator.Play("OneShot");
			hand.localPosition += Vector3.forward * 3.5f;
		}
		else if (state.IsTag("OneShot") && state.normalizedTime >= 0.5f)
		{
			animator.Play("Move");
			animator.SetInteger("OneShotAnim", 0);
			GetComponent<CharacterMecanimHandler>().triggerOneShotAnimation = 0;
			hand.localPosition -= Vector3.forward * 3.5f;
		}
	}
}

[Collection("Game")]
public class AiTests : IDisposable
{
	public AiTests()
	{
		AiLevel.Build();
	}

	public void Dispose()
	{
		AiLevel.TearDown();
	}

	[Fact]
	public void TroopPicksNearestEnemyClosesToRangeAndShootsIt()
	{
		Actor near = AiLevel.Spawn(CHARACTER.CLONE_TROOPER, 0, 0);
		Actor far = AiLevel.Spawn(CHARACTER.CLONE_TROOPER, 0, -10);
		Actor droid = AiLevel.Spawn(CHARACTER.BATTLE_DROID_LIGHT, 0, 40);
		float health = near._pHealth;

		StandIn.RunFrames(2);
		Assert.Equal(near._pIdActor, droid._pBrain._pIdActorBestTarget);
		Assert.True(StandIn.RunUntil(() => !droid._pIsMoving && Vector3.Distance(droid.transform.position, near.transform.position) <= 30f, 300));

		Assert.True(near._pHealth < health);
		Assert.Equal(far._pHealthMax, far._pHealth);
	}

	[Fact]
	public void MeleeAttackerClosesAndStrikes()
	{
		Actor clone = AiLevel.Spawn(CHARACTER.CLONE_TROOPER, 0, 0);
		Actor dooku = AiLevel.Spawn(CHARACTER.DOOKU, 0, 10);
		float health = clone._pHealth;

		Assert.True(StandIn.RunUntil(() => clone._pHealth < health, 300));

		Assert.InRange(Vector3.Distance(dooku.transform.position, clone.transform.position), 3f, 5f);
		Assert.Equal(1, dooku._pBrain.getRequestedMelee());
	}

	[Fact]
	public void RancorWalksThePitTowardTheSquadThenRoamsFreeAndBites()
	{
		Actor clone = AiLevel.Spawn(CHARACTER.CLONE_TROOPER, 0, 0);
		Actor rancor = AiLevel.Spawn(CHARACTER.RANCOR, 1, 23);
		PathNodeGroup pit = AiLevel.Path(new[] { new Vector3(0, 0, 20), new Vector3(-2, 0, 12), new Vector3(8, 0, 20) },
			new[] { new[] { 1, 2 }, new[] { 0 }, new[] { 0 } });
		rancor._pBrain.PushBehaviour(BEHAVIOUR.VCS_TRAVERS_LINK_RANCOR_IN_PIT, BTYPE.MOVE, false);
		rancor._pBrain.VogonConstructorScriptEnter(ref pit);
		float health = clone._pHealth, eastmost = 0;

		Assert.True(StandIn.RunUntil(() => rancor.transform.position.z < 13f, 150));
		Assert.Equal(BEHAVIOUR.VCS_TRAVERS_LINK_RANCOR_IN_PIT, rancor._pBrain._pMoveBehaviour._pBehaviour);
		Assert.True(StandIn.RunUntil(() => { eastmost = Mathf.Max(eastmost, rancor.transform.position.x); return clone._pHealth < health; }, 300));

		Assert.Equal(BEHAVIOUR.MOVE_RANCOR_FREE, rancor._pBrain._pMoveBehaviour._pBehaviour);
		Assert.True(eastmost < 1.5f);
		Assert.Contains(rancor._pBrain.getRequestedMelee(), new[] { 1, 2 });
	}

	[Fact]
	public void EnemyShipSweepsPastTheSquadAndBackShootingAsItComes()
	{
		Actor xWing = AiLevel.Spawn(CHARACTER.X_WING, 0, 0);
		Actor tie = AiLevel.Spawn(CHARACTER.TIE_FIGHTER, 5, 40);
		float health = xWing._pHealth;

		Assert.Equal(BEHAVIOUR.MOVE_STARSHIP_SWEEP, tie._pBrain._pMoveBehaviour._pBehaviour);
		Assert.True(StandIn.RunUntil(() => tie.transform.position.z < -10f, 150));
		Assert.True(StandIn.RunUntil(() => tie.transform.position.z > 10f, 150));

		Assert.True(xWing._pHealth < health);
	}

	[Fact]
	public void UpScrollerShipShootsFliesOnScreenThenRamsTheSquad()
	{
		GlobalInGameData._pUpScrollingShooter = true;
		Actor xWing = AiLevel.Spawn(CHARACTER.X_WING, 0, 0);
		Actor tie = AiLevel.Spawn(CHARACTER.TIE_FIGHTER, 5, 40);
		xWing._pBrain.PushBehaviour(BEHAVIOUR.NONE, BTYPE.ATTACK, true);
		tie._pBrain.PushBehaviour(BEHAVIOUR.ATTACK_SHIP_SPACE, BTYPE.ATTACK, true);
		float health = xWing._pHealth;

		Assert.Equal(BEHAVIOUR.MOVE_STARSHIP_SCROLLER, tie._pBrain._pMoveBehaviour._pBehaviour);
		Assert.True(StandIn.RunUntil(() => UnityEngine.Object.FindObjectsOfType(typeof(Ammo)).Length > 0, 60));
		Assert.True(tie._pIsAlive);
		Assert.True(StandIn.RunUntil(() => !tie._pIsAlive, 150));

		Assert.True(xWing._pHealth <= health - 50);
	}

	[Fact]
	public void Jek14DodgesAndFleesThenConfrontsLayingMines()
	{
		AiLevel.Spawn(CHARACTER.X_WING, 0, 0);
		Actor jek = AiLevel.Spawn(CHARACTER.JEK_14_STARFIGHTER, 0, 30);
		BrainActorBase brain = jek._pBrain;
		brain.PushBehaviour(BEHAVIOUR.MOVE_JEK14_STARSHIP_FLEE, BTYPE.MOVE);
		brain.PushBehaviour(BEHAVIOUR.ATTACK_RANGED_JEK14_BOSS, BTYPE.ATTACK, true);

		Assert.True(StandIn.RunUntil(() => jek.transform.position.x < -8f, 60));
		Assert.True(StandIn.RunUntil(() => jek.transform.position.x > 8f, 120));
		Assert.True(StandIn.RunUntil(() => jek.transform.position.z > 48f, 300));
		Assert.Equal(0, AiLevel.CountOut("ExplosiveMine"));

		brain.PopBehaviour(BEHAVIOUR.MOVE_JEK14_STARSHIP_FLEE, BTYPE.MOVE);
		brain.PushBehaviour(BEHAVIOUR.MOVE_JEK14_STARSHIP_CONFRONTATION, BTYPE.MOVE);
		Assert.True(StandIn.RunUntil(() => AiLevel.CountOut("ExplosiveMine") > 0, 60));

		brain.PopBehaviour(BEHAVIOUR.MOVE_JEK14_STARSHIP_CONFRONTATION, BTYPE.MOVE);
		Assert.Equal(BEHAVIOUR.MOVE_STARSHIP_SWEEP, brain._pMoveBehaviour._pBehaviour);
	}

	[Fact]
	public void NeutralFollowsTheSquadWithinRangeAndEnemySeeksItUntilInRange()
	{
		Actor clone = AiLevel.Spawn(CHARACTER.CLONE_TROOPER, 0, 0);
		Actor artoo = AiLevel.Spawn(CHARACTER.ARTOO, 3, 5, true);
		Actor droid = AiLevel.Spawn(CHARACTER.BATTLE_DROID_LIGHT, 0, 45);
		artoo._pBrain.PushBehaviour(BEHAVIOUR.NEUTRAL_FOLLOW_SQUAD_IN_RANGE, BTYPE.MOVE);
		droid._pBrain.PushBehaviour(BEHAVIOUR.SEEK_PLAYER, BTYPE.MOVE);
		StandIn.RunFrames(2);
		SquadPlayer._pInstance._pPosition = new Vector3(-10, 0, -10);

		Assert.True(StandIn.RunUntil(() => droid._pBrain._pMoveBehaviour._pBehaviour != BEHAVIOUR.SEEK_PLAYER, 300));
		Assert.Equal(BEHAVIOUR.MOVE_WITHIN_RANGE, droid._pBrain._pMoveBehaviour._pBehaviour);
		Assert.True(droid._pBrain._pHasTargetValid);
		Assert.True(droid.transform.position.z < 40f);

		Assert.True(StandIn.RunUntil(() => !artoo._pIsMoving && Vector3.Distance(artoo.transform.position, clone.transform.position) < 8f, 300));
		Assert.InRange(Vector3.Distance(artoo.transform.position, SquadPlayer._pInstance._pPosition), Mathf.Sqrt(10), Mathf.Sqrt(30));
	}

	[Fact]
	public void PatrolWalksThePathNodeToNodeWaitingOnAThreatAndStoppingAtAStopNode()
	{
		AiLevel.Spawn(CHARACTER.CLONE_TROOPER, -40, 0);
		Actor droid = AiLevel.Spawn(CHARACTER.BATTLE_DROID_LIGHT, 28, -2);
		BrainActorBase brain = droid._pBrain;
		PathNodeGroup path = AiLevel.Path(new[] { new Vector3(30, 0, 0), new Vector3(34, 0, 20), new Vector3(30, 0, 40) },
			new[] { new[] { 1 }, new[] { 0, 2 }, new[] { 1 } });
		path.pathNodes[1].atNodeBehaviour = BEHAVIOUR.VCS_AT_NODE_DEFAULT;
		brain.PushBehaviour(BEHAVIOUR.VCS_TRAVERS_LINK_WAIT_ON_THREAT, BTYPE.MOVE);
		brain.VogonConstructorScriptEnter(ref path);

		Assert.True(StandIn.RunUntil(() => droid.transform.position.z > 2f, 60));
		SquadPlayer._pInstance.ForceSquadPosition(new Vector3(10, 0, 8));
		StandIn.RunFrames(10);
		Vector3 held = droid.transform.position;
		StandIn.RunFrames(30);
		Assert.Equal(held, droid.transform.position);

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
		Actor droid = AiLevel.Spawn(CHARACTER.BATTLE_DROID_LIGHT, 0, 0);
		MoveToPositionNoDelayTrigger move = AiLevel.Trigger<MoveToPositionNoDelayTrigger>(Vector3.zero);
		move._position = new Vector3(6, 0, 9);
		move.gameObject.SetActive(true);

		Assert.True(StandIn.RunUntil(() => droid._pBrain._pMoveBehaviour._pBehaviour == BEHAVIOUR.MOVE_TO_POSIITON, 10));
		Assert.True(StandIn.RunUntil(() => droid._pBrain._pMoveBehaviour._pBehaviour != BEHAVIOUR.MOVE_TO_POSIITON, 150));
		Assert.True(Vector3.Distance(droid.transform.position, move._position) < 1.5f);

		AiLevel.Trigger<ReturnHomeTrigger>(droid.transform.position).gameObject.SetActive(true);
		Assert.True(StandIn.RunUntil(() => droid._pBrain._pMoveBehaviour._pBehaviour == BEHAVIOUR.RETURN_HOME, 10));
		Assert.True(StandIn.RunUntil(() => droid._pBrain._pMoveBehaviour._pBehaviour != BEHAVIOUR.RETURN_HOME, 150));
		Assert.True(droid.transform.position.magnitude < 1.5f);
		Assert.Equal(BEHAVIOUR.MOVE_WITHIN_RANGE, droid._pBrain._pMoveBehaviour._pBehaviour);
	}

	[Fact]
	public void StackedAndBuildScreenPausedBehavioursHoldTheirUnitsAndResume()
	{
		AiLevel.Spawn(CHARACTER.CLONE_TROOPER, 0, 0);
		Actor droid = AiLevel.Spawn(CHARACTER.BATTLE_DROID_LIGHT, 0, 45);
		Actor rancor = AiLevel.Spawn(CHARACTER.RANCOR, 20, 45);
		BrainActorBase brain = droid._pBrain;
		StandIn.RunFrames(10);
		Assert.True(droid._pIsMoving && rancor._pIsMoving);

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

		GlobalInGameData._pBuildScreenActive = true;
		StandIn.RunFrames(5);
		Vector3 droidAt = droid.transform.position, rancorAt = rancor.transform.position;
		StandIn.RunFrames(10);
		Assert.Equal(droidAt, droid.transform.position);
		Assert.NotEqual(rancorAt, rancor.transform.position);

		GlobalInGameData._pBuildScreenActive = false;
		StandIn.RunFrames(10);
		Assert.NotEqual(droidAt, droid.transform.position);
	}

	[Fact]
	public void OnlyEnemiesInRangeAreValidTargetsAndDummyTargetsAbsorbHits()
	{
		Actor droid = AiLevel.Spawn(CHARACTER.BATTLE_DROID_LIGHT, 0, 10);
		Actor ally = AiLevel.Spawn(CHARACTER.BATTLE_DROID_LIGHT, 3, 10);
		Actor artoo = AiLevel.Spawn(CHARACTER.ARTOO, 0, 0, true);
		Actor near = AiLevel.Spawn(CHARACTER.CLONE_TROOPER, -3, 0);
		Actor far = AiLevel.Spawn(CHARACTER.CLONE_TROOPER, -3, 60);
		ActorDummyTarget dummy = new GameObject("Dummy").AddComponent<ActorDummyTarget>();
		BrainActorBase brain = droid._pBrain;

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
		Assert.True(brain._pHasTargetValid && brain._pTargetInfo._dummyTarget);
		dummy.TakeDamage(10, DAMAGE_TYPE.LAZER, Vector3.zero, Vector3.forward);
		Assert.True(dummy._pIsAlive);
	}
}
