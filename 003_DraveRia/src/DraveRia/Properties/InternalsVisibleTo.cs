using System.Runtime.CompilerServices;

// The tests reach DongleControl, which the program keeps internal.
[assembly: InternalsVisibleTo("DraveRia.Tests")]
