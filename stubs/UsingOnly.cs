// Stand-in for HOTween (Holoville.HOTween), Google Play Games (GooglePlayGames), Vectrosity and an `Effect` package:
// src/ names these namespaces only in `using` lines and uses nothing from them.
// One empty internal type per namespace is the least that makes each `using` compile.
namespace Holoville.HOTween { internal static class UsingOnlyMarker { } }
namespace GooglePlayGames { internal static class UsingOnlyMarker { } }
namespace Vectrosity { internal static class UsingOnlyMarker { } }
namespace Effect { internal static class UsingOnlyMarker { } }
