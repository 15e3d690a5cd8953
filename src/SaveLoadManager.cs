using UnityEngine;
using System;
using System.IO;
using System.Security.Cryptography;

/// <summary>
/// Writes playerData.instance to an encrypted file under Application.persistentDataPath and reads
/// it back, through JsonSaver's streams and key. With no file the new playerData stays (a new
/// game). Once the managers are awake, CallLoadingFunction rebuilds the saved items on screen and
/// grants the offline bonus.
/// </summary>
public class SaveLoadManager : MonoBehaviour
{
    public static SaveLoadManager instance = null;
    private const string SaveFileName = "save.dat";

    public void AwakeMe()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    /// <summary>
    /// The playerData dictionaries of items are kept up to date as items come and go, so the
    /// whole object is written as it is.
    /// </summary>
    public void Save()
    {
        byte[] key = Convert.FromBase64String(JsonSaver.cryptoKey);
        try
        {
            // FileMode.Create overwrites the previous save.
            using (FileStream OutputFile = new FileStream(Path.Combine(Application.persistentDataPath, SaveFileName), FileMode.Create))
            {
                using (CryptoStream WriteStream = JsonSaver.CreateEncryptionStream(key, OutputFile))
                {
                    JsonSaver.WriteObjectToStream(WriteStream, playerData.instance);
                }
            }
        }
        catch (Exception e)
        { Debug.Log(e.Message); }
    }

    public void Load()
    {
        string SavePath = Path.Combine(Application.persistentDataPath, SaveFileName);
        if (!File.Exists(SavePath))
        {
            return;
        }

        byte[] key = Convert.FromBase64String(JsonSaver.cryptoKey);
        using (FileStream InputFile = new FileStream(SavePath, FileMode.Open))
        {
            using (CryptoStream ReadStream = JsonSaver.CreateDecryptionStream(key, InputFile))
            {
                playerData.instance = (playerData)JsonSaver.ReadObjectFromStream(ReadStream);
            }
        }
    }

    /// <summary>
    /// Rebuilds the main inventory, the potions, the equipped relics and the merchant from the
    /// save, then grants the offline bonus for the time since the game was closed.
    /// </summary>
    public void CallLoadingFunction()
    {
        InventoryManager AccIM = GameObject.Find("InventoryManager").GetComponent<InventoryManager>();
        AccIM.LoadItemsToMainInventory();
        AccIM.LoadCardsToCardsInventory();
        AccIM.LoadRelicsToRelicsInventory();
        GameObject.Find("ShopManager").GetComponent<ShopManager>().LoadItemsToShopInventory();

        ManagerOfTheGame.instance.GivePlayerIdleBonuses(ManagerOfTheGame.instance.GetTimePassedWhileOffline());
    }
}
