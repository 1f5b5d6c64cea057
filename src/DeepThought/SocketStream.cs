using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DeepThought
{
	public class SocketStream
	{
	    public SocketStream() { }
	    public void connect(string host, int port) { }
	    public void listen(int port) { }
	    public bool isOpen() { return false; }
	    public bool hasClient() { return false; }
	    public SocketStream getClient() { return null; }
	    public bool hasMessage() { return false; }
	    public string getMessage() { return null; }
	    public void sendMessage(string message) { }
	}
}
