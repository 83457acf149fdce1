using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCopyright("Иван Иванов (в рус. изменение) Copyright © 2012-2013. All rights reserved.")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: AssemblyDelaySign(false)]
[assembly: AssemblyDescription("Вырезать цвет - http://plugins.example - v2.0")]
[assembly: AssemblyKeyName("")]
[assembly: AssemblyProduct("Вырезать цвет")]
[assembly: AssemblyTitle("Вырезать цвет")]
[assembly: AssemblyVersion("1.0.3806.30319")]
