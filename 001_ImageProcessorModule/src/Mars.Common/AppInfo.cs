/*
 * Gives the entry assembly's AssemblyProduct name, or an empty string when the assembly or
 * attribute is absent.
 */
using System.Reflection;

namespace Mars.Common
{
    public static class AppInfo
    {
        public static string ProductName
        {
            get
            {
                var product = Assembly.GetEntryAssembly()?.GetCustomAttribute<AssemblyProductAttribute>();
                return product?.Product ?? string.Empty;
            }
        }
    }
}
