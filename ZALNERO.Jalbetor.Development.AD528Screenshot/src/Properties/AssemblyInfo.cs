using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("AD528Screenshot.Tests")]
