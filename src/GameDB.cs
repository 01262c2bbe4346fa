/*
 * Keeps the game's saved state in a SQLite file, GAME.db, under the persistent data path: coins,
 * owned cars, 50 level flags and settings. Awake opens the file, or on first run creates it with
 * four tables and a default row with Id 0 in three of them, then loads one reader per table.
 * Getters read the reader's current row. Each setter writes an Update keyed on Id and then reloads
 * the reader, so later getters see the new value. Listeners learn of coin and sound changes
 * through the two static events.
 */
using System.Collections.Generic;
using UnityEngine;
using SQLiteDatabase;

public class GameDB : MonoBehaviour
{
    public delegate void OnChangeSoundSetting(int music_sound, bool val);
    public static event OnChangeSoundSetting _OnChangeSoundSetting;

    /// <summary>
    /// Static copy of the Sfx setting, filled in Start and by _SetSFX, so other scripts such as
    /// CarSoundSystem read it without a GameDB reference.
    /// </summary>
    public static bool SFX_EN = false;

    /// <summary>
    /// Static, so it outlives scene loads and marks that a first GameDB already persists.
    /// </summary>
    private static bool created;

    public delegate void OnRefreshCoin(int Coin);
    public static event OnRefreshCoin _OnRefreshCoin;

    private DBReader CoinDBReader, CarDBReader, LevelDBReader, SettingDBReader;

    /// <summary>
    /// Holds SQLiteDB.Instance; Awake sets its location and name before any use.
    /// </summary>
    SQLiteDB db = SQLiteDB.Instance;
    List<string> car_list;

    private void Awake( )
    {
        gameObject.name = "DATABASE";
        Debug.Log("Start DataBase");
        db.DBLocation = Application.persistentDataPath;
        db.DBName = "GAME.db";

        // Exists is false on the first run, when the file must be created, given its tables and
        // filled with default rows before the same reads run.
        if (db.Exists == true)
        {
            // connect do database
            ConnectToDB();

            // read setting
            ReadInit_Setting();

            // reader time
            ReadInit_Level();

            // read coin
            ReadInit_Coin();

            // read car
            ReadInit_Car();
        }
        else
        {
            // create new database >
            db.CreateDatabase(db.DBName, true);

            // connect do database
            ConnectToDB();

            // create default tables
            // create coin db
            CreateCoinTable();
            CreateCarsTable();
            CreateLevelTable();
            CreateSettingTable();
            SetDefaulCointData();
            SetDefaultLevelData();
            SetDefaultSettingData();

            // read setting
            ReadInit_Setting();
            // reader time
            ReadInit_Level();
            // read coin
            ReadInit_Coin();
            // read car
            ReadInit_Car();
        }

        // persist datas between scenes
        if (!created)
        {
            // The first instance survives scene changes. A later copy still runs all the reads
            // above, and so fires _OnRefreshCoin, before it is destroyed.
            DontDestroyOnLoad(this.gameObject);
            created = true;
            Debug.Log("Awake: " + this.gameObject);
        }
        else
        {
            // A copy from a scene loaded again goes, so one GameDB holds the readers.
            Destroy(this.gameObject);
        }
    }

    void OnApplicationQuit( )
    {
        // Dispose runs only on quit, so the connection stays open across scenes.
        db.Dispose();
    }

    #region Errors
    void OnEnable( )
    {
        // listen to errors
        SQLiteEventListener.onError += OnError;
    }

    void OnDisable( )
    {
        // stop listening to errors
        SQLiteEventListener.onError -= OnError;
    }

    private void OnError(string err) 
    {
        Debug.Log(err);
    }
    #endregion

    void ConnectToDB( )
    {
        // connect to database
        db.ConnectToDefaultDatabase(db.DBName, false);
    }
    void Start()
    {
        // get setting
        SFX_EN = _GetSFX();

        // Sound setting codes are 1 for music and 0 for sound effects, as _SetMusic and _SetSFX
        // use them. Start sends only the music value, while SFX_EN, set just above, carries the
        // other one.
        if(_OnChangeSoundSetting!=null)
        {
            _OnChangeSoundSetting(1, _GetMusic());
        }
    }

    #region CreateTables
    bool CreateSettingTable( )
    {
        if (db.Exists == true)
        {
            DBSchema schema = new DBSchema("Setting");

            // create id field
            schema.AddField("Id", SQLiteDB.DB_DataType.tINT, 0, false, true, true);         // primary index
            // Music and Sfx hold the strings True or False, which _GetMusic and _GetSFX compare
            // exactly.
            schema.AddField("Music", SQLiteDB.DB_DataType.tSTRING, 6, false, false, false);
            schema.AddField("Sfx", SQLiteDB.DB_DataType.tSTRING, 6, false, false, false);
            schema.AddField("Control", SQLiteDB.DB_DataType.tINT, 1, false, false, false);
            Debug.Log("Created Setting DB");
            return db.CreateTable(schema);
        }
        else
        {
            Debug.Log("No Create");
        }

        return false;
    }

    bool CreateLevelTable( )
    {
        if (db.Exists == true)
        {
            DBSchema schema = new DBSchema("levels");

            // create id field
            schema.AddField("Id", SQLiteDB.DB_DataType.tINT, 0, false, true, true);         // primary index
            // Fifty columns, Level_1 to Level_50, one flag per level in a single row.
            for (int i = 0; i != 50; i++)
            {
                schema.AddField("Level_" + (i + 1).ToString(), SQLiteDB.DB_DataType.tINT, 0, false, false, false);
            }
            Debug.Log("Created Setting DB");
            return db.CreateTable(schema);
        }

        return false;
    }

    bool CreateCoinTable( )
    {
        if (db.Exists == true)
        {
            // create table
            DBSchema schema = new DBSchema("system_coin");

            // create id field
            schema.AddField("Id", SQLiteDB.DB_DataType.tINT, 0, false, true, true);         // primary index
            // create coin field
            schema.AddField("coin", SQLiteDB.DB_DataType.tINT, 0, false, false, false);
            return db.CreateTable(schema);
        }

        return false;
    }
    bool CreateCarsTable( )
    {
        if (db.Exists == true)
        {
            // create table
            DBSchema schema = new DBSchema("cars");

            // create id field
            schema.AddField("Id", SQLiteDB.DB_DataType.tINT, 0, false, false, false);
            // create car name field
            schema.AddField("carname", SQLiteDB.DB_DataType.tSTRING, 20, false, false, false);
            // Unlike the other tables, cars gets no default row, so the car list starts empty and
            // grows by one row per purchase.
            return db.CreateTable(schema);
        }

        return false;
    }
    #endregion CreateTables

    #region SetDefaultData
    void SetDefaulCointData( )
    {
        // insert
        List<SQLiteDB.DB_DataPair> inserts = new List<SQLiteDB.DB_DataPair>();
        SQLiteDB.DB_DataPair pair;

        pair = new SQLiteDB.DB_DataPair();
        pair.fieldName = "Id";
        pair.value = "0";
        inserts.Add(pair);

        pair.fieldName = "coin";
        // A new save starts with 65000 coins in the row with Id 0, the row _SetCoin updates.
        pair.value = "65000";
        inserts.Add(pair);

        // insert data
        db.Insert("system_coin", inserts);
    }
    void SetDefaultLevelData( )
    {
        // insert
        List<SQLiteDB.DB_DataPair> inserts = new List<SQLiteDB.DB_DataPair>();
        SQLiteDB.DB_DataPair pair;
        pair = new SQLiteDB.DB_DataPair();
        pair.fieldName = "Id";
        pair.value = "0";
        inserts.Add(pair);
        for (int i = 0; i != 50; i++)
        {
            pair.fieldName = "Level_" + (i + 1).ToString();
            // Every level starts at 0, which _GetLevel reads as false.
            pair.value = "0";
            inserts.Add(pair);
        }

        // insert datas
        db.Insert("levels", inserts);
    }
    void SetDefaultSettingData( )
    {
        // insert
        List<SQLiteDB.DB_DataPair> inserts = new List<SQLiteDB.DB_DataPair>();
        SQLiteDB.DB_DataPair pair;

        pair = new SQLiteDB.DB_DataPair();
        pair.fieldName = "Id";
        pair.value = "0";
        inserts.Add(pair);

        pair.fieldName = "Music";
        pair.value = "True";
        inserts.Add(pair);

        pair.fieldName = "Sfx";
        pair.value = "True";
        inserts.Add(pair);

        pair.fieldName = "Control";
        pair.value = "1";
        inserts.Add(pair);

        // insert data
        db.Insert("Setting", inserts);
    }
    #endregion SetDefaultData

    #region ReadData_Init
    void ReadInit_Setting( )
    {
        // reader 
        SettingDBReader = db.GetAllData("Setting");
        // GetAllData then one Read leaves the reader on the first row, which the getters read. The
        // tables are used as single rows, so rereading after each write keeps that row current.
        SettingDBReader.Read();
    }

    void ReadInit_Level( )
    {
        // reader time
        LevelDBReader = db.GetAllData("levels");
        LevelDBReader.Read();
    }

    void ReadInit_Coin( )
    {
        // read coin
        CoinDBReader = db.GetAllData("system_coin");
        CoinDBReader.Read();

        if(_OnRefreshCoin!=null)
        {
            // Fires on every coin reload. _AddCoin and _PurchaseCoin reload twice, inside _SetCoin
            // and after it, so listeners hear the same total twice.
            _OnRefreshCoin(_GetCoin());
        }
    }
    void ReadInit_Car( )
    {
        // The list is rebuilt from every row in cars on each call, so it matches the stored rows.
        car_list = new List<string>();
        car_list.Clear();
        // read car
        CarDBReader = db.GetAllData("cars");
        while (CarDBReader.Read())
        {
            car_list.Add(CarDBReader.GetStringValue("carname"));
        }
    }
    #endregion ReadData_Init

    #region GetCoin_PurchaseCoin

    public int _GetCoin()
    {
        // Reads the cached row, so the value reflects the last ReadInit_Coin rather than a live
        // query.
        return CoinDBReader.GetIntValue("coin");
    }
    public void _AddCoin(int coin)
    {
        int dbcoin = _GetCoin();
        dbcoin += coin;
        _SetCoin(dbcoin);

        ReadInit_Coin();

        
    }
    public void _PurchaseCoin(int coin)
    {
        int dbcoin = _GetCoin();
        Debug.Log(dbcoin + " - " + coin);
        // The result is stored as is: 100 coins minus 300 writes -200.
        dbcoin -= coin;
        _SetCoin(dbcoin);

        ReadInit_Coin();
    }
    public void _SetCoin(int coin)
    {
        // insert
        List<SQLiteDB.DB_DataPair> inserts = new List<SQLiteDB.DB_DataPair>();
        SQLiteDB.DB_DataPair pair;

        pair = new SQLiteDB.DB_DataPair();
        pair.fieldName = "coin";
        pair.value = coin.ToString();
        inserts.Add(pair);

        SQLiteDB.DB_ConditionPair pair_c;
        pair_c = new SQLiteDB.DB_ConditionPair();
        pair_c.fieldName = "Id";
        pair_c.value = "0";
        // Targets the single coin row, Id 0.
        pair_c.condition = SQLiteDB.DB_Condition.cEQUAL;

        // insert data
        db.Update("system_coin", inserts , pair_c);

        ReadInit_Coin();
    }
    #endregion GetCoin_PurchaseCoin

    #region CARS
    public bool _isPurchaseCar(string carname)
    {
        // Exact, case-sensitive match against the names loaded by the last ReadInit_Car.
        for (int i = 0; i != car_list.Count; i++)
        {
            if (car_list[i] == carname)
            {
                return true;
            }
        }

        return false;
    }
    public void _PurchaseCar(string carname)
    {
        ReadInit_Car();
        // insert
        List<SQLiteDB.DB_DataPair> inserts = new List<SQLiteDB.DB_DataPair>();
        SQLiteDB.DB_DataPair pair;

        pair = new SQLiteDB.DB_DataPair();
        pair.fieldName = "Id";
        // The new Id is the number of stored cars: with two cars owned, the next gets Id 2. The
        // same name can be added more than once.
        pair.value = car_list.Count.ToString();
        inserts.Add(pair);

        pair.fieldName = "carname";
        pair.value = carname;
        inserts.Add(pair);

        // insert data
        db.Insert("cars", inserts);

        ReadInit_Car();
    }
    #endregion CARS

    #region LEVELS
    public bool _GetLevel(int no)
    {
        string str = "Level_" + no.ToString();
        // The number maps straight to a column: 3 reads Level_3, so valid numbers are 1 to 50. Any
        // nonzero value counts as set.
        int result = LevelDBReader.GetIntValue(str);

        if (result == 0)
        {
            return false;
        }

        return true;
    }
    public void _SetLevel(int no)
    {
        List<SQLiteDB.DB_DataPair> inserts = new List<SQLiteDB.DB_DataPair>();
        SQLiteDB.DB_DataPair pair;

        pair = new SQLiteDB.DB_DataPair();
        pair.fieldName = "Level_" + no.ToString();
        // Only writes 1; nothing here sets a level back to 0.
        pair.value = 1.ToString();
        inserts.Add(pair);

        SQLiteDB.DB_ConditionPair pair_c;
        pair_c = new SQLiteDB.DB_ConditionPair();
        pair_c.fieldName = "Id";
        pair_c.value = "0";
        pair_c.condition = SQLiteDB.DB_Condition.cEQUAL;

        // insert data
        db.Update("levels", inserts, pair_c);

        ReadInit_Level();
    }
    #endregion LEVELS


    #region CONTROL TYPE
    public int _GetControlType()
    {
        // Returns Control as stored, 1 in a new database.
        return SettingDBReader.GetIntValue("Control");
    }
    public void _SetControlType(int Value)
    {

        // Takes the Id of the current Setting row, 0 in a database created by this class.
        int indx = SettingDBReader.GetIntValue("Id");

        // insert
        List<SQLiteDB.DB_DataPair> inserts = new List<SQLiteDB.DB_DataPair>();
        SQLiteDB.DB_DataPair pair;

        pair = new SQLiteDB.DB_DataPair();
        pair.fieldName = "Control";
        pair.value = Value.ToString();
        inserts.Add(pair);

        SQLiteDB.DB_ConditionPair pair_c;
        pair_c = new SQLiteDB.DB_ConditionPair();
        pair_c.fieldName = "Id";
        pair_c.value = indx.ToString();
        pair_c.condition = SQLiteDB.DB_Condition.cEQUAL;

        // insert data
        db.Update("Setting", inserts, pair_c);

        ReadInit_Setting();
    }
    #endregion CONTROL TYPE

    #region SFX
    public bool _GetSFX()
    {
        // Anything but the exact string True, including False, reads as false.
        string str = SettingDBReader.GetStringValue("Sfx");
        if (str == "True")
        {
            return true;
            
        }
        return false;
    }
    public void _SetSFX(bool val)
    {
        // Memory and listeners update before the database write, with code 0 for sound effects.
        SFX_EN = val;
        if(_OnChangeSoundSetting!=null)
        {
            _OnChangeSoundSetting(0, val);
        }

        int indx = SettingDBReader.GetIntValue("Id");

        string storedValue = "False";
        if (val == true)
        {
            storedValue = "True";
        }

        // insert
        List<SQLiteDB.DB_DataPair> inserts = new List<SQLiteDB.DB_DataPair>();
        SQLiteDB.DB_DataPair pair;

        pair = new SQLiteDB.DB_DataPair();
        pair.fieldName = "Sfx";
        pair.value = storedValue;
        inserts.Add(pair);

        SQLiteDB.DB_ConditionPair pair_c;
        pair_c = new SQLiteDB.DB_ConditionPair();
        pair_c.fieldName = "Id";
        pair_c.value = indx.ToString();
        pair_c.condition = SQLiteDB.DB_Condition.cEQUAL;

        // insert data
        db.Update("Setting", inserts, pair_c);
        // read again
        ReadInit_Setting();

    }
    #endregion SFX

    #region MUSIC

    public bool _GetMusic()
    {
        string str = SettingDBReader.GetStringValue("Music");
        if (str == "True")
        {
            return true;
        }
        return false;
    }
    public void _SetMusic(bool val)
    {
        // Unlike _SetSFX, music has no static copy; listeners get code 1 and the database holds
        // the value.
        if (_OnChangeSoundSetting != null)
        {
            _OnChangeSoundSetting(1, val);
        }
        int indx = SettingDBReader.GetIntValue("Id");

        string storedValue = "False";
        if (val == true)
        {
            storedValue = "True";

        }
        // insert
        List<SQLiteDB.DB_DataPair> inserts = new List<SQLiteDB.DB_DataPair>();
        SQLiteDB.DB_DataPair pair;

        pair = new SQLiteDB.DB_DataPair();
        pair.fieldName = "Music";
        pair.value = storedValue;
        inserts.Add(pair);

        SQLiteDB.DB_ConditionPair pair_c;
        pair_c = new SQLiteDB.DB_ConditionPair();
        pair_c.fieldName = "Id";
        pair_c.value = indx.ToString();
        pair_c.condition = SQLiteDB.DB_Condition.cEQUAL;

        // insert data
        db.Update("Setting", inserts, pair_c);
        // read again
        ReadInit_Setting();
    }

    #endregion Music
}
