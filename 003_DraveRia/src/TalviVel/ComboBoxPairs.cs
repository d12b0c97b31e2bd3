/*
 * Pairs a display string with an arbitrary value object, both settable after construction.
 */
namespace TalviVel
{
    public class ComboBoxPairs
    {
        public string ItemText { get; set; }
        public object ItemValue { get; set; }

        public ComboBoxPairs(string sItemText, object nItemValue)
        {
            ItemText = sItemText;
            ItemValue = nItemValue;
        }
    }
}
