using UnityEngine;
using System;                       //For IDisposable
using System.IO;                    //For FileStream
using System.Text;                  //For Encoding
using System.Security.Cryptography; //For (En/De)cryption

public class JsonSaver : MonoBehaviour {

    playerData p = new playerData(); 
    public const string cryptoKey = "AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA="; //Base64 encoded
    const int keySize = 256; const int ivSize = 16; //Encryption consts

    public static void WriteObjectToStream(Stream outputStream, playerData obj)
    {
        if(object.ReferenceEquals(null, obj)) //Maybe nothing to write?
        {
            return;
        }
        // JsonUtility writes only fields that Unity can serialize.
        byte[] data = Encoding.UTF8.GetBytes(JsonUtility.ToJson(obj)); //Write JSON text
        outputStream.Write(data, 0, data.Length); //Serialize
    }

    public static object ReadObjectFromStream(Stream inputStream)
    {
        StreamReader reader = new StreamReader(inputStream, Encoding.UTF8);
        return JsonUtility.FromJson<playerData>(reader.ReadToEnd()); //Deserialize
    }

    /// <summary>
    /// File layout: 16 random IV bytes in plain form, then the ciphertext. The decryptor reads the
    /// IV back first.
    /// </summary>
    public static CryptoStream CreateEncryptionStream(byte[] key, Stream outputStream)
    {
        byte[] IV = new byte[ivSize];
        using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider()) //Generate IV
        {
            rng.GetNonZeroBytes(IV);
        }
        outputStream.Write(IV, 0, IV.Length); //Write IV to start of file
        Rijndael rijndael = new RijndaelManaged(); //Setup encryption system
        // A KeySize of 256 requires a 32-byte key. The default 128-bit block matches the 16-byte
        // IV.
        rijndael.KeySize = keySize;
        // The caller must dispose the returned stream so the final padded block is written.
        // Disposing it also closes outputStream.
        return new CryptoStream(outputStream, rijndael.CreateEncryptor(key, IV), CryptoStreamMode.Write); //Return it for use
    }

    public static CryptoStream CreateDecryptionStream(byte[] key, Stream inputStream)
    {
        byte[] IV = new byte[ivSize]; //IV is first 16 bytes of file
        // An empty file, or one shorter than the IV, throws before any decryption.
        if (inputStream.Read(IV, 0, IV.Length) != IV.Length) //Read IV
        {
            throw new System.ApplicationException("Failed to read IV from stream.");
        }
        Rijndael rijndael = new RijndaelManaged(); //Setup decryption system
        rijndael.KeySize = keySize;
        return new CryptoStream(inputStream, rijndael.CreateDecryptor(key, IV), CryptoStreamMode.Read); //Return it for use
    }

    // Use this for initialization
    void Start () {
        byte[] key = Convert.FromBase64String(cryptoKey); //Load encryption key
        try
        {//using is same as try{}finally{if(obj is IDisposable)obj.Dispose()} but shorter to write
            // FileMode.Create overwrites the save on every run.
            using (FileStream outputFile = new FileStream(Application.persistentDataPath + "/class.dat", FileMode.Create))
            {
                using (CryptoStream writeStream = CreateEncryptionStream(key, outputFile)) //MUST use same key
                {
                    WriteObjectToStream(writeStream, p); //Encrypt+Serialize
                }
            }
        }
        catch (Exception e)
        { Debug.Log(e.Message); return; }
        playerData loadedClass;
        /// Open the file to be decrypted and put into
        FileStream inputFile = new FileStream(Application.persistentDataPath + "/class.dat", FileMode.Open);
        try
        {
            using (CryptoStream readStream = CreateDecryptionStream(key, inputFile))
            {
                /// Load the file itself into the class
                /// after it has finished being deserealized (byte > class)
                loadedClass = (playerData)ReadObjectFromStream(readStream);
            }
        }
        finally { inputFile.Dispose();} //Close the input file, we already did the decrypt and stuff 
        /// Data will still be there locally
    }




}
