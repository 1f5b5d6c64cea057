using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public class StatNeuron : Neuron
{
    public StatNeuron(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }
    protected Neuron _type;
    protected virtual void SetValue(float value) { }
    protected virtual void SetValue(int value) { }
    protected virtual void SetValue(bool value) { }
    protected virtual void SetValue(string value) { }
    public virtual float GetSafeFloat() { return 0f; }
    public virtual int GetSafeInt() { return 0; }
    public virtual bool GetSafeBool() { return false; }
    public virtual string GetSafeString() { return null; }
    protected virtual void SetCSVValue(Neuron node) { }
    protected virtual void SetDateTimeValue(DateTime value) { }
}
