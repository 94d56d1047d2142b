/// <summary>
/// 顾客种类，数值即预制体 Clients/Client{n} 的编号
/// </summary>
public enum ClientType
{
    Default, //大富翁
    One,
    Two,
    Three,
    Four,
    NoTalk,
}

/// <summary>
/// 顾客状态
/// </summary>
public enum ClientState
{
    Default,
    QueueUp,
    MoveToLineHead,
    FindWaitSeat,
    MoveToWait,
    Wait,
    Order,
    Talk,
    FindWashSeat,
    MoveToWash,
    Washing,
    FindBarberSeat,
    MoveToBarber,
    Barber,
    MoveToPay,
    Pay,
    MoveToOut,
}

/// <summary>
/// 发型，数值即配置表中的列序号：1号店 One~Three，2号店 Four~Seven，3号店 Eight~Twelve
/// </summary>
public enum HairType
{
    One,
    Two,
    Three,
    Four,
    Five,
    Six,
    Seven,
    Eight,
    Nine,
    Ten,
    Eleven,
    Twelve,
    RichMan,
}

/// <summary>
/// 理发师造型，数值即预制体 Hairdresser/Hairdresser{n} 的编号
/// </summary>
public enum HairdresserType
{
}

/// <summary>
/// 饰品种类
/// </summary>
public enum AccessoryType
{
}

/// <summary>
/// 理发师服装种类
/// </summary>
public enum HairdresserSuitType
{
}

/// <summary>
/// 理发师工具种类
/// </summary>
public enum HairdresserToolsType
{
}

/// <summary>
/// 教学步骤
/// </summary>
public enum TeachType
{
    Default,
    GameStart,
    Order,
    PublicitySpeedUp,
    HairstyleUp,
    BarberSpeedUp,
    UnlockSeat,
}
