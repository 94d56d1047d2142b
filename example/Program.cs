// 示例：代替 Unity 引擎启动游戏。场景 0 是主相机和 Entry，场景 1 是主相机、Main、持有两份关卡配置的
// GameFlowManager 和 PopularityToClient；按命令行给出的游戏秒数走帧，日志写到标准输出。
using System;
using System.Globalization;
using UnityEngine;

EngineHost.Reset();
var seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 12f;

// 编辑器里「读取Excel」按钮做的事：把配置表读进关卡配置的 FixedConfig（编辑器的日志不算游戏日志）
var basic = Resources.Load<LevelSetting>("Config/BasicConfig");
var heigest = Resources.Load<LevelSetting>("Config/HeigestConfig");
Debug.unityLogger.logEnabled = false;
basic.FixedConfig.Reading();
if (heigest.FixedConfig != basic.FixedConfig)
{
    heigest.FixedConfig.Reading();
}
Debug.unityLogger.logEnabled = true;

void MainCamera() => new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";

EngineHost.SetScene(0, () =>
{
    MainCamera();
    new GameObject("Entry").AddComponent<Entry>();
});
EngineHost.SetScene(1, () =>
{
    MainCamera();
    new GameObject("Main").AddComponent<Main>();
    var gameFlow = new GameObject("GameFlowManager").AddComponent<GameFlowManager>();
    gameFlow.BasicLevelSetting = basic;
    gameFlow.HeigestLevelSetting = heigest;
    new GameObject("PopularityToClient").AddComponent<PopularityToClient>();
});

EngineHost.LoadScene(0);
EngineHost.Run(seconds);

var data = GameFlowManager.Instance.Data;
Console.WriteLine($"money {data.Money}, level {data.PlayerLevel + 1}");
