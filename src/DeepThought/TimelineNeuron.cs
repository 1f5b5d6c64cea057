using System;
using System.Collections.Generic;
using UnityEngine;

namespace DeepThought
{
	/// Synapses played over time: each child is a synapse sent at once, or a node whose value is the time in
	/// seconds after start() at which the synapses under it are sent. Later ones go out on the root's ticks.
	public class TimelineNeuron : Neuron
	{
		#region Members
		private bool _playing;
		private float _startTime;
		private List<Neuron> _sent = new List<Neuron>();
		private Relay _relay;
		#endregion

		public TimelineNeuron( Neuron parent, CreationParameters parameters ) : base( parent, parameters )
		{
		}

		/// plays from the start
		public void start()
		{
			_playing = true;
			_startTime = Time.time;
			_sent.Clear();
			play();

			if( _playing && _relay == null && Facades<DeepThoughtRoot>.Instance != null )
			{
				_relay = Extensions.CreateNode( getName() + "_relay", "relay", Facades<DeepThoughtRoot>.Instance.GetTickRelayList(), String.Empty ) as Relay;
				if( _relay != null )
				{
					_relay.SetTarget( this );
				}
			}
		}

		/// stops and rewinds
		public void reset()
		{
			_playing = false;
			_sent.Clear();
		}

		public override void onMessage( Neuron messageItem, Neuron resultItem )
		{
			base.onMessage( messageItem, resultItem );
			if( messageItem.getName() == TICK_STRING && _playing )
			{
				play();
			}
		}

		private void play()
		{
			float elapsed = Time.time - _startTime;
			bool pending = false;
			foreach( Neuron child in this )
			{
				if( _sent.Contains( child ) )
				{
					continue;
				}
				if( child is Synapse )
				{
					( (Synapse)child ).Send();
				}
				else if( child.Number <= elapsed )
				{
					Synapse.sendAll( child );
				}
				else
				{
					pending = true;
					continue;
				}
				_sent.Add( child );
			}
			_playing = pending;
		}
	}
}
