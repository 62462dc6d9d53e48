// Stand-in for DataBuilder's data container (DataBuilder): holds the game's data of type T, loaded
// once from the JSON text asset "GameData" (Resources.Load<TextAsset>), with each record of the
// data read back from PlayerPrefs. It sits in the global namespace, as the game's files name it
// with no using at all; the rest of DataBuilder (Record, Context, IContainerData) is in the
// namespace DataBuilder.
using System;
using System.Text.Json;
using DataBuilder;
using UnityEngine;

public static class DataContainer<T> where T : class
{
    /// <summary>
    /// The postfix of the shipped data. Another variant comes from the setting "data.postfix"
    /// (GAME_HOME/settings.txt) and is read from the text asset "GameData" + postfix.
    /// </summary>
    public const string DefaultPostfix = "A";

    const string AssetName = "GameData";

    static T data;
    static string postfix;

    static DataContainer()
    {
        Simulation.Cleared += Forget;
    }

    /// <summary>
    /// The loaded data; the first use loads it, and a cleared world makes the next use load it
    /// again (with the records of the new GAME_HOME).
    /// </summary>
    public static T Data
    {
        get
        {
            if (data == null)
                Load();
            return data;
        }
    }

    /// <summary>
    /// The postfix of the data variant in use: "A" for the shipped data.
    /// </summary>
    public static string GetPostfix()
    {
        if (data == null)
            Load();
        return postfix;
    }

    static void Load()
    {
        string wanted = Simulation.Setting("data.postfix");
        if (string.IsNullOrEmpty(wanted))
            wanted = DefaultPostfix;

        TextAsset asset = Resources.Load<TextAsset>(AssetPath(wanted));
        if (asset == null && wanted != DefaultPostfix)
        {
            Debug.LogError("DataContainer: no data variant \"" + wanted + "\" (" + AssetPath(wanted) + "); the shipped data is used.");
            wanted = DefaultPostfix;
            asset = Resources.Load<TextAsset>(AssetPath(wanted));
        }
        if (asset == null)
        {
            Debug.LogError("DataContainer: the text asset \"" + AssetName + "\" is missing from Resources.");
            throw new InvalidOperationException("DataContainer<" + typeof(T).Name + ">: the text asset \"" + AssetName + "\" is missing from Resources.");
        }

        T loaded;
        try
        {
            loaded = JsonSerializer.Deserialize<T>(asset.text, DataJson.Options);
        }
        catch (JsonException e)
        {
            Debug.LogError("DataContainer: " + asset.name + " is not valid data: " + e.Message);
            throw;
        }
        if (loaded == null)
            throw new InvalidOperationException("DataContainer<" + typeof(T).Name + ">: " + asset.name + " holds no data.");

        data = loaded;
        postfix = wanted;

        IContainerData hooked = loaded as IContainerData;
        if (hooked != null)
            hooked.OnContainerLoaded();

        Debug.Log("DataContainer: loaded " + typeof(T).Name + " from " + asset.name + " (postfix " + postfix + ")");
    }

    static string AssetPath(string variant)
    {
        return variant == DefaultPostfix ? AssetName : AssetName + variant;
    }

    static void Forget()
    {
        data = null;
        postfix = null;
    }
}
