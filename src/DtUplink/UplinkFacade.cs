/*
 * Serves the local neuron tree to remote clients through comma-separated text commands over
 * SocketStream, and pushes free-form messages to a second set of poll connections. Without a host
 * child, it listens on port and port+1, accepts clients on every tick and broadcasts its IPv4
 * address over UDP every 101 ticks. With a host child, it connects to both ports on that host
 * instead. Each tick reads every pending command from each command client and runs it through
 * handleMessage. Each command gets exactly one reply, either its result or error.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using DeepThought;

namespace DtUplink {
	public class UplinkFacade : Neuron {
		/// <summary>
		/// Listener for command clients in listen mode. In connect mode it is the single connection
		/// and also the only entry in clients.
		/// </summary>
		private SocketStream socketStream;
		private List<SocketStream> clients;
		/// <summary>
		/// Same role as socketStream but on port+1, for pushed messages instead of commands.
		/// </summary>
		private SocketStream pollSocketStream;
		private List<SocketStream> pollClients;		
		public UplinkFacade( Neuron parent, CreationParameters parameters ) 
		: base( parent, parameters ) {
			clients = new List<SocketStream>();
			socketStream = new SocketStream();
			pollClients = new List<SocketStream>();
			pollSocketStream = new SocketStream();
		
			// port gets no default here, unlike the two broadcast settings.
			merge( "" +
			"<Neuron>" + 
				"<Neuron name=\"broadcastTimeout\" value=\"0\" />" +
				"<Neuron name=\"broadcastAddress\" value=\"255.255.255.255\" />" +
			"</Neuron>" );
			
			// Whether a host child exists picks the mode, and every later branch tests the same
			// child.
			if( !containsChild( "host" ) ) {
				socketStream.listen( (int)getChild( "port" ).getValue().getNumber() );
				pollSocketStream.listen( (int)getChild( "port" ).getValue().getNumber() + 1 );
			} else {
				socketStream.connect( getChild( "host" ).getValue().getText(), (int)getChild( "port" ).getValue().getNumber() );
				pollSocketStream.connect( getChild( "host" ).getValue().getText(), (int)getChild( "port" ).getValue().getNumber() + 1 );
				// Only the command connection is added to a list, so pollClients stays empty in
				// connect mode and sendMessage reaches no one.
				clients.Add( socketStream );
			}
			
			
		}
		
		public override void onMessage( Neuron messageItem, Neuron resultItem ) {
		// The catch-all swallows every exception raised here, including the listener-died
		// exceptions from retrieveMessages, so a tick never reports failure to its sender.
		try {
			base.onMessage( messageItem, resultItem );
			
			// On initialise, creates a node named after this neuron plus _relay in the root's tick
			// relay list and sets this neuron as its target.
			if( messageItem.getName() == INITIALISE_STRING && Facades<DeepThoughtRoot>.Instance != null ) {
				( Extensions.CreateNode( getName() + "_relay", "relay", Facades<DeepThoughtRoot>.Instance.GetTickRelayList(), String.Empty ) as Relay ).SetTarget( this );
			}
			
			if( messageItem.getName() == TICK_STRING ) {
				retrieveMessages();
				if( !containsChild( "host" ) ) {
					// broadcastTimeout counts ticks down. From 0 it broadcasts at once and resets
					// to 100, then needs 100 more ticks to reach 0 again, so a broadcast goes out
					// every 101 ticks.
					if( getChild( "broadcastTimeout" ).getValue().getNumber() <= 0 ) {
						broadcast();
						getChild( "broadcastTimeout" ).getValue().setNumber( 100 );
					} else {
						getChild( "broadcastTimeout" ).getValue().setNumber( getChild( "broadcastTimeout" ).getValue().getNumber() - 1 );
					}
				}
			}
			
			if( messageItem.getName() == "sendMessage" ) {
				sendMessage( messageItem );
			}
			} catch( Exception ) {
			}
		}

		private string getLocalIp() {	
		 	IPHostEntry host;
			string localIP = "127.0.0.1";
			host = Dns.GetHostEntry( Dns.GetHostName() );
			
			foreach (IPAddress ip in host.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    localIP = ip.ToString();
                }
            }
            return localIP;	
		}
		
		/// <summary>
		/// Sends one UDP datagram to broadcastAddress on port 1604, holding the ASCII text
		/// localip,port. Any failure, including an unparsable address, is swallowed.
		/// </summary>
		public void broadcast() {	
	        try {
		        Socket udpSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
		        udpSocket.EnableBroadcast = true;
		        IPAddress broadcast = IPAddress.Parse( getChild( "broadcastAddress" ).getValue().getText() );
		
		        var sendbuf = Encoding.ASCII.GetBytes(getLocalIp() + "," + getChild( "port" ).getValue().getText());
		        IPEndPoint ep = new IPEndPoint(broadcast, 1604);
		
		        udpSocket.SendTo(sendbuf, ep);
	        } catch( Exception ) {
	        }
		}

		/// <summary>
		/// Sends the message child's text unchanged to every connected poll client.
		/// </summary>
		public void sendMessage(Neuron messageNeuron) {
			for(int i = 0; i < pollClients.Count; i++) {
				pollClients[i].sendMessage(messageNeuron.getChild("message").getValue().getText());
			}	
		}
		
		private void retrieveMessages() {
			if( !socketStream.isOpen() ) {
				throw new Exception( "Listener died for some reason" );	
			}
			// Accepting happens only in listen mode, and the while loop takes every connection
			// waiting this tick.
			if( !containsChild( "host" ) ) {
				while( socketStream.hasClient() ) {
					Console.WriteLine( "client added" );
					clients.Add( socketStream.getClient() );
				}
			}
			
			for( int i = 0; i < clients.Count; i++ ) { 
				// A failing command gets the reply error, and the loop moves on to the next
				// pending message from the same client.
				while( clients[ i ].hasMessage() ) {
					try {
						handleMessage( clients[ i ] );
					} catch {
						clients[ i ].sendMessage( "error" );
					}
				}
				
				if( !clients[ i ].isOpen() ) {
					Console.WriteLine( "socket closed" );
					// Decrementing i after RemoveAt keeps the client that moved into slot i from
					// being skipped.
					clients.RemoveAt( i );
					i--;
				}
			}
			
			if( !pollSocketStream.isOpen() ) {
				throw new Exception( "Poll listener died for some reason" );	
			}
			if( !containsChild( "host" ) ) {
				while( pollSocketStream.hasClient() ) {
					Console.WriteLine( "poll client added" );
					pollClients.Add( pollSocketStream.getClient() );
				}
			}
			
			for( int i = 0; i < pollClients.Count; i++ ) { 
				// Whatever poll clients send is read only to be discarded.
				while( pollClients[ i ].hasMessage() ) {
					pollClients[ i ].getMessage();
				}
				
				if( !pollClients[ i ].isOpen() ) {
					Console.WriteLine( "poll socket closed" );
					pollClients.RemoveAt( i );
					i--;
				}
			}
			
		}
		
		
		
		/// <summary>
		/// The split is capped at three parts, so the last argument may contain commas:
		/// add,/a,&lt;Neuron name="x" value="1,2" /&gt; gives the command, the path and the whole
		/// XML. A command missing an argument it needs fails on the missing index. An unknown
		/// command throws, and retrieveMessages answers both with error.
		/// </summary>
		private void handleMessage( SocketStream client ) {
			String message = String.Empty;
			message = client.getMessage();
			String[] parameters = message.Split( new char[] { ',' }, 3 );
			if( parameters[ 0 ] == "hello" ) {
				client.sendMessage( "world" );
			} else if( parameters[ 0 ] == "get_child_names" ) {
				getChildNames( client, parameters[ 1 ] );
			} else if( parameters[ 0 ] == "get_children_info" ) {
				getChildrenInfo( client, parameters[ 1 ] );
			} else if( parameters[ 0 ] == "has_value" ) {
				hasValue( client, parameters[ 1 ] );			
			} else if( parameters[ 0 ] == "get_value" ) {
				getValue( client, parameters[ 1 ] );
			} else if( parameters[ 0 ] == "set_text_value" ) {
				setTextValue( client, parameters[ 1 ], parameters[ 2 ] );
			} else if( parameters[ 0 ] == "set_number_value" ) {
				setNumberValue( client, parameters[ 1 ], parameters[ 2 ] );
			} else if( parameters[ 0 ] == "set_neuron_value" ) {
				setNeuronValue( client, parameters[ 1 ], parameters[ 2 ] );
			} else if( parameters[ 0 ] == "set_boolean_value" ) {
				setBooleanValue( client, parameters[ 1 ], parameters[ 2 ] );
			} else if( parameters[ 0 ] == "add" ) {
				addNewChild( client, parameters[ 1 ], parameters[ 2 ] );
			} else if( parameters[ 0 ] == "serialize" ) {
				serialize( client, parameters[ 1 ] );
			} else if( parameters[ 0 ] == "get_name"){
				getName( client, parameters[ 1 ] );
			} else if( parameters[ 0 ] == "get_type"){
				getType( client, parameters[ 1 ] );
			} else if( parameters[ 0 ] == "get_value_type" ) {
				getValueType( client, parameters[ 1 ] );
			} else if( parameters[ 0 ] == "remove" ) {
				remove( client, parameters[ 1 ] );
			} else if( parameters[ 0 ] == "remove_children" ) {
				removeChildren( client, parameters[ 1 ] );
			} else if( parameters[ 0 ] == "get_parent" ) {
				getParent( client, parameters[ 1 ] );
			} else if( parameters[ 0 ] == "get_factory_names" ) {
				getFactoryNames( client );
			} else if( parameters[ 0 ] == "get_value_types" ) {
				getValueTypes( client );
			} else {
				Console.WriteLine( "Unknown message received" );
				throw new Exception( "Unknown message");
			}
		}
		/// <summary>
		/// Replies with the neuron's own serialize output, which is not the '#'/';' record format
		/// of the sync classes.
		/// </summary>
		private void serialize( SocketStream client, String absolutePath ) {
			Neuron neuron = null;
			neuron = getNeuron( absolutePath ); 
			client.sendMessage( neuron.serialize() );
		}
		
		private void getName( SocketStream client, String absolutePath ) {
			Neuron neuron = null;
			neuron = getNeuron( absolutePath ); 
			client.sendMessage( neuron.getName() );
		}	
		
		private void getParent( SocketStream client, String absolutePath ) {
			Neuron neuron = null;
			neuron = getNeuron( absolutePath ); 
			client.sendMessage( neuron.getParent().getFullName() );
		}
		
		private void getValueType( SocketStream client, String absolutePath ) {
			Neuron neuron = null;
			neuron = getNeuron( absolutePath ); 
			// An empty reply means the neuron has no value; otherwise the reply is the value's
			// type name.
			if( neuron.getValue() == null ) {
				client.sendMessage( string.Empty );
			} else {
				client.sendMessage( neuron.getValue().getType() );
			}
		}
		
		/// <summary>
		/// The XML is the third split part, so it arrives whole even if it contains commas.
		/// </summary>
		private void addNewChild( SocketStream client, String absolutePath, String xml ) {
			Neuron neuron = null;
			neuron = getNeuron( absolutePath ); 
			neuron.add( xml );
			client.sendMessage( "done" );
		}
		
		private void setTextValue( SocketStream client, String absolutePath, String newValue ) {
			Neuron neuron = null;
			neuron = getNeuron( absolutePath ); 
			// The new text is taken as sent, with no unescaping, and may contain commas.
			neuron.getValue( true ).setText( newValue );
			client.sendMessage( "done" );
		}
		
		private void setNeuronValue( SocketStream client, String absolutePath, String newValue ) {
			Neuron neuron = null;
			Neuron newValueNeuron = null;
			neuron = getNeuron( absolutePath ); 
			// Resolves the value target through the changed neuron's getNeuron, not through this
			// class's path walk.
			newValueNeuron = neuron.getNeuron( newValue );
			neuron.getValue( true ).setNeuron( newValueNeuron );
			client.sendMessage( "done" );
		}
		
		
		private void setNumberValue( SocketStream client, String absolutePath, String newValue ) {
			Neuron neuron = null;
			neuron = getNeuron( absolutePath ); 
			// Parsed as a double and narrowed to float, so 0.1 is stored as the nearest float.
			// Text that is not a number throws, and the client gets error.
			neuron.getValue( true ).setNumber( (float)Convert.ToDouble(newValue) );
			client.sendMessage( "done" );
		}
		
		private void setBooleanValue( SocketStream client, String absolutePath, String newValue ) {
			Neuron neuron = null;
			neuron = getNeuron( absolutePath ); 
			// Convert.ToBoolean accepts true or false in any letter case; anything else throws and
			// the client gets error.
			neuron.getValue( true ).setBoolean( Convert.ToBoolean( newValue ) );
			client.sendMessage( "done" );
		}
		
		private void getType( SocketStream client, String absolutePath ) {
			Neuron neuron = null;
			neuron = getNeuron( absolutePath ); 
			client.sendMessage( neuron.getType() );
		}
		
		private void removeChildren( SocketStream client, String absolutePath ) {
			Neuron neuron = null;
			neuron = getNeuron( absolutePath );
			List<Neuron> children = new List<Neuron>();
			neuron.getChildren( children );
			
			// Each child is sent a setAlive message with alive=false instead of being removed
			// directly. The neuron at the path itself stays.
			for( int i = 0; i < children.Count; ++i ) {
				children[ i ].message( Neuron.generate( "" +
				"<Neuron name=\"setAlive\" alive=\"false\" />" ) );
			}
			
			client.sendMessage( "done" );
		}
		
		private void remove( SocketStream client, String absolutePath ) {
			Neuron neuron = null;
			neuron = getNeuron( absolutePath ); 
			// Removes the neuron through the same setAlive message that removeChildren uses.
			neuron.message( Neuron. generate( "" +
				"<Neuron name=\"setAlive\" alive=\"false\" />" ) );
			client.sendMessage( "done" );
		
		}
		
			
		private void hasValue( SocketStream client, String absolutePath ) {
			Neuron neuron = null;
			neuron = getNeuron( absolutePath ); 
			// Replies with the literal text true or false.
			if( neuron.getValue() != null ) {
				client.sendMessage( "true" );
			} else {
				client.sendMessage( "false" );
			}
		}
		
		private void getValue( SocketStream client, String absolutePath ) {
			Neuron neuron = null;
			neuron = getNeuron( absolutePath ); 
			// Sends the value's text form. A neuron without a value throws, and the client gets
			// error.
			client.sendMessage(  neuron.getValue().getText() );
		}
		
		/// <summary>
		/// Expects absolute paths: the leading '/' makes names[0] empty, so the loop starts at 1.
		/// /a/b walks root to a to b, and / returns the root itself. The walk always starts at the
		/// root, whichever neuron it is called on.
		/// </summary>
		public override Neuron getNeuron( String name ) {
			Neuron neuron = null;
			
			neuron = getRoot();
			if( name != "/" ) {	
				String[] names = name.Split( '/' );
				for( int i = 1; i < names.Length; ++i ) {
					neuron = neuron.getChild( names[ i ] );
				}
			}
			
			return neuron;
		}
		
		/// <summary>
		/// Joins the factory names with commas. The separator is empty before the first entry, so
		/// there is no leading comma, and an empty store gives an empty reply.
		/// </summary>
		private void getFactoryNames( SocketStream client ) {
			String seperator = String.Empty;
			String names = String.Empty;
			List<String> neuronNames = null;
			neuronNames = new List<String>();
			
			NeuronFactoryStore.getNames( neuronNames );
			for( int i = 0; i < neuronNames.Count; i++ ) {
				names += seperator + neuronNames[ i ];
				seperator = ",";
			}
			client.sendMessage( names );
		}
		
		/// <summary>
		/// Same comma join, applied to the value type names.
		/// </summary>
		private void getValueTypes( SocketStream client ) {
			String seperator = String.Empty;
			String names = String.Empty;
			List<String> neuronNames = null;
			neuronNames = new List<String>();
			
			Value.getTypes( neuronNames );
			for( int i = 0; i < neuronNames.Count; i++ ) {
				names += seperator + neuronNames[ i ];
				seperator = ",";
			}
			client.sendMessage( names );
		}
		
		private void getChildNames( SocketStream client, String absolutePath ) {
			Neuron neuron = null;
			String names = String.Empty;
			List<Neuron> children = null;
			String seperator = String.Empty;
			
			neuron = getNeuron( absolutePath );
			children = new List<Neuron>();			
			neuron.getChildren( children );
			// Replies with the child names comma-joined; a neuron with no children gives an empty
			// reply.
			for( int i = 0; i < children.Count; i++ ) {
				names += seperator + children[ i ].getName();
				seperator = ",";
			}
			client.sendMessage( names );
		}
		
		/// <summary>
		/// Builds one flat list of name,type pairs: children a and b give a,TypeOfA,b,TypeOfB.
		/// </summary>
		private void getChildrenInfo( SocketStream client, String absolutePath ) {
			Neuron neuron = null;
			String names = String.Empty;
			List<Neuron> children = null;
			String seperator = String.Empty;
			
			neuron = getNeuron( absolutePath );
			children = new List<Neuron>();			
			neuron.getChildren( children );
			for( int i = 0; i < children.Count; i++ ) {
				names += seperator + children[ i ].getName();
				seperator = ",";
				names += seperator + children[ i ].getType();
			}
			client.sendMessage( names );
		}
	}
}
