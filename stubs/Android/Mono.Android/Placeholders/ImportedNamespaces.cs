// Stand-in for Mono.Android and Google samples: namespaces the app imports (using) without naming a type in them.
namespace Android.Bluetooth.LE { internal partial class NamespacePlaceholder { } }
namespace Android.Graphics.Drawables.Shapes { internal partial class NamespacePlaceholder { } }
namespace Android.Hardware { internal partial class NamespacePlaceholder { } }
namespace Android.Provider { internal partial class NamespacePlaceholder { } }
namespace Android.Speech { internal partial class NamespacePlaceholder { } }
namespace Android.Text.Style { internal partial class NamespacePlaceholder { } }
namespace Com.Google.Samples.Quickstart.SignInWithGoogle { internal partial class NamespacePlaceholder { } }
