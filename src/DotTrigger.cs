using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Damages characters while they stay inside. Each entrant is added to a list, and every frame each
/// listed actor takes dps times the frame time as LAZER damage.
/// </summary>
public class DotTrigger : TriggerBase 
{
    public float dps = 25.0f;

    private List<Character> _characters = new List<Character>();

    protected override void OnTrigger()
    {
        Character p = GetLastCharacter();

        _characters.Add(p);
        Debug.Log("Unit In");
    }

    protected override void Update()
    {
        base.Update();

        _characters.RemoveAll(item => item == null);
        _characters.RemoveAll(item => item._pOwnerActor == null);

        // Example: dps 25 at 50 frames per second deals 0.5 per frame, 25 per second.
        for (int i = 0; i < _characters.Count; ++i)
            _characters[i]._pOwnerActor.TakeDamage(dps * Time.deltaTime, GlobalDefines.DAMAGE_TYPE.LAZER, _characters[i]._pOwnerActor.transform.position, Vector3.forward);
    }

    protected override void OnUnitExit(ref Actor actor)
    {
        _characters.Remove(actor._pCharacter);
        base.OnUnitExit(ref actor);
        Debug.Log("Unit Out");
    }
}
