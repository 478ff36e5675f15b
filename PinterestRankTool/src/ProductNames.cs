namespace PinterestRankTool
{
    public static class ProductNames
    {
        public const string SettingFileName = "PinterestRankTool.json";
    }
}
