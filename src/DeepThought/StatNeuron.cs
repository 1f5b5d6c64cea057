using System;
using System.Globalization;
using DeepThought;

/// A statistic (factory name "stat"): besides its tree value it keeps a safe copy, typed by its "type" child
/// ("bool", "number", "text", "csv" or "datetime"; taken from the value when absent), read with GetSafe*.
/// Each change of its value is copied into the safe copy through the SetValue family, which subclasses
/// override to keep the copy elsewhere (EncryptedStatNeuron).
public class StatNeuron : Neuron
{
	protected Neuron _type;
	private Value _safe = new Value(null, string.Empty);

	public StatNeuron(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Value value = getValue(true);
		_type = tryGetChild("type");
		if (_type == null)
		{
			string type = value.getType() == "Boolean" ? "bool" : value.getType() == "Number" ? "number" : "text";
			_type = Extensions.CreateNode("type", "node", null, type);
		}
		_safe.copyWithType(value);
	}

	public override void onChange(int type, Neuron neuron)
	{
		base.onChange(type, neuron);
		if (neuron != this || _type == null || type == ChangeType.NEURON_CREATED || type == ChangeType.NEURON_TYPE_CHANGED || type == 1)
		{
			return;
		}

		DateTime date;
		switch (_type.Text)
		{
			case "bool":
				SetValue(Boolean);
				break;
			case "number":
				SetValue(Number);
				break;
			case "csv":
				SetCSVValue(this);
				break;
			case "datetime":
				if (DateTime.TryParse(Text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out date))
				{
					SetDateTimeValue(date);
				}
				break;
			default:
				SetValue(Text);
				break;
		}
	}

	protected virtual void SetValue(float value)
	{
		_safe.setNumber(value);
	}

	protected virtual void SetValue(int value)
	{
		_safe.setNumber(value);
	}

	protected virtual void SetValue(bool value)
	{
		_safe.setBoolean(value);
	}

	protected virtual void SetValue(string value)
	{
		_safe.setText(value);
	}

	public virtual float GetSafeFloat()
	{
		return _safe.getNumber();
	}

	public virtual int GetSafeInt()
	{
		return (int)_safe.getNumber();
	}

	public virtual bool GetSafeBool()
	{
		return _safe.getBoolean();
	}

	public virtual string GetSafeString()
	{
		return _safe.getText();
	}

	protected virtual void SetCSVValue(Neuron node)
	{
		SetValue(node.Text);
	}

	protected virtual void SetDateTimeValue(DateTime value)
	{
		SetValue(value.ToString("o", CultureInfo.InvariantCulture));
	}
}
