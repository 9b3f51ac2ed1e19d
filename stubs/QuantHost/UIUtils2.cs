// Stand-in for the quantitation host's UI utility interfaces: a window as the add-ins see it and the main frame.
using System;
using System.Drawing;

namespace Agilent.MassSpectrometry.DataAnalysis.Quantitative.UIUtils2
{
    public interface IWindow
    {
        IntPtr Handle { get; }
        Point Location { get; set; }
        int Width { get; set; }
        int Height { get; set; }
    }

    public interface IMainFrame : IWindow
    {
        event EventHandler Closed;
    }
}
