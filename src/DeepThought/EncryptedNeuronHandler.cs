using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using DeepThought;

/// Keeps one value obfuscated in memory (its text XORed with a fresh random key on each write) and gives it
/// back unchanged through the typed safe properties.
public class EncryptedNeuronHandler
{
	private byte[] _key;
	private byte[] _data;

	public EncryptedNeuronHandler(string text)
	{
		Store(text);
	}

	public float safeFloat
	{
		get { return new Value(null, Read()).getNumber(); }
		set { Store(value.ToString("R", CultureInfo.InvariantCulture)); }
	}

	public int safeInt
	{
		get { return (int)new Value(null, Read()).getNumber(); }
		set { Store(value.ToString(CultureInfo.InvariantCulture)); }
	}

	public bool safeBool
	{
		get { return new Value(null, Read()).getBoolean(); }
		set { Store(value ? "true" : "false"); }
	}

	public string safeString
	{
		get { return Read(); }
		set { Store(value); }
	}

	private void Store(string text)
	{
		byte[] plain = Encoding.UTF8.GetBytes(text ?? string.Empty);
		_key = new byte[Math.Max(plain.Length, 1)];
		RandomNumberGenerator.Fill(_key);
		_data = new byte[plain.Length];
		for (int i = 0; i < plain.Length; i++)
		{
			_data[i] = (byte)(plain[i] ^ _key[i]);
		}
	}

	private string Read()
	{
		byte[] plain = new byte[_data.Length];
		for (int i = 0; i < _data.Length; i++)
		{
			plain[i] = (byte)(_data[i] ^ _key[i]);
		}
		return Encoding.UTF8.GetString(plain);
	}
}
