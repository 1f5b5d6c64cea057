using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

namespace BrainsAndBehaviours
{
	public class TargetInfo
	{
	    public float _distToTarget;
	    public Vector3 _dirToTarget;
	    public Vector3 _positionFloor;
	    public Vector3 _positionTarget;
	    public bool _fullyOnScreen;
	    public bool _dummyTarget;
	}
}
