using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("Контуры")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCulture("")]
[assembly: ComVisible(false)]
[assembly: CompilationRelaxations(8)]
[assembly: AssemblyVersion("1.0.3907.38928")]
[assembly: AssemblyCopyright("Copyright ©  2012 PrivaVex")]
[assembly: AssemblyCompany("www.contours.example")]
[assembly: AssemblyDefaultAlias("obdevel")]
[assembly: AssemblyInformationalVersion("1.0.0.0")]
[assembly: AssemblyProduct("")]
[assembly: NeutralResourcesLanguage("ru-RU")]
