// 脚本引用了、但其中的类不在本次提交里的命名空间
namespace Const { }
namespace Client { }
namespace DataLayerSpace { }
namespace Animation { }
namespace Game.Main { }
