// Stand-in: namespaces of the host's API that parts import while using nothing of them yet.
namespace PaintDotNet.Rendering { internal static class NamespaceMarker { } }
namespace PaintDotNet.SystemLayer { internal static class NamespaceMarker { } }
namespace PaintDotNet.Threading { internal static class NamespaceMarker { } }
namespace PaintDotNet.Imaging { internal static class NamespaceMarker { } }
namespace PaintDotNet.Data { internal static class NamespaceMarker { } }
namespace PaintDotNet.Controls { internal static class NamespaceMarker { } }
namespace PaintDotNet.Drawing { internal static class NamespaceMarker { } }
namespace PaintDotNet.Actions { internal static class NamespaceMarker { } }
namespace PaintDotNet.Collections { internal static class NamespaceMarker { } }
namespace PaintDotNet.HistoryFootprints { internal static class NamespaceMarker { } }
namespace PaintDotNet.Editing { internal static class NamespaceMarker { } }
namespace PaintDotNet.HistoryFunctions { internal static class NamespaceMarker { } }
namespace PaintDotNet.Settings { internal static class NamespaceMarker { } }
namespace PaintDotNet.Globalization { internal static class NamespaceMarker { } }
namespace PaintDotNet.ComponentModel { internal static class NamespaceMarker { } }
namespace PaintDotNet.Base { internal static class NamespaceMarker { } }
