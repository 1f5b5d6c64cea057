// Stand-in for the Unity 4 engine, not Unity: NavMeshAgent moving straight toward its destination (there is no navmesh).
namespace UnityEngine
{
	public enum NavMeshPathStatus { PathComplete = 0, PathInvalid = 2 }

	public sealed partial class NavMeshAgent : Behaviour
	{
		Vector3 _destination, _velocity;
		bool _hasPath, _hasDestination, _stopped;
		float _speed = 3.5f, _angularSpeed = 120f, _acceleration = 8f, _radius = 0.5f;

		public NavMeshAgent() { updatePosition = true; updateRotation = true; }

		public Vector3 destination { get { return _hasDestination ? _destination : transform.position; } set { SetDestination(value); } }
		public float stoppingDistance { get; set; }
		public Vector3 velocity { get { return _velocity; } set { _velocity = value; } }
		public Vector3 desiredVelocity
		{
			get
			{
				Vector3 to = _destination - transform.position;
				return !_hasPath || _stopped || to.magnitude < stoppingDistance ? Vector3.zero : to.normalized * _speed;
			}
		}
		public bool hasPath { get { return _hasPath; } }
		public bool pathPending { get { return false; } }
		/// <summary>
		/// Always PathComplete, even for a target nothing could reach, where Unity can also report
		/// a partial or invalid path.
		/// </summary>
		public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
		public bool isStopped { get { return _stopped; } set { _stopped = value; if (value) _velocity = Vector3.zero; } }
		public float speed { get { return _speed; } set { _speed = value; } }
		public float angularSpeed { get { return _angularSpeed; } set { _angularSpeed = value; } }
		public float acceleration { get { return _acceleration; } set { _acceleration = value; } }
		public bool updatePosition { get; set; }
		public bool updateRotation { get; set; }
		public float radius { get { return _radius; } set { _radius = value; } }

		/// A straight path, found at once; a new destination also ends a Stop.
		public bool SetDestination(Vector3 target)
		{
			_destination = target;
			_hasPath = _hasDestination = true;
			_stopped = false;
			return true;
		}
		public void ResetPath()
		{
			_hasPath = _hasDestination = false;
			_velocity = Vector3.zero;
		}
		public void Stop() { isStopped = true; }

		/// One frame of movement: toward the destination at speed, halting once inside the stopping distance; the path ends on arrival.
		internal void Step()
		{
			float dt = Time.deltaTime;
			if (!_hasPath || _stopped || dt <= 0f)
			{
				_velocity = Vector3.zero;
				return;
			}
			Transform t = transform;
			Vector3 to = _destination - t.position;
			float dist = to.magnitude;
			if (dist < 1e-4f)
			{
				_velocity = Vector3.zero;
				_hasPath = false;
				return;
			}
			float move = Mathf.Min(_speed * dt, dist);
			if (dist < stoppingDistance)
			{
				_velocity = Vector3.zero;
				return;
			}
			Vector3 dir = to / dist;
			_velocity = dir * (move / dt);
			if (updatePosition) t.position += dir * move;
			Vector3 flat = new Vector3(dir.x, 0f, dir.z);
			if (updateRotation && flat.sqrMagnitude > 1e-8f) t.rotation = Quaternion.RotateTowards(t.rotation, Quaternion.LookRotation(flat), _angularSpeed * dt);
			if (move >= dist - 1e-4f) _hasPath = false;
		}

		internal static void StepAll()
		{
			foreach (NavMeshAgent a in World.SceneComponents<NavMeshAgent>())
			{
				if (a._enabled && !a._destroyed && a._gameObject.activeInHierarchy) a.Step();
			}
		}
	}
}
