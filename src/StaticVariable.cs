/*
 * Process-wide message box title and the web service Main sets up.
 */
namespace ZENLEREX.Win.Common
{
    public class StaticVariable
    {
        public static string MessageBoxTitle = "提示";
        public static ZENLEREXWebService sZENLEREXWebService;
    }
}
