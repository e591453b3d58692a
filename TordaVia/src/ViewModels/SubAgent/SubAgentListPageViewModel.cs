/*
 * Loads the user's sub-agents once, as soon as the view model is built. It shows them, an empty
 * state or an alert. IsBusy covers the single request.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using TordaVia.Models.APIModels.SubAgent;
using TordaVia.Services;
using TordaVia.Services.API;
using Prism.Mvvm;
using Prism.Services;
using Refit;

namespace TordaVia.ViewModels.SubAgent
{
    /// <summary>
    /// The user's sub-agents, loaded when the page opens.
    /// </summary>
    public class SubAgentListPageViewModel : BindableBase
    {
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;
        private List<SubAgentObj> _subAgents;
        private bool _isBusy;
        private bool _isNoData;

        public SubAgentListPageViewModel(IPageDialogService dialogService)
        {
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
            // The load is started from the constructor and not awaited, so the page can appear
            // before the list arrives.
            LoadSubAgents();
        }

        public List<SubAgentObj> SubAgents
        {
            get => _subAgents;
            set => SetProperty(ref _subAgents, value);
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        public bool IsNoData
        {
            get => _isNoData;
            set => SetProperty(ref _isNoData, value);
        }

        private async void LoadSubAgents()
        {
            try
            {
                IsBusy = true;
                var response = await _api.GetSubAgentList(new ClientIdBody<string>(Constants.ClientId), Constants.Authorization, CancellationToken.None);
                IsBusy = false;
                if (response.Status.Code == 200)
                {
                    SubAgents = response.Details.Subagents;
                    // A null list and an empty list both show the no-data state.
                    IsNoData = SubAgents == null || SubAgents.Count == 0;
                }
                else
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", response.Status.Message[0], "OK");
                }
            }
            catch (Exception e)
            {
                IsBusy = false;
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga. " + e.Message + ". Coba lagi", "OK");
            }
        }
    }
}
