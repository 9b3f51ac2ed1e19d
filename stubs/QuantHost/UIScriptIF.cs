// Stand-in for the quantitation host's add-in scripting interfaces: the add-in contract and the host UI state it is
// handed (main window, command context, panes, navigator and the open batch's data).
namespace Agilent.MassSpectrometry.DataAnalysis.Quantitative.UIScriptIF
{
    using Agilent.MassSpectrometry.DataAnalysis.Quantitative.UIUtils2;

    public interface IAddIn
    {
        void Initialize(object state);
        void Uninitialize(object state);
    }

    public interface IUIState
    {
        IMainFrame MainFrame { get; }
        AppCommandContext _AppCommandContext { get; }
        IChromSpecPane ChromSpecPane { get; }
        IDataNavigator _DataNavigator { get; }
        IBatchDataSet BatchDataSet { get; }
        bool HasBatch { get; }
        string BatchDirectory { get; }
        string BatchFileName { get; }
        void CloseMainForm();
    }

    public interface IChromSpecPane
    {
        bool ManualIntegrateMode { get; }
        void EnterManualIntegrationMode();
    }

    public interface IDataNavigator
    {
        void NavigateCompound(short batchId, short sampleId, short compoundId);
    }

    public interface IBatchDataSet
    {
        IDataTable TargetCompoundTable { get; }
    }

    public interface IDataTable
    {
        IDataRow[] Select(string filter);
    }

    public interface IDataRow
    {
        object this[string column] { get; }
    }
}
