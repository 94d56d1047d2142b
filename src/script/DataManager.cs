/*
 * Loads and stores the single GameData save as JSON under the PlayerPrefs key "GameData", creating
 * a default save when none exists. SaveData snapshots the full runtime state from the DataLayer of
 * GameFlowManager before writing, SaveStaticData only the scalar progress, and both rewrite the
 * whole object.
 */
using LitJson;
using UnityEngine;
using Utilities;

public class DataManager : MonoSingleton<DataManager>
{
    private GameData _data;

    public GameData Data
    {
        get => _data;
        set => _data = value;
    }

    public void ReadData()
    {
        if (PlayerPrefs.HasKey("GameData"))
        {
            _data = JsonMapper.ToObject<GameData>(PlayerPrefs.GetString("GameData"));
        }
        else
        {
            _data = new GameData();
        }
    }

    /// <summary>
    /// Builds a DataLayer from the stored save without touching _data; returns null when nothing
    /// has been saved yet.
    /// </summary>
    public DataLayer ReadPassData()
    {
        if (PlayerPrefs.HasKey("GameData"))
        {
            DataLayer layer = new DataLayer();
            var data = JsonMapper.ToObject<GameData>(PlayerPrefs.GetString("GameData"));
            // Seat states are only applied if the new DataLayer already holds at least as many
            // seats as the save, because GetData skips each seat list otherwise.
            data.GetData(layer);
            return layer;
        }

        return null;
    }

    public void SaveData()
    {
        Debug.Log("=====> BarberSeat SaveData 0");
        Data.WriteData(MonoSingleton<GameFlowManager>.Instance.Data);
        Debug.Log("=====> BarberSeat SaveData 1");
        PlayerPrefs.SetString("GameData", JsonMapper.ToJson(Data));
        Debug.Log("=====> BarberSeat SaveData 2");
    }

    public void SaveStaticData()
    {
        Data.WriteStaticData(MonoSingleton<GameFlowManager>.Instance.Data);
        // The whole object is serialised, so seat lists and speeds are written as they currently
        // stand in Data, not refreshed from the runtime state.
        PlayerPrefs.SetString("GameData", JsonMapper.ToJson(Data));
    }
}
