using System;
using System.IO;
using System.Security.Cryptography;

using DeepThought;

public class EncryptedNeuron : Neuron
{
	private RijndaelManaged rijndael;
	private byte[] encrypted;
	
	public EncryptedNeuron(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		this.rijndael = new System.Security.Cryptography.RijndaelManaged();
		
		merge("<Neuron><Neuron name=\"data\" value=\"\" /></Neuron>");
		
		this.encrypted = encryptStringToBytes_AES(getNeuron("data").getValue().getText(), rijndael.Key, rijndael.IV);
		getNeuron("data").getValue().setText(String.Empty);
		getNeuron("data").message("<Neuron name=\"setAlive\" alive=\"false\" />");
	}
	
	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);
		
		if(messageItem.getName() == "setData")
		{
			encrypted = encryptStringToBytes_AES(messageItem.getChild("data").getValue().getText(), rijndael.Key, rijndael.IV);
		} else if(messageItem.getName() == "getData")
		{
			resultItem.merge("<Neuron><Neuron name=\"data\" value=\"" + decryptStringFromBytes_AES(encrypted, rijndael.Key, rijndael.IV) + "\" /></Neuron>");
		}
	}
	
	public void setData(String data)
	{
		encrypted = encryptStringToBytes_AES(data, rijndael.Key, rijndael.IV);
	}
	
	public String getData()
	{
		return decryptStringFromBytes_AES(encrypted, rijndael.Key, rijndael.IV);
	}
	
	/* API BASED ON MSDN DOCS: http://msdn.microsoft.com/en-us/library/system.security.cryptography.rijndaelmanaged.aspx */
	private static byte[] encryptStringToBytes_AES(string plainText, byte[] Key, byte[] IV) 
	{
        // First check to see if the parameters are valid or not
        if (plainText == null || plainText.Length <= 0)
            throw new System.ArgumentNullException("plainText");
        if (Key == null || Key.Length <= 0)
            throw new System.ArgumentNullException("Key");
        if (IV == null || IV.Length <= 0)
            throw new System.ArgumentNullException("Key");
        
		// Method vars
		// encrypt variables
		 MemoryStream msEncrypt = null;
         CryptoStream csEncrypt = null;
         StreamWriter swEncrpyt = null;
		// algorithm variables
         RijndaelManaged rijAlg = null;
       

        try{
            // Create a new instance of the RijndaelManaged class
            rijAlg = new RijndaelManaged();
        
            // set rijnman default values
            rijAlg.Key = Key;
            rijAlg.IV = IV;
        
            // Create a fresh encrpyter to seal data inside this method
            ICryptoTransform encryptor = rijAlg.CreateEncryptor(rijAlg.Key, rijAlg.IV);
        
            // set up streams for file handling (input will be our message)
            msEncrypt = new MemoryStream();
            csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);
            swEncrpyt = new StreamWriter(csEncrypt);

            //Write all data to the stream.
            swEncrpyt.Write(plainText);

        }
        finally
        {
            // Clean things up.

            // Close the streams.
             if( swEncrpyt != null )
                swEncrpyt.Close();
             if( csEncrypt != null )
                csEncrypt.Close();
             if( msEncrypt != null )
                msEncrypt.Close();

            // Clear the RijndaelManaged object.
             if( rijAlg != null )
                rijAlg.Clear();
        }

		// cheers encrpyter!
        //Return the encrypted bytes from the memory stream.
        return msEncrypt.ToArray();

    }

    private static string decryptStringFromBytes_AES(byte[] cipherText, byte[] Key, byte[] IV)
    {
        // Check parameters
        if (cipherText == null || cipherText.Length <= 0)
            throw new ArgumentNullException("cipherText");
        if (Key == null || Key.Length <= 0)
            throw new ArgumentNullException("Key");
        if (IV == null || IV.Length <= 0)
            throw new ArgumentNullException("Key");
        
		// Method vars
		// decryption variables
		MemoryStream msDecryption = null;
        CryptoStream csDecryption = null;
        StreamReader srDecryption = null;
        // the string to be sent back from this method
        string plaintext = null;
		//  algorithm variables
        RijndaelManaged rijAlg = null;
        
        try{
            // Create a new instance of the RijndaelManaged class
            rijAlg = new RijndaelManaged();
        
            //Set defaults
            rijAlg.Key = Key;
            rijAlg.IV = IV;
        
           // Create a fresh decryptor to open data inside this method
            ICryptoTransform decryptor = rijAlg.CreateDecryptor(rijAlg.Key, rijAlg.IV);
        
            // set up streams for file handling (input will be our password)
            msDecryption = new MemoryStream(cipherText);
            csDecryption = new CryptoStream(msDecryption, decryptor, CryptoStreamMode.Read);
            srDecryption = new StreamReader(csDecryption);
        
            //Read all data from the stream and rite it to the string to be passed back out
            plaintext = srDecryption.ReadToEnd();
    
        }
        finally
        {
            // Clean up.

            // Close the streams.
            if( srDecryption != null )
                srDecryption.Close();
             if( csDecryption != null )
                csDecryption.Close();
             if( msDecryption != null )
                msDecryption.Close();

            // Clear the RijndaelManaged object.
            if( rijAlg != null )
                rijAlg.Clear();
        }

		// send back the decrypted string
        return plaintext;

    }
	
}
