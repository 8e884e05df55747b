using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Logbook.MAUI.Tests")]
[assembly: InternalsVisibleTo("DynamicProxyGenAssembly2")]
