/*
 * Runs level components through the frame loop in three classes. LevelTests builds scene objects
 * by hand, TriggerTests places trigger volumes and spawns actors through GameLevel, and
 * TutorialTests plays a mission from the main scene. Around their tests, the classes reset shared
 * statics with StandIn.Reset, GameLevel.Start and End, or ScreensTests.StartGame and ResetGame.
 * Components whose fields must be set before they wake are added to inactive objects, which are
 * activated once the fields are filled. The frame counts in the asserts take 30 frames as one
 * second of game time.
 */
using System;
using System.Collections.Generic;
using GlobalDefines;
using UnityEngine;
using Xunit;

/// Level scripting and scene dressing: each scene object built the way a level scene holds it, run through the frame loop.
[Collection("Game")]
public class LevelTests : IDisposable
{
	public LevelTests()
	{
		StandIn.Reset();
	}

	public void Dispose()
	{
		StandIn.Reset();
	}

	static LightmapData Lightmap(Texture2D far)
	{
		LightmapData data = new LightmapData();
		data.lightmapFar = far;
		return data;
	}

	[Fact]
	public void SectionLightmapsAreCreditedOnLoadAndReleasedWhenTheSectionIsDropped()
	{
		new GameObject("LightmapManager").AddComponent<LightmapManager>();
		Texture2D baseMap = new Texture2D(4, 4), sectionMap = new Texture2D(4, 4);
		// The base loader sees one lightmap and the section loader sees two, so the section is
		// credited with the second entry only.
		LightmapSettings.lightmaps = new[] { Lightmap(baseMap) };
		new GameObject("Base").AddComponent<LightmapLoader>();
		StandIn.RunFrame();
		LightmapSettings.lightmaps = new[] { Lightmap(baseMap), Lightmap(sectionMap) };
		GameObject section = new GameObject("Section1");
		section.AddComponent<LightmapLoader>();
		GameObject walls = new GameObject("Walls1");
		walls.layer = LayerMask.NameToLayer("InvisibleWalls");
		StandIn.RunFrame();

		ObjectDestroy dropper = new GameObject("Dropper").AddComponent<ObjectDestroy>();
		// "Missing" names no object, and the drop has to carry on past it to the other two.
		dropper.objects = new[] { "Section1", "Walls1", "Missing" };
		dropper.SendMessage("OnSignal");
		// Dropping takes several frames. Afterwards the section is inactive, the InvisibleWalls
		// object is destroyed, and only the section's lightmap slot is cleared.
		StandIn.RunFrames(6);

		Assert.False(section.activeSelf);
		// A destroyed Unity object compares equal to null, which is how the destroyed walls object
		// is detected.
		Assert.True(walls == null);
		Assert.Same(baseMap, LightmapSettings.lightmaps[0].lightmapFar);
		Assert.Null(LightmapSettings.lightmaps[1].lightmapFar);
	}

	internal static Transform Marker(string name, Vector3 pos)
	{
		Transform t = new GameObject(name).transform;
		t.position = pos;
		return t;
	}

	[Fact]
	public void BlobShadowsFollowTheFloorUnderTheirOwner()
	{
		GameObject floor = new GameObject("Floor");
		floor.layer = GameDefines._cLayerEnvironment;
		BoxCollider box = floor.AddComponent<BoxCollider>();
		box.size = new Vector3(20, 1, 20);
		// The box's top is at y 0: centre -0.5 plus half of its height of 1.
		box.center = new Vector3(0, -0.5f, 0);
		GameObject owner = new GameObject("Minifig");
		owner.transform.position = new Vector3(2, 0.5f, 3);
		owner.transform.forward = Vector3.right;

		GameObject blob = new GameObject("BlobShadow");
		blob.transform.parent = owner.transform;
		blob.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
		StickToFloor stick = blob.AddComponent<StickToFloor>();
		// Both components raycast only against the environment layer, selected by its bit in the
		// mask.
		stick.layerMask = 1 << GameDefines._cLayerEnvironment;
		stick.fadeDistance = 3f;
		GameObject tilt = new GameObject("Tilt");
		tilt.transform.parent = owner.transform;
		AllignToFloor allign = tilt.AddComponent<AllignToFloor>();
		allign.layerMask = 1 << GameDefines._cLayerEnvironment;
		allign._shadowCastingEntity = Marker("Head", new Vector3(2, 2.5f, 3));
		StandIn.RunFrame();

		// The shadow is placed 0.025 above the floor's top, under the owner's x and z.
		Assert.True(Vector3.Distance(new Vector3(2, 0.025f, 3), blob.transform.position) < 1e-4f);
		// The owner stands 0.5 above the floor and fadeDistance is 3, so alpha is 1 - 0.5 / 3 ≈
		// 0.833.
		Assert.Equal(1f - 0.5f / 3f, blob.GetComponent<Renderer>().material.color.a, 3);
		// Both the shadow and the tilt object keep the owner's heading, world right.
		Assert.True(Vector3.Distance(Vector3.right, blob.transform.forward) < 1e-3f);
		Assert.True(Vector3.Distance(Vector3.right, tilt.transform.forward) < 1e-3f);

		owner.transform.position = new Vector3(2, 5f, 3);
		StandIn.RunFrame();
		// At 5 above the floor, beyond the fade distance of 3, the shadow's renderer is switched
		// off.
		Assert.False(blob.GetComponent<Renderer>().enabled);
	}

	[Fact]
	public void ScenerySkyAndTreadsScroll()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.AddComponent<Camera>();
		GameObject sky = new GameObject("Sky");
		// The sky and the tank stay inactive until their fields are set, so the components wake
		// with the camera, renderer and tread already filled in.
		sky.SetActive(false);
		Skyplane plane = sky.AddComponent<Skyplane>();
		plane.mainCamera = cam.GetComponent<Camera>();
		plane.meshRenderer = sky.AddComponent<MeshRenderer>();
		plane.meshRenderer.sharedMaterial = new Material(Shader.Find("Diffuse"));
		plane.parallaxAmount = new Vector2(0.1f, 0.2f);
		sky.SetActive(true);
		GameObject clouds = new GameObject("Clouds");
		clouds.AddComponent<SceneryScroller>()._rate = new Vector3(0, 0, -3);
		GameObject tank = new GameObject("Tank");
		GameObject tread = new GameObject("Tread");
		tread.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
		tank.SetActive(false);
		CharacterTreads treads = tank.AddComponent<CharacterTreads>();
		treads.treadObject = tread;
		tank.SetActive(true);
		treads._pMotionSpeed = 0.5f;

		// The camera moves after the first frame, and 29 more frames follow, 30 in all.
		StandIn.RunFrame();
		cam.transform.position = new Vector3(10, 0, 5);
		StandIn.RunFrames(29);

		// A rate of -3 per second over 30 frames gives z = -3.
		Assert.Equal(-3f, clouds.transform.position.z, 3);
		Assert.Equal(cam.transform.position, sky.transform.position);
		Vector2 offset = plane.meshRenderer.material.mainTextureOffset;
		// The offset is the camera's position scaled by the parallax and negated: -(10 × 0.1) = -1
		// and -(5 × 0.2) = -1.
		Assert.Equal(-1f, offset.x, 3);
		Assert.Equal(-1f, offset.y, 3);
		// A motion speed of 0.5 over 30 frames gives 15.
		Assert.Equal(15f, tread.GetComponent<MeshRenderer>().material.mainTextureOffset.y, 3);
	}

	[Fact]
	public void DroppedPrefabBouncesOutAndTimedOneShrinksAway()
	{
		GameObject stud = new GameObject("Stud");
		stud.transform.forward = Vector3.right;
		stud.SetActive(false);
		PrefabBounce bounce = stud.AddComponent<PrefabBounce>();
		// Equal minimum and maximum distances fix the landing spot at 4 along the stud's forward,
		// which is world right.
		bounce.minDistance = bounce.maxDistance = 4f;
		bounce.travelTime = 1f;
		stud.SetActive(true);
		GameObject debris = new GameObject("Debris");
		debris.SetActive(false);
		TimedDestroyer timer = debris.AddComponent<TimedDestroyer>();
		timer.startTimerOnAwake = true;
		timer.time = 1f;
		timer.doShrink = true;
		debris.SetActive(true);

		StandIn.RunFrame();
		// After one frame the stud is in the air. After 32 frames its one-second travel is over
		// and it lies at (4, 0, 0).
		Assert.True(stud.transform.position.y > 0f);
		StandIn.RunFrames(31);
		Assert.True(Vector3.Distance(new Vector3(4, 0, 0), stud.transform.position) < 1e-4f);
		// Before its 1 s time is up the debris is still there but shrinking; by frame 40 it is
		// destroyed.
		Assert.True(debris != null && debris.transform.localScale.x < 1f);
		StandIn.RunFrames(8);
		Assert.True(debris == null);
	}

	[Fact]
	public void LightningAndSabreBladesAreCameraFacingQuads()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.AddComponent<Camera>();
		cam.transform.position = new Vector3(0, 10, -10);
		GameObject bolt = new GameObject("ForceLightning");
		bolt.SetActive(false);
		ForceLightning lightning = bolt.AddComponent<ForceLightning>();
		lightning.positions = new[] { Marker("Hand", new Vector3(0, 1, 0)), Marker("Arc", new Vector3(0, 1, 2)), Marker("Victim", new Vector3(1, 1, 4)) };
		bolt.SetActive(true);

		GameObject hilt = new GameObject("Saber");
		hilt.SetActive(false);
		SabreEffect sabre = hilt.AddComponent<SabreEffect>();
		sabre.start = Marker("BladeStart", Vector3.zero);
		sabre.start.parent = hilt.transform;
		sabre.end = Marker("BladeEnd", new Vector3(0, 1, 0));
		sabre.end.parent = hilt.transform;
		hilt.SetActive(true);
		StandIn.RunFrame();

		// Three points make two segments of one quad each: 2 × 4 = 8 vertices and 2 × 2 triangles
		// × 3 = 12 indices. The blade is one quad.
		Assert.Equal(8, bolt.GetComponent<MeshFilter>().mesh.vertexCount);
		Assert.Equal(12, bolt.GetComponent<MeshFilter>().mesh.triangles.Length);
		Assert.Equal(4, hilt.GetComponent<MeshFilter>().mesh.vertexCount);

		sabre.Holster();
		// Eight frames pull the blade end back to the hilt origin and hide the mesh; eight frames
		// after Unholster it is back at (0, 1, 0).
		StandIn.RunFrames(8);
		Assert.True(sabre._pIsHolstered);
		Assert.True(sabre.end.position.magnitude < 1e-4f);
		Assert.False(hilt.GetComponent<MeshRenderer>().enabled);
		sabre.Unholster();
		StandIn.RunFrames(8);
		Assert.True(Vector3.Distance(new Vector3(0, 1, 0), sabre.end.position) < 1e-4f);
		Assert.True(hilt.GetComponent<MeshRenderer>().enabled);
	}
}

/// Trigger volumes with actors spawned from the game data walking through them.
[Collection("Game")]
public class TriggerTests : IDisposable
{
	/// <summary>
	/// Shared volume size. The tests keep volume centres 10 or more apart, so an actor placed at
	/// one centre is not inside another.
	/// </summary>
	static readonly Vector3 _cBox = new Vector3(4, 4, 4);

	public TriggerTests()
	{
		GameLevel.Start();
	}

	public void Dispose()
	{
		GameLevel.End();
	}

	[Fact]
	public void VolumeFiresWhenEnoughOfItsSideAreInsideAfterItsDelayThenIsSpent()
	{
		GameObject bridge = new GameObject("Bridge");
		bridge.SetActive(false);
		ActivateTrigger trigger = GameLevel.Volume<ActivateTrigger>(new Vector3(0, 0, 10), _cBox, t =>
		{
			t.otherObjects = new[] { bridge };
			t._numUnitsToTrigger = 2;
			t._triggerDelay = 0.5f;
		});
		// The droid also stands in the volume, but it is not on the clones' side and does not
		// count toward the two needed.
		Actor first = GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 0, 0), second = GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 2, 0);
		Actor droid = GameLevel.Spawn(CHARACTER.BATTLE_DROID_LIGHT, 0, 10);
		GameLevel.Teleport(first, 0, 10);
		// With a single clone inside, nothing fires however long it waits.
		StandIn.RunFrames(20);
		Assert.False(bridge.activeSelf);

		// Once the second clone is inside, the 0.5 s delay (15 frames) has not passed after 10
		// frames but has after 20. The spent trigger then deactivates its own object.
		GameLevel.Teleport(second, 1, 10);
		StandIn.RunFrames(10);
		Assert.False(bridge.activeSelf);
		StandIn.RunFrames(10);

		Assert.True(bridge.activeSelf);
		Assert.False(trigger.gameObject.activeSelf);
	}

	[Fact]
	public void ExitVolumeFiresWhenItsUnitLeavesAndSpecificOneOnlyForItsCharacter()
	{
		GameObject wall = new GameObject("Wall"), gate = new GameObject("Gate");
		GameLevel.Volume<DeactivateTrigger>(new Vector3(0, 0, 10), _cBox, t =>
		{
			t.otherObjects = new[] { wall };
			t._triggerOnExit = true;
		});
		GameLevel.Volume<DeactivateTriggerSpecificCharacter>(new Vector3(0, 0, 20), _cBox, t =>
		{
			t.otherObjects = new[] { gate };
			t.triggerableCharacter = CHARACTER.OBI_WAN;
		});
		Actor clone = GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 0, 10);
		// The clone starts inside the exit volume, so the wall stays active until it leaves.
		StandIn.RunFrames(2);
		Assert.True(wall.activeSelf);

		// Leaving fires the exit volume. Entering the OBI_WAN-only volume as a clone leaves the
		// gate alone.
		GameLevel.Teleport(clone, 0, 20);
		StandIn.RunFrames(2);
		Assert.False(wall.activeSelf);
		Assert.True(gate.activeSelf);

		GameLevel.Teleport(GameLevel.Spawn(CHARACTER.OBI_WAN, 0, 0), 1, 20);
		StandIn.RunFrames(2);
		Assert.False(gate.activeSelf);
	}

	[Fact]
	public void UnitsInsideVolumesAreBuffedBurntAndDespawned()
	{
		GameLevel.Volume<BuffUnitTrigger>(new Vector3(0, 0, 10), _cBox, t => t.damageReduction = 0.5f);
		GameLevel.Volume<DotTrigger>(new Vector3(10, 0, 0), _cBox, t =>
		{
			t.dps = 6f;
			t._numTimesToTrigger = -1;
		});
		GameLevel.Volume<DespawnTrigger>(new Vector3(-10, 0, 0), _cBox, t =>
		{
			t._triggerOnPlayer = false;
			t._triggerOnEnemy = true;
			t._numTimesToTrigger = -1;
		});
		Actor clone = GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 0, 10);
		float full = clone._pHealthMax;
		StandIn.RunFrames(2);
		// Inside the buff volume damage is halved, so 10 becomes 5.
		clone.TakeDamage(10f, DAMAGE_TYPE.LAZER, clone.transform.position, Vector3.forward);
		Assert.Equal(full - 5f, clone._pHealth, 3);

		GameLevel.Teleport(clone, 10, 0);
		StandIn.RunFrames(30);
		float burnt = clone._pHealth;
		// The DOT volume's 6 dps over one second, halved by the buff the clone still carries,
		// costs about 3.
		Assert.InRange(burnt, full - 5f - 3.2f, full - 5f - 2.8f);
		GameLevel.Teleport(clone, 20, 0);
		StandIn.RunFrames(30);
		// Outside both volumes, the clone loses at most 0.11 more over the next second.
		Assert.InRange(clone._pHealth, burnt - 0.11f, burnt);

		Actor droid = GameLevel.Spawn(CHARACTER.BATTLE_DROID_LIGHT, -10, 0);
		StandIn.RunFrames(2);
		// An enemy entering the despawn volume is deactivated and loses its character.
		Assert.False(droid.gameObject.activeSelf);
		Assert.Null(droid._pCharacter);

		// a spawner's unit despawned frees its place there
		SpawnController feed = GameLevel.Spawner("Feed", new[] { new Vector3(-10, 0, 0) }, new[] { CHARACTER.BATTLE_DROID_LIGHT }, new[] { 1f }, s =>
		{
			s.maxUnitsToSpawn = 1;
			s.minSpawnTime = s.maxSpawnTime = 0.1f;
		});
		GameLevel.BeginLevel();
		// The spawner's single droid appears inside the despawn volume. Once nothing is left to
		// spawn, the despawn brings the spawned count back to 0.
		Assert.True(StandIn.RunUntil(() => feed.GetNumUnitsLeftToSpawn() == 0, 30));
		StandIn.RunFrames(2);
		Assert.Equal(0, feed.GetNumUnitsSpawned());
	}

	[Fact]
	public void VolumesOpenDoorsEnableBuildPointsAndCarryObjects()
	{
		GameObject doorway = new GameObject("Doorway");
		BoxCollider blocker = doorway.AddComponent<BoxCollider>();
		Animation anim = new GameObject("DoorVisual").AddComponent<Animation>();
		anim.clip = new AnimationClip();
		anim.AddClip(anim.clip, "Open");
		GameLevel.Volume<DoorTrigger>(new Vector3(0, 0, 10), _cBox, t =>
		{
			t.targetCollider = blocker;
			t.doorVisual = anim.gameObject;
		});
		BuildPoint point = GameLevel.BuildPoint(new Vector3(20, 0, 0), CHARACTER.CLONE_TROOPER);
		point._pEnabled = false;
		GameLevel.Volume<EnableBuildPointTrigger>(new Vector3(0, 0, 20), _cBox, t => t.otherObjects = new[] { point });
		GameObject flag = new GameObject("Flag");
		GameLevel.Volume<AttachObjectToActor>(new Vector3(0, 0, 30), _cBox, t => t.objectToAttach = flag);
		Actor clone = GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 0, 0);

		GameLevel.Teleport(clone, 0, 10);
		StandIn.RunFrames(2);
		// Entering opens the door: the blocking collider is disabled and the clip added under
		// "Open" plays.
		Assert.False(blocker.enabled);
		Assert.True(anim.isPlaying);
		GameLevel.Teleport(clone, 0, 20);
		StandIn.RunFrames(2);
		Assert.True(point._pEnabled);
		GameLevel.Teleport(clone, 0, 30);
		StandIn.RunFrames(2);
		// The flag is parented to the actor and placed at its _pTargetPos.
		Assert.Same(clone.transform, flag.transform.parent);
		Assert.Equal(clone._pTargetPos, flag.transform.position);
	}

	[Fact]
	public void GeometryBetweenCameraAndSquadFadesOutAndBackWhenTheyLeave()
	{
		Material opaque = new Material(Shader.Find("Diffuse")), seeThrough = new Material(Shader.Find("Transparent/Diffuse"));
		GameObject roof = new GameObject("Roof");
		MeshRenderer roofRenderer = roof.AddComponent<MeshRenderer>();
		roofRenderer.sharedMaterial = opaque;
		GameLevel.Volume<GeometryHideSection>(new Vector3(0, 0, 10), _cBox, t =>
		{
			t.opaqueMaterial = opaque;
			t.transparentMaterial = seeThrough;
			t.targetObjects = new[] { roof };
			t.fadeTime = 0.5f;
			t._numTimesToTrigger = -1;
		});
		Actor clone = GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 0, 10);
		// With a fade time of 0.5 s, the roof is mid-fade with alpha below 1 after 8 frames and
		// hidden after 23.
		StandIn.RunFrames(8);
		Assert.True(roofRenderer.enabled);
		Assert.True(roofRenderer.material.color.a < 1f);
		StandIn.RunFrames(15);
		Assert.False(roofRenderer.enabled);

		// Leaving fades the roof back in, and it ends on the opaque material.
		GameLevel.Teleport(clone, 0, 0);
		StandIn.RunFrames(8);
		Assert.True(roofRenderer.enabled);
		Assert.True(roofRenderer.material.color.a > 0f);
		StandIn.RunFrames(15);
		Assert.Same(opaque, roofRenderer.sharedMaterial);

		// a spawner's unit that dies under it brings it back too
		GameLevel.Spawner("Built", new[] { new Vector3(0, 0, 10) }, new[] { CHARACTER.CLONE_TROOPER }, new[] { 1f }, s => s.maxUnitsToSpawn = 1);
		GameLevel.BeginLevel();
		// RunUntil waits for the spawned clone to stand in the volume and hide the roof. Killing
		// the whole squad then has to bring the opaque roof back.
		Assert.True(StandIn.RunUntil(() => !roofRenderer.enabled, 90));
		SquadPlayer._pInstance.DamageAllMembers(1000f, DAMAGE_TYPE.LAZER);
		StandIn.RunFrames(23);
		Assert.Same(opaque, roofRenderer.sharedMaterial);

		// a unit that leaves before the fade-out ends brings it back too
		Actor passing = GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 0, 10);
		StandIn.RunFrames(6);
		// Six frames into the fade-out the unit leaves, and the roof still ends visible and
		// opaque.
		GameLevel.Teleport(passing, 0, 0);
		StandIn.RunFrames(30);
		Assert.True(roofRenderer.enabled);
		Assert.Same(opaque, roofRenderer.sharedMaterial);
	}

	/// A neuron a level event is aimed at: it keeps the names of the messages it gets.
	public class EventProbe : DeepThought.Neuron
	{
		public List<string> received = new List<string>();

		public EventProbe(DeepThought.Neuron parent, DeepThought.CreationParameters parameters) : base(parent, parameters) { }

		public override void onMessage(DeepThought.Neuron messageItem, DeepThought.Neuron resultItem)
		{
			// The base handling runs first; only then is the message logged as name:door argument,
			// so the test checks both.
			base.onMessage(messageItem, resultItem);
			received.Add(messageItem.getName() + ":" + messageItem.getText("door"));
		}
	}

	/// <summary>
	/// By default the receiver gets "OnSignal" with no delay.
	/// </summary>
	static ReceiverItem Receiver(Component target, string action = "OnSignal", float delay = 0f)
	{
		return new ReceiverItem { receiver = target.gameObject, action = action, delay = delay };
	}

	static SignalSender Signals(bool onlyOnce, params ReceiverItem[] receivers)
	{
		// With onlyOnce set, the sender fires one time and ignores later calls.
		return new SignalSender { onlyOnce = onlyOnce, receivers = receivers };
	}

	[Fact]
	public void SignalsWireTheLevelTogether()
	{
		// Registers the tag so the root can build the probe from XML under the name the event
		// targets, /levelProbe.
		DeepThought.NeuronFactoryStore.add<EventProbe>("eventProbe");
		EventProbe probe = (EventProbe)Facades<DeepThoughtRoot>.Instance.add("<eventProbe name=\"levelProbe\"/>");
		GameObject door = new GameObject("Door");
		// The door stays inactive until requiredObjects is filled in, so the gate wakes with its
		// list.
		door.SetActive(false);
		DestroyObjectOnMultiSourceTrigger gate = door.AddComponent<DestroyObjectOnMultiSourceTrigger>();
		PlayMusicOnSignal music = GameLevel.Place<PlayMusicOnSignal>("Music", Vector3.zero, m => m.soundName = "mu_L05_desert");
		FadeMusicOnSignal fade = GameLevel.Place<FadeMusicOnSignal>("Fade", Vector3.zero, f => f.fadeTime = 0.5f);
		SendEventsOnSignal events = GameLevel.Place<SendEventsOnSignal>("OpenDoorEvent", Vector3.zero, e =>
		{
			e.events = new[] { new GUIEd_Event { target = "/levelProbe", message = "doorOpened", arguments = new[] { new GUIEd_EventArg { key = "door", value = "east & west" } } } };
			e.onLoadComplete = Signals(false, Receiver(fade));
		});
		SendSignalsOnTrigger plate = GameLevel.Volume<SendSignalsOnTrigger>(new Vector3(0, 0, 10), new Vector3(4, 4, 4), p =>
		{
			p.layer = "Jedi";
			// The plate fires once: it marks the gate for one of its two sources and sends the
			// door events.
			p.signals = Signals(true, Receiver(gate, "MarkForDestroy"), Receiver(events));
		});
		AdditiveSceneLoader loader = GameLevel.Place<AdditiveSceneLoader>("SectionLoader", Vector3.zero, l =>
		{
			l.levelName = "Section2";
			l.onLoadComplete = Signals(false, Receiver(gate, "MarkForDestroy"));
		});
		SendSignalsOnSignal relay = GameLevel.Place<SendSignalsOnSignal>("MusicCue", Vector3.zero, r => r.signals = Signals(false, Receiver(music)));
		gate.requiredObjects = new[] { plate.gameObject, loader.gameObject };
		door.SetActive(true);
		// When it wakes, the level start calls the loader at once and the music relay after a 1 s
		// delay.
		GameLevel.Place<SendSignalsOnAwake>("LevelStart", Vector3.zero, a => a.signals = Signals(false, Receiver(loader), Receiver(relay, "OnSignal", 1f)));

		// After 3 frames the door still stands and no music plays; after 30 more the relay has
		// started the desert track.
		StandIn.RunFrames(3);
		Assert.True(door != null);
		Assert.False(SoundManager.Instance.CurrentMusicPlaying);
		StandIn.RunFrames(30);
		Assert.Equal("mu_L05_desert", SoundManager.Instance.CurrentMusic);
		Assert.True(SoundManager.Instance.CurrentMusicPlaying);

		// The plate reacts only to the Jedi layer. The droid leaves the door standing, while the
		// clone destroys it, sends one doorOpened event and, through onLoadComplete, the fade that
		// stops the music.
		Actor droid = GameLevel.Spawn(CHARACTER.BATTLE_DROID_LIGHT, 0, 10);
		StandIn.RunFrames(2);
		Assert.True(door != null);
		Actor clone = GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 1, 10);
		StandIn.RunFrames(2);
		Assert.True(door == null);
		Assert.Equal(new[] { "doorOpened:east & west" }, probe.received);
		Assert.True(StandIn.RunUntil(() => !SoundManager.Instance.CurrentMusicPlaying, 30));

		// Because the plate fires once, leaving and coming back sends nothing more.
		GameLevel.Teleport(clone, 5, 5);
		StandIn.RunFrames(2);
		GameLevel.Teleport(clone, 1, 10);
		StandIn.RunFrames(2);
		Assert.Single(probe.received);
	}

	static bool Reaches(Actor actor, float x, float z)
	{
		Vector3 to = new Vector3(x, 0, z);
		// Runs up to 200 frames for the actor to get within 1.5 of (x, 0, z); false if it never
		// does.
		return StandIn.RunUntil(() => Vector3.Distance(actor.transform.position, to) < 1.5f, 200);
	}

	[Fact]
	public void OrderVolumesSendTheirUnitsToEachPointInTurnOnEntryOrOnCommand()
	{
		Transform a = LevelTests.Marker("A", new Vector3(10, 0, 10)), b = LevelTests.Marker("B", new Vector3(-10, 0, 10));
		Transform c = LevelTests.Marker("C", new Vector3(10, 0, 30)), d = LevelTests.Marker("D", new Vector3(-10, 0, 50));
		GameLevel.Volume<MoveToPositionListNoDelayTrigger>(new Vector3(0, 0, 10), _cBox, t =>
		{
			t._positionTransforms = new[] { a, b };
			t._triggerOnPlayer = false;
			t._triggerOnEnemy = true;
			t._numTimesToTrigger = -1;
		});
		MoveToPositionListExternalTrigger pen = GameLevel.Volume<MoveToPositionListExternalTrigger>(new Vector3(0, 0, 30), _cBox, t =>
		{
			t._positionTransforms = new[] { c };
			t._triggerOnPlayer = false;
			t._triggerOnEnemy = true;
			t._numTimesToTrigger = -1;
		});
		GameLevel.Volume<IssueExternalTriggerCommands>(new Vector3(100, 0, 0), _cBox, t => t.externalTrigger = pen);
		MoveToPositionListNoDelayFromTutorialTrigger yard = GameLevel.Volume<MoveToPositionListNoDelayFromTutorialTrigger>(new Vector3(0, 0, 50), _cBox, t =>
		{
			t._positionTransforms = new[] { d };
			t._triggerOnPlayer = false;
			t._triggerOnEnemy = true;
			t._numTimesToTrigger = -1;
		});

		Actor first = GameLevel.Spawn(CHARACTER.BATTLE_DROID_LIGHT, 0, 10);
		// Each unit entering takes the next point in turn: the first goes to A, the second to B.
		Assert.True(Reaches(first, 10, 10));
		Actor second = GameLevel.Spawn(CHARACTER.BATTLE_DROID_LIGHT, 0, 10);
		Assert.True(Reaches(second, -10, 10));

		Actor penned = GameLevel.Spawn(CHARACTER.BATTLE_DROID_LIGHT, 0, 30), held = GameLevel.Spawn(CHARACTER.BATTLE_DROID_LIGHT, 0, 50);
		// The pen holds its droid until it is commanded. The yard volume also waits, until
		// ExecuteObjectOrder is sent to it.
		StandIn.RunFrames(30);
		Assert.True(Vector3.Distance(penned.transform.position, new Vector3(0, 0, 30)) < 1f);
		yard.SendMessage("ExecuteObjectOrder");
		Assert.True(Reaches(held, -10, 50));
		Assert.True(Vector3.Distance(penned.transform.position, new Vector3(0, 0, 30)) < 1f);
		// A clone entering the command volume at x 100 issues the pen's order, which sends the
		// penned droid to C.
		GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 100, 0);
		Assert.True(Reaches(penned, 10, 30));
	}

	[Fact]
	public void BehaviourVolumesPushPopAndSetHomeAndTheHostageIsLedOutOnRescue()
	{
		TutorialSystem tutorial = GameLevel.Place<TutorialSystem>("TutorialSystem", Vector3.zero);
		GameLevel.Volume<PushPopBehaviourNoDelayTrigger>(new Vector3(0, 0, 10), _cBox, t =>
		{
			t._triggerOnPlayer = false;
			t._triggerOnEnemy = true;
			t._behaviourMove = BrainsAndBehaviours.BEHAVIOUR.SEEK_PLAYER;
		});
		GameLevel.Volume<PushPopBehaviourNoDelayTrigger>(new Vector3(0, 0, 20), _cBox, t =>
		{
			t._triggerOnPlayer = false;
			t._triggerOnEnemy = true;
			t._pushBehaviour = false;
			t._behaviourMove = BrainsAndBehaviours.BEHAVIOUR.SEEK_PLAYER;
		});
		GameLevel.Volume<SetHomePositionTrigger>(new Vector3(0, 0, 30), _cBox, t =>
		{
			t._triggerOnPlayer = false;
			t._triggerOnEnemy = true;
		});
		Actor droid = GameLevel.Spawn(CHARACTER.BATTLE_DROID_LIGHT, 0, 10);
		StandIn.RunFrames(2);
		// The first volume pushes SEEK_PLAYER. The second pops it, leaving a different behaviour.
		// The third sets the home position to the volume's centre.
		Assert.Equal(BrainsAndBehaviours.BEHAVIOUR.SEEK_PLAYER, droid._pBrain._pMoveBehaviour._pBehaviour);
		GameLevel.Teleport(droid, 0, 20);
		StandIn.RunFrames(2);
		Assert.NotEqual(BrainsAndBehaviours.BEHAVIOUR.SEEK_PLAYER, droid._pBrain._pMoveBehaviour._pBehaviour);
		GameLevel.Teleport(droid, 0, 30);
		StandIn.RunFrames(2);
		Assert.Equal(new Vector3(0, 0, 30), droid._pBrain._pHomePosition);

		GameLevel.Volume<PushPopBehaviourOnNeutralNoDelayTrigger>(new Vector3(30, 0, 0), _cBox, t =>
		{
			t._triggerOnNeutral = true;
			t._numTimesToTrigger = -1;
			t._behaviourMove = BrainsAndBehaviours.BEHAVIOUR.NEUTRAL_FOLLOW_SQUAD_IN_RANGE;
		});
		Actor escort = GameLevel.Spawn(CHARACTER.ARTOO, 30, 0, true);
		StandIn.RunFrames(2);
		// The neutral escort has no move behaviour until a squad member joins it in the volume.
		Assert.Null(escort._pBrain._pMoveBehaviour);
		GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 31, 0);
		StandIn.RunFrames(2);
		Assert.Equal(BrainsAndBehaviours.BEHAVIOUR.NEUTRAL_FOLLOW_SQUAD_IN_RANGE, escort._pBrain._pMoveBehaviour._pBehaviour);

		Transform exit = LevelTests.Marker("Exit", new Vector3(-40, 0, 0));
		GameLevel.Volume<HostageTrigger>(new Vector3(-30, 0, 0), _cBox, t =>
		{
			t.targetPosition = exit;
			t._triggerOnNeutral = true;
			t._numTimesToTrigger = -1;
		});
		Actor hostage = GameLevel.Spawn(CHARACTER.ARTOO, -30, 0, true);
		StandIn.RunFrames(2);
		GameLevel.Spawn(CHARACTER.CLONE_TROOPER, -29, 0);
		// A clone arriving frees the hostage, which is led to the exit marker. The saved count
		// becomes 1 and the tutorial state moves to MISSION10_RESCUED1.
		Assert.True(Reaches(hostage, -40, 0));
		Assert.Equal(1, GlobalInGameData._pHostagesSavedThisMission);
		Assert.Equal(TutorialSystem.STATE.MISSION10_RESCUED1, tutorial._pState);
	}

	[Fact]
	public void TutorialVolumesCountersAndObjectivesMoveTheMissionScript()
	{
		TutorialSystem tutorial = GameLevel.Place<TutorialSystem>("TutorialSystem", Vector3.zero);
		GameLevel.CharacterPrefab(CHARACTER.CLONE_TROOPER);
		// Adding the trigger to the loaded Clone_Trooper prefab gives it to every clone spawned
		// afterwards.
		UnitHealthTutorialTrigger health = ((GameObject)Resources.Load("Clone_Trooper")).AddComponent<UnitHealthTutorialTrigger>();
		health._numTimesToTrigger = -1;
		health.at75 = TutorialSystem.STATE.MISSION3_HEALTH75;
		health.at50 = TutorialSystem.STATE.MISSION3_HEALTH50;
		health.at25 = TutorialSystem.STATE.MISSION3_HEALTH25;
		GameLevel.Volume<TutorialTriggerSpecificCharacter>(new Vector3(0, 0, 10), _cBox, t =>
		{
			t.triggerState = TutorialSystem.STATE.THREEPIO_FOUND;
			t.triggerableCharacter = CHARACTER.OBI_WAN;
		});
		GameLevel.Volume<TurnbackTrigger>(new Vector3(0, 0, 20), _cBox, t =>
		{
			t.triggerState = TutorialSystem.STATE.TURN_BACK;
			t.playerMovebackLocation = LevelTests.Marker("Back", new Vector3(0, 0, 5));
			t._numTimesToTrigger = -1;
		});
		GameLevel.Volume<TutorialTrigger>(new Vector3(0, 0, 30), _cBox, t =>
		{
			t.triggerState = TutorialSystem.STATE.TURN_BACK;
			t.timeUntilNextRepost = 30f;
		});
		GameLevel.Volume<AchievementTrigger>(new Vector3(10, 0, 0), _cBox, t => t.keyName = "planet2Shortcut");
		GameLevel.Volume<MissionObjectiveTrigger>(new Vector3(10, 0, 0), _cBox, t => t.objectiveID = 2);
		GameLevel.Place<TutorialCollateralTracker>("CollateralTracker", Vector3.zero, t =>
		{
			t.threshold = 1;
			t.newState = TutorialSystem.STATE.PILOT_RESCUED;
		});
		GameLevel.CharacterPrefab(CHARACTER.COLLATERAL_01);
		ActorCollateral crate = GameLevel.Place<ActorCollateral>("Crate", new Vector3(-10, 0, 0), c =>
		{
			GameLevel.Set(c, "_characterType", CHARACTER.COLLATERAL_01);
			c.gameObject.AddComponent<TutorialTriggerOnActorCollateralDeath>().triggerState = TutorialSystem.STATE.MISSION7_BROKEN1;
		});

		Actor clone = GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 0, 10);
		StandIn.RunFrames(2);
		// A clone alone in the OBI_WAN-only volume leaves the state UNSET.
		Assert.Equal(TutorialSystem.STATE.UNSET, tutorial._pState);
		GameLevel.Spawn(CHARACTER.OBI_WAN, 1, 10);
		StandIn.RunFrames(2);
		Assert.Equal(TutorialSystem.STATE.THREEPIO_FOUND, tutorial._pState);
		// a reposting message shows the first time, early in the level too
		GameLevel.Teleport(clone, 0, 30);
		// A repost time of 30 s does not hold back the first post, although less than 30 s of game
		// time has passed.
		StandIn.RunFrames(3);
		Assert.True(Time.time < 30f);
		Assert.Equal(TutorialSystem.STATE.TURN_BACK, tutorial._pState);

		foreach (TutorialSystem.STATE state in new[] { TutorialSystem.STATE.MISSION3_HEALTH75, TutorialSystem.STATE.MISSION3_HEALTH50, TutorialSystem.STATE.MISSION3_HEALTH25 })
		{
			// Each hit takes 26% of maximum health, leaving 74%, 48% and 22%, so the 75, 50 and 25
			// thresholds are crossed in turn.
			clone.TakeDamage(clone._pHealthMax * 0.26f, DAMAGE_TYPE.LAZER, Vector3.zero, Vector3.forward);
			Assert.Equal(state, tutorial._pState);
		}
		Assert.True(clone._pCharacter.gameObject.activeSelf);

		GameLevel.Teleport(clone, 0, 20);
		StandIn.RunFrames(2);
		Assert.Equal(TutorialSystem.STATE.TURN_BACK, tutorial._pState);
		// The turn-back volume locks movement and moves the squad to the Back marker at (0, 0, 5);
		// movement returns within 200 frames.
		Assert.False(GlobalInGameData._pCanMove);
		Assert.Equal(new Vector3(0, 0, 5), SquadPlayer._pInstance._pPosition);
		Assert.True(StandIn.RunUntil(() => GlobalInGameData._pCanMove, 200));

		GameLevel.Teleport(clone, 10, 0);
		StandIn.RunFrames(2);
		// The achievement and objective volumes share one centre, so entering it both records the
		// stat and sets star 2.
		Assert.True(AchievementSystem.Instance.stats.GetStatBoolean("planet2Shortcut"));
		Assert.True(GlobalInGameData._pThisMissionStar2);

		StandIn.RunFrames(2);
		Assert.Equal(CLASS.COLLATERAL, crate._pClass);
		crate.TakeDamage(1000f, DAMAGE_TYPE.LAZER, Vector3.zero, Vector3.forward);
		Assert.Equal(TutorialSystem.STATE.MISSION7_BROKEN1, tutorial._pState);
		// Destroying the crate raises the tally to 1, the tracker's threshold, and the tracker
		// changes the state a frame later.
		Assert.Equal(1, GlobalInGameData._pCollateralDestroyTally);
		StandIn.RunFrame();
		Assert.Equal(TutorialSystem.STATE.PILOT_RESCUED, tutorial._pState);

		// one hit past every threshold, then more damage: the script does not step back
		Actor hurt = GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 0, 0);
		// A hit of 0.8 of maximum leaves 20%, below all three thresholds, and the state lands on
		// HEALTH25. Two more 5% hits leave it there.
		hurt.TakeDamage(hurt._pHealthMax * 0.8f, DAMAGE_TYPE.LAZER, Vector3.zero, Vector3.forward);
		Assert.Equal(TutorialSystem.STATE.MISSION3_HEALTH25, tutorial._pState);
		for (int i = 0; i < 2; i++)
		{
			hurt.TakeDamage(hurt._pHealthMax * 0.05f, DAMAGE_TYPE.LAZER, Vector3.zero, Vector3.forward);
			Assert.Equal(TutorialSystem.STATE.MISSION3_HEALTH25, tutorial._pState);
		}
	}

	[Fact]
	public void SpawnVolumesStartAndStopSpawnersAndEmptiedOnesTellTheScriptOnceEnoughAreDone()
	{
		TutorialSystem tutorial = GameLevel.Place<TutorialSystem>("TutorialSystem", Vector3.zero);
		SpawnController[] waves = new SpawnController[3];
		for (int i = 0; i < waves.Length; i++)
		{
			waves[i] = GameLevel.Spawner("Wave" + i, new[] { new Vector3(20 * i, 0, 60) }, new[] { CHARACTER.BATTLE_DROID_LIGHT }, new[] { 1f }, s =>
			{
				s.automaticSpawning = false;
				// The first two waves spawn one unit each; the third has no limit.
				s.maxUnitsToSpawn = i < 2 ? 1 : -1;
				s.minSpawnTime = s.maxSpawnTime = 0.2f;
			});
		}
		TutorialTriggerOnMultiEnemySpawner tally = waves[0].gameObject.AddComponent<TutorialTriggerOnMultiEnemySpawner>();
		tally.triggerState = TutorialSystem.STATE.MISSION5_OPENED_VAULT;
		tally.triggerThreshold = 2;
		tally._numTimesToTrigger = -1;
		tally.throwMessagesIfThresholdNotMet = true;
		tally.thresholdNotMetState = TutorialSystem.STATE.MISSION5_UNDER_ATTACK;
		// Wave 1's trigger reports to the tally on wave 0, so emptying both spawners counts toward
		// the same threshold of 2.
		waves[1].gameObject.AddComponent<TutorialTriggerOnMultiEnemySpawner>().targetTrigger = tally;
		GameLevel.Volume<SpawnTrigger>(new Vector3(0, 0, 10), _cBox, t => t.spawners = new[] { waves[0] });
		GameLevel.Volume<SpawnTriggerSpecificCharacter>(new Vector3(0, 0, 20), _cBox, t =>
		{
			t.spawners = new[] { waves[1], waves[2] };
			t.triggerableCharacter = CHARACTER.OBI_WAN;
		});
		GameLevel.Volume<SpawnStopper>(new Vector3(0, 0, 30), _cBox, t => t.spawners = new[] { waves[2] });
		GameLevel.BeginLevel();

		Actor clone = GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 0, 10);
		StandIn.RunFrames(2);
		Assert.True(waves[0].IsActive());
		GameLevel.Teleport(clone, 0, 20);
		StandIn.RunFrames(2);
		// A clone does not start the OBI_WAN-only waves; OBI_WAN starts both, and the stopper then
		// halts wave 2 after it has spawned.
		Assert.False(waves[1].IsActive());
		Actor obiWan = GameLevel.Spawn(CHARACTER.OBI_WAN, 1, 20);
		StandIn.RunFrames(2);
		Assert.True(waves[1].IsActive() && waves[2].IsActive());
		GameLevel.Teleport(obiWan, 0, 30);
		StandIn.RunFrames(2);
		Assert.False(waves[2].IsActive());
		Assert.True(waves[2].GetNumUnitsSpawned() > 0);

		Assert.True(StandIn.RunUntil(() => waves[0].GetNumUnitsSpawned() == 1 && waves[1].GetNumUnitsSpawned() == 1, 30));
		foreach (Actor droid in Actor._pListActors.FindAll(a => a != null && a._pIsAlive && GameLevel.Get<SpawnController>(a, "_spawnController") == waves[0]))
		{
			droid.TakeDamage(1000f, DAMAGE_TYPE.LAZER, Vector3.zero, Vector3.forward);
		}
		StandIn.RunFrames(2);
		// One emptied spawner out of the two needed is below the threshold, so the not-met state
		// is sent. The second makes two and opens the vault.
		Assert.Equal(TutorialSystem.STATE.MISSION5_UNDER_ATTACK, tutorial._pState);
		foreach (Actor droid in Actor._pListActors.FindAll(a => a != null && a._pIsAlive && GameLevel.Get<SpawnController>(a, "_spawnController") == waves[1]))
		{
			droid.TakeDamage(1000f, DAMAGE_TYPE.LAZER, Vector3.zero, Vector3.forward);
		}
		StandIn.RunFrames(2);
		Assert.Equal(TutorialSystem.STATE.MISSION5_OPENED_VAULT, tutorial._pState);
	}

	[Fact]
	public void SquadVolumesHealZoomTheCameraAndMoveTheMapObjectives()
	{
		MeshRenderer bacta = new GameObject("Bacta").AddComponent<MeshRenderer>();
		GameLevel.Volume<HealthTrigger>(new Vector3(0, 0, 10), _cBox, t =>
		{
			t.visualObject = bacta;
			t.canRespawn = true;
			t.respawnDelay = 2f;
			t._numTimesToTrigger = -1;
		});
		GameLevel.Volume<CameraTierTrigger>(new Vector3(0, 0, 20), _cBox, t =>
		{
			t._cameraTierToForce = 3;
			t._numTimesToTrigger = -1;
		});
		Transform bridge = LevelTests.Marker("Bridge", new Vector3(0, 0, 50));
		MapSystem map = GameLevel.Place<MapSystem>("Map", Vector3.zero, m => m.useObjective = new[] { false });
		GameLevel.Volume<ObjectiveChangeTrigger>(new Vector3(0, 0, 30), _cBox, t =>
		{
			t.objectives = new[] { bridge };
			t.useObjective = new[] { true };
		});
		Actor clone = GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 0, 0), other = GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 2, 0);
		StandIn.RunFrames(2);
		clone.TakeDamage(10f, DAMAGE_TYPE.LAZER, Vector3.zero, Vector3.forward);
		other.TakeDamage(10f, DAMAGE_TYPE.LAZER, Vector3.zero, Vector3.forward);

		GameLevel.Teleport(clone, 0, 10);
		StandIn.RunFrames(2);
		// One member entering heals the whole squad. The bacta visual hides and healing effects
		// appear, and the visual returns after its 2 s respawn delay (61 frames).
		Assert.Equal(clone._pHealthMax, clone._pHealth);
		Assert.Equal(other._pHealthMax, other._pHealth);
		Assert.False(bacta.enabled);
		Assert.NotNull(GameObject.Find("healingFX"));
		StandIn.RunFrames(61);
		Assert.True(bacta.enabled);

		GameLevel.Teleport(clone, 0, 20);
		StandIn.RunFrames(2);
		Assert.Equal(3, GlobalInGameData._pForcedCameraTier);
		Transform cam = GameLevel._camera.transform;
		// With tier 3 forced, the camera settles about 22 along its forward from the squad's
		// average position within 300 frames.
		Assert.True(StandIn.RunUntil(() => Mathf.Abs(Vector3.Dot(SquadPlayer._pInstance._pPositionAverage - cam.position, cam.forward) - 22f) < 0.5f, 300));
		GameLevel.Teleport(clone, 0, 30);
		StandIn.RunFrames(2);
		// Leaving the camera volume clears the forced tier to 0. The objective volume puts the
		// bridge marker in slot 0 and marks only slot 0 in use.
		Assert.Equal(0, GlobalInGameData._pForcedCameraTier);
		Assert.Same(bridge, map.objectives[0]);
		Assert.True(map.IsObjectiveInUse(0));
		Assert.False(map.IsObjectiveInUse(1));
	}
}

/// The mission script inside the game as the player starts it (the main scene from Host, the mission chosen and
/// played from its brief), in a level holding the tutorial system, its tutorial objects, triggers and a build point.
[Collection("Game")]
public class TutorialTests : IDisposable
{
	static readonly string _prefsFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "TutorialTests.PlayerPrefs.txt");

	public TutorialTests()
	{
		ScreensTests.StartGame(_prefsFile);
	}

	public void Dispose()
	{
		// Mission completion sets timeScale to 0, so it is put back before the game is reset.
		Time.timeScale = 1f;
		ScreensTests.ResetGame(_prefsFile);
	}

	static TutorialObject Thing(string id, bool startEnabled)
	{
		return GameLevel.Place<TutorialObject>(id, Vector3.zero, o =>
		{
			o.objectID = id;
			o.startEnabled = startEnabled;
		});
	}

	static string Shown(TutorialSystem tutorial)
	{
		// The last message sent is private, so it is read through GameLevel.Get.
		return GameLevel.Get<string>(tutorial, "_lastMessageSent");
	}

	[Fact]
	public void MissionScriptShowsItsMessagesMovesTheSquadThroughItsObjectsAndEndsOnTheResults()
	{
		ScreensTests.LevelScene();
		TutorialSystem tutorial = GameLevel.Place<TutorialSystem>("TutorialSystem", Vector3.zero);
		TutorialObject arrow = Thing("TUTORIAL_MOVE_ARROW", false), buildHere = Thing("TUTORIAL_BUILDPOINT", false);
		SpawnController wave = GameLevel.Spawner("G3_JEDI_WAVE1", new[] { new Vector3(0, 0, 60) }, new[] { CHARACTER.BATTLE_DROID_LIGHT }, new[] { 1f }, s =>
		{
			s.automaticSpawning = false;
			s.maxUnitsToSpawn = 1;
			s.gameObject.AddComponent<TutorialObject>().objectID = "G3_JEDI_WAVE1";
		});
		GameLevel.Place<TimedTutorialTrigger>("Welcome", Vector3.zero, t => t.triggerState = TutorialSystem.STATE.TUTORIAL_WELCOME);
		GameLevel.Volume<TutorialTrigger>(new Vector3(0, 0, 20), new Vector3(4, 4, 4), t =>
		{
			t.triggerState = TutorialSystem.STATE.TUTORIAL_BUILD;
			t.OnlyTriggerIfGateKeeperState = true;
			// This trigger fires only while the tutorial is in TUTORIAL_MOVE.
			t.gateKeeperState = TutorialSystem.STATE.TUTORIAL_MOVE;
		});
		BuildPoint point = GameLevel.BuildPoint(new Vector3(0, 0, 10), CHARACTER.CLONE_TROOPER);
		// The build point's trigger cannot be entered, so it fires when a unit is built there, not
		// when the point is walked into.
		point.gameObject.AddComponent<TutorialTrigger>().enterableTrigger = false;
		point.GetComponent<TutorialTrigger>().triggerState = TutorialSystem.STATE.TUTORIAL_FIND;

		ScreensTests.PlayFirstMission();
		// Waits for the Game screen and the timed welcome message, then lets the HUD show it for
		// 10 frames.
		Assert.True(StandIn.RunUntil(() => Host.CurrentLocation == "Game" && tutorial._pState == TutorialSystem.STATE.TUTORIAL_WELCOME, 400));
		StandIn.RunFrames(10);

		Assert.Equal("TUTORIAL_WELCOME_JEDI", Shown(tutorial));
		Assert.True(ScreenControllerHud.Instance.tutorialBox.gameObject.activeInHierarchy);
		Assert.Contains("tutorialText: \"Welcome, young Jedi. The Republic needs you.\"", Host.Describe());
		Assert.False(GlobalInGameData._pCanMove);
		// Pressing the tutorial box moves the script on. Twenty seconds (600 frames) later it
		// reaches TUTORIAL_MOVE, which frees movement and shows the arrow.
		Assert.True(Host.Press("tutorial"));
		Assert.Equal(TutorialSystem.STATE.TUTORIAL_LEARN_WITH_ME, tutorial._pState);
		StandIn.RunFrames(20 * 30);
		Assert.Equal(TutorialSystem.STATE.TUTORIAL_MOVE, tutorial._pState);
		Assert.Equal("TUTORIAL_MOVE_MOBILE", Shown(tutorial));
		Assert.True(GlobalInGameData._pCanMove);
		Assert.True(arrow.gameObject.activeSelf);

		Actor clone = GameLevel.Spawn(CHARACTER.CLONE_TROOPER, 0, 20);
		StandIn.RunFrames(2);
		// A clone entering the gated volume moves to TUTORIAL_BUILD, swapping the arrow for the
		// build-point object. Building there then moves to TUTORIAL_FIND.
		Assert.Equal(TutorialSystem.STATE.TUTORIAL_BUILD, tutorial._pState);
		Assert.False(arrow.gameObject.activeSelf);
		Assert.True(buildHere.gameObject.activeSelf);
		point.BuildUnit(CHARACTER.CLONE_TROOPER);
		StandIn.RunFrames(10);
		Assert.Equal(TutorialSystem.STATE.TUTORIAL_FIND, tutorial._pState);
		Assert.Equal("TUTORIAL_FIND_JEDI", Shown(tutorial));
		Assert.False(buildHere.gameObject.activeSelf);

		// a reminder comes when no message has shown for its delay, and then not again until the next delay
		GameLevel.Place<SpecialMessageTrigger>("Reminder", Vector3.zero, r =>
		{
			r.triggerState = TutorialSystem.STATE.TUTORIAL_KEEP_MOVING;
			r.messageDelay = 3f;
		});
		// A 3 s delay is 90 frames: the reminder has not appeared after 80 but has after 95. Ten
		// frames after the state is reset it has not come again.
		StandIn.RunFrames(80);
		Assert.Equal(TutorialSystem.STATE.TUTORIAL_FIND, tutorial._pState);
		StandIn.RunFrames(15);
		Assert.Equal(TutorialSystem.STATE.TUTORIAL_KEEP_MOVING, tutorial._pState);
		Assert.Equal("TUTORIAL_KEEP_MOVING", Shown(tutorial));
		tutorial.ChangeState(TutorialSystem.STATE.TUTORIAL_FIND);
		StandIn.RunFrames(10);
		Assert.Equal(TutorialSystem.STATE.TUTORIAL_FIND, tutorial._pState);
		GameObject.Find("Reminder").SetActive(false);

		tutorial.ChangeState(TutorialSystem.STATE.MISSION_G3_INTRO);
		StandIn.RunFrames(2);
		Assert.Contains("tutorialText: \"Hold out against every wave the Separatists send.\"", Host.Describe());
		tutorial.ChangeState(TutorialSystem.STATE.MISSION_G3_WAVE1);
		// The G3_JEDI_WAVE1 spawner is activated straight away on the state change.
		Assert.True(wave.IsActive());

		// while Geonosis is not in the game, Tatooine's last mission ends on three prompts, the last of which scores it
		GlobalInGameData._pCurrentMission = MISSION.TATOOINE_4;
		tutorial.ChangeState(TutorialSystem.STATE.MISSION_COMPLETE);
		// Completion pauses the game at once and locks movement before the first end prompt
		// appears.
		Assert.Equal(0f, Time.timeScale);
		Assert.False(GlobalInGameData._pCanMove);
		Assert.True(StandIn.RunUntil(() => tutorial._pState == TutorialSystem.STATE.END_PROMPT1, 200));
		StandIn.RunFrames(10);
		Assert.Contains("tutorialText: \"Well done! You have finished every mission on Tatooine.\"", Host.Describe());
		Assert.False(AchievementSystem.Instance.stats.GetStatBoolean("level8CompleteJedi"));
		Assert.True(Host.Press("tutorial"));
		StandIn.RunFrames(10);
		Assert.True(Host.Press("tutorial"));
		Assert.Equal(TutorialSystem.STATE.END_PROMPT3, tutorial._pState);
		// The achievement and star 1 are recorded only once the third prompt is reached. The last
		// press leads to the GameResults_Win screen.
		Assert.True(AchievementSystem.Instance.stats.GetStatBoolean("level8CompleteJedi"));
		Assert.True(GlobalInGameData._pThisMissionStar1);
		StandIn.RunFrames(10);
		Assert.True(Host.Press("tutorial"));
		Assert.True(StandIn.RunUntil(() => Host.CurrentLocation == "GameResults_Win", 200));
	}
}
