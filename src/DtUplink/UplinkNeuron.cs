/*
 * Sends change records for this neuron's subtree to one peer, in the same "[thought_change]"
 * format as DistributedClient, with an extra type record after each created record. With a host
 * child, it connects at creation and sends the subtree at once. Without one, it listens on port
 * (default 4444) and sends the subtree to each client accepted on a tick. Each tick, while
 * socketStream is open, it flushes the records that onChange queued.
 */
using System;
using System.Collections.Generic;
using DeepThought;

namespace DtUplink {
	public class UplinkNeuron : Neuron {
		private SocketStream socketStream;
		private SocketStream listenStream;
		private List<String> outgoing;
		
		public UplinkNeuron( Neuron parent, CreationParameters parameters ) 
		: base( parent, parameters ) {
			socketStream = new SocketStream();
			listenStream = new SocketStream();
			outgoing = new List<String>();
			
			merge ( "" +
			"<Neuron>" +
				"<Neuron name=\"port\" value=\"4444\" />" +
			"</Neuron>" );
			// A failed connect is swallowed, so creation still completes.
			if( tryGetChild( "host" ) != null ) {
				try {
					socketStream.connect( getChild( "host" ).getValue().getText(), (int)getChild( "port" ).getValue().getNumber() );
				} catch( Exception ) {
				
				}
				sendHierarchy();
			} else {
				listenStream.listen( (int)getChild( "port" ).getValue().getNumber() );
			}
		}
		
		private void sendHierarchy() {
			String serialized = String.Empty;
			String header = "[thought_change]";
			
			// Serializes from this neuron, not the root, so only its subtree is described. The
			// header is added only when the result is not empty.
			serialized = serialize( this );
			if( serialized != string.Empty ) {
				serialized = header + serialized.Substring( 0, serialized.Length - 1 );
			}
			
			socketStream.sendMessage( serialized );
		}
		
		private String serialize( Neuron neuron ) {
			String serialized = String.Empty;
			List<Neuron> children = new List<Neuron>();
			String type = string.Empty;
			int i;
		
			serialized += ChangeType.NEURON_CREATED + ";" + neuron.getPath() + "#";
			// Every created record is followed by a type record holding the neuron's type name,
			// with no path.
			serialized += ChangeType.NEURON_TYPE_CHANGED + ";" + neuron.getType() + "#";
			if( neuron.getValue() != null ) {
				type = neuron.getValue().getType();
				if( type == "Number" ) {
					serialized += ChangeType.NEURON_NUMBER_CHANGED + ";" + neuron.getPath()+ ";" + neuron.getValue().getNumber() + "#";
				} else if( type == "Text" ) {
					// Text goes out as stored, without URI escaping.
					serialized += ChangeType.NEURON_TEXT_CHANGED + ";" + neuron.getPath() + ";" + neuron.getValue().getText() + "#";			
				} else if( type == "Boolean" ) {
					serialized += ChangeType.NEURON_BOOLEAN_CHANGED + ";" + neuron.getPath() + ";" + neuron.getValue().getBoolean() + "#";
				} else if( type == NEURON_STRING ) {
					serialized += ChangeType.NEURON_NEURON_CHANGED + ";" + neuron.getPath() + ";" + neuron.getValue().getText() + "#";
				} 
			}
					
			neuron.getChildren( children );
			
			
			for( i = 0; i < children.Count; ++i ) {
				serialized += serialize( children[ i ] );
			}
			
			return serialized;
		}
		
		public override void onMessage( Neuron messageItem, Neuron resultItem ) {
			base.onMessage( messageItem, resultItem );
			
			if( messageItem.getName() == TICK_STRING ) {
				tick();
			}
		}
		
		private void tick() {
			// Outgoing records are flushed only while a connection is open; until then they keep
			// accumulating.
			if( socketStream.isOpen() ) {
				processOutgoing();
				processIncoming();
			}
		
			// Each accepted client replaces socketStream, so only the most recent one gets later
			// flushes. Every accepted client first gets the full subtree.
			if( listenStream.isOpen() ) {
				while( listenStream.hasClient() ) {	
					socketStream = listenStream.getClient();
					sendHierarchy();
				}
			}
		}
		
		private void processOutgoing() {
			String message = String.Empty;
			String header = "[thought_change]";
			
			for( int i = 0; i < outgoing.Count; i++ ) {
				message += outgoing[ i ] + "#";
			}
			outgoing.Clear();
			
			// Joins records with '#', trims the last '#' and prefixes the header. An empty queue
			// sends an empty string.
			if( message.Length != 0 ) {
				message = header + message.Substring( 0, message.Length - 1);
			}
			socketStream.sendMessage( message );				
		}
		
		private void processIncoming() {
		}
				
		
		public override void onChange( Int32 type, Neuron neuron ) {
			base.onChange( type, neuron );
			
			// Returns early while outgoing is null, so no record is queued.
			if( outgoing == null ) {
				return;
			}
			
			// Changes to neurons that no longer resolve from the root by path are not queued.
			if( getRoot().tryGetNeuron( neuron.getPath() ) == null ) {
				return;
			}
			
			// A created change queues two records, the path and then the type, in the same order
			// serialize uses.
			if( type == ChangeType.NEURON_CREATED ) {
				outgoing.Add( "" + type + ";" + neuron.getPath() );
				outgoing.Add( "" + ChangeType.NEURON_TYPE_CHANGED + ";" + neuron.getType() );
			} else if( type == 1 ) {
				outgoing.Add( "" + type + ";" + neuron.getPath() );
			} else if( type == ChangeType.NEURON_TEXT_CHANGED ) {
				outgoing.Add( "" + type + ";" + neuron.getPath() + ";" + neuron.getValue().getText() );
			} else if( type == ChangeType.NEURON_NUMBER_CHANGED ) {
				outgoing.Add( "" + type + ";" + neuron.getPath() + ";" + neuron.getValue().getNumber() );
			} else if( type == ChangeType.NEURON_BOOLEAN_CHANGED ) {
				outgoing.Add( "" + type + ";" + neuron.getPath() + ";" + neuron.getValue().getBoolean() );
			} else if( type == ChangeType.NEURON_NEURON_CHANGED ) {
				outgoing.Add( "" + type + ";" + neuron.getPath() + ";" + neuron.getValue().getText() );
			} else {
				// Any change code not listed above raises instead of being queued.
				throw new Exception( "Invalid change" );
			}
		}
	}
}
