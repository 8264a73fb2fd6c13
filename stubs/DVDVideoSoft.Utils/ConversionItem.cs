// Stand-in for DVDVideoSoft.Utils.ConversionItem: a file to convert, its output path and tags.
namespace DVDVideoSoft.Utils
{
    public class ConversionItem
    {
        public ConversionItem(string inFilePath, string outFilePath, TagsInfo info, object preset, TagsFormStateData stateData)
        {
            OutFilePath = outFilePath;
            Info = info;
            Preset = preset;
            StateData = stateData;
        }

        public string OutFilePath { get; set; }
        public TagsInfo Info { get; set; }
        public object Preset { get; set; }
        public TagsFormStateData StateData { get; set; }
    }
}
