using System.Windows.Controls;

namespace DraveRia
{
    /// <summary>
    /// A row of PairingWindow's list: its image and name side by side, with the kind of entry and
    /// the record behind it (pairing record, belongings record or AP) for the selection handlers.
    /// </summary>
    public class ImgItem : StackPanel
    {
        public ImgItem(Image oImage, string sName, Utility.eDataType eType, object oData)
        {
            Orientation = Orientation.Horizontal;
            ItemName = sName;
            ItemType = eType;
            ItemData = oData;
            Children.Add(oImage);
            Children.Add(new TextBlock() { Text = sName, VerticalAlignment = System.Windows.VerticalAlignment.Center });
        }

        public string ItemName { get; private set; }

        public Utility.eDataType ItemType { get; private set; }

        public object ItemData { get; private set; }
    }
}
