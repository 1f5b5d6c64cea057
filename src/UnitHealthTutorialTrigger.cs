/*
 * Tutorial trigger, driven by health loss, that moves TutorialSystem to a state at the 75, 50 and
 * 25 percent health marks, each at most once per enable.
 */
using UnityEngine;

public class UnitHealthTutorialTrigger : TriggerBase
{
    public TutorialSystem.STATE at75;
    public TutorialSystem.STATE at50;
    public TutorialSystem.STATE at25;

    private bool _thrown75 = false;
    private bool _thrown25 = false;
    private bool _thrown50 = false;
    private Character _targChar = null;

    private void Awake()
    {
        this._thrown75 = false;
        this._thrown50 = false;
        this._thrown25 = false;
        base._pEnterableTrigger = false;
    }

    private void OnEnable()
    {
        this._thrown75 = false;
        this._thrown50 = false;
        this._thrown25 = false;
        base._pEnterableTrigger = false;
    }

    /// <summary>
    /// Checks the lowest mark first and marks every higher one as done. Example: health falling
    /// from 0.9 straight to 0.2 fires only at25, and a later drop fires nothing. Exactly 0.5 is not
    /// below 0.5, so it fires at75, while exactly 0.25 counts toward at25.
    /// </summary>
    protected override void OnTrigger()
    {
        if(_targChar == null)
        {
            return;
        }

        if (_targChar._pOwnerActor._pHealthNormalised <= 0.25f && !this._thrown25)
        {
            _thrown25 = _thrown50 = _thrown75 = true;
            TutorialSystem.Instance.ChangeState(at25);
        }
        else if (_targChar._pOwnerActor._pHealthNormalised < 0.5f && !_thrown50)
        {
            _thrown50 = _thrown75 = true;
            TutorialSystem.Instance.ChangeState(at50);
        }
        else if (_targChar._pOwnerActor._pHealthNormalised < 0.75f && !this._thrown75)
        {
            _thrown75 = true;
            TutorialSystem.Instance.ChangeState(at75);
        }
    }

    /// <summary>
    /// Stores the character before the gatekeepers run, so OnTrigger reads the current one.
    /// </summary>
    public void TriggerOnHealthLoss(Character targetCharacter)
    {
        this._targChar = targetCharacter;

        if (base.DefaultGatekeeper())
        {
            return;
        }

        if (this.TriggerGatekeeper())
        {
            return;
        }

        base.TriggerImmediately();
    }
}
