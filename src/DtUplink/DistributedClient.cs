/*
 * Keeps the local neuron tree in step with one peer over a SocketStream. Messages are
 * "[thought_change]" followed by change records joined by '#'; each record is a change code, a
 * path and sometimes a value, joined by ';'. The constructor connects, waits for the peer's first
 * message, applies it and then sends the whole local tree. After that, onChange queues one record
 * per local change, and each tick sends that queue and applies every waiting incoming message.
 * While incoming records are applied, outgoing is null, so the changes they cause are not queued
 * and sent back.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using DeepThought;

namespace DtUplink {
	public class DistributedClient : Neuron {
		private SocketStream socketStream;
		/// <summary>
		/// Pending change records, without their '#' separators. It is null only while
		/// processIncoming runs, and onChange treats that as a signal to queue nothing.
		/// </summary>
		private List<String> outgoing;
		
		public DistributedClient( Neuron parent, CreationParameters parameters ) 
		: base( parent, parameters ) {
			socketStream = new SocketStream();			
			outgoing = new List<String>();
			
			// The connection below defaults to localhost on port 1603.
			merge( "" +
			"<Neuron>" +
				"<Neuron name=\"host\" value=\"localhost\" />" +
				"<Neuron name=\"port\" value=\"1603\" />" +
			"</Neuron>" );
			
			socketStream.connect( getChild( "host" ).getValue().getText(), (int)getChild( "port" ).getValue().getNumber() );			
			// Order matters: DistributedServer sends its tree as soon as it accepts, so this side
			// must read that tree before it sends its own.
			receiveInitialHierarchy();
			sendInitialHierarchy();
		}
		
		private void receiveInitialHierarchy() {
			String header = "[thought_change]";
			String message = String.Empty;
			
			// Polls every 500 ms, so the constructor blocks until a message arrives. A closed
			// socket ends the wait with an exception instead of looping forever.
			while( !socketStream.hasMessage() ) {
				if( !socketStream.isOpen() ) {
					throw new Exception( "Connection died for some reason" );
				}
			  	Thread.Sleep( 500 );
			}
			
			message = socketStream.getMessage();
			// A first message without the header is read and dropped, and nothing is applied.
			if( message.Length >= header.Length && message.Substring( 0, header.Length ) == header ) {
				processIncoming( message.Substring( header.Length ) );			
			}			
		}
		
		private void sendInitialHierarchy() {
			String serialized = String.Empty;
			String header = "[thought_change]";
			
			serialized = serialize( getRoot() );
			// Drops the trailing '#' left by serialize. serialize always emits at least the
			// created record, so this branch is always taken.
			if( serialized != string.Empty ) {
				serialized = serialized.Substring( 0, serialized.Length - 1 );
			}
			
			socketStream.sendMessage( header + serialized );
		}
		
		/// <summary>
		/// Walks the tree in pre-order: each neuron gives a created record, then a value record if
		/// its value is one of the four listed types, then its children's records. A root with one
		/// child /a holding text "x y" gives created;/#created;/a#text;/a;x%20y#, with the
		/// ChangeType values in place of the words. Only text values are URI-escaped.
		/// </summary>
		private String serialize( Neuron neuron ) {
			String serialized = String.Empty;
			List<Neuron> children = new List<Neuron>();
			String type = string.Empty;
			int i;
		
			serialized += ChangeType.NEURON_CREATED + ";" + neuron.getPath() + "#";
			if( neuron.getValue() != null ) {
				type = neuron.getValue().getType();
				if( type == "Number" ) {
					serialized += ChangeType.NEURON_NUMBER_CHANGED + ";" + neuron.getPath()+ ";" + neuron.getValue().getNumber() + "#";
				} else if( type == "Text" ) {
					serialized += ChangeType.NEURON_TEXT_CHANGED + ";" + neuron.getPath() + ";" + Uri.EscapeDataString( neuron.getValue().getText() ) + "#";			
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
		
		public override void onChange( Int32 type, Neuron neuron ) {
			base.onChange( type, neuron );
			
			// Null while processIncoming applies remote changes, which keeps them from being sent
			// back.
			if( outgoing == null ) {
				return;
			}
			
			// Changes to a neuron whose path no longer resolves from the root are not queued.
			if( getRoot().tryGetNeuron( neuron.getPath() ) == null ) {
				return;
			}
			
			if( type == ChangeType.NEURON_CREATED ) {
				outgoing.Add( "" + type + ";" + neuron.getPath() );
			} else if( type == 1 ) {
				outgoing.Add( "" + type + ";" + neuron.getPath() );
			} else if( type == ChangeType.NEURON_TEXT_CHANGED ) {
				outgoing.Add( "" + type + ";" + neuron.getPath() + ";" + Uri.EscapeDataString( neuron.getValue().getText() ) );
			} else if( type == ChangeType.NEURON_NUMBER_CHANGED ) {
				outgoing.Add( "" + type + ";" + neuron.getPath() + ";" + neuron.getValue().getNumber() );
			} else if( type == ChangeType.NEURON_BOOLEAN_CHANGED ) {
				outgoing.Add( "" + type + ";" + neuron.getPath() + ";" + neuron.getValue().getBoolean() );
			} else if( type == ChangeType.NEURON_NEURON_CHANGED ) {
				outgoing.Add( "" + type + ";" + neuron.getPath() + ";" + neuron.getValue().getText() );
			} else {
				// Any other change code raises here and is not sent.
				throw new Exception( "Invalid change" );
			}
		}
		
		private void tick() {
			String message = String.Empty;
			String header = "[thought_change]";
			
			// A dropped connection surfaces as an exception out of the tick message.
			if( !socketStream.isOpen() ) {
				throw new Exception( "Connection died for some reason" );	
			} 
			
			processOutgoing();
			
			// Drains every message waiting now; messages without the header are discarded.
			while( socketStream.hasMessage() ) {
				message = socketStream.getMessage();
				if( message.Length >= header.Length && message.Substring( 0, header.Length ) == header ) {
					processIncoming( message.Substring( header.Length ) );			
				}
			}
		}

		private void processOutgoing() {
			String message = String.Empty;
			String header = "[thought_change]";
			
			// Records a and b become "a#b#", then "[thought_change]a#b" once the last '#' is
			// trimmed. An empty queue still sends an empty string, without the header.
			for( int i = 0; i < outgoing.Count; i++ ) {
				message += outgoing[ i ] + "#";
			}
			outgoing.Clear();
			
			if( message.Length != 0 ) {
				message = header + message.Substring( 0, message.Length - 1);
			}
			socketStream.sendMessage( message );					
		}
		
		public void processIncoming( String incoming ) {
			String[] changes;
			String[] parts;
			List<String> temp = null; 
			
			// Swaps the queue out so onChange ignores the changes applied below. It is restored
			// after the loop.
			temp = outgoing;
			outgoing = null;
		
			// An empty payload gives one empty record, which fails Convert.ToInt32 and is only
			// logged.
			changes = incoming.Split( '#' );
			
			for( int i = 0; i < changes.Length; ++i ) {
				// Each record has its own try, so one bad record is logged and the rest are still
				// applied.
				try {	
					parts = changes[ i ].Split( ';' );			
					if( Convert.ToInt32( parts[ 0 ] ) == ChangeType.NEURON_CREATED ) {
						Console.WriteLine( "Neuron Created: " + parts[ 1 ] );
						// Created records for paths that already exist are skipped, so replaying a
						// whole tree adds only the missing nodes.
						if( getRoot().tryGetNeuron( parts[ 1 ] ) != null ) {
							Console.WriteLine( "Already exists..." );
							continue;
						}
						// /a/b splits at the last '/' into parent path /a and child name b. A path
						// with no '/' is added directly under this neuron.
						int index = parts[ 1 ].LastIndexOf('/');
						if(index != -1) {
							Neuron parent = getRoot().getNeuron(parts[1].Substring(0,index));
							parent.add("<Neuron name=\""+ parts[1].Substring(index+1) + "\" />");
						} else {
							add("<Neuron name=\""+ parts[1] + "\" />");
						}
					} else if( Convert.ToInt32( parts[ 0 ] ) == 1 ) {
						getNeuron( parts[ 1 ] ).kill();
					} else if( Convert.ToInt32( parts[ 0 ] ) == ChangeType.NEURON_TEXT_CHANGED ) {
						// Unescapes the text to undo the URI escaping applied by serialize and
						// onChange.
						getNeuron( parts[ 1 ] ).getValue( true ).setText( Uri.UnescapeDataString( parts[ 2 ] ), true );
					} else if( Convert.ToInt32( parts[ 0 ] ) == ChangeType.NEURON_NUMBER_CHANGED ) {
						getNeuron( parts[ 1 ] ).getValue( true ).setNumber( (float)Convert.ToDouble( parts[ 2 ] ), true );
					} else if( Convert.ToInt32( parts[ 0 ] ) == ChangeType.NEURON_BOOLEAN_CHANGED ) {
						getNeuron( parts[ 1 ] ).getValue( true ).setBoolean( Convert.ToBoolean( parts[ 2 ] ), true );
					} else if( Convert.ToInt32( parts[ 0 ] ) == ChangeType.NEURON_NEURON_CHANGED ) {
						getNeuron( parts[ 1 ] ).getValue( true ).setText( parts[ 2 ], true );
					} else {
						throw new Exception( "Invalid incoming" );
					}
				} catch( Exception e ) {
					Console.WriteLine( "Exception: " + e.Message );
				}
			}
			
			outgoing = temp;
		}
	}
}
