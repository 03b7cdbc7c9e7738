/*
 * Loads three persisted objects on Awake and saves them on request: config, stats and a product
 * cache. They are stored as binary-serialized files under Application.persistentDataPath. A
 * missing or unreadable file is replaced by a fresh default object. The product cache is tied to
 * the stats install ID, so a cache with an empty or different ID is replaced by a new one that
 * takes the stats ID. A serialization binder limits which types a save file may contain.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class SaveData : MonoBehaviour
{
	public static SaveData Singleton;
    public SavedConfig config;
    public SavedStats stats;
    public ProductCache productCache;

    const string FilenameConfig = "config.dat";
    const string FilenameStats = "stats.dat";
    const string FilenameCache = "cache.dat";

    void Awake()
	{
        Singleton = this;

        config = LoadFile(FilenameConfig) as SavedConfig;
        if(config == null)
        {
            config = new SavedConfig();
        }
        stats = LoadFile(FilenameStats) as SavedStats;
        if(stats == null) {
            stats = new SavedStats();
        }

        productCache = LoadFile(FilenameCache) as ProductCache;
        if(productCache == null)
        {
            productCache = new ProductCache();
        }

        // On a first launch both IDs are empty, so the cache is reset here and then given the new
        // install ID generated below.
        if(productCache.ID == string.Empty || productCache.ID != stats.installId)
        {
            Debug.Log("Copied cache detected " + productCache.ID + ", " + stats.installId);
            productCache = new ProductCache();
            if (stats.installId != string.Empty)
            {
                productCache.ID = stats.installId;
            }
            SaveProductCache();
            Debug.Log("New cache ID " + productCache.ID);
        }

        if (stats.installId == string.Empty)
        {
            stats.installId = System.Guid.NewGuid().ToString();
            SaveStats();
            if (productCache != null)
            {
                productCache.ID = stats.installId;
                SaveProductCache();
            }
        }
    }

    /// <summary>
    /// Changes the cache only in memory and keeps the install ID; call SaveProductCache to persist
    /// it.
    /// </summary>
    public void ClearProductCache()
    {
        if(productCache != null)
        {
            productCache = new ProductCache();
            productCache.ID = stats.installId;
        }
    }

    public void SaveConfig()
    {
        SaveFile(FilenameConfig, config);
    }

    public void SaveStats()
    {
        SaveFile(FilenameStats, stats);
    }

    public void SaveProductCache()
    {
        if(productCache != null)
        {
            SaveFile(FilenameCache, productCache);
        }
    }

    /// <summary>
    /// File.Create overwrites any existing file of the same name.
    /// </summary>
    static void SaveFile(string path, object data)
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Path.Combine(Application.persistentDataPath, path));
        bf.Serialize(file, data);
        file.Close();
    }

    /// <summary>
    /// Returns null if the file is missing or if deserialization throws SerializationException,
    /// which includes types rejected by the binder. Callers also get null from their "as" cast when
    /// the stored type differs.
    /// </summary>
    static object LoadFile(string path)
    {
        if (File.Exists(Path.Combine(Application.persistentDataPath, path)))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder();
            FileStream file = File.Open(Path.Combine(Application.persistentDataPath, path), FileMode.Open);
            object data;
            try
            {
                data = bf.Deserialize(file);
            }
            catch (SerializationException)
            {
                data = null;
            }
            file.Close();
            return data;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Matches types by full name only and ignores the assembly name; any type not listed throws
    /// SerializationException, which LoadFile catches.
    /// </summary>
    sealed class SaveDataBinder : SerializationBinder
    {
        static readonly System.Type[] allowedTypes =
        {
            typeof(SavedConfig),
            typeof(SavedStats),
            typeof(ProductCache),
            typeof(ProductCache.Product),
            typeof(ProductCache.Product[]),
            typeof(List<ProductCache.Product>),
            typeof(string[])
        };

        public override System.Type BindToType(string assemblyName, string typeName)
        {
            foreach (System.Type allowed in allowedTypes)
            {
                if (allowed.FullName == typeName)
                {
                    return allowed;
                }
            }
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }
}

[System.Serializable]
public class SavedConfig
{
    public int roleSelection = 0;
    public string[] bannedEvents = new string[0];
    public string[] bannedRoles = new string[0];
    public string[] lastPlayerList = new string[0];
    public int languageSetting = -1;
}

[System.Serializable]
public class SavedStats
{
    public int timesLaunched = 0;
    public int gamesStarted = 0;
    public int gamesPlayed = 0;
    public string installId = string.Empty;
    public bool overviewSeen = false;

    public bool reviewDismissed = false;
    /// <summary>
    /// The starting value used by the review-popup interval check in EditableStartScreen.Init.
    /// </summary>
    public int lastReviewScreenGameCount = -2;

    public bool loopShown = false;
}

[System.Serializable]
public class ProductCache
{
    public string ID = string.Empty;
    public List<Product> cachedProducts = new List<Product>();

    [System.Serializable]
    public struct Product
    {
        public string ID;
        public long time;
    }

    /// <summary>
    /// Updates the timestamp of an existing entry with the same ID or appends a new one, so an ID
    /// added only through this method appears once. Product is a struct, so the indexed assignment
    /// replaces the stored copy.
    /// </summary>
    public void AddProduct(string productID)
    {
        Product newProduct;
        newProduct.ID = productID;
        newProduct.time = System.DateTime.Now.ToBinary();

        for (int i = 0; i < cachedProducts.Count; i++)
        {
           if(cachedProducts[i].ID == productID)
            {
                cachedProducts[i] = newProduct;
                return;
            }
        }
        cachedProducts.Add(newProduct);
    }
}
