/*
 * Drives a shop screen that pages payment records, contacts and shops from a request processor and
 * keeps a search- and village-filtered view of the shops. The first load of each list goes through
 * a once-only Ensure/Initialize method: online it resets that list's page counter and replaces the
 * list; offline only records fall back to a local repository. Later pages come in through the
 * three load-more commands, which append to the bound collections. Each fetch helper turns a
 * non-200 response into a toast and an empty list, so callers keep their page counters. Records
 * also grow from messenger notifications, and the shop list feeds Villages and FilteredPOSs.
 */
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace App.Views
{
    /// <summary>
    /// View model for the shop screen: collection records, contacts and points of sale, plus search
    /// and village filtering over the loaded shops. A single isBusy flag is shared by the record,
    /// contact and shop "load more" paths, so only one of those runs at a time.
    /// </summary>
    public sealed class PosViewModel : INotifyPropertyChanged
    {
        private ObservableCollection<PaymentRecord> records;
        private ObservableCollection<Contact> greenContacts;
        private ObservableCollection<ShopProfile> pOSs;

        /// <summary>
        /// Distinct village names of the loaded shops, in the order they were first seen; fully
        /// rebuilt when POSs is replaced or after the first shop load, and only appended to by
        /// load-more.
        /// </summary>
        private ObservableCollection<string> villages;

        /// <summary>
        /// Together with selectedVillage this is a filter input; either one being null or
        /// whitespace switches its filter off.
        /// </summary>
        private string searchQuery;
        private string selectedVillage;
        private IRequestProcessor _requestProcessor;

        /// <summary>
        /// Number of the last record page that returned items, so 0 means none yet and the next
        /// request asks for currentPage + 1.
        /// </summary>
        private int currentPage;
        private int contactsPage;
        private int posPage;

        private bool isBusy = false;
        /// <summary>
        /// These three flags are set before their first load starts and are never cleared, so each
        /// first load runs at most once per view model.
        /// </summary>
        private bool isInitialized;
        private bool isContactListed;
        private bool isPOSListed;

        private ICommand _loadMoreRecordsCommand;
        private ICommand _loadMoreContactsCommand;
        private ICommand _loadMorePOSsCommand;
        private ICommand _whatsappCommand;

        private readonly RecordRepository recordRepository;

        /// <summary>
        /// Shops from POSs that pass both filters; it is cleared and refilled in place rather than
        /// replaced, so bindings keep the same instance.
        /// </summary>
        private ObservableCollection<ShopProfile> filteredPOSs;

        public ObservableCollection<PaymentRecord> Records
        {
            get => records;
            set
            {
                if (records != value)
                {
                    records = value;
                    OnPropertyChanged(nameof(Records));
                }
            }
        }
        /// <summary>
        /// Replacing the collection rebuilds Villages at once, which needs Villages to exist
        /// already.
        /// </summary>
        public ObservableCollection<ShopProfile> POSs { get => pOSs;
            set
            {
                if (pOSs != value)
                {
                    pOSs = value;
                    OnPropertyChanged(nameof(POSs));
                    UpdateVillagesList();

                }
            }
        } 
        public ObservableCollection<Contact> GreenContacts { get => greenContacts;
            set
            {
                if (greenContacts != value)
                {
                    greenContacts = value;
                    OnPropertyChanged(nameof(GreenContacts));
                }
            }
        }



        /// <summary>
        /// Each change re-runs the filter over POSs immediately, so every keystroke rebuilds
        /// FilteredPOSs.
        /// </summary>
        public string SearchQuery
        {
            get => searchQuery;
            set
            {
                if (searchQuery != value)
                {
                    searchQuery = value;
                    OnPropertyChanged(nameof(SearchQuery));
                    UpdateFilteredPOSs();
                }
            }
        }

        public string SelectedVillage
        {
            get => selectedVillage;
            set
            {
                if (selectedVillage != value)
                {
                    selectedVillage = value;
                    OnPropertyChanged(nameof(SelectedVillage));
                    UpdateFilteredPOSs();
                }
            }
        }

        public ObservableCollection<string> Villages { get=>villages; set=>villages = value; }
        public ObservableCollection<ShopProfile> FilteredPOSs { get => filteredPOSs; private set { filteredPOSs = value; }}
        public bool IsInitialized { get=>isInitialized;private set { isInitialized = value; } }
        public bool IsContactListed { get => isContactListed; private  set { isContactListed = value; } }
        public bool IsPOSListed { get=>isPOSListed; private set { isPOSListed = value; } }

        public ICommand LoadMoreRecordsCommand { get=>_loadMoreRecordsCommand; private set { _loadMoreRecordsCommand = value; } }
        public ICommand LoadMoreContactsCommand { get=> _loadMoreContactsCommand; private set { _loadMoreContactsCommand = value; } }
        public ICommand LoadMorePOSsCommand { get=> _loadMorePOSsCommand; private set { _loadMorePOSsCommand = value; } }
        public ICommand WhatsAppCommand { get => _whatsappCommand; private set {  _whatsappCommand = value; } }

        /// <summary>
        /// Villages must be created before POSs is assigned, because the POSs setter calls
        /// UpdateVillagesList.
        /// </summary>
        public PosViewModel()
        {
            Villages = new ObservableCollection<string>();
            FilteredPOSs = new ObservableCollection<ShopProfile>();
            // Construction fails outright if no IRequestProcessor can be resolved from the app's
            // services.
            _requestProcessor = AppBootstrap.GetServices().GetService<IRequestProcessor>() ?? throw new InvalidOperationException("IRequestProcessor is not registered in the container.");
            Records = new ObservableCollection<PaymentRecord>();
            GreenContacts = new ObservableCollection<Contact>();
            POSs = new ObservableCollection<ShopProfile>();


            // Each load-more command is disabled while isBusy is true, through its can-execute
            // check.
            LoadMoreRecordsCommand = new Command(OnLoadMoreRecords, CanLoadMoreRecords);
            LoadMoreContactsCommand = new Command(OnLoadMoreContacts, CanLoadMoreContacts);
            LoadMorePOSsCommand = new Command(OnLoadMorePOSs, CanLoadMorePOSs);
            WhatsAppCommand = new Command<ShopProfile>(OnSendWhatsAppMessage);
            recordRepository = new RecordRepository();

            // Each EntityChangedMessage value goes to index 0, so records received this way sit
            // above the paged ones, newest first.
            WeakReferenceMessenger.Default.Register<EntityChangedMessage>(this, (r, m) =>
            {
                Records.Insert(0, m.Value);
            });
            // The shop load is started but not awaited, so it carries on after the constructor has
            // returned.
            EnsurePosListedAsync();
        }

        private void UpdateVillagesList()
        {
            // Distinct keeps the first occurrence, so shops with villages "B", "A", "B" give the
            // list "B", "A".
            List<string> villageNames = POSs.Select(x => x.Village).Distinct().ToList();

            Villages.Clear();
            foreach (var v in villageNames)
            {
                Villages.Add(v);
            }
        }

        /// <summary>
        /// Opens a WhatsApp chat for the shop by appending its stored phone number to the fixed
        /// link prefix; any exception thrown while building the Uri or starting the launch is
        /// caught and ignored.
        /// </summary>
        private  void OnSendWhatsAppMessage(ShopProfile pos)
        {
            var phone = pos.PhoneNum;
            var uri = "https://wa.me/" + phone;
            try
            {
                Launcher.OpenAsync(new Uri(uri));
            }
            catch (Exception)
            {
               

            }
        }

        /// <summary>
        /// Appends the next page of 10 records. The page counter advances only once a page came
        /// back, so a failed request asks for the same page next time.
        /// </summary>
        private async Task LoadMoreRecordsAsync()
        {
            if (isBusy)
            {
                return;
            }
            isBusy = true;
            ((Command)LoadMoreRecordsCommand).ChangeCanExecute();
            // After the first load currentPage is 1, so this asks for page 2; if page 2 comes back
            // empty the counter stays at 1 and the next call asks for page 2 again.
            PagedUserQuery param = new() { Email = AppSession.GetCurrentUser().Email, PageSize = 10, CurrentPage = currentPage + 1 };
            try
            {
                var records = await FetchRecordsAsync(param);
                if (records.Any()) currentPage++;

                foreach (var record in records)
                {
                    Records.Add(record);
                }
            }
            catch (Exception ex)
            {
                await Toast.Make(ex.Message, ToastDuration.Short, 18).Show();
            }
            finally
            {
                isBusy = false;
                ((Command)LoadMoreRecordsCommand).ChangeCanExecute();
            }
        }

        /// <summary>
        /// FetchContactsAsync takes no page argument, so each call asks for the same contacts; only
        /// those not listed yet are appended.
        /// </summary>
        private async Task LoadMoreContactsAsync()
        {
            if (isBusy)
            {
                return;
            }
            isBusy = true;
            ((Command)LoadMoreContactsCommand).ChangeCanExecute();
            try
            {
                var contacts = await FetchContactsAsync();

                // Where is lazy and checks GreenContacts as it grows, so a contact repeated inside
                // the same response is also added only once.
                foreach (var contact in contacts.Where(c => !GreenContacts.Any(listed => listed.Id == c.Id)))
                {
                    GreenContacts.Add(contact);
                }
            }
            catch (Exception ex)
            {
                await Toast.Make(ex.Message, ToastDuration.Short, 18).Show();
            }
            finally
            {
                isBusy = false;
                ((Command)LoadMoreContactsCommand).ChangeCanExecute();
            }
        }

        /// <summary>
        /// Appends the next page of 10 shops, as LoadMoreRecordsAsync does for records, with their
        /// villages, then refreshes the filtered list.
        /// </summary>
        private async Task LoadMorePOSsAsync()
        {
            if (isBusy)
            {
                return;
            }
            isBusy = true;
            ((Command)LoadMorePOSsCommand).ChangeCanExecute();
            // PageSize must match the 10 used by LoadPOSsAsync, or pages would overlap or skip
            // shops.
            PagingInfo posPaging = new() { PageSize = 10, CurrentPage = posPage + 1 };
            try
            {
                var posList = await FetchPosAsync(posPaging);
                if (posList.Any()) posPage++;

                foreach (var pos in posList)
                {
                    POSs.Add(pos);
                    // New villages are appended, not rebuilt, so the picker keeps its choice.
                    if (!Villages.Contains(pos.Village)) Villages.Add(pos.Village);
                }
                // Re-filtering after appending lets newly loaded shops show up under the current
                // search and village.
                UpdateFilteredPOSs();
            }
            catch (Exception ex)
            {
                await Toast.Make(ex.Message, ToastDuration.Short, 18).Show();
            }
            finally
            {
                isBusy = false;
                ((Command)LoadMorePOSsCommand).ChangeCanExecute();
            }
        }

        /// <summary>
        /// Sends the query and, on result code 200, deserializes response.Data as a JSON list; any
        /// other code shows the server message and yields an empty list, which the callers treat as
        /// "nothing new".
        /// </summary>
        private async Task<IEnumerable<PaymentRecord>> FetchRecordsAsync(PagedUserQuery query)
        {
            IEnumerable<PaymentRecord> result = new List<PaymentRecord>();
            var response = await _requestProcessor.GetRecords(query);
            if (response.result_code == 200)
            {
                result = JsonConvert.DeserializeObject<List<PaymentRecord>>(response.Data.ToString());
                return result;
            }
            await Toast.Make(response.Message, ToastDuration.Short, 18).Show();
            return result;
        }

        private async Task<IEnumerable<Contact>> FetchContactsAsync()
        {
            IEnumerable<Contact> result = new List<Contact>();
            var response = await _requestProcessor.GetContacts();
            if (response.result_code == 200)
            {
                result = JsonConvert.DeserializeObject<List<Contact>>(response.Data.ToString());
                return result;
            }
            await Toast.Make(response.Message, ToastDuration.Short, 18).Show();
            return result;
        }

        /// <summary>
        /// Works like FetchRecordsAsync, but for shop pages requested with PagingInfo.
        /// </summary>
        private async Task<IEnumerable<ShopProfile>> FetchPosAsync(PagingInfo paging)
        {
            IEnumerable<ShopProfile> result = new List<ShopProfile>();
            var response = await _requestProcessor.GetShops(paging);
            if (response.result_code == 200)
            {
                result = JsonConvert.DeserializeObject<List<ShopProfile>>(response.Data.ToString());
                return result;
            }
            await Toast.Make(response.Message, ToastDuration.Short, 18).Show();
            return result;
        }

        /// <summary>
        /// Replaces Records with a single page; it relies on the caller having reset currentPage,
        /// so after a reset to 0 it requests page 1.
        /// </summary>
        private async Task LoadRecordsAsync()
        {
            currentPage++;
            PagedUserQuery param = new() { Email = AppSession.GetCurrentUser().Email, PageSize = 10, CurrentPage = currentPage };
            var records = await FetchRecordsAsync(param);

            // The clear happens only after the fetch completes, so the old records stay visible
            // while the request is pending.
            Records.Clear();
            foreach (var record in records)
            {
                Records.Add(record);
            }
        }

        /// <summary>
        /// Replaces the contact list with whatever FetchContactsAsync returns; contactsPage is
        /// incremented but not passed to the request.
        /// </summary>
        private async Task LoadGreenContactsAsync()
        {
            contactsPage++;
            var contacts = await FetchContactsAsync();

            GreenContacts.Clear();
            foreach (var contact in contacts)
            {
                GreenContacts.Add(contact);

            }
        }

        /// <summary>
        /// Like LoadRecordsAsync for shops: with posPage reset to 0 it requests page 1 of 10,
        /// replaces POSs in place and re-filters.
        /// </summary>
        private async Task LoadPOSsAsync()
        {
            posPage++;
            PagingInfo posPaging = new() { PageSize = 10, CurrentPage = posPage };
            var posList = await FetchPosAsync(posPaging);

            POSs.Clear();
            foreach (var pos in posList)
            {
                POSs.Add(pos);

            }
            UpdateFilteredPOSs();
        }

        /// <summary>
        /// Only full internet access counts; constrained or local-only access takes the offline
        /// path.
        /// </summary>
        private bool IsInternetAvaliable()
        {
            return Connectivity.NetworkAccess == NetworkAccess.Internet;
        }

        /// <summary>
        /// Command callbacks must return void, so this async void wrapper only awaits the Task
        /// version, which catches its own errors.
        /// </summary>
        private async void OnLoadMoreRecords()
        {
            await LoadMoreRecordsAsync();
        }

        /// <summary>
        /// Also re-evaluated after each ChangeCanExecute raised by the load methods.
        /// </summary>
        private bool CanLoadMoreRecords()
        {
            return isBusy==false;
        }
        private async void OnLoadMoreContacts()
        {
            await LoadMoreContactsAsync();
        }
        private bool CanLoadMoreContacts()
        {
            return isBusy == false;
        }
        private async void OnLoadMorePOSs()
        {
            await LoadMorePOSsAsync();
        }
        private bool CanLoadMorePOSs()
        {
            return isBusy == false;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Loads the first records once; a second call, even while the first is still awaiting,
        /// returns immediately because the flag is set first.
        /// </summary>
        public async Task InitializeAsync()
        {
            if (!IsInitialized)
            {
                IsInitialized = true;
                await LoadRecordsPersistency();
            }

        }

        /// <summary>
        /// Contacts load only when online; since the flag is already set, a first call made offline
        /// leaves the list empty and later calls do not try again.
        /// </summary>
        public async Task EnsureContactsLoadedAsync()
        {
            if (!IsContactListed)
            {
                IsContactListed = true;
                await LoadContactPersistency();
            }

        }

        /// <summary>
        /// Shops load once, from the constructor or a later caller, whichever comes first.
        /// </summary>
        public async Task EnsurePosListedAsync()
        {
            if (!IsPOSListed)
            {
                IsPOSListed = true;
                await LoadPOSsPersistency();
            }
        }
        /// <summary>
        /// Online, this reloads from page 1. Offline, it falls back to the records cached in
        /// RecordRepository.
        /// </summary>
        private async Task LoadRecordsPersistency()
        {
            if (IsInternetAvaliable())
            {
                currentPage = 0;

                // The load stays on the calling (UI) thread, since it changes bound collections
                // and shows toasts.
                await LoadRecordsAsync();
            }
            else
            {
                var cached = await recordRepository.GetAllAsync();

                Records.Clear();
                foreach (var item in cached)
                {
                    Records.Add(item);
                }
            }
        }

        private async Task LoadContactPersistency()
        {
            if (IsInternetAvaliable())
            {
                contactsPage = 0;

                await LoadGreenContactsAsync();
            }
        }

        /// <summary>
        /// Offline, nothing is loaded for shops, so POSs, Villages and FilteredPOSs stay as they
        /// were.
        /// </summary>
        private async Task LoadPOSsPersistency()
        {
            if (IsInternetAvaliable())
            {
                posPage = 0;

                await LoadPOSsAsync();
                // Rebuilds Villages from the freshly replaced POSs, because adding items through
                // POSs.Add does not trigger the setter's rebuild.
                UpdateVillagesList();
            }
        }

        /// <summary>
        /// Both filters combine with AND over POSs and are evaluated only in the loop below.
        /// </summary>
        private void UpdateFilteredPOSs()
        {
            IEnumerable<ShopProfile> matches = POSs.AsEnumerable();

            if (!string.IsNullOrWhiteSpace(SearchQuery))
            {
                // string.Contains is ordinal and case-sensitive, so the query "bak" does not match
                // "Bakery".
                matches = matches.Where(pos => pos.CommercialName.Contains(SearchQuery));
            }

            if (!string.IsNullOrWhiteSpace(SelectedVillage))
            {
                // The village must match exactly, so a picker value matches only shops whose
                // Village string is identical.
                matches = matches.Where(pos => pos.Village == SelectedVillage);
            }

            // The filtered list is refilled in place rather than assigned, since FilteredPOSs
            // raises no change notification of its own.
            FilteredPOSs.Clear();
            foreach (var pos in matches)
            {
                FilteredPOSs.Add(pos);
            }
        }
    }
}
