/*
 * Extends the troop brain so the character's hands spin while it has a valid target and no
 * one-shot animation is playing. Each Update runs the base logic first, then UpdateHandSpin
 * switches the special animation layer on or off. The _spinning flag holds that state between
 * frames. It also enables ammo reflection through _pAllowAmmoReflection.
 */
using UnityEngine;

/// Brain for Grevious, extends troop to add his spinning hands anim
public class BrainActorGrevious : BrainActorTroop
{
    /// Amount of time we have to have target for until we can start spinning
    private const float _spinStartDelay = 1.0f;

    /// Name of anim parameter to control hands
    private const string _handBlendParamName = "HandBlend";

    /// Are the hands spinning?
    bool _spinning;

    public BrainActorGrevious(Actor actorOwner)
        : base(actorOwner)
    {
    }

    /// Getter for spinning flag
    public bool _pIsSpinning
    {
        get { return _spinning; }
    }

    public override bool _pAllowAmmoReflection
    {
        get { return _pIsSpinning; }
    }

    public override void Update()
    {
        base.Update();

        UpdateHandSpin();
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
    }

    private void UpdateHandSpin()
    {
        // With no troop or no character animator, the spin state is left unchanged.
        if (_pOurActorTroop == null)
        {
            return;
        }
        
        if (_pOurActorTroop._pCharacter == null)
        {
            return;
        }
        
        var charAnimator = _pOurActorTroop._pCharacter;

        // A playing one-shot blocks the start, so a spin never begins during an attack or similar
        // clip.
        if (!_spinning && _pHasTargetValid && !charAnimator._pAnimIsPlayingOneShot)
        {
            _spinning = true;
            charAnimator.SetAnimationFloat(_handBlendParamName, 0.5f); // half of the blend param as we only have 2 anims
            // Full layer weight shows the spinning hands, and zero weight hides them again.
            charAnimator._pAnimSpecialLayerWeight = 1.0f;
        }
        else if (_spinning)
        {
            // Either a one-shot or losing the target stops the spin, and it can restart on a later
            // Update once both clear.
            if (charAnimator._pAnimIsPlayingOneShot || !_pHasTargetValid)
            {
                _spinning = false;
                // The blend float is not reset, so a restart sets it to 0.5 again.
                charAnimator._pAnimSpecialLayerWeight = 0.0f;
            }
        }
    }

    public override void OnOwnerDeath()
    {
        base.OnOwnerDeath();
    }
} // class BrainActorGrevious
