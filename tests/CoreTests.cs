/*
 * Exercises the neuron tree core. It starts a DeepThought behaviour from the root XML, then builds
 * neurons straight from XML strings with Neuron.generate to check path lookup, merging,
 * serialisation round trips, downward message cascades and the root's tick relays. ProbeNeuron is
 * the shared probe: it logs the name of each message it gets and, on initialise, hangs a relay on
 * the registered root's tick list so later frames or Update calls reach it. The constructor
 * registers the "probe" factory for each test. Dispose unregisters the root and calls
 * StandIn.Reset, so one test's root and frames stay out of the next.
 */
using System;
using System.Collections.Generic;
using DeepThought;
using UnityEngine;
using Xunit;

/// A neuron that records the messages it gets and joins the root's tick on initialise, as facades do.
public class ProbeNeuron : Neuron
{
	/// <summary>
	/// Message names in arrival order. Tests compare the whole list, so ticks, initialise and
	/// setAlive all count.
	/// </summary>
	public List<string> received = new List<string>();

	public ProbeNeuron(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		// Base handling runs before the name is recorded. In the cascade test, setAlive is still
		// recorded after it kills this neuron.
		base.onMessage(messageItem, resultItem);
		received.Add(messageItem.getName());
		// Relays are made only when a root is registered; a neuron generated without a started
		// root gets initialise but no relay. The relay sits under the root's tick relay list and
		// is named after the probe, which gives the on_relay and off_relay names the root test
		// expects.
		if (messageItem.getName() == INITIALISE_STRING && Facades<DeepThoughtRoot>.Instance != null)
			(Extensions.CreateNode(getName() + "_relay", "relay", Facades<DeepThoughtRoot>.Instance.GetTickRelayList(), "") as Relay).SetTarget(this);
	}

	/// <summary>
	/// Exact name match, so tick counts taken before and after frames can be subtracted.
	/// </summary>
	public int Count(string name) { return received.FindAll(n => n == name).Count; }
}

/// <summary>
/// Sharing the "Game" collection makes xUnit run these tests one at a time with the other tests
/// that touch the same static registries.
/// </summary>
[Collection("Game")]
public class CoreTests : IDisposable
{
	public CoreTests()
	{
		// Set per test, because the start-up test empties the factory table.
		DeepThoughtApplicationBinder.StaticInitialise();
		NeuronFactoryStore.add<ProbeNeuron>("probe");
	}

	public void Dispose()
	{
		// Without this, ProbeNeuron's initialise hook would add relays to a root left over from an
		// earlier test.
		Facades<DeepThoughtRoot>.Register(null);
		StandIn.Reset();
	}

	/// the DeepThought object as the scene holds it (inactive while its fields are set), then woken: Awake
	/// binds the vocabulary and builds the tree from Resources/root.xml
	internal static DeepThoughtBehaviour StartDeepThought(bool createUplink, int uplinkPort)
	{
		GameObject go = new GameObject("DeepThought");
		go.SetActive(false);
		go.AddComponent<XMLLoaderBehaviour>();
		// Empty arrays for fonts and all the prefab lists, so start-up has no fonts or prefabs to
		// handle.
		go.AddComponent<GameApplicationBinder>().fonts = new FontPack[0];
		DeepThoughtBehaviour deepThought = go.AddComponent<DeepThoughtBehaviour>();
		// The as-cast yields null if the "root" resource is not a TextAsset.
		deepThought.rootXml = Resources.Load("root") as TextAsset;
		deepThought.createUplink = createUplink;
		deepThought.uplinkPort = uplinkPort;
		deepThought.preInitialisationPrefabs = deepThought.delayedInitialisationPrefabs = new GameObject[0];
		deepThought.launchPrefabs = deepThought.launchPrefabs_Web = deepThought.launchPrefabs_Mobile = new GameObject[0];
		go.SetActive(true);
		return deepThought;
	}

	[Fact]
	public void StartUpBuildsTheTreeBindsTheVocabularyInitialisesAndTicks()
	{
		((System.Collections.IDictionary)typeof(NeuronFactoryStore).GetField("_constructors",
			System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();

		// The factory table is emptied by reflection first. The getNames check below then proves
		// that start-up itself registers the vocabulary.
		DeepThoughtRoot root = StartDeepThought(false, 0).RootNeuron;
		// probe must be added again after start-up because the table was cleared before it.
		NeuronFactoryStore.add<ProbeNeuron>("probe");
		ProbeNeuron probe = (ProbeNeuron)root.add("<probe name=\"probe\"/>");
		// One frame delivers initialise and at least one tick. The count is taken here, so the
		// next two frames must add exactly two ticks, e.g. 3 becomes 5.
		StandIn.RunFrame();
		int ticks = probe.Count(Neuron.TICK_STRING);
		StandIn.RunFrames(2);

		List<string> names = new List<string>();
		NeuronFactoryStore.getNames(names);
		Assert.Contains("GameUserAccountFacade", names);
		Assert.Contains("LEGOIDFacade", names);
		Assert.IsType<LUFConfig>(root.getChild("config"));
		// partnerVersion comes from the config in the shipped root XML and reads as the number 1.
		Assert.Equal(1f, root.getNumber("config/partnerVersion"));
		Assert.Same(root, Facades<DeepThoughtRoot>.Instance);
		Assert.Equal(1, probe.Count(Neuron.INITIALISE_STRING));
		Assert.True(ticks >= 1);
		Assert.Equal(ticks + 2, probe.Count(Neuron.TICK_STRING));

		// the late tick reaches its own relays, also when they are as many as the tick's
		ProbeNeuron late = (ProbeNeuron)Neuron.generate("<probe name=\"late\"/>");
		// As many late relays as there are tick relays. Three frames must then give 3 × relays
		// lateTick messages; with 2 relays that is 6.
		int relays = root.GetTickRelayList().numChildren;
		for (int i = 0; i < relays; i++)
			(Extensions.CreateNode("late" + i, "relay", root.GetLateTickRelayList(), "") as Relay).SetTarget(late);
		StandIn.RunFrames(3);
		Assert.Equal(3 * relays, late.Count("lateTick"));
	}

	[Fact]
	public void EncryptedNeuronGivesBackItsDataAndAnswersGetData()
	{
		// The data attribute is taken in when the neuron is built.
		Neuron root = Neuron.generate("<node name=\"r\"><EncryptedNeuron name=\"e\" data=\"secret words\"/></node>");
		EncryptedNeuron secret = root.getChild("e") as EncryptedNeuron;

		Assert.NotNull(secret);
		// The data is not kept as a visible child named data.
		Assert.Null(secret.tryGetChild("data"));
		Assert.Equal("secret words", secret.getData());
		// The getData message answers with a result neuron whose data child carries the text.
		Assert.Equal("secret words", root.getNeuron("e").message("<node name=\"getData\"/>").getText("data"));

		// setData takes the new text from the message's data child.
		secret.message("<node name=\"setData\"><node name=\"data\" value=\"other\"/></node>");
		Assert.Equal("other", secret.getData());
	}

	[Fact]
	public void PathsChildrenAndValues()
	{
		// The XML comment is skipped. A node's attributes become children ahead of its element
		// children, in attribute order, as the Names check shows.
		Neuron root = Neuron.generate(
			"<root name=\"r\"><!-- skipped --><node name=\"a\" port=\"2012\" flag=\"true\" title=\"x y\">" +
			"<relay name=\"one\"/><node name=\"b\"><node name=\"deep\" value=\"0.50\"/></node><relay name=\"two\"/></node></root>");
		Neuron b = root.getNeuron("a/b");

		Assert.Equal(new[] { "port", "flag", "title", "one", "b", "two" }, Names(root.getChild("a")));
		// A leading slash resolves from the tree root, so b finds itself by its full path.
		Assert.Same(b, b.getNeuron("/a/b"));
		// ++ finds deep two levels below r.
		Assert.Same(b.getChild("deep"), root.tryGetNeuron("++deep"));
		Assert.Same(root.getChild("a"), b.getNeuron(".."));
		// The try lookups give null for a missing child and for a missing middle segment. The get
		// lookups below throw, getNumber included, and Assert.Throws requires the exact type
		// Exception.
		Assert.Null(root.tryGetChild("missing"));
		Assert.Null(root.tryGetNeuron("a/missing/deep"));
		Assert.Throws<Exception>(() => root.getChild("missing"));
		Assert.Throws<Exception>(() => root.getNumber("a/missing"));
		// getPath leaves out the root's own name: /a/b/deep, not /r/a/b/deep.
		Assert.Equal("/a/b/deep", b.getChild("deep").getPath());

		List<Neuron> relays = new List<Neuron>();
		// getChildren filters by type name and keeps document order, passing over b between the
		// two relays.
		root.getChild("a").getChildren("relay", relays);
		Assert.Equal(new[] { "one", "two" }, relays.ConvertAll(n => n.getName()));

		// Attribute text is typed by its content: 2012 is a Number, true is read by getBoolean, "x
		// y" is Text, and 0.50 reads as 0.5.
		Assert.Equal("Number", root.getNeuron("a/port").getValue().getType());
		Assert.Equal("2012", root.getText("a/port"));
		Assert.Equal(0.5f, root.getNumber("a/b/deep"));
		Assert.True(root.getBoolean("a/flag"));
		Assert.Equal("Text", root.getNeuron("a/title").getValue().getType());
		// setValue creates the missing segments new and leaf. The number 3 is read back as the
		// text 3.
		root.setValue("a/new/leaf", 3f);
		Assert.Equal("3", root.getText("a/new/leaf"));

		// a text value read as a path gives the neuron it names
		root.setValue("a/link", "/a/b");
		Assert.Same(b, root.getNeuron("a/link").NeuronRef);

		// a child's value change reaches its ancestors' onChange(path)
		NeuronFactoryStore.add<GUIVector2>("vector2");
		// GUIVector2 is registered above under the name vector2. Setting its x child to 7 moves
		// vector from (1, 2) to (7, 2).
		GUIVector2 vector = (GUIVector2)b.add("<vector2 name=\"v\" x=\"1\" y=\"2\"/>");
		vector.getChild("x").Number = 7f;
		Assert.Equal(new Vector2(7f, 2f), vector.vector);
	}

	[Fact]
	public void MergeAddsOnlyMissingChildren()
	{
		Neuron n = Neuron.generate("<node name=\"n\" port=\"1\"><node name=\"sub\" a=\"1\"/></node>");
		// merge keeps existing values. port stays 1 though the XML says 4444, and host is added
		// after the existing children. sub gets no value and keeps a = 1, and only the missing b =
		// 3 is added.
		n.merge("<Neuron><Neuron name=\"port\" value=\"4444\"/><Neuron name=\"host\" value=\"localhost\"/>" +
			"<Neuron name=\"sub\" value=\"9\" a=\"2\" b=\"3\"/></Neuron>");

		Assert.Equal(1f, n.getNumber("port"));
		Assert.Equal("localhost", n.getText("host"));
		Assert.Null(n.getChild("sub").getValue());
		Assert.Equal(1f, n.getNumber("sub/a"));
		Assert.Equal(3f, n.getNumber("sub/b"));
		Assert.Equal(new[] { "port", "sub", "host" }, Names(n));
	}

	[Fact]
	public void SerializeRoundTripsThroughGenerate()
	{
		Neuron source = Neuron.generate("<node name=\"save\"><relay name=\"r\" value=\"/x\"/>" +
			"<node name=\"t\" value=\"a &lt;b&gt; &amp; &quot;c&quot;\"><node name=\"n\" value=\"1.5\"/><node name=\"f\" value=\"false\"/></node></node>");
		// The compact text is the reference: the copy must serialise to the identical string.
		string xml = source.serialize(Neuron.SerializationFormatting.Compact);

		// cheapMode is on only while the copy is built. The copy's relay then has the type name
		// relay but is not a Relay, and later generate calls run with it off.
		Neuron.cheapMode = true;
		Neuron copy = Neuron.generate(xml);
		Neuron.cheapMode = false;

		Assert.Equal(xml, copy.serialize(Neuron.SerializationFormatting.Compact));
		Assert.Equal("save", copy.getName());
		Assert.Equal("relay", copy.getChild("r").getType());
		Assert.IsNotType<Relay>(copy.getChild("r"));
		// The escaped entities in the value come back unescaped and survive both ways.
		Assert.Equal("a <b> & \"c\"", copy.getText("t"));
		Assert.Equal(1.5f, copy.getNumber("t/n"));
		Assert.Equal("Boolean", copy.getNeuron("t/f").getValue().getType());
		// Default formatting also parses back to the same compact text.
		Assert.Equal(xml, Neuron.generate(source.serialize()).serialize(Neuron.SerializationFormatting.Compact));
	}

	[Fact]
	public void DownMessagesCascadeAndSetAliveKills()
	{
		// Every node is a probe, so each one logs what reaches it.
		Neuron root = Neuron.generate("<probe name=\"top\"><probe name=\"a\"><probe name=\"a1\"/></probe><probe name=\"b\"/></probe>");
		ProbeNeuron top = (ProbeNeuron)root, a = (ProbeNeuron)root.getChild("a"), a1 = (ProbeNeuron)root.getNeuron("a/a1"), b = (ProbeNeuron)root.getChild("b");

		// DOWN_STRING messages cascade to every descendant. The plain message reaches top only.
		root.message("activate".CreateMessage(Neuron.DOWN_STRING));
		root.message("plain".CreateMessage());
		// setAlive false kills a and its child a1 and removes a from top's children. "again" then
		// reaches only top and b.
		a.message("<node name=\"setAlive\" alive=\"false\"/>");
		root.message("again".CreateMessage(Neuron.DOWN_STRING));

		Assert.Equal(new[] { "activate", "plain", "again" }, top.received);
		Assert.Equal(new[] { "activate", "setAlive" }, a.received);
		Assert.Equal(new[] { "activate" }, a1.received);
		Assert.Equal(new[] { "activate", "again" }, b.received);
		Assert.False(a.Alive);
		Assert.False(a1.Alive);
		Assert.Equal(new[] { "b" }, Names(root));
	}

	[Fact]
	public void RootTicksRelaysSkipsDisabledAndDropsDead()
	{
		// The tick and lateTick children hold the relays that the probes add on initialise.
		DeepThoughtRoot root = Neuron.generate("<root name=\"root\"><node name=\"tick\"/><node name=\"lateTick\"/>" +
			"<probe name=\"on\"/><probe name=\"off\" enabled=\"false\"/><probe name=\"gone\"/></root>") as DeepThoughtRoot;
		// Initialise registers the root and sends initialise down. Each probe adds its relay, off
		// included, though it is disabled.
		root.Initialise(null);
		ProbeNeuron on = (ProbeNeuron)root.getChild("on"), off = (ProbeNeuron)root.getChild("off"), gone = (ProbeNeuron)root.getChild("gone");

		// Four updates. on ticks every time (4). off ticks only in the last one, after enabled is
		// set true (1). gone ticks once before kill, and its relay leaves the tick list.
		root.Update();
		gone.kill();
		root.Update();
		root.Update();
		root.setValue("off/enabled", true);
		root.Update();

		Assert.Same(root, Facades<DeepThoughtRoot>.Instance);
		Assert.Equal(4, on.Count(Neuron.TICK_STRING));
		Assert.Equal(1, off.Count(Neuron.TICK_STRING));
		Assert.Equal(1, gone.Count(Neuron.TICK_STRING));
		Assert.Equal(new[] { "on_relay", "off_relay" }, Names(root.getChild("tick")));
	}

	/// <summary>
	/// Names of the direct children, in the order the neuron enumerates them.
	/// </summary>
	static string[] Names(Neuron parent)
	{
		List<string> names = new List<string>();
		foreach (Neuron child in parent)
			names.Add(child.getName());
		return names.ToArray();
	}
}
