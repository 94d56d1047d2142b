// 示例：代替 Unity 引擎启动游戏。场景 0 是主相机和 Entry，场景 1 见 Scene.One（主相机、Main、持有两份关卡配置的
// GameFlowManager、PopularityToClient，以及引擎从场景和预制体里给出的物体）；按命令行给出的游戏秒数走帧，日志写到标准输出。
using System;
using System.Globalization;
using Example;
using UnityEngine;

// Registers scene 0 and a scene 1 built from the two level settings, loads scene 0, runs frames
// for the given game seconds, then prints money and the player level counted from one.
EngineHost.Reset();
// The invariant culture makes "2.5" parse the same under any locale; with no argument the run
// lasts 12 seconds.
var seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 12f;

var (basic, heigest) = Scene.Settings();
EngineHost.SetScene(0, Scene.Zero);
EngineHost.SetScene(1, () => Scene.One(basic, heigest));

EngineHost.LoadScene(0);
EngineHost.Run(seconds);

var data = GameFlowManager.Instance.Data;
Console.WriteLine($"money {data.Money}, level {data.PlayerLevel + 1}");
