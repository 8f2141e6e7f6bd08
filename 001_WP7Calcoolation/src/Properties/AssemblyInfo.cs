using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("WP7Calcoolation")]
[assembly: AssemblyProduct("WP7Calcoolation")]
[assembly: ComVisible(false)]
[assembly: Guid("06555c15-f3c4-4c72-938b-0f07d231b958")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
