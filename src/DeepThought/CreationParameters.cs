using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DeepThought
{
	public class CreationParameters
	{
	    public CreationParameters() { }
	    public object param;
	}
}
