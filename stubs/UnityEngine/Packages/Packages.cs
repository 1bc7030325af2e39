// Stand-ins for editor-side packages the scripts name: SerializeReference pickers (AddTypeMenu, SubclassSelector)
// and the namespaces of Feel (MoreMountains.Feedbacks) and MarchingBytes, which the scripts only import.
using System;

[AttributeUsage(AttributeTargets.Class)]
public sealed class AddTypeMenuAttribute : Attribute { public AddTypeMenuAttribute(string menuName) { } }

[AttributeUsage(AttributeTargets.Field)]
public sealed class SubclassSelectorAttribute : Attribute { }

namespace MoreMountains.Feedbacks { internal static class Namespace { } }
namespace MarchingBytes { internal static class Namespace { } }
