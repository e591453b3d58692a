/*
 * Shows a bound copy of DummyData.BRABEVIOToolsList, taken when the view model is made, so later
 * changes to that list are not seen here. A tap on a tool opens a dialog with its name and
 * description.
 */
using System.Collections.ObjectModel;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services;
using TordaVia.Models.Academy;
using TordaVia.Services;

namespace TordaVia.ViewModels.Academy
{
    /// <summary>
    /// The tools catalogue from DummyData; a tap shows the tool's description.
    /// </summary>
    public class BRABEVIOToolsPageViewModel : BindableBase
    {
        private readonly IPageDialogService _dialogService;
        private DelegateCommand<BRABEVIOTool> _toolsClicked;

        public BRABEVIOToolsPageViewModel(IPageDialogService dialogService)
        {
            _dialogService = dialogService;
            BRABEVIOToolsLs = new ObservableCollection<BRABEVIOTool>(DummyData.BRABEVIOToolsList);
        }

        public ObservableCollection<BRABEVIOTool> BRABEVIOToolsLs { get; }

        /// <summary>
        /// Made on first read and then reused; a null tool argument would throw on tool.Name.
        /// </summary>
        public DelegateCommand<BRABEVIOTool> BRABEVIOToolsClicked =>
            _toolsClicked ?? (_toolsClicked = new DelegateCommand<BRABEVIOTool>(async tool =>
                await _dialogService.DisplayAlertAsync(tool.Name, tool.Description, "OK")));
    }
}
