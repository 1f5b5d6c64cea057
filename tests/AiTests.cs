using System;
using System.Collections.Generic;
using System.Reflection;
using BrainsAndBehaviours;
using DeepThought;
using GlobalDefines;
using UnityEngine;
using Xunit;

/// The level as the AI tests need it: the game data neuron the actors read their characters and weapons from, the
/// character, weapon, ammo and lifebar prefabs the pools load, and the scene's script core, prefab pool and camera rig.
static class AiLevel
{
	const string _cCharacter = "<node name=\"{0}\" prefab=\"{0}\" lifeMax=\"{1}\" speed=\"6\" arrivalRange=\"0.5\" angVelLook=\"720\" " +
		"scale=\"1\" cameraTier=\"1\" group=\"{2}\" rankOffset=\"2\" allegiance=\"{3}\" rangedFireRate=\"4\">" +
		"<node name=\"weaponList\">{4}</node><node name=\"behaviourData\" distFromTargetMin=\"2\" distFromTargetMax=\"8\" " +
		"distMeleeRange=\"2\" sqrDistFollowMin=\"4\" sqrDistFollowMax=\"16\" sqrDistFollowStart=\"36\"/></node>";
	const string _cWeapon = "<node name=\"{0}\" prefab=\"{0}\" damage=\"{1}\" damageType=\"{2}\" ammo=\"redLaser\" speed=\"60\" range=\"12\" " +
		"burstNumShotsMin=\"1\" burstNumShotsMax=\"1\" burstTimeBetween=\"0.1\" cone=\"0\"/>";

	internal static Camera _camera;

	internal static void Build()
	{
		StandIn.Reset();
		DeepThoughtApplicationBinder.StaticInitialise();
		NeuronFactoryStore.add<GameDataFacade>("GameDataFacade");
		ActorAllegiance._pPlayerAllegiance = ALLEGIANCE.JEDI;
		GlobalInGameData.ResetGameData();

		string gun = "<node name=\"hand\" value=\"blasterLight01red\"/>";
		string characters =
			Character(CHARACTER.CLONE_TROOPER, 100, 0, "JEDI", gun) +
			Character(CHARACTER.BATTLE_DROID_LIGHT, 100, 0, "SITH", gun) +
			Character(CHARACTER.DOOKU, 30, 0, "SITH", "<node name=\"hand\" value=\"lightsabre02\"/>") +
			Character(CHARACTER.RANCOR, 300, 1, "SITH", "<node name=\"hand\" value=\"rancorArm\"/>") +
			Character(CHARACTER.TIE_FIGHTER, 30, 2, "SITH", gun) +
			Character(CHARACTER.JEK_14_STARFIGHTER, 300, 2, "SITH", gun) +
			Character(CHARACTER.ARTOO, 30, 0, "NEUTRAL", "");
		string weapons = Weapon(WEAPON.BLASTER_LIGHT_01_RED, 10, DAMAGE_TYPE.LAZER) + Weapon(WEAPON.LIGHTSABER_02, 10, DAMAGE_TYPE.SABER) +
			Weapon(WEAPON.RANCOR_ARM, 10, DAMAGE_TYPE.BLUNT);
		Neuron data = Neuron.generate("<GameDataFacade name=\"gameData\"><node name=\"gameDataSaved\"/><node name=\"gameDataNotSaved\">" +
			"<node name=\"characters\">" + characters + "</node><node name=\"weapons\">" + weapons + "</node></node></GameDataFacade>");
		data.message("<node name=\"" + Neuron.INITIALISE_STRING + "\"/>");

		foreach (CHARACTER c in new[] { CHARACTER.CLONE_TROOPER, CHARACTER.BATTLE_DROID_LIGHT, CHARACTER.DOOKU, CHARACTER.RANCOR,
			CHARACTER.TIE_FIGHTER, CHARACTER.JEK_14_STARFIGHTER, CHARACTER.ARTOO })
		{
			CharacterPrefab(GameDefines.GetCharacterNameFromType(c));
		}
		WeaponPrefab<WeaponRanged>(WEAPON.BLASTER_LIGHT_01_RED);
		WeaponPrefab<WeaponMelee>(WEAPON.LIGHTSABER_02);
		WeaponPrefab<WeaponMeleeRancor>(WEAPON.RANCOR_ARM);
		Prefab("redLaser", typeof(Ammo));
		Prefab("Lifebar", typeof(Lifebar));

		GameObject pool = new GameObject("PrefabPool");
		pool.SetActive(false);
		pool.AddComponent<PrefabPool>().prefabList = new PrefabPool.PrefabSpawnerInfo[0];
		pool.SetActive(true);
		new GameObject("ScriptCoreController").AddComponent<ScriptCoreController>();

		GameObject rig = new GameObject("CameraRig");
		GameObject cam = new GameObject("Main Camera");
		cam.SetActive(false);
		cam.transform.parent = rig.transform;
		cam.transform.localPosition = new Vector3(0, 30, -30);
		cam.transform.forward = new Vector3(0, -1, 1);
		_camera = cam.AddComponent<Camera>();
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
		Facades<GameDataFacade>.Register(null);
	}

	static string Character(CHARACTER type, int life, int group, string allegiance, string weapons)
	{
		return string.Format(_cCharacter, GameDefines.GetCharacterNameFromType(type), life, group, allegiance, weapons);
	}

	static string Weapon(WEAPON type, int damage, DAMAGE_TYPE damageType)
	{
		return string.Format(_cWeapon, GameDefines.GetWeaponNameFromType(type), damage, (int)damageType);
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

	/// A minifig: a 1x2x1 box on the floor, a hand marker for its weapon and an aim point at its chest.
	static void CharacterPrefab(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = new Vector3(0, 1, 0);
		box.size = new Vector3(1, 2, 1);
		Transform hand = Child(go, "hand", new Vector3(0.4f, 1, 0.3f));
		Character character = go.AddComponent<Character>();
		character._weaponMarkers = new List<Transform> { hand };
		Set(character, typeof(Character), "_target", Child(go, "target", new Vector3(0, 1, 0)));
		StandIn.RegisterResource(name, go);
		go.SetActive(true);
	}

	/// A weapon held at its attach marker; ranged ones fire from a muzzle ahead of it, melee ones strike with a blade box.
	static void WeaponPrefab<T>(WEAPON type) where T : Weapon
	{
		string name = GameDefines.GetWeaponNameFromType(type);
		GameObject go = new GameObject(name);
		go.SetActive(false);
		T weapon = go.AddComponent<T>();
		Set(weapon, typeof(Weapon), "_attachMarker", Child(go, "attach", Vector3.zero));
		if (weapon is WeaponRanged) { Set(weapon, typeof(WeaponRanged), "_muzzle", Child(go, "muzzle", new Vector3(0, 0, 0.6f))); }
		else
		{
			BoxCollider blade = go.AddComponent<BoxCollider>();
			blade.isTrigger = true;
			blade.center = new Vector3(0, 0, 0.6f);
			blade.size = new Vector3(0.2f, 0.2f, 1.2f);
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

	internal static void Set(object target, Type type, string field, object value)
	{
		type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}

	/// An actor spawned the way spawners and build points do it; with a side given it is put on that side.
	internal static Actor Spawn(CHARACTER type, float x, float z, bool neutral = false)
	{
		Actor actor = Actor.CreateActor(type, new Vector3(x, 0, z), Quaternion.identity, null, 0, neutral, false, false);
		Assert.NotNull(actor);
		return actor;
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
		Actor droid = AiLevel.Spawn(CHARACTER.BATTLE_DROID_LIGHT, 0, 20);
		float health = near._pHealth;

		StandIn.RunFrames(2);
		Assert.Equal(near._pIdActor, droid._pBrain._pIdActorBestTarget);
		Assert.True(StandIn.RunUntil(() => !droid._pIsMoving && Vector3.Distance(droid.transform.position, near.transform.position) <= 8f, 300));

		Assert.True(near._pHealth < health);
		Assert.Equal(far._pHealthMax, far._pHealth);
	}
}
