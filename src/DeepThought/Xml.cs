using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DeepThought
{
	public static class Xml
	{
	    public static void Release() { }
	}
}
