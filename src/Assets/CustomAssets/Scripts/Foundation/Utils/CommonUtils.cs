using System.Globalization;

namespace Assets.CustomAssets.Scripts.Foundation.Utils
{
    public static class CommonUtils
    {
        /// <summary>
        /// The number with commas between groups of three digits: 1234567 gives "1,234,567".
        /// </summary>
        public static string Num_CMD(long num)
        {
            return num.ToString("#,0", CultureInfo.InvariantCulture);
        }
    }
}
