/*
 * Builds a running mission level for xUnit gameplay tests and drives it frame by frame.
 * GameLevel.Start resets the shared globals and the PlayerPrefs file, builds the neuron tree from
 * the "root" text asset, and creates the sound manager, prefab pool, script core and camera;
 * GameLevel.End undoes all of it, nulling the static pool singletons by reflection so the next
 * test builds them anew. Prefab-making helpers read each character's and weapon's data neuron,
 * build the object inactive, set its fields, register it by name through StandIn.RegisterResource,
 * then activate it, so Awake and OnEnable already see the values. Each test runs between Start and
 * End, then steps frames with StandIn.RunFrames or StandIn.RunUntil and asserts on actors, squads
 * and GlobalInGameData.
 */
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
	/// <summary>
	/// Name of the stud pickup prefab: it is pooled in Start, set as the PickupSpawner type on
	/// every character prefab, and found by this name in the death test.
	/// </summary>
	internal const string _cStud = "studSilver";
	/// <summary>
	/// Set only by Start. A rig built later through CameraRig does not replace it.
	/// </summary>
	internal static CameraControllerDEV _camera;

	/// <summary>
	/// Effect prefabs pooled four deep. Tests look some of them up by name after a hit, a death or
	/// a build.
	/// </summary>
	static readonly string[] _cFx = { GameDefines._cPfxName_MiniFigHit, GameDefines._cPfxName_VehicleFigHit, "healingFX", "jediSpawnFX",
		"sithSpawnFX", "minifigDeathFX" };

	/// <summary>
	/// One fixed file in the temp folder. Start and End both delete it, so prefs written by one
	/// test never reach the next; File.Delete does not throw when the file is absent.
	/// </summary>
	static readonly string _prefsFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "GameplayTests.PlayerPrefs.txt");

	/// The level with its game camera at this height over the squad (as far behind it, looking down at 45 degrees).
	internal static void Start(float cameraHeight = 20f)
	{
		// Runs first, so whatever it clears is cleared before this level sets its prefs path and
		// registers its prefabs.
		StandIn.Reset();
		System.IO.File.Delete(_prefsFile);
		StandIn.playerPrefsPath = _prefsFile;
		// The tests assume the player plays Jedi: a spawned clone joins the player's squad and
		// goes on the Jedi layer, and a Sith-only spawner is removed.
		ActorAllegiance._pPlayerAllegiance = ALLEGIANCE.JEDI;
		GlobalInGameData._pCurrency = 0;
		GlobalInGameData._pCurrentMission = MISSION.NO_MISSION;
		// Must come before any prefab or spawn, because CharacterPrefab and WeaponPrefab read
		// their data through the GameDataFacade instance.
		Tree();

		// The first test expects a Lifebar under each spawned actor, so this prefab has to be
		// registered before anything spawns.
		Prefab("Lifebar", typeof(Lifebar));
		GameObject sound = new GameObject("SoundManager");
		// Built inactive so the clip arrays are filled before SoundManager wakes.
		sound.SetActive(false);
		SoundManager sounds = sound.AddComponent<SoundManager>();
		// Each clip is 4410 mono samples at 44100 Hz, so 0.1 s long, and carries the name the game
		// asks for.
		sounds.allSFXClips = Array.ConvertAll(Host._cSfxClips, n => AudioClip.Create(n, 4410, 1, 44100, false, false));
		sounds.allGuiClips = new AudioClip[0];
		sounds.allHudClips = Array.ConvertAll(new[] { "hu_mission_complete", "hu_mission_fail" }, n => AudioClip.Create(n, 4410, 1, 44100, false, false));
		sound.SetActive(true);

		List<PrefabPool.PrefabSpawnerInfo> pooled = new List<PrefabPool.PrefabSpawnerInfo>();
		foreach (string fx in _cFx) pooled.Add(Pooled(Prefab(fx), 4));
		// The stud gets everything a dropped pickup uses: renderer, bounce, delayed destroy and
		// the Pickup itself. It is pooled eight deep.
		GameObject stud = Prefab(_cStud, typeof(MeshRenderer), typeof(PrefabBounce), typeof(DelayedPickupDestroy), typeof(Pickup));
		pooled.Add(Pooled(stud, 8));
		pooled.Add(Pooled(Prefab("Explosion", typeof(Explosion)), 2));
		pooled.Add(Pooled(Prefab("ExplosiveMine"), 8));
		GameObject pool = new GameObject("PrefabPool");
		// Inactive until prefabList is set, so PrefabPool wakes with the full list.
		pool.SetActive(false);
		pool.AddComponent<PrefabPool>().prefabList = pooled.ToArray();
		pool.SetActive(true);

		// BeginLevel finds this object by the name in GameDefines._cNameScriptCoreController, so
		// the two names have to agree.
		new GameObject("ScriptCoreController").AddComponent<ScriptCoreController>();
		// With the default height of 20 the camera sits at (0, 20, -20) on the rig, about 28.3
		// units from the origin it looks at.
		_camera = CameraRig(new Vector3(0, cameraHeight, -cameraHeight));
	}

	/// The game camera as a level's scene holds it: the main camera at this offset on its rig (at the origin), looking
	/// down at 45 degrees.
	internal static CameraControllerDEV CameraRig(Vector3 offset)
	{
		GameObject cam = new GameObject("Main Camera");
		// Inactive until the Camera and its tag are in place, so CameraControllerDEV wakes onto a
		// tagged main camera.
		cam.SetActive(false);
		cam.transform.parent = new GameObject("CameraRig").transform;
		cam.transform.localPosition = offset;
		// Forward (0, -1, 1) is normalised to a 45 degree downward look along +z. Set from an
		// offset (0, h, -h), it aims straight at the rig's origin.
		cam.transform.forward = new Vector3(0, -1, 1);
		// The "MainCamera" tag is what lets Unity's Camera.main find it.
		cam.AddComponent<Camera>().tag = "MainCamera";
		CameraControllerDEV controller = cam.AddComponent<CameraControllerDEV>();
		cam.SetActive(true);
		return controller;
	}

	/// The game's neuron tree from the shipped root XML, bound and initialised as the DeepThought object does it, and the
	/// game data reset.
	internal static DeepThoughtRoot Tree()
	{
		GameObject binder = new GameObject("DeepThought");
		// An empty font array, set before any binding runs.
		binder.AddComponent<GameApplicationBinder>().fonts = new FontPack[0];
		// SendMessage calls BindApplicationNeurons on the binder's components, which has to happen
		// before Neuron.generate parses the XML.
		binder.SendMessage("BindApplicationNeurons");
		DeepThoughtRoot root = Neuron.generate((Resources.Load("root") as TextAsset).text) as DeepThoughtRoot;
		// ResetGameData runs after Initialise, so the game data is reset against a tree that is
		// fully set up.
		root.Initialise(null);
		GlobalInGameData.ResetGameData();
		return root;
	}

	/// What the level's end leaves behind for the next test: the pools emptied, the globals reset, the world cleared.
	internal static void End()
	{
		// Both squads are emptied first, while the pools they return members to still exist.
		SquadPlayer._pInstance.ClearAllMembers(true);
		SquadAi._pInstance.ClearAllMembers(true);
		GlobalInGameData.ResetGameData();
		GlobalInGameData._pActiveCamera = null;
		GlobalInGameData._pCurrentMission = MISSION.NO_MISSION;
		GlobalInGameData._pCurrency = 0;
		GlobalInGameData._pCollateralDestroyTally = 0;
		GlobalInGameData._pMinesTrippedThisMission = 0;
		GlobalInGameData._pGodModeAll = false;
		GlobalInGameData._pInBuildPoint = false;
		GlobalInGameData._pCurrentBuildPoint = null;
		GlobalInGameData._pBuildScreenActive = false;
		GlobalInGameData._pUpScrollingShooter = false;
		GlobalInGameData._pIsInLevel = false;
		GlobalInGameData._pPreInitialisedCharacters = false;
		// Tests place their own TutorialSystem. Clearing the static keeps one test's tutorial from
		// being seen by the next.
		TutorialSystem.Instance = null;
		StandIn.Reset();
		StandIn.playerPrefsPath = null;
		System.IO.File.Delete(_prefsFile);
		// the pools and the checkpoint list live as long as the game: a new game makes them anew
		foreach (Type pool in new[] { typeof(ActorPool), typeof(CharacterPool), typeof(WeaponPool), typeof(AmmoPool), typeof(CheckpointMonitor) })
		{
			// Each listed type must keep a private static field named _instance. Otherwise
			// GetField returns null and SetValue throws.
			pool.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		}
		// Both facades are unregistered, so the next Start binds and registers them afresh.
		Facades<GameDataFacade>.Register(null);
		Facades<DeepThoughtRoot>.Register(null);
	}

	/// <summary>
	/// Pairs a prefab with the number of copies the PrefabPool keeps of it.
	/// </summary>
	static PrefabPool.PrefabSpawnerInfo Pooled(GameObject prefab, int size)
	{
		return new PrefabPool.PrefabSpawnerInfo { sourcePrefab = prefab, poolSize = size };
	}

	/// A prefab as Resources.Load gives it: built inactive, registered, then made active for its clones.
	internal static GameObject Prefab(string name, params Type[] components)
	{
		// Returns the object already active, so callers can still add parts after it is
		// registered, as WeaponPrefab does for the ammo's collider.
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
		// The character's prefab has to be registered before CreateActor, which loads it by name.
		CharacterPrefab(type);
		Actor actor = Actor.CreateActor(type, new Vector3(x, 0, z), Quaternion.identity, null, 0, neutral, opposite, false);
		// Fails the test at once if CreateActor gives back no actor.
		Assert.NotNull(actor);
		return actor;
	}

	/// The character's placeholder prefab: a 1x2x1 minifig box with an aim point, a marker for each weapon its data lists
	/// (each weapon's prefab made too) and the stud spawner that drops its pickups.
	internal static GameObject CharacterPrefab(CHARACTER type)
	{
		Neuron data;
		// Fails the test if the character has no data neuron. The data also gives the prefab name,
		// which is the key every later load uses.
		Assert.True(Facades<GameDataFacade>.Instance.LookUpCharacterTypeDataNeuron(type, out data));
		string name = data.getText(GameDefines._cDataNodeName_Prefab);
		GameObject go = Resources.Load(name) as GameObject;
		// Returns an already registered prefab. Repeat calls are cheap, and anything a test adds
		// to the prefab, such as a lifebar position or an animator, reaches every later spawn.
		if (go != null) return go;
		go = new GameObject(name);
		go.SetActive(false);
		BoxCollider box = go.AddComponent<BoxCollider>();
		// Centre (0,1,0) and size (1,2,1) make the box span heights 0 to 2, standing on the
		// ground.
		box.center = new Vector3(0, 1, 0);
		box.size = new Vector3(1, 2, 1);
		Character character = go.AddComponent<Character>();
		character._weaponMarkers = new List<Transform>();
		Neuron weapons = data.tryGetChild(GameDefines._cDataNodeName_WeaponList);
		if (weapons != null)
		{
			foreach (Neuron w in weapons)
			{
				// Markers follow the data's weapon list, each named after its neuron and placed at
				// (0.4, 1, 0). OneShotClip treats the first one as the weapon hand.
				character._weaponMarkers.Add(Child(go, w.getName(), new Vector3(0.4f, 1, 0)));
				// The neuron's text names the weapon. WeaponPrefab skips weapons that are already
				// registered.
				WeaponPrefab(w.Text);
			}
		}
		// Set uses reflection, so a non-public field can be filled. The aim point sits at the
		// box's centre height.
		Set(character, "_target", Child(go, "target", new Vector3(0, 1, 0)));
		PickupSpawner studs = go.AddComponent<PickupSpawner>();
		studs.type = _cStud;
		// Each death drops two studs of the pooled kind.
		studs.quantity = 2;
		StandIn.RegisterResource(name, go);
		go.SetActive(true);
		return go;
	}

	/// The character's prefab as its animation asset plays it: an animator its mecanim handler drives, and a one-shot of
	/// this length (in normalised time) that swings the weapon hand this far forward.
	internal static void Animated(CHARACTER type, float length = 1f, float swing = 0f)
	{
		// Must be called before the character is spawned, so the spawned copy carries these
		// components.
		GameObject prefab = CharacterPrefab(type);
		prefab.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController();
		prefab.AddComponent<CharacterMecanimHandler>();
		OneShotClip clip = prefab.AddComponent<OneShotClip>();
		clip.length = length;
		clip.swing = swing;
	}

	/// A weapon's placeholder prefab: ranged ones (those with ammo) fire from a muzzle ahead of the attach marker, melee
	/// ones strike with a trigger blade; the ammo's prefab is a small bolt.
	static void WeaponPrefab(string weaponName)
	{
		Neuron data;
		Assert.True(Facades<GameDataFacade>.Instance.LookUpWeaponTypeDataNeuron(GameDefines.GetWeaponTypeFromName(weaponName), out data));
		string name = data.getText(GameDefines._cDataNodeName_Prefab);
		// Weapons that several characters share are built only once.
		if (Resources.Load(name) != null) return;
		// The tryGetChild check keeps getText from being called on a node that does not exist. A
		// weapon without an ammo child counts as melee.
		string ammo = data.tryGetChild("ammo") == null ? null : data.getText("ammo");
		GameObject go = new GameObject(name);
		go.SetActive(false);
		// For example, a weapon whose data names ammo becomes WeaponRanged; one without ammo whose
		// prefab is "rancorArm" becomes WeaponMeleeRancor; any other becomes WeaponMelee.
		Weapon weapon = (Weapon)go.AddComponent(ammo != null ? typeof(WeaponRanged) : name == "rancorArm" ? typeof(WeaponMeleeRancor) : typeof(WeaponMelee));
		Set(weapon, "_attachMarker", Child(go, "attach", Vector3.zero));
		if (ammo != null)
		{
			// The muzzle is 0.6 ahead along the weapon's local z axis.
			Set(weapon, "_muzzle", Child(go, "muzzle", new Vector3(0, 0, 0.6f)));
			// The bolt is 0.4 long along z and 0.1 across. It is built only if no prefab of that
			// name exists yet.
			if (Resources.Load(ammo) == null) Prefab(ammo, typeof(Ammo)).AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.1f, 0.4f);
		}
		else
		{
			BoxCollider blade = go.AddComponent<BoxCollider>();
			blade.isTrigger = true;
			// Centre 0.3 with length 0.6 makes the blade reach from the attach point to 0.6 ahead,
			// the same reach as the muzzle.
			blade.center = new Vector3(0, 0, 0.3f);
			blade.size = new Vector3(0.2f, 0.2f, 0.6f);
		}
		StandIn.RegisterResource(name, go);
		go.SetActive(true);
	}

	internal static Transform Child(GameObject parent, string name, Vector3 localPos)
	{
		Transform t = new GameObject(name).transform;
		// The parent is set first, so localPosition is measured from the parent.
		t.parent = parent.transform;
		t.localPosition = localPos;
		return t;
	}

	internal static void Set(object target, string field, object value)
	{
		// Walks from the runtime type up through its base types with DeclaredOnly. GetField on a
		// derived type does not return private fields declared on a base class.
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
			// The most derived declaration wins, so a field hidden by a subclass is the one that
			// is set.
			if (f != null) { f.SetValue(target, value); return; }
		}
		// Names the runtime type and field when no class in the chain declares it.
		throw new MissingFieldException(target.GetType().Name, field);
	}

	internal static T Get<T>(object target, string field)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
			// The cast has to match the stored type exactly. Unboxing an int field as long or
			// float throws.
			if (f != null) return (T)f.GetValue(target);
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}

	/// A scene object built inactive, its component's fields set as the scene holds them, then woken.
	internal static T Place<T>(string name, Vector3 pos, Action<T> setup = null) where T : Component
	{
		GameObject go = new GameObject(name);
		// Position is set before the object is deactivated, and setup runs while it is inactive,
		// so the component's Awake and OnEnable see both.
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
			// Layer, trigger box and the caller's setup all go inside Place's setup, so the
			// component wakes with them.
			c.gameObject.layer = GameDefines._cLayerTriggers;
			BoxCollider box = c.gameObject.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = size;
			if (setup != null) setup(c);
		});
	}

	/// What the end of the loading screen does once the level is in: the pools pre-make the characters the level's
	/// spawners and build points offer (spawners of the other side go), then the script core starts the level.
	internal static void BeginLevel()
	{
		ScreenControllerBuilding loading = new GameObject("BuildingScreen").AddComponent<ScreenControllerBuilding>();
		// CreateCharacterPoolInstances is private, so it is called by reflection. If it is
		// renamed, GetMethod returns null and Invoke throws.
		typeof(ScreenControllerBuilding).GetMethod("CreateCharacterPoolInstances", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(loading, null);
		// Set only after the pools are filled, the same order the loading screen follows.
		GlobalInGameData._pPreInitialisedCharacters = true;
		GameObject.Find(GameDefines._cNameScriptCoreController).SendMessage("OnLevelStart");
	}

	/// A spawner as the level places it: its characters (prefabs made from the data) and its points, and the timing and
	/// limits set.
	internal static SpawnController Spawner(string name, Vector3[] points, CHARACTER[] types, float[] weights, Action<SpawnController> setup)
	{
		return Place<SpawnController>(name, Vector3.zero, delegate(SpawnController s)
		{
			s.characterList = new SpawnController.SpawnControllerCharacterData[types.Length];
			for (int i = 0; i < types.Length; i++)
			{
				CharacterPrefab(types[i]);
				// Weights pair with types by index, so weights must be at least as long as types.
				s.characterList[i] = new SpawnController.SpawnControllerCharacterData { type = types[i], weight = weights[i] };
			}
			s.spawnpointData = Array.ConvertAll(points, p => new SpawnController.SpawnControllerSpawnPointData { spawnPosition = p, spawnRotation = Quaternion.identity });
			// Setup is called without a null check, so every caller must pass one. It runs last
			// and can override the spawn point data set above.
			setup(s);
		});
	}

	/// A build point as the level places it: its spawn controller beside it, Jedi and Sith graphics under it, offering
	/// these characters to either side.
	internal static BuildPoint BuildPoint(Vector3 pos, params CHARACTER[] characters)
	{
		return BuildPoint(pos, null, characters);
	}

	/// A build point with more of its scene's components set up (such as a cost override).
	internal static BuildPoint BuildPoint(Vector3 pos, Action<BuildPoint> setup, params CHARACTER[] characters)
	{
		return Place<BuildPoint>("BuildPoint", pos, delegate(BuildPoint b)
		{
			b.gameObject.layer = GameDefines._cLayerBuildPoint;
			// The same array is offered to both sides.
			b.JEDI_Characters = b.SITH_Characters = characters;
			b.jediGraphics = Child(b.gameObject, "JediGraphics", Vector3.zero).gameObject;
			b.sithGraphics = Child(b.gameObject, "SithGraphics", Vector3.zero).gameObject;
			foreach (CHARACTER c in characters) CharacterPrefab(c);
			// Runs after the defaults but before the point wakes, so it can replace the spawn
			// controller's data or add components such as cost overrides.
			if (setup != null) setup(b);
		});
	}

	/// Puts an actor at a point on the ground and orders it to stay there.
	internal static void Teleport(Actor actor, float x, float z)
	{
		Vector3 to = new Vector3(x, 0, z);
		actor.transform.position = to;
		// The order targets the new spot, so the actor does not walk back to an earlier
		// destination.
		actor.IssueMoveOrder(ref to);
	}
}

/// A character's animation asset as its animator plays it: it moves until a one-shot is asked for, plays the one-shot
/// for its length with the weapon hand swung forward, then goes back to moving, the hand at rest and the request cleared.
public class OneShotClip : MonoBehaviour
{
	/// <summary>
	/// Length is measured in normalised time, so 1 is one full pass of the clip. Swing is how far
	/// along local z the hand moves.
	/// </summary>
	public float length, swing;

	void Update()
	{
		Animator animator = GetComponent<Animator>();
		AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
		// The first weapon marker is the hand, so the character needs at least one weapon in its
		// data.
		Transform hand = GetComponent<Character>()._weaponMarkers[0];
		// Starts a one-shot only when none is playing and a request is pending.
		if (!state.IsTag("OneShot") && animator.GetInteger("OneShotAnim") != 0)
		{
			animator.Play("OneShot");
			// With swing 0.5, the hand moves 0.5 forward here and the same 0.5 back when the clip
			// ends, so it returns to its start.
			hand.localPosition += Vector3.forward * swing;
		}
		else if (state.IsTag("OneShot") && state.normalizedTime >= length)
		{
			animator.Play("Move");
			animator.SetInteger("OneShotAnim", 0);
			// Clears the handler's trigger as well as the animator parameter, so the same request
			// is not raised again next frame.
			GetComponent<CharacterMecanimHandler>().triggerOneShotAnimation = 0;
			hand.localPosition -= Vector3.forward * swing;
		}
	}
}

[Collection("Game")]
public class GameplayTests : IDisposable
{
	/// <summary>
	/// xUnit makes a new instance for each test, so every Fact gets its own Start and End.
	/// </summary>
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
		Character prefab = GameLevel.CharacterPrefab(CHARACTER.CLONE_TROOPER).GetComponent<Character>();
		// Set on the prefab before the spawn, so the clone at (2,0,3) should carry its lifebar at
		// (2, 2.5, 3).
		prefab.lifebarPosition = GameLevel.Child(prefab.gameObject, "lifebarPosition", new Vector3(0, 2.5f, 0));
		Actor clone = GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 2, 3);
		StandIn.RunFrames(2);
		Transform lifebar = clone.GetComponentInChildren<Lifebar>().transform;
		// The marker lies on the vertical axis, so turning the clone does not move the lifebar.
		clone.transform.forward = Vector3.right;
		clone._pAllegiance = ALLEGIANCE.JEDI;
		Assert.True(Vector3.Distance(new Vector3(2, 2.5f, 3), lifebar.position) < 0.001f);

		Assert.IsType<ActorTroop>(clone);
		Assert.Equal(ALLEGIANCE.JEDI, clone._pAllegiance);
		// The expected maximum health is 10 times 3.
		Assert.Equal(10f * 3f, clone._pHealthMax);
		Assert.Equal(clone._pHealthMax, clone._pHealth);
		Assert.Same(clone, clone._pCharacter._pOwnerActor);
		Assert.Same(clone.transform, clone._pCharacter.transform.parent);
		Assert.Equal(GameDefines._cLayerJedi, clone._pCharacter.gameObject.layer);
		Assert.True(clone._pCharacter._pHasAttacksRanged);
		Assert.Equal(new Vector3(2, 0, 3), clone.transform.position);

		// what was attached to it is let go at its place, the lifebar stays
		Transform[] attached = { GameLevel.Child(clone.gameObject, "a", Vector3.zero), GameLevel.Child(clone.gameObject, "b", Vector3.zero) };
		// Returning it to the pool deactivates it and unparents whatever was attached, except its
		// lifebar.
		ActorPool._pInstance.FreeActorOfType(CLASS.TROOP, clone._pIdActor);
		Assert.False(clone.gameObject.activeSelf);
		Assert.All(attached, t => Assert.Null(t.parent));
		Assert.Same(clone.transform, lifebar.parent);
		Assert.Null(clone._pCharacter);
		// The pooled troop actor is reused for the next troop spawn, even for a different
		// character, and takes the enemy side.
		Assert.Same(clone, GameLevel.Spawn(CHARACTER.BATTLE_DROID_LIGHT, 0, 0));
		Assert.Equal(ALLEGIANCE.SITH, clone._pAllegiance);

		// a unit the level places, given no order, stays where it stands
		GameObject artoo = GameLevel.CharacterPrefab(CHARACTER.ARTOO);
		artoo.GetComponent<Character>().lifebarPosition = GameLevel.Child(artoo, "lifebarPosition", new Vector3(0, 2.5f, 0));
		// The character type is written before the actor wakes, as a scene would hold it.
		ActorTroop placed = GameLevel.Place<ActorTroop>("Placed", new Vector3(8, 0, 8), a => GameLevel.Set(a, "_characterType", CHARACTER.ARTOO));
		StandIn.RunFrames(30);
		Assert.True(placed._pIsAlive);
		Assert.Equal(new Vector3(8, 0, 8), placed.transform.position);
		Assert.True(Vector3.Distance(new Vector3(8, 2.5f, 8), placed.GetComponentInChildren<Lifebar>().transform.position) < 0.001f);
	}

	[Fact]
	public void DamageRulesGodModeBuildPointSafetySaberOneHitAndNeutrals()
	{
		Actor clone = GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 0, 0), droid = GameLevel.Spawn(CHARACTER.BATTLE_DROID_LIGHT, 0, 5);
		// The Jedi is spawned on the opposite side and the droid unit as neutral. They test the
		// saber rule and the no-damage rule.
		Actor obiWan = GameLevel.Spawn(CHARACTER.OBI_WAN, 5, 0, false, true), artoo = GameLevel.Spawn(CHARACTER.ARTOO, 5, 5, true);
		StandIn.RunFrames(2);
		float full = clone._pHealth;

		// God mode and being in a build point each block the damage on their own, so health stays
		// full after both hits.
		GlobalInGameData._pGodModeAll = true;
		clone.TakeDamage(5f, DAMAGE_TYPE.LAZER, Vector3.zero, Vector3.forward);
		GlobalInGameData._pGodModeAll = false;
		GlobalInGameData._pInBuildPoint = true;
		clone.TakeDamage(5f, DAMAGE_TYPE.LAZER, Vector3.zero, Vector3.forward);
		GlobalInGameData._pInBuildPoint = false;
		Assert.Equal(full, clone._pHealth);
		// A hit coming from behind the clone takes the full 5, and the hit effect is drawn from
		// the pool.
		clone.TakeDamage(5f, DAMAGE_TYPE.LAZER, new Vector3(0, 1, -3), Vector3.forward);
		Assert.Equal(full - 5f, clone._pHealth);
		Assert.NotNull(GameObject.Find(GameDefines._cPfxName_MiniFigHit));

		artoo.TakeDamage(5f, DAMAGE_TYPE.LAZER, Vector3.zero, Vector3.forward);
		Assert.Equal(artoo._pHealthMax, artoo._pHealth);
		obiWan.TakeDamage(1f, DAMAGE_TYPE.SABER, Vector3.zero, Vector3.forward);
		Assert.Equal(obiWan._pHealthMax - 1f, obiWan._pHealth);
		droid.TakeDamage(1f, DAMAGE_TYPE.SABER, Vector3.zero, Vector3.forward);
		// A single saber point kills the light droid, while the Jedi loses exactly the 1 point.
		Assert.False(droid._pIsAlive);
	}

	[Fact]
	public void DeathCountsTheKillDropsStudsThatFlyToTheSquadAndFreesTheActor()
	{
		Actor clone = GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 0, 0), droid = GameLevel.Spawn(CHARACTER.BATTLE_DROID_LIGHT, 0, 4);
		// A second clone keeps the squad alive when the first one dies later.
		GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 0, -5);
		StandIn.RunFrames(2);
		Assert.Equal(2, SquadPlayer._pInstance._pNumMembers);
		Assert.Equal(1, SquadAi._pInstance._pNumMembers);

		// Damage equal to full health, applied at the aim point, kills the droid in one hit.
		droid.TakeDamage(droid._pHealthMax, DAMAGE_TYPE.LAZER, droid._pTargetPos, Vector3.forward);

		Assert.Equal(1, GlobalInGameData._pKillCount);
		Assert.Equal(0, SquadAi._pInstance._pNumMembers);
		Assert.False(droid.gameObject.activeSelf);
		Assert.NotNull(GameObject.Find("minifigDeathFX"));
		Assert.NotNull(GameObject.Find(GameLevel._cStud));
		// The dropped studs fly to the squad. Collecting them should raise currency to 1 within 60
		// frames.
		Assert.True(StandIn.RunUntil(() => GlobalInGameData._pCurrency == 1, 60));
		Assert.Null(GameObject.Find(GameLevel._cStud));

		// a squad member's death drops duds that are never collected, and counts no kill
		clone.TakeDamage(clone._pHealthMax, DAMAGE_TYPE.LAZER, clone._pTargetPos, Vector3.forward);
		Assert.Equal(1, GlobalInGameData._pKillCount);
		Assert.True(GlobalInGameData._pPlayerWasKilledThisMission);
		Assert.True(GameObject.Find(GameLevel._cStud).GetComponent<Pickup>()._pIsDud);
		StandIn.RunFrames(90);
		Assert.Equal(1, GlobalInGameData._pCurrency);
		Assert.Null(GameObject.Find(GameLevel._cStud));
	}

	/// <summary>
	/// The null check skips entries that have been destroyed.
	/// </summary>
	static List<Actor> Alive(CHARACTER type)
	{
		return Actor._pListActors.FindAll(a => a != null && a._pIsAlive && a._pCharacterType == type);
	}

	[Fact]
	public void SpawnerSendsWeightedWavesToItsPointsWithinItsCapsAndReportsWhenEmptied()
	{
		Transform vault = new GameObject("Vault").transform;
		MapSystem map = GameLevel.Place<MapSystem>("Map", Vector3.zero, m => m.useObjective = new[] { true });
		SpawnController wave = GameLevel.Spawner("Wave", new[] { new Vector3(10, 0, 10), new Vector3(-10, 0, 10) },
			new[] { CHARACTER.BATTLE_DROID_LIGHT, CHARACTER.BATTLE_DROID_HEAVY }, new[] { 0f, 1f }, s =>
			{
				// One unit per point caps each wave at 2 even though 3 are asked for, until a
				// point frees up.
				s.spawnpointData[0].maxSpawn = s.spawnpointData[1].maxSpawn = 1;
				s.maxUnitsToSpawn = 3;
				s.numUnitsPerSpawn = 3;
				s.minSpawnTime = s.maxSpawnTime = 0.5f;
			});
		ObjectiveTriggerOnEmptySpawner reaction = wave.gameObject.AddComponent<ObjectiveTriggerOnEmptySpawner>();
		reaction.objectives = new[] { vault };
		reaction.useObjective = new[] { true };
		GameLevel.BeginLevel();

		StandIn.RunFrames(20);
		List<Actor> droids = Alive(CHARACTER.BATTLE_DROID_HEAVY);
		Assert.Equal(2, droids.Count);
		Assert.Empty(Alive(CHARACTER.BATTLE_DROID_LIGHT));
		Assert.Contains(droids, d => d.transform.position == new Vector3(10, 0, 10));
		Assert.Contains(droids, d => d.transform.position == new Vector3(-10, 0, 10));
		StandIn.RunFrames(20);
		Assert.Equal(2, wave.GetNumUnitsSpawned());

		droids[0].TakeDamage(1000f, DAMAGE_TYPE.LAZER, Vector3.zero, Vector3.forward);
		// The third unit fills the freed point: 2 are alive again and none are left to spawn.
		Assert.True(StandIn.RunUntil(() => wave.GetNumUnitsSpawned() == 2 && wave.GetNumUnitsLeftToSpawn() == 0, 20));
		foreach (Actor droid in Alive(CHARACTER.BATTLE_DROID_HEAVY)) droid.TakeDamage(1000f, DAMAGE_TYPE.LAZER, Vector3.zero, Vector3.forward);
		StandIn.RunFrames(2);

		Assert.Equal(0, wave.GetNumUnitsSpawned());
		// Emptying the spawner hands the vault to the map's objective.
		Assert.Same(vault, map.objectives[0]);

		// a unit built on it past its total is counted without making the total endless
		wave.SpawnSpecificUnit(CHARACTER.BATTLE_DROID_HEAVY);
		Assert.Equal(1, wave.GetNumUnitsSpawned());
		Assert.Equal(0, wave.GetNumUnitsLeftToSpawn());
	}

	static int Premade(string prefab)
	{
		int n = 0;
		// Unity names copies made by Instantiate with a "(Clone)" suffix. Find returns null if no
		// pool holder exists.
		foreach (Transform t in GameObject.Find("xxxUnusedCharacters").transform)
		{
			if (t.name == prefab + "(Clone)") n++;
		}
		return n;
	}

	[Fact]
	public void LevelStartPremakesWhatItOffersAndChainedPausedSpawnersWaitTheirTurn()
	{
		Vector3[] gate = { new Vector3(0, 0, 20) };
		SpawnController first = GameLevel.Spawner("First", gate, new[] { CHARACTER.BATTLE_DROID_LIGHT }, new[] { 1f }, s =>
		{
			s.maxUnitsToSpawn = 1;
			s.minSpawnTime = s.maxSpawnTime = 0.2f;
		});
		SpawnController second = GameLevel.Spawner("Second", gate, new[] { CHARACTER.BATTLE_DROID_LIGHT }, new[] { 1f }, s =>
		{
			s.maxUnitsToSpawn = 1;
			s.minSpawnTime = s.maxSpawnTime = 0.2f;
			s.otherSpawners = new[] { first };
			s.canOnlySpawnIfOthersDone = true;
		});
		SpawnController theirs = GameLevel.Spawner("SithOnly", gate, new[] { CHARACTER.DOOKU }, new[] { 1f }, s =>
		{
			s.playerSideForThisSpawner = ALLEGIANCE.SITH;
			s.maxUnitsToSpawn = 1;
		});
		GameLevel.BuildPoint(Vector3.zero, CHARACTER.CLONE_TROOPER);
		GameLevel.BeginLevel();

		Assert.True(GlobalInGameData._pIsInLevel);
		// The expected counts are 10 light droids and 5 clones premade, and none for the Sith-only
		// spawner.
		Assert.Equal(10, Premade("Battle_Droid_Light"));
		Assert.Equal(5, Premade("Clone_Trooper"));
		Assert.Equal(0, Premade("Count_Dooku"));
		StandIn.RunFrames(30);
		// Unity's == also treats a destroyed object as null, so this passes once the Sith-only
		// spawner is removed.
		Assert.True(theirs == null);
		Assert.Equal(1, first.GetNumUnitsSpawned());
		// Second waits because its only other spawner, first, has not finished.
		Assert.Equal(0, second.GetNumUnitsSpawned());

		// Paused before first's droid dies, so it stays idle even though its condition is met.
		second.Pause();
		Alive(CHARACTER.BATTLE_DROID_LIGHT)[0].TakeDamage(1000f, DAMAGE_TYPE.LAZER, Vector3.zero, Vector3.forward);
		StandIn.RunFrames(30);
		Assert.Equal(0, second.GetNumUnitsSpawned());
		second.Resume(true);
		StandIn.RunFrames(30);
		Assert.Equal(1, second.GetNumUnitsSpawned());
	}

	[Fact]
	public void CameraFollowsTheSquadAndAWipeReturnsItToTheNearestAffordableCheckpointOrFailsTheMission()
	{
		TutorialSystem tutorial = GameLevel.Place<TutorialSystem>("TutorialSystem", Vector3.zero);
		BuildPoint home = GameLevel.BuildPoint(new Vector3(0, 0, 10), CHARACTER.CLONE_TROOPER);
		BuildPoint enemy = GameLevel.BuildPoint(new Vector3(3, 0, 3), CHARACTER.CLONE_TROOPER);
		enemy._pEnemyOwned = true;
		// At (70,66) this point is nearest to a wipe at (70,70), but it costs 100.
		GameLevel.BuildPoint(new Vector3(70, 0, 66), b => b.gameObject.AddComponent<BuildpointCostOverride>().costOverrides = new[]
		{
			new BuildpointCostOverride.CostOverride { characterType = CHARACTER.CLONE_TROOPER, newBuyCost = 100 }
		}, CHARACTER.CLONE_TROOPER);
		BuildPoint outpost = GameLevel.BuildPoint(new Vector3(80, 0, 80), CHARACTER.CLONE_TROOPER);
		// Walking into this volume makes the outpost the checkpoint.
		GameLevel.Volume<WaypointTrigger>(new Vector3(60, 0, 60), new Vector3(4, 4, 4), t => t.checkpointLocation = outpost.transform);
		GameLevel.BeginLevel();
		GlobalInGameData._pCurrency = 10;
		Actor clone = GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 0, 0);
		StandIn.RunFrames(5);

		SquadPlayer._pInstance._pPosition = new Vector3(60, 0, 60);
		// Moving the squad's position draws the clone to it. The test allows up to 600 frames.
		Assert.True(StandIn.RunUntil(() => Vector3.Distance(clone.transform.position, new Vector3(60, 0, 60)) < 1.5f, 600));
		StandIn.RunFrames(60);
		Transform cam = GameLevel._camera.transform;
		Vector3 toClone = clone.transform.position - cam.position;
		// The part of the clone's offset across the camera's view axis must be under 1, which
		// keeps it near the centre of the view.
		Assert.True((toClone - cam.forward * Vector3.Dot(toClone, cam.forward)).magnitude < 1f);
		Assert.InRange(toClone.magnitude, 12f, 14f);

		clone.TakeDamage(1000f, DAMAGE_TYPE.LAZER, Vector3.zero, Vector3.forward);
		StandIn.RunFrames(2);
		Assert.Same(outpost, GlobalInGameData._pCurrentBuildPoint);
		Assert.Equal(outpost.transform.position, SquadPlayer._pInstance._pPosition);

		// the build screen the return opened is closed again
		GlobalInGameData._pInBuildPoint = false;
		// With the outpost disabled and the nearest point costing 100 against a currency of 10,
		// the return falls back to home.
		outpost._pEnabled = false;
		WipeNewMemberAt(70, 70);
		Assert.Same(home, GlobalInGameData._pCurrentBuildPoint);

		GlobalInGameData._pInBuildPoint = false;
		// With a currency of 2, the test expects no checkpoint to be affordable, so the mission
		// fails and the game pauses.
		GlobalInGameData._pCurrency = 2;
		WipeNewMemberAt(0, 0);
		Assert.True(tutorial._pState == TutorialSystem.STATE.MISSION_FAILED || tutorial._pState == TutorialSystem.STATE.MISSION_FAILED_NO_PROMPT);
		Assert.Equal(0f, Time.timeScale);

		// once the mission has failed, a wipe's fade ends without a return to a checkpoint, though one is affordable
		GameLevel.CameraRig(new Vector3(0, 20, -20));
		GlobalInGameData._pCurrentBuildPoint = null;
		GlobalInGameData._pCurrency = 10;
		// The currency of 10 would pay for a return, but after the failure none happens.
		WipeNewMemberAt(0, 0);
		Assert.True(GlobalInGameData._pCurrentBuildPoint == null);
		Assert.False(GlobalInGameData._pInBuildPoint);
	}

	/// A clone trooper joins the squad at a point and is killed there, wiping the squad out.
	static void WipeNewMemberAt(float x, float z)
	{
		Actor clone = GameLevel.Spawn(CHARACTER.CLONE_TROOPER, x, z);
		StandIn.RunFrames(2);
		clone.TakeDamage(1000f, DAMAGE_TYPE.LAZER, Vector3.zero, Vector3.forward);
		StandIn.RunFrames(2);
	}

	static BuildPointControlTrigger CapturePoint(BuildPoint point, TutorialSystem.STATE firstCap, SpawnController enemySpawner)
	{
		point._pEnemyOwned = true;
		// The volume is 6 by 6 wide, around the point.
		return GameLevel.Volume<BuildPointControlTrigger>(point.transform.position, new Vector3(6, 4, 6), t =>
		{
			t.buildPoint = point;
			t._triggerOnEnemy = true;
			// -1 lets the trigger fire any number of times as the point changes hands.
			t._numTimesToTrigger = -1;
			t.onFirstCapIfThisIsUncapped = firstCap;
			t.onPlayerCaptureState = TutorialSystem.STATE.MISSION6_EAST_POINT_CAPPED;
			t.onEnemyCaptureState = TutorialSystem.STATE.MISSION6_EAST_UNDER_ATTACK;
			t.enemySpawnControllerJEDI = enemySpawner;
			t.otherBuildPointTriggers = new BuildPointControlTrigger[0];
		});
	}

	[Fact]
	public void CapturePointsChangeHandsHoldBackTheEnemySpawnerAndAllTakenWinsTheMission()
	{
		GlobalInGameData._pCurrentMission = MISSION.TATOOINE_2;
		TutorialSystem tutorial = GameLevel.Place<TutorialSystem>("TutorialSystem", Vector3.zero);
		BuildPoint east = GameLevel.BuildPoint(new Vector3(0, 0, 20), CHARACTER.CLONE_TROOPER);
		BuildPoint west = GameLevel.BuildPoint(new Vector3(40, 0, 20), CHARACTER.CLONE_TROOPER);
		SpawnController guards = GameLevel.Spawner("EastGuards", new[] { new Vector3(0, 0, 20) }, new[] { CHARACTER.BATTLE_DROID_LIGHT }, new[] { 1f }, s =>
		{
			s.maxUnitsToSpawn = 1;
			s.minSpawnTime = s.maxSpawnTime = 0.5f;
		});
		BuildPointControlTrigger eastControl = CapturePoint(east, TutorialSystem.STATE.MISSION6_FIRSTCAP_EAST, guards);
		BuildPointControlTrigger westControl = CapturePoint(west, TutorialSystem.STATE.MISSION6_FIRSTCAP_WEST, null);
		// Each trigger knows the other, so capturing the last uncapped point can complete the
		// mission.
		eastControl.otherBuildPointTriggers = new[] { westControl };
		westControl.otherBuildPointTriggers = new[] { eastControl };
		GameLevel.BeginLevel();
		Assert.True(StandIn.RunUntil(() => guards.GetNumUnitsSpawned() == 1, 30));

		Actor clone = GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 1, 20);
		// The point stays enemy-owned while a droid guard is still alive on it.
		StandIn.RunFrames(2);
		Assert.True(east._pEnemyOwned);
		Assert.True(east.sithGraphics.activeSelf);
		foreach (Actor droid in Alive(CHARACTER.BATTLE_DROID_LIGHT)) droid.TakeDamage(1000f, DAMAGE_TYPE.LAZER, Vector3.zero, Vector3.forward);
		StandIn.RunFrames(2);

		Assert.False(east._pEnemyOwned);
		Assert.True(east.jediGraphics.activeSelf && !east.sithGraphics.activeSelf);
		Assert.Equal(TutorialSystem.STATE.MISSION6_FIRSTCAP_WEST, tutorial._pState);
		// 60.5 against the 0.5 it was given: capturing the point holds the enemy spawner back.
		Assert.Equal(60.5f, guards.minSpawnTime);

		GameLevel.Teleport(clone, 40, 20);
		StandIn.RunFrames(2);
		Assert.False(west._pEnemyOwned);
		Assert.Equal(TutorialSystem.STATE.MISSION_COMPLETE, tutorial._pState);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(AchievementSystem.Instance.stats.GetStatBoolean("level6CompleteJedi"));
	}

	[Fact]
	public void BlasterBoltsFlyFromThePoolAndHitAndASabreSendsSomeBack()
	{
		// A fixed seed makes the random choices repeat on every run, such as which bolts are sent
		// back.
		UnityEngine.Random.seed = 3;
		Actor obiWan = GameLevel.Spawn(CHARACTER.OBI_WAN, 0, 0), droid = GameLevel.Spawn(CHARACTER.BATTLE_DROID_LIGHT, 0, 4);
		// Empty move and attack behaviours keep the Jedi from walking or striking, so only the
		// reflection can hurt the droid.
		obiWan._pBrain.PushBehaviour(BrainsAndBehaviours.BEHAVIOUR.NONE, BrainsAndBehaviours.BTYPE.MOVE);
		obiWan._pBrain.PushBehaviour(BrainsAndBehaviours.BEHAVIOUR.NONE, BrainsAndBehaviours.BTYPE.ATTACK);
		Assert.True(obiWan._pCharacter._pHasWeaponToReflectLazers);

		Assert.True(StandIn.RunUntil(() => GameObject.Find("redLaser(Clone)") != null, 120));
		Ammo bolt = GameObject.Find("redLaser(Clone)").GetComponent<Ammo>();
		WeaponRanged shooter = null;
		Assert.True(WeaponRanged.FindWeaponRanged(GameLevel.Get<int>(bolt, "_ownerIdWeaponRanged"), ref shooter));
		Assert.Same(droid._pCharacter, shooter._pCharacterOwner);
		// The droid at z 4 fires toward the Jedi at the origin, so the bolt points along -z.
		Assert.True(bolt.transform.forward.z < -0.9f);
		float hit = 0f, reflected = 0f;
		Assert.True(StandIn.RunUntil(() =>
		{
			if (hit == 0f) hit = obiWan._pHealthMax - obiWan._pHealth;
			if (reflected == 0f) reflected = droid._pHealthMax - droid._pHealth;
			return hit > 0f && reflected > 0f;
		}, 900));
		// a bolt sent back does 0.7 of its damage; the Jedi took whole bolts
		float bolts = hit / (reflected / 0.7f);
		Assert.True(bolts >= 1f && Mathf.Abs(bolts - Mathf.Round(bolts)) < 1e-3f);
	}

	[Fact]
	public void MineBlowsUpUnderTheSquadMemberNearItAndItsExplosionPlaysOutBackToThePool()
	{
		Actor rear = GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 0, 0), point = GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 20, 20);
		// Not pooled, so the mine stays in the scene and can be checked after it goes off.
		Mine mine = GameLevel.Place<Mine>("Mine", new Vector3(20, 0, 30), m => m.isPooled = false);
		StandIn.RunFrames(5);
		Assert.True(mine.gameObject.activeSelf);

		// At (20,28) the member is 2 from the mine, while the rear member at the origin is over 36
		// away.
		GameLevel.Teleport(point, 20, 28);
		StandIn.RunFrames(2);

		Assert.False(mine.gameObject.activeSelf);
		// The blast does 8 to the member near it and nothing to the rear one.
		Assert.Equal(point._pHealthMax - 8f, point._pHealth);
		Assert.Equal(rear._pHealthMax, rear._pHealth);
		Assert.Equal(1, GlobalInGameData._pMinesTrippedThisMission);
		GameObject blast = GameObject.Find("Explosion");
		Assert.Equal(new Vector3(20, 0, 30), blast.transform.position);
		Assert.True(StandIn.RunUntil(() => !blast.activeSelf, 120));
	}

	[Fact]
	public void UnitsTurnAtTheirLookRateShipsClimbInHeightVolumesAndLeanIntoTurns()
	{
		Actor artoo = GameLevel.Spawn(CHARACTER.ARTOO, 0, 0, true);
		StandIn.RunFrames(5);
		Vector3 behind = new Vector3(0, 0, -10);
		artoo.IssueMoveOrder(ref behind);
		StandIn.RunFrames(5);
		// 360 degrees a second from the data: in a sixth of a second it is part way round, not round at once
		Assert.InRange(Vector3.Angle(Vector3.forward, artoo.transform.forward), 20f, 80f);
		StandIn.RunFrames(15);
		Assert.True(Vector3.Angle(Vector3.back, artoo.transform.forward) < 5f);

		// a walker's agent turns it at the vehicle's own rate from the data, so it faces where it goes
		Actor walker = GameLevel.Spawn(CHARACTER.AT_ST, -40, 0);
		StandIn.RunFrames(2);
		Vector3 right = new Vector3(-30, 0, 0);
		walker.IssueMoveOrder(ref right);
		// Moving from x -40 to x -30 is heading +x, so it should end facing Vector3.right.
		StandIn.RunFrames(40);
		Assert.True(Vector3.Angle(Vector3.right, walker.transform.forward) < 5f);

		GameLevel.Volume<ShipHeightTrigger>(new Vector3(40, 0, 0), new Vector3(6, 6, 6), t =>
		{
			t._height = 2.5f;
			t._numTimesToTrigger = -1;
		});
		ActorShip wing = (ActorShip)GameLevel.Spawn(CHARACTER.X_WING, 40, 0);
		StandIn.RunFrames(2);
		float baseHeight = wing._pHeightOffsetBase;
		// The ship is spawned inside the volume, so its character body climbs to 2.5 in local
		// height.
		Assert.True(StandIn.RunUntil(() => Mathf.Abs(wing._pCharacter.transform.localPosition.y - 2.5f) < 1e-3f, 120));

		Vector3 away = new Vector3(60, 0, 0);
		wing.IssueMoveOrder(ref away);
		float lean = 0f;
		Assert.True(StandIn.RunUntil(() =>
		{
			lean = Mathf.Max(lean, Vector3.Angle(wing._pCharacter.transform.up, Vector3.up));
			return wing.transform.position.x > 50f;
		}, 200));
		Assert.True(lean > 15f);
		// Once it leaves the volume, the body settles back to the height it had before entering.
		Assert.True(StandIn.RunUntil(() => Mathf.Abs(wing._pCharacter.transform.localPosition.y - baseHeight) < 1e-3f, 120));
	}

	[Fact]
	public void MiniLevelRanksThePlayerUpAfterEnoughKillsAndStrengthensTheSquad()
	{
		GameLevel.Place<RankMonitor>("RankMonitor", Vector3.zero);
		Actor clone = GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 0, 0);
		StandIn.RunFrame();
		Assert.True(GlobalInGameData._pIsMonitoringRank);
		Assert.Equal(1, GlobalInGameData._pRankPlayerCurrent);
		Assert.Equal(10, GlobalInGameData._pRankEnemiesToKill);
		float rank1Health = clone._pHealthMax;
		// Damaged now so that the rank-up can be seen to heal the clone back to full.
		clone.TakeDamage(5f, DAMAGE_TYPE.LAZER, Vector3.zero, Vector3.forward);

		for (int i = 0; i < 10; i++)
		{
			Actor droid = GameLevel.Spawn(CHARACTER.BATTLE_DROID_LIGHT, 40, 40);
			// Each kill counts at once, before any frame runs.
			Assert.Equal(i, GlobalInGameData._pRankEnemiesKilled);
			droid.TakeDamage(1000f, DAMAGE_TYPE.LAZER, Vector3.zero, Vector3.forward);
		}
		StandIn.RunFrames(2);

		Assert.Equal(2, GlobalInGameData._pRankPlayerCurrent);
		Assert.Equal(0, GlobalInGameData._pRankEnemiesKilled);
		Assert.Equal(20, GlobalInGameData._pRankEnemiesToKill);
		Assert.True(GlobalInGameData._pNewRankThisMission);
		// Rank 2 raises maximum health by a factor of 1.1, checked to 3 decimal places.
		Assert.Equal(rank1Health * 1.1f, clone._pHealthMax, 3);
		Assert.Equal(clone._pHealthMax, clone._pHealth);
	}

	[Fact]
	public void AnimatorFollowsTheMotionAndAOneShotHoldsTheMoveOrderUntilItEnds()
	{
		GameLevel.Animated(CHARACTER.CLONE_TROOPER);
		Actor clone = GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 0, 0);
		Animator animator = clone._pCharacter.GetComponent<Animator>();
		StandIn.RunFrames(3);

		Vector3 to = new Vector3(0, 0, 30);
		clone.IssueMoveOrder(ref to);
		Assert.True(StandIn.RunUntil(() => animator.GetFloat("MotionSpeed") > 0.99f, 60));
		// Moving straight ahead along +z gives a motion angle of 0.
		Assert.Equal(0f, animator.GetFloat("MotionAngle"), 1);

		clone._pCharacter.GetComponent<CharacterMecanimHandler>().TriggerOneShot(2);
		StandIn.RunFrames(3);
		Assert.Equal(2, animator.GetInteger("OneShotAnim"));
		// The one-shot blocks movement until it ends.
		Assert.False(clone._pCharacter._pIsAllowedToMove);
		Assert.True(StandIn.RunUntil(() => !clone._pIsMoving, 10));
		Vector3 held = clone.transform.position;
		Vector3 side = new Vector3(10, 0, held.z);
		clone.IssueMoveOrder(ref side);
		StandIn.RunFrames(10);
		// The side order given during the one-shot is held back, so the clone stays put.
		Assert.Equal(held, clone.transform.position);
		Assert.True(StandIn.RunUntil(() => animator.GetFloat("MotionSpeed") < 0.01f, 30));

		// When the one-shot's length runs out, OneShotClip returns to Move and clears the request,
		// and the held order is carried out.
		Assert.True(StandIn.RunUntil(() => clone.transform.position.x > held.x + 1f, 60));
		Assert.Equal(0, animator.GetInteger("OneShotAnim"));
	}

	[Fact]
	public void ALoopingSoundPlaysOnTheObjectItIsAttachedTo()
	{
		AttachLoopingSound hum = GameLevel.Place<AttachLoopingSound>("Generator", new Vector3(5, 0, 5), a => a.soundToAttach = "ob_generator_loop");

		AudioSource source = hum.GetComponentInChildren<AudioSource>();
		Assert.NotNull(source);
		Assert.Equal("ob_generator_loop", source.clip.name);
		Assert.True(source.isPlaying && source.loop);
		// The source sits at the object's position, so it moves with the object it is attached to.
		Assert.Equal(new Vector3(5, 0, 5), source.transform.position);
	}

	[Fact]
	public void BuildPointTakesClicksOnlyWhenOursAndBuildsAtItsSpawnPointUpToTheSquadCap()
	{
		BuildPoint point = GameLevel.BuildPoint(new Vector3(0, 0, 10), b => b.gameObject.AddComponent<BuildpointCostOverride>().costOverrides = new[]
		{
			new BuildpointCostOverride.CostOverride { characterType = CHARACTER.REX, newBuyCost = 2, newSellCost = 1 }
		}, CHARACTER.CLONE_TROOPER, CHARACTER.REX);
		GameLevel.BeginLevel();
		StandIn.RunFrames(2);
		Assert.Equal(new[] { GROUP.TROOP }, point._pPossibleGroups);
		Assert.Equal(2, point.GetLowestCost());
		// -1 is returned for a character without a sell override.
		Assert.Equal(1, point.GetComponent<BuildpointCostOverride>().GetSellOverride(CHARACTER.REX));
		Assert.Equal(-1, point.GetComponent<BuildpointCostOverride>().GetSellOverride(CHARACTER.CLONE_TROOPER));

		point._pEnemyOwned = true;
		// Clicks on an enemy-owned or disabled point are ignored, so no build point is current
		// until the enabled, player-owned click.
		point.OnBuildPointClicked();
		point._pEnemyOwned = false;
		point._pEnabled = false;
		point.OnBuildPointClicked();
		Assert.True(GlobalInGameData._pCurrentBuildPoint == null);
		point._pEnabled = true;
		point.OnBuildPointClicked();
		Assert.Same(point, GlobalInGameData._pCurrentBuildPoint);
		Assert.True(GlobalInGameData._pInBuildPoint);

		// Six builds against a squad cap of 5 leave exactly 5 members.
		for (int i = 0; i < 6; i++)
		{
			point.BuildUnit(CHARACTER.CLONE_TROOPER);
			StandIn.RunFrame();
		}
		Assert.Equal(5, SquadPlayer._pInstance._pNumMembers);
		Assert.False(point.CanBuild());
		Assert.NotNull(GameObject.Find("jediSpawnFX"));
		Vector3 spawnAt = point._pSpawnController.GetSpawnPointPosition(0);
		// The build spawn point is more than 0.5 from the point itself, and every built clone
		// appears within 3 of it.
		Assert.True(Vector3.Distance(spawnAt, point.transform.position) > 0.5f);
		Assert.All(Alive(CHARACTER.CLONE_TROOPER), c => Assert.True(Vector3.Distance(c.transform.position, spawnAt) < 3f));

		// one whose spawner came with an empty list of points builds at a point of its own all the same
		BuildPoint bare = GameLevel.BuildPoint(new Vector3(20, 0, 10),
			b => b.GetComponent<SpawnController>().spawnpointData = new SpawnController.SpawnControllerSpawnPointData[0], CHARACTER.CLONE_TROOPER);
		// The squad is emptied first, so the cap does not block the new build.
		SquadPlayer._pInstance.ClearAllMembers(true);
		StandIn.RunFrames(2);
		bare.BuildUnit(CHARACTER.CLONE_TROOPER);
		StandIn.RunFrames(2);
		Assert.Equal(1, SquadPlayer._pInstance._pNumMembers);
	}
}
