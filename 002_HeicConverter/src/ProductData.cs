/*
 * Constant identity strings: company name, product name and the main executable's file name.
 */
namespace HeicConverter
{
    public static class ProductData
    {
        public const string CompanyName = "Dratedex";
        public const string ProductName = "WALTR HEIC Converter";
        public const string MainExecutableName = "WaltrHeicConverter.exe";
    }
}
