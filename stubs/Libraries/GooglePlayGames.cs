// Stand-in for the Google Play Games plugin's namespaces and the Util namespace: the game imports them and uses
// nothing from them, so each holds one placeholder type (a namespace needs a type to exist).
namespace GooglePlayGames { internal class Placeholder { } }
namespace GooglePlayGames.BasicApi { internal class Placeholder { } }
namespace GooglePlayGames.BasicApi.Multiplayer { internal class Placeholder { } }
namespace Util { internal class Placeholder { } }
