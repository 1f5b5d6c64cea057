using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BrainsAndBehaviours;
using DeepThought;

public class VCSBehaveBase : BehaveBase
{
    protected BrainsAndBehaviours.VcsInfo _pVcsInfo { get { return null; } }
    protected PathNode _pPathNode { get { return null; } }
}
