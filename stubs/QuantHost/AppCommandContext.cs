// Stand-in for the quantitation host's AppCommandContext: the command context a BatchDataSet is created with.
namespace Agilent.MassSpectrometry.DataAnalysis.Quantitative
{
    public class AppCommandContext
    {
    }
}
