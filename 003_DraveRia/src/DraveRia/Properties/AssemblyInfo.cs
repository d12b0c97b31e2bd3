using DraveRia;

// The text that the panel's "show version" shortcut (PanelForm.scShowVersion) displays.
[assembly: ExtraVersionInformation("DraveRia client, internal build")]
