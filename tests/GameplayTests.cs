using System;
using System.Collections.Generic;
using System.Reflection;
using DeepThought;
using GlobalDefines;
using UnityEngine;
using Xunit;

/// A mission level as its scene holds it, inside the started game: the game's neuron tree from the shipped root XML
/// (characters, weapons and ammo data come from its data section), the level's prefab pool, sound manager and camera
/// rig, and the prefabs the pools load by name. Prefabs are not written: each is a blank placeholder built the way the
/// data describes it (a minifig box with the weapon markers its weapon list names, a weapon with its attach marker and
/// muzzle or blade, an ammo bolt).
static class GameLevel
{
	internal const string _cStud = "studSilver";
	internal static CameraControllerDEV _camera;

	static readonly string[] _cFx = { GameDefines._cPfxName_MiniFigHit, GameDefines._cPfxName_VehicleFigHit, "healingFX", "jediSpawnFX",
		"sithSpawnFX", "deathFX" };

	internal static void Start(ALLEGIANCE side = ALLEGIANCE.JEDI, MISSION mission = MISSION.NO_MISSION)
	{
		StandIn.Reset();
		ActorAllegiance._pPlayerAllegiance = side;
		GlobalInGameData._pCurrentMission = mission;
		GameObject binder = new GameObject("DeepThought");
		binder.AddComponent<GameApplicationBinder>().fonts = new FontPack[0];
		binder.SendMessage("BindApplicationNeurons");
		(Neuron.generate((Resources.Load("root") as TextAsset).text) as DeepThoughtRoot).Initialise(null);
		GlobalInGameData.ResetGameData();

		Prefab("Lifebar", typeof(Lifebar));
		GameObject sound = new GameObject("SoundManager");
		sound.SetActive(false);
		SoundManager sounds = sound.AddComponent<SoundManager>();
		sounds.allSFXClips = sounds.allGuiClips = sounds.allHudClips = new AudioClip[0];
		sound.SetActive(true);

		List<PrefabPool.PrefabSpawnerInfo> pooled = new List<PrefabPool.PrefabSpawnerInfo>();
		foreach (string fx in _cFx) pooled.Add(Pooled(Prefab(fx), 4));
		GameObject stud = Prefab(_cStud, typeof(MeshRenderer), typeof(PrefabBounce), typeof(DelayedPickupDestroy), typeof(Pickup));
		pooled.Add(Pooled(stud, 8));
		pooled.Add(Pooled(Prefab("Explosion", typeof(Explosion)), 2));
		GameObject pool = new GameObject("PrefabPool");
		pool.SetActive(false);
		pool.AddComponent<PrefabPool>().prefabList = pooled.ToArray();
		pool.SetActive(true);

		GameObject rig = new GameObject("CameraRig");
		GameObject cam = new GameObject("Main Camera");
		cam.SetActive(false);
		cam.transform.parent = rig.transform;
		cam.transform.localPosition = new Vector3(0, 20, -20);
		cam.transform.forward = new Vector3(0, -1, 1);
		cam.AddComponent<Camera>();
		_camera = cam.AddComponent<CameraControllerDEV>();
		cam.SetActive(true);
	}

	/// What the level's end leaves behind for the next test: the pools emptied, the globals reset, the world cleared.
	internal static void End()
	{
		Actor.FreeAllActors();
		AmmoPool._pInstance.ClearAmmoPool();
		WeaponPool._pInstance.ClearWeaponPool();
		CharacterPool._pInstance.ClearCharacterPool();
		ActorPool._pInstance.ClearActorPool();
		GlobalInGameData.ResetGameData();
		GlobalInGameData._pActiveCamera = null;
		GlobalInGameData._pCurrentMission = MISSION.NO_MISSION;
		GlobalInGameData._pGodModeAll = false;
		GlobalInGameData._pInBuildPoint = false;
		GlobalInGameData._pBuildScreenActive = false;
		GlobalInGameData._pIsInLevel = false;
		StandIn.Reset();
		Facades<GameDataFacade>.Register(null);
		Facades<DeepThoughtRoot>.Register(null);
	}

	static PrefabPool.PrefabSpawnerInfo Pooled(GameObject prefab, int size)
	{
		return new PrefabPool.PrefabSpawnerInfo { sourcePrefab = prefab, poolSize = size };
	}

	/// A prefab as Resources.Load gives it: built inactive, registered, then made active for its clones.
	internal static GameObject Prefab(string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		foreach (Type t in components) go.AddComponent(t);
		StandIn.RegisterResource(name, go);
		go.SetActive(true);
		return go;
	}

	/// An actor spawned the way spawners and build points do it, its character's prefabs made from the data first.
	internal static Actor Spawn(CHARACTER type, float x, float z, bool neutral = false, bool opposite = false)
	{
		CharacterPrefab(type);
		Actor actor = Actor.CreateActor(type, new Vector3(x, 0, z), Quaternion.identity, null, 0, neutral, opposite, false);
		Assert.NotNull(actor);
		return actor;
	}

	/// The character's placeholder prefab: a 1x2x1 minifig box with an aim point, a marker for each weapon its data lists
	/// (each weapon's prefab made too) and the stud spawner that drops its pickups.
	internal static void CharacterPrefab(CHARACTER type)
	{
		Neuron data;
		Assert.True(Facades<GameDataFacade>.Instance.LookUpCharacterTypeDataNeuron(type, out data));
		string name = data.getText(GameDefines._cDataNodeName_Prefab);
		if (Resources.Load(name) != null) return;
		GameObject go = new GameObject(name);
		go.SetActive(false);
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = new Vector3(0, 1, 0);
		box.size = new Vector3(1, 2, 1);
		Character character = go.AddComponent<Character>();
		character._weaponMarkers = new List<Transform>();
		Neuron weapons = data.tryGetChild(GameDefines._cDataNodeName_WeaponList);
		if (weapons != null)
		{
			foreach (Neuron w in weapons)
			{
				character._weaponMarkers.Add(Child(go, w.getName(), new Vector3(0.4f, 1, 0)));
				WeaponPrefab(w.Text);
			}
		}
		Set(character, "_target", Child(go, "target", new Vector3(0, 1, 0)));
		PickupSpawner studs = go.AddComponent<PickupSpawner>();
		studs.type = _cStud;
		studs.quantity = 2;
		StandIn.RegisterResource(name, go);
		go.SetActive(true);
	}

	/// A weapon's placeholder prefab: ranged ones (those with ammo) fire from a muzzle ahead of the attach marker, melee
	/// ones strike with a trigger blade; the ammo's prefab is a small bolt.
	static void WeaponPrefab(string weaponName)
	{
		Neuron data;
		Assert.True(Facades<GameDataFacade>.Instance.LookUpWeaponTypeDataNeuron(GameDefines.GetWeaponTypeFromName(weaponName), out data));
		string name = data.getText(GameDefines._cDataNodeName_Prefab);
		if (Resources.Load(name) != null) return;
		string ammo = data.tryGetChild("ammo") == null ? null : data.getText("ammo");
		GameObject go = new GameObject(name);
		go.SetActive(false);
		Weapon weapon = (Weapon)go.AddComponent(ammo != null ? typeof(WeaponRanged) : name == "rancorArm" ? typeof(WeaponMeleeRancor) : typeof(WeaponMelee));
		Set(weapon, "_attachMarker", Child(go, "attach", Vector3.zero));
		if (ammo != null)
		{
			Set(weapon, "_muzzle", Child(go, "muzzle", new Vector3(0, 0, 0.6f)));
			if (Resources.Load(ammo) == null) Prefab(ammo, typeof(Ammo)).AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.1f, 0.4f);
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

	internal static Transform Child(GameObject parent, string name, Vector3 localPos)
	{
		Transform t = new GameObject(name).transform;
		t.parent = parent.transform;
		t.localPosition = localPos;
		return t;
	}

	internal static void Set(object target, string field, object value)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(target, value); return; }
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}

	internal static T Get<T>(object target, string field)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
			if (f != null) return (T)f.GetValue(target);
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}

	/// A scene object built inactive, its component's fields set as the scene holds them, then woken.
	internal static T Place<T>(string name, Vector3 pos, Action<T> setup = null) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.position = pos;
		go.SetActive(false);
		T c = go.AddComponent<T>();
		if (setup != null) setup(c);
		go.SetActive(true);
		return c;
	}

	/// A trigger volume: a box on the Triggers layer around the position, with its trigger component set up.
	internal static T Volume<T>(Vector3 pos, Vector3 size, Action<T> setup = null) where T : Component
	{
		return Place<T>(typeof(T).Name, pos, delegate(T c)
		{
			c.gameObject.layer = GameDefines._cLayerTriggers;
			BoxCollider box = c.gameObject.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = size;
			if (setup != null) setup(c);
		});
	}

	/// A build point as the level places it: its spawn controller beside it, Jedi and Sith graphics under it, offering
	/// these characters to either side.
	internal static BuildPoint BuildPoint(Vector3 pos, params CHARACTER[] characters)
	{
		return Place<BuildPoint>("BuildPoint", pos, delegate(BuildPoint b)
		{
			b.gameObject.layer = GameDefines._cLayerBuildPoint;
			b.JEDI_Characters = b.SITH_Characters = characters;
			b.jediGraphics = Child(b.gameObject, "JediGraphics", Vector3.zero).gameObject;
			b.sithGraphics = Child(b.gameObject, "SithGraphics", Vector3.zero).gameObject;
			foreach (CHARACTER c in characters) CharacterPrefab(c);
		});
	}

	/// Puts an actor at a point on the ground and orders it to stay there.
	internal static void Teleport(Actor actor, float x, float z)
	{
		Vector3 to = new Vector3(x, 0, z);
		actor.transform.position = to;
		actor.IssueMoveOrder(ref to);
	}
}

[Collection("Game")]
public class GameplayTests : IDisposable
{
	public GameplayTests()
	{
		GameLevel.Start();
	}

	public void Dispose()
	{
		GameLevel.End();
	}

	[Fact]
	public void ActorSpawnsFromTheDataWithItsWeaponsAndGoesBackToThePool()
	{
		Actor clone = GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 2, 3);
		StandIn.RunFrames(2);

		Assert.IsType<ActorTroop>(clone);
		Assert.Equal(ALLEGIANCE.JEDI, clone._pAllegiance);
		Assert.Equal(10f * 3f, clone._pHealthMax);
		Assert.Equal(clone._pHealthMax, clone._pHealth);
		Assert.Same(clone, clone._pCharacter._pOwnerActor);
		Assert.Same(clone.transform, clone._pCharacter.transform.parent);
		Assert.Equal(GameDefines._cLayerJedi, clone._pCharacter.gameObject.layer);
		Assert.True(clone._pCharacter._pHasAttacksRanged);
		Assert.Equal(new Vector3(2, 0, 3), clone.transform.position);

		ActorPool._pInstance.FreeActorOfType(CLASS.TROOP, clone._pIdActor);
		Assert.False(clone.gameObject.activeSelf);
		Assert.Null(clone._pCharacter);
		Assert.Same(clone, GameLevel.Spawn(CHARACTER.BATTLE_DROID_LIGHT, 0, 0));
		Assert.Equal(ALLEGIANCE.SITH, clone._pAllegiance);
	}
}
