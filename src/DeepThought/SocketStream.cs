using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace DeepThought
{
	/// A polled TCP stream, or a listener on every address of this machine that hands out client streams. Nothing
	/// blocks: connect returns at once and what is sent before the connection is made goes out once it is.
	/// Framing, the same at both ends: each message is UTF-8 text followed by one zero byte.
	public class SocketStream
	{
		const byte _cTerminator = 0;

		#region Members
		private TcpListener _listener;
		private Socket _socket;
		private Task _connecting;
		private bool _closed;
		private byte[] _buffer = new byte[ 8192 ];
		private List<byte> _received = new List<byte>();
		private List<byte> _outgoing = new List<byte>();
		private Queue<string> _messages = new Queue<string>();
		#endregion

		public SocketStream()
		{
		}

		private SocketStream( Socket socket )
		{
			_socket = socket;
			_socket.Blocking = false;
		}

		/// starts connecting to host:port
		public void connect( string host, int port )
		{
			_socket = new Socket( SocketType.Stream, ProtocolType.Tcp );
			_connecting = _socket.ConnectAsync( host, port );
		}

		/// listens for clients on the port, on every address of this machine (throws when the port is taken)
		public void listen( int port )
		{
			TcpListener listener = new TcpListener( IPAddress.Any, port );
			listener.Start();
			_listener = listener;
		}

		/// a listener that listens, or a stream that is connecting or connected
		public bool isOpen()
		{
			if( _listener != null )
			{
				return true;
			}
			pump();
			return _socket != null && !_closed;
		}

		public bool hasClient()
		{
			return _listener != null && _listener.Pending();
		}

		/// the next waiting client, as a stream
		public SocketStream getClient()
		{
			return new SocketStream( _listener.AcceptSocket() );
		}

		public bool hasMessage()
		{
			pump();
			return _messages.Count > 0;
		}

		/// the next whole message received, null when there is none
		public string getMessage()
		{
			pump();
			return _messages.Count > 0 ? _messages.Dequeue() : null;
		}

		public void sendMessage( string message )
		{
			if( _socket == null || _closed )
			{
				return;
			}
			_outgoing.AddRange( Encoding.UTF8.GetBytes( message ?? String.Empty ) );
			_outgoing.Add( _cTerminator );
			pump();
		}

		/// finishes a connect, reads what has arrived, sends what is waiting, and notices a closed connection
		private void pump()
		{
			if( _socket == null || _closed )
			{
				return;
			}
			if( _connecting != null )
			{
				if( !_connecting.IsCompleted )
				{
					return;
				}
				if( _connecting.IsFaulted || _connecting.IsCanceled )
				{
					close();
					return;
				}
				_connecting = null;
				_socket.Blocking = false;
			}

			try
			{
				while( _socket.Available > 0 )
				{
					int count = _socket.Receive( _buffer );
					for( int i = 0; i < count; i++ )
					{
						if( _buffer[ i ] == _cTerminator )
						{
							_messages.Enqueue( Encoding.UTF8.GetString( _received.ToArray() ) );
							_received.Clear();
						}
						else
						{
							_received.Add( _buffer[ i ] );
						}
					}
				}

				if( _outgoing.Count > 0 )
				{
					SocketError error;
					byte[] data = _outgoing.ToArray();
					int sent = _socket.Send( data, 0, data.Length, SocketFlags.None, out error );
					if( error != SocketError.Success && error != SocketError.WouldBlock )
					{
						close();
						return;
					}
					_outgoing.RemoveRange( 0, Math.Max( sent, 0 ) );
				}

				// readable with nothing to read: the other end has closed
				if( _socket.Poll( 0, SelectMode.SelectRead ) && _socket.Available == 0 )
				{
					close();
				}
			}
			catch( SocketException )
			{
				close();
			}
		}

		private void close()
		{
			_closed = true;
			_socket.Close();
		}
	}
}
