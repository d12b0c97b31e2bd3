using System.Runtime.CompilerServices;
using DraveRia;

// The text that the panel's "show version" shortcut (PanelForm.scShowVersion) displays.
[assembly: ExtraVersionInformation("DraveRia client, internal build")]
// The tests reach DongleControl, which the program keeps internal.
[assembly: InternalsVisibleTo("DraveRia.Tests")]
