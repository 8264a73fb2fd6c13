// Stand-in for DVDVideoSoft.Utils.ComboBoxItem<T>: an entry of a combo box, a value shown under a text.
namespace DVDVideoSoft.Utils
{
    public class ComboBoxItem<T>
    {
        private readonly string text;

        public ComboBoxItem(T value, string text)
        {
            Value = value;
            this.text = text;
        }

        public T Value { get; set; }

        public override string ToString()
        {
            return text;
        }
    }
}
