/*
 * Holds game tuning data as a Unity ScriptableObject and fills it from an Excel workbook on
 * demand. The serializable classes at the top are shapes for that data: per-level speed pairs,
 * earnings and costs kept as strings, and runtime records with Clone methods. Reading, shown as an
 * inspector button, clears every list and opens the workbook at _excelPath. It loads all sheets
 * into one DataSet and then calls one reader per sheet, and each reader appends to the lists that
 * the properties expose. Sheets are picked by fixed index, so reordering sheets in the workbook
 * changes what each list receives.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using ExcelDataReader;
using Sirenix.OdinInspector;
using Unity.IO.LowLevel.Unsafe;
using UnityEngine;

/// <summary>
/// Serializable washer state; Clone returns a new instance with the same level, speed and full
/// flag, and since these are value fields, edits to the copy leave the source unchanged.
/// </summary>
[Serializable]
public class WasherInfo
{
    [SerializeField]
    private int _level;
    public int Level
    {
        get => _level;
        set => _level = value;
    }

    [SerializeField]
    private double _washSpeed;

    public double WashSpeed
    {
        get => _washSpeed;
        set => _washSpeed = value;
    }

    [SerializeField]
    private bool _isFull;

    public bool IsFull
    {
        get => _isFull;
        set => _isFull = value;
    }

    public WasherInfo Clone()
    {
        return new WasherInfo
        {
            _level = this.Level,
            _washSpeed = this.WashSpeed,
            _isFull = IsFull,
        };
    }
}

/// <summary>
/// Seat state with its unlock price kept as a string; Clone copies all four fields into a new
/// instance.
/// </summary>
[Serializable]
public class WashSeatInfo
{
    [SerializeField]
    private string _unLockPrice;

    public string UnLockPrice
    {
        get => _unLockPrice;
        set => _unLockPrice = value;
    }

    [SerializeField]
    private bool _canUse;

    public bool CanUse
    {
        get => _canUse;
        set => _canUse = value;
    }

    [SerializeField]
    private bool _haveClient;

    public bool HaveClient
    {
        get => _haveClient;
        set => _haveClient = value;
    }

    [SerializeField]
    private bool _isWashing;

    public bool IsWashing
    {
        get => _isWashing;
        set => _isWashing = value;
    }

    public WashSeatInfo Clone()
    {
        return new WashSeatInfo
        {
            _canUse = this.CanUse,
            _unLockPrice = this.UnLockPrice,
            _haveClient = this.HaveClient,
            _isWashing = this.IsWashing
        };
    }
}

/// <summary>
/// Clone copies level, type, state and full flag; all are value fields, so the copy is independent
/// of the source.
/// </summary>
[Serializable]
public class ClientInfo
{
    [SerializeField]
    private int _level;

    [SerializeField]
    private ClientType _clientType;

    public ClientType ClientType
    {
        get => _clientType;
        set => _clientType = value;
    }
    
    [SerializeField]
    private ClientState _clientState;

    public ClientState ClientState
    {
        get => _clientState;
        set => _clientState = value;
    }
    
    public int Level
    {
        get => _level;
        set => _level = value;
    }

    [SerializeField]
    private bool _isFull;
    public bool IsFull
    {
        get => _isFull;
        set => _isFull = value;
    }

    public ClientInfo Clone()
    {
        return new ClientInfo
        {
            _level = this.Level,
            _clientType = this.ClientType,
            _clientState = this.ClientState,
            _isFull = IsFull,
        };
    }
}

[Serializable]
public class AccessoryInfo
{
    [SerializeField]
    private AccessoryType _type;

    public AccessoryType Type
    {
        get => _type;
        set => _type = value;
    }

    [SerializeField]
    private string _price;

    public string Price
    {
        get => _price;
        set => _price = value;
    } 
    
    /// <summary>
    /// Accessories start at level 1 unless serialized data sets another value.
    /// </summary>
    [SerializeField]
    private uint _level = 1;
    
    public uint Level
    {
        get => _level;
        set => _level = value;
    }

    [SerializeField]
    private bool _unLock;

    public bool UnLock
    {
        get => _unLock;
        set => _unLock = value;
    }
}

[Serializable]
public class SuitInfo
{
    [SerializeField]
    private HairdresserSuitType _type;

    public HairdresserSuitType Type
    {
        get => _type;
        set => _type = value;
    }
    
    [SerializeField]
    private string _price;

    public string Price
    {
        get => _price;
        set => _price = value;
    }
    
    [SerializeField]
    private bool _unLock;

    public bool UnLock
    {
        get => _unLock;
        set => _unLock = value;
    }
}

[Serializable]
public class ToolsInfo
{
    [SerializeField]
    private HairdresserToolsType _type;

    public HairdresserToolsType Type
    {
        get => _type;
        set => _type = value;
    }
    
    [SerializeField]
    private string _price;

    public string Price
    {
        get => _price;
        set => _price = value;
    }
    [SerializeField]
    private bool _unLock;

    public bool UnLock
    {
        get => _unLock;
        set => _unLock = value;
    }
}

/// <summary>
/// One level's entry: ReadWashSpeed fills ShowSpeed from table index 6 and PracticalSpeed from
/// table index 7.
/// </summary>
[Serializable]
public class LevelWashSpeed
{
    public float ShowSpeed;//显示速度
    public float PracticalSpeed;//实际速度
}
[Serializable]
public class WashSpeed
{
    public LevelWashSpeed[] levelWashSpeeds;//对应等级洗头速度
}
/// <summary>
/// One level's entry: ReadBarberSpeed fills ShowSpeed from table index 8 and PracticalSpeed from
/// table index 9.
/// </summary>
[Serializable]
public class LevelBarberSpeed
{
    public float ShowSpeed;//几秒钟一个客人
    public float PracticalSpeed;//实际速度
}
[Serializable]
public class BarberSpeed
{
    public LevelBarberSpeed[] levelBarberSpeeds;//对应等级理发速度
}
/// <summary>
/// Only PracticalSpeed exists here, and ReadPublicitySpeed fills it from table index 10.
/// </summary>
[Serializable]
public class LevelPublicitySpeed
{
    public float PracticalSpeed;//宣传速度
}
[Serializable]
public class PublicitySpeed
{
    public LevelPublicitySpeed[] levelPublicitySpeeds;//对应等级宣传速度
}

/// <summary>
/// One data row of table 0. The first three fields hold only the integer part of their cells, while
/// OfflineEarning keeps the cell's full invariant-culture text, decimals included.
/// </summary>
[Serializable]
public class FixedEarn
{
    public string FixedEarning;//每个等级的固定收益（自动运营收益）
    public string LvUpMoney;//升级所需金额
    public string LvUpEarning;//俩次升级的收益
    public string OfflineEarning;//离线收益（每个等级的收益）
}

[Serializable]
public class Earning
{
    public string Earn;
}

/// <summary>
/// One column of table 2. LevelPrice holds only the non-empty cells, in row order.
/// </summary>
[Serializable]
public class HairPrice
{
    public List<Earning> LevelPrice=new List<Earning>();
}


[Serializable]
public class HairStyleCost
    {
        public string Cost;//发型消耗
    }
    [Serializable]
    public class WashSpeedCost
    {
        public string Cost;//洗头速度消耗
    }

    /// <summary>
    /// One column of a cost sheet; MoneyCost[i] holds data row i + 1, integer part only.
    /// </summary>
    [Serializable]
    public class Cost
    {
        public string[] MoneyCost;
    }
    [Serializable]
    public class BarberSpeedCost
    {
        public string Cost;//理发速度消耗
    }
    [Serializable]
    public class PublicitySpeedCost
    {
        public string Cost;//宣传速度消耗
    }

[CreateAssetMenu(fileName = "FixedConfig", menuName = "Tools/FixedConfig")]
public class FixedConfig : ScriptableObject
{
    /// <summary>
    /// Passed straight to File.Open, so a relative path resolves against the process working
    /// directory.
    /// </summary>
    [SerializeField]
    [FilePath]
    private string _excelPath;

    /// <summary>
    /// One WashSpeed per data column of table 6; column c lands at index c - 1.
    /// </summary>
    [SerializeField]
    private List<WashSpeed> _washSpeeds = new List<WashSpeed>();

    public List<WashSpeed> WashSpeeds
    {
        get => _washSpeeds;
        set => _washSpeeds = value;
    }
    
    [SerializeField]
    private List<Cost> _washSpeedsCost = new List<Cost>();
    
    [SerializeField]
    private List<BarberSpeed> _barberSpeeds = new List<BarberSpeed>();
    
    public List<BarberSpeed> BarberSpeeds
    {
        get => _barberSpeeds;
        set => _barberSpeeds = value;
    }
    
    [SerializeField]
    private List<Cost> _barberSpeedsCost = new List<Cost>();
    
    [SerializeField]
    private List<PublicitySpeed> _publicitySpeeds = new List<PublicitySpeed>();
    
    public List<PublicitySpeed> PublicitySpeeds
    {
        get => _publicitySpeeds;
        set => _publicitySpeeds = value;
    }
    
    [SerializeField]
    private List<Cost> _publicitySpeedsCost = new List<Cost>();
    
    /// <summary>
    /// This list has no initializer, yet Reading calls Clear on it, so it depends on Unity's
    /// serializer having created it.
    /// </summary>
    [SerializeField]
    private List<FixedEarn> _fixedEarns;

    public List<FixedEarn> FixedEarns
    {
        get => _fixedEarns;
        set => _fixedEarns = value;
    }
    
    public List<Cost> WashSpeedsCost
    {
        get => _washSpeedsCost;
        set => _washSpeedsCost = value;
    }
    public List<Cost> BarberSpeedsCost
    {
        get => _barberSpeedsCost;
        set => _barberSpeedsCost = value;
    }
    public List<Cost> PublicitySpeedsCost
    {
        get => _publicitySpeedsCost;
        set => _publicitySpeedsCost = value;
    }
    
    [SerializeField]
    private List<Cost> _hairStyleCosts = new List<Cost>();

    public List<Cost> HairStyleCosts
    {
        get => _hairStyleCosts;
        set => _hairStyleCosts = value;
    }
    
    [SerializeField]
    private List<Earning> _offlineEarnings = new List<Earning>();

    public List<Earning> OfflineEarnings
    {
        get => _offlineEarnings;
        set => _offlineEarnings = value;
    }
    
    [SerializeField]
    private List<HairPrice> _hairPrices = new List<HairPrice>();

    public List<HairPrice> HairPrices
    {
        get => _hairPrices;
        set => _hairPrices = value;
    }

    /// <summary>
    /// Clears every list first, so a second click replaces the data instead of appending to it. It
    /// then parses table 0 inline and hands the same DataSet to the per-sheet readers. A missing
    /// file, a bad format or too few sheets surface as exceptions from File.Open, CreateReader or
    /// the Tables indexer.
    /// </summary>
    [Button, LabelText("读取Excel")]
    public void Reading()
    {
        WashSpeeds.Clear();
        BarberSpeeds.Clear();
        PublicitySpeeds.Clear();
        FixedEarns.Clear();
        HairStyleCosts.Clear();
        WashSpeedsCost.Clear();
        BarberSpeedsCost.Clear();
        PublicitySpeedsCost.Clear();

        _washSpeeds.Clear();
        _barberSpeeds.Clear();
        _publicitySpeeds.Clear();
        _offlineEarnings.Clear();
        _hairPrices.Clear();

        // Both using blocks dispose the reader and the stream even when a sheet reader throws.
        using (FileStream stream =
               File.Open(_excelPath, FileMode.Open, FileAccess.Read))
            //使用的前提先去掉excel的密码
        {
            //ExcelDataReader支持两种编码格式Excel excel文件的两种格式.xls和.xlsx
            using (IExcelDataReader excelRead = ExcelReaderFactory.CreateReader(stream))
            {
                //AsDataSet()方法，在excelDataReader的扩展方法中，将excel文件的每个表的数据放到DataSet中
                DataSet ds = excelRead.AsDataSet();
                // Reads exactly data rows 1 through 125 of table 0, giving 125 FixedEarns entries;
                // row 0 is skipped as the header. The sheet needs at least 126 rows, because
                // Rows[r] sits outside the try and would throw there.
                for (int r = 1; r < 126; r++)
                {
                    DataRow dr = ds.Tables[0].Rows[r];

                    //----------------------------------------------------表一：固定收益-------------------------------------------------
                    FixedEarn fixedEarn = new FixedEarn();
                    // Split('.')[0] keeps the integer part without rounding, so a cell reading
                    // 1500.75 becomes "1500". On failure the error is logged and the partly filled
                    // object is still added, which keeps list positions tied to row numbers.
                    try
                    {
                        fixedEarn.FixedEarning = dr[2].ToString().Split('.')[0];
                        Debug.Log("第一张表，" + r + ",2:" + fixedEarn.FixedEarning);
                        fixedEarn.LvUpMoney = dr[3].ToString().Split('.')[0];
                        Debug.Log("第一张表，" + r + ",3:" + fixedEarn.LvUpMoney);
                        fixedEarn.LvUpEarning = dr[4].ToString().Split('.')[0];
                        Debug.Log("第一张表，" + r + ",4:" + fixedEarn.LvUpEarning);
                        fixedEarn.OfflineEarning = Convert.ToString(dr[5], CultureInfo.InvariantCulture);
                        Debug.Log("第一张表，" + r + ",5:" + fixedEarn.OfflineEarning);
                    }
                    catch (Exception e)
                    {
                        Debug.Log(e.Message + "####excel中没有数据或者不存在excel");
                    }

                    FixedEarns.Add(fixedEarn);
                }

                // Each reader picks its sheet by fixed index: 1 for hair style cost, 3 to 5 for
                // speed costs, 6 to 10 for speeds, 11 for offline earnings and 2 for style prices.
                ReadHairTypeCost(ds);
                ReadWashSpeedsCost(ds);
                ReadBarberSpeedsCost(ds);
                ReadPublicitySpeedsCost(ds);
                ReadWashSpeed(ds);
                ReadBarberSpeed(ds);
                ReadPublicitySpeed(ds);
                ReadOfflineEarn(ds);
                ReadStylePrice(ds);
            }
        }
    }

    /// <summary>
    /// Builds one Cost per column, starting at column 1. Columns 1 to 3 get an array sized to all
    /// data rows and later columns get a fixed 29 slots, so a later column may hold data only in
    /// its first 29 data rows. Empty cells are skipped and leave null in their slot, which keeps
    /// MoneyCost indices tied to row numbers.
    /// </summary>
    private void ReadHairTypeCost(DataSet result)
    {
        for (int c = 1; c < result.Tables[1].Columns.Count; c++)
        {
            Cost cost = new Cost();//消耗
            string[] mony;
            if (c <= 3)
            {
                mony = new string[result.Tables[1].Rows.Count - 1];
            }
            else
            {
                mony = new string[29];
            }
            for (int r = 1; r < result.Tables[1].Rows.Count; r++)
            {
                DataRow dr = result.Tables[1].Rows[r];
                
                // A DBNull cell converts to an empty string, which this check treats as no value.
                if ((dr[c].ToString())!="")
                {
                    mony[r - 1] = dr[c].ToString().Split('.')[0];
                    Debug.Log("第二张表，" + r + "," + c + ":" +mony[r - 1]);
                }
            }
            cost.MoneyCost = mony;
            HairStyleCosts.Add(cost);//发型消耗
        }
    }

    /// <summary>
    /// Same one-Cost-per-column layout, read from table 3. Every cell is copied, so blank cells
    /// become empty strings rather than null, and an exception in one cell is logged while its slot
    /// stays null.
    /// </summary>
    private void ReadWashSpeedsCost(DataSet result)
    {
        for (int c = 1; c < result.Tables[3].Columns.Count; c++)
        {
            Cost cost = new Cost();//洗头速度消耗
            string[] mony = new string[result.Tables[3].Rows.Count - 1];
            for (int r = 1; r < result.Tables[3].Rows.Count; r++)
            {
                DataRow dr = result.Tables[3].Rows[r];
                
                try
                {
                    mony[r - 1] = dr[c].ToString().Split('.')[0];
                    Debug.Log("第五张表，" + r +","+c+ ":" + mony[r - 1]);
                }
                catch (Exception e)
                {
                    Debug.Log("第五张表，" + r +","+c);
                    Debug.Log(e.Message + "####excel中没有数据或者不存在excel");
                }
            }
            cost.MoneyCost = mony;
            WashSpeedsCost.Add(cost);//洗头速度消耗
        }
    }

    /// <summary>
    /// Same pattern as ReadWashSpeedsCost, but reads table 4 into BarberSpeedsCost.
    /// </summary>
    private void ReadBarberSpeedsCost(DataSet result)
    {
        for (int c = 1; c < result.Tables[4].Columns.Count; c++)
        {
            Cost cost = new Cost();//理发速度消耗
            string[] mony = new string[result.Tables[4].Rows.Count - 1];
            for (int r = 1; r < result.Tables[4].Rows.Count; r++)
            {
                DataRow dr = result.Tables[4].Rows[r];
                
                try
                {
                    mony[r - 1] = dr[c].ToString().Split('.')[0];
                    
                    Debug.Log("第5张表，" + r +","+c+ ":" + mony[r - 1]);
                }
                catch (Exception e)
                {
                    Debug.Log("第5张表，" + r +","+c);
                    Debug.Log(e.Message + "####excel中没有数据或者不存在excel");
                    
                }
            }
            cost.MoneyCost = mony;
            BarberSpeedsCost.Add(cost);//理发速度消耗
        }
    }
    /// <summary>
    /// Same pattern on table 5 into PublicitySpeedsCost; the first line logs the sheet's column and
    /// row counts at error level.
    /// </summary>
    private void ReadPublicitySpeedsCost(DataSet result)
    {
        Debug.LogError(result.Tables[5].Columns.Count+"####"+ result.Tables[5].Rows.Count);
        for (int c = 1; c < result.Tables[5].Columns.Count; c++)
        {
            Cost cost = new Cost();//宣传速度消耗
            string[] mony = new string[result.Tables[5].Rows.Count - 1];
            for (int r = 1; r < result.Tables[5].Rows.Count; r++)
            {
                DataRow dr = result.Tables[5].Rows[r];
                
                try
                {
                    mony[r - 1] = dr[c].ToString().Split('.')[0];
                    
                    Debug.Log("第6张表，" + r +","+c+ ":" + mony[r - 1]);
                }
                catch (Exception e)
                {
                    Debug.Log("第6张表，" + r +","+c);
                    Debug.Log(e.Message + "####excel中没有数据或者不存在excel");
                    
                }
            }
            cost.MoneyCost = mony;
            PublicitySpeedsCost.Add(cost);//宣传速度消耗
        }
    }
        /// <summary>
        /// Works in two passes. The first builds one WashSpeed per column of table 6, with a
        /// ShowSpeed per data row. The second writes table 7's values into PracticalSpeed of those
        /// same entries by position. Table 7 must not have more columns or rows than table 6, or
        /// _washSpeeds[c - 1] or levelWashSpeeds[r - 1] goes out of range.
        /// </summary>
        private void ReadWashSpeed(DataSet result)
    {
        Debug.LogWarning("读取洗头速度:"+result.Tables[6].Rows.Count + "," + result.Tables[6].Columns.Count);
        for (int c = 1; c < result.Tables[6].Columns.Count; c++)
        {
            WashSpeed washSpeedLevel = new WashSpeed();
            LevelWashSpeed[] washSpeeds = new LevelWashSpeed[result.Tables[6].Rows.Count - 1];
            for (int r = 1; r < result.Tables[6].Rows.Count; r++)
            {
                LevelWashSpeed washSpeed = new LevelWashSpeed();

                // TryParse writes 0 when it fails, so a blank or non-numeric cell gives a speed of
                // 0 and is only logged.
                if (float.TryParse(result.Tables[6].Rows[r][c].ToString(), out washSpeed.ShowSpeed))
                {
                    Debug.Log("第7张表，" + r + "," + c + ":" + washSpeed.ShowSpeed);
                }
                else
                {
                    Debug.Log("####excel中没有数据或者不存在excel,第7张表，" + r + "," + c);
                }

                washSpeeds[r - 1] = washSpeed;
            }

            washSpeedLevel.levelWashSpeeds = washSpeeds;
            _washSpeeds.Add(washSpeedLevel);
        }

        // Column c of table 7 updates _washSpeeds[c - 1], the entry built from column c of table
        // 6.
        for (int c = 1; c < result.Tables[7].Columns.Count; c++)
        {
            for (int r = 1; r < result.Tables[7].Rows.Count; r++)
            {
                if (float.TryParse(result.Tables[7].Rows[r][c].ToString(),
                                   out _washSpeeds[c - 1].levelWashSpeeds[r - 1].PracticalSpeed))
                {
                    Debug.Log("第8张表，" + r + "," + c + ":" + _washSpeeds[c - 1].levelWashSpeeds[r - 1].PracticalSpeed);
                }
                else
                {
                    Debug.Log("第8张表，" + r + "," + c);
                    Debug.Log("####excel中没有数据或者不存在excel");
                }
            }
        }
    }

    /// <summary>
    /// Same two-pass scheme as ReadWashSpeed: table 8 gives ShowSpeed and table 9 fills
    /// PracticalSpeed in place, with the same size rule.
    /// </summary>
    private void ReadBarberSpeed(DataSet result)
    {
        Debug.LogWarning("读取理头速度:"+result.Tables[8].Rows.Count + "," + result.Tables[8].Columns.Count);
        for (int c = 1; c < ( result.Tables[8].Columns.Count ); c++)
        {
            BarberSpeed barberLevel = new BarberSpeed();
            LevelBarberSpeed[] barberSpeeds = new LevelBarberSpeed[result.Tables[8].Rows.Count-1];
            for (int r = 1; r < result.Tables[8].Rows.Count; r++)
            {
                LevelBarberSpeed barberSpeed = new LevelBarberSpeed();

                if (float.TryParse(result.Tables[8].Rows[r][c].ToString(), out barberSpeed.ShowSpeed))
                {
                    Debug.Log("第8张表，" + r + "," + c + ":" + barberSpeed.ShowSpeed);
                }
                else
                {
                    Debug.Log("####excel中没有数据或者不存在excel,第8张表，" + r + "," + c);
                }

                barberSpeeds[r - 1] = barberSpeed;
            }

            barberLevel.levelBarberSpeeds = barberSpeeds;
            _barberSpeeds.Add(barberLevel);
        }

        for (int c = 1; c < result.Tables[9].Columns.Count; c++)
        {
            for (int r = 1; r < result.Tables[9].Rows.Count; r++)
            {
                if (float.TryParse(result.Tables[9].Rows[r][c].ToString(),
                                   out _barberSpeeds[c - 1].levelBarberSpeeds[r - 1].PracticalSpeed))
                {
                    Debug.Log("第9张表，" + r + "," + c + ":" +
                              _barberSpeeds[c - 1].levelBarberSpeeds[r - 1].PracticalSpeed);
                }
                else
                {
                    Debug.Log("第9张表，" + r + "," + c);
                    Debug.Log("####excel中没有数据或者不存在excel");
                }
            }
        }
    }

    /// <summary>
    /// A single pass over table 10; each column becomes one PublicitySpeed, and a cell that won't
    /// parse leaves PracticalSpeed at 0.
    /// </summary>
    private void ReadPublicitySpeed(DataSet result)
    {
        Debug.LogWarning("读取宣传速度:"+result.Tables[10].Rows.Count + "," + result.Tables[10].Columns.Count);
        for (int c = 1; c < result.Tables[10].Columns.Count; c++)
        {
            PublicitySpeed publicityLevel = new PublicitySpeed();
            LevelPublicitySpeed[] publicitySpeeds = new LevelPublicitySpeed[result.Tables[10].Rows.Count - 1];
            for (int r = 1; r < result.Tables[10].Rows.Count; r++)
            {
                LevelPublicitySpeed publicitySpeed = new LevelPublicitySpeed();

                if (float.TryParse(result.Tables[10].Rows[r][c].ToString(), out publicitySpeed.PracticalSpeed))
                {
                    Debug.Log("第10张表，" + r + "," + c + ":" + publicitySpeed.PracticalSpeed);
                }
                else
                {
                    Debug.Log("####excel中没有数据或者不存在excel,第10张表，" + r + "," + c);
                }

                publicitySpeeds[r - 1] = publicitySpeed;
            }

            publicityLevel.levelPublicitySpeeds = publicitySpeeds;
            _publicitySpeeds.Add(publicityLevel);
        }
    }

    /// <summary>
    /// Reads column 1 of table 11, making one Earning per data row. Rows after 25 keep only the
    /// integer part, while rows 1 to 25 keep the cell text as it is, so 0.5 stays "0.5" at row 3
    /// but would become "0" at row 30.
    /// </summary>
    private void ReadOfflineEarn(DataSet result)
    {
        for (int r = 1; r < result.Tables[11].Rows.Count; r++)
        {
            DataRow dr = result.Tables[11].Rows[r];
            Earning earning = new Earning();
            try
            {
                if (r>25)
                {
                    earning.Earn = dr[1].ToString().Split('.')[0];
                }
                else
                {
                    earning.Earn = dr[1].ToString();
                }
                
                Debug.Log("第11张表，" + r + ",1:" + earning.Earn);
            }
            catch (Exception)
            {
                Debug.Log("####excel中没有数据或者不存在excel,第11张表，"+ r +",1");
                // Unlike the other readers, this one rethrows, so one bad row ends Reading before
                // ReadStylePrice, which runs after this reader.
                throw;
            }
            OfflineEarnings.Add(earning);
        }
    }

    /// <summary>
    /// One HairPrice per column of table 2. Empty cells are skipped rather than stored, so an
    /// entry's index equals its row minus one only while no earlier cell in that column is blank.
    /// </summary>
    private void ReadStylePrice(DataSet result)
    {
        for (int c = 1; c < result.Tables[2].Columns.Count; c++)
        {
            HairPrice hairEarning = new HairPrice();
            for (int r = 1; r < result.Tables[2].Rows.Count; r++)
            {
                Earning earning = new Earning();
                
                DataRow dr = result.Tables[2].Rows[r];
                
                if ((dr[c].ToString())!="")
                {
                    earning.Earn = dr[c].ToString().Split('.')[0];
                    hairEarning.LevelPrice.Add(earning);
                }
            }
            
            HairPrices.Add(hairEarning);
        }
    }
}
