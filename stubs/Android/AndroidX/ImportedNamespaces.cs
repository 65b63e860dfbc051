// Stand-in for Mono.Android, AndroidX and Material: namespaces of B1's libraries that the app imports (using) without naming a type in them.
namespace Android.Views.Accessibility { internal partial class NamespacePlaceholder { } }
namespace AndroidX.AppCompat.Content.Res { internal partial class NamespacePlaceholder { } }
namespace AndroidX.AppCompat.Graphics.Drawable { internal partial class NamespacePlaceholder { } }
namespace AndroidX.ConstraintLayout.Widget { internal partial class NamespacePlaceholder { } }
namespace AndroidX.Core.Graphics.Drawable { internal partial class NamespacePlaceholder { } }
namespace AndroidX.Core.Widget { internal partial class NamespacePlaceholder { } }
namespace Com.Google.Android.Material.BottomNavigation { internal partial class NamespacePlaceholder { } }
namespace Com.Google.Android.Material.Tabs { internal partial class NamespacePlaceholder { } }
namespace Google.Android.Material.AppBar { internal partial class NamespacePlaceholder { } }
namespace Google.Android.Material.Button { internal partial class NamespacePlaceholder { } }
namespace Google.Android.Material.FloatingActionButton { internal partial class NamespacePlaceholder { } }
namespace Google.Android.Material.Snackbar { internal partial class NamespacePlaceholder { } }
namespace Google.Android.Material.TextField { internal partial class NamespacePlaceholder { } }
namespace Java.Lang.Reflect { internal partial class NamespacePlaceholder { } }
