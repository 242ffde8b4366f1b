/*
 * Lists available printer devices and prints text in a given font on one.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Blue.Services
{
    public interface IPrintService
    {
        IList<string> GetDeviceList();
        Task PrintAsync(string text, string fontName, int fontSize, string devicename);
    }
}
