namespace dotNetPOS.Libraries.Controls
{
    /// <summary>
    /// 下拉框项: Key is shown, Value is the item's value and its text.
    /// </summary>
    public class ListItem
    {
        public ListItem(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; private set; }

        public string Value { get; private set; }

        public override string ToString()
        {
            return Value;
        }
    }
}
