using System.Runtime.CompilerServices;
using System.Text;

namespace bradaRen
{
    internal static class CodePages
    {
        /// <summary>
        /// Code page 1251, which Zip1251 uses for entry names, is not built into .NET; it is
        /// registered once, when the library is loaded.
        /// </summary>
#pragma warning disable CA2255 // a library's own initializer is what registers the code page here
        [ModuleInitializer]
        internal static void Register()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }
#pragma warning restore CA2255
    }
}
