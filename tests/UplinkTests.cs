using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using DeepThought;
using DtUplink;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class UplinkTests : IDisposable
{
	public UplinkTests()
	{
		DeepThoughtApplicationBinder.StaticInitialise();
	}

	public void Dispose()
	{
		Facades<DeepThoughtRoot>.Register(null);
		StandIn.Reset();
	}

	[Fact]
	public void GameWithUplinkAnswersTheInspector()
	{
		// Two ports are needed because the poll client uses the port after the inspector's.
		int port = FreePorts(2);
		string[] announced;
		// The listener is bound before the game starts so the announcement cannot be missed.
		using (UdpClient announcements = new UdpClient(new IPEndPoint(IPAddress.Loopback, 1604)))
		{
			Task<UdpReceiveResult> heard = announcements.ReceiveAsync();
			DeepThoughtRoot root = CoreTests.StartDeepThought(true, port).RootNeuron;
			Assert.Equal("127.0.0.1", root.getText("uplinkFacade/broadcastAddress"));
			// Each step runs one frame, which is where the announcement is sent from.
			Assert.True(Until(() => { StandIn.RunFrame(); return heard.IsCompleted; }));
			announced = System.Text.Encoding.ASCII.GetString(heard.Result.Buffer).Split(',');
		}
		Assert.Equal(port.ToString(), announced[1]);

		// a poll client's message is taken, and the frames go on
		SocketStream poll = new SocketStream();
		poll.connect(announced[0], port + 1);
		poll.sendMessage("ping");
		// A step that always returns false runs frames for 0.2 seconds; the 10-second task wait
		// turns a frame that blocks on the poll message into a failure instead of a hang.
		Assert.True(Task.Run(() => Until(() => { StandIn.RunFrame(); return false; }, 0.2)).Wait(10000));

		// the inspector connects where the game announced itself
		SocketStream inspector = new SocketStream();
		inspector.connect(announced[0], port);
		// Sends one command, then runs frames until a reply arrives.
		Func<string, string> ask = command =>
		{
			inspector.sendMessage(command);
			Assert.True(Until(() => { StandIn.RunFrame(); return inspector.hasMessage(); }));
			return inspector.getMessage();
		};

		Assert.Equal("world", ask("hello"));
		Assert.Contains("uplinkFacade", ask("get_child_names,/").Split(','));
		Assert.Contains("config,config", ask("get_children_info,/"));
		Assert.Equal("1", ask("get_value,/config/partnerVersion"));
		// The value holds a comma even though commands are comma-separated, and it reads back
		// intact.
		Assert.Equal("done", ask("add,/,<node name=\"added\" value=\"east, west\"/>"));
		Assert.Equal("east, west", ask("get_value,/added"));
		Assert.Equal("done", ask("set_number_value,/added,5"));
		Assert.Equal("Number", ask("get_value_type,/added"));
		Assert.Equal(5f, Facades<DeepThoughtRoot>.Instance.getNumber("added"));
	}

	[Fact]
	public void DistributedServerAndClientMirrorTheirTrees()
	{
		int port = FreePorts(1);
		Neuron server = Neuron.generate("<DistributedServer name=\"root\" port=\"" + port + "\">" +
			"<node name=\"shared\" value=\"1\"/><node name=\"serverOnly\" value=\"s;t#u\"/></DistributedServer>");
		// One tick message is reused for every tick.
		Neuron tick = Neuron.TICK_STRING.CreateMessage();

		// the client waits in its constructor for the server's tree, which the server sends on a tick
		Task<Neuron> connecting = Task.Run(() => Neuron.generate("<DistributedClient name=\"root\" host=\"127.0.0.1\" port=\"" + port + "\">" +
			"<node name=\"clientOnly\" value=\"true\"/><node name=\"note\" value=\"a;b#c\"/></DistributedClient>"));
		Assert.True(Until(() => { server.message(tick); return connecting.IsCompleted; }));
		Neuron client = connecting.Result;
		// Ticks server and client once per pass until the condition holds.
		Func<Func<bool>, bool> tickBoth = done => Until(() => { server.message(tick); client.message(tick); return done(); });

		Assert.IsType<DistributedServer>(server);
		Assert.IsType<DistributedClient>(client);
		Assert.Equal("s;t#u", client.getText("serverOnly"));
		Assert.Equal(1f, client.getNumber("shared"));
		Assert.True(tickBoth(() => server.tryGetNeuron("clientOnly") != null));
		Assert.True(server.getBoolean("clientOnly"));
		Assert.Equal("a;b#c", server.getText("note"));

		server.setValue("shared", 7f);
		server.add("<node name=\"late\" value=\"x; y#z\"/>");
		Assert.True(tickBoth(() => client.tryGetNeuron("late") != null && client.getNumber("shared") == 7f));
		Assert.Equal("x; y#z", client.getText("late"));

		client.setValue("clientOnly", false);
		Assert.True(tickBoth(() => !server.getBoolean("clientOnly")));

		// a client with no server to reach gives up instead of waiting for ever
		Task<Exception> unreached = Task.Run(() => Record.Exception(() => Neuron.generate("<DistributedClient name=\"root\" host=\"127.0.0.1\" port=\"" + FreePorts(1) + "\"/>")));
		Assert.True(unreached.Wait(10000));
		Assert.NotNull(unreached.Result);
	}

	/// one or two free loopback ports in a row; returns the first
	static int FreePorts(int count)
	{
		for (;;)
		{
			// Port 0 lets the operating system pick any free port.
			TcpListener first = new TcpListener(IPAddress.Loopback, 0);
			first.Start();
			int port = ((IPEndPoint)first.LocalEndpoint).Port;
			try
			{
				if (count == 1)
					return port;
				// Binding port+1 checks that the next port is free too; a SocketException sends
				// the loop round for a fresh pair.
				TcpListener second = new TcpListener(IPAddress.Loopback, port + 1);
				second.Start();
				second.Stop();
				return port;
			}
			catch (SocketException) { }
			finally { first.Stop(); }
		}
	}

	/// runs step until it gives true, for up to 10 seconds or the seconds given
	static bool Until(Func<bool> step, double seconds = 10)
	{
		// Uses the wall clock, so the limit holds however slowly the steps run.
		DateTime deadline = DateTime.Now.AddSeconds(seconds);
		while (DateTime.Now < deadline)
		{
			if (step())
				return true;
			// Sleeps 5 ms between steps to let socket threads make progress.
			Thread.Sleep(5);
		}
		return false;
	}
}
